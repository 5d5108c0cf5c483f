using System;
using System.Collections.Generic;

namespace Mafia.Library
{
    /// <summary>
    /// Global message bus keyed by string. A key can hold listeners with no argument and listeners
    /// that take a Bundle; a broadcast reaches both kinds, in the order they were added.
    /// </summary>
    public static class Messenger
    {
        private static readonly Dictionary<string, List<Delegate>> Listeners = new Dictionary<string, List<Delegate>>();

        public static void AddListener(string key, Action listener)
        {
            Add(key, listener);
        }

        public static void AddListener(string key, Action<Bundle> listener)
        {
            Add(key, listener);
        }

        public static void RemoveListener(string key, Action listener)
        {
            Remove(key, listener);
        }

        public static void RemoveListener(string key, Action<Bundle> listener)
        {
            Remove(key, listener);
        }

        public static void Broadcast(string key)
        {
            Broadcast(key, null);
        }

        /// <summary>
        /// The bundle may be null. Listeners added during the broadcast wait for the next one, and
        /// listeners removed during it are no longer called.
        /// </summary>
        public static void Broadcast(string key, Bundle bundle)
        {
            if (!Listeners.TryGetValue(key, out var list)) return;

            foreach (var listener in list.ToArray())
            {
                if (!list.Contains(listener)) continue;

                if (listener is Action action)
                    action();
                else
                    ((Action<Bundle>) listener)(bundle);
            }
        }

        private static void Add(string key, Delegate listener)
        {

            if (!Listeners.TryGetValue(key, out var list))
            {
                list = new List<Delegate>();
                Listeners[key] = list;
            }

            list.Add(listener);
        }

        private static void Remove(string key, Delegate listener)
        {
            if (!Listeners.TryGetValue(key, out var list)) return;

            var index = list.LastIndexOf(listener);
            if (index >= 0) list.RemoveAt(index);
        }
    }
}
