/*
 * Tracks the daily login prize streak in stored long values: the UTC tick time of the last collect
 * and the number of days in a row. UpdatePrizeTimes must run first to repair the stored state.
 * HasPrize and GetPrizeDay then tell whether today's prize is due and which day it is, and
 * OnPrizeCollected records a collect. Days are counted as whole UTC calendar days taken from
 * ticks, not as 24-hour spans.
 */
using System;
using Mafia.Library;
using Mafia.Library.Common;
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    public static class DailyPrizeUtils
    {
        private const string LAST_COLLECT_TIME_PREF = "PrizeUtils_last_collect_time";
        private const string DAYS_IN_ROW_PREF = "PrizeUtils_days_in_row";

        public static void UpdatePrizeTimes()
        {
            var currentTimeTicks = DateTime.UtcNow.Ticks;
            var lastCollectTimeTicks = Context.DataHelper.GetLong(LAST_COLLECT_TIME_PREF);

            // A stored value of 0 means the player has never collected, and a gap over one day
            // means a missed day. In both cases the last collect is set to exactly one day ago and
            // the streak to 0. HasPrize then returns true and GetPrizeDay returns 1.
            if (lastCollectTimeTicks == 0 || GetDaysDistance(currentTimeTicks, lastCollectTimeTicks) > 1)
            {
                Context.DataHelper.SetLong(LAST_COLLECT_TIME_PREF, currentTimeTicks - TimeSpan.TicksPerDay);
                Context.DataHelper.SetLong(DAYS_IN_ROW_PREF, 0);

                return;
            }
            else if (currentTimeTicks < lastCollectTimeTicks)
            {
                Context.DataHelper.SetLong(LAST_COLLECT_TIME_PREF, currentTimeTicks);
                Context.DataHelper.SetLong(DAYS_IN_ROW_PREF, 0);
            }
        }

        /// <summary>
        /// The prize is due only when the last collect fell on the previous UTC day. A distance of
        /// 0 means it was already taken today.
        /// </summary>
        public static bool HasPrize()
        {
            var currentTimeTicks = DateTime.UtcNow.Ticks;
            var lastCollectTimeTicks = Context.DataHelper.GetLong(LAST_COLLECT_TIME_PREF);
            var daysDistance = GetDaysDistance(currentTimeTicks, lastCollectTimeTicks);

            return daysDistance == 1;
        }

        public static DateTime NextPrizeLocalTime()
        {
            return (
                // The next prize is due at the UTC midnight after the last collect, as HasPrize
                // counts days.
                new DateTime(
                    Context.DataHelper.GetLong(DailyPrizeUtils.LAST_COLLECT_TIME_PREF) / TimeSpan.TicksPerDay * TimeSpan.TicksPerDay
                ) + TimeSpan.FromDays(1)
            ).ToLocalTime();
        }

        /// <summary>
        /// One past the stored streak, without wrapping. With a streak of 2 this returns 3.
        /// </summary>
        public static long GetPrizeDay() { return Context.DataHelper.GetLong(DAYS_IN_ROW_PREF) + 1; }

        /// <summary>
        /// Records the collect time and adds one day to the stored streak.
        /// </summary>
        public static void OnPrizeCollected()
        {
            Context.DataHelper.SetLong(LAST_COLLECT_TIME_PREF, DateTime.UtcNow.Ticks);
            Context.DataHelper.AppendLong(DAYS_IN_ROW_PREF, 1);
        }

        /// <summary>
        /// Compares calendar day numbers by integer division. 23:59 on one day and 00:01 on the
        /// next are one day apart, while 00:01 and 23:59 of the same day are zero.
        /// </summary>
        private static long GetDaysDistance(long time1, long time2)
        {
            return (time1 / TimeSpan.TicksPerDay) - (time2 / TimeSpan.TicksPerDay);
        }
    }
}
