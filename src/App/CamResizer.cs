/*
 * Sizes the orthographic camera so that exactly _baseWidth world units span the screen width, then
 * tells the camera controller and the point audio sources about the new size.
 */
using Mafia.App.View;
using UnityEngine;

namespace Mafia.App
{
    public class CamResizer : MonoBehaviour
    {
        [SerializeField] private float _baseWidth;
        public float BaseWidth => _baseWidth;

        private void Awake()
        {
            SetupCamera();
        }

        private void SetupCamera()
        {
            // Half the visible height equals half the width divided by the aspect ratio; for a
            // base width of 10 on a 1080x1920 screen this is 10 × 0.5 / 1080 × 1920 ≈ 8.89.
            var orthographicSize = _baseWidth * 0.5f / Screen.width * Screen.height;
            GetComponent<Camera>().orthographicSize = orthographicSize;
            FindObjectOfType<CameraController>().SetCamMaxYPositionRatio();
            foreach (var pointAudioSource in FindObjectsOfType<PointAudioSource>())
                pointAudioSource.ResetMaxDiastance(orthographicSize);
        }
    }
}
