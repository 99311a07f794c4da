/*
 * Tests how DataEntry derives a trade signal, its side, entry, stop and target levels, the
 * risk/reward ratio and the quality score from its periods and betas. It also covers the CSV
 * report, the saved-signals round trip, and whether the matrix column list matches the XAML grid.
 * WeeklyBreakout builds one fixed entry through the full constructor, and the tests vary only the
 * weekly bottom or the saved list.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using Xunit;

namespace Scanner.Tests
{
    public class MatrixTests
    {
        /// <summary>
        /// Weekly breakout: weekly box 95..100 broken on the first bar, daily close above the two
        /// previous highs. Levels: entry 100, stop 99, target 106 (ATR13 3).
        /// </summary>
        private static DataEntry WeeklyBreakout(double weeklyBottom = 95, List<DataEntry> saved = null)
        {
            // One bar outside the box, after a previous bar at the top, is what makes this weekly
            // bar a fresh breakout.
            var weekly = new PeriodInfo { BoxValue = BoxValues.Long, Bars = 1, PreviousBarPosition = BoxValues.Top, Top = 100, Bottom = weeklyBottom };
            var daily = new PeriodInfo
            {
                BoxValue = BoxValues.Long, Top = 98, Bottom = 90,
                Open = 100, High = 104, Low = 99, Close = 103, HighBack1 = 101, HighBack2 = 102
            };
            var betas = new List<Betas> { new Betas("ABC") { ATR13 = 3 } };

            // 104f is the price used for the ratio and the box-width check. 1.5 is the value that
            // appears in the report's RPC column and, times the 0.4 ratio, gives the 0.6 quality
            // score.
            return new DataEntry("ABC", "Abc Corp", "Stocks", weekly, daily, null, null, null, "0", "Nifty 50", 104f,
                "", "", "", 0, betas, 1.5, null, saved ?? new List<DataEntry>());
        }

        [Fact]
        public void WeeklyBreakoutGivesSignalSideLevelsRatioAndQualityScore()
        {
            var entry = WeeklyBreakout();

            Assert.Equal(TradeSignals.BreakOut, entry.TradeSignal);
            Assert.Equal(TradeSides.WLong, entry.TradeSide);
            Assert.Equal(100, entry.Entry);
            Assert.Equal(99, entry.StopLoss);
            Assert.Equal(106, entry.Target);
            // Ratio is measured from the price: |106 - 104| / |104 - 99|.
            Assert.Equal(0.4, entry.RiskRewardRatio);
            // Quality score is the ratio times the short RPC.
            Assert.Equal(0.6, entry.Betas.QualityScore);
        }

        [Fact]
        public void CsvReportWritesAHeaderAndOneRowPerSignal()
        {
            var culture = CultureInfo.CurrentCulture;
            // Invariant culture makes numbers print with a dot. The old culture is restored in
            // finally, because the setting is per-thread state.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var path = Path.Combine(TestSetup.Home, "report.csv");
            var entry = WeeklyBreakout();
            // A semicolon in the symbol would clash with the report's separator, and the expected
            // row shows it written as a dot.
            entry.Symbol = "A;B";
            try
            {
                Reports.ListToCSV(new[] { entry }.Select(x => new ReportCSVEntry(x)), path);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // Beta50 prints as -1 because this entry has no beta50.
            Assert.Equal(new[]
            {
                "Symbol;Pattern;Side;Timeframe;TVP;TEP;TIP;TRAP;QScore;RPC;Beta50",
                "A.B;BreakOut;WLong;Weekly;100;106;99;0.4;0.6;1.5;-1"
            }, File.ReadAllLines(path));
        }

        [Fact]
        public void BreakoutWithTooWideWeeklyBoxIsRejectedButKeepsItsSide()
        {
            // A box of 20 is wider than 15% of the price 104.
            var entry = WeeklyBreakout(weeklyBottom: 80);

            // A rejected signal clears the signal and the entry level to NONE and 0, but keeps the
            // side.
            Assert.Equal(TradeSignals.NONE, entry.TradeSignal);
            Assert.Equal(TradeSides.WLong, entry.TradeSide);
            Assert.Equal(0, entry.Entry);
        }

        [Fact]
        public void SavedSignalsRoundTripAndMarkNewEntriesSavedBySymbol()
        {
            // Loading from a missing file must give an empty list.
            File.Delete(Constants.Paths.SavedSignalsFilePath);
            Assert.Empty(Common.LoadSavedSignalsList());

            var entry = WeeklyBreakout();
            entry.IsSaved = true;
            Common.SaveSignals(new List<DataEntry> { entry });

            var loaded = Assert.Single(Common.LoadSavedSignalsList());
            Assert.Equal("ABC", loaded.Symbol);
            Assert.True(loaded.IsSaved);
            Assert.Equal(TradeSignals.BreakOut, loaded.TradeSignal);
            Assert.Equal(TradeSides.WLong, loaded.TradeSide);
            Assert.Equal(0.4, loaded.RiskRewardRatio);
            Assert.Equal(0.6, loaded.Betas.QualityScore);
            Assert.Equal(100, loaded.InfoWeekly.Top);

            // A fresh entry for a saved symbol starts checked in the matrix.
            Assert.True(WeeklyBreakout(saved: new List<DataEntry> { loaded }).IsSaved);
        }

        [Fact]
        public void MatrixColumnsListMatchesTheGridColumns()
        {
            // CallerFilePath fixes the path to the source tree, not the build output, so the XAML
            // file is read where it sits in src.
            var xaml = Path.Combine(TestFolder(), "..", "..", "src", "CustomControls", "MatrixGrid.xaml");
            XNamespace ns = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            var columns = XDocument.Load(xaml).Descendants(ns + "DataGrid.Columns").Single().Elements().Count();

            var tags = Common.GetMatrixColumnsList().Select(x => int.Parse(x.Tag)).ToList();

            // Tags must run 0 to columns - 1 in order, one per grid column.
            Assert.Equal(Enumerable.Range(0, columns).ToList(), tags);
        }

        private static string TestFolder([CallerFilePath] string testFile = "")
            => Path.GetDirectoryName(testFile);
    }
}
