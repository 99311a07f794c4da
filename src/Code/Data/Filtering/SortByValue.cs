/*
 * Describes one timeframe's sort match: a title, the box values to match, optional start and end
 * bar counts, an optional previous trend, and previous bar positions. The constructors differ only
 * in which optional parts they accept. Nullable parts that are not passed stay null.
 * PreviousBarPositions gets a new empty list in every constructor that does not take one, except
 * the parameterless constructor, which sets nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;

namespace DRANOVAN.Scanner.Elements.Code.Data.Filtering
{
    [Serializable]
    public class SortByValue
    {
        public string Title { get; set; }
        public List<BoxValues> BoxValues { get; set; }
        public int? StartBarCount { get; set; }
        public int? EndBarCount { get; set; }
        public int? PreviousTrend { get; set; }
        public List<BoxValues> PreviousBarPositions { get; set; }

        public SortByValue(string title, List<BoxValues> boxValues)
        {
            Title = title;
            BoxValues = boxValues;
            StartBarCount = null;
            EndBarCount = null;
            PreviousTrend = null;
            PreviousBarPositions = new List<BoxValues>();
        }

        /// <summary>
        /// The start and end bar counts are not assigned here and keep their default of null.
        /// </summary>
        public SortByValue(string title, List<BoxValues> boxValues, int? previousTrend)
        {
            Title = title;
            BoxValues = boxValues;
            PreviousTrend = previousTrend;
            PreviousBarPositions = new List<BoxValues>();
        }

        /// <summary>
        /// prevBarPositions is stored as given, so a null argument leaves PreviousBarPositions null
        /// rather than empty.
        /// </summary>
        public SortByValue(string title, List<BoxValues> boxValues, int? previousTrend, List<BoxValues> prevBarPositions)
        {
            Title = title;
            BoxValues = boxValues;
            PreviousTrend = previousTrend;
            PreviousBarPositions = prevBarPositions;
        }

        public SortByValue(string title, List<BoxValues> boxValues, int? startBarCount, int? endBarCount)
        {
            Title = title;
            BoxValues = boxValues;
            StartBarCount = startBarCount;
            EndBarCount = endBarCount;
            PreviousBarPositions = new List<BoxValues>();
            PreviousTrend = null;
        }

        /// <summary>
        /// Both bar counts and the passed positions list are kept; PreviousTrend is set to null
        /// explicitly.
        /// </summary>
        public SortByValue(string title, List<BoxValues> boxValues, int? startBarCount, int? endBarCount, List<BoxValues> prevBarPositions)
        {
            Title = title;
            BoxValues = boxValues;
            StartBarCount = startBarCount;
            EndBarCount = endBarCount;
            PreviousBarPositions = prevBarPositions;
            PreviousTrend = null;
        }

        public SortByValue(string title, List<BoxValues> boxValues, List<BoxValues> prevBarPositions)
        {
            Title = title;
            BoxValues = boxValues;
            StartBarCount = null;
            EndBarCount = null;
            PreviousBarPositions = prevBarPositions;
            PreviousTrend = null;
        }

        public SortByValue(string title, List<BoxValues> boxValues, int? startBarCount, int? endBarCount, int? previousTrend)
        {
            Title = title;
            BoxValues = boxValues;
            StartBarCount = startBarCount;
            EndBarCount = endBarCount;
            PreviousTrend = previousTrend;
            PreviousBarPositions = new List<BoxValues>();
        }

        /// <summary>
        /// Leaves every property null, including BoxValues and PreviousBarPositions, so code using
        /// this constructor must set those lists before reading them.
        /// </summary>
        public SortByValue()
        {
            
        }

    }
}
