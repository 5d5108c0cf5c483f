/*
 * Raises the canvas scaler's reference height on screens taller than 16:9 and keeps the width at
 * 720.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App
{
    public class CanvasResizer : MonoBehaviour
    {
        private const float BaseCanvasHeight = 1280f;
        private const float BaseCanvasWidth = 720f;
        private const float BaseScreenRatio = 1.7777778f;

        private void Awake()
        {
            SetupCanvas();
        }

        private void SetupCanvas()
        {
            // For example, 1080x2340 gives 2.1667 / 1.7778 = 1.21875, so the reference becomes
            // 720x1560; wider screens clamp to 1 and keep 1280.
            var screenRatio = Mathf.Max(1f, (float) Screen.height / Screen.width / BaseScreenRatio);
            var newHeight = BaseCanvasHeight * screenRatio;
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(BaseCanvasWidth, newHeight);
        }
    }
}
