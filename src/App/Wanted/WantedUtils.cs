/*
 * Keeps the stored pool of wanted targets and their hunt lifecycle. UpdatePersonsIfNeed drops idle
 * targets older than eight hours, reprices the rest and tops the pool up to five with new random
 * targets. StartSearch stamps a start time, which is what makes GetCurrentPerson return that
 * target, and CompleteSearch deletes it. OperationStartTime 0 marks an idle target, and any
 * positive value marks a running hunt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.Library;
using Mafia.Library.Collections;
using Mafia.Library.Common;
using UnityEngine;

namespace Mafia.App.Wanted
{
    public static class WantedUtils
    {
        private const int MAX_PERSONS_COUNT = 5;
        /// <summary>
        /// Eight hours in ticks: the age after which an idle target expires.
        /// </summary>
        private const long MAX_WAIT_TIME = TimeSpan.TicksPerHour * 8;
        private const string NOTIFICATION_SHOWN_PREF = "WantedUtils_notification_shown";

        public static void UpdatePersonsIfNeed(LocationDataContainer locationDataContainer, WantedPersonsViewSetup viewSetup, BonusesSetup bonusesSetup)
        {
            var currentPersons = MafiaContext.DataHelper.Get<WantedPerson>().ToList();
            var now = DateTime.UtcNow.Ticks;
            
            // Walking backwards keeps the indices of unvisited entries valid after RemoveAt.
            // Targets with a hunt running are neither expired nor repriced.
            for (var i = currentPersons.Count - 1; i >= 0; i--)
            {
                var person = currentPersons[i];
                if (now - person.CreateTime > MAX_WAIT_TIME && person.OperationStartTime == 0)
                {
                    MafiaContext.DataHelper.Delete(person);
                    currentPersons.RemoveAt(i);
                }
                else if (person.OperationStartTime == 0)
                {
                    person.Price = GetPrice(locationDataContainer, person);
                    MafiaContext.DataHelper.Set(person);
                }
            }
            
            // Tops the pool up to five: if 3 are kept, two new targets are made, each checked
            // against those already in the list.
            for (var i = currentPersons.Count; i < MAX_PERSONS_COUNT; i++)
            {
                var person = GetRandomWantedPerson(locationDataContainer, viewSetup, bonusesSetup, currentPersons);
                MafiaContext.DataHelper.Set(person);
                currentPersons.Add(person);
            }
        }

        public static WantedPerson GetRandomWantedPerson(LocationDataContainer locationDataContainer, WantedPersonsViewSetup viewSetup, BonusesSetup bonusesSetup, List<WantedPerson> activeWantedPersons)
        {
            WantedPersonViewType viewType;
            var allViewTypes = Enum.GetValues(typeof(WantedPersonViewType)).Cast<WantedPersonViewType>().ToList();
            // Draws until a view type that no listed target uses comes up, so targets in the pool
            // never share a face.
            do
            {
                viewType = allViewTypes.Random(1, -1);
            } while (activeWantedPersons.Any(p => p.ViewType == viewType));

            var bonusesData = bonusesSetup.BonusesData.Where(data =>
            {
                // Only bonuses whose capacity and speed ratios multiply to between 1.5 and 10 can
                // be offered; ratios of 2 and 3 give 6, which qualifies.
                var ratioProduct = data.CapacityRatio * data.SpeedRatio;
                return ratioProduct >= 1.5 && ratioProduct <= 10d;
            }).ToList();
            // The int overload excludes the upper bound, so the reward is 1 to 19 diamonds.
            var reward = UnityEngine.Random.Range(1, 20);
            
            // Duration is 4 to 7 half-hours plus one minute, in ticks; a draw of 5 gives 2 h 31
            // min. BonusNumber is the index of the chosen entry in the full BonusesData array, not
            // in the filtered list.
            var wantedPerson = new WantedPerson
            {
                ViewType = viewType,
                Name = viewSetup.GetRandomNameKey(),
                SearchSpeed = 1,
                Duration = TimeSpan.TicksPerMinute * 30 * UnityEngine.Random.Range(4, 8) + TimeSpan.TicksPerSecond * 60,
                DiamondsReward = reward,
                CreateTime = DateTime.UtcNow.Ticks,
                BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesData.Random()),
                BonusesCount = 1
            };

            wantedPerson.Price = GetPrice(locationDataContainer, wantedPerson);
            
            return wantedPerson;
        }

        public static void StartSearch(WantedPerson person)
        {
            person.OperationStartTime = DateTime.UtcNow.Ticks;
            MafiaContext.DataHelper.Set(person);
            // Clearing the flag lets the notification for this new hunt be shown again.
            SetNotificationShown(false);

            Mafia.Library.Messenger.Broadcast(
                MessageKeys.WANTED_SEARCH_STARTED,
                new Bundle().Set("MessageKeys_wanted_person_value", person));
            Mafia.App.Common.AchievementsUtils.OnWantedSearchStarted();
        }

        public static void CompleteSearch(WantedPerson person)
        {
            MafiaContext.DataHelper.Delete<WantedPerson>(person);

            Mafia.Library.Messenger.Broadcast(
                "MessageKeys_wanted_search_completed",
                new Bundle().Set("MessageKeys_wanted_person_value", person));
            Mafia.App.Common.AchievementsUtils.OnWantedSearchCompleted();
        }

        public static WantedPerson GetCurrentPerson()
        {
            // Any positive start time marks the running hunt. The first such record is returned,
            // or null when all targets are idle.
            return MafiaContext.DataHelper.Get<WantedPerson>().FirstOrDefault(p => p.OperationStartTime > 0);
        }

        public static void SetNotificationShown(bool shown)
        {
            MafiaContext.DataHelper.SetLong(NOTIFICATION_SHOWN_PREF, shown ? 1 : 0);
        }

        public static bool IsNotificationShown()
        {
            return MafiaContext.DataHelper.GetLong(NOTIFICATION_SHOWN_PREF) > 0;
        }

        private static double GetPrice(LocationDataContainer locationDataContainer, WantedPerson person)
        {
            // Price scales with the reward: a diamond price of 100 and a reward of 10 give 300.
            return GameBalance.GetDiamondPrice(locationDataContainer) * person.DiamondsReward * 0.3;
        }
    }
}
