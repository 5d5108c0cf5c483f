/*
 * Opens every game pop-up the same way. It asks the assigned DialogSource for a prefab,
 * instantiates it, configures its dialog component with the caller's data and callbacks, and
 * passes the instance to the inherited ShowDialog. The source is an interchangeable asset, so the
 * same container works whether prefabs come from serialized references or from Resources paths.
 * Most methods return the configured component so callers can keep working with the open dialog.
 * Only the prize path touches other open dialogs: it hides everything except prize-related ones
 * before the new prize appears.
 */
using Mafia.App.Chests;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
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
using Mafia.Library.View;
using System;
using System.Collections.Generic;
using UnityEngine;
using Mafia.App.Tasks.View;

namespace Mafia.App.Dialogs
{
    /// <summary>
    /// Every Show method keeps the same order: instantiate, configure, then ShowDialog. Because
    /// configuration runs first, ShowDialog always receives a fully set-up dialog.
    /// </summary>
    public class MafiaDialogsContainer : DialogsContainer
    {
        /// <summary>
        /// Prefab provider read by every Show method. It must be assigned, in the inspector or
        /// through the setter, before any Show method is called.
        /// </summary>
        [SerializeField]
        private DialogSource _dialogSource;

        /// <summary>
        /// Write-only. Code can swap the provider at runtime, for example between the
        /// Resources-based and the reference-based source, but cannot read it back through this
        /// property.
        /// </summary>
        public DialogSource DialogSource
        {
            set => _dialogSource = value;
        }

        /// <summary>
        /// The daily prizes dialog is shown straight from its prefab, with no setup data and no
        /// returned component.
        /// </summary>
        public void ShowDailyPrizesDialog()
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetDailyPrizesDialogPrefab());
            
