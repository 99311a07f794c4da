/*
 * Keeps a set of selected trade sides behind four sort buttons, one each for daily and weekly long
 * and short. A click toggles that button's side in SidesList, repaints every button border from
 * the list, and raises ActiveSortChanged so the host can react to the new selection. The
 * constructor must run before any click, since it creates the list and tags each button with the
 * side it toggles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using Colors = DRANOVAN.Scanner.Elements.Code.Helpers.Constants.Colors;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for MatrixSidesPanel.xaml
    /// </summary>
    public partial class MatrixSidesPanel : UserControl
    {
        #region Properties (1) 
        /// <summary>
        /// Holds the selected sides in the order they were added; toggling keeps each side in it at
        /// most once. Assigning or editing this list from outside does not repaint the buttons
        /// until ActivateButtons is called.
        /// </summary>
        public List<TradeSides> SidesList { get; set; }
        #endregion Properties 

        #region Events (1) 

        /// <summary>
        /// Raised after every single toggle with empty args; listeners read SidesList to get the
        /// current selection.
        /// </summary>
        public event EventHandler ActiveSortChanged;

        #endregion Events 

        #region Constructors (1) 

        public MatrixSidesPanel()
        {
            InitializeComponent();

            SidesList = new List<TradeSides>();

            // The click handler toggles whatever side is stored on the clicked button, so this
            // mapping decides which side each button controls.
            BtnLongDaily.TradeSide = TradeSides.DLong;
            BtnLongWeekly.TradeSide = TradeSides.WLong;
            BtnShortDaily.TradeSide = TradeSides.DShort;
            BtnShortWeekly.TradeSide = TradeSides.WShort;
        }

        #endregion Constructors 

        #region Methods (4) 

        /// <summary>
        /// Toggles each side once, so every side is switched on only when the list starts empty;
        /// calling it again switches them all off. Listeners are notified four times, once per
        /// side.
        /// </summary>
        public void Initialize()
        {
            AddRemoveSort(TradeSides.DLong);
            AddRemoveSort(TradeSides.DShort);
            AddRemoveSort(TradeSides.WLong);
            AddRemoveSort(TradeSides.WShort);
        }

        private void AddRemoveSort(TradeSides side)
        {
            // Toggle example: with {DLong}, toggling DLong gives {} and toggling WShort gives
            // {DLong, WShort}.
            if (SidesList.Contains(side))
                SidesList.Remove(side);
            else
                SidesList.Add(side);

            // Repainting before the event means listeners always see borders that match the list.
            ActivateButtons();

            if (ActiveSortChanged != null)
                ActiveSortChanged(this, EventArgs.Empty);
        }

        public void ActivateButtons()
        {
            // Resetting all four borders first lets a side just removed lose its active border;
            // the loop then re-marks only the listed sides.
            BtnLongDaily.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnLongWeekly.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnShortDaily.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnShortWeekly.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);

            foreach (var side in SidesList)
            {
                switch (side)
                {
                    case TradeSides.DLong:
                        BtnLongDaily.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                    case TradeSides.DShort:
                        BtnShortDaily.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                    case TradeSides.WLong:
                        BtnLongWeekly.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                    case TradeSides.WShort:
                        BtnShortWeekly.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                }
            }
        }

        private void BtnSort_OnClick(object sender, EventArgs e)
        {
            // A sender that is not a SortButton is ignored, leaving the list and borders
            // unchanged.
            var btn = sender as SortButton;
            if (btn != null)
                AddRemoveSort(btn.TradeSide);
        }
        #endregion Methods 
    }
}
