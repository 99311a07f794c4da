/*
 * Checks that a breadth period's gauge value is its above percentage minus its below percentage,
 * and that parsing instruments puts a symbol's weekly box levels onto the breadth entry with that
 * symbol.
 */
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using Xunit;

namespace Scanner.Tests
{
    public class BreadthTests
    {
        /// <summary>
        /// Passes 100 minus both percentages as the fourth argument, so the three percentages add
        /// up to 100, and zero for every other count and percentage.
        /// </summary>
        private static ExchangeCurrentBreadthPeriodInfo Period(int above, double abovePercent, int below, double belowPercent)
        {
            return new ExchangeCurrentBreadthPeriodInfo(above, abovePercent, 0, 100 - abovePercent - belowPercent,
                below, belowPercent, 0, 0, 0, 0);
        }

        /// <summary>
        /// In the second row both counts are 5, yet the expected value is 30 minus 45, or -15, so a
        /// gauge built from the counts would fail here.
        /// </summary>
        [Theory]
        [InlineData(2, 20, 6, 60, -40)]
        [InlineData(5, 30, 5, 45, -15)]
        public void GaugeValueIsNetPercentAndFollowsThePercentagesNotTheCounts(int above, double abovePercent, int below, double belowPercent, double expected)
        {
            Assert.Equal(expected, Period(above, abovePercent, below, belowPercent).GaugeValue, 6);
        }

        [Fact]
        public void InstrumentBoxLevelsAreCopiedOntoTheBreadthEntryOfItsSymbol()
        {
            var provider = new DataProvider();
            provider.MarketBreadth = RESTConnector.ParseBreadth("""
                [{"title":"Nifty 50","index":0,"symbol":"NIFTY","tabType":"Index"}]
                """);
            // MarketBreadth is assigned before DataList, so the entry can only get the NIFTY
            // levels once the instruments arrive.
            provider.DataList = RESTConnector.ParseInstruments("""
                [{"symbol":"NIFTY","weekly":{"top":"110","center":"105","bottom":"100"}}]
                """, new List<Betas>(), new List<DataEntry>());

            var breadth = provider.MarketBreadth[0];
            Assert.Equal(110, breadth.Weekly.Top);
            Assert.Equal(105, breadth.Weekly.POC);
            Assert.Equal(100, breadth.Weekly.Bot);
            // The original weekly info must be the instrument's own object, not a copy.
            Assert.Same(provider.DataList[0].InfoWeekly, breadth.WeeklyOriginal);
        }
    }
}
