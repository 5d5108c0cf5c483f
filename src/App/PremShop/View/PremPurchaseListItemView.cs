/*
 * One row of the premium shop list. The row is placed in the dialog ahead of time and knows which
 * purchase it shows by its serialized type; Setup looks up that purchase and its display data,
 * fills in the name, icon and prices, and the buy button hands the purchase to the callback. Setup
 * must run before the buy button is pressed.
 */
using System;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.PremShop.View
{
    public class PremPurchaseListItemView : MonoBehaviour
    {
        [SerializeField]
        private PremPurchaseType _type;

        [SerializeField]
        private LocalizedText _nameText;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private LocalizedText _priceText;

        [SerializeField]
        private LocalizedText _oldPriceText;

        [SerializeField]
        private Button _buyButton;


        private PremPurchase _purchase;
        private Action<PremPurchase> _onBuyClicked;


        private void Awake()
        {
            _buyButton.onClick.AddListener(() => _onBuyClicked?.Invoke(_purchase));
        }


        public void Setup(PremPurchasesSetup setup, PremPurchasesInfoSetup infoSetup, Action<PremPurchase> onBuyClicked)
        {
            _purchase = setup.Get(_type);
            _onBuyClicked = onBuyClicked;

            PremPurchaseInfo info = infoSetup.Get(_type);

            _nameText.SetText(info.NameKey);
            _icon.sprite = info.SmallIcon;

            // Same price format as the info dialog: the key's text turns cents into a price.
            _priceText.SetText("PremShopDialog_cent_price_format", _purchase.PriceCents);
            // The old price is shown only when a base price above zero is set.
            if (_purchase.BasePriceCents > 0)
            {
                _oldPriceText.SetText("PremShopDialog_cent_price_format", _purchase.BasePriceCents);
            }
            else
            {
                _oldPriceText.gameObject.SetActive(false);
            }
        }
    }
}
