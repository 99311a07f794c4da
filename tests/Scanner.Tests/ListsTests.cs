/*
 * Tests list handling: the six generated dynamic lists, copying a FilterConditions, and round
 * trips of custom lists and quick-nav settings through Common's save and load methods. The List
 * helper builds a titled FilterConditions with one DataEntry per symbol. The round-trip tests
 * share the files named in Constants.Paths, so each one writes before it reads. The last test
 * deletes, then corrupts, those files to check the fallbacks.
 */
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using Xunit;

namespace Scanner.Tests
{
    public class ListsTests
    {
        /// <summary>
        /// Only the title and the instrument symbols are set, and everything else keeps the
        /// constructor's values.
        /// </summary>
        private static FilterConditions List(string title, params string[] symbols)
        {
            var list = new FilterConditions(true) { FilterTitle = title };
            foreach (var symbol in symbols)
                list.InstrumentFilters.Add(new DataEntry { Symbol = symbol });
            return list;
        }

        [Fact]
        public void GenerateDynamicLists_GivesSixListsInOrderWithTheirSideAndConditions()
        {
            // Titles, sides and condition order are compared position by position, so this order
            // must match GenerateDynamicLists exactly.
            var expected = new (string Title, MarketSide Side, TradeSignalConditions[] Conditions)[]
            {
                ("BREAK-OUTS", MarketSide.Bullish, new[] { TradeSignalConditions.BreakoutWeekly, TradeSignalConditions.BreakoutDaily }),
                ("UP TREND SUPPORT", MarketSide.Bullish, new[] { TradeSignalConditions.UptrendSupportPullbackDailyTop, TradeSignalConditions.UptrendSupportPullbackDailyBottom, TradeSignalConditions.UptrendSupportPullbackWeeklyTop, TradeSignalConditions.UptrendSupportInsideWeeklyPullbackDailyTop, TradeSignalConditions.UptrendSupportInsideWeeklyPullbackDailyBottom, TradeSignalConditions.UptrendSupportPullbackWeeklyBottom }),
                ("DOWN TREND REVERSALS", MarketSide.Bullish, new[] { TradeSignalConditions.DowntrendReversalWeeklyBelowDailyBreakout, TradeSignalConditions.DowntrendReversalWeeklyInsideDailyBreakout }),
                ("BREAK-DOWNS", MarketSide.Bearish, new[] { TradeSignalConditions.BreakdownWeekly, TradeSignalConditions.BreakdownDaily }),
                ("DOWN TREND RESISTANCE", MarketSide.Bearish, new[] { TradeSignalConditions.DowntrendResistancePullbackDailyTop, TradeSignalConditions.DowntrendResistancePullbackDailyBottom, TradeSignalConditions.DowntrendResistancePullbackWeeklyBottom, TradeSignalConditions.DowntrendResistanceInsideWeeklyPullbackDailyTop, TradeSignalConditions.DowntrendResistanceInsideWeeklyPullbackDailyBottom, TradeSignalConditions.DowntrendResistancePullbackWeeklyTop }),
                ("UP TREND REVERSALS", MarketSide.Bearish, new[] { TradeSignalConditions.UptrendReversalWeeklyAboveDailyBreakdown, TradeSignalConditions.UptrendReversalWeeklyInsideDailyBreakdown }),
            };

            var lists = DynamicList.GenerateDynamicLists();

            Assert.Equal(expected.Select(x => x.Title), lists.Select(x => x.TitleShort));
            Assert.Equal(expected.Select(x => x.Side), lists.Select(x => x.MarketSide));
            for (int i = 0; i < expected.Length; i++)
            {
                // Every generated list is expected to use custom sorting conditions.
                Assert.True(lists[i].Conditions.SortingConditions.IsCustom);
                Assert.Equal(expected[i].Conditions, lists[i].Conditions.SortingConditions.CustomConditions.Select(x => x.ConditionTitle));
            }
        }

        [Fact]
        public void CopyOfAList_KeepsItsFiltersOnceUnderANewId()
        {
            var list = List("Banks", "HDFC");
            // These changes move the list away from its defaults, so a copy that silently reset
            // them would fail.
            list.TimeframeFilters.Remove(Timeframes.Minutes60);
            list.OrderColumn = OrderableColumns.QualityScore;
            list.MinPrice = 50;
            list.HigherQScore = 20;

            // Copying twice checks that an instrument is not duplicated on each copy and that the
            // Id is not carried over.
            var copy = new FilterConditions(new FilterConditions(list));

            Assert.NotEqual(list.Id, copy.Id);
            Assert.Equal(list.CategoryFilters, copy.CategoryFilters);
            Assert.Equal(list.TimeframeFilters, copy.TimeframeFilters);
            Assert.Equal((OrderableColumns.QualityScore, 50.0, 20.0), (copy.OrderColumn, copy.MinPrice, copy.HigherQScore));
            Assert.Equal(new[] { "HDFC" }, copy.InstrumentFilters.Select(x => x.Symbol));
        }

