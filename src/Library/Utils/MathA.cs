using System;

namespace Mafia.Library.Utils
{
    /// <summary>
    /// Math helpers on long and double that UnityEngine.Mathf lacks.
    /// </summary>
    public static class MathA
    {
        private static readonly System.Random Generator = new System.Random();

        /// <summary>
        /// The smallest of the values; at least one value is expected.
        /// </summary>
        public static double Min(params double[] values)
        {
            var result = values[0];
            for (var i = 1; i < values.Length; i++)
                result = Math.Min(result, values[i]);
            return result;
        }

        public static long Floor(double value)
        {
            return (long) Math.Floor(value);
        }

        public static long Ceil(float value)
        {
            return (long) Math.Ceiling(value);
        }

        public static long Clamp(long value, long min, long max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>
        /// A random number from min to max, both included.
        /// </summary>
        public static long Random(long min, long max)
        {
            return Generator.NextInt64(min, max + 1);
        }
    }
}
