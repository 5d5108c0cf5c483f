/*
 * Extension helpers for lists and dictionaries, plus random picks that use Unity's random
 * generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mafia.Library.Collections
{
    public static class CollectionUtils
    {
        public static List<T> TakeLast<T>(this List<T> list, int count)
        {
            var result = new List<T>();
            // Walks back from the end and inserts at the front to keep the original order; a count
            // larger than the list returns the whole list, and zero or a negative count returns an
            // empty list.
            for (int i = list.Count - 1, j = count; i >= 0 && j > 0; i--, j--)
            {
                result.Insert(0, list[i]);
            }
            return result;
        }

        public static V GetOrDefault<K, V>(this Dictionary<K, V> dict, K key)
            where V : class
        {
            // TryGetValue leaves null for a missing key, because V is a class.
            dict.TryGetValue(key, out var value);
            return value;
        }

        public static T Random<T>(this IList<T> collection, int minIndex = -1, int maxIndex = -1)
        {
            // Negative bounds mean the full range, and the upper bound is exclusive.
            return collection[UnityEngine.Random.Range(minIndex >= 0 ? minIndex : 0, maxIndex >= 0 ? maxIndex : collection.Count)];
        }

        public static T Random<T>() where T : Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().ToList().Random();
        }
    }
}
