/*
 * Saves a shown flag for each comic as a long value under a key built from a prefix and the enum
 * name. It broadcasts a message whenever a comic is marked shown.
 */
using Mafia.Library;
using static Mafia.Library.Common.Context;

namespace Mafia.App.Comics
{
    public static class ComicsUtils
    {
        private const string COMICS_SHOWN_PREF_PREFIX = "ComicsUtils_comix_shown_";

        public static bool IsComicsShown(ComicsType type)
        {
            // Any positive stored value counts as shown. An example key is the prefix followed by
            // "CHESTS".
            return DataHelper.GetLong(COMICS_SHOWN_PREF_PREFIX + type) > 0;
        }

        public static void SetComicsShown(ComicsType type, bool shown)
        {
            DataHelper.SetLong(COMICS_SHOWN_PREF_PREFIX + type, shown ? 1 : 0);
            if (shown) Messenger.Broadcast("MessageKeys_comics_shown");
        }
    }
}
