/*
 * Tests the columns file and the application settings file. A later save replaces an earlier one,
 * a missing file gives an empty list or the defaults, unreadable content gives the defaults, and
 * loading fills in empty filters. Each test deletes or overwrites the shared file in
 * Constants.Paths before reading it.
 */
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using Xunit;

namespace Scanner.Tests
{
    public class SettingsFilesTests
    {
        [Fact]
        public void ColumnsRoundTripAndMissingFileGivesEmptyList()
        {
            File.Delete(Constants.Paths.ColumnsMatrixFilePath);
            // A missing matrix-columns file gives an empty list.
            Assert.Empty(Common.LoadColumnsMatrixList());

            Common.SaveColumns(new List<int> { 0, 3, 5 });
            // The second save replaces the first, so only 1 and 2 are read back.
            Common.SaveColumns(new List<int> { 1, 2 });

            Assert.Equal(new List<int> { 1, 2 }, Common.LoadColumnsList());
        }

        [Fact]
        public void AppSettingsFallBackToDefaultsWhenMissingOrUnreadable()
        {
            File.Delete(Constants.Paths.AppSettingsFilePath);
            // With no file, the default chart type index is 1.
            Assert.Equal(1, Common.LoadAppSettings().SelectedChartTypeIndex);

            File.WriteAllText(Constants.Paths.AppSettingsFilePath, "not xml");
            var unreadable = Common.LoadAppSettings();

            Assert.Equal(1, unreadable.SelectedChartTypeIndex);
            // The default settings carry all four timeframes.
            Assert.Equal(4, unreadable.TimeframeFilters.Count);
        }

        [Fact]
        public void StoredAppSettingsWithEmptyFiltersAreFilled()
        {
            // An index of -1 and empty timeframe and category filters are stored so that loading
            // has to fill them in. The matrix filters are not empty and should be kept.
            Common.SaveAppSettings(new ApplicationSettings
            {
                SelectedChartTypeIndex = -1,
                TimeframeFilters = new List<Timeframes>(),
                CategoryFilters = new List<string>(),
                MatrixCategoryFilters = new List<string> { "Nifty 50" }
            });

            var loaded = Common.LoadAppSettings();

            // -1 loads back as 0, empty category filters become the defaults, and empty timeframes
            // become all four.
            Assert.Equal(0, loaded.SelectedChartTypeIndex);
            Assert.Equal(Constants.Application.DefaultFilterCategories, loaded.CategoryFilters);
            Assert.Equal(new List<string> { "Nifty 50" }, loaded.MatrixCategoryFilters);
            Assert.Equal(4, loaded.TimeframeFilters.Count);
        }
    }
}
