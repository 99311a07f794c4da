using AmCharts.Windows.Stock;

namespace AmCharts
{
    /// <summary>
    /// Has no members here.
    /// </summary>
    class ValueAxis
    {
    }
}
