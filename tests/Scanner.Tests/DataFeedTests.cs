/*
 * Exercises the static RESTConnector parsers that turn JSON feed text into betas, instrument
 * entries, breadth rows, metrics, messages and price bars. It also covers the logged-out check,
 * DataProvider's category grouping and the quick-nav load. Each test passes a literal JSON array
 * that mixes full, repeated and incomplete records, then asserts which records survive and how
 * string or numeric fields are read. The category test swaps the static
 * Constants.Application.AllowedExchanges and restores it in finally, because other tests read it.
 * The last test writes the quick-nav file through Common before DataProvider.LoadSettings reads
 * it, so the save has to come first.
 */
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using Xunit;

namespace Scanner.Tests
{
    public class DataFeedTests
    {
        [Fact]
        public void BetasAreOnePerSymbolAndReadFromTextOrNumbers()
        {
            // The second ABC record repeats a symbol and is expected to be dropped, and the third
            // has no symbol at all. XYZ's "n/a" beta5 must come out as null rather than throw.
            // Numbers arrive both as JSON strings and as JSON numbers.
            var betas = RESTConnector.ParseBetas("""
                [{"symbol":"ABC","beta2":"1.234","beta5":0.9,"beta50":"1.5","atr13":"3.25"},
                 {"symbol":"ABC","beta2":"9"},
                 {"beta2":"1"},
                 {"symbol":"XYZ","beta5":"n/a"}]
                """);

            Assert.Equal(new[] { "ABC", "XYZ" }, betas.Select(x => x.Symbol));
            // "1.234" is expected as 1.23, so beta values come out rounded to two decimals.
            Assert.Equal(1.23, betas[0].Beta2);
            Assert.Equal(3.25, betas[0].ATR13);
            // The 5-period beta is the active one, as on the matrix page at start.
            Assert.Equal(0.9, betas[0].ActiveBeta);
            // 0.6 matches 1.5 - 0.9, the 50-period beta less the active 5-period one.
            Assert.Equal(0.6, betas[0].BetaDifference);
            Assert.Null(betas[1].Beta5);
        }

        [Fact]
        public void InstrumentsBuildEntriesWithFourPeriodsAndDefaults()
        {
            // The saved list holds an ABC entry, so the parsed ABC is expected with IsSaved true.
            // The betas list supplies the object that ABC's entry must point to.
            var betas = new List<Betas> { new Betas("ABC") { ATR13 = 3 } };
            var saved = new List<DataEntry> { new DataEntry { Symbol = "ABC" } };

            // The records are a full ABC, a repeated ABC, one without a symbol, and a currency FX
            // that has a contract month and only a weekly open.
            var entries = RESTConnector.ParseInstruments("""
                [{"symbol":"ABC","description":"Abc Corp","type":"Stocks","categories":"Nifty 50;Nifty 500","price":"2950.55",
                  "timestamp":"2025-06-13 15:30:00","index":"3","rpcShort":"1.456",
                  "weekly":{"top":"2900.1","center":"2850","bottom":"2800","bars":"4","position":"Long",
                            "previousTrend":"1","previousBarPosition":"1","open":"2940.126"},
                  "daily":{"position":"new box","top":2960,"bottom":2940},
                  "minutes240":{},
                  "minutes60":{"position":"short.bot","bars":1}},
                 {"symbol":"ABC","description":"repeated"},
                 {"description":"no symbol"},
                 {"symbol":"FX","type":"Currencies","contractMonth":"AUG25","weekly":{"open":"86.08254"}}]
                """, betas, saved);

            // Only the first record per symbol is kept, and the record without a symbol is
            // skipped.
            Assert.Equal(new[] { "ABC", "FX" }, entries.Select(x => x.Symbol));
            var abc = entries[0];
            Assert.Equal(new List<string> { "Nifty 50", "Nifty 500" }, abc.Categories);
            Assert.Equal(2950.55f, abc.Price);
            Assert.Equal(new DateTime(2025, 6, 13, 15, 30, 0), abc.Timestamp);
            Assert.Equal(3, abc.Index);
            // A missing contractMonth gives an empty string, not null.
            Assert.Equal(string.Empty, abc.ContractMonth);
            Assert.False(abc.ShowParagraph);
            Assert.True(abc.IsSaved);
            // Same, not Equal: the entry must reuse the Betas instance from the list passed in.
            Assert.Same(betas[0], abc.Betas);
            // rpcShort "1.456" lands on the shared Betas rounded to 1.46. rpcLong is absent and
            // stays null.
            Assert.Equal(1.46, abc.Betas.RPCShort);
            Assert.Null(abc.Betas.RPCLong);
            // Decimal text stays decimal instead of taking on the float's binary noise.
            Assert.Equal(2900.1, abc.InfoWeekly.Top);
            // For a stock, open "2940.126" rounds to two decimals, giving 2940.13.
            Assert.Equal(2940.13, abc.InfoWeekly.Open);
            Assert.Equal(BoxValues.Long, abc.InfoWeekly.BoxValue);
            Assert.Equal(BoxValues.Long, abc.InfoWeekly.PreviousBarPosition);
            // "new box" with price 2950.55 lies between daily bottom 2940 and top 2960, which
            // gives NewInside.
            Assert.Equal(BoxValues.NewInside, abc.InfoDaily.BoxValue);
            // An empty period object gives Neutral for both the box state and the previous bar
            // position.
            Assert.Equal(BoxValues.Neutral, abc.Info240.BoxValue);
            Assert.Equal(BoxValues.Neutral, abc.Info240.PreviousBarPosition);
            // "short.bot" on the first bar gives BottomFlash.
            Assert.Equal("BottomFlash", abc.Info60.FlashInfo);

            var fx = entries[1];
            Assert.Equal("AUG25", fx.ContractMonth);
            // Currencies keep five decimals.
            Assert.Equal(86.08254, fx.InfoWeekly.Open);
            Assert.Empty(fx.Categories);
            // FX has no record in the betas list, yet it is expected to get a Betas carrying its
            // own symbol.
            Assert.Equal("FX", fx.Betas.Symbol);
            Assert.False(fx.IsSaved);
        }

