using UnityEngine;

namespace Mafia.App.Dialogs {
    /// <summary>
    /// A dialog source that keeps only three prefabs as inspector references and loads the rest
    /// from Resources by name. Prefabs that are not referenced here are not held by this asset
    /// until they are requested.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "OptimizedDialogSource",
        menuName = "Mafia/OptimizedDialogSource")]
    public class OptimizedDialogSource : DialogSource {
        /// <summary>
        /// The path is relative to a Resources folder. The trailing slash is required because each
        /// file name is appended directly to it.
        /// </summary>
        private const string PREFABS_FOLDER = "Dialogs/";

        [SerializeField]
        private GameObject _statsDialog;

        [SerializeField]
        private GameObject _viewVideoDialog;
        
        [SerializeField]
        private GameObject _updateLvlPrefab;

        // Dialogs prefabs

        public override GameObject GetDailyPrizesDialogPrefab() {
            // The prefab is loaded on every request. Resources.Load returns null if no prefab
            // exists at the path, and Instantiate in the container then fails.
            return
                (GameObject)Resources.Load(PREFABS_FOLDER + "dialog_daily_prizes",
                    typeof(GameObject));
        }

        public override GameObject GetGetPrizeDialogPrefab() {
            return
                (GameObject)Resources.Load(PREFABS_FOLDER + "dialog_get_prize",
                    typeof(GameObject));
        }

        public override GameObject GetOpenFloorDialogPrefab() {
            return
                (GameObject)Resources.Load(PREFABS_FOLDER + "dialog_buy_workplace",
                    typeof(GameObject));
        }

        /// <summary>
        /// Inspector reference rather than a Resources load; if it is left unassigned this returns
        /// null.
        /// </summary>
        public override GameObject GetBuyUpgradesDialogPrefab() {
            return _updateLvlPrefab;
        }

        public override GameObject GetManagersListDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_managers_list",
                    typeof(GameObject));
        }

        public override GameObject GetHireManagerDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_hire_manager",
                    typeof(GameObject));
        }

        public override GameObject GetSellManagerDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_sell_manager",
                    typeof(GameObject));
        }

        public override GameObject GetStatsDialogPrefab() {
            // Inspector reference, like the upgrades prefab.
            return _statsDialog;
        }

        public override GameObject GetBonusesDialogDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_bonuses",
                    typeof(GameObject));
        }

        public override GameObject GetGetPassiveIncomeDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_get_passive_income",
                    typeof(GameObject));
        }

        public override GameObject GetRateGameDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_rate_game",
                    typeof(GameObject));
        }

        public override GameObject GetSelectLanguageDialogPrefab() {
            // The file name dialog_language_settings differs from the method name. Rename both
            // together.
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_language_settings",
                    typeof(GameObject));
        }

        public override GameObject GetViewVideoDialogPrefab() {
            // Inspector reference, like the upgrades and stats prefabs.
            return _viewVideoDialog;
        }

        public override GameObject GetNoMoneyDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_no_money",
                    typeof(GameObject));
        }

        public override GameObject GetSettingsDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_settings",
                    typeof(GameObject));
        }

        public override GameObject GetWantedPersonsListDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_wanted_persons_list",
                    typeof(GameObject));
        }

        public override GameObject GetResolveSavesDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_resolve_saves",
                    typeof(GameObject));
        }

        public override GameObject GetShopDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_shop",
                    typeof(GameObject));
        }

        public override GameObject GetPremShopDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_prem_shop",
                    typeof(GameObject));
        }

        public override GameObject GetPremInfoDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_prem_info",
                    typeof(GameObject));
        }

        public override GameObject GetChestsListDialogPrefab() {
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_chests_list",
                    typeof(GameObject));
        }

        public override GameObject GetOpenChestDialogPrefab() {
            // The file name dialog_chest_opened differs from the method name. Rename both
            // together.
            return
                (GameObject)Resources.Load(
                    PREFABS_FOLDER + "dialog_chest_opened",
                    typeof(GameObject));
        }
    }
}
