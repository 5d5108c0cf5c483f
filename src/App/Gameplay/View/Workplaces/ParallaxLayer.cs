/*
 * Inspector-set parallax rule for one transform, driven by FloorView each time the camera moves.
 * MoveLayer maps the layer's height relative to the camera to a factor t, then interpolates
 * position and scale between the configured bottom and upper values.
 */
using System;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces
{
    [Serializable]
    public class ParallaxLayer
    {
        [SerializeField] private float _bottomScale;
        [SerializeField] private float _bottomX;
        [SerializeField] private float _bottomY;

        [SerializeField] private Transform _layerTransform;
        [SerializeField] private float _upperScale;
        [SerializeField] private float _upperX;
        [SerializeField] private float _upperY;

        [SerializeField] private bool _withDeltaX;
        [SerializeField] private bool _withScale;
        [SerializeField] private bool _isXScale;
        [SerializeField] private bool _isReverced;

        public void MoveLayer(Camera camera)
        {
            // t is 0.5 when the layer is level with the camera, 1 when it is a full orthographic
            // size above and 0 when a full size below. For example, size 5 with the layer 2.5
            // above gives 0.75. Lerp clamps t, so layers farther away hold the end values.
            var t = (_layerTransform.position.y - camera.transform.position.y) / camera.orthographicSize * .5f + .5f;

            var currPos = _layerTransform.localPosition;

            // Equal bottom and upper Y values turn off vertical movement.
            if (_upperY != _bottomY)
            {
                _layerTransform.localPosition =
                    new Vector3(currPos.x, Mathf.Lerp(_bottomY, _upperY, t), currPos.z);
            }

            if (_withScale)
            {
                if (_isXScale)
                {
                    if (_isReverced)
                    {
                        // Reversed X scaling runs from the upper scale at t=0 to the bottom scale
                        // at t=1. Assigning a Vector2 sets the Z scale to 0.
                        _layerTransform.localScale =
                            Vector2.Lerp(new Vector2(_upperScale, 1), new Vector2(_bottomScale, 1), t);
                    }
                    else
                    {
                        _layerTransform.localScale =
                            Vector2.Lerp(new Vector2(_bottomScale, 1), new Vector2(_upperScale, 1), t);
                    }
                }
                else
                {
                    _layerTransform.localScale =
                        Vector2.Lerp(new Vector2(1, _bottomScale), new Vector2(1, _upperScale), t);
                }
            }

            // Position is re-read so the Y value just written is kept.
            currPos = _layerTransform.localPosition;
            if (_withDeltaX)
            {
                // X runs from upper at t=0 to bottom at t=1, the reverse of Y. Assigning a Vector2
                // also sets local Z to 0.
                _layerTransform.localPosition =
                    Vector2.Lerp(new Vector2(_upperX, currPos.y), new Vector2(_bottomX, currPos.y), t);
            }
        }
    }
}