        [Fact]
        public void BreadthHasOneTabTypeAndSkipsARepeatedIndexOrTitle()
        {
            // The third record repeats index 0 and the fourth repeats the title "ETF", so both
            // should be dropped. The last record has no title. tabType appears as "etf" in lower
            // case and as the unknown "Bonds".
            var breadth = RESTConnector.ParseBreadth("""
                [{"title":"Nifty 50","index":"0","symbol":"NIFTY","tabType":"Index","price":"24718.6","dayOpenPrice":"24548.57",
                  "weekly":{"above":"2","abovePercent":"50","inside":"1","insidePercent":"25","below":"1","belowPercent":"25"}},
                 {"title":"ETF","index":1,"symbol":"NIFTYBEES","tabType":"etf"},
                 {"title":"Other","index":"0","tabType":"Index"},
                 {"title":"ETF","index":"5"},
                 {"title":"Mixed","index":"2","tabType":"Bonds"},
                 {"index":"3"}]
                """);

            // Rows with a repeated index, a repeated title or no title are dropped, and first-seen
            // order is kept.
            Assert.Equal(new[] { "Nifty 50", "ETF", "Mixed" }, breadth.Select(x => x.Title));
            var nifty = breadth[0];
            Assert.Equal(new List<TabType> { TabType.Index }, nifty.TabTypes);
            Assert.Equal("NIFTY", nifty.Symbol);
            Assert.Equal(24718.6, nifty.Price);
            Assert.Equal(24548.57, nifty.DayOpenPrice);
            Assert.Equal(2, nifty.Weekly.Above);
            Assert.Equal(25, nifty.Weekly.GaugeValue);
            // No daily block in the record gives zero counts rather than a null period.
            Assert.Equal(0, nifty.Daily.Above);
            // Tab type text matches regardless of case, so "etf" becomes TabType.ETF.
            Assert.Equal(new List<TabType> { TabType.ETF }, breadth[1].TabTypes);
            // An unknown tab type gives an empty TabTypes list, and a missing paragraph gives an
            // empty string.
            Assert.Empty(breadth[2].TabTypes);
            Assert.Equal(string.Empty, breadth[2].Paragraph);
        }

