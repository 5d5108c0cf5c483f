/*
 * Shows a premium prize using the small icon that the premium info setup stores for the item's
 * purchase type.
 */
using Mafia.App.PremShop;
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    public class PremPrizeView : PrizeView
    {
        [SerializeField] private PremPurchasesSetup _premPurchasesSetup;
        [SerializeField] private PremPurchasesInfoSetup _premPurchasesInfoSetup;

        public override void SetPrizeItem(PrizeItem prizeItem)
        {
            base.SetPrizeItem(prizeItem);
            _image.sprite = _premPurchasesInfoSetup.Get(prizeItem.PremPurchaseType).SmallIcon;
        }
    }
}
