/*
 * Supplies every dialog prefab from a serialized reference set on the asset in the inspector, so
 * nothing is loaded by path at runtime. Each getter returns its field. An unassigned field yields
 * null, which the container passes straight to Instantiate. This source fills the same role as the
 * Resources-based one, and either can be assigned to the container because both derive from
 * DialogSource.
 */
using System;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Ui;
using Mafia.App.Ui.Bonuses;
using Mafia.App.Ui.Managers;
using Mafia.App.Ui.Prizes;
using Mafia.App.Ui.Stats;
using UnityEngine;

namespace Mafia.App.Dialogs
{
    /// <summary>
    /// Creatable from the Mafia asset menu. One asset holds the full set of prefab references and
    /// is assigned to the container.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "PrefabDialogSource", menuName = "Mafia/PrefabDialogSource")]
    public class PrefabDialogSource : DialogSource
    {
        /// <summary>
        /// Prefab for the buy-workplace dialog, returned from GetOpenFloorDialogPrefab.
        /// </summary>
        [SerializeField]
        private GameObject _openNewFloorPrefab;
        
        /// <summary>
        /// Returned for the buy-upgrades dialog.
        /// </summary>
        [SerializeField]
        private GameObject _updateLvlPrefab;
        
        [SerializeField]
        private GameObject _managersListDialog;
        
        [SerializeField]
        private GameObject _hireManagerDialog;
        
        [SerializeField]
        private GameObject _sellManagerDialog;
        
        /// <summary>
        /// The daily prizes and get-prize prefabs feed the prize flow. In that flow, dialogs of
        /// these kinds stay open while others are hidden.
        /// </summary>
        [SerializeField]
        private GameObject _dailyPrizesDialog;

        [SerializeField]
        private GameObject _getPrizeDialog;
        
        [SerializeField]
        private GameObject _statsDialog;
        
        [SerializeField]
        private GameObject _bonusesDialog;
        
        /// <summary>
        /// Prefab for the passive-income pop-up. The container expects a GetPassiveIncomeDialog
        /// component on it.
        /// </summary>
        [SerializeField]
        private GameObject _getPassiveIncomeDialog;
        
        /// <summary>
        /// The rate-game, view-video and no-money prefabs each need a ThreeButtonDialog component,
        /// which the container configures.
        /// </summary>
        [SerializeField]
        private GameObject _rateGameDialog;
        
        [SerializeField]
        private GameObject _viewVideoDialog;
        
        [SerializeField]
        private GameObject _wantedPersonsListDialog;
        
        [SerializeField]
        private GameObject _settingsDialog;

        [SerializeField]
        private GameObject _resolveSavesDialog;
        
        [SerializeField]
        private GameObject _shopDialog;
        
        [SerializeField]
        private GameObject _premShopDialog;
        
        /// <summary>
        /// Returned by GetPremInfoDialogPrefab.
        /// </summary>
        [SerializeField]
        private GameObject _premiumPurchaseInfoDialog;

        /// <summary>
        /// Returned by GetSelectLanguageDialogPrefab for the language picker.
        /// </summary>
        [SerializeField]
        private GameObject _selectLanguageDialog;

        [SerializeField]
        private GameObject _noMoneyDialog;
        
        [SerializeField]
        private GameObject _chestsListDialog;

        [SerializeField]
        private GameObject _openChestDialog;
        
        [SerializeField]
        private GameObject _tasksListDialog;

        public override GameObject GetDailyPrizesDialogPrefab()
        {
            return _dailyPrizesDialog;
        }
        
        public override GameObject GetGetPrizeDialogPrefab()
        {
            return _getPrizeDialog;
        }

        /// <summary>
        /// Open-floor requests receive _openNewFloorPrefab. The container chains SetPreview,
        /// SetData, SetTitle and SetBuyClickHandler on its BuyWorkplaceDialog.
        /// </summary>
        public override GameObject GetOpenFloorDialogPrefab()
        {            
            return _openNewFloorPrefab;
        }

        /// <summary>
        /// The container calls BuyUpgradesDialog.Setup on this prefab's instance. A prefab without
        /// that component makes the call fail with a null reference.
        /// </summary>
        public override GameObject GetBuyUpgradesDialogPrefab()
        {
            return _updateLvlPrefab;
        }

        public override GameObject GetManagersListDialogPrefab()
        {
            return _managersListDialog;
        }

        public override GameObject GetHireManagerDialogPrefab()
        {
            return _hireManagerDialog;
        }

        public override GameObject GetSellManagerDialogPrefab()
        {
            return _sellManagerDialog;
        }

        public override GameObject GetStatsDialogPrefab()
        {
            return _statsDialog;
        }

        public override GameObject GetBonusesDialogPrefab()
        {
            return _bonusesDialog;
        }

        public override GameObject GetGetPassiveIncomeDialogPrefab()
        {
            return _getPassiveIncomeDialog;
        }

        public override GameObject GetRateGameDialogPrefab()
        {
            return _rateGameDialog;
        }

        public override GameObject GetSelectLanguageDialogPrefab()
        {
            return _selectLanguageDialog;
        }

        public override GameObject GetViewVideoDialogPrefab()
        {
            return _viewVideoDialog;
        }

        public override GameObject GetNoMoneyDialogPrefab()
        {
            return _noMoneyDialog;
        }

        public override GameObject GetSettingsDialogPrefab()
        {
            return _settingsDialog;
        }

        public override GameObject GetWantedPersonsListDialogPrefab()
        {
            return _wantedPersonsListDialog;
        }

        /// <summary>
        /// The container calls Setup with the cloud values on this prefab's ResolveSavesDialog.
        /// </summary>
        public override GameObject GetResolveSavesDialogPrefab()
        {
            return _resolveSavesDialog;
        }

        public override GameObject GetShopDialogPrefab()
        {
            return _shopDialog;
        }

        public override GameObject GetPremShopDialogPrefab()
        {
            return _premShopDialog;
        }
        
        public override GameObject GetPremInfoDialogPrefab()
        {
            return _premiumPurchaseInfoDialog;
        }

        public override GameObject GetChestsListDialogPrefab()
        {
            return _chestsListDialog;
        }

        /// <summary>
        /// The container calls OpenChest on the OpenChestDialog of this prefab's instance.
        /// </summary>
        public override GameObject GetOpenChestDialogPrefab()
        {
            return _openChestDialog;
        }
        
        public override GameObject GetTasksListDialogPrefab()
        {
            // The returned prefab must carry a TasksListDialog component for the container to
            // register its hidden handler.
            return _tasksListDialog;
        }
    }
}
