/*
 * Asset holding one bank floor look: the sprites for the hall, storage and bag, three laser tints
 * and a name, all exposed read-only. BankFloorView picks one of these from its array and copies
 * each value onto its renderers.
 */
using UnityEngine;

#pragma warning disable 649

namespace Mafia.App.Gameplay.View.Bank
{
    [CreateAssetMenu(fileName = "BankSceneSkin", menuName = "Mafia/BankSceneSkin")]
    public class BankFloorSkin : ScriptableObject
    {
        [SerializeField] private Sprite _background;
        [SerializeField] private Sprite _wall;
        [SerializeField] private Sprite _columns;
        [SerializeField] private Sprite _ground;
        [SerializeField] private Sprite _bag;

        [SerializeField] private Sprite _storageDoor;
        [SerializeField] private Sprite _storageGround;
        [SerializeField] private Sprite _storageWall;
        [SerializeField] private Sprite _storagePrey;
        [SerializeField] private Sprite _storagePreyUp;

        /// <summary>
        /// Each colour tints every active SpriteRenderer under one of BankFloorView's three laser
        /// parents.
        /// </summary>
        [SerializeField] private Color _storageLaserColor;
        [SerializeField] private Color _laserColor;
        [SerializeField] private Color _laserOnStorageColor;

        /// <summary>
        /// BankFloorView copies this onto the floor's RobberyController. In the bank, the collector
        /// switches its skeleton to the skin of this name when it grabs money from that floor.
        /// </summary>
        [SerializeField] private string _skinName;


        public Sprite Bag => _bag;
        public string SkinName => _skinName;

        public Color LaserOnStorageColor => _laserOnStorageColor;

        public Sprite Ground => _ground;

        public Sprite Background => _background;
        public Sprite Wall => _wall;
        public Sprite Columns => _columns;
        public Sprite StorageDoor => _storageDoor;
        public Sprite StorageGround => _storageGround;
        public Sprite StorageWall => _storageWall;
        public Sprite StoragePrey => _storagePrey;
        public Sprite StoragePreyUp => _storagePreyUp;
        public Color StorageLaserColor => _storageLaserColor;
        public Color LaserColor => _laserColor;
    }
}
