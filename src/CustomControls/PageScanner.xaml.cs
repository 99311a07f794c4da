/*
 * The scanner page of the window, built the same way as the matrix page. Initialize creates a
 * scanner-mode filter, takes the scanner column list and prepares the grid, the ribbon and the
 * message section. Update refreshes those three and then updates every open breadth, landscape or
 * price chart window, each matched by its exact type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls {
	public partial class PageScanner : UserControl {
		private ScannerWindow mainWindow;

		public FilterConditions FilterConditions { get; set; }
		public List<int> ColumnsList { get; set; }

		public PageScanner() {
			this.InitializeComponent();
		}

		internal void Initialize(ScannerWindow mainWindow) {
			this.mainWindow = mainWindow;
			// The false flag selects scanner mode for the filter and for the ribbon below, while
			// the matrix page passes true.
			this.FilterConditions = new FilterConditions(this.mainWindow.ApplicationSettings, false);
			this.ColumnsList = this.mainWindow.DataProvider.ColumnsList;

			this.ScannerGrid.Initialize(this.mainWindow);
			this.Ribbon.Initialize(this.mainWindow, false);
			this.SectionMessages.Initialize(this.mainWindow);
			// The breadth section set the "still retrieving" tooltips; the history comes with the first read.
			if(this.mainWindow.DataProvider.ExchangeMetrics != null) {
				this.UpdateBreadthTooltips();
			}
		}

		internal void Update() {
			// The grid and the messages update before the ribbon, and the open charts follow.
			this.ScannerGrid.Update();
			this.SectionMessages.Update();
			this.Ribbon.Update(false);

			foreach(var window in this.mainWindow.OpenCharts) {
				if(typeof(ChartBreadthWindow) == window.GetType()) {
					var chartBreadth = window as ChartBreadthWindow;
					this.Ribbon.SectionBreadth.UpdateChart(chartBreadth);
				}

				if(typeof(ChartLandscapeWindow) == window.GetType()) {
					var chartLandscape = window as ChartLandscapeWindow;
					// The chart is rebound by symbol to the record in the new data list. No match
					// leaves Data null, and a duplicate symbol makes SingleOrDefault throw.
					chartLandscape.Data = this.mainWindow.DataProvider.DataList.SingleOrDefault(x => x.Symbol == chartLandscape.Data?.Symbol);
					chartLandscape.UpdateChart();
				}

				if(typeof(ChartPriceWindow) == window.GetType()) {
					var chartPrice = window as ChartPriceWindow;
					if(chartPrice != null) {
						chartPrice.UpdateChartInfo();
					}
				}
			}
		}

		internal void DelayedUpdate() {
		}

		/// <summary>
		/// Once exchange metrics exist, the four breadth timeframe tooltips switch from the
		/// retrieving text to the chart prompt.
		/// </summary>
		internal void UpdateBreadthTooltips() {
			this.Ribbon.SectionBreadth.BreadthRibbonWeekly.Border.ToolTip = "Click to display DRANOVAN Breadth chart";
			this.Ribbon.SectionBreadth.BreadthRibbonDaily.Border.ToolTip = "Click to display DRANOVAN Breadth chart";
			this.Ribbon.SectionBreadth.BreadthRibbon240.Border.ToolTip = "Click to display DRANOVAN Breadth chart";
			this.Ribbon.SectionBreadth.BreadthRibbon60.Border.ToolTip = "Click to display DRANOVAN Breadth chart";
		}

		/// <summary>
		/// Refreshes the sorting section and then its sorting panel from the stored settings.
		/// </summary>
		internal void SetSettingsValues() {
			this.Ribbon.SectionSorting.SetSettingsValues();
			this.Ribbon.SectionSorting.SortingPanel.SetSettingsValues();
		}

		/// <summary>
		/// Opens the link through the shell and marks the event handled, so the hyperlink does not
		/// navigate itself as well.
		/// </summary>
		private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e) {
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
			e.Handled = true;
		}

		private void Ribbon_Loaded(object sender, RoutedEventArgs e) {
		}
	}
}
