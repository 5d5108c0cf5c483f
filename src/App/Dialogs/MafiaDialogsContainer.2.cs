using System;
using Mafia.App.Chests;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.PremShop;
using Mafia.App.Ui;
using Mafia.App.Ui.Bonuses;
using Mafia.App.Ui.Managers;
using Mafia.App.Ui.Prizes;
using Mafia.App.Ui.Shop;
using Mafia.App.Ui.Stats;
using Mafia.App.Wanted;
using Mafia.Library.Dialogs;
using UnityEngine;
using Dialog = Mafia.Library.Dialogs.Dialog;

namespace Mafia.App.Dialogs {
    /// <summary>
    /// Opens every game dialog. Each Show method builds a fresh copy of the prefab from
    /// _dialogSource, configures it, then passes it to ShowDialog. Most return the dialog component
    /// so the caller can keep a handle to it.
    /// </summary>
    public class MafiaDialogsContainer : DialogsContainer {
        /// <summary>
        /// Set in the inspector or through the DialogSource setter. Every Show method reads it on
        /// each call, so changing it only affects dialogs opened afterwards.
        /// </summary>
        [SerializeField]
        private DialogSource _dialogSource;
        public DialogSource DialogSource {
            set { _dialogSource = value; }
        }

        public void ShowDailyPrizesDialog() {
            GameObject dialog =
                Instantiate(_dialogSource.GetDailyPrizesDialogPrefab());
            ShowDialog(dialog);
        }

        public void ShowGetPrizeDialog(string titleKey,
            string buttonKey, PrizeItem prizeItem, Action onCollect) {
            // Closes every open dialog first, so the prize dialog is the only one on screen. The
            // loop ends only if each OnBackKey call removes an active dialog.
            while (HasActiveDialog()) {
                OnBackKey();
            }

            GameObject dialog =
                Instantiate(_dialogSource.GetGetPrizeDialogPrefab());
            dialog.GetComponent<GetPrizeDialog>()
                .Setup(titleKey, buttonKey, prizeItem, onCollect);
            ShowDialog(dialog);
        }

        /// <summary>
        /// The buy-workplace dialog is set up through chained calls, each returning the same
        /// dialog. The title key and the click handler are applied last.
        /// </summary>
        public BuyWorkplaceDialog ShowOpenFloorDialog(
            string titleKey, WorkplaceSetup setup, long number,
            int skinNumber, bool forDiamonds,
            WorkplacesPreviewSetup workplacesPreviewSetup,
            BuyWorkplaceDialog.BuyClickHandler onBuyClicked) {
            GameObject dialog =
                Instantiate(_dialogSource.GetOpenFloorDialogPrefab());
            dialog.GetComponent<BuyWorkplaceDialog>()
                .SetPreview(workplacesPreviewSetup, skinNumber)
                .SetData(setup, number, forDiamonds)
                .SetTitle(titleKey)
                .SetBuyClickHandler(onBuyClicked);
            ShowDialog(dialog);
            return dialog.GetComponent<BuyWorkplaceDialog>();
        }

        public BuyUpgradesDialog ShowBuyUpgradesDialog(
            WorkplaceSetup workplaceSetup, Workplace workplace,
            WorkplacesViewSetup workplacesViewSetup,
            BuyUpgradesDialog.BuyClickHandler onBuyClicked) {
            GameObject dialog =
                Instantiate(_dialogSource.GetBuyUpgradesDialogPrefab());
            dialog.GetComponent<BuyUpgradesDialog>()
                .Setup(workplaceSetup, workplace,
                    workplacesViewSetup, onBuyClicked);
            ShowDialog(dialog);
            return dialog.GetComponent<BuyUpgradesDialog>();
        }

        /// <summary>
        /// The hidden handler is attached before ShowDialog, so the caller is notified when the
        /// list closes.
        /// </summary>
        public ManagersListDialog ShowManagersListDialog(
            LocationData locationData, Location location, Workplace workplace,
            ManagersViewSetup managersViewSetup, ManagersListDialog.ICallback callback,
            Dialog.DialogHiddenHandler onDialogHidden) {
            GameObject dialog =
                Instantiate(_dialogSource.GetManagersListDialogPrefab());
            dialog.GetComponent<ManagersListDialog>()
                .Setup(locationData, location, workplace, managersViewSetup)
                .SetCallback(callback)
                .AddHiddenHandler(onDialogHidden);
            ShowDialog(dialog);
            return dialog.GetComponent<ManagersListDialog>();
        }

