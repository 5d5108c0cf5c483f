/*
 * Stores whether the tutorial is finished as one long value: any positive value counts as
 * completed, and SetTutorialCompleted writes 1 or 0.
 */
using Mafia.App.Common;

namespace Mafia.App.Plot.Tutorial
{
    public static class TutorialUtils
    {
        private const string TUTORIAL_COMPLETED_PREF_PREFIX = "TutorialUtils_is_tutorial_completed";

        public static bool IsTutorialCompleted()
        {
            return MafiaContext.DataHelper.GetLong(TUTORIAL_COMPLETED_PREF_PREFIX) > 0;
        }

        public static void SetTutorialCompleted(bool completed)
        {
            MafiaContext.DataHelper.SetLong(TUTORIAL_COMPLETED_PREF_PREFIX, completed ? 1 : 0);
        }
    }
}