        [Fact]
        public void MetricsKeepTheNewestEntriesInDateOrder()
        {
            var start = new DateTime(2024, 1, 1);
            // Builds one metrics record whose id is the day offset and whose date is that many
            // days after start.
            string Entry(int day) =>
                $$"""{"id":"{{day}}","date":"{{start.AddDays(day):yyyy-MM-dd}} 15:30:00","above":"0.42","between":0.33,"below":"0.25","price":"12.5"}""";
            int count = Constants.Application.HistoricalEntriesCount + 5;
            // The daily list holds HistoricalEntriesCount + 5 records, newest first, so the parser
            // has to both trim and re-sort.
            string daily = string.Join(",", Enumerable.Range(0, count).Reverse().Select(Entry));

            // The weekly list carries an incomplete {"id":"9"} record that should be skipped. The
            // second exchange repeats exchangeIndex 1 and the third has none, so only one exchange
            // should survive.
            var metrics = RESTConnector.ParseMetrics($$"""
                [{"exchangeIndex":"1","weekly":[{{Entry(0)}},{"id":"9"}],"daily":[{{daily}}]},
                 {"exchangeIndex":"1"},
                 {"weekly":[]}]
                """);

            var exchange = Assert.Single(metrics);
            Assert.Equal(1, exchange.ExchangeIndex);
            var weekly = Assert.Single(exchange.MetricsWeeklyList);
            // The fraction 0.42 is expected as the percentage 42. The comparison uses six decimal
            // places because of floating-point rounding.
            Assert.Equal(42, weekly.Above, 6);
            Assert.Equal(33, weekly.Between, 6);
            Assert.Equal(25, weekly.Below, 6);
            Assert.Equal(12.5, weekly.Price);
            // With count = N + 5, only the N newest days are kept, in ascending order. Days 0 to 4
            // are dropped, so the list runs from day 5 to day count - 1.
            Assert.Equal(Constants.Application.HistoricalEntriesCount, exchange.MetricsDailyList.Count);
            Assert.Equal(start.AddDays(5), exchange.MetricsDailyList[0].Date.Date);
            Assert.Equal(start.AddDays(count - 1), exchange.MetricsDailyList.Last().Date.Date);
            // Timeframes missing from the record give empty lists.
            Assert.Empty(exchange.Metrics240List);
            Assert.Empty(exchange.Metrics60List);
        }

        [Fact]
        public void MessagesNeedAPostTimeAndStartWhenPostedUnlessTold()
        {
            // The third message has no postTime and is expected to be dropped.
            var messages = RESTConnector.ParseMessages("""
                [{"postTime":"2025-06-13 09:05:00","header":"Open","body":"Flat open","category":"Market Movers","endTime":"",
                  "url":"https://example.com/open","urlName":"More","wlVersion":"DRANOVANIndia"},
                 {"postTime":"2025-06-12 18:30:00","startTime":"2025-06-12 19:00:00","endTime":"2025-06-20 18:30:00"},
                 {"header":"no time"}]
                """);

            Assert.Equal(2, messages.Count);
            // With no startTime, the post time becomes the start, and an empty endTime gives null.
            Assert.Equal(new DateTime(2025, 6, 13, 9, 5, 0), messages[0].StartTime);
            Assert.Null(messages[0].EndTime);
            Assert.Equal("Market Movers", messages[0].Category);
            Assert.Equal("More", messages[0].UrlName);
            Assert.Equal("DRANOVANIndia", messages[0].WLVersion);
            Assert.Equal(new DateTime(2025, 6, 12, 19, 0, 0), messages[1].StartTime);
            Assert.Equal(new DateTime(2025, 6, 20, 18, 30, 0), messages[1].EndTime);
            // A missing category gives an empty string.
            Assert.Equal(string.Empty, messages[1].Category);
        }

        [Fact]
        public void PricesSkipIncompleteBarsAndBecomeTheChartBars()
        {
            // The second bar lacks boxBot and the third lacks a date, so only the first bar is
            // complete.
            var bars = RESTConnector.ParsePrices("""
                [{"date":"2025-06-12 15:30:00","open":"1449.91","high":1466.74,"low":"1443.87","close":"1459.29",
                  "boxTop":"1432.39","boxPoc":"1425.74","boxBot":"1417.14"},
                 {"date":"2025-06-13 15:30:00","open":"1459.64","high":"1465.92","low":"1441.85","close":"1449.2",
                  "boxTop":"1432.48","boxPoc":"1427.04"},
                 {"open":"1","high":"1","low":"1","close":"1","boxTop":"1","boxPoc":"1","boxBot":"1"}]
                """);

            var bar = Assert.Single(bars);
            Assert.Equal(new DateTime(2025, 6, 12, 15, 30, 0), bar.Date);
            Assert.Equal(1466.74, bar.High);
            Assert.Equal(1425.74, bar.BoxPoc);
            Assert.Equal(1417.14, bar.BoxBot);

            // GetM4DataList is expected to map each parsed bar to one chart bar with the same time
            // and the same open, high, low and close.
            var chartBar = Assert.Single(new ChartPriceDataCollection { Data = bars }.GetM4DataList());
            Assert.Equal(bar.Date, chartBar.BarTime);
            Assert.Equal((bar.Open, bar.High, bar.Low, bar.Close), (chartBar.Open, chartBar.High, chartBar.Low, chartBar.Close));
        }