        public HireManagerDialog ShowHireManagerDialog(
            ManagersViewSetup viewSetup, ManagerViewType viewType,
            string nameKey, string historyKey, double price,
            HireManagerDialog.HireManagerHandler onHireClicked) {
            GameObject dialog =
                Instantiate(_dialogSource.GetHireManagerDialogPrefab());
            dialog.GetComponent<HireManagerDialog>()
                .Setup(viewSetup, viewType, nameKey,
                    historyKey, price, onHireClicked);
            ShowDialog(dialog);
            return dialog.GetComponent<HireManagerDialog>();
        }

        public SellManagerDialog ShowSellManagerDialog(
            ManagersViewSetup viewSetup, Manager manager, double price,
            SellManagerDialog.SellManagerHandler onSellClicked) {
            GameObject dialog =
                Instantiate(_dialogSource.GetSellManagerDialogPrefab());
            dialog.GetComponent<SellManagerDialog>()
                .Setup(viewSetup, manager, price, onSellClicked);
            ShowDialog(dialog);
            return dialog.GetComponent<SellManagerDialog>();
        }

        public StatsDialog ShowStatsDialog(
            LocationData locationData, Location location,
            WorkplacesViewSetup workplaceViewSetup,
            ManagersViewSetup managersViewSetup) {
            GameObject dialog =
                Instantiate(_dialogSource.GetStatsDialogPrefab());
            dialog.GetComponent<StatsDialog>()
                .Setup(locationData, location, workplaceViewSetup, managersViewSetup);
            ShowDialog(dialog);
            return dialog.GetComponent<StatsDialog>();
        }

        public BonusesDialog ShowBonusesDialogDialog(
            Gameplay.Model.Bonuses.BonusesController bonusesController) {
            GameObject dialog =
                Instantiate(_dialogSource.GetBonusesDialogDialogPrefab());
            dialog.GetComponent<BonusesDialog>().Setup(bonusesController);
            ShowDialog(dialog);
            return dialog.GetComponent<BonusesDialog>();
        }

        /// <summary>
        /// Both collect callbacks receive the dialog and a money amount, so the caller decides how
        /// to close it and what to credit.
        /// </summary>
        public GetPassiveIncomeDialog ShowGetPassiveIncomeDialog(
            long duration, double moneyCount,
            Action<Dialog, double> onRegularCollectClicked,
            Action<Dialog, double> onX2CollectClicked) {
            GameObject dialog =
                Instantiate(
                    _dialogSource.GetGetPassiveIncomeDialogPrefab());
            dialog.GetComponent<GetPassiveIncomeDialog>()
                .Setup(duration,
                    moneyCount, onRegularCollectClicked, onX2CollectClicked);
            ShowDialog(dialog);
            return dialog.GetComponent<GetPassiveIncomeDialog>();
        }

        /// <summary>
        /// negativeHandler may be null; it is passed on to AddNegativeHandler unchanged.
        /// </summary>
        public ThreeButtonDialog ShowRateGameDialog(
            string titleKey, string messageKey,
            ThreeButtonDialog.PositiveHandler positiveHandler,
            ThreeButtonDialog.NegativeHandler negativeHandler = null) {
            GameObject dialog =
                Instantiate(_dialogSource.GetRateGameDialogPrefab());
            // Only the positive and negative buttons are shown here; the neutral one is switched
            // off.
            dialog.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .SetMessage(messageKey)
                .SetNeutralEnabled(false)
                .SetPositiveEnabled(true)
                .SetNegativeEnabled(true)
                .AddPositiveHandler(positiveHandler)
                .AddNegativeHandler(negativeHandler);
            ShowDialog(dialog);
            return dialog.GetComponent<ThreeButtonDialog>();
        }

        public ThreeButtonDialog ShowSelectLanguageDialog(
            ThreeButtonDialog.PositiveHandler positiveHandler,
            ThreeButtonDialog.NegativeHandler negativeHandler = null) {
            GameObject dialog =
                Instantiate(_dialogSource.GetSelectLanguageDialogPrefab());
            // Only the positive button is switched on here. Title, message and the other buttons
            // keep whatever state the prefab has.
            dialog.GetComponent<ThreeButtonDialog>()
                .SetPositiveEnabled(true)
                .AddPositiveHandler(positiveHandler)
                .AddNegativeHandler(negativeHandler);
            ShowDialog(dialog);
            return dialog.GetComponent<ThreeButtonDialog>();
        }

        public ThreeButtonDialog ShowViewVideoDialog(
            string titleKey, string messageKey,
            ThreeButtonDialog.PositiveHandler positiveHandler) {
            GameObject dialog =
                Instantiate(_dialogSource.GetViewVideoDialogPrefab());
            // The positive button is not switched on here, so it shows only if the prefab already
            // has it enabled.
            dialog.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .SetMessage(messageKey)
                .SetNeutralEnabled(false)
                .SetNegativeEnabled(true)
                .AddPositiveHandler(positiveHandler);
            ShowDialog(dialog);
            return dialog.GetComponent<ThreeButtonDialog>();
        }

