/*
 * Provides the dialog that edits the quick navigation panel's settings. The constructor copies the
 * stored custom and dynamic lists into working lists and binds the two list views to them. It sets
 * the checkboxes from the stored settings, hiding the heat-grid boxes whose tab type is not in
 * SupportedHeatGrids, and fills the two combo boxes with the main window's available lists.
 * Picking in a combo adds to a working list, while the remove and clear buttons take lists out;
 * each of these refreshes the views through UpdateListView and updates the "no lists" label. Save
 * builds new settings from the checkboxes and working lists, stores and persists them, then
 * rebuilds the panel.
 */
namespace DRANOVAN.Scanner.Elements.Windows {
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
    using DRANOVAN.Scanner.Elements.Code.Data.Main;
    using DRANOVAN.Scanner.Elements.Code.Helpers;
    using Label = System.Windows.Controls.Label;
    
    
    /// <summary>
    /// QuickNavSettingsWindow
    /// </summary>
    public partial class QuickNavSettingsWindow : System.Windows.Window {
        
        /// <summary>
        /// Working copy of the chosen custom filter lists, shown by LvCustomLists; entries are
        /// matched by FilterTitle when added or removed.
        /// </summary>
        private System.Collections.Generic.List<DRANOVAN.Scanner.Elements.Code.Data.Filtering.FilterConditions> customLists;
        
        /// <summary>
        /// Working copy of the chosen dynamic lists, shown by LvDynamicLists; entries are matched
        /// by TitleShort when added or removed.
        /// </summary>
        private System.Collections.Generic.List<DRANOVAN.Scanner.Elements.Code.Data.Main.DynamicList> dynamicLists;
        
        /// <summary>
        /// Source of the combo box choices (SettingsList and DataProvider.DynamicLists) and of the
        /// QuickNavPanel that Save updates.
        /// </summary>
        private DRANOVAN.Scanner.Elements.Windows.ScannerWindow mainWindow;
        
