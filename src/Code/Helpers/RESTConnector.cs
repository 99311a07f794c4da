using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.Code.Helpers
{
    /// <summary>
    /// Reads the data service's feeds (Constants.Paths.DataServiceUrl, one request per feed) and
    /// builds the program's objects from them. A feed answers a JSON array of records whose values
    /// are read as text; a refusal is a JSON object whose "error" is "token" when the session is no
    /// longer valid. A feed that fails or comes back empty leaves its list as it was.
    /// </summary>
    internal class RESTConnector
    {
        private static readonly ILog log = LogHelper.GetLogger();

        internal const string FeedBetas = "betas";
        internal const string FeedInstruments = "instruments";
        internal const string FeedBreadth = "breadth";
        internal const string FeedMetrics = "metrics";
        internal const string FeedMessages = "messages";
        internal const string FeedPrices = "prices";

        /// <summary>
        /// The matrix page starts on the 5-period beta.
        /// </summary>
        private const int DefaultActiveBeta = 5;

        private readonly ScannerWindow mainWindow;
        /// <summary>
        /// Only code that runs with a window touches it, so reading without one never loads the
        /// window's type.
        /// </summary>
        private readonly bool hasWindow;
        private readonly HttpClient client;

        internal List<DataEntry> DataList { get; private set; } = new List<DataEntry>();
        internal List<Betas> BetasList { get; private set; } = new List<Betas>();
        internal List<ExchangeCurrentBreadthData> BreadthData { get; private set; } = new List<ExchangeCurrentBreadthData>();
        /// <summary>
        /// Null until the service has sent breadth history.
        /// </summary>
        internal List<HistoricalBreadth> MetricsData { get; private set; }
        internal List<Message> Messages { get; private set; } = new List<Message>();

        /// <summary>
        /// A connector without a window keeps its own cookies, and a refused token is only logged.
        /// </summary>
        internal RESTConnector()
        {
            client = CreateClient(new CookieContainer());
        }

        /// <summary>
        /// With a window, requests share its session cookies and a refused token shows its
        /// logged-out message.
        /// </summary>
        public RESTConnector(ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            hasWindow = true;
            client = CreateClient(mainWindow.cookieContainer);
        }

        internal static HttpClient CreateClient(CookieContainer cookies)
        {
            return new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { Timeout = TimeSpan.FromSeconds(20) };
        }

        /// <summary>
        /// Reads every feed, betas before the instruments that take them. A refused token or a
        /// service that cannot be reached ends the round; the lists keep what they had.
        /// </summary>
        internal void ReadData()
        {
            bool stop;
            List<Betas> betas = Read(FeedBetas, string.Empty, ParseBetas, out stop);
            if (stop)
            {
                return;
            }
            BetasList = Fresher(betas, BetasList);

            List<Betas> currentBetas = BetasList;
            List<DataEntry> savedSignals = hasWindow ? SavedSignals() : new List<DataEntry>();
            List<DataEntry> entries = Read(FeedInstruments, string.Empty, text => ParseInstruments(text, currentBetas, savedSignals), out stop);
            if (stop)
            {
                return;
            }
            DataList = Fresher(entries, DataList);

            List<ExchangeCurrentBreadthData> breadth = Read(FeedBreadth, string.Empty, ParseBreadth, out stop);
            if (stop)
            {
                return;
            }
            BreadthData = Fresher(breadth, BreadthData);

            List<HistoricalBreadth> metrics = Read(FeedMetrics, string.Empty, ParseMetrics, out stop);
            if (stop)
            {
                return;
            }
            MetricsData = Fresher(metrics, MetricsData);

            List<Message> messages = Read(FeedMessages, string.Empty, ParseMessages, out stop);
            Messages = Fresher(messages, Messages);
        }

        /// <summary>
        /// Price bars of one symbol; timeframe is "Weekly", "Daily", "240" or "60" (or the service's
        /// own names). Never null: an unknown timeframe or a failed read gives an empty list.
        /// </summary>
        internal List<ChartPriceDataEntry> ReadPriceChartData(string symbol, string timeframe)
        {
            string serviceTimeframe = ToServiceTimeframe(timeframe);
            if (string.IsNullOrEmpty(symbol) || serviceTimeframe == null)
            {
                return new List<ChartPriceDataEntry>();
            }

            bool stop;
            string query = "&symbol=" + Uri.EscapeDataString(symbol) + "&timeframe=" + serviceTimeframe;
            return Read(FeedPrices, query, ParsePrices, out stop) ?? new List<ChartPriceDataEntry>();
        }

        private static List<T> Fresher<T>(List<T> fresh, List<T> current)
        {
            return fresh != null && fresh.Count > 0 ? fresh : current;
        }

        /// <summary>
        /// A copy, since the window's list may change on the UI thread while a read runs.
        /// </summary>
        private List<DataEntry> SavedSignals()
        {
            return new List<DataEntry>(mainWindow.SavedSignalsList);
        }

        /// <summary>
        /// Requests and parses one feed. Null when it failed; stop is set when the token was refused
        /// or the service could not be reached, so the other feeds are not tried.
        /// </summary>
        private List<T> Read<T>(string feed, string query, Func<string, List<T>> parse, out bool stop)
        {
            stop = false;
            try
            {
                string answer = Request(feed, query);
                if (IsLoggedOutAnswer(answer))
                {
                    stop = true;
                    log.Warn("The data service no longer accepts the session token (feed " + feed + ")");
                    if (hasWindow)
                    {
                        ShowLoggedOutMessage();
                    }
                    return null;
                }
                return parse(answer);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                stop = true;
                log.Error("The data service cannot be reached (feed " + feed + ")", e);
            }
            catch (Exception e)
            {
                log.Error("Reading the " + feed + " feed failed", e);
            }
            return null;
        }

        private string Request(string feed, string query)
        {
            string url = string.Format(Constants.Paths.DataServiceUrl, feed,
                Uri.EscapeDataString(Constants.Application.UserId ?? string.Empty),
                Uri.EscapeDataString(Constants.Application.Token ?? string.Empty)) + query;
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
            using (HttpResponseMessage response = client.Send(request))
            using (StreamReader reader = new StreamReader(response.Content.ReadAsStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Reads run on the timer thread, so the message goes through the window's Dispatcher, and
        /// only a window that has been shown gets it: a read refused before that is refused again a
        /// minute later.
        /// </summary>
        private void ShowLoggedOutMessage()
        {
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (mainWindow.IsLoaded)
                {
                    mainWindow.ShowLoggedOutMessage();
                }
            }));
        }

        #region Parsing

        /// <summary>
        /// True for the service's answer to a token it no longer accepts: {"error":"token"}.
        /// </summary>
        internal static bool IsLoggedOutAnswer(string text)
        {
            if (text == null || !text.TrimStart().StartsWith("{", StringComparison.Ordinal))
            {
                return false;
            }
            JObject answer = ParseJson(text) as JObject;
            return answer != null && Text(answer, "error") == "token";
        }

        /// <summary>
        /// "Weekly", "Daily", "240" and "60" as the service names them; null for anything else.
        /// </summary>
        internal static string ToServiceTimeframe(string timeframe)
        {
            switch (timeframe)
            {
                case null:
                    return null;
                case "240":
                    return Constants.Timeframes.Minutes240;
                case "60":
                    return Constants.Timeframes.Minutes60;
            }
            switch (Common.ConvertStringToTimeframe(timeframe))
            {
                case Timeframes.Weekly:
                    return Constants.Timeframes.Weekly;
                case Timeframes.Daily:
                    return Constants.Timeframes.Daily;
                case Timeframes.Minutes240:
                    return Constants.Timeframes.Minutes240;
                case Timeframes.Minutes60:
                    return Constants.Timeframes.Minutes60;
                default:
                    return null;
            }
        }

        /// <summary>
        /// One Betas per symbol; a repeated symbol is skipped, since DataEntry expects at most one.
        /// </summary>
        internal static List<Betas> ParseBetas(string text)
        {
            List<Betas> betas = new List<Betas>();
            foreach (JObject record in Records(text))
            {
                string symbol = Text(record, "symbol");
                if (string.IsNullOrEmpty(symbol) || betas.Any(x => x.Symbol == symbol))
                {
                    continue;
                }
                betas.Add(new Betas(symbol, Number(record, "beta2"), Number(record, "beta3"),
                    Number(record, "beta4"), Number(record, "beta5"), Number(record, "beta6"), Number(record, "beta7"),
                    Number(record, "beta8"), Number(record, "beta9"), Number(record, "beta10"),
                    Number(record, "beta50"), Number(record, "atr13"), DefaultActiveBeta));
            }
            return betas;
        }

        /// <summary>
        /// One DataEntry per symbol, with its four periods. Missing text becomes empty text and a
        /// missing contract month "0" (none).
        /// </summary>
        internal static List<DataEntry> ParseInstruments(string text, List<Betas> betas, List<DataEntry> savedSignals)
        {
            List<DataEntry> entries = new List<DataEntry>();
            foreach (JObject record in Records(text))
            {
                string symbol = Text(record, "symbol");
                if (string.IsNullOrEmpty(symbol) || entries.Any(x => x.Symbol == symbol))
                {
                    continue;
                }
                string type = Text(record, "type") ?? string.Empty;
                string contractMonth = Text(record, "contractMonth");
                float? price = Common.TryParseFloatNullable(Text(record, "price"));
                int decimals = DecimalPoints(symbol, type);

                entries.Add(new DataEntry(symbol, Text(record, "description") ?? string.Empty, type,
                    ParsePeriod(Member(record, "weekly"), price, decimals),
                    ParsePeriod(Member(record, "daily"), price, decimals),
                    ParsePeriod(Member(record, "minutes240"), price, decimals),
                    ParsePeriod(Member(record, "minutes60"), price, decimals),
                    Common.TryParseDateNullable(Text(record, "timestamp")),
                    string.IsNullOrEmpty(contractMonth) ? "0" : contractMonth,
                    Text(record, "categories") ?? string.Empty,
                    price,
                    Text(record, "paragraphLong") ?? string.Empty,
                    Text(record, "paragraphIntermediate") ?? string.Empty,
                    Text(record, "paragraphShort") ?? string.Empty,
                    Common.TryParseIntNullable(Text(record, "index")) ?? 0,
                    betas, Number(record, "rpcShort"), Number(record, "rpcLong"), savedSignals));
            }
            return entries;
        }

        private static PeriodInfo ParsePeriod(JObject period, float? price, int decimals)
        {
            return new PeriodInfo(Number(period, "top"), Number(period, "center"), Number(period, "bottom"),
                Common.TryParseIntNullable(Text(period, "bars")), Text(period, "position") ?? string.Empty, price,
                Number(period, "navMAvs"), Number(period, "navMA"),
                Common.TryParseIntNullable(Text(period, "previousTrend")),
                Common.TryParseIntNullable(Text(period, "previousBarPosition")) ?? 0,
                Number(period, "open"), Number(period, "high"), Number(period, "low"), Number(period, "close"),
                Number(period, "openBack1"), Number(period, "highBack1"), Number(period, "lowBack1"), Number(period, "closeBack1"),
                Number(period, "openBack2"), Number(period, "highBack2"), Number(period, "lowBack2"), Number(period, "closeBack2"),
                decimals);
        }

        /// <summary>
        /// The first match decides, as in the grids: five decimals for currencies, then four, three,
        /// otherwise two.
        /// </summary>
        private static int DecimalPoints(string symbol, string type)
        {
            if (type == "Currencies" || type == "CURNCY" || Constants.Application.SymbolExceptions5Decimals.Contains(symbol))
            {
                return 5;
            }
            if (Constants.Application.SymbolExceptions4Decimals.Contains(symbol))
            {
                return 4;
            }
            if (Constants.Application.SymbolExceptions3Decimals.Contains(symbol))
            {
                return 3;
            }
            return 2;
        }

        /// <summary>
        /// Current breadth per exchange or category, with its four periods and one tab type (none
        /// when the text names no TabType). Records without a title or index, or repeating one, are
        /// skipped, since both are looked up as unique.
        /// </summary>
        internal static List<ExchangeCurrentBreadthData> ParseBreadth(string text)
        {
            List<ExchangeCurrentBreadthData> breadth = new List<ExchangeCurrentBreadthData>();
            foreach (JObject record in Records(text))
            {
                string title = Text(record, "title");
                int? index = Common.TryParseIntNullable(Text(record, "index"));
                if (string.IsNullOrEmpty(title) || !index.HasValue ||
                    breadth.Any(x => x.Title == title || x.Index == index.Value))
                {
                    continue;
                }
                List<TabType> tabTypes = new List<TabType>();
                TabType tabType;
                if (Enum.TryParse(Text(record, "tabType"), true, out tabType) && Enum.IsDefined(typeof(TabType), tabType))
                {
                    tabTypes.Add(tabType);
                }
                breadth.Add(new ExchangeCurrentBreadthData(title, index.Value,
                    ParseBreadthPeriod(Member(record, "weekly")), ParseBreadthPeriod(Member(record, "daily")),
                    ParseBreadthPeriod(Member(record, "minutes240")), ParseBreadthPeriod(Member(record, "minutes60")),
                    Text(record, "paragraph") ?? string.Empty, tabTypes,
                    Number(record, "price") ?? 0, Number(record, "dayOpenPrice") ?? 0, Text(record, "symbol")));
            }
            return breadth;
        }

        private static ExchangeCurrentBreadthPeriodInfo ParseBreadthPeriod(JObject period)
        {
            return new ExchangeCurrentBreadthPeriodInfo(
                Common.TryParseIntNullable(Text(period, "above")) ?? 0, Number(period, "abovePercent") ?? 0,
                Common.TryParseIntNullable(Text(period, "inside")) ?? 0, Number(period, "insidePercent") ?? 0,
                Common.TryParseIntNullable(Text(period, "below")) ?? 0, Number(period, "belowPercent") ?? 0,
                Common.TryParseIntNullable(Text(period, "newBoxAbove")) ?? 0, Number(period, "newBoxAbovePercent") ?? 0,
                Common.TryParseIntNullable(Text(period, "newBoxBelow")) ?? 0, Number(period, "newBoxBelowPercent") ?? 0);
        }

        /// <summary>
        /// Breadth history per exchange index (one record each), four lists of dated entries.
        /// </summary>
        internal static List<HistoricalBreadth> ParseMetrics(string text)
        {
            List<HistoricalBreadth> metrics = new List<HistoricalBreadth>();
            foreach (JObject record in Records(text))
            {
                int? exchangeIndex = Common.TryParseIntNullable(Text(record, "exchangeIndex"));
                if (!exchangeIndex.HasValue || metrics.Any(x => x.ExchangeIndex == exchangeIndex.Value))
                {
                    continue;
                }
                metrics.Add(new HistoricalBreadth(ParseHistory(record["weekly"]), ParseHistory(record["daily"]),
                    ParseHistory(record["minutes240"]), ParseHistory(record["minutes60"]), exchangeIndex.Value));
            }
            return metrics;
        }

        /// <summary>
        /// Entries without a date are skipped; the rest are ordered by date and only the newest
        /// Constants.Application.HistoricalEntriesCount are kept.
        /// </summary>
        private static List<HistoricalBreadthEntry> ParseHistory(JToken list)
        {
            List<HistoricalBreadthEntry> history = new List<HistoricalBreadthEntry>();
            JArray entries = list as JArray;
            if (entries == null)
            {
                return history;
            }
            foreach (JObject entry in entries.OfType<JObject>())
            {
                DateTime? date = Common.TryParseDateNullable(Text(entry, "date"));
                if (date.HasValue)
                {
                    history.Add(new HistoricalBreadthEntry(Common.TryParseIntNullable(Text(entry, "id")) ?? history.Count,
                        date.Value, Number(entry, "above") ?? 0, Number(entry, "between") ?? 0,
                        Number(entry, "below") ?? 0, Number(entry, "price") ?? 0));
                }
            }
            int surplus = Math.Max(0, history.Count - Constants.Application.HistoricalEntriesCount);
            return history.OrderBy(x => x.Date).Skip(surplus).ToList();
        }

        /// <summary>
        /// Messages without a post time are skipped; a missing start time is the post time.
        /// </summary>
        internal static List<Message> ParseMessages(string text)
        {
            List<Message> messages = new List<Message>();
            foreach (JObject record in Records(text))
            {
                DateTime? postTime = Common.TryParseDateNullable(Text(record, "postTime"));
                if (!postTime.HasValue)
                {
                    continue;
                }
                messages.Add(new Message(postTime.Value, Text(record, "header") ?? string.Empty,
                    Text(record, "body") ?? string.Empty, Text(record, "category") ?? string.Empty,
                    Text(record, "subscription") ?? string.Empty,
                    Common.TryParseDateNullable(Text(record, "startTime")) ?? postTime.Value,
                    Common.TryParseDateNullable(Text(record, "endTime")),
                    Text(record, "url"), Text(record, "urlName"), Text(record, "wlVersion")));
            }
            return messages;
        }

        /// <summary>
        /// Price bars with their box levels, in the service's order; a bar missing its date or any
        /// value is skipped.
        /// </summary>
        internal static List<ChartPriceDataEntry> ParsePrices(string text)
        {
            List<ChartPriceDataEntry> bars = new List<ChartPriceDataEntry>();
            foreach (JObject record in Records(text))
            {
                DateTime? date = Common.TryParseDateNullable(Text(record, "date"));
                double?[] values = new[] { "open", "high", "low", "close", "boxTop", "boxPoc", "boxBot" }
                    .Select(name => Number(record, name)).ToArray();
                if (date.HasValue && values.All(x => x.HasValue))
                {
                    bars.Add(new ChartPriceDataEntry(date.Value, values[0].Value, values[1].Value, values[2].Value,
                        values[3].Value, values[4].Value, values[5].Value, values[6].Value));
                }
            }
            return bars;
        }

        /// <summary>
        /// Dates stay text here, so they are read by TryParseDateNullable like every other field.
        /// </summary>
        private static JToken ParseJson(string text)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
            {
                return JToken.ReadFrom(reader);
            }
        }

        /// <summary>
        /// The records of a feed; an answer that is not an array has none.
        /// </summary>
        private static IEnumerable<JObject> Records(string text)
        {
            JArray records = ParseJson(text) as JArray;
            return records == null ? Enumerable.Empty<JObject>() : records.OfType<JObject>();
        }

        private static JObject Member(JObject record, string name)
        {
            return record[name] as JObject ?? new JObject();
        }

        /// <summary>
        /// A value as text, whether the service sent it as a JSON string or number; null when
        /// missing.
        /// </summary>
        private static string Text(JObject record, string name)
        {
            JValue value = record[name] as JValue;
            if (value == null || value.Type == JTokenType.Null)
            {
                return null;
            }
            return (string)value;
        }

        /// <summary>
        /// A decimal number read through TryParseFloatNullable and widened by its shortest text, so
        /// that 2950.55 stays 2950.55 rather than the float's 2950.550048828125.
        /// </summary>
        private static double? Number(JObject record, string name)
        {
            float? value = Common.TryParseFloatNullable(Text(record, name));
            if (!value.HasValue || !float.IsFinite(value.Value))
            {
                return null;
            }
            return double.Parse(value.Value.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        #endregion Parsing
    }
}
