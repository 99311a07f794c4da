/*
 * Wraps one exchange breadth snapshot with display colors, and records once, when it is built,
 * whether the price is at or above the day's open.
 */
using System;
using System.Windows.Media;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    public class BreadthTabInfo
    {
        internal ExchangeCurrentBreadthData BreadthData { get; set; }

        internal Color BackgroundColor { get; set; }
        public Color ForegroundColor { get; internal set; }
        internal Boolean IsPriceUp { get; set; }

        public BreadthTabInfo (ExchangeCurrentBreadthData breadthData)
        {
            BreadthData = breadthData;
            // An equal price counts as up. breadthData must not be null, because its prices are
            // read right away.
            IsPriceUp = BreadthData.Price >= BreadthData.DayOpenPrice;
        }

    }
}
