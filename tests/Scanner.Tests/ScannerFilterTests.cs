/*
 * Tests the scanner column list and DataEntry.FilterSortingOld against SortingConditions. The
 * Entry helpers vary only the weekly and daily boxes and keep 240 and 60 at Neutral, so any result
 * comes from those two timeframes.
 */
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using Xunit;

namespace Scanner.Tests
{
    public class ScannerFilterTests
    {
        /// <summary>
        /// By default there are 3 bars and a Neutral previous bar, so a breakout only appears once
        /// a test sets bars to 1.
        /// </summary>
        private static PeriodInfo Box(BoxValues box, int bars = 3, BoxValues? previous = BoxValues.Neutral)
        {
            return new PeriodInfo { BoxValue = box, Bars = bars, PreviousBarPosition = previous };
        }

        private static DataEntry Entry(PeriodInfo weekly, PeriodInfo daily)
        {
            return new DataEntry
            {
                InfoWeekly = weekly,
                InfoDaily = daily,
                Info240 = Box(BoxValues.Neutral),
                Info60 = Box(BoxValues.Neutral)
            };
        }

        private static DataEntry Entry(BoxValues weekly, BoxValues daily)
        {
            return Entry(Box(weekly), Box(daily));
        }

        [Fact]
        public void ColumnsListPutsTheTimeframesAtTheGridIndices()
        {
            var tags = Common.GetScannerColumnsList().ToDictionary(x => x.Name, x => int.Parse(x.Tag));

            Assert.Equal(Constants.Columns.IndexWeekly, tags["Weekly"]);
            Assert.Equal(Constants.Columns.IndexDaily, tags["Daily"]);
            Assert.Equal(Constants.Columns.Index240, tags["Minutes 240"]);
            Assert.Equal(Constants.Columns.Index60, tags["Minutes 60"]);
            // Seven columns are expected, with tags exactly 0 to 6.
            Assert.Equal(Enumerable.Range(0, 7), tags.Values.OrderBy(x => x));
        }

        [Fact]
        public void NoSortOnEveryTimeframeAcceptsAnyRow()
        {
            // NoSort with an empty box list is used on every timeframe.
            var noSort = new SortByValue(Constants.SortByTitles.NoSort, new List<BoxValues>());
            var conditions = new SortingConditions { SortByWeekly = noSort, SortByDaily = noSort, SortBy240 = noSort, SortBy60 = noSort };

            Assert.True(Entry(BoxValues.LSTop, BoxValues.NewBelow).FilterSortingOld(conditions));
        }

        [Theory]
        [InlineData("Top", true)]
        [InlineData("Neutral", false)]
        public void TimeframeSortKeepsListedBoxesAndLeavesOtherTimeframesOpen(string daily, bool expected)
        {
            // Only the daily sort is set. The weekly Short must then not reject the row, since
            // unset timeframes stay open.
            var conditions = new SortingConditions
            {
                SortByDaily = new SortByValue(Constants.SortByTitles.Top, new List<BoxValues> { BoxValues.Top, BoxValues.LSTop })
            };

            Assert.Equal(expected, Entry(BoxValues.Short, Enum.Parse<BoxValues>(daily)).FilterSortingOld(conditions));
        }

        [Fact]
        public void DynamicListRowPassesWhenAnyCustomConditionFits()
        {
            // The breakout conditions are one list of custom conditions, and a row passes if any
            // one of them fits.
            var conditions = Common.GetBreakoutsConditions().SortingConditions;

            // Weekly breakout: first bar above the box after a bar inside it.
            Assert.True(Entry(Box(BoxValues.Long, 1), Box(BoxValues.Neutral)).FilterSortingOld(conditions));
            // Daily breakout.
            Assert.True(Entry(Box(BoxValues.Neutral), Box(BoxValues.Long, 1, BoxValues.Top)).FilterSortingOld(conditions));
            // Both timeframes long for several bars: no fresh breakout.
            Assert.False(Entry(Box(BoxValues.Long, 2), Box(BoxValues.Long, 2)).FilterSortingOld(conditions));
            // A first bar above the box with no previous bar position known is no breakout.
            Assert.False(Entry(Box(BoxValues.Long, 1, null), Box(BoxValues.Neutral)).FilterSortingOld(conditions));
        }
    }
}
