// A stand-in for the vendor's web service, which cannot be had here. It answers the scanner's
// sign-in (/v2.1/auth.php), data feeds (/v2.1/esignal.php) and password page (/is.php) on the
// vendor's paths, so the program only needs SCANNER_SERVICE_URL pointed at it.
// Users, instruments with their profile levels, betas, breadth definitions and messages are plain
// JSON files in Data/. Price bars are generated from a seed per symbol and timeframe; the periods'
// prices, the current breadth and the breadth history are computed from those bars and levels.
// Tokens live in memory: a restart, or a new sign-in of the same user, ends the earlier session.

using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

const string ProgramVersion = "1.0.0.0";
const int BarCount = 200, BoxLength = 20, HistoryLength = 60;
string[] timeframes = { "weekly", "daily", "minutes240", "minutes60" };
// Bar times of a trading day in minutes after midnight; weekly bars fall on the last bar's weekday.
int[][] sessions = { new[] { 930 }, new[] { 930 }, new[] { 795, 555 }, new[] { 915, 855, 795, 735, 675, 615, 555 } };
double[] moves = { 0.03, 0.012, 0.006, 0.003 };
var tokens = new ConcurrentDictionary<string, string>();

var app = WebApplication.CreateBuilder(args).Build();

app.MapGet("/v2.1/auth.php", (string? username, string? password) =>
{
    JsonNode? user = Load("users.json").FirstOrDefault(u =>
        (string?)u?["username"] == username && (string?)u?["password"] == password);
    if (user == null || string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
    {
        return Results.Text("status=error\nmessage=Wrong user name or password.\n", "text/plain", Encoding.UTF8, 401);
    }

    string userId = (string)user["userId"]!;
    foreach (var earlier in tokens.Where(x => x.Value == userId))
    {
        tokens.TryRemove(earlier.Key, out _);
    }
    string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    tokens[token] = userId;

    var answer = new StringBuilder($"status=ok\nuser_id={userId}\ntoken={token}\nversion={ProgramVersion}\n")
        .Append($"tags={(string?)user["tags"]}\nexchanges={(string?)user["exchanges"]}\n");
    if (!string.IsNullOrEmpty((string?)user["noticeHeader"]) || !string.IsNullOrEmpty((string?)user["noticeBody"]))
    {
        answer.Append($"notice_header={(string?)user["noticeHeader"]}\nnotice_body={(string?)user["noticeBody"]}\n");
    }
    return Results.Text(answer.ToString(), "text/plain", Encoding.UTF8);
});

app.MapGet("/v2.1/esignal.php", (string? t, string? user_id, string? token, string? symbol, string? timeframe) =>
{
    if (token == null || !tokens.TryGetValue(token, out string? owner) || owner != user_id)
    {
        return Error("token", "The session is no longer valid; please sign in again.", 401);
    }
    switch (t)
    {
        case "betas":
            return Json(Load("betas.json"));
        case "instruments":
            return Json(Instruments());
        case "breadth":
            return Json(Breadth());
        case "metrics":
            return Json(Metrics());
        case "messages":
            return Json(Load("messages.json"));
        case "prices":
            int tf = Array.IndexOf(timeframes, timeframe);
            if (tf < 0)
            {
                return Error("timeframe", "The timeframe is one of " + string.Join(", ", timeframes) + ".", 400);
            }
            JsonNode? instrument = Find(Load("instruments.json"), symbol);
            var prices = new JsonArray();
            foreach (Bar bar in instrument == null ? new List<Bar>() : Bars(instrument, tf))
            {
                prices.Add(new JsonObject
                {
                    ["date"] = Stamp(bar.Date), ["open"] = bar.Open, ["high"] = bar.High, ["low"] = bar.Low,
                    ["close"] = bar.Close, ["boxTop"] = bar.BoxTop, ["boxPoc"] = bar.BoxPoc, ["boxBot"] = bar.BoxBot
                });
            }
            return Json(prices);
        default:
            return Error("feed", "Unknown feed: " + t, 400);
    }
});

app.MapGet("/is.php", (string? task, string? email) => task != "forgot-password" ? Results.NotFound() :
    Results.Content("<html><body><p>Password reset for " + WebUtility.HtmlEncode(email) +
        ": this service keeps its accounts in Data/users.json, where the password is changed.</p></body></html>",
        "text/html", Encoding.UTF8));

app.Run();

JsonArray Load(string name) =>
    JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name)))!.AsArray();

