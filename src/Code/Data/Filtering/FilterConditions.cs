/*
 * Describes one scanner filter: instrument and category selections, timeframes, sort rules, and
 * numeric ranges for price, four Nav timeframes, RR and QScore. Every constructor first calls
 * InitializeValues, which creates every list and sets the default ranges. Each constructor then
 * applies its own changes on top. The settings-based constructor and ResetCategories take
 * timeframes and categories from ApplicationSettings, and use the matrix category list when
 * isMatrix is true. The copy constructor gives the copy a new Id, Index -1 and separate lists, so
 * editing the copy's lists leaves the source's lists as they were.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Data.Filtering
{
    [Serializable]
    public class FilterConditions
    {
		public Guid Id { get; set; }
		public int Index { get; set; }
        public string FilterTitle { get; set; }

        [XmlArray]
        public List<DataEntry> InstrumentFilters { get; set; }
        public List<string> CategoryFilters { get; set; }

        public SortingConditions SortingConditions { get; set; }

        public List<Timeframes> TimeframeFilters { get; set; }

        public OrderableColumns OrderColumn { get; set; }

        public double MinPrice { get; set; }
        public double MaxPrice { get; set; }

        public double MinNav60 { get; set; }
        public double MaxNav60 { get; set; }
        public double MinNav240 { get; set; }
        public double MaxNav240 { get; set; }
        public double MinNavD { get; set; }
        public double MaxNavD { get; set; }
		public double MinNavW { get; set; }
		public double MaxNavW { get; set; }

		public double LowerRR { get; set; }
		public double HigherRR { get; set; }

		public double LowerQScore { get; set; }
		public double HigherQScore { get; set; }

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create an instance before
		/// it sets properties from the data. Defaults from InitializeValues apply to any property
		/// the data lacks.
		/// </summary>
		public FilterConditions()
        {
            InitializeValues();
        }

        /// <summary>
        /// When addDefaultFilters is true, the four timeframes are added in the order weekly,
        /// daily, 240, 60, and then the default categories from Constants. When it is false, both
        /// lists stay empty.
        /// </summary>
        public FilterConditions(bool addDefaultFilters)
        {
            InitializeValues();
            if (addDefaultFilters)
            {
				TimeframeFilters.Add(Timeframes.Weekly);
                TimeframeFilters.Add(Timeframes.Daily);
                TimeframeFilters.Add(Timeframes.Minutes240);
                TimeframeFilters.Add(Timeframes.Minutes60);
                foreach (var category in Constants.Application.DefaultFilterCategories)
                {
                    CategoryFilters.Add(category);
                }
            }
        }

        /// <summary>
        /// Builds the filter from stored settings in three steps: defaults first, then the RR and
        /// QScore bounds, then the settings' timeframes and one of its two category lists.
        /// appSettings must have its lists filled, as ApplicationSettings(true) does. The
        /// parameterless ApplicationSettings leaves them null, and the foreach would then throw.
        /// </summary>
        public FilterConditions(ApplicationSettings appSettings, bool isMatrix)
        {
            InitializeValues();
            TimeframeFilters.Clear();
            CategoryFilters.Clear();
            // LowerRR is raised to 1 here against 0 in InitializeValues; the QScore bounds are the
            // ends of the quality score slider, which leave it open.
            LowerRR = 1.0;
            HigherRR = 10.0;
            LowerQScore = -100.0;
            HigherQScore = 100.0;
            foreach (var timeframe in appSettings.TimeframeFilters)
            {
                TimeframeFilters.Add(timeframe);
            }

	        // isMatrix picks which stored category list is used. Items are added one at a time, so
	        // this filter's list stays a separate list from the one in the settings.
	        List<string> categoryFilters;
            if (!isMatrix)
            {
				categoryFilters = appSettings.CategoryFilters;
            }
            else
            {
				categoryFilters = appSettings.MatrixCategoryFilters;
            }
	        foreach (var category in categoryFilters)
	        {
		        CategoryFilters.Add(category);
	        }
        }

		/// <summary>
		/// Replaces only the categories with those stored in the settings and leaves every other
		/// condition unchanged. Like the constructor, it needs the chosen settings list to be
		/// non-null.
		/// </summary>
		public void ResetCategories(ApplicationSettings appSettings, bool isMatrix)
		{
			CategoryFilters.Clear();
			List<string> categoryFilters;
			if (!isMatrix)
			{
				categoryFilters = appSettings.CategoryFilters;
			}
			else
			{
				categoryFilters = appSettings.MatrixCategoryFilters;
			}

			foreach (var category in categoryFilters)
			{
				CategoryFilters.Add(category);
			}
		}

		/// <summary>
		/// conditions and its lists must be non-null, since each list is passed to a List
		/// constructor. The new lists hold the same DataEntry objects as the source, so changes
		/// made inside an entry show in both.
		/// </summary>
		public FilterConditions(FilterConditions conditions)
        {
            InitializeValues();
	        Id = Guid.NewGuid();
			Index = -1;

            FilterTitle = conditions.FilterTitle;

            //need to have them be diffrent references
            InstrumentFilters = new List<DataEntry>(conditions.InstrumentFilters);
            CategoryFilters = new List<string>(conditions.CategoryFilters);

            // Timeframes, order column and numeric ranges are copied as they are.
            SortingConditions = new SortingConditions(conditions.SortingConditions);
            TimeframeFilters = new List<Timeframes>(conditions.TimeframeFilters);
            OrderColumn = conditions.OrderColumn;

            MinPrice = conditions.MinPrice;
            MaxPrice = conditions.MaxPrice;
            MinNav60 = conditions.MinNav60;
            MaxNav60 = conditions.MaxNav60;
            MinNav240 = conditions.MinNav240;
            MaxNav240 = conditions.MaxNav240;
            MinNavD = conditions.MinNavD;
            MaxNavD = conditions.MaxNavD;
            MinNavW = conditions.MinNavW;
            MaxNavW = conditions.MaxNavW;
            LowerRR = conditions.LowerRR;
            HigherRR = conditions.HigherRR;
            LowerQScore = conditions.LowerQScore;
            HigherQScore = conditions.HigherQScore;
        }

	    /// <summary>
	    /// Shared defaults: Nav ranges are -100..100, price 0..10000, RR 0..10 and QScore -100..100.
	    /// </summary>
	    private void InitializeValues()
	    {
		    // Every constructor runs this first, so each value set here is the fallback for
		    // whatever a constructor does not set itself.
		    Id = Guid.NewGuid();
			Index = -1;

		    FilterTitle = String.Empty;
		    InstrumentFilters = new List<DataEntry>();
		    CategoryFilters = new List<string>();

		    SortingConditions = new SortingConditions();
		    TimeframeFilters = new List<Timeframes>();
		    OrderColumn = OrderableColumns.NULL;

		    MinPrice = 0;
		    MaxPrice = 10000;

		    HigherRR = 10;
		    LowerRR = 0;

		    HigherQScore = 100;
		    LowerQScore = -100;

			MinNav60 = -100;
			MaxNav60 = 100;

			MinNav240 = -100;
			MaxNav240 = 100;

			MinNavD = -100;
			MaxNavD = 100;

			MinNavW = -100;
			MaxNavW = 100;
		}
    }
}
