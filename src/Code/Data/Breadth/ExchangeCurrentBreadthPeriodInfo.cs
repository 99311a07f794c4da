/*
 * Holds the counts and percentages of instruments above, inside and below for one timeframe, plus
 * new-box counts, and derives one gauge value from them at construction. The nullable Top, POC,
 * Bot, Bars and Position are not set by the constructor and stay null until assigned.
 */
namespace DRANOVAN.Scanner.Elements.Code.Data.Breadth
{
    public class ExchangeCurrentBreadthPeriodInfo
    {
        public int Above { get; set; }
        public double AbovePercent { get; set; }
        public int Inside { get; set; }
        public double InsidePercent { get; set; }
        public int Below { get; set; }
        public double BelowPercent { get; set; }
        public int NewBoxAbove { get; set; }
        public double NewBoxAbovePercent { get; set; }
        public int NewBoxBelow { get; set; }
        public double NewBoxBelowPercent { get; set; }

        public double GaugeValue { get; set; }

        public double? Top { get; set; }
        public double? POC { get; set; }
        public double? Bot { get; set; }

        public int? Bars { get; set; }
        public string Position { get; set; }

        public ExchangeCurrentBreadthPeriodInfo(int above, double abovePercent, int inside, double insidePercent, 
                                                int below, double belowPercent, int newBoxAbove, double newBoxAbovePercent, 
                                                int newBoxBelow, double newBoxBelowPercent)
        {
            Above = above;
            AbovePercent = abovePercent;
            Inside = inside;
            InsidePercent = insidePercent;
            Below = below;
            BelowPercent = belowPercent;
            NewBoxAbove = newBoxAbove;
            NewBoxAbovePercent = newBoxAbovePercent;
            NewBoxBelow = newBoxBelow;
            NewBoxBelowPercent = newBoxBelowPercent;
            // Both branches give AbovePercent minus BelowPercent, since -(B - A) equals A - B. For
            // example, 30 above and 50 below gives -20 in either branch. The gauge is computed
            // only here, so later changes through the percent setters do not update it.
            if (Above >= Below)
            {
				GaugeValue = AbovePercent - BelowPercent;	
            }
            else
            {
				GaugeValue = - (BelowPercent - AbovePercent);
            }
        }
    }
}
