/*
 * Keeps one of seven sort buttons active, each carrying a SortByValue made of a title and the
 * BoxValues that sort matches. SetActiveSort is the single path that changes the selection: it
 * marks the button through its "BorderColor" resource, stores its value in ActiveSort and raises
 * ActiveSortChanged. SetSort selects a button by title from outside. The title "Custom sorting"
 * instead puts the panel into a locked state where the No Sort button reads "CUSTOM" and every
 * button is disabled. Both SetSort and ResetSorting call RemoveCustomSort first, so every new
 * selection starts from the normal, enabled state.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using System;
using System.Windows.Media;
using Colors = DRANOVAN.Scanner.Elements.Code.Helpers.Constants.Colors;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    public partial class SortPanel
    {

        #region Properties

        /// <summary>
        /// Holds the value of the last button passed to SetActiveSort; entering custom mode leaves
        /// it at whatever was selected before.
        /// </summary>
        public SortByValue ActiveSort { get; set; }

        #endregion

        #region Init Functions

        public SortPanel()
        {
            InitializeComponent();

            #region Button Settings

            // No Sort gets an empty list. Some values sit in more than one sort: Top is in both
            // "Top" and "Neutral", LSTop in "Top" and "Above the Box", and LSBottom in "Bottom"
            // and "Below the Box".
            BtnNoSort.SortByValue = new SortByValue("No Sort", new List<BoxValues>());
            BtnTop.SortByValue = new SortByValue("Top", new List<BoxValues>() { BoxValues.Top, BoxValues.LSTop});
            BtnBottom.SortByValue = new SortByValue("Bottom", new List<BoxValues>() { BoxValues.Bottom, BoxValues.LSBottom });
            BtnAbove.SortByValue = new SortByValue("Above the Box", new List<BoxValues>() { BoxValues.Long, BoxValues.LSTop });
            BtnBelow.SortByValue = new SortByValue("Below the Box", new List<BoxValues>() { BoxValues.Short, BoxValues.LSBottom });
            BtnNewBox.SortByValue = new SortByValue("New Box", new List<BoxValues>() { BoxValues.NewAbove, BoxValues.NewInside, BoxValues.NewBelow, BoxValues.New });
            BtnNeutral.SortByValue = new SortByValue("Neutral", new List<BoxValues>() { BoxValues.Neutral, BoxValues.Bottom, BoxValues.Top });

            // Captions are the sort titles in capitals, as RemoveCustomSort restores "NO SORT".
            foreach (var button in new[] { BtnNoSort, BtnTop, BtnBottom, BtnAbove, BtnBelow, BtnNewBox, BtnNeutral })
                button.Title = button.SortByValue.Title.ToUpper();

            #endregion

            // The panel starts with No Sort active and its border marked.
            SetActiveSort(BtnNoSort);
        }

        #endregion

        #region Internal Functions

        private void BtnSort_OnClick(object sender, EventArgs e)
        {
            // The clicked button carries its own sort value, so this one handler serves all seven
            // buttons.
            SortButton button = sender as SortButton;
            SetActiveSort(button);
        }

        private void SetActiveSort(SortButton button)
        {
            // Every border is reset before the chosen one is marked, so at most one button shows
            // the active colour.
            BtnNoSort.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnTop.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnBottom.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnAbove.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnBelow.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnNewBox.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnNeutral.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);

            ActiveSort = button.SortByValue;

            button.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonActiveBorder);
            // Raised after ActiveSort is updated, so handlers read the new value.
            ActiveSortChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void ResetSorting()
        {
            // Custom mode is cleared first so the buttons are re-enabled and the caption restored
            // before No Sort is selected.
            RemoveCustomSort();

            SetActiveSort(BtnNoSort);
        }

        internal void SetSort(SortByValue sortValue)
        {
            RemoveCustomSort();

            // Titles must match the constructor's titles exactly, case included. An unknown title
            // leaves all borders inactive, ActiveSort unchanged and no event raised.
            switch (sortValue.Title)
            {
                case "No Sort":
                    SetActiveSort(BtnNoSort);
                    break;

                case "Top":
                    SetActiveSort(BtnTop);
                    break;

                case "Bottom":
                    SetActiveSort(BtnBottom);
                    break;

                case "Above the Box":
                    SetActiveSort(BtnAbove);
                    break;

                case "Below the Box":
                    SetActiveSort(BtnBelow);
                    break;

                case "New Box":
                    SetActiveSort(BtnNewBox);
                    break;

                case "Neutral":
                    SetActiveSort(BtnNeutral);
                    break;

                case "Custom sorting":
                    SetCustomSort();
                    break;
            }
        }

        /// <summary>
        /// Disabled buttons take no clicks, so the panel stays in this state until SetSort or
        /// ResetSorting is called. ActiveSort is not changed and ActiveSortChanged is not raised
        /// here.
        /// </summary>
        private void SetCustomSort()
        {
            BtnTop.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnBottom.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnAbove.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnBelow.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnNewBox.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnNeutral.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);

            BtnNoSort.Resources["BorderColor"] = new SolidColorBrush(System.Windows.Media.Colors.White);
            BtnNoSort.LblTitle.Text = "CUSTOM";

            BtnNoSort.IsEnabled = false;
            BtnTop.IsEnabled = false;
            BtnBottom.IsEnabled = false;
            BtnAbove.IsEnabled = false;
            BtnBelow.IsEnabled = false;
            BtnNewBox.IsEnabled = false;
            BtnNeutral.IsEnabled = false;
        }

        /// <summary>
        /// Restores the normal look but highlights no button, so callers follow it with
        /// SetActiveSort.
        /// </summary>
        private void RemoveCustomSort()
        {
            BtnNoSort.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnTop.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnBottom.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnAbove.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnBelow.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnNewBox.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnNeutral.Resources["BorderColor"] = new SolidColorBrush(Colors.SortButtonInactiveBorder);

            BtnNoSort.LblTitle.Text = "NO SORT";

            BtnNoSort.IsEnabled = true;
            BtnTop.IsEnabled = true;
            BtnBottom.IsEnabled = true;
            BtnAbove.IsEnabled = true;
            BtnBelow.IsEnabled = true;
            BtnNewBox.IsEnabled = true;
            BtnNeutral.IsEnabled = true;
        }

        /// <summary>
        /// Raised only from SetActiveSort, including the initial No Sort selection in the
        /// constructor; entering custom mode does not raise it.
        /// </summary>
        public event EventHandler ActiveSortChanged;

        #endregion
    }
}
