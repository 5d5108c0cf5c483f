namespace Mafia.App
{
    /// <summary>
    /// Keys of the locale tables for texts that the game names in code. Each value must match a
    /// key in every table under Resources/Locale.
    /// </summary>
    public static class MafiaLocalizationKeys
    {
        public const string LOCKS_LOCKED_DIALOG_TITLE = "Locks_locked_dialog_title";
        /// <summary>
        /// Formatted with the unlock price as its one argument.
        /// </summary>
        public const string LOCKS_LOCKED_DIALOG_MESSAGE = "Locks_locked_dialog_message";

        public const string TUTORIAL_START = "Tutorial_start";
        public const string TUTORIAL_BUY_ROBBERY = "Tutorial_buy_robbery";
        public const string TUTORIAL_CLICK_ON_ROBBER = "Tutorial_click_on_robber";
        public const string TUTORIAL_CLICK_ON_COLLECTOR = "Tutorial_click_on_collector";
        public const string TUTORIAL_CLICK_ON_DELIVERY_MAN = "Tutorial_click_on_delivery_man";
        public const string TUTORIAL_CLICK_ON_MANAGER = "Tutorial_click_on_manager";
        public const string TUTORIAL_CLICK_ON_UPGRADES = "Tutorial_click_on_upgrades";
    }
}
