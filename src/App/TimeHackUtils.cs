/*
 * CheckTimeHack always returns false, so callers never detect anything.
 */
using Mafia.Library.Common.Context;
using UnityEngine;
using UnityEngine.Networking;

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
