/*
 * Dresses one bank floor in a BankFloorSkin. Setup chooses the skin from the robbery's skin number
 * and calls UpdateView. UpdateView copies every sprite into its renderer, hands the skin name to
 * the RobberyController on the same object and tints all lasers under three parents. UpdateView
 * reads the chosen skin, so it must not run before Setup.
 */
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.Gameplay.View.Workplaces.Robbery;
using UnityEngine;

#pragma warning disable 649

namespace Mafia.App.Gameplay.View.Bank
{
    public class BankFloorView : MonoBehaviour, IRobberySkinController
    {
        [SerializeField] private SpriteRenderer _backgroundRenderer;

        [SerializeField] private SpriteRenderer _wallRenderer;

        [SerializeField] private SpriteRenderer _columnsRenderer;
        [SerializeField] private SpriteRenderer _groundRenderer;

        [SerializeField] private SpriteRenderer _storageDoorRenderer;
        [SerializeField] private SpriteRenderer _storageGroundRenderer;
        [SerializeField] private SpriteRenderer _storageWallRenderer;
        [SerializeField] private SpriteRenderer _storagePreyRenderer;
        [SerializeField] private SpriteRenderer _storagePreyUpRenderer;

        [SerializeField] private SpriteRenderer _bagRenderer;

        [SerializeField] private BankFloorSkin[] _floorSkins;

        [SerializeField] private GameObject _lasersParent;
        [SerializeField] private GameObject _storageLasersParent;
        [SerializeField] private GameObject _onStorageLasersParent;

        private BankFloorSkin _floorSkin;

        public void Setup(Robbery robbery)
        {
            // Clamping to 1..Length - 1 maps the skin number onto an entry: with 4 skins, 0 or
            // less picks entry 1, 2 picks entry 2 and 7 picks entry 3.
            _floorSkin = _floorSkins[Mathf.Clamp(robbery.SkinNumber, 1, _floorSkins.Length - 1)];

            UpdateView();
        }

        public void UpdateView()
        {
            _backgroundRenderer.sprite = _floorSkin.Background;
            _wallRenderer.sprite = _floorSkin.Wall;
            _columnsRenderer.sprite = _floorSkin.Columns;
            _storageDoorRenderer.sprite = _floorSkin.StorageDoor;
            _storageGroundRenderer.sprite = _floorSkin.StorageGround;
            _storageWallRenderer.sprite = _floorSkin.StorageWall;
            _storagePreyRenderer.sprite = _floorSkin.StoragePrey;
            _storagePreyUpRenderer.sprite = _floorSkin.StoragePreyUp;
            _groundRenderer.sprite = _floorSkin.Ground;
            _bagRenderer.sprite = _floorSkin.Bag;

            // The collector reads this name when it grabs money here, to switch its skeleton skin;
            // the RobberyController must sit on this same GameObject.
            GetComponent<RobberyController>().SkinName = _floorSkin.SkinName;

            // GetComponentsInChildren also returns a renderer on the parent itself and, by
            // default, skips inactive children, so lasers disabled at this moment keep their old
            // colour.
            var lasers = _lasersParent.GetComponentsInChildren<SpriteRenderer>();
            foreach (var laser in lasers)
            {
                laser.color = _floorSkin.LaserColor;
            }
            
            var storageLasers = _storageLasersParent.GetComponentsInChildren<SpriteRenderer>();
            foreach (var laser in storageLasers)
            {
                laser.color = _floorSkin.StorageLaserColor;
            }
            
            var onStorageLasers = _onStorageLasersParent.GetComponentsInChildren<SpriteRenderer>();
            foreach (var laser in onStorageLasers)
            {
                laser.color = _floorSkin.LaserOnStorageColor;
            }
        }
    }
}
