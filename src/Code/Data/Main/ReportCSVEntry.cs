/*
 * Flattens one scanner DataEntry into a row of a CSV report: symbol, pattern, side, timeframe,
 * price levels and selected beta values.
 */
using System;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    public class ReportCSVEntry
    {
        public string Symbol { get; set; }
        public string Pattern { get; set; }
        public string Side { get; set; }
        public string Timeframe { get; set; }
        public double TVP { get; set; }
        public double TEP { get; set; }
        public double TIP { get; set; }
        public double TRAP { get; set; }
        public double QScore { get; set; }
        public double RPC { get; set; }
        public double Beta50 { get; set; }

        /// <summary>
        /// entry and entry.Betas must not be null. A beta value that is missing leaves its column
        /// at 0, so a report row cannot tell a missing value from a real zero.
        /// </summary>
        public ReportCSVEntry (DataEntry entry)
        {
            Symbol = entry.Symbol;
            // The pattern and side are written as the enum member names.
            Pattern = entry.TradeSignal.ToString();
            Side = entry.TradeSide.ToString();
            Timeframe = GetSignalTimeframe(entry);
            TVP = entry.Entry;
            TEP = entry.Target;
            TIP = entry.StopLoss;
            TRAP = entry.RiskRewardRatio;
            if (entry.Betas.QualityScore.HasValue)
                QScore = entry.Betas.QualityScore.Value;
            if (entry.Betas.RPCShort.HasValue)
                RPC = entry.Betas.RPCShort.Value;
            if (entry.Betas.Beta50.HasValue)
                Beta50 = entry.Betas.Beta50.Value;
        }

        /// <summary>
        /// DLong and DShort map to Daily, and WLong and WShort map to Weekly. Any other side gives
        /// "Unknown".
        /// </summary>
        private String GetSignalTimeframe (DataEntry entry)
        {
            switch (entry.TradeSide)
            {
                case TradeSides.DLong:
                case TradeSides.DShort:
                    return "Daily";
                case TradeSides.WLong:
                case TradeSides.WShort:
                    return "Weekly";
                default:
                    return "Unknown";
            }
        }
    }
}
