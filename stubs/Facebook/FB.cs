// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB and its init delegates): Init marks
// the SDK initialised and calls back; app activation and app events are only logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null,
            string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null,
            Dictionary<string, object> parameters = null)
        {
            var args = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[Facebook] LogAppEvent " + logEvent + " value=" + valueToSum + " {" + args + "}");
        }
    }
}