            ShowDialog(dialogObject);
        }

        /// <summary>
        /// Shows a single prize using localization keys for its title and button. onCollect is
        /// passed unchanged to GetPrizeDialog.Setup.
        /// </summary>
        public void ShowGetPrizeDialog(string titleKey, string buttonKey, PrizeItem prizeItem, Action onCollect)
        {
            List<Dialog> dialogs = _dialogController.GetDialogs();
            
            // Walks the open dialogs from the last to the first. If hiding removes an entry from
            // the list, the indices still to be visited stay valid.
            for (int i = dialogs.Count - 1; i >= 0; i--)
            {
                Dialog dialog = dialogs[i];
                
                // Prize, passive-income and daily-prize dialogs stay open, so a new prize can
                // stack over those flows. Every other open dialog, such as a shop or a stats
                // window, is hidden first.
                if (!(dialog is GetPrizeDialog) && !(dialog is GetPassiveIncomeDialog) && !(dialog is DailyPrizesDialog))
                {
                    dialog.Hide();
                }
            }
            
            GameObject dialogObject = Instantiate(_dialogSource.GetGetPrizeDialogPrefab());

            dialogObject.GetComponent<GetPrizeDialog>().Setup(titleKey, buttonKey, prizeItem, onCollect);
            
            ShowDialog(dialogObject);
        }
        
        /// <summary>
        /// Builds the purchase dialog for a new workplace. The fluent chain sets the preview with
        /// its skin number, then the setup, number and currency flag, then the title key
        /// and the buy handler. The same component is returned so the caller can keep a reference
        /// to it.
        /// </summary>
        public BuyWorkplaceDialog ShowOpenFloorDialog(
            string titleKey,
            WorkplaceSetup setup,
            long number,
            int skinNumber,
            bool forDiamonds,
            WorkplacesPreviewSetup workplacesPreviewSetup,
            BuyWorkplaceDialog.BuyClickHandler onBuyClicked)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetOpenFloorDialogPrefab());

            dialogObject
                .GetComponent<BuyWorkplaceDialog>()
                .SetPreview(workplacesPreviewSetup, skinNumber)
                .SetData(setup, number, forDiamonds)
                .SetTitle(titleKey)
                .SetBuyClickHandler(onBuyClicked);

            ShowDialog(dialogObject);
            
            return dialogObject.GetComponent<BuyWorkplaceDialog>();
        }

        /// <summary>
        /// The workplace, its setup and its view setup are all forwarded to BuyUpgradesDialog.Setup
        /// together with the buy handler. The result is the same component the caller can hold on
        /// to.
        /// </summary>
        public BuyUpgradesDialog ShowBuyUpgradesDialog(
            WorkplaceSetup workplaceSetup,
            Workplace workplace,
            WorkplacesViewSetup workplacesViewSetup,
            BuyUpgradesDialog.BuyClickHandler onBuyClicked)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetBuyUpgradesDialogPrefab());
            dialogObject.GetComponent<BuyUpgradesDialog>().Setup(workplaceSetup, workplace, workplacesViewSetup, onBuyClicked);

            ShowDialog(dialogObject);
            
            return dialogObject.GetComponent<BuyUpgradesDialog>();
        }
        
        /// <summary>
        /// Opens the manager list for one workplace in a location. The callback and the hidden
        /// handler are attached before ShowDialog, so they are in place before the dialog can be
        /// closed.
        /// </summary>
        public ManagersListDialog ShowManagersListDialog(
            LocationData locationData,
            Location location,
            Workplace workplace,
            ManagersViewSetup managersViewSetup,
            ManagersListDialog.ICallback callback,
            Dialog.DialogHiddenHandler onDialogHidden)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetManagersListDialogPrefab());

            dialogObject
                .GetComponent<ManagersListDialog>()
                .Setup(locationData, location, workplace, managersViewSetup)
                .SetCallback(callback)
                .AddHiddenHandler(onDialogHidden);

            ShowDialog(dialogObject);
            
            return dialogObject.GetComponent<ManagersListDialog>();
        }
        
        /// <summary>
        /// Offers a manager for hire. The view type selects the manager's look, and the name,
        /// history and price are passed through as given.
        /// </summary>
        public HireManagerDialog ShowHireManagerDialog(
            ManagersViewSetup viewSetup,
            ManagerViewType viewType,
            string nameKey,
            string historyKey,
            double price,
            HireManagerDialog.HireManagerHandler onHireClicked)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetHireManagerDialogPrefab());
            dialogObject.GetComponent<HireManagerDialog>().Setup(viewSetup, viewType, nameKey, historyKey, price, onHireClicked);

            ShowDialog(dialogObject);
            
            return dialogObject.GetComponent<HireManagerDialog>();
        }

        /// <summary>
        /// Offers to sell an existing manager at the given price. The sell handler is passed
        /// straight to the dialog.
        /// </summary>
        public SellManagerDialog ShowSellManagerDialog(
            ManagersViewSetup viewSetup,
            Manager manager,
            double price,
            SellManagerDialog.SellManagerHandler onSellClicked)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetSellManagerDialogPrefab());
            dialogObject.GetComponent<SellManagerDialog>().Setup(viewSetup, manager, price, onSellClicked);

            ShowDialog(dialogObject);
            
            return dialogObject.GetComponent<SellManagerDialog>();
        }
        
        /// <summary>
        /// Shows the stats for a location. Both the workplace and the manager view setups are
        /// passed in so the dialog can draw both kinds of entries.
        /// </summary>
        public StatsDialog ShowStatsDialog(LocationData locationData, Location location, WorkplacesViewSetup workplaceViewSetup, ManagersViewSetup managersViewSetup)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetStatsDialogPrefab());
            dialogObject.GetComponent<StatsDialog>().Setup(locationData, location, workplaceViewSetup, managersViewSetup);

            ShowDialog(dialogObject);
            
            return dialogObject.GetComponent<StatsDialog>();
        }
        
        public BonusesDialog ShowBonusesDialog(BonusesController bonusesController)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetBonusesDialogPrefab());
            dialogObject.GetComponent<BonusesDialog>().Setup(bonusesController);

            ShowDialog(dialogObject);
            
            return dialogObject.GetComponent<BonusesDialog>();
        }
        
        /// <summary>
        /// The duration and money amount are passed to Setup. Each callback receives a Dialog, a
        /// long and a double, which match the types of those two values.
        /// </summary>
        public GetPassiveIncomeDialog ShowGetPassiveIncomeDialog(long duration, double moneyCount, Action<Dialog, long, double> onRegularCollectClicked, Action<Dialog, long, double> onX2CollectClicked)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetGetPassiveIncomeDialogPrefab());
            dialogObject.GetComponent<GetPassiveIncomeDialog>().Setup(duration, moneyCount, (d, m) => onRegularCollectClicked(d, duration, m), (d, m) => onX2CollectClicked(d, duration, m));

            ShowDialog(dialogObject);
            
            return dialogObject.GetComponent<GetPassiveIncomeDialog>();
        }

        public ThreeButtonDialog ShowRateGameDialog(string titleKey, string messageKey, ThreeButtonDialog.PositiveHandler positiveHandler, ThreeButtonDialog.NegativeHandler negativeHandler = null)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetRateGameDialogPrefab());
            // Neutral is switched off while positive and negative are both on, leaving a
            // two-choice dialog. negativeHandler defaults to null and is passed on as it is.
            dialogObject.GetComponent<ThreeButtonDialog>().SetTitle(titleKey).SetMessage(messageKey).SetNeutralEnabled(false).SetPositiveEnabled(true).SetNegativeEnabled(true).AddPositiveHandler(positiveHandler).AddNegativeHandler(negativeHandler);

            ShowDialog(dialogObject);
            
            return  dialogObject.GetComponent<ThreeButtonDialog>();
        }
        
        public ThreeButtonDialog ShowSelectLanguageDialog(ThreeButtonDialog.PositiveHandler positiveHandler, ThreeButtonDialog.NegativeHandler negativeHandler = null)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetSelectLanguageDialogPrefab());
            // Title, message, neutral and negative states are left as the prefab defines them;
            // only the positive button is forced on here.
            dialogObject.GetComponent<ThreeButtonDialog>().SetPositiveEnabled(true).AddPositiveHandler(positiveHandler).AddNegativeHandler(negativeHandler);

            ShowDialog(dialogObject);
            
            return  dialogObject.GetComponent<ThreeButtonDialog>();
        }

        public ThreeButtonDialog ShowViewVideoDialog(string titleKey, string messageKey, ThreeButtonDialog.PositiveHandler positiveHandler)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetViewVideoDialogPrefab());
            // The negative button is enabled but gets no handler here. A caller that needs one can
            // add it through the returned component.
            dialogObject.GetComponent<ThreeButtonDialog>().SetTitle(titleKey).SetMessage(messageKey).SetNeutralEnabled(false).SetNegativeEnabled(true).AddPositiveHandler(positiveHandler);

            ShowDialog(dialogObject);

            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        public ThreeButtonDialog ShowNoMoneyDialog(string titleKey, string messageKey, ThreeButtonDialog.PositiveHandler positiveHandler)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetNoMoneyDialogPrefab());
            // Configured exactly like the view-video dialog; only the prefab differs.
            dialogObject.GetComponent<ThreeButtonDialog>().SetTitle(titleKey).SetMessage(messageKey).SetNeutralEnabled(false).SetNegativeEnabled(true).AddPositiveHandler(positiveHandler);

            ShowDialog(dialogObject);

            return dialogObject.GetComponent<ThreeButtonDialog>();
        }
        
        /// <summary>
        /// Settings need no data, so the instance is shown with no setup and nothing is returned.
        /// </summary>
        public void ShowSettingsDialog()
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetSettingsDialogPrefab());

            ShowDialog(dialogObject);
        }

        
        /// <summary>
        /// The optional handler receives the WantedPerson whose operation is started. A null value
        /// is forwarded unchanged.
        /// </summary>
        public WantedPersonsListDialog ShowWantedPersonsListDialog(Action<WantedPerson> onNewOperationStarted = null)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetWantedPersonsListDialogPrefab());
            dialogObject.GetComponent<WantedPersonsListDialog>().SetStartNewOperationHandler(onNewOperationStarted);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<WantedPersonsListDialog>();
        }

        /// <summary>
        /// The cloud save's money, diamonds and time are passed to the dialog, which shows them
        /// next to the local values.
        /// </summary>
        public ResolveSavesDialog ShowResolveSavesDialog(double moneyCount, long diamondsCount, long serverTime)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetResolveSavesDialogPrefab());
            dialogObject.GetComponent<ResolveSavesDialog>().Setup(moneyCount, diamondsCount, serverTime);
            ShowDialog(dialogObject);
            
            return dialogObject.GetComponent<ResolveSavesDialog>();
        }
        
        public ShopDialog ShowShopDialog()
        {
            // Passing _parentRectTransform to Instantiate parents the shop under that transform at
            // creation. The dialogs above are created without a parent.
            GameObject dialogObject = Instantiate(_dialogSource.GetShopDialogPrefab(),_parentRectTransform);
            dialogObject.GetComponent<ShopDialog>();
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ShopDialog>();
        }
        
        public PremPurchasesListDialog ShowPremShopDialog()
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetPremShopDialogPrefab(),_parentRectTransform);
            dialogObject.GetComponent<PremPurchasesListDialog>();
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<PremPurchasesListDialog>();
        }
        
        /// <summary>
        /// Overload of the premium shop that also sets the list's scroll position before showing.
        /// The float goes straight to SetScrollPos.
        /// </summary>
        public PremPurchasesListDialog ShowPremShopDialog(float pos)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetPremShopDialogPrefab(),_parentRectTransform);
            dialogObject.GetComponent<PremPurchasesListDialog>().SetScrollPos(pos);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<PremPurchasesListDialog>();
        }
        
        /// <summary>
        /// Shows the details of one premium purchase, with both the purchase and its info passed to
        /// Setup.
        /// </summary>
        public PremPurchaseInfoDialog ShowPremInfoDialog(PremPurchase premPurchase, PremPurchaseInfo purchaseInfo)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetPremInfoDialogPrefab(),_parentRectTransform);
            dialogObject.GetComponent<PremPurchaseInfoDialog>().Setup(premPurchase, purchaseInfo);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<PremPurchaseInfoDialog>();
        }
        
        public ChestsListDialog ShowChestsListDialog()
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetChestsListDialogPrefab(),_parentRectTransform);
            dialogObject.GetComponent<ChestsListDialog>();
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ChestsListDialog>();
        }
        
        public OpenChestDialog ShowOpenChestDialog(ChestType chestType)
        {
            // OpenChest is called with the requested chest type before the dialog is shown.
            GameObject dialogObject = Instantiate(_dialogSource.GetOpenChestDialogPrefab(),_parentRectTransform);
            dialogObject.GetComponent<OpenChestDialog>().OpenChest(chestType);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<OpenChestDialog>();
        }
        
        /// <summary>
        /// Keeps the component in a local, registers hiddenHandler before ShowDialog, and returns
        /// that same reference.
        /// </summary>
        public TasksListDialog ShowTasksListDialog(Dialog.DialogHiddenHandler hiddenHandler)
        {
            GameObject dialogObject = Instantiate(_dialogSource.GetTasksListDialogPrefab(),_parentRectTransform);
            var tasksListDialog = dialogObject.GetComponent<TasksListDialog>();
            tasksListDialog.AddHiddenHandler(hiddenHandler);
            ShowDialog(dialogObject);
            return tasksListDialog;
        }
    }
}
