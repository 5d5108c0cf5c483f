/*
 * Detail dialog for one premium purchase. Setup fills in the name, icon, description list and
 * prices, and the buy button starts the store purchase. Setup must run before the buy button is
 * pressed or the list is drawn, since both read the stored purchase and info.
 */
using UnityEngine;
using UnityEngine.UI;

using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;

using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Bonuses;

namespace Mafia.App.PremShop
{
    public class PremPurchaseInfoDialog : Dialog, TypedListView.IListAdapter
    {
        [SerializeField]
        private LocalizedText _nameText;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private TypedListView _descriptionsList;

        [SerializeField]
        private LocalizedText _priceText;

        [SerializeField]
        private LocalizedText _oldPriceText;

        [SerializeField]
        private Button _buyButton;

        [SerializeField]
        private BonusesSetup _bonusesSetup;

        [SerializeField]
        private GameObject _animatedCard;


        private PremPurchase _purchase;
        private PremPurchaseInfo _info;


        private void Awake()
        {
            _buyButton.onClick.AddListener(() =>
            {
                // Reports the price in whole units, so 499 cents is sent as 4.99.
                AnalyticsUtils.SendPremPurchaseOpened(_purchase.Sku, _purchase.PriceCents / 100f);
                Mafia.Library.Common.Context.PremPurchaseHelper.MakePurchase(_purchase.Sku, (string error) =>
                {
                    // A null or empty error means success: the player gets a Bonus built from the
                    // last entry of the bonuses setup and the dialog closes; on an error the
                    // dialog stays open.
                    if (string.IsNullOrEmpty(error))
                    {
                        MafiaContext.DataHelper.Set(new Gameplay.Model.Bonuses.Bonus(_bonusesSetup.BonusesData[_bonusesSetup.BonusesData.Length - 1]));

                        Hide();
                    }
                });
            });
        }


        public PremPurchaseInfoDialog Setup(PremPurchase purchase, PremPurchaseInfo info)
        {
            _purchase = purchase;
            _info     = info;
            _nameText.SetText(info.NameKey);
            _icon.sprite = info.BigIcon;
            
            // With a prefab, the static icon is hidden and an instance is added under the animated
            // card; each further Setup call adds another instance.
            if (info.IconPrefab != null)
            {
                _icon.gameObject.SetActive(false);

                Instantiate(info.IconPrefab, _animatedCard.transform);
                _animatedCard.gameObject.SetActive(true);
            }

            _icon.SetNativeSize();

            _descriptionsList.SetAdapter(this);
            // Turning the list's grandparent off and on and forcing a canvas update makes Unity
            // rebuild the layout now, with the new rows.
            _descriptionsList.transform.parent.parent.gameObject.SetActive(false);
            _descriptionsList.transform.parent.parent.gameObject.SetActive(true);
            Canvas.ForceUpdateCanvases();
            

            _priceText.SetText("PremShopDialog_cent_price_format", purchase.PriceCents);
            // The old price is shown only when a base price above zero is set.
            if (purchase.BasePriceCents > 0)
            {
                _oldPriceText.SetText("PremShopDialog_cent_price_format", purchase.BasePriceCents);
            }
            else
            {
                _oldPriceText.gameObject.SetActive(false);
            }

            return this;
        }


        public int GetItemsCount()
        {
            return _info.Descriptions.Length;
        }


        public int GetViewTypeNumber(int position)
        {
            // The first description row uses view type 0 and every other row uses type 1.
            return position == 0 ? 0 : 1;
        }


        public void SetupView(int position, int type, GameObject itemObject)
        {
            itemObject.GetComponent<View.PremPurchaseDescriptionItemView>().Setup(_info.Descriptions[position]);
        }
	}
}