        public ThreeButtonDialog ShowNoMoneyDialog(
            string titleKey, string messageKey,
            ThreeButtonDialog.PositiveHandler positiveHandler) {
            GameObject dialog =
                Instantiate(_dialogSource.GetNoMoneyDialogPrefab());
            // Same button setup as the view-video dialog, but built from a separate prefab.
            dialog.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .SetMessage(messageKey)
                .SetNeutralEnabled(false)
                .SetNegativeEnabled(true)
                .AddPositiveHandler(positiveHandler);
            ShowDialog(dialog);
            return dialog.GetComponent<ThreeButtonDialog>();
        }
        
        public void ShowSettingsDialog() {
            GameObject dialog =
                Instantiate(_dialogSource.GetSettingsDialogPrefab());
            ShowDialog(dialog);
        }

        public WantedPersonsListDialog ShowWantedPersonsListDialog(
            Action<WantedPerson> onNewOperationStarted = null) {
            GameObject dialog =
                Instantiate(_dialogSource.GetWantedPersonsListDialogPrefab());
            dialog.GetComponent<WantedPersonsListDialog>()
                .SetStartNewOperationHandler(onNewOperationStarted);
            ShowDialog(dialog);
            return dialog.GetComponent<WantedPersonsListDialog>();
        }

        /// <summary>
        /// Only the server save values are passed in; the dialog reads the local values itself.
        /// </summary>
        public ResolveSavesDialog ShowResolveSavesDialog(
            double moneyCount, long diamondsCount, long serverTime) {
            GameObject dialog =
                Instantiate(_dialogSource.GetResolveSavesDialogPrefab());
            dialog.GetComponent<ResolveSavesDialog>()
                .Setup(moneyCount, diamondsCount, serverTime);
            ShowDialog(dialog);
            return dialog.GetComponent<ResolveSavesDialog>();
        }

        /// <summary>
        /// The shop, premium and chest dialogs are created under _parentRectTransform. The other
        /// dialogs are created without a parent.
        /// </summary>
        public ShopDialog ShowShopDialog() {
            GameObject dialog =
                Instantiate(_dialogSource.GetShopDialogPrefab(),
                    _parentRectTransform);
            dialog.GetComponent<ShopDialog>();
            ShowDialog(dialog);
            return dialog.GetComponent<ShopDialog>();
        }

        public PremPurchasesListDialog ShowPremShopDialog() {
            GameObject dialog =
                Instantiate(_dialogSource.GetPremShopDialogPrefab(),
                    _parentRectTransform);
            dialog.GetComponent<PremPurchasesListDialog>();
            ShowDialog(dialog);
            return dialog.GetComponent<PremPurchasesListDialog>();
        }

        /// <summary>
        /// The scroll position is applied before ShowDialog, so the list opens already scrolled.
        /// </summary>
        public PremPurchasesListDialog ShowPremShopDialog(float pos) {
            GameObject dialog =
                Instantiate(_dialogSource.GetPremShopDialogPrefab(),
                    _parentRectTransform);
            dialog.GetComponent<PremPurchasesListDialog>().SetScrollPos(pos);
            ShowDialog(dialog);
            return dialog.GetComponent<PremPurchasesListDialog>();
        }

        public PremPurchaseInfoDialog ShowPremInfoDialog(
            PremPurchase premPurchase, PremPurchaseInfo purchaseInfo) {
            GameObject dialog =
                Instantiate(_dialogSource.GetPremInfoDialogPrefab(),
                    _parentRectTransform);
            dialog.GetComponent<PremPurchaseInfoDialog>()
                .Setup(premPurchase, purchaseInfo);
            ShowDialog(dialog);
            return dialog.GetComponent<PremPurchaseInfoDialog>();
        }

        public ChestsListDialog ShowChestsListDialog() {
            GameObject dialog =
                Instantiate(_dialogSource.GetChestsListDialogPrefab(),
                    _parentRectTransform);
            dialog.GetComponent<ChestsListDialog>();
            ShowDialog(dialog);
            return dialog.GetComponent<ChestsListDialog>();
        }

        public OpenChestDialog ShowOpenChestDialog(ChestType chestType) {
            GameObject dialog =
                Instantiate(_dialogSource.GetOpenChestDialogPrefab(),
                    _parentRectTransform);
            // The chest is opened while the dialog is set up, before it is shown.
            dialog.GetComponent<OpenChestDialog>().OpenChest(chestType);
            ShowDialog(dialog);
            return dialog.GetComponent<OpenChestDialog>();
        }
    }
}
