/*
 * Decides whether each premium daily surprise is due by storing the UTC tick time of its last
 * collection under its own key. A surprise is due once the current UTC calendar day is later than
 * the stored one. Unlike the daily prize, there is no streak and a missed day resets nothing.
 */
using System;
using Mafia.Library;
using Mafia.Library.Common;
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    public static class DailySurpriseUtils
    {
        private const string LAST_REGULAR_SURPRISE_TIME = "DailySurpriseUtils_last_regular_surprise_time";
        private const string LAST_SPECIAL_SURPRISE_TIME = "DailySurpriseUtils_last_special_surprise_time";

        public static bool HasRegularSurprise()
        {
            return HasSurprise(LAST_REGULAR_SURPRISE_TIME);
        }

        public static void OnRegularSurpriseCollected()
        {
            OnSurpriseCollected(LAST_REGULAR_SURPRISE_TIME);
        }

        public static bool HasSpecialSurprise()
        {
            return HasSurprise(LAST_SPECIAL_SURPRISE_TIME);
        }

        public static void OnSpecialSurpriseCollected()
        {
            OnSurpriseCollected(LAST_SPECIAL_SURPRISE_TIME);
        }

        /// <summary>
        /// A stored value of 0 counts as day 0, so a surprise that was never collected is due. A
        /// clock set back before the stored time gives a negative distance, so no surprise is due.
        /// </summary>
        private static bool HasSurprise(string prefName)
        {
            var currentTimeTicks = DateTime.UtcNow.Ticks;
            var lastSurpriseTimeTicks = Context.DataHelper.GetLong(prefName);
            var daysDistance = GetDaysDistance(currentTimeTicks, lastSurpriseTimeTicks);

            return daysDistance >= 1;
        }

        private static void OnSurpriseCollected(string prefName)
        {
            Context.DataHelper.SetLong(prefName, DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// Counts calendar day boundaries crossed. 23:59 and 00:01 on the next UTC day are one day
        /// apart.
        /// </summary>
        private static long GetDaysDistance(long time1, long time2)
        {
            return (time1 / TimeSpan.TicksPerDay) - (time2 / TimeSpan.TicksPerDay);
        }
    }
}
