/*
 * Premium purchase identifiers for diamond packs, income multipliers, daily surprises, packs and
 * chest sets.
 */
namespace Mafia.App.PremShop
{
    public enum PremPurchaseType
    {
        NONE,

        DIAMONDS_PACK_1,
        DIAMONDS_PACK_2,
        DIAMONDS_PACK_3,
        DIAMONDS_PACK_4,
        DIAMONDS_PACK_5,
        DIAMONDS_PACK_6,

        /// <summary>
        /// Values are implicit, so X2_ACTIVE_INCOME is 7; inserting a member earlier shifts every
        /// later value.
        /// </summary>
        X2_ACTIVE_INCOME,
        X2_PASSIVE_INCOME,
        X2_ALL_INCOME,

        DAILY_SURPRISE,
        SPECIAL_DAILY_SURPRISE,
        
        SMALL_PACK,
        MEDIUM_PACK,
        BIG_PACK,

        BRONZE_CHESTS_SMALL_SET,
        BRONZE_CHESTS_BIG_SET,

        GOLD_CHESTS_SMALL_SET,
        GOLD_CHESTS_BIG_SET,

        PLATINUM_CHESTS_SMALL_SET,
        PLATINUM_CHESTS_BIG_SET,

        CHESTS_SMALL_PACK,
        CHESTS_MEDIUM_PACK,
        CHESTS_BIG_PACK,
    }
}
