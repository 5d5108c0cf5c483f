/*
 * Skins a robbery floor from a chosen CityFloorSkin and drives its parallax layers from the
 * camera. Setup picks the skin, and UpdateSkin copies its sprites and colours onto the renderers.
 * LateUpdate moves every layer, but only in frames where the camera has moved since the last pass.
 */
using System.Collections.Generic;
using Mafia.App.Gameplay.Model.Workplaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Gameplay.View.Workplaces
{
    public class FloorView : MonoBehaviour, IRobberySkinController
    {
        private Camera _camera;
        private Vector3 _oldCamPos;

        [SerializeField] private List<ParallaxLayer> _parallaxLayers;

        #region sprites 
        [Header("Sprites")] [SerializeField] private TextMeshPro floorNumberText;
        [SerializeField] private SpriteRenderer background;
        [SerializeField] private SpriteRenderer backgroundBack;
        [SerializeField] private SpriteRenderer elevator;
        [SerializeField] private SpriteRenderer ground1;
        [SerializeField] private SpriteRenderer ground2;
        [SerializeField] private SpriteRenderer ground3;
        [SerializeField] private SpriteRenderer light;
        [SerializeField] private SpriteRenderer lights;
        [SerializeField] private SpriteRenderer shop;
        [SerializeField] private SpriteRenderer sill;
        [SerializeField] private SpriteRenderer window;
        #endregion

        [SerializeField] private CityFloorSkin[] _floorSkins;

        private CityFloorSkin _cityFloorSkin;

        private void OnEnable()
        {
            // Takes the first active Camera found; LateUpdate depends on it, so the scene must
            // have one when this object is enabled.
            _camera = FindObjectOfType<Camera>();
        }

        /// <summary>
        /// Re-applies the skin after inspector edits, but only once Setup has chosen a skin.
        /// </summary>
        private void OnValidate()
        {
            if (_cityFloorSkin != null)
            {
                UpdateSkin();
            }
        }

        public void Setup(Model.Workplaces.Robbery robbery)
        {
            // The index stays between 1 and the last element, as in VillageStreetView: a skin
            // number of 0 or below maps to index 1.
            _cityFloorSkin = _floorSkins[Mathf.Clamp(robbery.SkinNumber, 1, _floorSkins.Length - 1)];
            UpdateSkin();
        }

        private void UpdateSkin()
        {
            #region sprites

            background.sprite = _cityFloorSkin.background;
            backgroundBack.sprite = _cityFloorSkin.backgroundBack;
            lights.sprite = _cityFloorSkin.lights;
            ground1.sprite = _cityFloorSkin.ground1;
            ground2.sprite = _cityFloorSkin.ground2;
            ground3.sprite = _cityFloorSkin.ground3;
            elevator.sprite = _cityFloorSkin.elevator;
            shop.sprite = _cityFloorSkin.shop;
            sill.sprite = _cityFloorSkin.sill;
            window.sprite = _cityFloorSkin.window;
            if (!_cityFloorSkin.isBossFloor)
            {
                floorNumberText.color = _cityFloorSkin.floorColor;
            }

            #endregion
            var lightColor = _cityFloorSkin.floorColor;
            // The light uses the floor colour at a quarter alpha, and this applies on boss floors
            // too.
            lightColor.a = .25f;
            light.color = lightColor;
        }

        private void LateUpdate()
        {
            // Layers are skipped while the camera is still. _oldCamPos starts at zero, so the
            // first frame with the camera away from the origin always moves them.
            if (_oldCamPos == _camera.transform.position)
            {
                return;
            }

            foreach (var layer in _parallaxLayers)
            {
                layer.MoveLayer(_camera);
            }
            
            _oldCamPos = _camera.transform.position;
        }
    }
}
