/*
 * Turns one period's raw profile reading into display values. A text position tag, the price, the
 * profile bounds and the OHLC of the last three bars come in. A box state, a flash tag and a
 * sentence of details come out. The long constructor stores and rounds the prices, then derives
 * FlashInfo, BoxValue, PreviousBarPosition and Details in that order, because each later step
 * reads fields set earlier. The private helpers only read instance fields and return a value, and
 * none of them changes state. The parameterless constructor leaves every field at its default, so
 * BoxValue holds the enum's zero value and the rest are null.
 */
using System;
using System.Linq;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    public class PeriodInfo
    {
        public BoxValues BoxValue { get; set; }
        /// <summary>
        /// Holds one of BottomFlash, TopFlash or NoFlash.
        /// </summary>
        public string FlashInfo { get; set; }

        /// <summary>
        /// Profile bounds. Only Top and Bottom are read here, to place the price when a new box
        /// appears.
        /// </summary>
        public Double? Top { get; set; }
        public Double? Center { get; set; }
        public Double? Bottom { get; set; }

        /// <summary>
        /// Number of bars in the current state. It is cleared to null for a neutral reading with
        /// zero bars.
        /// </summary>
        public int? Bars { get; set; }
        /// <summary>
        /// Stored lower-cased. Its substrings decide BoxValue and FlashInfo.
        /// </summary>
        public string Position { get; set; }
        public string Details { get; set; }

        /// <summary>
        /// A float that is compared with the double bounds. If either side is null, the comparison
        /// is false.
        /// </summary>
        public float? Price { get; set; }
        public int? PreviousTrend { get; set; }

        public BoxValues? PreviousBarPosition { get; set; }

        public Double? Open { get; set; }
        public Double? High { get; set; }
        public Double? Low { get; set; }
        public Double? Close { get; set; }

        /// <summary>
        /// The Back1 and Back2 groups hold the same four prices for earlier bars. The constructor
        /// rounds only the Back1 group.
        /// </summary>
        public Double? OpenBack1 { get; set; }
        public Double? HighBack1 { get; set; }
        public Double? LowBack1 { get; set; }
        public Double? CloseBack1 { get; set; }

        public Double? OpenBack2 { get; set; }
        public Double? HighBack2 { get; set; }
        public Double? LowBack2 { get; set; }
        public Double? CloseBack2 { get; set; }

        public Double? navMA { get; set; }
        public Double? navMAvs { get; set; }

        public PeriodInfo ()
        {
        }

        /// <summary>
        /// position must not be null, because it is lower-cased directly. decimalPoints goes to
        /// Math.Round, which accepts 0 to 15 and rounds midpoints to even, so 2.5 with 0 places
        /// gives 2.
        /// </summary>
        public PeriodInfo (Double? top, Double? center, Double? bottom, int? bars, string position, float? price, Double? navMAvs, Double? navMA, int? previousTrend, int? previousBarPosition, Double? open, Double? high, Double? low, Double? close, Double? openBack1, Double? highBack1, Double? lowBack1, Double? closeBack1, Double? openBack2, Double? highBack2, Double? lowBack2, Double? closeBack2, int decimalPoints)
        {
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
            this.OpenBack1 = openBack1;
            this.HighBack1 = highBack1;
            this.LowBack1 = lowBack1;
            this.CloseBack1 = closeBack1;
            this.OpenBack2 = openBack2;
            this.HighBack2 = highBack2;
            this.LowBack2 = lowBack2;
            this.CloseBack2 = closeBack2;
            this.navMA = navMA;
            this.navMAvs = navMAvs;
            // Only Open through CloseBack1 are rounded. The Back2 prices, the moving-average
            // values, the bounds and the price are kept as passed.
            if (Open.HasValue)
                Open = Math.Round(Open.Value, decimalPoints);
            if (High.HasValue)
                High = Math.Round(High.Value, decimalPoints);
            if (Low.HasValue)
                Low = Math.Round(Low.Value, decimalPoints);
            if (Close.HasValue)
                Close = Math.Round(Close.Value, decimalPoints);
            if (OpenBack1.HasValue)
                OpenBack1 = Math.Round(OpenBack1.Value, decimalPoints);
            if (HighBack1.HasValue)
                HighBack1 = Math.Round(HighBack1.Value, decimalPoints);
            if (LowBack1.HasValue)
                LowBack1 = Math.Round(LowBack1.Value, decimalPoints);
            if (CloseBack1.HasValue)
                CloseBack1 = Math.Round(CloseBack1.Value, decimalPoints);
            // Top, Bottom and Price must be set before GetBoxValue runs, because a new box is
            // placed by comparing them.
            Top = top;
            Center = center;
            Bottom = bottom;
            Position = position.ToLower();
            Bars = bars;
            Price = price;
            PreviousTrend = previousTrend;
            // Reads Bars before the neutral check below can clear it, so a flash still sees the
            // original count.
            FlashInfo = GetFlashInfo();
            // Value cannot throw here. GetBoxValue returns null only for a null position, and
            // Position has already been lower-cased.
            BoxValue = GetBoxValue(Position).Value;
            // Maps -1, 0 and 1 to Short, Neutral and Long. Any other value, or none, gives null.
            PreviousBarPosition = GetPrevBarPos(previousBarPosition);

            // With Bars null, the neutral sentence in GetDetails shows no number, since a null
            // concatenates as nothing.
            if (BoxValue == BoxValues.Neutral && Bars == 0)
                Bars = null;

            // Runs last so that it sees the final BoxValue, Bars and PreviousTrend.
            Details = GetDetails();
        }

        private BoxValues? GetPrevBarPos (int? val)
        {
            switch (val)
            {
                case -1:
                    return BoxValues.Short;
                case 0:
                    return BoxValues.Neutral;
                case 1:
                    return BoxValues.Long;
                default:
                    return null;
            }

        }

        /// <summary>
        /// Picks a sentence from BoxValue, Bars and PreviousTrend, trying the branches in order.
        /// LSTop and LSBottom give a breakout or breakdown text at exactly one bar and a longer
        /// text above one. With Bars zero or null they fall through to an empty string. Top and
        /// Bottom also give an empty string when PreviousTrend is neither 1 nor -1.
        /// </summary>
        private string GetDetails ()
        {
            if (BoxValue == BoxValues.Long)
                return "The price has been above the DRANOVAN Profile for " + Bars + " consecutive bars.";
            else if (BoxValue == BoxValues.Short)
                return "The price has been below the DRANOVAN Profile for " + Bars + " consecutive bars.";
            else if (BoxValue == BoxValues.NewInside)
            {
                if (PreviousTrend == 1)
                    return "Price is within the current DRANOVAN Profile balanced state with indications of a prevailing trend of long still in force, however a new DRANOVAN Profile is attempting to appear reflecting even more range bound action";
                if (PreviousTrend == -1)
                    return "Price is within the current DRANOVAN Profile balanced state with indications of a prevailing trend of short still in force, however a new DRANOVAN Profile is attempting to appear reflecting even more range bound action";
                return "New DRANOVAN Profile is attempting to appear";
            }
            else if (BoxValue == BoxValues.NewAbove)
                return "The price has been above the DRANOVAN Profile for " + Bars + " consecutive bars, however a new DRANOVAN Profile is attempting to appear.";
            else if (BoxValue == BoxValues.NewBelow)
                return "The price has been below the DRANOVAN Profile for " + Bars + " consecutive bars, however a new DRANOVAN Profile is attempting to appear.";
            else if (BoxValue == BoxValues.LSBottom && Bars == 1)
                return "The price is in the range of 10% below the DRANOVAN Profile of the profile height. This indicates a breakdown from the DRANOVAN Profile.";
            else if (BoxValue == BoxValues.LSTop && Bars == 1)
                return "The price is in the range of 10% above the DRANOVAN Profile of the profile height. This indicates a breakout from the DRANOVAN Profile.";
            else if (BoxValue == BoxValues.LSBottom && Bars > 1)
                return "The price has been below the DRANOVAN Profile for " + Bars + " consecutive bars, but currently is in the range of 10% below the DRANOVAN Profile of the profile height.";
            else if (BoxValue == BoxValues.LSTop && Bars > 1)
                return "The price has been above the DRANOVAN Profile for " + Bars + " consecutive bars, but currently is in the range of 10% above the DRANOVAN Profile of the profile height.";
            else if (BoxValue == BoxValues.Neutral)
            {
                if (PreviousTrend == 1)
                    return "The price is within the current DRANOVAN Profile and has been in an up trend for " + Bars + " bars";
                if (PreviousTrend == -1)
                    return "The price is within the current DRANOVAN Profile and has been in a down trend for " + Bars + " bars";

                return "The price is within the DRANOVAN Profile for " + Bars + " bars";
            }
            else if (BoxValue == BoxValues.Bottom)
            {
                if (PreviousTrend == 1)
                    return "Price is at the BOTTOM of the current DRANOVAN Profile indicating a price inflection area with prevailing trend of long still in force";
                if (PreviousTrend == -1)
                    return "Price is at the BOTTOM of the current DRANOVAN Profile indicating a price inflection area with prevailing trend of short still in force";
            }
            else if (BoxValue == BoxValues.Top)
            {
                if (PreviousTrend == 1)
                    return "Price is at the TOP of the current DRANOVAN Profile indicating a price inflection area with prevailing trend of long still in force";
                if (PreviousTrend == -1)
                    return "Price is at the TOP of the current DRANOVAN Profile indicating a price inflection area with prevailing trend of short still in force";
            }

            return String.Empty;
        }

        private string GetFlashInfo ()
        {
            // Both tests need Bars to be exactly 1, and the .bot test wins if Position holds both
            // tags. For example, "x.top" with Bars 1 gives TopFlash, and with Bars 2 it gives
            // NoFlash.
            if (Position.ToLower().Contains(".bot") && Bars == 1)
                return "BottomFlash";
            if (Position.ToLower().Contains(".top") && Bars == 1)
                return "TopFlash";

            return "NoFlash";
        }

        /// <summary>
        /// The tests run in order and the first match wins, so ".top" and ".bot" win over "long",
        /// "short" and a bare "bot" or "top". For example, "long.top" gives LSTop, "bottom" gives
        /// Bottom, and a string with none of the tags gives Neutral.
        /// </summary>
        private BoxValues? GetBoxValue (string position)
        {
            if (position == null)
                return null;
            var lowerCaseValue = position.ToLower();

            if (lowerCaseValue.Contains("new box"))
            {
                // For a new box, a price of 105 against a Top of 100 gives NewAbove, and 95
                // against a Bottom of 100 gives NewBelow. A price between the bounds, or any null
                // in the comparisons, gives NewInside.
                if (Price > Top)
                    return BoxValues.NewAbove;
                if (Price < Bottom)
                    return BoxValues.NewBelow;
                return BoxValues.NewInside;
            }
            if (lowerCaseValue.Contains(".top"))
                return BoxValues.LSTop;
            if (lowerCaseValue.Contains(".bot"))
                return BoxValues.LSBottom;
            if (lowerCaseValue.Contains("long"))
                return BoxValues.Long;
            if (lowerCaseValue.Contains("short"))
                return BoxValues.Short;
            if (lowerCaseValue.Contains("bot"))
                return BoxValues.Bottom;
            if (lowerCaseValue.Contains("top"))
                return BoxValues.Top;

            return BoxValues.Neutral;
        }
    }
}
