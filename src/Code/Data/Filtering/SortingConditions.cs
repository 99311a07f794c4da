/*
 * Holds sort rules: per-timeframe SortByValue entries, matrix signal, side and timeframe lists,
 * and a list of nested custom conditions. A non-empty custom list makes the instance custom. Both
 * constructors create the four lists, so IsCustom can read CustomConditions without a null check.
 * The SortBy entries and ConditionTitle are set only from outside.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;

namespace DRANOVAN.Scanner.Elements.Code.Data.Filtering
{
    [Serializable]
    public class SortingConditions
    {
        /// <summary>
        /// True once at least one nested condition is present.
        /// </summary>
        public bool IsCustom
        {
            get { return CustomConditions.Count > 0; }
        }

        //this will be used as a title when custom conditions are displayed
        public TradeSignalConditions ConditionTitle { get; set; }

        public List<SortingConditions> CustomConditions { get; set; }

        //timeframe data to be checked
        public SortByValue SortByWeekly { get; set; }
        public SortByValue SortByDaily { get; set; }
        public SortByValue SortBy240 { get; set; }
        public SortByValue SortBy60 { get; set; }

        public List<TradeSignals> MatrixSignals { get; set; }
        public List<TradeSides> MatrixSides { get; set; }
        public List<Timeframes> Timeframes { get; set; }

        public SortingConditions()
        {
            MatrixSignals = new List<TradeSignals>();
            MatrixSides = new List<TradeSides>();
            Timeframes = new List<Timeframes>();
            CustomConditions = new List<SortingConditions>();
        }

        /// <summary>
        /// The four lists are new, but the nested SortingConditions inside CustomConditions are the
        /// same objects as in the source. ConditionTitle and the four SortBy values are not copied
        /// and stay unset.
        /// </summary>
        public SortingConditions(SortingConditions conditions)
        {
            MatrixSignals = new List<TradeSignals>(conditions.MatrixSignals);
            MatrixSides = new List<TradeSides>(conditions.MatrixSides);
            Timeframes = new List<Timeframes>(conditions.Timeframes);
            CustomConditions = new List<SortingConditions>(conditions.CustomConditions);
        }
    }
}