        [Fact]
        public void SaveSettings_ThenLoadSettings_KeepsTitlesInstrumentsAndIds()
        {
            var saved = new List<FilterConditions> { List("Banks", "HDFC", "ICICI"), List("Autos", "TATA") };

            Common.SaveSettings(saved);
            var loaded = Common.LoadSettings();

            Assert.Equal(saved.Select(x => x.FilterTitle), loaded.Select(x => x.FilterTitle));
            // When every saved list has an Id, the Ids are kept as they are.
            Assert.Equal(saved.Select(x => x.Id), loaded.Select(x => x.Id));
            Assert.Equal(new[] { "HDFC", "ICICI" }, loaded[0].InstrumentFilters.Select(x => x.Symbol));
        }

        [Fact]
        public void LoadSettings_OneListWithoutId_GivesEveryListANewId()
        {
            var withId = List("Banks");
            var withoutId = List("Autos");
            // Guid.Empty stands for a list with no Id.
            withoutId.Id = Guid.Empty;

            Common.SaveSettings(new List<FilterConditions> { withId, withoutId });
            var loaded = Common.LoadSettings();

            // One list without an Id makes the loader give every list a fresh Id, including the
            // list that already had one.
            Assert.All(loaded, x => Assert.NotEqual(Guid.Empty, x.Id));
            Assert.NotEqual(withId.Id, loaded[0].Id);
            Assert.NotEqual(loaded[0].Id, loaded[1].Id);
        }

        [Fact]
        public void SaveQuickNav_ThenLoadNavigation_KeepsFlagsAndLists()
        {
            var dynamicList = DynamicList.GenerateDynamicLists()[3];
            // The nine flags alternate true and false, so any two flags swapped during save or
            // load would show up.
            var saved = new QuickNavSettings(true, false, true, false, true, false, true, false, true,
                new List<FilterConditions> { List("Banks", "HDFC") }, new List<DynamicList> { dynamicList });

            Common.SaveQuickNav(saved);
            var loaded = Common.LoadNavigation();

            Assert.Equal(new[] { true, false, true, false, true, false, true, false, true },
                new[] { loaded.ShowDash, loaded.ShowMatrix, loaded.ShowForex, loaded.ShowFutures, loaded.ShowIndices, loaded.ShowEtfs, loaded.ShowEditLists, loaded.ShowAddList, loaded.ShowQuickNav });
            Assert.Equal(saved.CustomLists[0].Id, Assert.Single(loaded.CustomLists).Id);
            var loadedDynamic = Assert.Single(loaded.DynamicLists);
            // Index 3 of the generated lists is BREAK-DOWNS.
            Assert.Equal("BREAK-DOWNS", loadedDynamic.TitleShort);
            Assert.Equal(dynamicList.Conditions.SortingConditions.CustomConditions.Select(x => x.ConditionTitle),
                loadedDynamic.Conditions.SortingConditions.CustomConditions.Select(x => x.ConditionTitle));
        }

        [Fact]
        public void MissingOrUnreadableFiles_GiveNoListsAndDefaultQuickNav()
        {
            // File.Delete does not throw when the file is absent, so this always starts from a
            // missing file.
            File.Delete(Constants.Paths.SettingsFilePath);
            File.Delete(Constants.Paths.QuickNavFilePath);
            Assert.Empty(Common.LoadSettings());
            var missing = Common.LoadNavigation();

            // Content that cannot be read as settings must fall back to the same defaults as a
            // missing file.
            File.WriteAllText(Constants.Paths.SettingsFilePath, "not xml");
            File.WriteAllText(Constants.Paths.QuickNavFilePath, "not xml");
            Assert.Empty(Common.LoadSettings());
            var unreadable = Common.LoadNavigation();

            foreach (var nav in new[] { missing, unreadable })
            {
                // The defaults show the dashboard, the matrix, add-list and quick nav, hide
                // edit-lists, and hold no lists.
                Assert.True(nav.ShowDash && nav.ShowMatrix && nav.ShowAddList && nav.ShowQuickNav);
                Assert.False(nav.ShowEditLists);
                Assert.Empty(nav.CustomLists);
                Assert.Empty(nav.DynamicLists);
            }
        }
    }
}
