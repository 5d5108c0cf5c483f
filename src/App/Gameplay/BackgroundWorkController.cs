/*
 * Pays the player passive income for every location except the one set on this component, on a
 * fixed five-second tick. Awake builds one income entry per location from the data helper's
 * workplaces, managers and bonuses. OnEnable then starts the payout coroutine, which reads those
 * cached entries, adds money, broadcasts the elapsed time and retires any bonus whose time has run
 * out. An expired bonus causes only that location's entry to be rebuilt, so the other cached rates
 * stay as Awake computed them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library;
using Mafia.Library.Utils;
using UnityEngine;

namespace Mafia.App.Gameplay
{
    public class BackgroundWorkController : MonoBehaviour
    {
        [SerializeField] private LocationType _locationType;
        [SerializeField] private LocationDataContainer _locationDataContainer;
        /// <summary>
        /// Length of one payout tick in seconds. It is also the duration broadcast each tick and
        /// the multiplier that turns per-second income into a payment.
        /// </summary>
        private const float PASSIVE_INCOME_INTERVAL_SEC = 5;

        /// <summary>
        /// Cached per-second income for each location, keyed by location type; a recalculation
        /// replaces the whole entry.
        /// </summary>
        private Dictionary<LocationType, LocationIncomeEntry> _incomes;

        /// <summary>
        /// Awake runs before OnEnable, so the cache is filled before the coroutine first reads it.
        /// </summary>
        private void Awake()
        {
            _incomes = new Dictionary<LocationType, LocationIncomeEntry>();
            foreach (LocationData locationData in _locationDataContainer.GetAll())
            {
                if (locationData == null)
                {
                    continue;
                }

                // The location set on this component is excluded; only the others earn in the
                // background.
                if (locationData.Type == _locationType)
                {
                    continue;
                }

                CalculateAndAppendLocationIncome(locationData);
            }
        }

        private void OnEnable()
        {
            StartCoroutine(MakePassiveIncome());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Derives a location's per-second income as the slowest of its three stages (robbery,
        /// collecting, delivering). It stores that rate together with the bonuses and workplaces
        /// used, so the payout loop can later expire those bonuses. If the data helper has no
        /// location for the type, it returns without storing anything and leaves any earlier entry
        /// in place.
        /// </summary>
        private void CalculateAndAppendLocationIncome(LocationData locationData)
        {
            Location location = MafiaContext.DataHelper.GetLocation(locationData.Type);

            if (location == null)
            {
                return;
            }

            // A location-wide bonus takes precedence: when present it multiplies every stage, and
            // workplace bonuses are neither applied nor tracked.
            var locationBonus = MafiaContext.DataHelper.GetBonus(location);

            var bonuses = new List<Bonus>();
            var workplaces = new List<Workplace>();

            if (locationBonus != null)
            {
                bonuses.Add(locationBonus);
            }

            var robberyWorkplaces = MafiaContext.DataHelper.GetRobberyWorkplaces(locationData.Type);

            double robberyIncome = 0;
            foreach (var workplace in robberyWorkplaces)
            {
                workplaces.Add(workplace);
                var manager = MafiaContext.DataHelper.GetManager(workplace);

                // Robbery workplaces add up. For example, workplaces at 4/s and 6/s give 10/s, or
                // 30/s under a location bonus with SpeedRatio 2 and CapacityRatio 1.5.
                var robberyIncomeTemp = IncomeUtils.GetActiveIncomePerSecond(locationData.RobberySetup, workplace, manager);
                if (locationBonus != null)
                {
                    robberyIncomeTemp *= locationBonus.SpeedRatio * locationBonus.CapacityRatio;
                }
                else
                {
                    var workplaceBonus = MafiaContext.DataHelper.GetBonus(workplace);
                    if (workplaceBonus != null)
                    {
                        robberyIncomeTemp *= workplaceBonus.SpeedRatio * workplaceBonus.CapacityRatio;
                        bonuses.Add(workplaceBonus);
                    }
                }
                
                robberyIncome += robberyIncomeTemp;
            }
            
            var collectingWorkplace = MafiaContext.DataHelper.GetCollectingWorkplace(locationData.Type);
            // The collecting and delivering workplaces are added even when null, so Workplaces can
            // hold nulls; the lookup during expiry filters them out.
            workplaces.Add(collectingWorkplace);
            // A missing collecting workplace yields 0, which makes the whole location earn 0
            // through the minimum below. Otherwise its rate is divided by the robbery workplace
            // count, floored at 1, so 12/s with three robbery workplaces becomes 4/s.
            var collectingIncome = collectingWorkplace == null ? 0 : IncomeUtils.GetActiveIncomePerSecond(locationData.CollectingSetup, collectingWorkplace, MafiaContext.DataHelper.GetManager(collectingWorkplace)) / System.Math.Max(1, robberyWorkplaces.Count);
            if (locationBonus != null)
            {
                collectingIncome *= locationBonus.SpeedRatio * locationBonus.CapacityRatio;
            }
            else if (collectingWorkplace != null)
            {
                var collectingBonus = MafiaContext.DataHelper.GetBonus(collectingWorkplace);
                if (collectingBonus != null)
                {
                    collectingIncome *= collectingBonus.SpeedRatio * collectingBonus.CapacityRatio;
                    bonuses.Add(collectingBonus);
                }
            }
            
            var deliveringWorkplace = MafiaContext.DataHelper.GetDeliveringWorkplace(locationData.Type);
            workplaces.Add(deliveringWorkplace);

            var deliveringIncome = deliveringWorkplace == null ? 0 : IncomeUtils.GetActiveIncomePerSecond(locationData.DeliveringSetup, deliveringWorkplace, MafiaContext.DataHelper.GetManager(deliveringWorkplace));
            if (locationBonus != null)
            {
                deliveringIncome *= locationBonus.SpeedRatio * locationBonus.CapacityRatio;
            }
            else if (deliveringWorkplace != null)
            {
                var deliveringBonus = MafiaContext.DataHelper.GetBonus(deliveringWorkplace);
                if (deliveringBonus != null)
                {
                    deliveringIncome *= deliveringBonus.SpeedRatio * deliveringBonus.CapacityRatio;
                    bonuses.Add(deliveringBonus);
                }
            }

            // Stored income is the smallest stage rate. For example, robbery 10/s, collecting 8/s
            // and delivering 12/s store 8/s, which is paid as 40 per five-second tick.
            _incomes[locationData.Type] = new LocationIncomeEntry
            {
                Income = MathA.Min(
                    new[]
                    {
                        deliveringIncome,
                        collectingIncome,
                        robberyIncome
                    }),
                LocationData = locationData,
                Location = location,
                Bonuses = bonuses,
                Workplaces = workplaces
            };
        }
        
        /// <summary>
        /// Loops while the component is enabled. OnDisable stops it and OnEnable starts a fresh
        /// one, so the first payment comes a full interval after each enable.
        /// </summary>
        private IEnumerator MakePassiveIncome()
        {
            while (enabled)
            {
                yield return new WaitForSeconds(PASSIVE_INCOME_INTERVAL_SEC);
                Messenger.Broadcast("MessageKeys_active_time_passed", new Bundle().Set(MessageKeys.DURATION_VALUE, (double) PASSIVE_INCOME_INTERVAL_SEC));
                
                // Bonus expiry is compared against the current UTC time in ticks, so StartTime and
                // Duration must be in the same unit.
                long now = System.DateTime.UtcNow.Ticks;
                
                // Keys are copied first because a recalculation assigns into _incomes while this
                // loop runs, which could invalidate a live key enumeration.
                foreach (LocationType type in _incomes.Keys.ToList())
                {
                    var incomeEntry = _incomes[type];
                    // Payment uses the rate cached before the expiry check below, so a bonus that
                    // ran out during this interval still boosts this payment.
                    PlayerState.AppendMoneyCount(incomeEntry.Income * PASSIVE_INCOME_INTERVAL_SEC);

                    bool shouldRecalculate = false;
                
                    foreach (var bonus in incomeEntry.Bonuses)
                    {
                        // A bonus stays active while its end time is at or after now; only ended
                        // bonuses go on to be removed.
                        if (bonus.StartTime + bonus.Duration >= now)
                        {
                            continue;
                        }

                        // A location bonus is unlinked from the location record; any other bonus
                        // is matched to the workplace whose BonusId points at it. Either way the
                        // bonus record is deleted, one bonus use is counted for achievements and
                        // the entry is marked for rebuild.
                        if (bonus.PlaceType == BonusPlaceType.Location)
                        {
                            incomeEntry.Location.BonusId = 0;
                            MafiaContext.DataHelper.Set(incomeEntry.Location);
                            MafiaContext.DataHelper.Delete(bonus);
                            AchievementsUtils.OnBonusUsed();
                            shouldRecalculate = true;
                        }
                        else
                        {
                            var workplace = incomeEntry.Workplaces.FirstOrDefault(w => w != null && w.BonusId == bonus.Id);
                            if (workplace != null)
                            {
                                workplace.BonusId = 0;
                                MafiaContext.DataHelper.Set(workplace);
                            }

                            MafiaContext.DataHelper.Delete(bonus);
                            AchievementsUtils.OnBonusUsed();
                            shouldRecalculate = true;
                        }
                    }

                    // The rebuild waits until all bonuses have been checked, so several
                    // expirations cost one recalculation; the new entry replaces this one from the
                    // next tick.
                    if (shouldRecalculate)
                    {
                        CalculateAndAppendLocationIncome(incomeEntry.LocationData);
                    }
                }
            }
        }

        /// <summary>
        /// One cached row per location: the per-second rate plus the records needed to retire its
        /// bonuses and rebuild it.
        /// </summary>
        private class LocationIncomeEntry
        {
            public double Income { get; set; }
            public LocationData LocationData { get; set; }
            public Location Location { get; set; }
            public List<Bonus> Bonuses { get; set; }
            public List<Workplace> Workplaces { get; set; }
        }
    }
}