JsonNode? Find(JsonArray instruments, string? symbol) =>
    instruments.FirstOrDefault(x => (string?)x?["symbol"] == symbol);

// The instruments whose categories name the breadth entry's title, the entry's own symbol aside.
List<JsonNode> Members(JsonArray instruments, JsonNode entry) => instruments
    .Where(x => x != null && (string?)x["symbol"] != (string?)entry["symbol"] &&
        ((string?)x["categories"] ?? "").Split(';').Contains((string?)entry["title"]))
    .Select(x => x!).ToList();

IResult Json(JsonNode node, int status = 200) =>
    Results.Text(node.ToJsonString(), "application/json", Encoding.UTF8, status);

IResult Error(string code, string message, int status) =>
    Json(new JsonObject { ["error"] = code, ["message"] = message }, status);

string Stamp(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

// Each period gets the open, high, low and close of its last three bars (Back1 and Back2 before).
JsonArray Instruments()
{
    JsonArray instruments = Load("instruments.json");
    string[] suffixes = { "", "Back1", "Back2" };
    foreach (JsonNode? instrument in instruments)
    {
        for (int tf = 0; tf < timeframes.Length; tf++)
        {
            List<Bar> bars = Bars(instrument!, tf);
            JsonNode period = instrument![timeframes[tf]] ??= new JsonObject();
            for (int back = 0; back < suffixes.Length; back++)
            {
                Bar bar = bars[BarCount - 1 - back];
                period["open" + suffixes[back]] = bar.Open;
                period["high" + suffixes[back]] = bar.High;
                period["low" + suffixes[back]] = bar.Low;
                period["close" + suffixes[back]] = bar.Close;
            }
        }
    }
    return instruments;
}

// Counts the members by the position of each period; percentages are of all members.
JsonArray Breadth()
{
    JsonArray instruments = Load("instruments.json");
    JsonArray breadth = Load("breadth.json");
    foreach (JsonNode? entry in breadth)
    {
        List<JsonNode> members = Members(instruments, entry!);
        JsonNode? index = Find(instruments, (string?)entry!["symbol"]);
        if (index != null)
        {
            Bar day = Bars(index, 1)[BarCount - 1];
            entry["price"] = day.Close;
            entry["dayOpenPrice"] = day.Open;
        }
        for (int tf = 0; tf < timeframes.Length; tf++)
        {
            int above = 0, inside = 0, below = 0, newAbove = 0, newBelow = 0;
            foreach (JsonNode member in members)
            {
                JsonNode? period = member[timeframes[tf]];
                string position = ((string?)period?["position"] ?? "").ToLowerInvariant();
                double price = (double)member["price"]!;
                if (position.Contains("new box"))
                {
                    if (price > ((double?)period?["top"] ?? double.MaxValue)) newAbove++;
                    else if (price < ((double?)period?["bottom"] ?? double.MinValue)) newBelow++;
                    else inside++;
                }
                else if (position.Contains("long")) above++;
                else if (position.Contains("short")) below++;
                else inside++;
            }
            double Percent(int count) => members.Count == 0 ? 0 : Math.Round(100.0 * count / members.Count, 2);
            entry[timeframes[tf]] = new JsonObject
            {
                ["above"] = above, ["abovePercent"] = Percent(above), ["inside"] = inside, ["insidePercent"] = Percent(inside),
                ["below"] = below, ["belowPercent"] = Percent(below), ["newBoxAbove"] = newAbove,
                ["newBoxAbovePercent"] = Percent(newAbove), ["newBoxBelow"] = newBelow, ["newBoxBelowPercent"] = Percent(newBelow)
            };
        }
    }
    return breadth;
}

// Shares of members closing above, inside and below their box over the last bars, as fractions,
// with the breadth symbol's close as the price.
JsonArray Metrics()
{
    JsonArray instruments = Load("instruments.json");
    var metrics = new JsonArray();
    foreach (JsonNode? entry in Load("breadth.json"))
    {
        JsonNode? index = Find(instruments, (string?)entry!["symbol"]);
        if (index == null)
        {
            continue;
        }
        List<JsonNode> members = Members(instruments, entry);
        var record = new JsonObject { ["exchangeIndex"] = (int)entry["index"]! };
        for (int tf = 0; tf < timeframes.Length; tf++)
        {
            List<Bar> indexBars = Bars(index, tf);
            List<List<Bar>> memberBars = members.Select(x => Bars(x, tf)).ToList();
            double count = Math.Max(1, memberBars.Count);
            var history = new JsonArray();
            for (int i = BarCount - HistoryLength; i < BarCount; i++)
            {
                double above = memberBars.Count(x => x[i].Close > x[i].BoxTop) / count;
                double below = memberBars.Count(x => x[i].Close < x[i].BoxBot) / count;
                history.Add(new JsonObject
                {
                    ["id"] = i, ["date"] = Stamp(indexBars[i].Date), ["above"] = Math.Round(above, 4),
                    ["between"] = Math.Round(1 - above - below, 4), ["below"] = Math.Round(below, 4), ["price"] = indexBars[i].Close
                });
            }
            record[timeframes[tf]] = history;
        }
        metrics.Add(record);
    }
    return metrics;
}

// A random walk seeded by symbol and timeframe that ends at the instrument's price at its
// timestamp. The box of a bar is the middle 60% of the closes of the bars before it, its
// point of control their median.
List<Bar> Bars(JsonNode instrument, int tf)
{
    string symbol = (string)instrument["symbol"]!;
    int decimals = (string?)instrument["type"] == "Currencies" ? 4 : 2;
    DateTime last = DateTime.ParseExact((string)instrument["timestamp"]!, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    var random = new Random(symbol.Aggregate(tf + 1, (hash, c) => unchecked(hash * 31 + c)));
    DateTime[] times = BarTimes(last, tf).Take(BarCount).Reverse().ToArray();

    double[] closes = new double[BarCount];
    closes[BarCount - 1] = (double)instrument["price"]!;
    for (int i = BarCount - 1; i > 0; i--)
    {
        closes[i - 1] = closes[i] / (1 + moves[tf] * (random.NextDouble() * 2 - 0.9));
    }

    var bars = new List<Bar>();
    for (int i = 0; i < BarCount; i++)
    {
        double open = i == 0 ? closes[0] : closes[i - 1] * (1 + moves[tf] * 0.2 * (random.NextDouble() - 0.5));
        double high = Math.Max(open, closes[i]) * (1 + moves[tf] * 0.5 * random.NextDouble());
        double low = Math.Min(open, closes[i]) * (1 - moves[tf] * 0.5 * random.NextDouble());
        double[] box = closes.Skip(Math.Max(0, i - BoxLength)).Take(Math.Clamp(i, 1, BoxLength)).Order().ToArray();
        bars.Add(new Bar(times[i], Math.Round(open, decimals), Math.Round(high, decimals), Math.Round(low, decimals),
            Math.Round(closes[i], decimals), Math.Round(box[(box.Length - 1) * 4 / 5], decimals),
            Math.Round(box[(box.Length - 1) / 2], decimals), Math.Round(box[(box.Length - 1) / 5], decimals)));
    }
    return bars;
}

IEnumerable<DateTime> BarTimes(DateTime last, int tf)
{
    for (DateTime day = last.Date; ; day = day.AddDays(-1))
    {
        if (day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday || (tf == 0 && day.DayOfWeek != last.DayOfWeek))
        {
            continue;
        }
        foreach (int minutes in sessions[tf].Where(x => day.AddMinutes(x) <= last))
        {
            yield return day.AddMinutes(minutes);
        }
    }
}

record Bar(DateTime Date, double Open, double High, double Low, double Close, double BoxTop, double BoxPoc, double BoxBot);
