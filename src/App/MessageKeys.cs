/*
 * String keys for messages about money, diamonds, purchases, upgrades, managers, dropped bags,
 * locks, wanted searches and passive income. Each value is the prefix MessageKeys_ followed by its
 * constant name in lower case, so the values stay distinct as long as the names do.
 */
namespace Mafia.App
{
    public static class MessageKeys
    {
        /// <summary>
        /// A const string is copied into every assembly that uses it, so changing a value here
        /// takes effect only after those callers are rebuilt.
        /// </summary>
        public const string MONEY_UPDATED = "MessageKeys_money_updated";
        public const string MONEY_CHANGE_VALUE = "MessageKeys_money_change_value";
        public const string MONEY_UPDATED_VALUE = "MessageKeys_money_updated_value";

        public const string DIAMONDS_UPDATED = "MessageKeys_diamonds_updated";
        public const string DIAMONDS_CHANGE_VALUE = "MessageKeys_diamonds_change_value";
        public const string DIAMONDS_UPDATED_VALUE = "MessageKeys_diamonds_updated_value";
        
        public const string VALUE_UPDATE_DELAY = "MessageKeys_value_update_delay";

        public const string ROBBERY_PURCHASED = "MessageKeys_robbery_purchased";
        public const string ROBBERY_PURCHASED_VALUE = "MessageKeys_robbery_purchased_value";

        public const string UPGRADE_PURCHASED = "MessageKeys_upgrade_purchased";
        public const string WORKPLACE_VALUE = "MessageKeys_workplace_value";

        public const string MANAGER_CHANGED = "MessageKeys_manager_changed";

        public const string ROBBER_BAG_DROPPED = "MessageKeys_robber_bag_dropped";
        public const string COLLECTOR_BAG_DROPPED = "MessageKeys_collector_bag_dropped";
        public const string DELIVERY_MAN_BAG_DROPPED = "MessageKeys_delivery_man_bag_dropped";

        public const string LOCK_REMOVED = "MessageKeys_lock_removed";
        public const string LOCK_TYPE_VALUE = "MessageKeys_lock_type_value";

        /// <summary>
        /// Keys ending in _VALUE sit next to the key they are grouped with, such as
        /// PREM_PURCHASE_COMPLETED here; the pairing is by naming only, since nothing in this class
        /// links them.
        /// </summary>
        public const string PREM_PURCHASE_COMPLETED = "MessageKeys_prem_purchase_completed";
        public const string PREM_PURCHASE_COMPLETED_VALUE = "MessageKeys_prem_purchase_completed_value";

        public const string WANTED_SEARCH_STARTED = "MessageKeys_wanted_search_started";

        public const string PASSIVE_INCOME_COLLECTED = "MessageKeys_passive_income_collected";
        public const string PASSIVE_INCOME_VALUE = "MessageKeys_passive_income_value";
        public const string DURATION_VALUE = "MessageKeys_duration_value";
    }
}
