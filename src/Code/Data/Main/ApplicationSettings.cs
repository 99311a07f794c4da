/*
 * Stored scanner settings: a chart type index, timeframe filters, and two category lists, one
 * plain and one used when FilterConditions is built for the matrix.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    public class ApplicationSettings
    {
        public int SelectedChartTypeIndex { get; set; }
        public List<Timeframes> TimeframeFilters { get; set; }
        public List<string> CategoryFilters { get; set; }
        public List<string> MatrixCategoryFilters { get; set; }

        /// <summary>
        /// With setDefault true, it selects chart type index 1 and all four timeframes, and gives
        /// each category list its own copy of the default categories. With false, every list stays
        /// null.
        /// </summary>
        public ApplicationSettings(bool setDefault)
        {
            if (setDefault)
            {
                SelectedChartTypeIndex = 1;
                TimeframeFilters = new List<Timeframes>() { Timeframes.Weekly, Timeframes.Daily, Timeframes.Minutes240, Timeframes.Minutes60 };
                CategoryFilters = new List<string>(Constants.Application.DefaultFilterCategories);
                MatrixCategoryFilters = new List<string>(Constants.Application.DefaultFilterCategories);
            }
        }

        /// <summary>
        /// Leaves every list null, so building FilterConditions from these settings would throw
        /// until the lists are filled.
        /// </summary>
        public ApplicationSettings()
        {
            
        }
    }
}
