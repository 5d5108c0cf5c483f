/*
 * Asset describing one floor's look: the sprites FloorView assigns, a tint colour, a boss-floor
 * flag, two positions and a worker prefab.
 */
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces
{
    [CreateAssetMenu(fileName = "New floor", menuName = "Floor")]
    public class CityFloorSkin : ScriptableObject
    {
        public Sprite background;
        public Sprite backgroundBack;

        public Vector2 bugTarget;
        public Sprite elevator;
        public Color floorColor;

        public Sprite ground1;
        public Sprite ground2;
        public Sprite ground3;
        /// <summary>
        /// On boss floors, FloorView leaves the floor number's colour unchanged.
        /// </summary>
        public bool isBossFloor;
        public Sprite lights;
        public Sprite shop;
        public Sprite sill;
        public Vector2 spownPosition;
        public Sprite window;

        public GameObject workerPrefab;
    }
}
