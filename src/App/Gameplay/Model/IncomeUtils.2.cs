using System;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.PremShop;
using UnityEngine;
using Mafia.Library.Utils;
using Object = UnityEngine.Object;

namespace Mafia.App.Gameplay.Model
{
    public static class IncomeUtils
    {
        /// <summary>
        /// Capacity earned per round-trip duration. Without a manager a workplace earns nothing.
        /// Capacity 0 is taken to mean it has not been initialised yet.
        /// </summary>
        public static double GetActiveIncomePerSecond(WorkplaceSetup setup, Workplace workplace, Manager manager)
        {
            // Capacity is not persisted, so it has to be rebuilt after loading.
            if (Math.Abs(workplace.Capacity) < double.Epsilon)
                GameBalance.InitializeWorkplace(setup, workplace);

            float bagActionBonus = 1;
            float movingBonus = 1;
            float robberyBonus = 1;
            float incomeBonus = 1;
            float workplaceCapacityBonus = 1;
            if (manager != null)
            {
                switch (manager.BonusType)
                {
                    case ManagerBonusType.Capacity:
                        if (workplace is Collecting || workplace is Delivering)
                            workplaceCapacityBonus = 1 + manager.BonusValue;
                        break;
                    case ManagerBonusType.RobberySpeed:
                        // Duration bonuses subtract, shortening that part of the cycle, while
                        // capacity and money bonuses multiply the income.
                        if (workplace is Robbery)
                            robberyBonus = 1 - manager.BonusValue;
                        break;
                    case ManagerBonusType.BagActionBonus:
                        bagActionBonus = 1 - manager.BonusValue;
                        break;
                    case ManagerBonusType.Moving:
                        movingBonus = 1 - manager.BonusValue;
                        break;
                    case ManagerBonusType.AdditionalMoney:
                        incomeBonus = 1 + manager.BonusValue;
                        break;
                }
            }
            else
                return 0;

            float duration = setup.MoveDuration * 2 * movingBonus + setup.DropGrabDuration * 2 * bagActionBonus + setup.RobberyDuration * robberyBonus;
            double income =  workplace.Capacity * incomeBonus * workplaceCapacityBonus;
            if (duration == 0)
                return 0;
            return income / duration;
        }

        /// <summary>
        /// A location's income is capped by its slowest stage. Collecting output is divided among
        /// all robbery workplaces, with at least 1 as the divisor.
        /// </summary>
        public static double GetActiveIncomePerSecond(LocationData locationData)
        {
            var robberyWorkplaces = MafiaContext.DataHelper.GetRobberyWorkplaces(locationData.Type);
            double robberyIncome = robberyWorkplaces.Sum(r =>
                GetActiveIncomePerSecond(locationData.RobberySetup, r, MafiaContext.DataHelper.GetManager(r)));
            Collecting collecting = MafiaContext.DataHelper.GetCollectingWorkplace(locationData.Type);
            double collectingIncome = collecting != null ? GetActiveIncomePerSecond(locationData.CollectingSetup, collecting, MafiaContext.DataHelper.GetManager(collecting)) / Math.Max(1, robberyWorkplaces.Count) : 0;
            Delivering delivering = MafiaContext.DataHelper.GetDeliveringWorkplace(locationData.Type);
            double deliveringIncome = delivering != null ? GetActiveIncomePerSecond(locationData.DeliveringSetup, delivering, MafiaContext.DataHelper.GetManager(delivering)) : 0;
            return MathA.Min(deliveringIncome, collectingIncome, robberyIncome);
        }

        public static double GetActiveIncomePerSecond(LocationDataContainer locationDataContainer)
            => locationDataContainer.GetAll().Where(data => data != null).Sum(GetActiveIncomePerSecond);

        public static double GetOtherLocationsActiveIncomePerSecond(LocationDataContainer locationDataContainer, LocationType locationType)
            => locationDataContainer.GetAll().Where(data => data != null && data.Type != locationType).Sum(GetActiveIncomePerSecond);

        /// <summary>
        /// duration is in ticks. Offline income is 10% of active income. For example, 50 per second
        /// for 3600 s gives 18000.
        /// </summary>
        public static double GetPassiveIncome(long duration, LocationDataContainer locationDataContainer)
        {
            var res = GetActiveIncomePerSecond(locationDataContainer);
            if (PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME) && !PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME))
                res /= 2;
            else if (!PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME) && PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME))
                res *= 2;
            
            return res * 0.1 * (duration / (double)TimeSpan.TicksPerSecond);
        }
    }
}
