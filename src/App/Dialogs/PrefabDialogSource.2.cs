using UnityEngine;

namespace Mafia.App.Dialogs {
    /// <summary>
    /// A dialog source in which every prefab is assigned in the inspector. A field left empty makes
    /// its getter return null.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "PrefabDialogSource",
        menuName = "Mafia/PrefabDialogSource")]
    public class PrefabDialogSource : DialogSource {
        /// <summary>
        /// Returned by GetOpenFloorDialogPrefab despite the different name.
        /// </summary>
        [SerializeField]
        private GameObject _openNewFloorPrefab;

        [SerializeField]
        private GameObject _updateLvlPrefab;

        [SerializeField]
        private GameObject _managersListDialog;

        [SerializeField]
        private GameObject _hireManagerDialog;

        [SerializeField]
        private GameObject _sellManagerDialog;

        [SerializeField]
        private GameObject _dailyPrizesDialog;

        [SerializeField]
        private GameObject _getPrizeDialog;

        [SerializeField]
        private GameObject _statsDialog;

        [SerializeField]
        private GameObject _bonusesDialog;

        [SerializeField]
        private GameObject _getPassiveIncomeDialog;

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
        [SerializeField]
        private GameObject _selectLanguageDialog;
        [SerializeField]
        private GameObject _noMoneyDialog;
        
        [SerializeField]
        private GameObject _chestsListDialog;
        [SerializeField]
        private GameObject _openChestDialog;
        
        // Dialogs prefabs

        public override GameObject GetDailyPrizesDialogPrefab() {
            return _dailyPrizesDialog;
        }

        public override GameObject GetGetPrizeDialogPrefab() {
            return _getPrizeDialog;
        }

        public override GameObject GetOpenFloorDialogPrefab() {
            return _openNewFloorPrefab;
        }

        public override GameObject GetBuyUpgradesDialogPrefab() {
            return _updateLvlPrefab;
        }

        public override GameObject GetManagersListDialogPrefab() {
            return _managersListDialog;
        }

        public override GameObject GetHireManagerDialogPrefab() {
            return _hireManagerDialog;
        }

        public override GameObject GetSellManagerDialogPrefab() {
            return _sellManagerDialog;
        }

        public override GameObject GetStatsDialogPrefab() {
            return _statsDialog;
        }

        public override GameObject GetBonusesDialogDialogPrefab() {
            return _bonusesDialog;
        }

        public override GameObject GetGetPassiveIncomeDialogPrefab() {
            return _getPassiveIncomeDialog;
        }

        public override GameObject GetRateGameDialogPrefab() {
            return _rateGameDialog;
        }

        public override GameObject GetSelectLanguageDialogPrefab() {
            return _selectLanguageDialog;
        }

        public override GameObject GetViewVideoDialogPrefab() {
            return _viewVideoDialog;
        }

        public override GameObject GetNoMoneyDialogPrefab() {
            return _noMoneyDialog;
        }

        public override GameObject GetSettingsDialogPrefab() {
            return _settingsDialog;
        }

        public override GameObject GetWantedPersonsListDialogPrefab() {
            return _wantedPersonsListDialog;
        }

        public override GameObject GetResolveSavesDialogPrefab() {
            return _resolveSavesDialog;
        }
        
        public override GameObject GetShopDialogPrefab() {
            return _shopDialog;
        }
        
        public override GameObject GetPremShopDialogPrefab() {
            return _premShopDialog;
        }

        public override GameObject GetPremInfoDialogPrefab() {
            return _premiumPurchaseInfoDialog;
        }
        
        public override GameObject GetChestsListDialogPrefab() {
            return _chestsListDialog;
        }
        
        public override GameObject GetOpenChestDialogPrefab() {
            return _openChestDialog;
        }
    }
}
