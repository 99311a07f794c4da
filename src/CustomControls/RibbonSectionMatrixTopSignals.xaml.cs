/*
 * Builds a short list of the strongest long and short trade signals from the matrix grid's data
 * and shows it through the "DataSource" view resource. Only entries matching the page's category
 * filters are considered. Initialize must run first, because SetValues does nothing while
 * pageMatrix is null, and Update rebuilds the list the same way. Selecting a row sends its symbol
 * and a timeframe chosen from its trade side to the matrix grid, then refreshes the charts panel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
	/// <summary>
	/// Interaction logic for RibbonSectionMatrixTopSignals.xaml
	/// </summary>
	public partial class RibbonSectionMatrixTopSignals : UserControl
	{
		private ScannerWindow mainWindow;
		private PageMatrix pageMatrix;
		
		private bool isResetingSettings;
		private bool isClearingSorting;

		public List<DataEntry> DataList { get; private set; }
		internal List<DataEntry> InitialDataList { get; set; }

		public RibbonSectionMatrixTopSignals()
		{
			InitializeComponent();
		}

		internal void Initialize(ScannerWindow mainWindow)
		{
			this.mainWindow = mainWindow;
			this.pageMatrix = this.mainWindow.PageMatrix;
			SetValues();
		}

		internal void Update()
		{
			SetValues();
		}

		private void SetValues()
		{
			var count = 5;
			if (pageMatrix != null)
			{
				// An entry passes if at least one of its categories is in the page's category
				// filters, so an entry with no categories never appears.
				var filteredList = pageMatrix.MatrixGrid.DataList.Where(x => x.Categories.Any(y => mainWindow.PageMatrix.FilterConditions.CategoryFilters.Contains(y))).ToList();
				
				// Longs need a signal, a ratio of at least 1 and a positive score, and are ranked
				// highest score first, up to count.
				var topLongPicks = filteredList.Where(x => ((x.TradeSide == TradeSides.DLong || x.TradeSide == TradeSides.WLong) && x.TradeSignal != TradeSignals.NONE && x.RiskRewardRatio >= 1 && x.Betas.QualityScore > 0)).OrderByDescending(x => x.Betas.QualityScore).Take(count).ToList();
				// Shorts mirror this with negative scores, sorted ascending so the most negative
				// come first; for example, -3 ranks before -1.
				var topShortPicks = filteredList.Where(x => ((x.TradeSide == TradeSides.DShort || x.TradeSide == TradeSides.WShort) && x.TradeSignal != TradeSignals.NONE && x.RiskRewardRatio >= 1 && x.Betas.QualityScore < 0)).OrderBy(x => x.Betas.QualityScore).Take(count).ToList();

				var signals = new List<DataEntry>();
				signals.AddRange(topLongPicks);
				signals.AddRange(topShortPicks);
				// Long scores are positive and short scores negative, so after this sort all longs
				// sit above all shorts; with count 5 there are at most 10 rows.
				signals = signals.OrderByDescending(x => x.Betas.QualityScore).ToList();

				DataList = new List<DataEntry>(signals);
				// This is a separate copy, so changes to the bound DataList do not alter it.
				InitialDataList = new List<DataEntry>(signals);
				((CollectionViewSource) FindResource("DataSource")).Source = DataList;
			}
		}

		private void DGTopPicks_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var selectedEntry = ((DataGrid) sender).SelectedItem as DataEntry;

			if (selectedEntry != null)
			{
				pageMatrix.MatrixGrid.ActiveSymbol = selectedEntry.Symbol;

				var selectedTimeframe = Timeframes.NULL;

				// Weekly sides map to Weekly, and NONE, daily and plain sides map to Daily. Any
				// other value leaves NULL, so the timeframe is kept but the charts are still
				// repopulated.
				switch (selectedEntry.TradeSide)
				{
					case TradeSides.WLong:
					case TradeSides.WShort:
						selectedTimeframe = Timeframes.Weekly;
						break;
					
					case TradeSides.NONE:
					case TradeSides.DLong:
					case TradeSides.DShort:
					case TradeSides.Long:
					case TradeSides.Short:
						selectedTimeframe = Timeframes.Daily;
						break;
				}

				if (selectedTimeframe != Timeframes.NULL)
				{
					// The grid timeframe is set before the chart call, which reads the grid's
					// TimeframeString.
					pageMatrix.MatrixGrid.Timeframe = selectedTimeframe;
					pageMatrix.MatrixGrid.PriceChart.SetTimeframe(pageMatrix.MatrixGrid.TimeframeString);
				}
				
				pageMatrix.MatrixGrid.PopulateChartsPanel();
			}
		}
	}
}
