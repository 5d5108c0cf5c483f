/*
 * Keeps a background following the camera, with a slight lag on the vertical axis to create depth.
 */
using UnityEngine;

namespace Mafia.App.View
{
    public class BackgroundController : MonoBehaviour
    {
        [Header("Percentage of camera offset speed")]
        [Range(0.5f, 1f)]
        [SerializeField]
        private float _backgroundSpeed = 0.99f;

        private Camera _camera;
        /// <summary>
        /// Negative infinity never equals a camera y, so the first LateUpdate always positions the
        /// background.
        /// </summary>
        private float _lastPosition = float.NegativeInfinity;
        
        private void Start()
        {
            _camera = FindObjectOfType<Camera>();
        }
        
        private void LateUpdate()
        {
            var cameraPos = _camera.transform.position;

            // Only a change in camera y triggers a move; the camera's x is copied whenever y
            // changes.
            if (_lastPosition.Equals(cameraPos.y))
            {
                return;
            }
            
            _lastPosition = cameraPos.y;
            
            // x tracks the camera exactly while y is scaled: camera y 10 with 0.99 puts the
            // background at 9.9, so it drifts 0.1 for every 10 units of camera travel.
            transform.position = new Vector2(cameraPos.x, cameraPos.y * _backgroundSpeed);
        }
    }
}
