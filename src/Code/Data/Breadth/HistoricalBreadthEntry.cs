/*
 * One dated point of historical breadth, with the price on that date.
 */
using System;

namespace DRANOVAN.Scanner.Elements.Code.Data.Breadth
{
    public class HistoricalBreadthEntry
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public double Above { get; set; }
        public double Between { get; set; }
        public double Below { get; set; }
        public double Price { get; set; }

        public HistoricalBreadthEntry(int id, DateTime date, double above, double between, double below, double price)
        {
            Id = id;
            Date = date;
            // The three shares arrive as fractions and are stored as percentages, e.g. 0.25
            // becomes 25. Price is stored unscaled.
            Above = above * 100;
            Between = between * 100;
            Below = below * 100;
            Price = price;
        }
    }
}