        [Fact]
        public void OnlyTheTokenErrorIsTheLoggedOutAnswerAndOtherAnswersHoldNoRecords()
        {
            // Only an object whose error is "token" counts as logged out. A different error or a
            // bare array does not.
            Assert.True(RESTConnector.IsLoggedOutAnswer("""{"error":"token","message":"Please sign in again."}"""));
            Assert.False(RESTConnector.IsLoggedOutAnswer("""{"error":"feed"}"""));
            Assert.False(RESTConnector.IsLoggedOutAnswer("[]"));
            // An error object, or an array of non-objects, gives an empty list instead of an
            // exception.
            Assert.Empty(RESTConnector.ParseBetas("""{"error":"feed"}"""));
            Assert.Empty(RESTConnector.ParseMessages("""[1, "x", null]"""));
        }

        [Fact]
        public void CategoriesAreGroupedByTheirBreadthTabTypeAndOneWithoutATabTypeIsOther()
        {
            var allowed = Constants.Application.AllowedExchanges;
            // Only this title counts as an allowed exchange for the test. The original list is put
            // back in finally, since the setting is static and shared.
            Constants.Application.AllowedExchanges = new List<string> { "Nifty 50" };
            try
            {
                var provider = new DataProvider();
                provider.MarketBreadth = RESTConnector.ParseBreadth("""
                    [{"title":"Nifty 50","index":0,"symbol":"NIFTY","tabType":"Index"},
                     {"title":"ETF","index":1,"tabType":"ETF"},
                     {"title":"Mixed","index":2}]
                    """);
                // ABC lists two categories, and FX's "Currencies" has no breadth row at all.
                provider.DataList = RESTConnector.ParseInstruments("""
                    [{"symbol":"ABC","categories":"Nifty 50;Mixed"},{"symbol":"BEES","categories":"ETF"},{"symbol":"FX","categories":"Currencies"}]
                    """, new List<Betas>(), new List<DataEntry>());

                // Each group is led by a header whose name equals its type, followed by its
                // members. Mixed, which has no tab type, and Currencies, which has no breadth row,
                // both fall under Other.
                Assert.Equal(
                    new[] { "Other:Other", "Currencies:Other", "Mixed:Other", "ETFs:ETFs", "ETF:ETFs", "Indices:Indices", "Nifty 50:Indices" },
                    provider.InstrumentCategories.Select(x => x.Name + ":" + x.Type));
                // Building the categories must leave the three breadth rows unchanged.
                Assert.Equal(3, provider.MarketBreadth.Count);
            }
            finally
            {
                Constants.Application.AllowedExchanges = allowed;
            }
        }

        [Fact]
        public void SavedQuickNavDynamicListsSurviveLoadingTheSettings()
        {
            // Index 2 is the third generated list, DOWN TREND REVERSALS.
            var chosen = DynamicList.GenerateDynamicLists()[2];
            Common.SaveQuickNav(new QuickNavSettings(true, true, true, true, true, true, false, true, true,
                new List<FilterConditions>(), new List<DynamicList> { chosen }));

            var provider = new DataProvider();
            // LoadSettings reads the quick-nav file just written.
            provider.LoadSettings();

            // All six dynamic lists are regenerated, while the quick nav keeps only the saved one.
            // The file still holds that one list after loading.
            Assert.Equal(6, provider.DynamicLists.Count);
            Assert.Equal(chosen.TitleShort, Assert.Single(provider.QuickNavList.DynamicLists).TitleShort);
            Assert.Equal(chosen.TitleShort, Assert.Single(Common.LoadNavigation().DynamicLists).TitleShort);
        }
    }
}
