/*
 * Fits the map camera's vertical size to the screen's aspect ratio.
 */
using UnityEngine;

namespace Mafia.App
{
    [RequireComponent(typeof(Camera))]
    public class MapCamResizer : MonoBehaviour
    {
        public const float BaseScreenHalfHeight = 8.6f;
        public const float BaseScreenHeight = 2 * BaseScreenHalfHeight;
        public const float BaseScreenWidth = 12.900001f;
        private void Awake()
        {
            // For 1080x2400: 2.222 / 1.778 = 1.25, so the size is 10.75. Screens 16:9 or wider
            // keep 8.6.
            GetComponent<Camera>().orthographicSize = BaseScreenHalfHeight * Mathf.Max((float)Screen.height / Screen.width /(16f/9f), 1);
        }
    }
}
