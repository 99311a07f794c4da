/*
 * Lets the user pick instruments from an autocomplete box and turns each pick into an instrument
 * filter on the parent window's scanner page. PopulateSymbols does nothing while mainWindow is
 * null, so SetParent must be called before it can fill the box. The clear and selection handlers
 * share state through the parent: they edit FilterConditions.InstrumentFilters, refresh the
 * custom-list window if it is open, then re-filter the scanner grid. A tab image toggles the
 * panel, with searchExpanded tracking its state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;

namespace DRANOVAN.Scanner.Elements.CustomControls {
	/// <summary>
	///     Interaction logic for SearchPanel.xaml
	/// </summary>
	public partial class SearchPanel : UserControl {
		/// <summary>
		/// Decides whether the next tab click expands or collapses the panel.
		/// </summary>
		private bool           searchExpanded;
		ScannerWindow mainWindow;

		/**
		 *	APP FUNCTIONS
		 */

		public SearchPanel() {
			this.InitializeComponent();
			// mainWindow is still null here, so this call fills nothing; it has to run again after
			// SetParent.
			this.PopulateSymbols();
			this.ImgSearchTab.Source = new BitmapImage( new Uri( Constants.Images.Search ) );
		}

		public AutoCompleteFilterPredicate<object> SearchFilter
		{
			get
			{
				// Matching is a case-insensitive substring test on the description, and every item
				// is assumed to be a DataEntry; an item without a description never matches.
				return (searchText, obj) =>
					(obj as DataEntry).InstrumentDescription?.ToLower().Contains(searchText.ToLower()) == true;
			}
		}

		internal void PopulateSymbols() {
			if ( mainWindow != null && mainWindow.PageScanner.ScannerGrid.DataList != null ) {
				// Suggestions are listed by description in alphabetical order, and ValueMemberPath
				// puts the description into the text box when an item is chosen.
				this.AutocompleteBox.ItemsSource = mainWindow.PageScanner.ScannerGrid.DataList.OrderBy(o=> o.InstrumentDescription);
				this.AutocompleteBox.ValueMemberPath = "InstrumentDescription";
				this.AutocompleteBox.ItemFilter = SearchFilter;
			}
		}

		internal void SetParent( ScannerWindow mainWindow ) {
			this.mainWindow = mainWindow;
		}

		internal void ExpandSearch() {
			Common.ExpandPanel( this.Panel );
			this.searchExpanded = true;
			this.ImgSearchTab.Source = new BitmapImage( new Uri( Constants.Images.Close ) );
		}

		internal void CollapseSearch() {
			Common.CollapsePanel( this.Panel );
			this.searchExpanded = false;
			this.ImgSearchTab.Source = new BitmapImage( new Uri( Constants.Images.Search ) );
		}

		/**
		 *	EVENT HANDLERS
		 */

		private void SearchTabButton_OnMouseDown( object sender, MouseButtonEventArgs e ) {
			// The second click of a double-click has ClickCount 2 and is ignored, so a
			// double-click toggles the panel once rather than twice.
			if ( e.ClickCount < 2 && e.LeftButton == MouseButtonState.Pressed ) {
				if ( !this.searchExpanded ) {
					this.ExpandSearch();
				} else {
					this.CollapseSearch();
				}
			}
		}


		private void BtnClear_OnClick( object sender, RoutedEventArgs e ) {
			this.AutocompleteBox.Text = string.Empty;
			this.mainWindow.PageScanner.FilterConditions.InstrumentFilters.Clear();

			// Filters are written to the config file only while the Dashboard is the active
			// navigation item; on other pages the clear is not saved.
			if ( this.mainWindow.NavigationHandler.activeNavItem == Code.Data.Enums.Navigation.Dashboard ) {
				ConfigFileService.OverwriteConfig<FilterConditions>( "scannerfilters", this.mainWindow.PageScanner.FilterConditions );
			}
			if ( this.mainWindow.CustomListsAddWindow != null ) {
				this.mainWindow.CustomListsAddWindow.UpdateGrid();
			}
			this.mainWindow.PageScanner.ScannerGrid.FilterGrid();
		}

		private void AutocompleteBox_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
			var selectedItem = this.AutocompleteBox.SelectedItem as DataEntry;
			// A pick whose Symbol is already filtered is not added again, yet the grid is still
			// refreshed below.
			if ( selectedItem != null && this.mainWindow.PageScanner.FilterConditions.InstrumentFilters.All( x => x.Symbol != selectedItem.Symbol ) ) {
				this.mainWindow.PageScanner.FilterConditions.InstrumentFilters.Add( selectedItem );
			}

			if ( this.mainWindow.CustomListsAddWindow != null ) {
				this.mainWindow.CustomListsAddWindow.UpdateGrid();
			}

			this.mainWindow.PageScanner.ScannerGrid.FilterGrid();
		}

		private void AutocompleteBox_KeyDown( object sender, KeyEventArgs e ) {
			var textBox = (TextBox)this.AutocompleteBox.Template.FindName("PART_EditableTextBox", this.AutocompleteBox) ;
			if ( textBox != null ) {
				// When exactly one character is selected, Select(1, 0) replaces the selection with
				// a caret at position 1, wherever the selection was.
				if ( textBox.SelectionLength == 1 ) {
					textBox.Select( textBox.SelectionLength, 0 );
				}
			}
		}

		private void AutocompleteBox_Loaded( object sender, RoutedEventArgs e ) {
		}

		private void AutocompleteBox_MouseEnter( object sender, MouseEventArgs e ) {
			this.AutocompleteBox.BorderThickness = new Thickness( 0, 0, 0, 0 );
		}
	}
}
