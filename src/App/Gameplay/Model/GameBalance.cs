/*
 * Computes workplace capacities, upgrade prices and purchase prices from a WorkplaceSetup, and
 * creates and stores starting workplaces, bought robberies and managers. Capacity and price for a
 * level are recomputed from formulas each time rather than stored. GetCalculatedUpgradeInfo totals
 * a multi-level upgrade and ApplyUpgradeInfo adds it to the workplace, then refreshes the cached
 * next-1/5/10 prices. InitializeWorkplace fills the same non-persisted fields for a workplace
 * loaded at some level. Manager price and bonus strength both depend on the location's
 * ManagerPurchasesCount, which BuyManager raises only after saving the new manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.Model.Workplaces.Upgrades;
using Mafia.App.Ui;
using Mafia.Library;
using static Mafia.Library.Common.Context;
using Mafia.Library.Utils;
using Mafia.App.Common;
using Mafia.App.PremShop;
using Mafia.Library.Collections;
using UnityEngine;

namespace Mafia.App.Gameplay.Model
{
    public static class GameBalance
    {
	    private const int _damondsWorkplacePrice = 5;
	    /// <summary>
	    /// Ten is the manager count at which bonus ranges reach full width. The same constant is
	    /// also the Collecting capacity jump level, the look-ahead length in CalcLevelPrices and a
	    /// percent bound in BuyManager.
	    /// </summary>
	    private const int _fullPowerBonusesManagersCount = 10;

		/// <summary>
		/// One minute of the active income summed over all locations, with a floor of 100. For
		/// example, 5 per second gives 300, and 1 per second gives 60, which is raised to 100.
		/// </summary>
		public static double GetDiamondPrice(LocationDataContainer locationDataContainer)
	    {
		    return Math.Max(
				IncomeUtils.GetActiveIncomePerSecond(locationDataContainer) * 60,
				100);
	    }

		/// <summary>
		/// At these levels the ordinary capacity increment gets an extra 0.85 factor, which slows
		/// growth at 20, 40 and 60.
		/// </summary>
		private static readonly HashSet<long> UPGRADE_FALL_LEVELS = new HashSet<long>
		{
			20, 40, 60,
		};

		/// <summary>
		/// The price is the sum of GetLevelPrice for levels Level+1 through Level+levelsCount. For
		/// example, at level 5 with levelsCount 3 it adds the prices of levels 6, 7 and 8. A
		/// levelsCount of 0 gives a price of zero.
		/// </summary>
		public static CalculatedUpgradeInfo GetCalculatedUpgradeInfo(WorkplaceSetup setup, Workplace workplace, long levelsCount)
		{
			var upgradeInfo = new CalculatedUpgradeInfo(levelsCount, 0, 0, 0);
			// The capacity bonus is the formula capacity at the target level minus the stored
			// Capacity, so it relies on Capacity being current (set by InitializeWorkplace or
			// ApplyUpgradeInfo).
			upgradeInfo.CapacityBonus = GetLevelCapacity(setup, workplace, workplace.Level + levelsCount) - workplace.Capacity;

			for (int level = 1; level <= levelsCount; level++)
			{
				upgradeInfo.Price += GetLevelPrice(setup, workplace, workplace.Level + level);
			}

			// Adds the worker bonuses of the special upgrades that the container returns for the
			// range Level+1 to Level+levelsCount.
			upgradeInfo.WorkersCountBonus = SpecialUpgradesContainer.Get(workplace, workplace.Level + 1, workplace.Level + levelsCount).Sum(upgrade => upgrade.WorkersCountBonus);

			upgradeInfo.LevelsCount = levelsCount;
			return upgradeInfo;
		}

	    /// <summary>
	    /// Replays every level from 2 up to the given level. Each step adds an increment derived
	    /// from the previous one (baseCapacityUpgrade), so the cost is linear in level. A level of
	    /// 1 or below returns the starting capacity.
	    /// </summary>
	    private static double GetLevelCapacity(WorkplaceSetup setup, Workplace workplace, long level)
	    {
			double startValue;
			// City start values are 1 for number 1, 50 for number 2, and 50 ×
			// NumberCapacityRatio^(n−2) for higher numbers. Other locations use
			// NumberCapacityRatio^(n−1). For example, with a ratio of 3, city number 4 gives 50 ×
			// 9 = 450.
			if (workplace.LocationType == LocationType.City)
			{
				switch (workplace.Number)
				{
					case 1:
						startValue = 1;
						break;

					case 2:
						startValue = 50;
						break;

					default:
						startValue = 50 * Math.Pow(setup.NumberCapacityRatio, workplace.Number - 2);
						break;
				}
			}
			else
			{
				startValue = Math.Pow(setup.NumberCapacityRatio, workplace.Number - 1);
			}

			var baseCapacity = setup.BaseCapacity * startValue;

			// The first city robbery starts with twice the base capacity.
			if (workplace.Number == 1 && workplace.LocationType == LocationType.City && workplace is Robbery)
			{
				baseCapacity *= 2;
			}

			var baseCapacityUpgrade = (setup.BaseCapacityUpgrade * startValue);

			var result = baseCapacity;
			// The checks run in a fixed order, and the first match wins: the Collecting schedule,
			// then a special upgrade at the previous level, then one at this level, then the fall
			// levels, then plain geometric growth.
			for (int index = 2; index <= level; index++)
			{
				// Collecting only. Level 10 adds twice the gain over setup.BaseCapacity. Level 11
				// adds two-thirds of the level-10 increment, and level 21 adds half of the
				// previous increment. Above 21, each increment grows by CapacityRatio. Levels 2–9
				// and 12–20 fall through to the general rules. For example, with result 100 and
				// BaseCapacity 10, level 10 adds 180 (total 280) and level 11 adds 120.
				if (workplace is Collecting)
				{
					if (index == _fullPowerBonusesManagersCount)
					{
						var newAdd = (result - setup.BaseCapacity) * 2;
						result += newAdd;
						baseCapacityUpgrade = newAdd;
						continue;
					}

					if (index == 11)
					{
						var newAdd = baseCapacityUpgrade / 1.5;
						result += newAdd;
						baseCapacityUpgrade = newAdd;
						continue;
					}

					if (index == 21)
					{
						var newAdd = baseCapacityUpgrade / 2;
						result += newAdd;
						baseCapacityUpgrade = newAdd;
						continue;
					}

					if (index > 21)
					{
						var newAdd = baseCapacityUpgrade * setup.CapacityRatio;
						result += newAdd;
						baseCapacityUpgrade = newAdd;
						continue;
					}
				}

				// On the level right after a special upgrade, the increment is multiplied by
				// CapacityRatio × 2.5.
				if (SpecialUpgradesContainer.Get(workplace, index - 1) != null)
				{
					var newAdd = baseCapacityUpgrade * setup.CapacityRatio * 2.5;
					result += newAdd;
					baseCapacityUpgrade = newAdd;
					continue;
				}

				// At a special-upgrade level, the gain over the unscaled setup.BaseCapacity
				// doubles. baseCapacityUpgrade is left unchanged, so the next level's 2.5× jump
				// builds on the pre-upgrade increment.
				if (SpecialUpgradesContainer.Get(workplace, index) != null)
				{
					var newAdd = result - setup.BaseCapacity;
					result += newAdd;
					continue;
				}

				if (UPGRADE_FALL_LEVELS.Contains(index))
				{
					var newAdd = baseCapacityUpgrade * 0.85   * setup.CapacityRatio;
					result += newAdd;
					baseCapacityUpgrade = newAdd;
					continue;
				}

				// Level 2 adds the initial increment unchanged, and later levels multiply the
				// previous increment by CapacityRatio. For example, with an increment of 5 and a
				// ratio of 1.1, levels 2, 3 and 4 add 5, 5.5 and 6.05.
				var add = (index == 2)
					? baseCapacityUpgrade
					: baseCapacityUpgrade * setup.CapacityRatio;

				result += add;
				baseCapacityUpgrade = add;
			}

			return result;
	    }

	    /// <summary>
	    /// Only Level among the changed values is persisted. WorkersCount and Capacity are [Ignore]
	    /// fields and are rebuilt by InitializeWorkplace after loading. The next prices are
	    /// computed after Level is raised, so they start from the new level.
	    /// </summary>
	    public static void ApplyUpgradeInfo(WorkplaceSetup setup, Workplace workplace, CalculatedUpgradeInfo upgradeInfo)
	    {
		    workplace.Level += upgradeInfo.LevelsCount;
		    workplace.WorkersCount += upgradeInfo.WorkersCountBonus;
		    workplace.Capacity += upgradeInfo.CapacityBonus;

		    DataHelper.Set(workplace);

			double price1;
			double price5;
			double price10;
		    CalcLevelPrices(setup, workplace, out price1, out price5, out price10);
		    workplace.Next1Price = price1;
		    workplace.Next5Price = price5;
		    workplace.Next10Price = price10;
	    }

		/// <summary>
		/// The price is BaseUpgradePrice × startValue × PriceRatio^(level−2), so level 2 costs
		/// BaseUpgradePrice × startValue. City start values are 1, 100 and 3000, then 3000 ×
		/// NumberPriceRatio^(n−3). For example, with a base of 10, a ratio of 1.07, city number 2
		/// and level 4, the price is 10 × 100 × 1.07² ≈ 1144.9.
		/// </summary>
		private static double GetLevelPrice(WorkplaceSetup setup, Workplace workplace, long level)
	    {
			double startValue;
			if (workplace.LocationType == LocationType.City)
			{
				switch (workplace.Number)
				{
					case 1:
						startValue = 1;
						break;

					case 2:
						startValue = 100;
						break;

					case 3:
						startValue = 3000;
						break;

					default:
						startValue = 3000 * Math.Pow(setup.NumberPriceRatio, workplace.Number - 3);
						break;
				}
			}
			else
			{
				startValue = Math.Pow(setup.NumberPriceRatio, workplace.Number - 1);
			}

		    return setup.BaseUpgradePrice * startValue * Math.Pow(setup.PriceRatio, level - 2);
	    }

	    /// <summary>
	    /// Fills the fields that are not stored. Workers are 1 plus the bonuses of special upgrades
	    /// from 0 to Level, and capacity and next prices come from the formulas. IncomeUtils calls
	    /// this when Capacity is zero.
	    /// </summary>
	    public static void InitializeWorkplace(WorkplaceSetup setup, Workplace workplace)
	    {
		    var specialUpgrades = SpecialUpgradesContainer.Get(workplace, 0, workplace.Level).ToArray();

		    workplace.WorkersCount = 1 + specialUpgrades.Sum(upgrade => upgrade.WorkersCountBonus);
		    workplace.Capacity = GetLevelCapacity(setup, workplace, workplace.Level);

		    double price1;
		    double price5;
		    double price10;
		    CalcLevelPrices(setup, workplace, out price1, out price5, out price10);
		    workplace.Next1Price = price1;
		    workplace.Next5Price = price5;
		    workplace.Next10Price = price10;
	    }

	    /// <summary>
	    /// The price is geometric in level, so multiplying the current level's price by PriceRatio
	    /// k times gives GetLevelPrice at Level+k. The running total is recorded after 1, 5 and 10
	    /// steps. For example, with a current price of 100 and a ratio of 2, price1 is 200 and
	    /// price5 is 6200.
	    /// </summary>
	    private static void CalcLevelPrices(WorkplaceSetup setup, Workplace workplace, out double price1, out double price5, out double price10)
	    {
		    price1 = 0;
		    price5 = 0;
		    price10 = 0;

		    double totalSpent = 0;
		    double currentLevelPrice = GetLevelPrice(setup, workplace, workplace.Level);

		    for (int levelsNext = 1; levelsNext <= _fullPowerBonusesManagersCount; levelsNext++)
		    {
			    currentLevelPrice *= setup.PriceRatio;
			    totalSpent += currentLevelPrice;

				switch (levelsNext)
				{
					case 1:
						price1 = totalSpent;
						break;

					case 5:
						price5 = totalSpent;
						break;

					case 10:
						price10 = totalSpent;
						break;
				}
			}
	    }

		/// <summary>
		/// Adds level prices until the total reaches or exceeds money, and excludes the level that
		/// reaches it, so the chosen levels cost strictly less than money. For example, with money
		/// 350 and prices 100, 200 and 400, it buys 2 levels costing 300. Money of zero or less
		/// gives 0 levels.
		/// </summary>
		public static CalculatedUpgradeInfo CalcMaxUpgradeInfo(WorkplaceSetup setup, Workplace workplace, double money)
		{
			double paid = 0;
			long levelsCount = 0;

			while (true)
			{
				paid += GetLevelPrice(setup, workplace, workplace.Level + levelsCount + 1);

				if (paid >= money)
					break;

				levelsCount += 1;
			}

			return GetCalculatedUpgradeInfo(setup, workplace, levelsCount);
		}

	    public static double GetWorkplacePrice(WorkplaceSetup setup, Workplace workplace)
	    {
		    return GetWorkplacePrice(workplace.LocationType, setup, workplace.Number);
	    }

	    /// <summary>
	    /// In a city, number 1 costs the base price and number n costs base × 100 × ratio^(n−2).
	    /// Elsewhere the price is base × ratio^(n−1). For example, with a base of 50 and a ratio of
	    /// 10, city number 3 costs 50000.
	    /// </summary>
	    public static double GetWorkplacePrice(LocationType locationType, WorkplaceSetup setup, long number)
	    {
		    if (locationType == LocationType.City)
		    {
			    return number == 1
				    ? setup.BaseWorkplacePrice
				    : setup.BaseWorkplacePrice * 100 * Math.Pow(setup.NumberWorkplacePriceRatio, number - 2);
		    }

		    return setup.BaseWorkplacePrice * Math.Pow(setup.NumberWorkplacePriceRatio, number - 1);
	    }

	    /// <summary>
	    /// Prices workplace number n by the City table, whatever the location.
	    /// </summary>
	    public static double GetWorkplacePrice(WorkplaceSetup setup, long number)
	    {
		    return GetWorkplacePrice(LocationType.City, setup, number);
	    }

		public static long GetWorkplacePriceInDiamonds(WorkplaceSetup setup, Workplace workplace)
		{
			return GetWorkplacePriceDiamonds(setup, workplace.Number);
		}

	    /// <summary>
	    /// The result is truncated toward zero. For example, 5 + 2.5 × 3 = 12.5 gives 12.
	    /// </summary>
	    public static long GetWorkplacePriceDiamonds(WorkplaceSetup setup, long number)
	    {
		    return (long) (setup.BaseDiamondsPrice + setup.BaseDiamondPriceGrow * number);
	    }

		/// <summary>
		/// Creates a location's number-1 delivering and collecting workplaces if they are missing,
		/// at level 1, already purchased, with a random worker name. Existing workplaces are left
		/// untouched. The broadcast fires on every call, even when nothing was created.
		/// </summary>
		public static void InitializeIfNeed(LocationData locationData, WorkplacesViewSetup viewSetup)
	    {
		    if (MafiaContext.DataHelper.GetDeliveringWorkplace(locationData.Type) == null)
		    {
			    var deliveringWorkplaceInitial = new Delivering
			    {
					LocationType = locationData.Type,
					Number = 1,
					Level = 1,
					Purchased = true,
					NameKey = viewSetup.RandomWorkerNameKey,
				};

				MafiaContext.DataHelper.Set(deliveringWorkplaceInitial);
		    }

		    if (MafiaContext.DataHelper.GetCollectingWorkplace(locationData.Type) == null)
		    {
			    var collectingWorkplaceInitial = new Collecting
			    {
					LocationType = locationData.Type,
					Number = 1,
					Level = 1,
					Purchased = true,
					NameKey = viewSetup.RandomWorkerNameKey,
				};

				MafiaContext.DataHelper.Set(collectingWorkplaceInitial);
		    }

		    Messenger.Broadcast("MessageKeys_location_initialized", null);
		}

		/// <summary>
		/// Creates and stores a purchased level-1 robbery with the chosen skin, then reports the
		/// purchase to achievements.
		/// </summary>
		public static Robbery BuyRobbery(LocationData locationData, long number, WorkplacesViewSetup viewSetup, int skinNumber)
		{
			var result = new Robbery
			{
				LocationType = locationData.Type,
				Number = number,
				Level = 1,
				Purchased = true,
				NameKey = viewSetup.RandomWorkerNameKey,
				SkinNumber = skinNumber,
			};

			MafiaContext.DataHelper.Set(result);
			AchievementsUtils.OnWorkplacePurchased();
			return result;
		}

	    /// <summary>
	    /// LocationNumber is the purchase count plus one, taken before the count is raised. It
	    /// fixes the manager's price through GetManagerPrice, and the bonus range is also sized
	    /// from the pre-purchase count.
	    /// </summary>
	    public static Manager BuyManager(Location location, ManagerViewType viewType, string nameKey, string historyKey)
	    {
			var values = Enum.GetValues(typeof(ManagerBonusType)).Cast<ManagerBonusType>().ToList();
		    ManagerBonusType bonusType = CollectionUtils.Random(values, 1, -1);

		    float bonusValue = 0;
			// Percent ranges by bonus type: Capacity and Moving 1–10, RobberySpeed 25–50,
			// BagActionBonus 10–25, AdditionalMoney 1–5. The upper parts of each range open up
			// only as more managers are bought.
			switch (bonusType)
		    {
				case ManagerBonusType.Capacity:
					bonusValue = CalculateBonusValueByProgress(1, _fullPowerBonusesManagersCount, location);
					break;

				case ManagerBonusType.RobberySpeed:
					bonusValue = CalculateBonusValueByProgress(25, 50, location);
					break;

				case ManagerBonusType.BagActionBonus:
					bonusValue = CalculateBonusValueByProgress(_fullPowerBonusesManagersCount, 25, location);
					break;

				case ManagerBonusType.Moving:
					bonusValue = CalculateBonusValueByProgress(1, _fullPowerBonusesManagersCount, location);
					break;

				case ManagerBonusType.AdditionalMoney:
					bonusValue = CalculateBonusValueByProgress(1, 5, location);
					break;
			}

		    var result = new Manager
		    {
			    LocationType = location.Type,
				LocationNumber = location.ManagerPurchasesCount + 1,
			    ViewType = viewType,
			    NameKey = nameKey,
				HistoryKey = historyKey,
			    BonusType = bonusType,
				BonusValue = bonusValue / 100,
		    };

		    MafiaContext.DataHelper.Set(result);
		    Messenger.Broadcast("MessageKeys_manager_purchased", new Bundle()
			    .Set("MessageKeys_manager_value", result)
		    );

		    location.ManagerPurchasesCount++;
		    MafiaContext.DataHelper.Set(location);
		    return result;
	    }

		/// <summary>
		/// Mathf.Lerp clamps purchases/10 to the range 0–1, and the width of the random range
		/// scales with it. The integer Random.Range excludes its upper bound and returns min when
		/// both bounds are equal, so the first manager always gets minPercent. For example, after 4
		/// purchases the 25–50 range becomes Range(25, 35), which gives 25 to 34.
		/// </summary>
		private static int CalculateBonusValueByProgress(int minPercent, int maxPercent, Location location)
		{
			var progress = Mathf.Lerp(0, 1, location.ManagerPurchasesCount / (float) _fullPowerBonusesManagersCount);
			var fullDiff = maxPercent - minPercent;
			var currentDiff = (int) (fullDiff * progress);
			return UnityEngine.Random.Range(minPercent, minPercent + currentDiff);
		}

		public static double GetNextManagerPrice(LocationData locationData, Location location)
		{
			return GetManagerPrice(locationData, location.ManagerPurchasesCount + 1);
		}

		public static double GetManagerPrice(LocationData locationData, Manager manager)
		{
			return GetManagerPrice(locationData, manager.LocationNumber);
		}

		/// <summary>
		/// The first three managers are priced from robbery number 1: in a city at ×2, ×10 and ×20,
		/// and elsewhere at /10, /2 and ×1. From the fourth manager on, the price is half the price
		/// of robbery number managerNumber−2, so manager 5 costs half of robbery 3.
		/// </summary>
		private static double GetManagerPrice(LocationData locationData, long managerNumber)
		{
			switch (managerNumber)
			{
				case 1:
					return locationData.Type == LocationType.City
						? GetWorkplacePrice(locationData.Type, locationData.RobberySetup, 1) * 2
						: GetWorkplacePrice(locationData.Type, locationData.RobberySetup, 1) / 10f;

				case 2:
					return locationData.Type == LocationType.City
						? GetWorkplacePrice(locationData.Type, locationData.RobberySetup, 1) * 10
						: GetWorkplacePrice(locationData.Type, locationData.RobberySetup, 1) / 2f;

				case 3:
					return locationData.Type == LocationType.City
						? GetWorkplacePrice(locationData.Type, locationData.RobberySetup, 1) * 20
						: GetWorkplacePrice(locationData.Type, locationData.RobberySetup, 1);


				default:
					return GetWorkplacePrice(locationData.Type, locationData.RobberySetup, managerNumber-2) / 2f;
			}
		}
	}
}
