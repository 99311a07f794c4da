using System.Collections.Generic;
using System.Linq;
using M4.Common.Classes;

namespace DRANOVAN.Scanner.Elements.Code.Data.Charts
{
    /// <summary>
    /// The price bars of one symbol and timeframe with their box levels, as the price charts draw
    /// them; the grids also use it as the chart panel's data context.
    /// </summary>
    public class ChartPriceDataCollection
    {
        public List<ChartPriceDataEntry> Data { get; set; }

        public ChartPriceDataCollection()
        {
            Data = new List<ChartPriceDataEntry>();
        }

        /// <summary>
        /// The rows as the chart library's bars, in the order of Data; the box levels are drawn
        /// separately from Data.
        /// </summary>
        public List<Bar> GetM4DataList()
        {
            return Data.Select(x => new Bar
            {
                BarTime = x.Date,
                Open = x.Open,
                High = x.High,
                Low = x.Low,
                Close = x.Close
            }).ToList();
        }
    }
}
