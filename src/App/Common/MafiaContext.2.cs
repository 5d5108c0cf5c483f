using System;
using Facebook.Unity;
using Mafia.App.Dialogs;
using Mafia.App.PremShop;
using Mafia.App.Ui.Prizes;
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.Data;
using UnityEngine;

namespace Mafia.App.Common
{
    [RequireComponent(typeof(MafiaDataHelper))]
    [RequireComponent(typeof(IncomeHelper))]
    public class MafiaContext : Context
    {
        #region Variables

        [SerializeField]
        private PremPurchasesSetup _premPurchasesSetup;

        #endregion Variables

        #region Properties

        public new static MafiaDataHelper DataHelper
        {
            get { return (MafiaDataHelper) Context.DataHelper; }
        }

        public static IncomeHelper IncomeHelper { get; private set; }

        public static DailySurpriseController DailySurpriseController { get; private set; }

        public static GameController GameController { get; private set; }

        #endregion

        #region Unity methods

        /// <summary>
        /// Redundant is checked after base.Awake, so a duplicate context exits before it overwrites
        /// the static helper references or initializes the SDK a second time.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (Redundant) return;
            IncomeHelper = GetComponent<IncomeHelper>();
            DailySurpriseController = GetComponent<DailySurpriseController>();
            GameController = GetComponent<GameController>();

            // The SDK is initialized only once per process; if a context is created again after
            // that, it only logs an app activation.
            if (!FB.IsInitialized)
            {
                FB.Init(InitFbCallback, OnHideUnity);
            }
            else
            {
                FB.ActivateApp();
            }
        }

        /// <summary>
        /// The helpers become active only when this is called, so their updates wait until the
        /// caller decides the game is ready.
        /// </summary>
        public static void ActivateHelpers()
        {
            IncomeHelper.enabled = true;
            DailySurpriseController.enabled = true;
            GameController.enabled = true;
        }

        /// <summary>
        /// Whether to show the success dialog is read before the purchase is applied, so buying a
        /// type that is already owned grants it again without a dialog or an analytics event.
        /// </summary>
        protected override void OnApplyPurchase(string sku)
        {
            base.OnApplyPurchase(sku);

            PremPurchase premPurchase = _premPurchasesSetup.Get(sku);
            PremPurchaseType premPurchaseType = premPurchase.Type;
            bool showSuccess = !PremPurchaseUtils.IsPurchased(premPurchaseType);
            PremPurchaseUtils.ApplyPurchase(_premPurchasesSetup, premPurchaseType);

            if (showSuccess)
            {
                FindObjectOfType<MafiaDialogsContainer>().ShowGetPrizeDialog("PremPurchaseCompleted_dialog_title", "ok", new PrizeItem { PremPurchaseType = premPurchaseType, }, () =>
                {
                    // The broadcast is sent only after the player closes the prize dialog, so
                    // listeners run after the success dialog is gone.
                    Messenger.Broadcast("MessageKeys_prem_purchase_completed", new Bundle().Set("MessageKeys_prem_purchase_completed_value", premPurchaseType));
                });
                // PriceCents is divided by 100 for the report; for example, 499 cents is sent as
                // 4.99.
                AnalyticsUtils.SendPremItemPurchased(premPurchase.Sku, ((float) premPurchase.PriceCents)/100);
            }
        }

        #endregion Unity methods

        #region Facebook methods

        private void InitFbCallback()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                Debug.Log("Failed to Initialize the Facebook SDK");
            }
        }

        /// <summary>
        /// The game is paused while the SDK shows its own UI and resumes when the game is visible
        /// again.
        /// </summary>
        private void OnHideUnity(bool isGameShown)
        {
            Time.timeScale = isGameShown ? 1 : 0;
        }

        #endregion Facebook methods
    }
}
