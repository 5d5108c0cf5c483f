using Mafia.App.PremShop;
using Mafia.App.Utils;
using Mafia.Library.View;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Prizes
{
    /// <summary>
    /// Shows a premium purchase using the small icon from its info entry.
    /// </summary>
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
