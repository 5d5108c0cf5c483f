/*
 * Grants what each premium purchase holds and remembers what was bought. Every application is
 * counted under its own key. Diamond and chest purchases are consumables: they are credited each
 * time and never report as purchased, so each buy shows its prize dialog. Double incomes and
 * daily surprises are lasting upgrades that report as purchased once applied.
 */
using System.Collections.Generic;
using Mafia.App.Chests;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;

namespace Mafia.App.PremShop
{
    public static class PremPurchaseUtils
    {
        /// <summary>
        /// Part of the stored key, followed by the type's name; renaming either loses the
        /// purchases already saved.
        /// </summary>
        public const string PURCHASED_PREF_PREFIX = "PremPurchaseUtils_purchased_";


        private static readonly Dictionary<PremPurchaseType, long> DiamondsCounts = new Dictionary<PremPurchaseType, long>
        {
            {PremPurchaseType.DIAMONDS_PACK_1, 50},
            {PremPurchaseType.DIAMONDS_PACK_2, 120},
            {PremPurchaseType.DIAMONDS_PACK_3, 300},
            {PremPurchaseType.DIAMONDS_PACK_4, 650},
            {PremPurchaseType.DIAMONDS_PACK_5, 1400},
            {PremPurchaseType.DIAMONDS_PACK_6, 3600},

            {PremPurchaseType.SMALL_PACK, 100},
            {PremPurchaseType.MEDIUM_PACK, 300},
            {PremPurchaseType.BIG_PACK, 1000},
        };

        /// <summary>
        /// Bronze, gold and platinum chests given by each purchase, in that order. A chest set's
        /// count equals the Count of its first description in PremPurchasesInfoSetup, which is how
        /// many chests the prize view flies.
        /// </summary>
        private static readonly Dictionary<PremPurchaseType, long[]> ChestsCounts = new Dictionary<PremPurchaseType, long[]>
        {
            {PremPurchaseType.BRONZE_CHESTS_SMALL_SET, new long[] {3, 0, 0}},
            {PremPurchaseType.BRONZE_CHESTS_BIG_SET, new long[] {10, 0, 0}},
            {PremPurchaseType.GOLD_CHESTS_SMALL_SET, new long[] {0, 3, 0}},
            {PremPurchaseType.GOLD_CHESTS_BIG_SET, new long[] {0, 10, 0}},
            {PremPurchaseType.PLATINUM_CHESTS_SMALL_SET, new long[] {0, 0, 3}},
            {PremPurchaseType.PLATINUM_CHESTS_BIG_SET, new long[] {0, 0, 10}},

            {PremPurchaseType.CHESTS_SMALL_PACK, new long[] {3, 2, 1}},
            {PremPurchaseType.CHESTS_MEDIUM_PACK, new long[] {5, 4, 2}},
            {PremPurchaseType.CHESTS_BIG_PACK, new long[] {10, 8, 5}},

            {PremPurchaseType.SMALL_PACK, new long[] {3, 0, 0}},
            {PremPurchaseType.MEDIUM_PACK, new long[] {0, 3, 0}},
            {PremPurchaseType.BIG_PACK, new long[] {0, 0, 3}},
        };


        /// <summary>
        /// True for a lasting upgrade once applied; X2_ALL_INCOME also counts as both single
        /// double incomes. Consumables always answer false.
        /// </summary>
        public static bool IsPurchased(PremPurchaseType type)
        {
            switch (type)
            {
                case PremPurchaseType.X2_ACTIVE_INCOME:
                case PremPurchaseType.X2_PASSIVE_INCOME:
                    return GetAppliedCount(type) > 0 || GetAppliedCount(PremPurchaseType.X2_ALL_INCOME) > 0;
                case PremPurchaseType.X2_ALL_INCOME:
                case PremPurchaseType.DAILY_SURPRISE:
                case PremPurchaseType.SPECIAL_DAILY_SURPRISE:
                    return GetAppliedCount(type) > 0;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Diamonds are credited with a negative delay, which the HUD ignores: the prize dialog
        /// that follows announces them when it hides, as GetPrizeDialog does with GetDiamondsCount.
        /// </summary>
        public static void ApplyPurchase(PremPurchasesSetup setup, PremPurchaseType type)
        {
            MafiaContext.DataHelper.AppendLong(PURCHASED_PREF_PREFIX + type, 1);

            long diamondsCount = GetDiamondsCount(type);
            if (diamondsCount > 0)
            {
                PlayerState.AppendDiamondsCount(diamondsCount, -1);
            }

            if (ChestsCounts.TryGetValue(type, out long[] chests))
            {
                AddChests(ChestType.BRONZE, chests[0]);
                AddChests(ChestType.GOLD, chests[1]);
                AddChests(ChestType.PLATINUM, chests[2]);
            }
        }


        /// <summary>
        /// Diamonds that one application of the type gives; 0 for types without diamonds.
        /// </summary>
        public static long GetDiamondsCount(PremPurchaseType type)
        {
            return DiamondsCounts.TryGetValue(type, out long count) ? count : 0;
        }


        private static long GetAppliedCount(PremPurchaseType type)
        {
            return MafiaContext.DataHelper.GetLong(PURCHASED_PREF_PREFIX + type);
        }


        private static void AddChests(ChestType chestType, long count)
        {
            if (count > 0)
            {
                ChestUtils.AddChests(chestType, count);
            }
        }
    }
}
