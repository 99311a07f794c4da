/*
 * Shared static helpers for a WPF scanner UI: panel storyboard animations, lenient parsing of text
 * into numbers, dates and timeframes, colour adjustment, visual-tree lookup, fixed column lists,
 * preset filter condition sets with the matching logic that evaluates them, and XML persistence of
 * user settings. Each Save method serialises its object to a string with XmlSerializer, makes sure
 * the settings folder exists, truncates its own file and writes the text. Each Load method reads
 * that same file back through DeserializeFromXml and falls back to a default when the file is
 * missing or cannot be parsed. The Save and Load methods of a pair share only a path in
 * Constants.Paths, so a type change that alters the XML shape makes the next Load log an error and
 * return its default. The Get...Conditions presets build custom SortingConditions whose titles
 * FilterSortingCondition reports, checking each period through SortPeriod.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;

namespace DRANOVAN.Scanner.Elements.Code.Helpers
{
    internal static class Common
    {
        /// <summary>
        /// log4net logger for this class; every catch block in the save and load methods writes the
        /// exception here and also to the Logger singleton as text, then carries on instead of
        /// rethrowing.
        /// </summary>
        private static readonly ILog log = LogHelper.GetLogger();
        
        /// <summary>
        /// Both panel methods only choose a resource key; what the animation actually changes on
        /// the grid is defined by the storyboard resource, not here.
        /// </summary>
        internal static void CollapsePanel(Grid panelControl)
        {
            AnimatePanel("collapseStoryBoard", panelControl);
        }

        internal static void ExpandPanel(Grid panelControl)
        {
            AnimatePanel("expandStoryBoard", panelControl);
        }

        /// <summary>
        /// The storyboard is an application resource, which WPF freezes, so a copy gets the target;
        /// it must exist under this key or the cast and the calls that follow fail.
        /// </summary>
        private static void AnimatePanel(string animationName, Grid panelControl)
        {
            var storyboard = ((Storyboard)Application.Current.Resources[animationName]).Clone();
            Storyboard.SetTarget(storyboard, panelControl);
            // Starting a storyboard on an element that already runs one uses WPF's default
            // SnapshotAndReplace handoff, so a collapse started mid-expand takes over from the
            // current values.
            panelControl.BeginStoryboard(storyboard);
        }
        
        /// <summary>
        /// Converts timeframe from DB str format to Enum
        /// </summary>
        internal static Timeframes ConvertStringToTimeframe(string timeframe)
        {
            // The text is lowercased with the current culture before matching, so "Daily" and
            // "daily" both give Timeframes.Daily; any other text, such as "minutes15", maps to
            // Timeframes.NULL, and a null argument throws NullReferenceException.
            switch (timeframe.ToLower())
            {
                case "weekly":
                    return Timeframes.Weekly;

                case "daily":
                    return Timeframes.Daily;

                case "minutes240":
                    return Timeframes.Minutes240;

                case "minutes60":
                    return Timeframes.Minutes60;

                default:
                    return Timeframes.NULL;
            }
        }

        /// <summary>
        /// Returns null both for a null input and for text that int.TryParse rejects, so callers
        /// cannot tell missing from malformed. Parsing uses the current culture: "12" gives 12,
        /// while "12.5" or "" give null.
        /// </summary>
        internal static int? TryParseIntNullable(string input)
        {
            if (input == null)
                return null;
            
            int res;
            if (int.TryParse(input, out res))
                return res;

            return null;
        }

        internal static float? TryParseFloatNullable(string input)
        {
            if (input == null)
                return null;

            float res;
            // The invariant culture with NumberStyles.Any makes '.' the decimal point on every
            // machine and reads ',' as a thousands separator, so "1,234.5" gives 1234.5 and "1,5"
            // gives 15 rather than 1.5.
            if (float.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out res))
                return res;

            return null;
        }
        
        internal static DateTime? TryParseDateNullable(string input)
        {
            if (input == null)
                return null;

            DateTime res;
            // DateTime.TryParse reads the text with the current culture, so the same string can
            // give a different date, or none, under other regional settings.
            if (DateTime.TryParse(input, out res))
                return res;

            return null;
        }

        /// <summary>
        /// Throws InvalidOperationException when the text is not valid XML for T. Every caller in
        /// this class makes the call inside a try block and turns that failure into its fallback
        /// value.
        /// </summary>
        internal static T DeserializeFromXml<T>(string xml)
        {
            T result;
            var ser = new XmlSerializer(typeof(T));
            using (var tr = new StringReader(xml))
            {
                result = (T)ser.Deserialize(tr);
            }
            return result;
        }
        
        /// <summary>
        /// A negative factor darkens by scaling each channel toward 0; a positive one lightens by
        /// moving each channel that fraction of the way to 255. Alpha is kept. With R = 200, a
        /// factor of -0.5 gives 200 × 0.5 = 100; with R = 100, a factor of 0.5 gives (255 − 100) ×
        /// 0.5 + 100 = 177.5, which the byte cast truncates to 177. Factors from -1 to 1 keep every
        /// channel within 0..255: -1 gives black and 1 gives white.
        /// </summary>
        public static Color ChangeColorBrightness(Color color, double correctionFactor)
        {
            double red = color.R;
            double green = color.G;
            double blue = color.B;

            if (correctionFactor < 0)
            {
                // Turns the negative factor into a multiplier, for example -0.25 into 0.75, which
                // keeps 75% of each channel.
                correctionFactor = 1 + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }

            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }
        
        /// <summary>
        /// The list is serialised before the file is touched, so a serialisation failure is logged
        /// while the previous file on disk stays intact.
        /// </summary>
        public static void SaveSettings(List<FilterConditions> customLists)
        {
            try
            {
                var writer = new StringWriter();
                var serializer = new XmlSerializer(typeof(List<FilterConditions>));
                serializer.Serialize(writer, customLists);
                if (!Directory.Exists(Constants.Paths.SettingsFileFolder))
                    Directory.CreateDirectory(Constants.Paths.SettingsFileFolder);
                // File.Create truncates any existing file and Close releases its handle. The
                // StreamWriter then opens the now empty file in append mode, so the net effect is
                // a full overwrite. If writing fails after this point the file stays empty, and
                // LoadSettings then logs a parse error and returns an empty list.
                File.Create(Constants.Paths.SettingsFilePath).Close();
                using (TextWriter textWriter = new StreamWriter(Constants.Paths.SettingsFilePath, true))
                {
                    // Passing the StringWriter to WriteLine writes its ToString(), which is the
                    // complete XML document, followed by a newline.
                    textWriter.WriteLine(writer);
                    textWriter.Close();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
        }
        
        /// <summary>
        /// Reads the file written by SaveSettings. An absent file yields an empty list, and a file
        /// that cannot be read or parsed goes to the catch block, which also returns a new empty
        /// list.
        /// </summary>
        public static List<FilterConditions> LoadSettings()
        {
            try
            {
                var res = new List<FilterConditions>();
                if (File.Exists(Constants.Paths.SettingsFilePath))
                {
                    using (TextReader textReader = new StreamReader(Constants.Paths.SettingsFilePath))
                    {
                        res = DeserializeFromXml<List<FilterConditions>>(textReader.ReadToEnd());
                        textReader.Close();
                    }
                }

                // If any loaded entry has an empty Guid, every entry gets a fresh one, not only
                // the empty ones. For example, with three entries of which one has an empty Id,
                // all three Ids change. The new Ids exist only in memory until the list is saved
                // again.
                if (res.Any(x => x.Id == default(Guid)))
                    foreach (var item in res)
                    {
                        item.Id = Guid.NewGuid();
                    }

                return res;
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
            return new List<FilterConditions>();
        }
        
        /// <summary>
        /// Uses the same serialise-then-overwrite sequence as SaveSettings, with the quick
        /// navigation file as target; LoadNavigation reads that file back.
        /// </summary>
        public static void SaveQuickNav(QuickNavSettings settings)
        {
            try
            {
                var writer = new StringWriter();
                var serializer = new XmlSerializer(typeof(QuickNavSettings));
                serializer.Serialize(writer, settings);
                if (!Directory.Exists(Constants.Paths.SettingsFileFolder))
                    Directory.CreateDirectory(Constants.Paths.SettingsFileFolder);
                File.Create(Constants.Paths.QuickNavFilePath).Close();
                using (TextWriter textWriter = new StreamWriter(Constants.Paths.QuickNavFilePath, true))
                {
                    textWriter.WriteLine(writer);
                    textWriter.Close();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
        }
        
        public static QuickNavSettings LoadNavigation()
        {
            // This default is returned when the file is absent or fails to load. The assignment
            // inside the using block happens only after a successful deserialise, so a bad file
            // leaves this object as the result.
            var res = new QuickNavSettings(true, true, true, true, true, true, false, true, true, new List<FilterConditions>(), new List<DynamicList>());
            try
            {
                if (File.Exists(Constants.Paths.QuickNavFilePath))
                {
                    using (TextReader textReader = new StreamReader(Constants.Paths.QuickNavFilePath))
                    {
                        res = DeserializeFromXml<QuickNavSettings>(textReader.ReadToEnd());
                        textReader.Close();
                    }
                }

                return res;
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
            return res;
        }
        
        /// <summary>
        /// Stores the int list as XML in the columns file, which LoadColumnsList reads back. Like
        /// every save here, it reports failure only through the logs.
        /// </summary>
        public static void SaveColumns(List<int> columns)
        {
            try
            {
                var writer = new StringWriter();
                var serializer = new XmlSerializer(typeof(List<int>));
                serializer.Serialize(writer, columns);
                if (!Directory.Exists(Constants.Paths.SettingsFileFolder))
                    Directory.CreateDirectory(Constants.Paths.SettingsFileFolder);
                File.Create(Constants.Paths.ColumnsFilePath).Close();
                using (TextWriter textWriter = new StreamWriter(Constants.Paths.ColumnsFilePath, true))
                {
                    textWriter.WriteLine(writer);
                    textWriter.Close();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
        }

        /// <summary>
        /// Writes the entries as a List&lt;DataEntry&gt;, so every member of DataEntry that
        /// XmlSerializer handles is stored; LoadSavedSignalsList reads the file back.
        /// </summary>
        public static void SaveSignals(List<DataEntry> signalsList)
        {
            try
            {
                var writer = new StringWriter();
                var serializer = new XmlSerializer(typeof(List<DataEntry>));
                serializer.Serialize(writer, signalsList);
                if (!Directory.Exists(Constants.Paths.SettingsFileFolder))
                    Directory.CreateDirectory(Constants.Paths.SettingsFileFolder);
                File.Create(Constants.Paths.SavedSignalsFilePath).Close();
                using (TextWriter textWriter = new StreamWriter(Constants.Paths.SavedSignalsFilePath, true))
                {
                    textWriter.WriteLine(writer);
                    textWriter.Close();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
        }

        /// <summary>
        /// Uses the same format as SaveColumns but a separate file, so the two int lists are stored
        /// and restored independently; LoadColumnsMatrixList reads this one.
        /// </summary>
        public static void SaveColumnsMatrix(List<int> columns)
        {
            try
            {
                var writer = new StringWriter();
                var serializer = new XmlSerializer(typeof(List<int>));
                serializer.Serialize(writer, columns);
                if (!Directory.Exists(Constants.Paths.SettingsFileFolder))
                    Directory.CreateDirectory(Constants.Paths.SettingsFileFolder);
                File.Create(Constants.Paths.ColumnsMatrixFilePath).Close();
                using (TextWriter textWriter = new StreamWriter(Constants.Paths.ColumnsMatrixFilePath, true))
                {
                    textWriter.WriteLine(writer);
                    textWriter.Close();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
        }

        public static List<int> LoadColumnsList()
        {
            // The result is an empty list both when the file is absent and when parsing fails;
            // apart from the log, callers get no sign that a load failed.
            var res = new List<int>();
            try
            {
                if (File.Exists(Constants.Paths.ColumnsFilePath))
                {
                    using (TextReader textReader = new StreamReader(Constants.Paths.ColumnsFilePath))
                    {
                        res = DeserializeFromXml<List<int>>(textReader.ReadToEnd());
                        textReader.Close();
                    }
                }

                return res;
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
            return res;
        }
        
        public static List<DataEntry> LoadSavedSignalsList()
        {
            // The fallback is an empty list of entries, returned for a missing file or one that no
            // longer matches the DataEntry shape.
            var res = new List<DataEntry>();
            try
            {
                if (File.Exists(Constants.Paths.SavedSignalsFilePath))
                {
                    using (TextReader textReader = new StreamReader(Constants.Paths.SavedSignalsFilePath))
                    {
                        res = DeserializeFromXml<List<DataEntry>>(textReader.ReadToEnd());
                        textReader.Close();
                    }
                }

                return res;
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
            return res;
        }

        public static List<int> LoadColumnsMatrixList()
        {
            // Reads the matrix columns file written by SaveColumnsMatrix and falls back to an
            // empty list in the same way as LoadColumnsList.
            var res = new List<int>();
            try
            {
                if (File.Exists(Constants.Paths.ColumnsMatrixFilePath))
                {
                    using (TextReader textReader = new StreamReader(Constants.Paths.ColumnsMatrixFilePath))
                    {
                        res = DeserializeFromXml<List<int>>(textReader.ReadToEnd());
                        textReader.Close();
                    }
                }

                return res;
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
            return res;
        }

        /// <summary>
        /// Uses the same serialise-then-overwrite sequence as the other saves; LoadAppSettings
        /// reads the file back and fills in empty lists.
        /// </summary>
        public static void SaveAppSettings(ApplicationSettings settings)
        {
            try
            {
                var writer = new StringWriter();
                var serializer = new XmlSerializer(typeof(ApplicationSettings));
                serializer.Serialize(writer, settings);
                if (!Directory.Exists(Constants.Paths.SettingsFileFolder))
                    Directory.CreateDirectory(Constants.Paths.SettingsFileFolder);
                File.Create(Constants.Paths.AppSettingsFilePath).Close();
                using (TextWriter textWriter = new StreamWriter(Constants.Paths.AppSettingsFilePath, true))
                {
                    textWriter.WriteLine(writer);
                    textWriter.Close();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
        }

        public static ApplicationSettings LoadAppSettings()
        {
            // ApplicationSettings(true) is returned when no file exists or reading it throws
            // before the assignment below. The backfill steps that follow apply only to a file
            // that loaded.
            var res = new ApplicationSettings(true);
            try
            {
                if (File.Exists(Constants.Paths.AppSettingsFilePath))
                {
                    using (TextReader textReader = new StreamReader(Constants.Paths.AppSettingsFilePath))
                    {
                        res = DeserializeFromXml<ApplicationSettings>(textReader.ReadToEnd());
                        // Empty filter lists in a loaded file are refilled with defaults, so a
                        // saved state with every category cleared comes back with the defaults.
                        // Because res has already been replaced at this point, an exception in
                        // these steps is logged and the loaded object is returned as it stands,
                        // not the default.
                        if (res.CategoryFilters.Count == 0)
                            res.CategoryFilters.AddRange(Constants.Application.DefaultFilterCategories);
                        
                        if (res.MatrixCategoryFilters.Count == 0)
                            res.MatrixCategoryFilters.AddRange(Constants.Application.DefaultFilterCategories);

                        // An empty timeframe list is refilled with all four timeframes, in order
                        // from longest to shortest.
                        if (res.TimeframeFilters.Count == 0)
                        {
                            res.TimeframeFilters.Add(Timeframes.Weekly);
                            res.TimeframeFilters.Add(Timeframes.Daily);
                            res.TimeframeFilters.Add(Timeframes.Minutes240);
                            res.TimeframeFilters.Add(Timeframes.Minutes60);
                        }

                        // Only -1 is corrected, to 0, so the first chart type is selected; any
                        // other stored index passes through unchanged.
                        if (res.SelectedChartTypeIndex == -1)
                            res.SelectedChartTypeIndex = 0;
                        textReader.Close();
                    }
                }

                return res;
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
            return res;
        }

        /// <summary>
        /// Uses the same serialise-then-overwrite sequence as the other saves; LoadStoredWindows
        /// reads this file back.
        /// </summary>
        internal static void SaveOpenWindows(List<OpenChart> windows)
        {
            try
            {
                var writer = new StringWriter();
                var serializer = new XmlSerializer(typeof(List<OpenChart>));
                serializer.Serialize(writer, windows);
                if (!Directory.Exists(Constants.Paths.SettingsFileFolder))
                    Directory.CreateDirectory(Constants.Paths.SettingsFileFolder);
                File.Create(Constants.Paths.OpenWindowsFile).Close();
                using (TextWriter textWriter = new StreamWriter(Constants.Paths.OpenWindowsFile, true))
                {
                    textWriter.WriteLine(writer);
                    textWriter.Close();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
        }

        /// <summary>
        /// Returns an empty list when the open-windows file is missing or cannot be parsed, so
        /// callers then restore no windows.
        /// </summary>
        public static List<OpenChart> LoadStoredWindows()
        {
            var res = new List<OpenChart>();
            try
            {
                if (File.Exists(Constants.Paths.OpenWindowsFile))
                {
                    using (TextReader textReader = new StreamReader(Constants.Paths.OpenWindowsFile))
                    {
                        res = DeserializeFromXml<List<OpenChart>>(textReader.ReadToEnd());
                        textReader.Close();
                    }
                }

                return res;
            }
            catch (Exception e)
            {
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
            return res;
        }

        /// <summary>
        /// Depth-first, pre-order search of the visual tree below parent for the first element
        /// whose Name equals name; parent itself is not checked. The first name match ends the
        /// search even when it is not a T: the as cast then yields null and no other branches are
        /// searched. Only the visual tree is walked, so an element present only in the logical
        /// tree, or inside a template that has not been applied yet, is not found.
        /// </summary>
        internal static T FindVisualChildByName<T>(this DependencyObject parent, string name)
            where T : class
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child.GetValue(FrameworkElement.NameProperty) as string == name)
                {
                    return child as T;
                }
                else
                {
                    var ret = FindVisualChildByName<T>(child, name);
                    if (ret != null)
                    {
                        return ret;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Each item pairs display text with a fixed string value that does not follow list order:
        /// "Contract" is third but carries "6". Every call builds new, unchecked items, so checking
        /// items in one list does not affect lists from other calls.
        /// </summary>
        internal static List<CheckComboBoxItem> GetScannerColumnsList()
        {
            return new List<CheckComboBoxItem>
            {
                new CheckComboBoxItem("Symbol", "0", false),
                new CheckComboBoxItem("Instrument", "1", false),
                new CheckComboBoxItem("Contract", "6", false),
                new CheckComboBoxItem("Weekly", "2", false),
                new CheckComboBoxItem("Daily", "3", false),
                new CheckComboBoxItem("Minutes 240", "4", false),
                new CheckComboBoxItem("Minutes 60", "5", false),
            };
        }

        /// <summary>
        /// Here the values run from "0" to "12" in display order, unlike the scanner list.
        /// </summary>
        internal static List<CheckComboBoxItem> GetMatrixColumnsList()
        {
            return new List<CheckComboBoxItem>
            {
                new CheckComboBoxItem("Monitor", "0", false),
                new CheckComboBoxItem("Symbol", "1", false),
                new CheckComboBoxItem("Instrument", "2", false),
                new CheckComboBoxItem("Signal Type", "3", false),
                new CheckComboBoxItem("Trade Side", "4", false),
                new CheckComboBoxItem("Beta 50", "5", false),
                new CheckComboBoxItem("TVP", "6", false),
                new CheckComboBoxItem("TIP", "7", false),
                new CheckComboBoxItem("TEP", "8", false),
                new CheckComboBoxItem("% Move", "9", false),
                new CheckComboBoxItem("TRAP", "10", false),
                new CheckComboBoxItem("RPC", "11", false),
                new CheckComboBoxItem("Quality Score", "12", false),
            };
        }

        /// <summary>
        /// Custom conditions are tried in list order, and the ConditionTitle of the first one whose
        /// four periods all pass SortPeriod is returned. When none matches, or when conditions is
        /// not custom, the result is TradeSignalConditions.NONE. Each &amp;&amp; chain stops at the
        /// first failing period, so later periods are not evaluated for that condition.
        /// </summary>
        internal static TradeSignalConditions FilterSortingCondition(DataEntry entry, SortingConditions conditions)
        {
            var result = false;
            var tradeSignalCondition = TradeSignalConditions.NONE;

            if (conditions.IsCustom)
            {
                result = false;

                foreach (var customCondition in conditions.CustomConditions)
                {
                    var tempResult = true;
                    tempResult = tempResult && SortPeriod(entry.InfoWeekly, customCondition.SortByWeekly);
                    tempResult = tempResult && SortPeriod(entry.InfoDaily, customCondition.SortByDaily);
                    tempResult = tempResult && SortPeriod(entry.Info240, customCondition.SortBy240);
                    tempResult = tempResult && SortPeriod(entry.Info60, customCondition.SortBy60);
                    if (tempResult)
                        return customCondition.ConditionTitle;
                    result |= tempResult;
                }
            }
            else
            {
                result = true;
                result = result && SortPeriod(entry.InfoWeekly, conditions.SortByWeekly);
                result = result && SortPeriod(entry.InfoDaily, conditions.SortByDaily);
                result = result && SortPeriod(entry.Info240, conditions.SortBy240);
                result = result && SortPeriod(entry.Info60, conditions.SortBy60);
            }

            return tradeSignalCondition;
        }


        /// <summary>
        /// Boolean form of the same test. A custom set passes when any of its conditions has all
        /// four periods passing, so an empty CustomConditions list rejects every entry. A plain set
        /// passes when all four of its top-level period filters pass. The loop keeps going after a
        /// match, so the result only tells whether something matched, not which condition.
        /// </summary>
        internal static bool FilterSortingOld(this DataEntry entry, SortingConditions conditions)
        {
            var result = false;
            if (conditions.IsCustom)
            {
                result = false;

                foreach (var customCondition in conditions.CustomConditions)
                {
                    var tempResult = true;
                    tempResult = tempResult && SortPeriod(entry.InfoWeekly, customCondition.SortByWeekly);
                    tempResult = tempResult && SortPeriod(entry.InfoDaily, customCondition.SortByDaily);
                    tempResult = tempResult && SortPeriod(entry.Info240, customCondition.SortBy240);
                    tempResult = tempResult && SortPeriod(entry.Info60, customCondition.SortBy60);
                    result |= tempResult;
                }
            }
            else
            {
                result = true;
                result = result && SortPeriod(entry.InfoWeekly, conditions.SortByWeekly);
                result = result && SortPeriod(entry.InfoDaily, conditions.SortByDaily);
                result = result && SortPeriod(entry.Info240, conditions.SortBy240);
                result = result && SortPeriod(entry.Info60, conditions.SortBy60);
            }

            return result;
        }

        /// <summary>
        /// A period passes only when every test in this chain holds. A null filter accepts every
        /// entry, which is how the presets leave periods unconstrained.
        /// </summary>
        private static bool SortPeriod(PeriodInfo entryInfo, SortByValue sortingConditions)
        {
            if (sortingConditions == null)
                return true;

            // The exact, case-sensitive title "No Sort" bypasses the box-value list. Otherwise the
            // entry's BoxValue must be in BoxValues, so an empty list rejects every entry.
            if (sortingConditions.Title == "No Sort" || sortingConditions.BoxValues.Contains(entryInfo.BoxValue))
            {
                // A null PreviousTrend accepts any trend; a set one must equal the entry's
                // PreviousTrend exactly.
                if (!sortingConditions.PreviousTrend.HasValue || sortingConditions.PreviousTrend == entryInfo.PreviousTrend)
                {
                    // When the filter lists positions, an entry with no previous bar position
                    // fails the check.
                    if (sortingConditions.PreviousBarPositions.Count == 0 ||
                        (entryInfo.PreviousBarPosition.HasValue && sortingConditions.PreviousBarPositions.Contains(entryInfo.PreviousBarPosition.Value)))
                    {
                        // With both bar bounds null, any bar count passes. Otherwise both bounds
                        // are checked as lifted nullable comparisons, which are false when either
                        // side is null, so a filter with only one bound set rejects every entry.
                        // Example: Bars = 3 passes the bounds 2..99999 but fails 0..2.
                        if (!sortingConditions.StartBarCount.HasValue && !sortingConditions.EndBarCount.HasValue)
                            return true;

                        if (entryInfo.Bars >= sortingConditions.StartBarCount && entryInfo.Bars <= sortingConditions.EndBarCount)
                            return true;

                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Each Get...Conditions method returns a new custom FilterConditions whose sorting
        /// conditions hold the conditions built here. Periods that an initializer does not set keep
        /// the SortingConditions default, and any that are null pass every entry in SortPeriod.
        /// </summary>
        internal static FilterConditions GetBreakoutsConditions()
        {
            // Weekly Breakout
            var conditionOne = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues> { BoxValues.Long },1,1, new List<BoxValues> { BoxValues.Neutral, BoxValues.Top, BoxValues.Bottom }),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues> { BoxValues.Long, BoxValues.Neutral, BoxValues.Short })
            };
            // ConditionTitle is the value that FilterSortingCondition returns when this condition
            // is the first to match.
            conditionOne.ConditionTitle = TradeSignalConditions.BreakoutWeekly;

            // Daily Breakout
            var conditionTwo = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues> { BoxValues.Long, BoxValues.Neutral, BoxValues.Short }),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues> { BoxValues.Long }, 1, 1, new List<BoxValues> { BoxValues.Bottom, BoxValues.Top, BoxValues.Neutral })
            };
            conditionTwo.ConditionTitle = TradeSignalConditions.BreakoutDaily;


            // This nested initializer creates no new objects. It calls Add on the CustomConditions
            // list of the SortingConditions that FilterConditions(true) already holds, so that
            // constructor must create both, or this line throws NullReferenceException. The list
            // order is the order FilterSortingCondition tries the conditions in.
            return new FilterConditions(true)
            {
                SortingConditions =
                {
                    CustomConditions = { conditionOne, conditionTwo }
                }
            };
        }

        /// <summary>
        /// Mirrors GetBreakoutsConditions with Short in place of Long for the breaking period,
        /// while the other period accepts Long, Neutral or Short.
        /// </summary>
        internal static FilterConditions GetBreakdownsConditions()
        {
            // Weekly Breakdown
            var conditionOne = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues> { BoxValues.Short }, 1, 1, new List<BoxValues>{BoxValues.Bottom, BoxValues.Top, BoxValues.Neutral}),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues> { BoxValues.Long, BoxValues.Neutral, BoxValues.Short })
            };
            conditionOne.ConditionTitle = TradeSignalConditions.BreakdownWeekly;

            // Daily Breakdown
            var conditionTwo = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues> { BoxValues.Long, BoxValues.Neutral, BoxValues.Short }),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues> { BoxValues.Short }, 1, 1, new List<BoxValues> { BoxValues.Bottom, BoxValues.Top, BoxValues.Neutral })
            };
            conditionTwo.ConditionTitle = TradeSignalConditions.BreakdownDaily;


            // Same in-place Add into the constructor-created lists as in GetBreakoutsConditions;
            // the weekly condition is tried first.
            return new FilterConditions(true)
            {
                SortingConditions =
                {
                    CustomConditions = { conditionOne, conditionTwo }
                }
            };
        }
        
        /// <summary>
        /// Six conditions built from weekly and daily filters; an entry that satisfies several of
        /// them is reported with the title of the earliest one in CustomConditions.
        /// </summary>
        internal static FilterConditions GetUptrendSupportConditions()
        {
            var conditionOne = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Long, BoxValues.LSTop}, 2,99999),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSTop,BoxValues.Long},  new List<BoxValues>{BoxValues.Long,BoxValues.LSTop})
            };
            conditionOne.ConditionTitle = TradeSignalConditions.UptrendSupportPullbackDailyTop;

            var conditionTwo = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Long, BoxValues.LSTop}, 2,99999),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Bottom, BoxValues.Neutral}, new List<BoxValues> {BoxValues.Neutral, BoxValues.Top})
            };
            conditionTwo.ConditionTitle = TradeSignalConditions.UptrendSupportPullbackDailyBottom;

            // Only the weekly filter is set, so the daily, 240 and 60 periods rest on the
            // SortingConditions defaults, and this condition is looser than the ones that also
            // constrain the daily period.
            var conditionThree = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSTop,BoxValues.Long} ,new List<BoxValues> {BoxValues.Long, BoxValues.LSTop}),
            };
            conditionThree.ConditionTitle = TradeSignalConditions.UptrendSupportPullbackWeeklyTop;

            // The named previousTrend argument ties the weekly filter to a specific previous
            // trend, so entries with another PreviousTrend fail it even when their box value is
            // listed.
            var conditionFour = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Neutral, BoxValues.Bottom, BoxValues.Top}, previousTrend: 1),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSTop,BoxValues.Long}, new List<BoxValues>{BoxValues.Long, BoxValues.LSTop})
            };
            conditionFour.ConditionTitle = TradeSignalConditions.UptrendSupportInsideWeeklyPullbackDailyTop;

            var conditionFive = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Neutral, BoxValues.Bottom, BoxValues.Top}, previousTrend: 1),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Bottom, BoxValues.Neutral}, 1, new List<BoxValues>{BoxValues.Neutral, BoxValues.Top})
            };
            conditionFive.ConditionTitle = TradeSignalConditions.UptrendSupportInsideWeeklyPullbackDailyBottom;

            var conditionSix = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Bottom, BoxValues.Neutral}, 1, new List<BoxValues>{BoxValues.Neutral, BoxValues.Top}),
            };
            conditionSix.ConditionTitle = TradeSignalConditions.UptrendSupportPullbackWeeklyBottom;

            return new FilterConditions(true)
            {
                SortingConditions =
                {
                    CustomConditions = { conditionOne, conditionTwo, conditionThree, conditionFour, conditionFive, conditionSix }
                }
            };
        }

        /// <summary>
        /// Both conditions share the same daily and 240 filters and differ in the weekly box list:
        /// Short for the first, Neutral for the second. Because an entry has a single weekly
        /// BoxValue, it can never match both.
        /// </summary>
        internal static FilterConditions GetDowntrendReversalsConditions()
        {
            var conditionOne = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Short}, 2,99999),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Long}, 0,2),
                SortBy240 = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSTop, BoxValues.Long, BoxValues.Neutral, BoxValues.NewInside, BoxValues.NewAbove, BoxValues.NewBelow, BoxValues.Top, BoxValues.Bottom}),
            };
            conditionOne.ConditionTitle = TradeSignalConditions.DowntrendReversalWeeklyBelowDailyBreakout;

            var conditionTwo = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Neutral}, 2,99999,-1),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Long}, 0,2),
                SortBy240 = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSTop, BoxValues.Long, BoxValues.Neutral, BoxValues.NewInside, BoxValues.NewAbove, BoxValues.NewBelow, BoxValues.Top, BoxValues.Bottom}),
            };
            conditionTwo.ConditionTitle = TradeSignalConditions.DowntrendReversalWeeklyInsideDailyBreakout;

            return new FilterConditions(true)
            {
                SortingConditions =
                {
                    CustomConditions = { conditionOne, conditionTwo }
                }
            };
        }

        /// <summary>
        /// Six conditions built from weekly and daily filters; the list order below, not the order
        /// of declaration, decides which title is reported when several of them match.
        /// </summary>
        internal static FilterConditions GetDowntrendResistanceConditions()
        {
            var conditionOne = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Short, BoxValues.LSBottom}, 2,99999),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSBottom, BoxValues.Short}, new List<BoxValues>{BoxValues.Short, BoxValues.LSBottom})
            };
            conditionOne.ConditionTitle = TradeSignalConditions.DowntrendResistancePullbackDailyBottom;

            var conditionTwo = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Short, BoxValues.LSBottom}, 2,99999),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Top, BoxValues.Neutral}, new List<BoxValues>{BoxValues.Neutral, BoxValues.Bottom})
            };
            conditionTwo.ConditionTitle = TradeSignalConditions.DowntrendResistancePullbackDailyTop;

            var conditionThree = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSBottom, BoxValues.Short}, new List<BoxValues>{BoxValues.Short,BoxValues.LSBottom}),
            };
            conditionThree.ConditionTitle = TradeSignalConditions.DowntrendResistancePullbackWeeklyBottom;

            var conditionFour = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Neutral, BoxValues.Bottom, BoxValues.Top}, previousTrend: -1),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSBottom, BoxValues.Short}, new List<BoxValues>{BoxValues.Short,BoxValues.LSBottom})
            };
            conditionFour.ConditionTitle = TradeSignalConditions.DowntrendResistanceInsideWeeklyPullbackDailyBottom;

            var conditionFive = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Neutral, BoxValues.Bottom, BoxValues.Top}, previousTrend: -1),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Top, BoxValues.Neutral}, -1, new List<BoxValues>{BoxValues.Neutral, BoxValues.Bottom})
            };
            conditionFive.ConditionTitle = TradeSignalConditions.DowntrendResistanceInsideWeeklyPullbackDailyTop;

            var conditionSix = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Top, BoxValues.Neutral}, -1, new List<BoxValues>{BoxValues.Neutral, BoxValues.Bottom}),

            };
            conditionSix.ConditionTitle = TradeSignalConditions.DowntrendResistancePullbackWeeklyTop;

           
            // The list order differs from the order of declaration (two before one, five before
            // four), and FilterSortingCondition tries the conditions in this list order.
            return new FilterConditions(true)
            {
                SortingConditions =
                {
                    CustomConditions = { conditionTwo, conditionOne, conditionThree,conditionFive,conditionFour, conditionSix}
                }
            };
        }

        /// <summary>
        /// Mirrors GetDowntrendReversalsConditions with Long and Short swapped in the weekly, daily
        /// and 240 lists, and with 1 instead of -1 as the last weekly argument of the second
        /// condition.
        /// </summary>
        internal static FilterConditions GetUptrendReversalsConditions()
        {
            var conditionOne = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Long}, 2,99999),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Short}, 0, 2),
                SortBy240 = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSBottom, BoxValues.Short, BoxValues.Neutral, BoxValues.NewInside, BoxValues.NewAbove, BoxValues.NewBelow, BoxValues.Top, BoxValues.Bottom}),
            };
            conditionOne.ConditionTitle = TradeSignalConditions.UptrendReversalWeeklyAboveDailyBreakdown;

            var conditionTwo = new SortingConditions
            {
                SortByWeekly = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Neutral}, 2,99999, 1),
                SortByDaily = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.Short}, 0, 2),
                SortBy240 = new SortByValue("Custom sorting", new List<BoxValues>{BoxValues.LSBottom, BoxValues.Short, BoxValues.Neutral, BoxValues.NewInside, BoxValues.NewAbove, BoxValues.NewBelow, BoxValues.Top, BoxValues.Bottom}),
            };
            conditionTwo.ConditionTitle = TradeSignalConditions.UptrendReversalWeeklyInsideDailyBreakdown;

            return new FilterConditions(true)
            {
                SortingConditions =
                {
                    CustomConditions = { conditionOne, conditionTwo}
                }
            };
        }
        
        /// <summary>
        /// Shows a modal folder picker from Windows Forms, rooted at the desktop and allowing new
        /// folders, and returns the selected folder path. An empty string means the dialog was
        /// cancelled or closed, so callers should check for it before building paths.
        /// </summary>
        internal static string OpenSaveFileDlg()
        {
            System.Windows.Forms.FolderBrowserDialog FBD = new System.Windows.Forms.FolderBrowserDialog();
            FBD.RootFolder = Environment.SpecialFolder.Desktop;

            FBD.ShowNewFolderButton = true;
            
            System.Windows.Forms.DialogResult result = FBD.ShowDialog();
            string folderPath = string.Empty;
            
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                folderPath = FBD.SelectedPath;
            }

            return folderPath;
        }

        /// <summary>
        /// ColorConverter accepts forms such as "#RRGGBB", "#AARRGGBB" and named colours like
        /// "Red". Any text it cannot convert, and null, ends in the catch block and gives opaque
        /// black, with nothing logged.
        /// </summary>
        internal static Color HexStringToColor(string hex)
        {
            try
            {
                return (Color)ColorConverter.ConvertFromString(hex);
            }
            catch (Exception)
            {
                return Colors.Black;
            }     
        }
    }
}
