/*
 * Serializable store entry that pairs a SKU and a purchase type with a current price and a base
 * price, both in cents; a base price above zero is shown as the old price.
 */
using System;

using UnityEngine;

namespace Mafia.App.PremShop
{
    [Serializable]
    public class PremPurchase
    {
        [SerializeField]
        private string _sku;

        [SerializeField]
        private PremPurchaseType _type;

        [SerializeField]
        private long _priceCents;

        [SerializeField]
        private long _basePriceCents;


        public PremPurchaseType Type => _type;
        public string Sku => _sku;
        public long PriceCents => _priceCents;
        public long BasePriceCents => _basePriceCents;
    }
}
