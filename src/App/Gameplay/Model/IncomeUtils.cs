/*
 * Estimates money per second for each workplace as capacity divided by the duration of one work
 * cycle, scaled by the assigned manager's single bonus. A workplace without a manager yields zero.
 * For each location, the delivering rate, the collecting rate divided by the robbery count and the
 * summed robbery rate are combined through MathA.Min. Location rates are then summed across all
 * locations or all but one, and a tenth of that total rate is paid out for offline time.
 */
using System;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.PremShop;
using Mafia.Library;
using Mafia.Library.Utils;
using UnityEngine;

namespace Mafia.App.Gameplay.Model
{
    public static class IncomeUtils
    {
	    public static double GetActiveIncomePerSecond(WorkplaceSetup setup, Workplace workplace,
		    Mafia.App.Gameplay.Model.Workplaces.Managers.Manager manager)
	    {
			// Capacity is not stored, so after loading it is zero and is rebuilt here. This
			// changes the passed workplace, even when it has no manager.
			if (Math.Abs(workplace.Capacity) < double.Epsilon)
			{
				GameBalance.InitializeWorkplace(setup, workplace);
			}

			float actionDurationAffectedByWorkerFactor = 1;
			float movingDurationAffectedByWorkerFactor = 1;
			float robberyDurationAffectedByWorkerFactor = 1;
			float capacityAffectedByWorkerFactor = 1;
			float additionalValueAffectedByWorkerFactor = 1;

			// Only the factor for the manager's bonus type changes. Capacity applies only to
			// collecting and delivering workplaces, and RobberySpeed only to robberies. Speed
			// bonuses shorten durations, so 0.08 becomes a factor of 0.92.
			if (manager != null)
			{
				switch (manager.BonusType)
				{
					case ManagerBonusType.Capacity:
						if (workplace is Collecting || workplace is Delivering)
							capacityAffectedByWorkerFactor = 1 + manager.BonusValue;
						break;

					case ManagerBonusType.RobberySpeed:
						if (workplace is Robbery)
							robberyDurationAffectedByWorkerFactor = (1 - manager.BonusValue);
						break;

					case ManagerBonusType.BagActionBonus:
						actionDurationAffectedByWorkerFactor = (1 - manager.BonusValue);
						break;

					case ManagerBonusType.Moving:
						movingDurationAffectedByWorkerFactor = (1 - manager.BonusValue);
						break;

					case ManagerBonusType.AdditionalMoney:
						additionalValueAffectedByWorkerFactor = 1 + manager.BonusValue;
						break;
				}
			}
			else
			{
				return 0;
			}

		    // One cycle is two moves, two drop/grab actions and one robbery. For example, move 2,
		    // drop/grab 1 and robbery 3 give 9, and a capacity of 90 then yields 10 per second. A
		    // zero duration returns 0 instead of dividing.
		    var cycleDuration = setup.MoveDuration * 2 * movingDurationAffectedByWorkerFactor
		                    + setup.DropGrabDuration * 2 * actionDurationAffectedByWorkerFactor
		                    + setup.RobberyDuration * robberyDurationAffectedByWorkerFactor;
		    // The AdditionalMoney bonus multiplies capacity the same way the Capacity bonus does.
		    var capacity = workplace.Capacity * capacityAffectedByWorkerFactor * additionalValueAffectedByWorkerFactor;
			if (cycleDuration == 0)
				return 0;
			return capacity / cycleDuration;
	    }

	    /// <summary>
	    /// The collecting rate is divided by the number of robbery workplaces (at least 1) before
	    /// being passed to MathA.Min. For example, collecting 30 with 3 robberies becomes 10, and
	    /// is compared with delivering 20 and robbery total 15.
	    /// </summary>
	    public static double GetActiveIncomePerSecond(LocationData locationData)
	    {
		    var robberyWorkplaces = MafiaContext.DataHelper.GetRobberyWorkplaces(locationData.Type);

		    double robberyIncome = robberyWorkplaces.Sum(r => GetActiveIncomePerSecond(locationData.RobberySetup, r, MafiaContext.DataHelper.GetManager(r)));
			var collectingWorkplace = MafiaContext.DataHelper.GetCollectingWorkplace(locationData.Type);
		    double collectingIncome =  collectingWorkplace != null ? GetActiveIncomePerSecond(locationData.CollectingSetup, collectingWorkplace, MafiaContext.DataHelper.GetManager(collectingWorkplace))/Math.Max(1,robberyWorkplaces.Count) : 0;
		    var deliveringWorkplace = MafiaContext.DataHelper.GetDeliveringWorkplace(locationData.Type);
		    double deliveringIncome = deliveringWorkplace != null ? GetActiveIncomePerSecond(locationData.DeliveringSetup, deliveringWorkplace, MafiaContext.DataHelper.GetManager(deliveringWorkplace)) : 0;
		    return MathA.Min(deliveringIncome, collectingIncome, robberyIncome);
	    }

		/// <summary>
		/// Skips null entries in the container.
		/// </summary>
		public static double GetActiveIncomePerSecond(LocationDataContainer locationDataContainer)
		{
			return locationDataContainer.GetAll()
				.Where(data => data != null)
				.Sum(GetActiveIncomePerSecond);
	    }

		public static double GetOtherLocationsActiveIncomePerSecond(LocationDataContainer locationDataContainer, LocationType locationType)
	    {
		    return locationDataContainer.GetAll()
			    .Where(data => data != null && data.Type != locationType)
			    .Sum(GetActiveIncomePerSecond);
	    }

	    /// <summary>
	    /// duration is in 100-nanosecond ticks, so dividing by 10^7 gives seconds. Offline play
	    /// pays 10% of the active rate. For example, one hour at 50 per second gives 18000.
	    /// </summary>
	    public static double GetPassiveIncome(long duration, LocationDataContainer locationDataContainer)
	    {
		    var activeIncomePerSecond = GetActiveIncomePerSecond(locationDataContainer);

		    if (PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME) && !PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME))
		    {
			    activeIncomePerSecond /= 2;
		    } else if (!PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME) && PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME))
		    {
			    activeIncomePerSecond *= 2;
		    }

		    return activeIncomePerSecond * 0.1 * (duration / (double) TimeSpan.TicksPerSecond);
	    }
	}
}
