/*
 * Groups a preference key name and store and social page addresses as compile-time string
 * constants.
 */
namespace Mafia.App
{
    public static class MafiaConstants
    {
        public const string RATE_APP_PREF = "rate_app_shown";

        /// <summary>
        /// Being const, these values are copied into callers, so an edit needs those assemblies
        /// rebuilt.
        /// </summary>
        public const string GOOGLE_PLAY_URL = "https://play.google.com/store/apps/details?id=net.example_studio.game";
        public const string APP_STORE_URL = "https://itunes.apple.com/us/app/id0000000000";

        public const string FACEBOOK_URL = "https://www.facebook.com/groups/0000000000000000/";
        public const string VK_URL = "https://vk.com/example_studio";
        public const string INSTAGRAM_URL = "https://www.instagram.com/example_studio/";
        public const string YOUTUBE_URL = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID";
    }
}
