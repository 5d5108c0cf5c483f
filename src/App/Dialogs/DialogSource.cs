/*
 * Defines the abstract asset that supplies a prefab for each dialog type. A concrete
 * ScriptableObject subclass decides which prefab each getter returns, so callers can create
 * dialogs without referring to specific prefab assets.
 */
using UnityEngine;

namespace Mafia.App.Dialogs
{
    /// <summary>
    /// Subclasses must implement every getter; each returns the prefab for one dialog type, and the
    /// getters take no arguments.
    /// </summary>
    public abstract class DialogSource : ScriptableObject
    {
        /// <summary>
        /// The names of the returned prefabs follow the getter names, e.g.
        /// GetBuyUpgradesDialogPrefab supplies the prefab for BuyUpgradesDialog.
        /// </summary>
        public abstract GameObject GetDailyPrizesDialogPrefab();

        public abstract GameObject GetGetPrizeDialogPrefab();

        public abstract GameObject GetOpenFloorDialogPrefab();

        public abstract GameObject GetBuyUpgradesDialogPrefab();

        public abstract GameObject GetManagersListDialogPrefab();

        public abstract GameObject GetHireManagerDialogPrefab();

        public abstract GameObject GetSellManagerDialogPrefab();

        public abstract GameObject GetStatsDialogPrefab();

        public abstract GameObject GetBonusesDialogPrefab();

        public abstract GameObject GetGetPassiveIncomeDialogPrefab();

        public abstract GameObject GetRateGameDialogPrefab();

        public abstract GameObject GetSelectLanguageDialogPrefab();

        public abstract GameObject GetViewVideoDialogPrefab();

        public abstract GameObject GetNoMoneyDialogPrefab();

        public abstract GameObject GetSettingsDialogPrefab();

        public abstract GameObject GetWantedPersonsListDialogPrefab();
        
        public abstract GameObject GetResolveSavesDialogPrefab();
        
        public abstract GameObject GetShopDialogPrefab();
        
        public abstract GameObject GetPremShopDialogPrefab();
        
        public abstract GameObject GetPremInfoDialogPrefab();
        
        public abstract GameObject GetChestsListDialogPrefab();
        
        public abstract GameObject GetOpenChestDialogPrefab();

        public abstract GameObject GetTasksListDialogPrefab();
    }
}
