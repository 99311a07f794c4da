/*
 * Two small point types for charts: ChartPriceData pairs an index with a nullable price, and
 * ChartBulletData pairs an index with a PeriodInfo and a settable numeric Value.
 */
using DRANOVAN.Scanner.Elements.Code.Data.Main;

namespace DRANOVAN.Scanner.Elements.Code.Data.Charts
{
    public class ChartPriceData
    {
        public int Index { get; set; }
        public float? Price { get; set; }

        public ChartPriceData(int index, float? price)
        {
            Index = index;
            Price = price;
        }
    }

    public class ChartBulletData
    {
        public int Index { get; set; }
        public PeriodInfo PeriodInfo { get; set; }
        /// <summary>
        /// The constructor starts this at zero; it keeps that value until something sets it.
        /// </summary>
        public double Value { get; set; }

        public ChartBulletData(int index, PeriodInfo periodInfo)
        {
            Index = index;
            PeriodInfo = periodInfo;
            Value = 0;
        }
    }
}
