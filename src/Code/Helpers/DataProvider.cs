/*
 * Holds the scanner's in-memory state: settings read through Common, and market data pulled
 * through a RESTConnector. The window-bound constructor loads the settings first and then
 * refreshes the data. UpdateData replaces a list only when the connector returns a non-empty one,
 * so an empty read keeps the earlier values. Assigning DataList starts a pass that copies each
 * symbol's price levels into the matching breadth entries and rebuilds the grouped category list.
 * That pass can also remove entries from MarketBreadth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.Code.Helpers
{
    public class DataProvider
    {
        /// <summary>
        /// Backing field. ChangeActiveBeta reads it directly, so it doesn't go through the setter.
        /// </summary>
        private List<DataEntry> dataList;

        public List<DataEntry> DataList
        {
            // Every assignment reruns PerformAdditionalManipulations, even when the same list is
            // assigned again. Assigning null throws there, because that method loops over
            // DataList.
            set
            {
                dataList = value;
                PerformAdditionalManipulations();
            }

            get { return dataList; }
        }
        internal List<ExchangeCurrentBreadthData> MarketBreadth { get; set; }
        internal List<HistoricalBreadth> ExchangeMetrics { get; set; }
        internal List<Betas> BetasList { get; set; }
        internal List<Message> Messages { get; set; }
        internal List<Category> InstrumentCategories { get; set; }
        internal List<FilterConditions> SettingsList { get; set; }
        internal QuickNavSettings QuickNavList { get; set; }
        internal List<DynamicList> DynamicLists { get; set; }
        internal List<int> ColumnsList { get; set; }
        internal List<DataEntry> SavedSignalsList { get; set; }
        internal List<int> ColumnsListMatrix { get; set; }
        internal ApplicationSettings ApplicationSettings { get; set; }

        private RESTConnector connector;

        /// <summary>
        /// Only creates the connector. No settings or data are loaded, so every list property stays
        /// null until LoadSettings or UpdateData is called.
        /// </summary>
        public DataProvider()
        {
            connector = new RESTConnector();
        }

        /// <summary>
        /// Order matters: settings load first (with the dynamic lists they are matched against), so
        /// SavedSignalsList can be handed to the window before data is fetched.
        /// </summary>
        public DataProvider(ScannerWindow mainWindow)
        {
            connector = new RESTConnector(mainWindow);

            LoadSettings();

            mainWindow.SavedSignalsList = SavedSignalsList;

            UpdateData();
        }

        internal void UpdateData()
        {
            // The connector's properties below are read after this call and hold whatever ReadData
            // produced.
            connector.ReadData();

            var tmpBetas = connector.BetasList;
            // For example, if a refresh returns zero betas, the previous BetasList is kept rather
            // than cleared.
            if (tmpBetas != null && tmpBetas.Count() > 0)
            {
                BetasList = tmpBetas;
            }
            var tmpBreadth = connector.BreadthData;
            if (tmpBreadth != null && tmpBreadth.Count() > 0)
            {
                MarketBreadth = tmpBreadth;
            }
            // Later steps iterate MarketBreadth, so it is kept non-null even when no breadth has
            // ever been received.
            if (MarketBreadth == null)
            {
                MarketBreadth = new List<ExchangeCurrentBreadthData>();
            }
            var tmpMetrics = connector.MetricsData;
            if (tmpMetrics != null && tmpMetrics.Count() > 0)
            {
                ExchangeMetrics = tmpMetrics;
            }

            // Entries are sorted by Symbol before they are assigned. An empty result leaves the
            // previous DataList and its categories as they were.
            var tmpList = connector.DataList.OrderBy(o => o.Symbol).ToList();
            if (tmpList.Count > 0)
            {
                // Assigning DataList runs PerformAdditionalManipulations, so MarketBreadth must
                // already hold this refresh's breadth before this line, or the levels are copied
                // onto stale entries and categories are typed from old data.
                DataList = tmpList;
            }

            var tmpMessages = connector.Messages;
            if (tmpMessages != null && tmpMessages.Count() > 0)
            {
                Messages = tmpMessages;
            }
        }

        internal void LoadSettings()
        {
            SettingsList = Common.LoadSettings();
            QuickNavList = Common.LoadNavigation();
            ColumnsList = Common.LoadColumnsList();
            SavedSignalsList = Common.LoadSavedSignalsList();
            ColumnsListMatrix = Common.LoadColumnsMatrixList();
            ApplicationSettings = Common.LoadAppSettings();

            // With no saved selection, the default is every column that GetScannerColumnsList
            // offers, with each item's Tag parsed as the column number. A non-numeric Tag makes
            // int.Parse throw FormatException.
            if (ColumnsList == null || ColumnsList.Count == 0)
            {
                ColumnsList = new List<int>();
                foreach(CheckComboBoxItem item in Common.GetScannerColumnsList())
                {
                    int column = int.Parse(item.Tag);
                    ColumnsList.Add(column);
                }
            }
            // Same fallback for the matrix columns, using GetMatrixColumnsList.
            if (ColumnsListMatrix == null || ColumnsListMatrix.Count == 0)
            {
                ColumnsListMatrix = new List<int>();
                foreach (CheckComboBoxItem item in Common.GetMatrixColumnsList())
                {
                    int column = int.Parse(item.Tag);
                    ColumnsListMatrix.Add(column);
                }
            }

            // The dynamic lists need no data, so they are generated here, before the saved quick-nav
            // selection is matched against them.
            DynamicLists = DynamicList.GenerateDynamicLists();

            List<DynamicList> tmpDynamicLists = new List<DynamicList>();
            // Only saved quick-nav lists whose TitleShort matches a list in DynamicLists are kept, as
            // the current list rather than the stored copy. The filtered result is written back to
            // disk.
            foreach (DynamicList list in QuickNavList.DynamicLists)
            {
                // SingleOrDefault throws InvalidOperationException if two generated lists share a
                // TitleShort.
                DynamicList tmpList = DynamicLists.SingleOrDefault(x => x.TitleShort == list.TitleShort);
                if (tmpList != null)
                {
                    tmpDynamicLists.Add(tmpList);
                }
            }
            QuickNavList.DynamicLists = tmpDynamicLists;

            // The saved file is rewritten on every load, even when nothing was filtered out.
            Common.SaveQuickNav(QuickNavList);
        }

        internal void PopulateMetricsData()
        {
            // Unlike UpdateData, this assigns without any check, so a null or empty connector
            // result replaces the current metrics.
            ExchangeMetrics = connector.MetricsData;
        }

        /// <summary>
        /// Runs in two phases. First it loops over the data, copying levels and collecting distinct
        /// category names. Then it builds the grouped categories, which calls GetExchangeType and
        /// can shrink MarketBreadth. That shrinking happens only after the breadth loop has
        /// finished, so the list is never changed while being enumerated.
        /// </summary>
        private void PerformAdditionalManipulations()
        {
            List<string> categoryNames = new List<string>();

            foreach(DataEntry entry in DataList)
            {
                if (MarketBreadth != null)
                {
                    // Each data entry is compared with every breadth item, so the cost is entries
                    // × breadth items. Every breadth item with the same Symbol is updated, not
                    // just the first one.
                    foreach(ExchangeCurrentBreadthData tmpEntry in MarketBreadth)
                    {
                        if (entry.Symbol == tmpEntry.Symbol)
                        {
                            // The existing level objects are changed in place. The Original fields
                            // hold the entry's own info objects, so they follow any later change
                            // to the entry.
                            tmpEntry.Weekly.Top = entry.InfoWeekly.Top;
                            tmpEntry.Weekly.POC = entry.InfoWeekly.Center;
                            tmpEntry.Weekly.Bot = entry.InfoWeekly.Bottom;
                            tmpEntry.WeeklyOriginal = entry.InfoWeekly;

                            tmpEntry.Daily.Top = entry.InfoDaily.Top;
                            tmpEntry.Daily.POC = entry.InfoDaily.Center;
                            tmpEntry.Daily.Bot = entry.InfoDaily.Bottom;
                            tmpEntry.DailyOriginal = entry.InfoDaily;

                            tmpEntry.Minutes240.Top = entry.Info240.Top;
                            tmpEntry.Minutes240.POC = entry.Info240.Center;
                            tmpEntry.Minutes240.Bot = entry.Info240.Bottom;
                            tmpEntry.Minutes240Original = entry.Info240;

                            tmpEntry.Minutes60.Top = entry.Info60.Top;
                            tmpEntry.Minutes60.POC = entry.Info60.Center;
                            tmpEntry.Minutes60.Bot = entry.Info60.Bottom;
                            tmpEntry.Minutes60Original = entry.Info60;
                        }
                    }
                }

                foreach (string instrumentType in entry.Categories)
                {
                    if (!(categoryNames.Contains(instrumentType)))
                    {
                        categoryNames.Add(instrumentType);
                    }
                }
            }
            
            // Sorted before grouping, so the members of each group come out in alphabetical order.
            categoryNames.Sort();

            List<Category> categories = new List<Category>();
            foreach (string instrumentType in categoryNames)
            {
                categories.Add(new Category(instrumentType, false, GetExchangeType(instrumentType)));
            }

            // GroupBy keeps the order in which each type first appears. For sorted names "AMEX",
            // "ETFX", "NYSE" typed Other, ETFs, Other, the groups are Other [AMEX, NYSE] and then
            // ETFs [ETFX].
            List<List<Category>> categoriesListList = categories
                .GroupBy(x => x.Type)
                .Select(grp => grp.ToList())
                .ToList();

            categories.Clear();

            foreach (List<Category> categoriesList in categoriesListList)
            {
                string name = categoriesList[0].Type;

                // Each group is led by a header Category whose name is the group type and whose
                // flag is true. The flat result reads header, members, header, members.
                categoriesList.Insert(0, new Category(name, true, name));

                categories.AddRange(categoriesList);
            }

            foreach (string type in Constants.Application.UnsupportedSymbolTypes)
            {
                // If no item has this name, remove is null and List.Remove returns false with no
                // change. If a header and a category share the name, SingleOrDefault throws.
                Category remove = categories.SingleOrDefault(x => x.Name == type);

                categories.Remove(remove);
            }

            InstrumentCategories = categories;
        }

        internal List<ChartPriceDataEntry> GetPriceChartData(string symbol, string timeframe)
        {
            // Passes straight through to the connector. No result is cached here.
            return connector.ReadPriceChartData(symbol, timeframe);
        }

        /// <summary>
        /// Maps a category title to a group name using the breadth entry of the same title.
        /// Anything without exactly one tab type, or with no matching entry, falls under "Other".
        /// </summary>
        private string GetExchangeType(string exchangeTitle)
        {
            if (MarketBreadth != null)
            {
                // Matches on Title, not Symbol. SingleOrDefault throws if two breadth entries
                // share a Title.
                ExchangeCurrentBreadthData tmpEntry = MarketBreadth.SingleOrDefault(x => x.Title == exchangeTitle);
                if (tmpEntry != null && tmpEntry.TabTypes.Count == 1)
                {
                    TabType type = tmpEntry.TabTypes[0];
                    switch (type)
                    {
                        case TabType.ETF:
                            {
                                return "ETFs";
                            }
                        case TabType.Index:
                            {
                                // Side effect: an index exchange that isn't allowed by the
                                // configured exchanges is dropped from MarketBreadth while
                                // categories are being built. It is still grouped under "Indices".
                                if (!Constants.Application.AllowedExchanges.Contains("MPS_Global") &&
                                    !Constants.Application.AllowedExchanges.Contains("MPS_Breadth") &&
                                    !Constants.Application.AllowedExchanges.Any(x => x.Contains(exchangeTitle)))
                                {
                                    // Only this index entry goes. The returned group is
                                    // unaffected, so the category still appears under "Indices".
                                    MarketBreadth.Remove(tmpEntry);
                                }
                                return "Indices";
                            }
                        default:
                            {
                                return "Other";
                            }
                    }
                }
                else
                {
                    return "Other";
                }
            }
            else
            {
                return "Other";
            }
        }

        /// <summary>
        /// Sets the same beta index on every loaded entry. If no data has been assigned yet,
        /// dataList is null and the loop throws NullReferenceException.
        /// </summary>
        public void ChangeActiveBeta(int beta)
        {
            foreach(DataEntry entry in dataList)
            {
                entry.Betas.SetActiveBeta(beta);
            }
        }
    }
}
