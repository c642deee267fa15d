/*
 * Checks that FormatZero left-pads with zeros to the given width but never shortens, and that
 * IsNumber accepts only non-empty strings of digits.
 */
using TorviTroCommon.Common.Utils;
using Xunit;

namespace TorviTro.Tests.Common
{
    public class UtilTests
    {
        [Fact]
        public void FormatZeroPadsAndIsNumberTakesDigitsOnly()
        {
            // MapItemCounter labels, ShapesController name suffixes
            Assert.Equal("001", "1".FormatZero(3));
            Assert.Equal("1234", "1234".FormatZero(3));
            Assert.True(Util.IsNumber("07"));
            Assert.False(Util.IsNumber("x"));
            // A minus sign makes the text fail, so negative numbers are rejected.
            Assert.False(Util.IsNumber("-1"));
            Assert.False(Util.IsNumber(""));
        }
    }
}
