/*
 * Slides the background vertically with the camera. At RelativePosition 1 it sits at its start
 * height, at 0 its bottom edge lies _bottomShift below the camera's lowest visible point, and
 * values in between blend linearly.
 */
using Mafia.App.View;
using UnityEngine;

#pragma warning disable 649

namespace Mafia.App.Gameplay.View.City
{
    public class CityBackgroundController : MonoBehaviour
    {
        [SerializeField] private float _bottomShift = 4f;
        [SerializeField] private CameraController _cameraController;

        private Vector3 _startPosition;
        private float _height;

        private void Awake()
        {
            _startPosition = transform.position;
            // The renderer's drawn size, not its sprite bounds, gives the height.
            _height = GetComponent<SpriteRenderer>().size.y;
        }

        private void Update()
        {
            var dy = _startPosition.y -
                     (_cameraController.BottomVisiblePosition - _bottomShift + _height / 2f);

            transform.position = new Vector3(_startPosition.x,
                _startPosition.y - dy * (1f - _cameraController.RelativePosition),
                _startPosition.z);
        }
    }
}
