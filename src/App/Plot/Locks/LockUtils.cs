/*
 * Stores each lock's open state as a long under a key made of a fixed prefix plus the enum name.
 * Also maps each lock type to the money price that opens it.
 */
using System;
using Mafia.Library.Common;

namespace Mafia.App.Plot.Locks
{
    public static class LockUtils
    {
        private const double FIRST_UPGRADE = 10;
        /// <summary>
        /// A price of zero means money never opens the lock. UpdateLocks skips zero prices, so
        /// these locks open only through gameplay messages.
        /// </summary>
        private const double MAP_ACCESS_MONEY = 0;
        private const double SPEED_UP_ACCESS_MONEY = 0;
        private const double WANTED_PERSONS_ACCESS_MONEY = 0;
        private const double CHESTS_ACCESS_MONEY = 0;
        
        private const string UNLOCK_PREF_PREFIX = "LockUtils_unlocked_";
        
        public static bool IsUnlocked(LockType lockType)
        {
            // Zero reads as locked and any positive value as unlocked. SetUnlocked writes only 1
            // or 0.
            return Context.DataHelper.GetLong(UNLOCK_PREF_PREFIX + lockType) > 0;
        }

        public static void SetUnlocked(LockType lockType, bool unlocked)
        {
            Context.DataHelper.SetLong(UNLOCK_PREF_PREFIX + lockType, unlocked ? 1 : 0);
        }
        
        public static double GetUnlockPrice(LockType lockType)
        {
            switch (lockType)
            {
                case LockType.FIRST_UPGRADE:
                    return FIRST_UPGRADE;
                case LockType.MAP:
                    return MAP_ACCESS_MONEY;
                case LockType.SPEED_UP:
                    return SPEED_UP_ACCESS_MONEY;
                case LockType.WANTED_PERSONS:
                    return WANTED_PERSONS_ACCESS_MONEY;
                case LockType.CHESTS:
                    return CHESTS_ACCESS_MONEY;
                default:
                    // NONE and any unlisted type throw, so callers must filter NONE out first, as
                    // UpdateLocks does.
                    throw new ArgumentOutOfRangeException(nameof(lockType), lockType, null);
            }
        }
    }
}
