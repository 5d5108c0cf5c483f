// Stand-in for the VoxelBusters Native Plugins settings (VoxelBusters.NativePlugins.NPSettings):
// the billing products.
using System;
using System.Linq;

namespace VoxelBusters.NativePlugins
{
    public static class NPSettings
    {
        /// The store's product ids: the game's PremPurchaseType names (NONE left out) in lower case.
        /// The SKUs in the game's PremPurchasesSetup data must be these.
        private static readonly string[] ProductIds =
        {
            "diamonds_pack_1", "diamonds_pack_2", "diamonds_pack_3", "diamonds_pack_4", "diamonds_pack_5",
            "diamonds_pack_6",
            "x2_active_income", "x2_passive_income", "x2_all_income",
            "daily_surprise", "special_daily_surprise",
            "small_pack", "medium_pack", "big_pack",
            "bronze_chests_small_set", "bronze_chests_big_set",
            "gold_chests_small_set", "gold_chests_big_set",
            "platinum_chests_small_set", "platinum_chests_big_set",
            "chests_small_pack", "chests_medium_pack", "chests_big_pack",
        };

        public static BillingSettings Billing { get; } =
            new BillingSettings { Products = ProductIds.Select(id => new BillingProduct(id)).ToArray() };

        public class BillingSettings
        {
            public BillingProduct[] Products { get; set; } = Array.Empty<BillingProduct>();
        }
    }
}
