
/*
 * Declares an empty internal ValueAxis class in the AmCharts namespace, with no members.
 */
namespace AmCharts
{
    class ValueAxis
    {
    }
}
