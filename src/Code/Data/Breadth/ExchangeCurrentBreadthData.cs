/*
 * Holds one named breadth snapshot: four per-timeframe period summaries, a text paragraph, tab
 * membership and price fields. The internal constructor sets all of them once. It stores the name
 * as Title and then derives UserFriendlyTitle from it. The *Original properties are the only ones
 * that can be set after construction. The constructor leaves them unset, so they stay null until
 * other code assigns them.
 */
using System;
using System.Collections.Generic;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;

namespace DRANOVAN.Scanner.Elements.Code.Data.Breadth
{
    public class ExchangeCurrentBreadthData
    {
        public List<TabType> TabTypes { get; private set; }
        public string Title { get; private set;}
        public string UserFriendlyTitle { get; private set; }
        public int Index { get; private set; }
        internal ExchangeCurrentBreadthPeriodInfo Weekly { get; private set; }
		internal PeriodInfo WeeklyOriginal { get; set; }
        internal ExchangeCurrentBreadthPeriodInfo Daily { get; private set; }
	    internal PeriodInfo DailyOriginal { get; set; }
        internal ExchangeCurrentBreadthPeriodInfo Minutes240 { get; private set; }
        internal PeriodInfo Minutes240Original { get; set; }
        internal ExchangeCurrentBreadthPeriodInfo Minutes60 { get; private set; }
        internal PeriodInfo Minutes60Original { get; set; }

        internal string Paragraph { get; private set; }

        internal double Price { get; private set; }
        internal double DayOpenPrice { get; private set; }
        internal string Symbol { get; private set; }

        internal ExchangeCurrentBreadthData(string name, int index, ExchangeCurrentBreadthPeriodInfo weekly, ExchangeCurrentBreadthPeriodInfo daily,
                                   ExchangeCurrentBreadthPeriodInfo minutes240, ExchangeCurrentBreadthPeriodInfo minutes60, string paragraph,
                                   List<TabType> tabTypes, double price, double dayOpenPrice, string symbol)
        {
            Index = index;
            Daily = daily;
            Weekly = weekly;
            Minutes240 = minutes240;
            Minutes60 = minutes60;
            Paragraph = paragraph;
            TabTypes = tabTypes;
            Price = price;
            DayOpenPrice = dayOpenPrice;
            Symbol = symbol;
            // Title must be assigned before GetFullTitle runs, because the switch reads Title. If
            // these two lines were swapped, UserFriendlyTitle would always be null.
            Title = name;
            UserFriendlyTitle = GetFullTitle();
        }

        /// <summary>
        /// Maps each of the nine listed tickers to a ticker-plus-sector label, e.g. "XLK" gives
        /// "XLK - Technology". Any other title, including null, is returned unchanged. The match is
        /// exact and case-sensitive, so "xlk" falls through to the default.
        /// </summary>
        string GetFullTitle()
        {
            switch (Title)
            {
                case "XLB" : return "XLB - Materials";
                case "XLE" : return "XLE - Energy";
                case "XLF" : return "XLF - Financials";
                case "XLI" : return "XLI - Industrials";
                case "XLK" : return "XLK - Technology";
                case "XLP" : return "XLP - Staples";
                case "XLU" : return "XLU - Utilities";
                case "XLV" : return "XLV - Health Care";
                case "XLY" : return "XLY - Discretionary";
                default:
                    return Title;
            }
        }
    }
}
