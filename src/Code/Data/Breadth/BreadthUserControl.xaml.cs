/*
 * Loads the XAML layout, then binds three named gauges to separate GaugeValue objects holding 25,
 * 50 and 75.
 */
using System.Windows.Controls;
namespace DRANOVAN.Scanner.Elements.Code.Data.Breadth
{
    /// <summary>
    /// Interaction logic for BreadthUserControl.xaml
    /// </summary>
    public partial class BreadthUserControl : UserControl
    {
        public BreadthUserControl()
        {
            this.InitializeComponent();

            GaugeValue gv = new GaugeValue();

            gv.Value = 25;

            m_gauge.DataContext = gv;

            // A new object per gauge; reassigning one shared instance would leave all three gauges
            // at 75.
            gv = new GaugeValue();

            gv.Value = 50;

            m_gauge_Copy.DataContext = gv;

            gv = new GaugeValue();

            gv.Value = 75;

            m_gauge_Copy1.DataContext = gv;
        }
    }
}
