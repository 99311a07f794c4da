/*
 * Serializable records of open chart windows. The base class stores window size, position and
 * state, and three subclasses add what each kind of chart needs to reopen. The XmlInclude
 * attributes let XmlSerializer write and read these subclasses wherever an OpenChart is declared.
 */
using System.Xml.Serialization;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;

namespace DRANOVAN.Scanner.Elements.Code.Data.Charts
{
    [XmlInclude(typeof(OpenChartBreadth))]
    [XmlInclude(typeof(OpenChartLandscape))]
    [XmlInclude(typeof(OpenChartPrice))]
    public class OpenChart
    {
        /// <summary>
        /// Height, Width, Top and Left hold window geometry in the units of the WPF window
        /// properties they mirror.
        /// </summary>
        public double Height { get; set; }
        public double Width { get; set; }
        public double Top { get; set; }
        public double Left { get; set; }
        public System.Windows.WindowState WindowState { get; set; }
    }

    public class OpenChartBreadth : OpenChart
    {
        public string Title { get; set; }
        public int ExchangeIndex { get; set; }
        /// <summary>
        /// Kept as a plain string here, unlike OpenChartPrice, which stores a Timeframes enum.
        /// </summary>
        public string Timeframe { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild the object on load.
        /// </summary>
        public OpenChartBreadth()
        {
        }

        public OpenChartBreadth(string title, int exchangeIndex, string timeframe)
        {
            Title = title;
            ExchangeIndex = exchangeIndex;
            Timeframe = timeframe;
        }
    }

    public class OpenChartLandscape : OpenChart
    {
        public string Symbol { get; set; }

        /// <summary>
        /// Parameterless constructor for XmlSerializer; Symbol stays null until set.
        /// </summary>
        public OpenChartLandscape()
        {
        }

        public OpenChartLandscape(string symbol)
        {
            Symbol = symbol;
        }
    }

    public class OpenChartPrice : OpenChart
    {
        public string Symbol { get; set; }
        public Timeframes Timeframe { get; set; }

        /// <summary>
        /// Parameterless constructor for XmlSerializer; Timeframe stays at the enum's default value
        /// until set.
        /// </summary>
        public OpenChartPrice()
        {
        }

        public OpenChartPrice(string symbol, Timeframes timeframe)
        {
            Symbol = symbol;
            Timeframe = timeframe;
        }
    }
}
