using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.Model.Workplaces.Upgrades;
using Mafia.App.Ui;
using Mafia.Library.Collections;
using Mafia.Library.Common;
using Mafia.Library.Common.Context;
using Mafia.Library.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Mafia.App.Gameplay.Model
{
    /// <summary>
    /// Economy formulas for workplaces, managers and location income. All methods are static and
    /// read or write persisted state through the data helpers.
    /// </summary>
    public static class GameBalance
    {
        /// <summary>
        /// Levels at which a non-collecting workplace's capacity step is scaled by 0.85, unless a
        /// special upgrade sits at or just before that level.
        /// </summary>
        private static readonly HashSet<long> UPGRADE_FALL_LEVELS = new HashSet<long> { 20, 40, 60 };

        private const int _damondsWorkplacePrice = 5;

        private const int _fullPowerBonusesManagersCount = 10;

        /// <summary>
        /// At least 100, otherwise one minute of active income across all locations. For example, 5
        /// per second gives 300.
        /// </summary>
        public static double GetDiamondPrice(LocationDataContainer locationDataContainer)
        {
            return Math.Max(IncomeUtils.GetActiveIncomePerSecond(locationDataContainer) * 60, 100);
        }

        /// <summary>
        /// Sums the price of each level from Level+1 through Level+levelsCount. Capacity bonus is
        /// the gap between the target level's capacity and the current one. With levelsCount 0
        /// everything stays zero.
        /// </summary>
        public static CalculatedUpgradeInfo GetCalculatedUpgradeInfo(
            WorkplaceSetup setup,
            Workplace workplace,
            long levelsCount)
        {
            CalculatedUpgradeInfo result = new CalculatedUpgradeInfo(levelsCount, 0, 0, 0);
            // This relies on workplace.Capacity matching the current level, which
            // InitializeWorkplace or ApplyUpgradeInfo sets up.
            result.CapacityBonus = GetLevelCapacity(setup, workplace, workplace.Level + levelsCount) - workplace.Capacity;
            for (int i = 1; i <= levelsCount; i++)
                result.Price += GetLevelPrice(setup, workplace, workplace.Level + i);
            result.WorkersCountBonus = SpecialUpgradesContainer.Get(workplace, workplace.Level + 1, workplace.Level + levelsCount).Sum(upgrade => upgrade.WorkersCountBonus);
            result.LevelsCount = levelsCount;
            return result;
        }

        /// <summary>
        /// Replays every level from 2 up to the given one, so the cost is linear in the level. Each
        /// step's delta becomes the base for the next step, so the order of the branches matters.
        /// </summary>
        private static double GetLevelCapacity(WorkplaceSetup setup, Workplace workplace, long level)
        {
            double numberOfBombs; 
            // The multiplier by workplace number is 1, then 50, then 50 × ratio^(n-2). For
            // example, with ratio 2, number 4 gives 200.
            switch (workplace.Number)
            {
                case 1:
                    numberOfBombs = 1;
                    break;
                case 2:
                    numberOfBombs = 50;
                    break;
                default:
                    numberOfBombs = 50 * Math.Pow(setup.NumberCapacityRatio, workplace.Number - 2);
                    break;
            }
            double levelCapacity = setup.BaseCapacity * numberOfBombs;
            double upgradeCapacity = setup.BaseCapacityUpgrade * numberOfBombs;

            for (int i = 2; i <= level; i++)
            {
                if (workplace is Collecting)
                {
                    // For Collecting, these fixed levels override the special-upgrade rules below,
                    // and every level above 21 just compounds by CapacityRatio.
                    if (i == _fullPowerBonusesManagersCount)
                    {
                        double delta = (levelCapacity - setup.BaseCapacity) * 2;
                        levelCapacity += delta;
                        upgradeCapacity = delta;
                        continue;
                    }

                    if (i == 11)
                    {
                        double delta = upgradeCapacity / 1.5d;
                        levelCapacity += delta;
                        upgradeCapacity = delta;
                        continue;
                    }

                    if (i == 21)
                    {
                        double delta = upgradeCapacity / 2;
                        levelCapacity += delta;
                        upgradeCapacity = delta;
                        continue;
                    }

                    if (i > 21)
                    {
                        double delta = upgradeCapacity * setup.CapacityRatio;
                        levelCapacity += delta;
                        upgradeCapacity = delta;
                        continue;
                    }
                }

                // Right after a special-upgrade level the step is boosted by 2.5 × ratio. At the
                // special level itself capacity grows by its excess over base and the step is left
                // unchanged.
                if (SpecialUpgradesContainer.Get(workplace, i - 1) != null)
                {
                    double delta = upgradeCapacity * setup.CapacityRatio * 2.5d;
                    levelCapacity += delta;
                    upgradeCapacity = delta;
                }
                else if (SpecialUpgradesContainer.Get(workplace, i) != null)
                {
                    double delta = levelCapacity - setup.BaseCapacity;
                    levelCapacity += delta;
                }
                else if (UPGRADE_FALL_LEVELS.Contains(i))
                {
                    double delta = upgradeCapacity * 0.85 * setup.CapacityRatio;
                    levelCapacity += delta;
                    upgradeCapacity = delta;
                }
                else
                {
                    // i is never 1 inside this loop, so the ratio branch always applies.
                    double delta = i == 1 ? upgradeCapacity : upgradeCapacity * setup.CapacityRatio;
                    levelCapacity += delta;
                    upgradeCapacity = delta;
                }
            }

            return levelCapacity;
        }

        /// <summary>
        /// Capacity and level must be updated before the next prices are recomputed, because
        /// CalcLevelPrices reads workplace.Level.
        /// </summary>
        public static void ApplyUpgradeInfo(WorkplaceSetup setup, Workplace workplace, CalculatedUpgradeInfo upgradeInfo)
        {
            workplace.Level += upgradeInfo.LevelsCount;
            workplace.WorkersCount += upgradeInfo.WorkersCountBonus;
            workplace.Capacity += upgradeInfo.CapacityBonus;
            DataHelper.Set(workplace);
            CalcLevelPrices(setup, workplace, out var price1, out var price5, out var price10);
            workplace.Next1Price = price1;
            workplace.Next5Price = price5;
            workplace.Next10Price = price10;
        }

        private static double GetLevelPrice(WorkplaceSetup setup, Workplace workplace, long level)
        {
            double workplacePrice;
            switch (workplace.Number)
            {
                case 1:
                    workplacePrice = 1;
                    break;
                case 2:
                    workplacePrice = 100;
                    break;
                case 3:
                    workplacePrice = 3000;
                    break;
                default:
                    workplacePrice = 3000 * Math.Pow(setup.NumberPriceRatio, workplace.Number - 3);
                    break;
            }

            // Level 2 costs BasePrice × the per-number multiplier, and each later level multiplies
            // that by PriceRatio.
            return setup.BasePrice * workplacePrice * Math.Pow(setup.PriceRatio, level - 2);
        }

        /// <summary>
        /// Rebuilds the fields that are not persisted (workers, capacity, next prices) from Level.
        /// Workers start at 1 plus the bonuses of special upgrades up to the current level.
        /// </summary>
        public static void InitializeWorkplace(WorkplaceSetup setup, Workplace workplace)
        {
            var specialUpgrades = SpecialUpgradesContainer.Get(workplace, 0, workplace.Level).ToArray();
            workplace.WorkersCount = 1 + specialUpgrades.Sum(upgrade => upgrade.WorkersCountBonus);
            workplace.Capacity = GetLevelCapacity(setup, workplace, workplace.Level);
            CalcLevelPrices(setup, workplace, out var price1, out var price5, out var price10);
            workplace.Next1Price = price1;
            workplace.Next5Price = price5;
            workplace.Next10Price = price10;
        }

        /// <summary>
        /// Cumulative costs of the next 1, 5 and 10 levels. Each level price is truncated to long
        /// before it is added.
        /// </summary>
        private static void CalcLevelPrices(WorkplaceSetup setup, Workplace workplace, out long price1, out long price5, out long price10)
        {
            price1 = 0;
            price5 = 0;
            price10 = 0;
            long price = 0;
            double levelPrice = GetLevelPrice(setup, workplace, workplace.Level);
            for (int i = 1; i <= _fullPowerBonusesManagersCount; i++)
            {
                levelPrice *= setup.PriceRatio;
                price += (long)(levelPrice);
                if (i == 1)
                    price1 = price;
                else if (i == 5)
                    price5 = price;
                else if (i == _fullPowerBonusesManagersCount)
                    price10 = price;
            }
        }

        /// <summary>
        /// Counts how many levels the money covers with strict inequality, so an exact match buys
        /// one level fewer. Stops with 0 if even the next level costs at least that much.
        /// </summary>
        public static CalculatedUpgradeInfo CalcMaxUpgradeInfo(WorkplaceSetup setup, Workplace workplace, double money)
        {
            double price = 0;
            long levelsCount = 0;
            while (true)
            {
                price += GetLevelPrice(setup, workplace, workplace.Level + levelsCount + 1);
                if (price >= money)
                    break;
                levelsCount++;
            }

            return GetCalculatedUpgradeInfo(setup, workplace, levelsCount);
        }

        public static double GetWorkplacePrice(WorkplaceSetup setup, Workplace workplace)
            => GetWorkplacePrice(setup, workplace.Number);

        /// <summary>
        /// Number 1 costs BasePrice. From number 2 the price is 100 × BasePrice × ratio^(n-2).
        /// </summary>
        public static double GetWorkplacePrice(WorkplaceSetup setup, long number)
        {
            if (number == 1)
                return setup.BasePrice;
            return setup.BasePrice * 100 * Math.Pow(setup.NumberWorkplacePriceRatio, number - 2);
        }

        public static long GetWorkplacePriceInDiamonds(WorkplaceSetup setup, Workplace workplace)
            => GetWorkplacePriceDiamonds(setup, workplace.Number);
        
        public static long GetWorkplacePriceDiamonds(WorkplaceSetup setup, long number)
        {
            return (long)(setup.BaseDiamondsPrice * number);
        }

        /// <summary>
        /// Makes sure a location has its first Delivering and Collecting workplaces, purchased at
        /// level 1. Calling it repeatedly does not create duplicates.
        /// </summary>
        public static void InitializeIfNeed(LocationData locationData, WorkplacesViewSetup viewSetup)
        {
            if (MafiaContext.DataHelper.GetDeliveringWorkplace(locationData.Type) == null)
            {
                Delivering delivering = new Delivering
                {
                    LocationType = locationData.Type,
                    Number = 1,
                    Level = 1,
                    Purchased = true,
                    NameKey = viewSetup.RandomWorkerNameKey
                };
                MafiaContext.DataHelper.Set(delivering);
            }

            if (MafiaContext.DataHelper.GetCollectingWorkplace(locationData.Type) == null)
            {
                Collecting collecting = new Collecting
                {
                    LocationType = locationData.Type,
                    Number = 1,
                    Level = 1,
                    Purchased = true,
                    NameKey = viewSetup.RandomWorkerNameKey
                };
                MafiaContext.DataHelper.Set(collecting);
            }

            var robberiesCount = MafiaContext.DataHelper.GetRobberyWorkplaces(locationData.Type).Count;
        }

        public static Robbery BuyRobbery(LocationData locationData, long number, WorkplacesViewSetup viewSetup, int skinNumber)
        {
            var robbery = new Robbery
            {
                LocationType = locationData.Type,
                Number = number,
                Level = 1,
                Purchased = true,
                NameKey = viewSetup.RandomWorkerNameKey,
                SkinNumber = skinNumber
            };
            MafiaContext.DataHelper.Set(robbery);
            AchievementsUtils.OnWorkplacePurchased();
            return robbery;
        }

        public static Manager BuyManager(Location location, ManagersViewSetup viewSetup)
        {
            var randomTypes = Enum.GetValues(typeof(ManagerViewType)).Cast<ManagerViewType>().ToList();
            return BuyManager(location, randomTypes.Random(),  viewSetup.GetRandomNameKey(),  viewSetup.GetRandomHistoryKey());
        }

        /// <summary>
        /// The bonus type is picked uniformly at random. Its percent range widens as more managers
        /// are bought at the location, and the stored value is a fraction, so 7 becomes 0.07.
        /// </summary>
        public static Manager BuyManager(Location location, ManagerViewType viewType, string nameKey, string historyKey)
        {
            var types = Enum.GetValues(typeof(ManagerBonusType)).Cast<ManagerBonusType>().ToList();
            var randomType = types.Random();
            float bonusPercent = 0;
            switch (randomType)
            {
                case ManagerBonusType.Capacity:
                    bonusPercent = CalculateBonusValueByProgress(1, _fullPowerBonusesManagersCount, location);
                    break;
                case ManagerBonusType.RobberySpeed:
                    bonusPercent = CalculateBonusValueByProgress(25, 50, location);
                    break;
                case ManagerBonusType.BagActionBonus:
                    bonusPercent = CalculateBonusValueByProgress(_fullPowerBonusesManagersCount, 25, location);
                    break;
                case ManagerBonusType.Moving:
                    bonusPercent = CalculateBonusValueByProgress(1, _fullPowerBonusesManagersCount, location);
                    break;
                case ManagerBonusType.AdditionalMoney:
                    bonusPercent = CalculateBonusValueByProgress(1, 5, location);
                    break;
            }

            var manager = new Manager
            {
                LocationType = location.Type,
                LocationNumber = location.ManagerPurchasesCount + 1,
                ViewType = viewType,
                NameKey = nameKey,
                HistoryKey = historyKey,
                BonusType = randomType,
                BonusValue = bonusPercent / 100f
            };
            MafiaContext.DataHelper.Set(manager);
            location.ManagerPurchasesCount++;
            MafiaContext.DataHelper.Set(location);
            return manager;
        }
        
        /// <summary>
        /// Progress saturates after 10 purchases. With 0 purchases the delta is 0, so minPercent is
        /// returned. The integer Random.Range excludes its upper bound.
        /// </summary>
        private static int CalculateBonusValueByProgress(int minPercent, int maxPercent, Location location)
        {
            float percent = Mathf.Lerp(0, 1, location.ManagerPurchasesCount / (float)10);
            var percentDelta = (int)((maxPercent - minPercent) * percent);
            return Random.Range(minPercent, minPercent + percentDelta );
        }

        public static double GetNextManagerPrice(LocationData locationData, Location location)
            => GetManagerPrice(locationData, location.ManagerPurchasesCount + 1);

        public static double GetManagerPrice(LocationData locationData, Manager manager)
            => GetManagerPrice(locationData, manager.LocationNumber);

        /// <summary>
        /// The first three managers are discounted fractions of the base price. From the fourth,
        /// the price is base × ratio^(n-4), so the fourth costs exactly base.
        /// </summary>
        private static double GetManagerPrice(LocationData locationData, long managerNumber)
        {
            switch (managerNumber)
            {
                case 1: return locationData.BaseManagerPrice / 25;
                case 2: return locationData.BaseManagerPrice / 5;
                case 3: return locationData.BaseManagerPrice / 2.5;
            }

            return locationData.BaseManagerPrice * Math.Pow(locationData.ManagerPriceRatio, managerNumber - 4);
        }
    }
}
