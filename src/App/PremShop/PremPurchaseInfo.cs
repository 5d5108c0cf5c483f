/*
 * Serializable display data for one premium purchase type, matched to a PremPurchase by Type
 * through PremPurchasesInfoSetup. The info dialog shows the name, the big icon, or an instance of
 * IconPrefab in its place when one is set, and lists the description rows.
 */
using System;

using UnityEngine;

namespace Mafia.App.PremShop
{
	[Serializable]
    public class PremPurchaseInfo
    {
        [SerializeField]
        private PremPurchaseType _type;

        [SerializeField]
        private Sprite _smallIcon;

        [SerializeField]
        private Sprite _bigIcon;

        [SerializeField]
        private GameObject _iconPrefab;

        [SerializeField]
        private string _nameKey;

        [SerializeField]
        private PremPurchaseDescriptionItem[] _descriptions;


        public Sprite SmallIcon => _smallIcon;
        public Sprite BigIcon => _bigIcon;
        public GameObject IconPrefab => _iconPrefab;
        public PremPurchaseType Type => _type;
        public string NameKey => _nameKey;
        public PremPurchaseDescriptionItem[] Descriptions => _descriptions;
    }
}
