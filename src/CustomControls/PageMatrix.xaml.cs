/*
 * The matrix page of the scanner window. Initialize creates a matrix-mode filter, takes the matrix
 * column list and prepares the grid, the ribbon and the message section. Update refreshes those
 * three in that order and then brings each open chart window up to date. Breadth charts redraw
 * through the ribbon's breadth section, landscape charts rebind to the current record with the
 * same symbol, and price charts refresh their info.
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
	public partial class PageMatrix {
		private ScannerWindow mainWindow;

		public FilterConditions FilterConditions { get; set; }
		public List<int> ColumnsList { get; set; }

		public int BetaVal { get; set; }

		public PageMatrix() {
			InitializeComponent();
		}

		internal void Initialize(ScannerWindow mainWindow) {
			this.mainWindow = mainWindow;
			// Each Initialize resets BetaVal to 5 and creates a new FilterConditions. The true
			// flag selects matrix mode, here and in the ribbon, while the scanner page passes
			// false.
			this.BetaVal = 5;
			this.FilterConditions = new FilterConditions(this.mainWindow.ApplicationSettings, true);
			this.ColumnsList = this.mainWindow.DataProvider.ColumnsListMatrix;

			this.MatrixGrid.Initialize(this.mainWindow);
			this.Ribbon.Initialize(this.mainWindow, true);
			this.SectionMessages.Initialize(this.mainWindow);
			// The breadth section set the "still retrieving" tooltips; the history comes with the first read.
			if(this.mainWindow.DataProvider.ExchangeMetrics != null) {
				this.UpdateBreadthTooltips();
			}
		}

		/// <summary>
		/// The ribbon is updated after the grid and the messages. Charts are matched by exact type,
		/// so a subclass of these windows gets no update.
		/// </summary>
		internal void Update() {
			this.MatrixGrid.Update(true);
			this.SectionMessages.Update();
			this.Ribbon.Update(true);

			foreach(var window in this.mainWindow.OpenCharts) {
				if(typeof(ChartBreadthWindow) == window.GetType()) {
					ChartBreadthWindow chartBreadth = window as ChartBreadthWindow;
					this.Ribbon.SectionBreadth.UpdateChart(chartBreadth);
				}

				if(typeof(ChartLandscapeWindow) == window.GetType()) {
					ChartLandscapeWindow chartLandscape = window as ChartLandscapeWindow;
					// The chart is rebound to the record in the new data list that has its symbol.
					// If nothing matches, or its Data was already null, Data becomes null before
					// UpdateChart. If two records share the symbol, SingleOrDefault throws.
					chartLandscape.Data = this.mainWindow.DataProvider.DataList.SingleOrDefault(x => x.Symbol == chartLandscape.Data?.Symbol);
					chartLandscape.UpdateChart();
				}

				if(typeof(ChartPriceWindow) == window.GetType()) {
					ChartPriceWindow chartPrice = window as ChartPriceWindow;
					if(chartPrice != null) {
						chartPrice.UpdateChartInfo();
					}
				}
			}
		}

		internal void DelayedUpdate() {
		}

		/// <summary>
		/// Replaces the retrieving tooltips on all four breadth timeframes once exchange metrics
		/// exist.
		/// </summary>
		internal void UpdateBreadthTooltips() {
			this.Ribbon.SectionBreadth.BreadthRibbonWeekly.Border.ToolTip = "Click to display DRANOVAN Breadth chart";
			this.Ribbon.SectionBreadth.BreadthRibbonDaily.Border.ToolTip = "Click to display DRANOVAN Breadth chart";
			this.Ribbon.SectionBreadth.BreadthRibbon240.Border.ToolTip = "Click to display DRANOVAN Breadth chart";
			this.Ribbon.SectionBreadth.BreadthRibbon60.Border.ToolTip = "Click to display DRANOVAN Breadth chart";
		}

		/// <summary>
		/// Pushes stored settings into the matrix settings section and its sorting panel, then
		/// refreshes the top-signals section.
		/// </summary>
		internal void SetSettingsValues() {
			this.Ribbon.SectionMatrixSettings.SetSettingsValues();
			this.Ribbon.SectionMatrixSettings.SortingPanel.SetSettingsValues();
			this.Ribbon.SectionMatrixTopSignals.Update();
		}

		/// <summary>
		/// Opens the link through the shell in the default handler and marks the event handled, so
		/// the hyperlink does not also navigate by itself.
		/// </summary>
		private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e) {
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
			e.Handled = true;
		}

		private void Ribbon_Loaded(object sender, RoutedEventArgs e) {
		}
	}
}
