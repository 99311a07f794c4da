/*
 * Row types for chart data. ChartPriceDataEntry holds one dated candle with open, high, low and
 * close, plus box top, point-of-control and bottom levels and optional volume. LineChartEntry
 * holds one dated value for a line series plus an index. Parameterless constructors allow creation
 * by property setters.
 */
using System;

namespace DRANOVAN.Scanner.Elements.Code.Data.Charts
{
    public class ChartPriceDataEntry
    {
        public DateTime Date { get; set; }

        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }

        /// <summary>
        /// The three box levels are stored with each candle so a box can be drawn alongside price.
        /// </summary>
        public double BoxTop { get; set; }
        public double BoxPoc { get; set; }
        public double BoxBot { get; set; }

        public double Volume { get; set; }

        public ChartPriceDataEntry()
        {
        }

        /// <summary>
        /// This overload leaves Volume at 0; use the nine-argument overload when volume is known.
        /// </summary>
        public ChartPriceDataEntry(DateTime date, double open, double high, double low, double close,
            double boxTop, double boxPoc, double boxBot)
        {
            Date = date;
            Open = open;
            High = high;
            Low = low;
            Close = close;

            BoxTop = boxTop;
            BoxPoc = boxPoc;
            BoxBot = boxBot;
        }

        public ChartPriceDataEntry(DateTime date, double open, double high, double low, double close,
            double boxTop, double boxPoc, double boxBot, double volume)
        {
            Date = date;
            Open = open;
            High = high;
            Low = low;
            Close = close;
            
            BoxTop = boxTop;
            BoxPoc = boxPoc;
            BoxBot = boxBot;
            
            Volume = volume;
        }
    }

    public class LineChartEntry
    {
        public DateTime Date { get; set; }

        public double Value { get; set; }

        /// <summary>
        /// Neither constructor sets Index, so it stays 0 unless assigned afterwards.
        /// </summary>
        public int Index { get; set; }

        public LineChartEntry()
        {
        }

        /// <summary>
        /// Delegates to PopulateBaseVals to set Date and Value.
        /// </summary>
        public LineChartEntry(DateTime date, double value)
        {
            PopulateBaseVals(date, value);
        }

        private void PopulateBaseVals(DateTime date, double value)
        {
            Date = date;
            Value = value;
        }
    }
}
