/*
 * Holds the scanner's process-wide settings as nested static classes: fixed consts, file paths
 * built from the user's Documents folder or the program's base directory, WPF colors parsed from
 * strings, and mutable static fields such as the token, user id and symbol lists that any code in
 * the assembly can read and reassign. Within each class, static field initializers run in textual
 * order, so a field that reads another field of the same class must stay below it. Paths sends its
 * service addresses through AtService, which reads an environment variable while those fields are
 * being initialized. A bad value in any initializer shows up as a TypeInitializationException the
 * first time that nested class is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;

namespace DRANOVAN.Scanner.Elements.Code.Helpers
{
    internal static class Constants
    {
        /// <summary>
        /// The const members are built into every place that reads them, while the static fields
        /// hold state shared by the whole process.
        /// </summary>
        internal static class Application
        {
            internal const string WhiteLabelId = "DRANOVANIndia";
            internal const string MinVersion = "0.9.0";
            internal const string APIVersion = "2.1";
            internal const int HistoricalEntriesCount = 200;
            /// <summary>
            /// Because this is a const, its value is compiled into each reader, so turning it on
            /// takes a rebuild rather than an assignment at run time.
            /// </summary>
            internal const bool EnableCustomExchanges = false;

            /// <summary>
            /// These strings start as null, not empty, and stay null until something assigns them,
            /// so readers must handle null.
            /// </summary>
            internal static string OnlineVersion;
            internal static string Token;
            internal static string UserId;
            internal static string CurrentActive;
            internal static string PageClose;


            internal static string GetVersion()
            {
                // ToString(4) gives all four parts of the running assembly's version: major 1,
                // minor 2, build 3 and revision 4 read as 1.2.3.4.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString(4);
            }

            /// <summary>
            /// These are plain mutable lists. The same list object is seen by every reader, so an
            /// Add or Remove anywhere changes it for the whole process.
            /// </summary>
            internal static List<String> SupportedSymbolTypes = new List<string>()
            {
                "Nifty 50",
                "Nifty 500"
            };
            /// <summary>
            /// Holds the same two names as SupportedSymbolTypes but in a separate list object, so
            /// editing one leaves the other unchanged.
            /// </summary>
            internal static List<String> SupportedExchangeTypes = new List<string>()
            {
                 "Nifty 50",
                "Nifty 500"
            };
            /// <summary>
            /// This list holds only TabType.Index, and SupportedHeatGrids below holds only
            /// TabType.ETF.
            /// </summary>
            internal static List<TabType> SupportedExchangeCategories = new List<TabType>()
            {
                TabType.Index
            };
            internal static List<TabType> SupportedHeatGrids = new List<TabType>
            {
                TabType.ETF,
            };
            internal static List<String> DefaultFilterCategories = new List<string>
            {
               "Nifty 50",
               "Nifty 500"
            };
            /// <summary>
            /// The three exception lists share no entry, so a symbol code falls into at most one of
            /// them.
            /// </summary>
            internal static List<string> SymbolExceptions5Decimals = new List<string>
            {
                "6A",
                "6B",
                "6C",
                "6E",
                "6J",
                "6S"
            };
            internal static List<string> SymbolExceptions4Decimals = new List<string>
            {
                "HG",
                "HO",
                "XRB",
            };
            internal static List<string> SymbolExceptions3Decimals = new List<string>
            {
                "SI",
                "VX",
                "NG",
                "LE",
                "GF",
                "HE",
            };
            /// <summary>
            /// These start empty and are filled at run time. IndicesOfUnsupportedHistoricals holds
            /// integer positions rather than names.
            /// </summary>
            internal static List<String> UnsupportedSymbolTypes = new List<string>();
            internal static List<Int32> IndicesOfUnsupportedHistoricals = new List<Int32>();
            /// <summary>
            /// UserTags starts with one entry rather than none, so its Count is 1 before any tag is
            /// added.
            /// </summary>
            internal static List<String> UserTags = new List<string>(){""};
            internal static bool IsCustomPage = false;
            internal static List<String> AllowedExchanges = new List<string>();

            /// <summary>
            /// Built from the white-label id with _Matrix appended. It is a static field rather
            /// than a const, so it can be reassigned.
            /// </summary>
            internal static string MatrixEnablingTag = Application.WhiteLabelId + "_Matrix";
            /// <summary>
            /// Off by default, with an empty header and body. Showing a notification takes
            /// ShowNotification set to true and both strings assigned.
            /// </summary>
            internal static class Notification
            {
                internal static bool ShowNotification = false; // default
                internal static string NotificationHeader = string.Empty;
                internal static string NotificationBody = string.Empty;
            }
        }

        /// <summary>
        /// The paths under Documents come from Environment.SpecialFolder.Personal, which on Windows
        /// is the current user's Documents folder, so each user has separate settings and logs.
        /// </summary>
        internal static class Paths
        {

            public static string SettingsDirC = System.IO.Path.Combine(@"C:\\", @"Scanner India\\Config");
            public static string SettingsDirD = System.IO.Path.Combine(@"D:\\", @"Scanner India\\Config");
            /// <summary>
            /// Path.Combine with a single argument returns it unchanged. This stays a relative path
            /// and resolves against the current directory when it is used, unlike the Images
            /// fields, which are anchored at the base directory.
            /// </summary>
            internal static string ReportTemplate = System.IO.Path.Combine("Elements\\Resources\\Files\\template_report.docx");

            /// <summary>
            /// This reads a field of the Logger class. The runtime initializes Logger before that
            /// read, so the order of the nested classes in the file does not matter here.
            /// </summary>
            internal static string LogFilePath = System.IO.Path.Combine(Logger.LogFileFolder, Logger.LogFileName);
            // Logger for the scanner corresponds to the given path 
            internal static string log4netPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + (@"\Scanner India\ErrorLogs\errorlog.log"));

            /// <summary>
            /// Each settings file sits in the folder that SettingsFileFolder names, under its own
            /// .stng file name.
            /// </summary>
            internal static string SettingsFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + (@"\Scanner India\Settings\Main.stng"));
            internal static string QuickNavFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + (@"\Scanner India\Settings\Nav.stng"));

            internal static string ColumnsMatrixFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + (@"\Scanner India\Settings\ColsMTX.stng"));
            internal static string ColumnsFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + (@"\Scanner India\Settings\Cols.stng"));
            internal static string SavedSignalsFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + (@"\Scanner India\Settings\SavedSignals.stng"));
            internal static string AppSettingsFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + (@"\Scanner India\Settings\AppSettings.stng"));

            internal static string SettingsFileFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + @"\Scanner India\Settings");
            internal static string OpenWindowsFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + (@"\Scanner India\Settings\StoredWindowsState.stng"));

            internal static string AboutDocUrl = "http://www.vendor.example/programs/HelpDoc.pdf";
            /// <summary>
            /// The {0}, {1} and {2} placeholders are meant for string.Format. AtService rewrites
            /// only the part before the path, so the placeholders survive the rewrite.
            /// </summary>
            internal static string AuthenticationUrl = AtService("http://api.vendor.example/v2.1/auth.php?username={0}&password={1}&source=tasindia&return=str");
            internal static string ForgotPasswordUrl = AtService("http://www.vendor.example/is.php?task=forgot-password&email={0}");
            internal static string DataServiceUrl = AtService("http://api.vendor.example/v2.1/esignal.php?t={0}&user_id={1}&token={2}&source=tasindia");
            /// <summary>
            /// This address and AboutDocUrl do not go through AtService, so the environment
            /// variable does not change them.
            /// </summary>
            internal static string InstallerUrl = "https://downloads.vendor.example/FenveTecIndia.exe";

            /// <summary>
            /// The environment variable SCANNER_SERVICE_URL (an http or https address such as
            /// http://127.0.0.1:5080) replaces the scheme and host of a service address and keeps its
            /// path and query. Unset or not such an address, the address stays as written.
            /// </summary>
            internal static string AtService(string url)
            {
                Uri service;
                // The variable is read on every call, but the fields above call this method only
                // during their initialization. A later change to the variable does not move them.
                string setting = Environment.GetEnvironmentVariable("SCANNER_SERVICE_URL");
                // TryCreate returns false for a null or unparsable value, and a parsed address
                // with any other scheme, such as ftp, is refused as well. In both cases the
                // address stays as written.
                if (!Uri.TryCreate(setting, UriKind.Absolute, out service) ||
                    (service.Scheme != Uri.UriSchemeHttp && service.Scheme != Uri.UriSchemeHttps))
                {
                    return url;
                }
                int path = url.IndexOf('/', url.IndexOf("://", StringComparison.Ordinal) + 3);
                // The kept part begins with a slash, so trimming the setting's trailing slashes
                // leaves exactly one slash at the join. If the setting has a path of its own, that
                // path stays in front of the service path.
                return setting.TrimEnd('/') + url.Substring(path);
            }
        }

        internal static class Logger
        {
            internal const string LogFileName = "Log";
            // Path to the folder containing history of logged errors
            internal static string LogFileFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DRANOVAN Market Profile" + @"\Profile Scanner Plus+\Logs");
        }

        /// <summary>
        /// FiltersLocation sits directly in the Documents folder rather than under the program's
        /// folder. DefaultFilter must stay below it because it reads FiltersLocation during
        /// initialization.
        /// </summary>
        internal static class SaveLoad
        {
            internal static string FiltersLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Filters");
            internal static string DefaultFilter = Path.Combine(FiltersLocation, "DefaultFilter.scan");
        }

        /// <summary>
        /// The three consts are relative paths, resolved against the current directory when used.
        /// The static fields are combined with the application base directory, so they point into
        /// the install folder whatever the current directory is.
        /// </summary>
        internal static class Images
        {
            internal const string ArrowLeft = @"Elements\Resources\Images\ArrowHead-Left.png";
            internal const string SplashLogo = @"Elements\Resources\Images\SplashLogo.jpg";
            internal const string ArrowRight = @"Elements\Resources\Images\ArrowHead-Right.png";

            internal static string Close = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Elements\Resources\Images\Close.png");
            internal static string OrderNo = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Elements\Resources\Images\OrderNo.png");
            internal static string OrderDown = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Elements\Resources\Images\OrderDown.png");
            internal static string OrderUp = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Elements\Resources\Images\OrderUp.png");
            internal static string Search = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Elements\Resources\Images\Search.png");
        }

        internal static class Colors
        {
            /// <summary>
            /// ColorConverter parses each color when the class is initialized. One bad string
            /// throws there and makes every color in the class unusable.
            /// </summary>
            internal static Color Red = (Color)ColorConverter.ConvertFromString("#ff0000"); // red
            internal static Color Green = (Color)ColorConverter.ConvertFromString("#1B9215"); // darker green
            internal static Color DarkGreen = (Color)ColorConverter.ConvertFromString("#168011"); // darkgreen
            internal static Color DarkRed = (Color)ColorConverter.ConvertFromString("#b90000");
            internal static Color LightGrey = (Color)ColorConverter.ConvertFromString("#CFCFCF");
            internal static Color DarkGrey = (Color)ColorConverter.ConvertFromString("#6b6b6b");
            internal static Color HeatmapNavigationBackground = (Color)ColorConverter.ConvertFromString("#323232");
            internal static Color ScannerNavigationBackground = (Color)ColorConverter.ConvertFromString("#323232");
            internal static Color Yellow = (Color)ColorConverter.ConvertFromString("#ffff00"); // yellow
            internal static Color MessageMarketMovers = (Color)ColorConverter.ConvertFromString("#779ecb"); // light blue
            internal static Color MessageTechUpdates = (Color)ColorConverter.ConvertFromString("#e21a22"); // red
            internal static Color MessageLearningOpportunities = (Color)ColorConverter.ConvertFromString("#d4af37"); // gold
            internal static Color MessageMisc = (Color)ColorConverter.ConvertFromString("#f88379"); // coral pink
            /// <summary>
            /// ConvertFromString accepts named colors such as Transparent as well as hex codes.
            /// </summary>
            internal static Color SortButtonInactiveBorder = (Color)ColorConverter.ConvertFromString("Transparent");
            internal static Color SortButtonActiveBorder = (Color)ColorConverter.ConvertFromString("#414141");
            internal static Color ButtonActiveBorder = (Color)ColorConverter.ConvertFromString("#589000");
            internal static Color VeryLightGrey = (Color)ColorConverter.ConvertFromString("#FEFEFE");
            internal static Color LightGreen = (Color)ColorConverter.ConvertFromString("#01C853");
            internal static Color LightRed = (Color)ColorConverter.ConvertFromString("#f34343");
            /// <summary>
            /// BullColor and LightGreen parse to the same color because their hex strings differ
            /// only in letter case.
            /// </summary>
            internal static Color BullColor = (Color)ColorConverter.ConvertFromString("#01c853");
            internal static Color BearColor = (Color)ColorConverter.ConvertFromString("#e47271"); // light red

            /// <summary>
            /// Kept both as a hex string and as a parsed Color. It must stay above
            /// ChartBackgroundGrey, which reads it during initialization and would otherwise see
            /// null.
            /// </summary>
            internal static String StringChartBackgroundGrey = "#eaeaf2";
            internal static Color ChartBackgroundGrey = (Color)ColorConverter.ConvertFromString(StringChartBackgroundGrey);
        }

        internal static class Columns
        {
            /// <summary>
            /// The four indices run in the same order as the four names in Timeframes, from weekly
            /// down to 60 minutes.
            /// </summary>
            internal const int IndexWeekly = 2;
            internal const int IndexDaily = 3;
            internal const int Index240 = 4;
            internal const int Index60 = 5;
        }

        internal static class Format
        {
            /// <summary>
            /// Quoting the colons makes them literal, while an unquoted ':' stands for the
            /// culture's time separator, as in FullMonthTimeFormat. For 14 hours, 5 minutes and 9
            /// seconds, the time part reads 14:05:09 in every culture.
            /// </summary>
            internal const String DefaultDateTimeFormat = "yyyy-MM-dd HH':'mm':'ss";
            /// <summary>
            /// Puts dashes where DefaultDateTimeFormat has colons, so the output contains no colon,
            /// a character Windows file names cannot hold.
            /// </summary>
            internal const String LogDateTimeFormat = "yyyy-MM-dd HH'-'mm'-'ss";
            /// <summary>
            /// MMM gives the culture's abbreviated month name, and HH gives a 24-hour hour from 00
            /// to 23.
            /// </summary>
            internal const String FullMonthTimeFormat = "MMM dd, yyyy HH:mm:ss";
            internal const String MessageTimeFormat = "MMM dd - HH:mm";
            internal const String TimeFormat = "MMM dd - HH:mm:ss";
        }

        internal static class SortByTitles
        {
            internal const String NoSort = "No Sort";
            internal const String Top = "Top";
            internal const String Bottom = "Bottom";
            internal const String Below = "Below the Box";
            internal const String Above = "Above the Box";
            internal const String New = "New Box";
            internal const String Neutral = "Neutral";
            internal const String Custom = "Custom sorting";
        }
        internal static class TAIndicators
        {
            internal const String LTForceTopSeries = "LT Force Top";
            internal const String LTForceBotSeries = "LT Force Bot";
            internal const String MASeries = "Moving Average";
            internal const String EMASeries = "Exponential Moving Average";
            internal const String NSeries = "N (Way of the Turtle)";
            internal const String ATRSeries = "Average True Range";
            internal const String DRANOVANBoxesTopSeriesName = "DRANOVAN Box Top";
            internal const String DRANOVANBoxesPoCSeriesName = "DRANOVAN Box Point of Control";
            internal const String DRANOVANBoxesBotSeriesName = "DRANOVAN Box Bottom";
        }

        internal static class Timeframes
        {
            internal const string Weekly = "weekly";
            internal const string Daily = "daily";
            internal const string Minutes240 = "minutes240";
            internal const string Minutes60 = "minutes60";
        }
    }
}
