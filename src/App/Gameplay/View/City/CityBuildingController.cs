/*
 * Sizes the city building to the camera's visible range and lays out its stairs. On Start and on
 * each ROBBERY_PURCHASED broadcast, UpdateBuilding stretches the wall down to just above the
 * lowest visible point and adds pooled stairs one RobberyShift apart below the starting stair
 * until the wall is filled. It then moves the ground there and marks porches and the gap by
 * robbery count. Stairs are only ever added, never removed.
 */
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.View;
using Mafia.Library;
using Mafia.Library.Collections;
using UnityEngine;

#pragma warning disable 649

namespace Mafia.App.Gameplay.View.City
{
    public class CityBuildingController : MonoBehaviour
    {
        [SerializeField] private float _groundBotOffset = 0.9f;

        [SerializeField] private LocationController _locationController;
        [SerializeField] private CameraController _cameraController;
        [SerializeField] private StairsView _stairsStartObject;
        [SerializeField] private SpriteRenderer _wallRenderer;
        [SerializeField] private GameObject _groundObject;

        private GameObjectPool _stairsPool;
        private List<StairsView> _stairs;

        private void Start()
        {
            _stairsPool = new GameObjectPool(_stairsStartObject.gameObject, _stairsStartObject.transform.parent);
            _stairs = new List<StairsView>();
            UpdateBuilding();
        }

        private void OnEnable()
        {
            Messenger.AddListener(MessageKeys.ROBBERY_PURCHASED, UpdateBuilding);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.ROBBERY_PURCHASED, UpdateBuilding);
        }

        private void UpdateBuilding()
        {
            // Height runs from the wall's pivot down to _groundBotOffset above the camera's lowest
            // visible point, the same height the ground is moved to below.
            var wallHeight = _wallRenderer.transform.position.y - _cameraController.BottomVisiblePosition - _groundBotOffset;
            _wallRenderer.size = new Vector2(_wallRenderer.size.x, wallHeight);

            // For a wall 20 high and a shift of 3 this gives 6 - 2 = 4 stairs; a count at or below
            // the current one adds nothing.
            var stairsCapacity = (int)(wallHeight / _locationController.RobberyShift) - 2;
            CreateStairsIfNeed(stairsCapacity);
            
            _groundObject.transform.position = new Vector3(_groundObject.transform.position.x, _cameraController.BottomVisiblePosition + _groundBotOffset, _groundObject.transform.position.z);
            UpdateStairs();
        }
        
        private void CreateStairsIfNeed(int requiredStairsCount)
        {
            // New stairs continue below the lowest existing one, so later calls only extend the
            // column.
            var lastPosition = _stairs.Count == 0 ? _stairsStartObject.transform.position : _stairs.Last().transform.position;
            var shift = new Vector3(0f, _locationController.RobberyShift, 0f);
            for (var i = _stairs.Count; i < requiredStairsCount; i++)
            {
                var stairObject = _stairsPool.Obtain();
                lastPosition -= shift;
                stairObject.transform.position = lastPosition;
                _stairs.Add(stairObject.GetComponent<StairsView>());
            }
        }

        private void UpdateStairs()
        {
            _stairsStartObject.SetGap(false);
            _stairsStartObject.SetPorch(true);

            var robberiesCount = _locationController.RobberiesCount;
            for (var i = 0; i < _stairs.Count; i++)
            {
                // With 2 robberies, stairs 0 and 1 show porches, stair 2 shows the gap and the
                // rest show plain stairs; the starting stair always has a porch and no gap.
                _stairs[i].SetPorch(i < robberiesCount);
                _stairs[i].SetGap(i == robberiesCount);
            }
        }
    }
}
