/*
 * Checks LargeNumber.ToString's short form at its cut points: digits are cut rather than rounded
 * (999.999 gives 999.99, 999999 gives 999K), suffixes step by thousands up to letter pairs (1e27
 * gives 1aa), and the sign stays.
 */
using Mafia.Library;
using Xunit;

namespace Mafia.Tests
{
    public class LargeNumberTests
    {
        [Theory]
        [InlineData(4.35, "4.35")]
        [InlineData(999, "999")]
        [InlineData(999.999, "999.99")]
        [InlineData(1000, "1K")]
        [InlineData(12345678, "12.3M")]
        [InlineData(999999, "999K")]
        [InlineData(1000000, "1M")]
        [InlineData(1e27, "1aa")]
        [InlineData(-1500, "-1.5K")]
        public void ShortFormatCutsAtEachBoundary(double value, string shown)
        {
            Assert.Equal(shown, LargeNumber.ToString(value));
        }
    }
}
