using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.Library.Common;
using System.Linq;
using UnityEngine;

namespace Mafia.App.Common
{
    /// <summary>
    /// Sends achievements and the leaderboard score; Start resends every condition so progress
    /// earned earlier is reported again.
    /// </summary>
    public class AchievementsUtils : MonoBehaviour
    {
        //ids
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
        //prefs
        private const string BONUS_USE_COUNTER_PREF = "AchievementsUtils_bonus_use_counter";

        private void Start()
        {
            if (GetComponent<Context>().Redundant)
            {
                return;
            }

            OnWorkplacePurchased();
            OnLocationPurchased();
            // OnBonusUsed increments the stored counter, so each Start counts one more bonus use.
            OnLocationPurchased();
            OnBonusUsed();
            OnMapOpen();
            OnChestOpen();
            OnWantedSearchStarted();
            OnWantedSearchCompleted();
            OnDiamondsAdded(PlayerState.GetDiamondsCount());
            OnMoneyAdded(PlayerState.GetMoneyCount());

            Context.ServicesHelper.SendAchiev(ACHIEVEMENT_PROFESSIONAL);
        }

        public static void OnWorkplacePurchased()
        {
            if (MafiaContext.DataHelper.GetRobberyWorkplaces(LocationType.Bank).Count > 20)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_PROFESSIONAL);
            }

            // The leaderboard score is the count of all stored Robbery records, sent on each
            // workplace purchase.
            Context.ServicesHelper.SendScore(LEADERBOARD_KEY, MafiaContext.DataHelper.Get<Robbery>().ToList().Count);
        }

        public static void OnLocationPurchased()
        {
            // A location that does not exist yet counts as not purchased.
            if (MafiaContext.DataHelper.GetLocation(LocationType.Bank)?.Purchased ?? false)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_BANK_ROBBERY);
            }

            if (MafiaContext.DataHelper.GetLocation(LocationType.Village)?.Purchased ?? false)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_SETTLEMENT);
            }
        }

        public static void OnBonusUsed()
        {
            // AppendLong returns the new count; from the fifth call on the achievement is sent
            // each time.
            if (MafiaContext.DataHelper.AppendLong(BONUS_USE_COUNTER_PREF) >= 5)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_BONUSES);
            }
        }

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
            // Strictly above 1000 diamonds; exactly 1000 does not count.
            if (currentDiamondsCount > 1000)
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_DIAMOND_TYCOON);
            }
        }

        public static void OnMoneyAdded(double currentMoneyCount)
        {
            if (currentMoneyCount > 100000000000)//1e+11
            {
                Context.ServicesHelper.SendAchiev(ACHIEVEMENT_MONEY_TYCOON);
            }
        }
    }
}
