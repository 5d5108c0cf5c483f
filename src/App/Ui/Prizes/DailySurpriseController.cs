/*
 * Grants the premium daily surprise diamonds: 30 for the regular purchase and 100 for the special
 * one. It checks at Start and again whenever a premium purchase completion message arrives, while
 * enabled. Each purchase is checked on its own, so both prize dialogs can open in the same pass. A
 * surprise is marked as collected only when its prize dialog runs the callback, so until then the
 * same check keeps finding it due.
 */
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.PremShop;
using Mafia.Library;
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    public class DailySurpriseController : MonoBehaviour
    {
        private const long REGULAR_SURPRISE_DIAMONDS_COUNT = 30;
        private const long SPECIAL_SURPRISE_DIAMONDS_COUNT = 100;

        void Start()
        {
            GiveSurprisesIfNeed();
        }

        /// <summary>
        /// Subscribes while enabled and unsubscribes in OnDisable, so a disabled controller ignores
        /// purchases.
        /// </summary>
        void OnEnable()
        {
            Messenger.AddListener("MessageKeys_prem_purchase_completed", OnPremPurchaseCompleted);
        }

        void OnDisable()
        {
            Messenger.RemoveListener("MessageKeys_prem_purchase_completed", OnPremPurchaseCompleted);
        }

        /// <summary>
        /// Rechecks right after a purchase, so a new buyer gets today's surprise without waiting
        /// for the next Start.
        /// </summary>
        private void OnPremPurchaseCompleted(Bundle bundle)
        {
            GiveSurprisesIfNeed();
        }

        private void GiveSurprisesIfNeed()
        {
            // Needs both the purchase and a surprise due today. A due surprise without the
            // purchase is left unclaimed.
            if (PremPurchaseUtils.IsPurchased(PremPurchaseType.DAILY_SURPRISE) &&
                DailySurpriseUtils.HasRegularSurprise())
            {
                GiveRegularSurprise();
            }

            if (PremPurchaseUtils.IsPurchased(PremPurchaseType.SPECIAL_DAILY_SURPRISE) &&
                DailySurpriseUtils.HasSpecialSurprise())
            {
                GiveSpecialSurprise();
            }
        }

        private void GiveRegularSurprise()
        {
            var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();

            // Shows the prize dialog with a plain PrizeItem that carries only a diamond count.
            dialogsContainer.ShowGetPrizeDialog(
                "PremDelivery_regular_dialog_title",
                "ok",
                new PrizeItem() { DiamondsCount = REGULAR_SURPRISE_DIAMONDS_COUNT },
                () =>
                {
                    DailySurpriseUtils.OnRegularSurpriseCollected();
                }
            );
        }

        private void GiveSpecialSurprise()
        {
            var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();

            dialogsContainer.ShowGetPrizeDialog(
                "PremDelivery_special_dialog_title",
                "ok",
                new PrizeItem() { DiamondsCount = SPECIAL_SURPRISE_DIAMONDS_COUNT },
                () =>
                {
                    DailySurpriseUtils.OnSpecialSurpriseCollected();
                }
            );
        }
    }
}
