/*
 * Reads and adds to a chest count per chest type through MafiaContext.DataHelper, keyed by a fixed
 * prefix plus the type.
 */
using System;
using Mafia.App.Common;
using Mafia.Library.Collections;
using Mafia.Library.Data;

namespace Mafia.App.Chests
{
    public static class ChestUtils
    {
        #region Constants

        public const String PACKS_COUNT_PREF_PREFIX = "PackUtils_pack_count_";

        #endregion Constants

        #region Methods

        public static long GetChestsCount(ChestType chestType)
        {
            // The key is the prefix followed by chestType's string form, so each type reads its
            // own stored count.
            return MafiaContext.DataHelper.GetLong(PACKS_COUNT_PREF_PREFIX + chestType);
        }

        public static long AddChests(ChestType chestType, long count)
        {
            // Uses the same key as GetChestsCount and returns AppendLong's result.
            return MafiaContext.DataHelper.AppendLong(PACKS_COUNT_PREF_PREFIX + chestType, count);
        }

        #endregion Methods
    }
}
