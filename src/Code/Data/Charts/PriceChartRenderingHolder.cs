/*
 * Holds, for one symbol, two CardPriceChart controls and a CardChartLandscape control, each paired
 * with the Viewbox that holds it. It has properties only, so callers fill and read every slot.
 */
using System.Windows.Controls;
using DRANOVAN.Scanner.Elements.CustomControls;
using DRANOVAN.Scanner.Elements.CustomControls.SCXCharts;

namespace DRANOVAN.Scanner.Elements.Code.Data.Charts
{
    public class PriceChartRenderingHolder
    {
        public string Symbol { get; set; }
        /// <summary>
        /// The D and W suffixes pair each Viewbox with the chart property of the same suffix.
        /// </summary>
        public Viewbox ViewboxD { get; set; }
        public Viewbox ViewboxW { get; set; }
        public Viewbox ViewboxLandscape { get; set; }
        public CardPriceChart PriceChartD { get; set; }
        public CardPriceChart PriceChartW { get; set; }
        public CardChartLandscape LandscapeChart { get; set; }
    }
}
