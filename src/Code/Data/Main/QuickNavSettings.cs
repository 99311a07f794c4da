/*
 * Holds which quick-navigation panels are shown, as nine flags, together with the user's custom
 * filter lists and dynamic lists.
 */
using System.Collections.Generic;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    public class QuickNavSettings
    {
        public bool ShowDash { get; set; }
        public bool ShowMatrix { get; set; }
        public bool ShowForex { get; set; }
        public bool ShowEtfs { get; set; }
        public bool ShowIndices { get; set; }
        public bool ShowFutures { get; set; }
        public bool ShowQuickNav { get; set; }
        public bool ShowEditLists { get; set; }
        public bool ShowAddList { get; set; }

        public List<FilterConditions> CustomLists { get; set; }
        public List<DynamicList> DynamicLists { get; set; }

        /// <summary>
        /// Every flag starts false, and CustomLists and DynamicLists stay null until they are set.
        /// </summary>
        public QuickNavSettings ()
        {
            this.ShowEditLists = false;
            this.ShowAddList = false;
            this.ShowQuickNav = false;
            this.ShowDash = false;
            this.ShowMatrix = false;
            this.ShowForex = false;
            this.ShowIndices = false;
            this.ShowFutures = false;
            this.ShowEtfs = false;
        }

        /// <summary>
        /// The parameter order differs from the assignment order, so callers must match the
        /// parameter names. Null lists are stored as null.
        /// </summary>
        public QuickNavSettings (bool showDash, bool showMatrix, bool showForex, bool showFutures, bool showIndices, bool showEtfs, bool showEditLists, bool showAddList, bool showQuickNav, List<FilterConditions> customLists, List<DynamicList> dynamicLists)
        {
            this.ShowEditLists = showEditLists; 
            this.ShowAddList = showAddList;
            this.ShowMatrix = showMatrix;
            this.ShowQuickNav = showQuickNav;
            this.ShowDash = showDash;
            this.ShowForex = showForex;
            this.ShowIndices = showIndices;
            this.ShowFutures = showFutures;
            this.ShowEtfs = showEtfs;
            CustomLists = customLists;
            DynamicLists = dynamicLists;
        }
    }
}
