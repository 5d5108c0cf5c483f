/*
 * Supplies dialog prefabs to the container, loading most of them by name from a Resources folder
 * on each request, so those prefabs need no inspector references. Every path is the Dialogs/
 * prefix plus a fixed name, so a prefab must sit under a Resources folder at Dialogs/<name> to be
 * found. Three dialogs (stats, watch-video and upgrades) come from serialized fields instead and
 * must be assigned on the asset. A path that finds nothing makes Resources.Load return null, and
 * the container passes that value straight to Instantiate.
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
using Mafia.Library.Dialogs;
using UnityEngine;

namespace Mafia.App.Dialogs
{
    /// <summary>
    /// CreateAssetMenu lets an instance of this source be created as an asset from the Mafia menu.
    /// That asset is then assigned to the container's DialogSource.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "OptimizedDialogSource", menuName = "Mafia/OptimizedDialogSource")]
    public class OptimizedDialogSource : DialogSource
    {
        /// <summary>
        /// Folder prefix relative to a Resources folder. Resources.Load takes paths without a file
        /// extension, which is how every name below is written.
        /// </summary>
        private const string PREFABS_FOLDER = "Dialogs/";
        
        /// <summary>
        /// Held directly rather than loaded by path. It must be set on the asset, or
        /// GetStatsDialogPrefab returns null.
        /// </summary>
        [SerializeField]
        private GameObject _statsDialog;
        
        /// <summary>
        /// Held directly and returned by GetViewVideoDialogPrefab.
        /// </summary>
        [SerializeField]
        private GameObject _viewVideoDialog;
        
        /// <summary>
        /// Returned for the buy-upgrades dialog. GetBuyUpgradesDialogPrefab is its only reader
        /// here.
        /// </summary>
        [SerializeField]
        private GameObject _updateLvlPrefab;

        public override GameObject GetDailyPrizesDialogPrefab()
        {
            // The typeof argument limits the load to GameObject assets, so the cast only ever
            // receives a GameObject or null.
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_daily_prizes", typeof(GameObject));
        }

        public override GameObject GetGetPrizeDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_get_prize", typeof(GameObject));
        }

        public override GameObject GetOpenFloorDialogPrefab()
        {            
            // The open-floor request loads the buy-workplace prefab. The container looks for a
            // BuyWorkplaceDialog component on it.
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_buy_workplace", typeof(GameObject));
        }

        public override GameObject GetBuyUpgradesDialogPrefab()
        {
            // Unlike most getters here, this one does no loading; it returns the inspector
            // reference.
            return _updateLvlPrefab;
        }

        public override GameObject GetManagersListDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_managers_list", typeof(GameObject));
        }

        public override GameObject GetHireManagerDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_hire_manager", typeof(GameObject));
        }

        public override GameObject GetSellManagerDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_sell_manager", typeof(GameObject));
        }

        public override GameObject GetStatsDialogPrefab()
        {
            return _statsDialog;
        }
        
        public override GameObject GetBonusesDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_bonuses", typeof(GameObject));
        }
        
        public override GameObject GetGetPassiveIncomeDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_get_passive_income", typeof(GameObject));
        }
    
        public override GameObject GetRateGameDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_rate_game", typeof(GameObject));
        }

        public override GameObject GetSelectLanguageDialogPrefab()
        {
            // The language picker comes from the language-settings prefab.
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_language_settings", typeof(GameObject));
        }
        
        public override GameObject GetViewVideoDialogPrefab()
        {
            return _viewVideoDialog;
        }

        public override GameObject GetNoMoneyDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_no_money", typeof(GameObject));
        }

        public override GameObject GetSettingsDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_settings", typeof(GameObject));
        }

        public override GameObject GetWantedPersonsListDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_wanted_persons_list", typeof(GameObject));
        }

        public override GameObject GetResolveSavesDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_resolve_saves", typeof(GameObject));
        }

        public override GameObject GetShopDialogPrefab()
        {
            // The shop, premium shop, premium info, chest and task dialogs below are also loaded
            // by name. The container instantiates them under its parent transform.
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_shop", typeof(GameObject));
        }

        public override GameObject GetPremShopDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_prem_shop", typeof(GameObject));
        }

        public override GameObject GetPremInfoDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_prem_info", typeof(GameObject));
        }

        public override GameObject GetChestsListDialogPrefab()
        {
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_chests_list", typeof(GameObject));
        }
        public override GameObject GetOpenChestDialogPrefab()
        {
            // Opening a chest loads the chest-opened prefab, on which the container calls
            // OpenChest.
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_chest_opened", typeof(GameObject));
        }
        
        public override GameObject GetTasksListDialogPrefab()
        {
            // The tasks list prefab must carry a TasksListDialog component, because the container
            // adds its hidden handler to that component.
            return (GameObject) Resources.Load(PREFABS_FOLDER + "dialog_tasks", typeof(GameObject));
        }
    }
}
