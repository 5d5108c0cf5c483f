/*
 * Each LateUpdate, asks every parallax layer to reposition against the camera when it has moved
 * since the last frame. If _isAlwaysEnabled is set, the layers update every frame.
 */
using Mafia.App.Gameplay.View.Workplaces;
using System.Collections.Generic;
using UnityEngine;

namespace Mafia.App.View
{
  public class ParallaxLayers : MonoBehaviour
  {
    [SerializeField]
    private List<ParallaxLayer> _parallaxLayers;

    [SerializeField]
    private bool _isAlwaysEnabled;

    private Camera _camera;
    /// <summary>
    /// Starts as the zero vector, so the first frame updates the layers unless the camera sits at
    /// the origin.
    /// </summary>
    private Vector3 _oldCamPos;

    private void OnEnable()
    {
      // Takes whichever Camera is found first, not necessarily Camera.main.
      _camera = FindObjectOfType<Camera>();
    }

    private void LateUpdate()
    {
      if (_camera.transform.position != _oldCamPos)
      {
        foreach (var layer in _parallaxLayers)
        {
          layer.MoveLayer(_camera);
        }

        _oldCamPos = _camera.transform.position;
      }
      else
      {
        if (_isAlwaysEnabled)
        {
          foreach (var layer in _parallaxLayers)
          {
            layer.MoveLayer(_camera);
          }

          _oldCamPos = _camera.transform.position;
        }
      }
    }
  }
}
