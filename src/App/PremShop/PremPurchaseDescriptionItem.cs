/*
 * Serializable description row for a premium purchase, made of an icon, a localization key and a
 * count, shown one per row in the purchase info dialog.
 */
using System;

using UnityEngine;

namespace Mafia.App.PremShop
{
    [Serializable]
    public class PremPurchaseDescriptionItem
    {
        [SerializeField]
        private Sprite _icon;

        [SerializeField]
        private string _textKey;

        [SerializeField]
        private long _count;


        public Sprite Icon => _icon;
        public string TextKey => _textKey;
        public long Count => _count;
    }
}