        public QuickNavSettingsWindow(DRANOVAN.Scanner.Elements.Windows.ScannerWindow mainWindow, DRANOVAN.Scanner.Elements.Code.Data.Main.QuickNavSettings quickNavSettings) {
            // Runs first because it creates the named controls that every later step uses.
            this.InitializeComponent();
            this.mainWindow = mainWindow;
            // The dialog edits copies of the lists, so additions and removals reach the panel's
            // settings only when Save hands them on; Cancel leaves them as they were.
            this.customLists = new System.Collections.Generic.List<DRANOVAN.Scanner.Elements.Code.Data.Filtering.FilterConditions>(quickNavSettings.CustomLists);
            this.dynamicLists = new System.Collections.Generic.List<DRANOVAN.Scanner.Elements.Code.Data.Main.DynamicList>(quickNavSettings.DynamicLists);
            // Each of the five heat-grid kinds follows one pattern: if its tab type is supported,
            // the box shows the stored value and the box and its label are visible; otherwise the
            // box is unchecked and both are collapsed.
            if (DRANOVAN.Scanner.Elements.Code.Helpers.Constants.Application.SupportedHeatGrids.Contains(DRANOVAN.Scanner.Elements.Code.Data.Enums.TabType.Index)) {
                this.CbxIndices.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowIndices);
                this.HeatIndicesLbl.Visibility = System.Windows.Visibility.Visible;
                this.CbxIndices.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                this.CbxIndices.IsChecked = new System.Nullable<bool>(false);
                this.HeatIndicesLbl.Visibility = System.Windows.Visibility.Collapsed;
                this.CbxIndices.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (DRANOVAN.Scanner.Elements.Code.Helpers.Constants.Application.SupportedHeatGrids.Contains(DRANOVAN.Scanner.Elements.Code.Data.Enums.TabType.ETF)) {
                this.CbxEtf.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowEtfs);
                this.HeatEtfsLbl.Visibility = System.Windows.Visibility.Visible;
                this.CbxEtf.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                this.CbxEtf.IsChecked = new System.Nullable<bool>(false);
                this.HeatEtfsLbl.Visibility = System.Windows.Visibility.Collapsed;
                this.CbxEtf.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (DRANOVAN.Scanner.Elements.Code.Helpers.Constants.Application.SupportedHeatGrids.Contains(DRANOVAN.Scanner.Elements.Code.Data.Enums.TabType.Matrix)) {
                this.CbxMatrix.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowMatrix);
                this.MatrixLbl.Visibility = System.Windows.Visibility.Visible;
                this.CbxMatrix.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                this.CbxMatrix.IsChecked = new System.Nullable<bool>(false);
                this.MatrixLbl.Visibility = System.Windows.Visibility.Collapsed;
                this.CbxMatrix.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (DRANOVAN.Scanner.Elements.Code.Helpers.Constants.Application.SupportedHeatGrids.Contains(DRANOVAN.Scanner.Elements.Code.Data.Enums.TabType.Futures)) {
                this.CbxFutures.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowFutures);
                this.FuturesLbl.Visibility = System.Windows.Visibility.Visible;
                this.CbxFutures.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                this.CbxFutures.IsChecked = new System.Nullable<bool>(false);
                this.FuturesLbl.Visibility = System.Windows.Visibility.Collapsed;
                this.CbxFutures.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (DRANOVAN.Scanner.Elements.Code.Helpers.Constants.Application.SupportedHeatGrids.Contains(DRANOVAN.Scanner.Elements.Code.Data.Enums.TabType.Forex)) {
                this.CbxForex.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowForex);
                this.ForexLbl.Visibility = System.Windows.Visibility.Visible;
                this.CbxForex.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                this.CbxForex.IsChecked = new System.Nullable<bool>(false);
                this.ForexLbl.Visibility = System.Windows.Visibility.Collapsed;
                this.CbxForex.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Matrix, Forex and Futures are set again from the stored settings whatever the
            // branches above chose, so Save passes their stored values even when those boxes are
            // collapsed; Indices and ETF keep the value their branch set.
            this.CbxDash.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowDash);
            this.CbxMatrix.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowMatrix);
            this.CbxForex.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowForex);
            this.CbxFutures.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowFutures);
            this.CbxQuickNav.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowQuickNav);
            this.CbxEditLists.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowEditLists);
            this.CbxAddList.IsChecked = new System.Nullable<bool>(quickNavSettings.ShowAddList);
            // A plain List raises no change notifications, so each add, remove or clear below is
            // followed by UpdateListView to make the view re-read the list.
            this.LvCustomLists.ItemsSource = this.customLists;
            this.LvCustomLists.DisplayMemberPath = "FilterTitle";
            // SelectedValuePath is the title, the same key the remove handler uses to find an
            // entry.
            this.LvCustomLists.SelectedValuePath = "FilterTitle";
            // The choices are a new list sorted by title, so typing in the combo filters this copy
            // and the main window's list is not touched; for example "Tech" and "Banks" appear as
            // "Banks", "Tech".
            System.Collections.Generic.List<DRANOVAN.Scanner.Elements.Code.Data.Filtering.FilterConditions> comboBoxList = this.mainWindow.SettingsList.OrderBy(x => x.FilterTitle).ToList();
            this.CbxLists.ItemsSource = comboBoxList;
            this.CbxLists.DisplayMemberPath = "FilterTitle";
            this.CbxLists.SelectedValuePath = "FilterTitle";
            this.LvDynamicLists.ItemsSource = this.dynamicLists;
            this.LvDynamicLists.DisplayMemberPath = "TitleShort";
            // Unlike the custom choices, the dynamic choices are bound straight to the provider's
            // list in its own order.
            this.CbxDynamicLists.ItemsSource = this.mainWindow.DataProvider.DynamicLists;
            this.CbxDynamicLists.DisplayMemberPath = "TitleShort";
            // Template parts such as PART_EditableTextBox can only be looked up once the template
            // is applied, so the text filter is wired on Loaded rather than here.
            this.CbxLists.Loaded += this.CbxListsOnLoaded;
        }
        
        /// <summary>
        /// Sets the "no lists" label from the working lists, then connects the combo's editable
        /// text box so that typing opens the dropdown and limits it to titles containing the typed
        /// text.
        /// </summary>
        private void CbxListsOnLoaded(object sender, System.Windows.RoutedEventArgs routedEventArgs) {
            if ((this.customLists != null) 
                        && (this.dynamicLists != null)) {
                this.NoListsLbl.Visibility = System.Windows.Visibility.Collapsed;
            }
            // The label shows only when both working lists are empty, matching the check each
            // remove and clear handler makes.
            if ((this.customLists.Count == 0) 
                        && (this.dynamicLists.Count == 0)) {
                this.NoListsLbl.Visibility = System.Windows.Visibility.Visible;
            }
            // The as-casts yield null if the template has no part of that name, and in that case
            // typing does not filter the dropdown.
            System.Windows.Controls.TextBox textBox = (this.CbxLists.Template.FindName("PART_EditableTextBox", this.CbxLists) as System.Windows.Controls.TextBox);
            System.Windows.Controls.Primitives.Popup popup = (this.CbxLists.Template.FindName("PART_Popup", this.CbxLists) as System.Windows.Controls.Primitives.Popup);
            if ((textBox != null)) {
                textBox.TextChanged += (object source, System.Windows.Controls.TextChangedEventArgs args) => {
                    popup.IsOpen = true;
                    // Assigning the filter makes the item view re-evaluate every item with Filter
                    // against the text as it is now.
                    this.CbxLists.Items.Filter += new Predicate<object>(Filter);
                };
            }
        }
        
        /// <summary>
        /// Case-insensitive substring match of an item's title against the combo text: with text
        /// "ban", "Banks" and "Urban" pass and "Tech" does not; empty text passes every item,
        /// because every string contains the empty string.
        /// </summary>
        private bool Filter(object o) {
            if (((o as DRANOVAN.Scanner.Elements.Code.Data.Filtering.FilterConditions).FilterTitle.ToLower().Contains(this.CbxLists.Text.ToLower()))) {
                return true;
            }
            else {
                return false;
            }
        }
        
        private void BtnRemoveCustomList_OnClick(object sender, System.Windows.RoutedEventArgs e) {
            // The button's CommandParameter is read as the title of the row to remove.
            string listIdToRemove = ((Button)(sender)).CommandParameter.ToString();
            // SingleOrDefault gives null when nothing matches, and List.Remove then does nothing;
            // titles stay unique because the selection handler skips duplicates.
            DRANOVAN.Scanner.Elements.Code.Data.Filtering.FilterConditions listToRemove = this.customLists.SingleOrDefault(x => (x.FilterTitle == listIdToRemove));
            this.customLists.Remove(listToRemove);
            this.UpdateListView();
            if (((this.customLists.Count < 1) 
                        && (this.dynamicLists.Count < 1))) {
                this.NoListsLbl.Visibility = System.Windows.Visibility.Visible;
            }
        }
        
        private void BtnRemoveDynamicList_OnClick(object sender, System.Windows.RoutedEventArgs e) {
            // Same flow as custom lists, keyed by TitleShort instead of FilterTitle.
            string listIdToRemove = ((Button)(sender)).CommandParameter.ToString();
            DRANOVAN.Scanner.Elements.Code.Data.Main.DynamicList listToRemove = this.dynamicLists.SingleOrDefault(x => (x.TitleShort == listIdToRemove));
            this.dynamicLists.Remove(listToRemove);
            this.UpdateListView();
            if (((this.dynamicLists.Count < 1) 
                        && (this.customLists.Count < 1))) {
                this.NoListsLbl.Visibility = System.Windows.Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Empties only the custom lists; the label appears only if the dynamic lists are empty
        /// too.
        /// </summary>
        private void BtnClearLists_OnClick(object sender, System.Windows.RoutedEventArgs e) {
            this.customLists.Clear();
            this.UpdateListView();
            if (((this.customLists != null) 
                        && (this.dynamicLists.Count < 1))) {
                this.NoListsLbl.Visibility = System.Windows.Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Empties only the dynamic lists; the label appears only if the custom lists are empty
        /// too.
        /// </summary>
        private void BtnClearDynamicLists_OnClick(object sender, System.Windows.RoutedEventArgs e) {
            this.dynamicLists.Clear();
            this.UpdateListView();
            if (((this.dynamicLists != null) 
                        && (this.customLists.Count < 1))) {
                this.NoListsLbl.Visibility = System.Windows.Visibility.Visible;
            }
        }
        
        /// <summary>
        /// GetDefaultView returns the collection view WPF keeps for each bound list, and Refresh
        /// makes the list view re-read the list after it changed in place.
        /// </summary>
        internal void UpdateListView() {
            System.Windows.Data.ListCollectionView collectionView = ((System.Windows.Data.ListCollectionView)(System.Windows.Data.CollectionViewSource.GetDefaultView(this.LvCustomLists.ItemsSource)));
            collectionView.Refresh();
            System.Windows.Data.CollectionViewSource.GetDefaultView(this.LvDynamicLists.ItemsSource).Refresh();
        }
        
        private void CbxLists_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // Resetting SelectedIndex to -1 below raises this handler again; that second call
            // skips this block and only refreshes.
            if ((this.CbxLists.SelectedIndex != -1)) {
                DRANOVAN.Scanner.Elements.Code.Data.Filtering.FilterConditions newCustom = (this.CbxLists.SelectedItem as DRANOVAN.Scanner.Elements.Code.Data.Filtering.FilterConditions);
                if (((newCustom != null) 
                            && this.customLists.All(x => (x.FilterTitle != newCustom.FilterTitle)))) {
                    this.customLists.Add(newCustom);
                }
                // After a successful add this is always true, so the label hides; a duplicate pick
                // leaves the list unchanged.
                if ((this.customLists.Count > 0)) {
                    this.NoListsLbl.Visibility = System.Windows.Visibility.Collapsed;
                }
                // Clearing the selection lets the same entry be picked again later and leaves the
                // combo ready for the next pick.
                this.CbxLists.SelectedIndex = -1;
            }
            this.UpdateListView();
        }
        
        private void CbxDynamicLists_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if ((this.CbxDynamicLists.SelectedIndex != -1)) {
                DRANOVAN.Scanner.Elements.Code.Data.Main.DynamicList newDynamic = (this.CbxDynamicLists.SelectedItem as DRANOVAN.Scanner.Elements.Code.Data.Main.DynamicList);
                // As with custom lists, a list already present is skipped, which keeps TitleShort
                // unique for the remove lookup.
                if (((newDynamic != null) 
                            && this.dynamicLists.All(x => (x.TitleShort != newDynamic.TitleShort)))) {
                    this.dynamicLists.Add(newDynamic);
                }
                // Picking any entry hides the label, whether or not it was added.
                this.NoListsLbl.Visibility = System.Windows.Visibility.Collapsed;
                this.CbxDynamicLists.SelectedIndex = -1;
            }
            this.UpdateListView();
        }
        
        /// <summary>
        /// Any key opens the dropdown so the filtered matches stay in view while typing.
        /// </summary>
        private void CbxLists_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            this.CbxLists.IsDropDownOpen = true;
            System.Windows.Controls.TextBox editableTextBox = ((System.Windows.Controls.TextBox)(this.CbxLists.Template.FindName("PART_EditableTextBox", this.CbxLists)));
            // When exactly one character is selected, the caret moves just past it with nothing
            // selected, so the next keystroke adds to the text instead of replacing that
            // character.
            if (((editableTextBox != null) 
                        && (editableTextBox.SelectionLength == 1))) {
                editableTextBox.Select(editableTextBox.SelectionStart + editableTextBox.SelectionLength, 0);
            }
            // Clears any item the combo picked out while typing, so a list is only added through
            // the selection handler.
            this.CbxLists.SelectedIndex = -1;
        }
        
        private void CbxDynamicLists_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // Only opens the dropdown; this combo has no text filter.
            this.CbxDynamicLists.IsDropDownOpen = true;
        }
        
        private void BtnSave_OnClick(object sender, System.Windows.RoutedEventArgs e) {
            // IsChecked.Value assumes each box is true or false. None of these boxes is
            // three-state, and each one is set in the constructor. The new settings take the lists the
            // dialog edited.
            this.mainWindow.QuickNavPanel.QuickNavigationList = new DRANOVAN.Scanner.Elements.Code.Data.Main.QuickNavSettings((this.CbxDash.IsChecked.Value), (this.CbxMatrix.IsChecked.Value), (this.CbxForex.IsChecked.Value), (this.CbxFutures.IsChecked.Value), (this.CbxIndices.IsChecked.Value), (this.CbxEtf.IsChecked.Value), (this.CbxEditLists.IsChecked.Value), (this.CbxAddList.IsChecked.Value), (this.CbxQuickNav.IsChecked.Value), this.customLists, this.dynamicLists);
            // Persists the settings just assigned to the panel, so the panel and the stored copy
            // hold the same instance.
            DRANOVAN.Scanner.Elements.Code.Helpers.Common.SaveQuickNav(this.mainWindow.QuickNavPanel.QuickNavigationList);
            // Rebuilds the panel from the new settings; it must follow the assignment above or it
            // would still show the old ones.
            this.mainWindow.QuickNavPanel.PopulateNavigation();
            this.Close();
        }
        
        private void BtnCancel_OnClick(object sender, System.Windows.RoutedEventArgs e) {
            // Nothing is assigned, persisted or repopulated here, so the panel keeps its current
            // settings.
            this.Close();
        }
    }
}
