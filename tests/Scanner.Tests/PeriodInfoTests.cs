/*
 * Tests the PeriodInfo feed constructor: how position text and bar count become a BoxValue, how a
 * new box is placed from the price, the flash marker, null bars, previous-position mapping, open
 * rounding and the details text. Period fixes the box values 110, 100 and 90 and varies only
 * position, bars, price and the two previous-state numbers.
 */
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using Xunit;

namespace Scanner.Tests
{
    public class PeriodInfoTests
    {
        private static PeriodInfo Period(string position, int? bars, float? price = 105, int? previousTrend = 0, int? previousBarPosition = 0)
        {
            return new PeriodInfo(110, 100, 90, bars, position, price, null, null, previousTrend, previousBarPosition,
                1.23456, 2, 1, 1.5, null, null, null, null, null, null, null, null, 2);
        }

        /// <summary>
        /// Position text matches regardless of case. A ".top" or ".bot" suffix selects the LS
        /// variants, and "inside top" or "inside bot" selects Top or Bottom.
        /// </summary>
        [Theory]
        [InlineData("Long", 3, "Long")]
        [InlineData("Long.Top", 1, "LSTop")]
        [InlineData("Short.Bot", 2, "LSBottom")]
        [InlineData("Long.Bot", 2, "LSBottom")]
        [InlineData("short", 4, "Short")]
        [InlineData("inside bot", 2, "Bottom")]
        [InlineData("inside top", 2, "Top")]
        [InlineData("inside", 2, "Neutral")]
        public void PositionTextGivesTheBoxState(string position, int bars, string expected)
        {
            Assert.Equal(Enum.Parse<BoxValues>(expected), Period(position, bars).BoxValue);
        }

        [Theory]
        [InlineData(120f, "NewAbove")]
        [InlineData(80f, "NewBelow")]
        [InlineData(100f, "NewInside")]
        public void NewBoxStateDependsOnPriceAgainstTheBounds(float? price, string expected)
        {
            // With box values 110 and 90, price 120 gives NewAbove, 80 gives NewBelow and 100
            // gives NewInside.
            Assert.Equal(Enum.Parse<BoxValues>(expected), Period("New Box", 1, price).BoxValue);
        }

        [Fact]
        public void FlashMarksOnlyTheFirstBarOutsideTheBox()
        {
            Assert.Equal("TopFlash", Period("long.top", 1).FlashInfo);
            Assert.Equal("BottomFlash", Period("short.bot", 1).FlashInfo);
            // The same position with 2 bars gives NoFlash, so only the first bar flashes.
            Assert.Equal("NoFlash", Period("long.top", 2).FlashInfo);
        }

        [Fact]
        public void NeutralWithNoBarsStoresNullBarsAndPreviousPositionMapsTrend()
        {
            // Zero bars are stored as null, and previousBarPosition -1 maps to Short.
            var period = Period("inside", 0, previousBarPosition: -1);

            Assert.Null(period.Bars);
            Assert.Equal(BoxValues.Short, period.PreviousBarPosition);
            // An unknown code such as 5, or null, gives a null previous position.
            Assert.Null(Period("inside", 1, previousBarPosition: 5).PreviousBarPosition);
            Assert.Null(Period("inside", 1, previousBarPosition: null).PreviousBarPosition);
            // The open 1.23456 is expected rounded to 1.23.
            Assert.Equal(1.23, period.Open);
        }

        [Fact]
        public void DetailsDescribeTheStateAndTrend()
        {
            Assert.Contains("above the DRANOVAN Profile for 3 consecutive bars", Period("long", 3).Details);
            Assert.Contains("TOP of the current DRANOVAN Profile", Period("top", 2, previousTrend: 1).Details);
            // A top position with previousTrend 0 gives no details at all.
            Assert.Equal(string.Empty, Period("top", 2, previousTrend: 0).Details);
        }
    }
}
