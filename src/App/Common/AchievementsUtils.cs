/*
 * Reports achievements and the leaderboard score to the game services based on the current game
 * state. Each public static hook checks its condition and calls SendAchiev or SendScore on the
 * services helper. Start calls the hooks whose condition lies in the stored state, reading balances
 * from PlayerState, so achievements are sent again from that state; the hooks with no condition
 * run only at their events.
 */
using Mafia.App.Gameplay;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.Library.Common;
using UnityEngine;

namespace Mafia.App.Common
{
    public class AchievementsUtils : MonoBehaviour
    {
        public const string LEADERBOARD_KEY = "YOUR_LEADERBOARD_ID";
        
        private const string ACHIEVEMENT_PROFESSIONAL = "YOUR_ACHIEVEMENT_PROFESSIONAL_ID";
        private const string ACHIEVEMENT_BANK_ROBBERY = "YOUR_ACHIEVEMENT_BANK_ROBBERY_ID";
        private const string ACHIEVEMENT_BONUSES = "YOUR_ACHIEVEMENT_BONUSES_ID";
        private const string ACHIEVEMENT_MAP = "YOUR_ACHIEVEMENT_MAP_ID";
        private const string ACHIEVEMENT_CHEST = "YOUR_ACHIEVEMENT_CHEST_ID";
        private const string ACHIEVEMENT_CHOOSE_A_VICTIM = "YOUR_ACHIEVEMENT_CHOOSE_A_VICTIM_ID";
        private const string ACHIEVEMENT_DIAMOND_TYCOON = "YOUR_ACHIEVEMENT_DIAMOND_TYCOON_ID";
        private const string ACHIEVEMENT_SUCCESSFUL_HUNT = "YOUR_ACHIEVEMENT_SUCCESSFUL_HUNT_ID";
        private const string ACHIEVEMENT_MONEY_TYCOON = "YOUR_ACHIEVEMENT_MONEY_TYCOON_ID";
        private const string ACHIEVEMENT_SETTLEMENT = "YOUR_ACHIEVEMENT_SETTLEMENT_ID";
        
        private const string BONUS_USE_COUNTER_PREF = "AchievementsUtils_bonus_use_counter";

        private void Start()
        {
            // Nothing is sent when the Context on the same object is marked Redundant.
            if (GetComponent<Context>().Redundant)
            {
                return;
            }
            OnWorkplacePurchased();
            OnLocationPurchased();
            // The bonus uses are read, not counted: a start uses no bonus.
            if (MafiaContext.DataHelper.GetLong(BONUS_USE_COUNTER_PREF) >= 5)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_BONUSES);
            }
            // Current balances are passed in so the diamond and money thresholds are checked
            // against stored totals.
            OnDiamondsAdded(PlayerState.GetDiamondsCount());
            OnMoneyAdded(PlayerState.GetMoneyCount());
        }
        
        public static void OnWorkplacePurchased()
        {
            // The bank must have more than 20 robbery workplaces, so the 21st triggers the
            // achievement. The leaderboard score is the count of all stored Robbery entries and is
            // sent on every call.
            if (MafiaContext.DataHelper.GetRobberyWorkplaces(LocationType.Bank).Count > 20)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_PROFESSIONAL);
            }

            Context.ServicesHelper.SendScore(LEADERBOARD_KEY, MafiaContext.DataHelper.Get<Robbery>().Count);
        }

        public static void OnLocationPurchased()
        {
            // The null-conditional check treats a missing location as not purchased.
            if (MafiaContext.DataHelper.GetLocation(LocationType.Bank)?.Purchased == true)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_BANK_ROBBERY);
                
            }
            if (MafiaContext.DataHelper.GetLocation(LocationType.Village)?.Purchased == true)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_SETTLEMENT);
            }
        }

        public static void OnBonusUsed()
        {
            // AppendLong adds 1 to the stored counter and the returned total is compared, so the
            // achievement is sent from the fifth use on and again on every later use.
            var counter = MafiaContext.DataHelper.AppendLong(BONUS_USE_COUNTER_PREF, 1);
            if (counter >= 5)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_BONUSES);
            }
        }

        /// <summary>
        /// This hook and the three after it send their achievement on every call, without any
        /// condition.
        /// </summary>
        public static void OnMapOpen()
        {
            Context.ServicesHelper.SendAchiev(ACHIEVEMENT_MAP);
        }

        public static void OnChestOpen()
        {
            Context.ServicesHelper.SendAchiev(ACHIEVEMENT_CHEST);
        }

        public static void OnWantedSearchStarted()
        {
            Context.ServicesHelper.SendAchiev(ACHIEVEMENT_CHOOSE_A_VICTIM);
        }

        public static void OnWantedSearchCompleted()
        {
            Context.ServicesHelper.SendAchiev(ACHIEVEMENT_SUCCESSFUL_HUNT);
        }

        public static void OnDiamondsAdded(long currentDiamondsCount)
        {
            // Needs strictly more than 1000 diamonds; exactly 1000 does not qualify.
            if (currentDiamondsCount > 1000)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_DIAMOND_TYCOON);
            }
        }

        public static void OnMoneyAdded(double currentMoneyCount)
        {
            // The threshold is 100 billion, compared as a double.
            if (currentMoneyCount > 100000000000)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_MONEY_TYCOON);
            }
        }
    }
}
