using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.Common.Context;

namespace Mafia.App
{
    public static class TimeHackUtils
    {
        /// <summary>
        /// Always returns false.
        /// </summary>
        public static bool CheckTimeHack()
        {
            return false;
        }
    }
}
