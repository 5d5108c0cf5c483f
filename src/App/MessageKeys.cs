namespace Mafia.App
{
    /// <summary>
    /// Each string must stay unique, because two constants with equal text could not be told apart
    /// where they are matched.
    /// </summary>
    public static class MessageKeys
    {
        /// <summary>
        /// A money update has its own key for the change and for the new value.
        /// </summary>
        public const string MoneyUpdatedKey = "MessageKeys_money_updated";
        public const string MoneyChangeValue = "MessageKeys_money_change_value";
        public const string MoneyUpdatedValue = "MessageKeys_money_updated_value";

        public const string DiamondsUpdatedKey = "MessageKeys_diamonds_updated";
        public const string DiamondsChangeValue = "MessageKeys_diamonds_change_value";
        public const string DiamondsUpdatedValue = "MessageKeys_diamonds_updated_value";
        
        /// <summary>
        /// Has no currency prefix, so it can go with either the money or the diamond messages.
        /// </summary>
        public const string ValueUpdateDelay = "MessageKeys_value_update_delay";

        public const string RobberyPurchasedKey = "MessageKeys_robbery_purchased";
        public const string RobberyPurchasedValue = "MessageKeys_robbery_purchased_value";

        public const string UpgradePurchasedKey = "MessageKeys_upgrade_purchased";
        public const string WorkplaceValue = "MessageKeys_workplace_value";

        public const string ManagerChangedKey = "MessageKeys_manager_changed";

        /// <summary>
        /// There is one drop message per worker role, and none has a value key.
        /// </summary>
        public const string RobberBagDropped = "MessageKeys_robber_bag_dropped";
        public const string CollectorBagDropped = "MessageKeys_collector_bag_dropped";
        public const string DeliveryManBagDropped = "MessageKeys_delivery_man_bag_dropped";

        public const string LockRemovedKey = "MessageKeys_lock_removed";
        public const string LockTypeValue = "MessageKeys_lock_type_value";

        public const string PremPurchaseCompletedKey = "MessageKeys_prem_purchase_completed";
        public const string PremPurchaseCompletedValue = "MessageKeys_prem_purchase_completed_value";

        public const string WantedSearchStarted = "MessageKeys_wanted_search_started";
    }
}
