/*
 * Groups the historical breadth series for one exchange index, one list each for weekly, daily,
 * 240-minute and 60-minute data. The constructor stores the given list references, so the caller
 * and this object share the same lists.
 */
using System.Collections.Generic;

namespace DRANOVAN.Scanner.Elements.Code.Data.Breadth
{
    public class HistoricalBreadth
    {
        public List<HistoricalBreadthEntry> MetricsWeeklyList { get; set; }
        public List<HistoricalBreadthEntry> MetricsDailyList { get; set; }
        public List<HistoricalBreadthEntry> Metrics240List { get; set; }
        public List<HistoricalBreadthEntry> Metrics60List { get; set; }
        public int ExchangeIndex { get; set; }

        public HistoricalBreadth(List<HistoricalBreadthEntry> metricsWeeklyList, List<HistoricalBreadthEntry> metricsDailyList,  
                                    List<HistoricalBreadthEntry> metrics240List, 
                                    List<HistoricalBreadthEntry> metrics60List, int exchangeIndex)
        {
            MetricsWeeklyList = metricsWeeklyList;
            MetricsDailyList = metricsDailyList;
            Metrics240List = metrics240List;
            Metrics60List = metrics60List;
            ExchangeIndex = exchangeIndex;
        }
    }
}
