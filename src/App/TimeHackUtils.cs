/*
 * CheckTimeHack always returns false, so callers never detect anything.
 */
using UnityEngine;

namespace Mafia.App
{
    public static class TimeHackUtils
    {
        public static bool CheckTimeHack()
        {
            return false;
        }
    }
}
