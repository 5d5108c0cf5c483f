using System;
using System.Globalization;

namespace Mafia.Library
{
    /// <summary>
    /// Short money format: below 1000 the number itself with at most two decimals (999, 2.5),
    /// from 1000 on three significant digits and a suffix (1K, 1.5K, 12.3M, 999B, 1T, then q, Q, s,
    /// S as in the task names, then aa, ab … zz). Digits are cut, never rounded up, so 999999 shows
    /// as 999K, and trailing zeros are dropped.
    /// </summary>
    public static class LargeNumber
    {
        private static readonly string[] Suffixes = { "", "K", "M", "B", "T", "q", "Q", "s", "S" };

        /// <summary>
        /// Guards against binary fractions such as 4.35 * 100 = 434.99999999999994.
        /// </summary>
        private const double EPSILON = 1e-9;

        public static string ToString(double value)
        {
            if (value < 0) return "-" + ToString(-value);

            if (value * (1 + EPSILON) < 1000) return Cut(value, 2);

            var group = 0;
            while (value * (1 + EPSILON) >= 1000)
            {
                value /= 1000;
                group++;
            }

            var decimals = value * (1 + EPSILON) >= 100 ? 0 : value * (1 + EPSILON) >= 10 ? 1 : 2;
            return Cut(value, decimals) + GetSuffix(group);
        }

        private static string Cut(double value, int decimals)
        {
            var scale = Math.Pow(10, decimals);
            var cut = Math.Floor(value * scale * (1 + EPSILON) + EPSILON) / scale;
            return cut.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Groups 1 to 8 are K, M, B, T, q, Q, s, S; group 9 is "aa", 10 is "ab", and so on.
        /// </summary>
        private static string GetSuffix(int group)
        {
            if (group < Suffixes.Length) return Suffixes[group];

            var index = group - Suffixes.Length;
            return new string(new[] { (char) ('a' + index / 26 % 26), (char) ('a' + index % 26) });
        }
    }
}
