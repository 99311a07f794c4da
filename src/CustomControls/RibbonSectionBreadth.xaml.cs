/*
 * Shows breadth data for one exchange picked in the CbxMetrics combo box. A choice goes through
 * SetBreadthValues, which looks up the matching current entry in MarketBreadth (by Index) and
 * historical entry in ExchangeMetrics (by ExchangeIndex). It hands these to the weekly, daily, 240
 * and 60 gauge ribbons, and fills the four period cells with bars text, colours, flashes and
 * top/center/bottom levels. Initialize must run first, because it stores the main window that
 * every later method reads through. Update and PopulateGaugesHistoricalData re-read the window's
 * data provider and redraw the current choice. The chart buttons use ExchangeSymbol, which is set
 * by the last successful selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using log4net;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;


namespace DRANOVAN.Scanner.Elements.CustomControls
{
	public partial class RibbonSectionBreadth : UserControl
	{
		private static readonly ILog log = LogHelper.GetLogger();

		/// <summary>
		/// Set only in Initialize; all later calls that reach the data provider, page grids or
		/// chart windows go through it.
		/// </summary>
		private ScannerWindow mainWindow;

		internal List<ExchangeCurrentBreadthData> MarketBreadth { get; private set; }
		public List<HistoricalBreadth> ExchangeMetrics { get; private set; }

		/// <summary>
		/// Holds the Symbol of the last entry found by SetBreadthValues; both chart buttons open
		/// windows for this symbol.
		/// </summary>
		internal string ExchangeSymbol { get; set; }

		public RibbonSectionBreadth()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Resets the gauges and shows the loading tooltips before any data is chosen. Setting
		/// SelectedValue to 0 afterwards raises SelectionChanged, which calls SetBreadthValues(0)
		/// again with the list in place.
		/// </summary>
		internal void Initialize (ScannerWindow mainWindow)
		{
			this.mainWindow = mainWindow;

			MarketBreadth = this.mainWindow.DataProvider.MarketBreadth;
			ExchangeMetrics = this.mainWindow.DataProvider.ExchangeMetrics;

			BreadthRibbonWeekly.ResetGaugeTo0();
			BreadthRibbonDaily.ResetGaugeTo0();
			BreadthRibbon240.ResetGaugeTo0();
			BreadthRibbon60.ResetGaugeTo0();

			// On the first call nothing is selected yet, so -1 is passed. It sets the ribbons'
			// ExchangeIndex but draws data only if some entry has Index -1.
			if (CbxMetrics.SelectedValue == null)
			{
				SetBreadthValues(-1);
			}
			else
			{
				SetBreadthValues((int)CbxMetrics.SelectedValue);
			}

			BreadthRibbonWeekly.Border.ToolTip = @"Still retrieving historical data... Please wait...";
			BreadthRibbonDaily.Border.ToolTip = @"Still retrieving historical data... Please wait...";
			BreadthRibbon240.Border.ToolTip = @"Still retrieving historical data... Please wait...";
			BreadthRibbon60.Border.ToolTip = @"Still retrieving historical data... Please wait...";

			if (MarketBreadth != null)
			{
				CbxMetrics.ItemsSource = MarketBreadth.OrderBy(o => o.Index);
				CbxMetrics.DisplayMemberPath = @"Title";
				CbxMetrics.SelectedValuePath = @"Index";
				CbxMetrics.SelectedValue = 0;
			}
		}

		/// <summary>
		/// Takes fresh copies of the provider's lists. ExchangeMetrics keeps its previous value
		/// when the provider has none yet. The current choice is then redrawn, or index 0 if
		/// nothing is selected.
		/// </summary>
		internal void Update()
		{
			MarketBreadth = new List<ExchangeCurrentBreadthData>(mainWindow.DataProvider.MarketBreadth);
			if (mainWindow.DataProvider.ExchangeMetrics != null)
			{
				ExchangeMetrics = new List<HistoricalBreadth>(mainWindow.DataProvider.ExchangeMetrics);
			}

			if (CbxMetrics.SelectedValue != null)
				SetBreadthValues((int)CbxMetrics.SelectedValue);
			else
				SetBreadthValues(0);
		}

		/// <summary>
		/// Matches Position exactly and case-sensitively against "new box", unlike GetCellColor,
		/// which lowercases first and uses Contains.
		/// </summary>
		private void SetCellPeelback (PeriodInfo info, Border panel)
		{
			if (info.Position == "new box")
			{
				panel.Style = (Style)Resources["Peelback"];
			}
			else
			{
				panel.Style = (Style)Resources[""];
			}
		}

		/// <summary>
		/// Retargets the shared BlinkTop or BlinkBottom storyboard resource to the given cell
		/// before starting it. Any other FlashInfo value starts no animation.
		/// </summary>
		private void SetCellFlash (PeriodInfo info, Border cell)
		{
			if (info.FlashInfo == "TopFlash")
			{
				var sb = (Storyboard)Resources["BlinkTop"];
				Storyboard.SetTarget(sb, cell);

				cell.BeginStoryboard(sb);
			}
			if (info.FlashInfo == "BottomFlash")
			{
				var sb = (Storyboard)Resources["BlinkBottom"];
				Storyboard.SetTarget(sb, cell);

				cell.BeginStoryboard(sb);
			}
		}

		/// <summary>
		/// Returns a colour string for ColorConverter. Above-the-box positions get LightGreen and
		/// below-the-box positions get LightRed. Both are darkened by up to 30% in proportion to
		/// how far Price lies outside the box, measured in percent of box height. A null info, or a
		/// position matching neither side, gives "#6B6B6B". Any exception is logged and gives
		/// "#000000".
		/// </summary>
		private string GetCellColor (PeriodInfo info)
		{
			try
			{
				if (info != null)
				{
					var h = info.Top - info.Bottom;

					var pos = info.Position.ToLower();

					// A "new box" becomes nbAbove or nbBelow only when Price is outside
					// Top..Bottom. Inside the box it matches neither branch below and falls
					// through to grey.
					if (pos.Contains("new box"))
					{
						if (info.Price > info.Top)
						{
							pos = "nbAbove";
						}
						else if (info.Price < info.Bottom)
						{
							pos = "nbBelow";
						}
					}

					double x;
					double f = 0;
					double interpolationOffset = 150;
					Color outputColor;
					if (pos.Contains(".top") || pos.Contains("long") || pos == "nbAbove")
					{
						x = (double)(info.Price - info.Top);
						// Example: Top 110, Bottom 100, Price 115 gives x 5, h 10 and offset 50.
						// Then f is -0.3 * 50 / 150 = -0.1, a 10% darker green.
						var offset = (double)((x / h) * 100);
						f = 0;

						// From 150 (Price at least one and a half box heights beyond the edge) the
						// darkening is capped at -0.3.
						if (offset >= interpolationOffset)
						{
							f = -0.3;
						}
						else
						{
							f = -0.3 * offset / interpolationOffset;
						}

						outputColor = Common.ChangeColorBrightness(Constants.Colors.LightGreen, f);
						return outputColor.ToString();
					}
					else if (pos.Contains(".bot") || pos.Contains("short") || pos == "nbBelow")
					{
						x = (double)(info.Bottom - info.Price);
						var offset = (double)((x / h) * 100);
						f = 0;

						if (offset >= interpolationOffset)
						{
							f = -0.3;
						}
						else
						{
							f = -0.3 * offset / interpolationOffset;
						}

						outputColor = Common.ChangeColorBrightness(Constants.Colors.LightRed, f);
						return outputColor.ToString();

					}
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
				return "#000000";
			}

			return "#6B6B6B";
		}

		/// <summary>
		/// Builds the cell caption from Position, the Bars count and an arrow for PreviousTrend 1
		/// or -1. "top" is tested before "bot". A null info throws inside the try and yields an
		/// empty string.
		/// </summary>
		private string GetBarsText (PeriodInfo info)
		{
			try
			{
				var pos = info.Position.ToLower();
				// When Bars is null the count is left empty. Example: BoxValue Top with
				// PreviousTrend 1 then gives "TOP  ▲", and with Bars 12 it gives "TOP 12 ▲".
				var value = string.Empty;
				if (info.Bars.HasValue)
				{
					value = info.Bars.ToString();
				}

				if (pos.Contains("top"))
				{
					// The arrow is added only when BoxValue agrees with the position. A top
					// position with any other BoxValue shows just "TOP n".
					if (info.BoxValue == BoxValues.Top)
					{

						if (info.PreviousTrend == 1)
						{
							return string.Format("TOP {0} ▲", value);
						}

						if (info.PreviousTrend == -1)
						{
							return string.Format("TOP {0} ▼", value);
						}
					}

					return string.Format("TOP {0}", value);
				}
				else if (pos.Contains("bot"))
				{
					if (info.BoxValue == BoxValues.Bottom)
					{

						if (info.PreviousTrend == 1)
						{
							return string.Format("BOTTOM {0} ▲", value);
						}

						if (info.PreviousTrend == -1)
						{
							return string.Format("BOTTOM {0} ▼", value);
						}
					}

					return string.Format("BOTTOM {0}", value);
				}
				else if (pos.Equals("null") || pos.Equals("exit"))
				{
					return string.Empty;
				}
				else
				{
					// Other positions show the bare count. An arrow is added only for Neutral or
					// NewInside boxes.
					if (info.BoxValue == BoxValues.Neutral || info.BoxValue == BoxValues.NewInside)
					{
						if (info.PreviousTrend == 1)
						{
							return string.Format("{0} ▲", value);
						}

						if (info.PreviousTrend == -1)
						{
							return string.Format("{0} ▼", value);
						}
					}

					return value;
				}
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Refreshes an open breadth chart from the current lists, matched by the ExchangeIndex the
		/// chart already holds. If no current entry matches, the chart keeps its data but is still
		/// redrawn. If one matches, HistoricalBreadth is replaced even when no metrics entry was
		/// found, which leaves it null.
		/// </summary>
		internal void UpdateChart(ChartBreadthWindow chartBreadth)
		{
			var currentBreadth = MarketBreadth.SingleOrDefault(x => x.Index == chartBreadth.HistoricalBreadth.ExchangeIndex);
			HistoricalBreadth metrics = null;
			if (ExchangeMetrics != null)
			{
				metrics = ExchangeMetrics.SingleOrDefault(x => x.ExchangeIndex == chartBreadth.HistoricalBreadth.ExchangeIndex);			
			}

			if (currentBreadth != null)
			{
				chartBreadth.CurrentBreadthData = currentBreadth;
				chartBreadth.HistoricalBreadth = metrics;

			}

			chartBreadth.UpdateChartInfo();
			chartBreadth.UpdateLayout();
		}

		/// <summary>
		/// Pushes one exchange's data into the ribbons and cells. SingleOrDefault throws if two
		/// entries share the index. When no entry matches, only the main window and ExchangeIndex
		/// are set on the ribbons.
		/// </summary>
		internal void SetBreadthValues(int index)
		{
			if (MarketBreadth != null)
			{
				BreadthRibbonWeekly.SetMainWindow(mainWindow);
				BreadthRibbonDaily.SetMainWindow(mainWindow);
				BreadthRibbon240.SetMainWindow(mainWindow);
				BreadthRibbon60.SetMainWindow(mainWindow);

				BreadthRibbonWeekly.ExchangeIndex = index;
				BreadthRibbonDaily.ExchangeIndex = index;
				BreadthRibbon240.ExchangeIndex = index;
				BreadthRibbon60.ExchangeIndex = index;

				var data = MarketBreadth.SingleOrDefault(x => x.Index == index);
				HistoricalBreadth tmpMetrics = null;
				if (ExchangeMetrics != null)
				{
					tmpMetrics = ExchangeMetrics.SingleOrDefault(x => x.ExchangeIndex == index);
				}

				if (data != null)
				{
					ExchangeSymbol = data.Symbol;

					// Title, paragraph and its button are cleared first, so an exchange without a
					// paragraph does not keep the previous one.
					LblBreadthTitle.Content = string.Empty;
					TbxBreadthParagraph.Text = string.Empty;
					BtnBreadthParagraph.Visibility = Visibility.Hidden;

					LblBreadthSectionTitle.Content = String.Format("DRANOVAN Breadth Charts and Odometers for {0}", data.Title);
					if (!string.IsNullOrEmpty(data.Paragraph))
					{
						LblBreadthTitle.Content = data.Title;
						TbxBreadthParagraph.Text = data.Paragraph;
						BtnBreadthParagraph.Visibility = Visibility.Visible;
					}

					BreadthRibbonWeekly.BreadthData = data;
					BreadthRibbonDaily.BreadthData = data;
					BreadthRibbon240.BreadthData = data;
					BreadthRibbon60.BreadthData = data;

					// Metrics are replaced only when found, so the ribbons keep earlier metrics
					// while historical data is still loading.
					if (tmpMetrics != null)
					{
						BreadthRibbonWeekly.Metrics = tmpMetrics;
						BreadthRibbonDaily.Metrics = tmpMetrics;
						BreadthRibbon240.Metrics = tmpMetrics;
						BreadthRibbon60.Metrics = tmpMetrics;
					}

					BreadthRibbonWeekly.Exchange = data.Title;
					BreadthRibbonDaily.Exchange = data.Title;
					BreadthRibbon240.Exchange = data.Title;
					BreadthRibbon60.Exchange = data.Title;

					// InitGauge runs after BreadthData, Metrics and Exchange are all assigned.
					BreadthRibbonWeekly.InitGauge();
					BreadthRibbonDaily.InitGauge();
					BreadthRibbon240.InitGauge();
					BreadthRibbon60.InitGauge();

					SetCellValues(data);
				}
			}
		}

		/// <summary>
		/// Text and colours are set for every period, and a null period gets grey. Flash, peelback
		/// and level labels are set only for non-null periods, so their labels keep their previous
		/// text otherwise.
		/// </summary>
		private void SetCellValues(ExchangeCurrentBreadthData data)
		{
			WeeklyBars.Text = GetBarsText(data.WeeklyOriginal);
			DailyBars.Text = GetBarsText(data.DailyOriginal);
			Min240Bars.Text = GetBarsText(data.Minutes240Original);
			Min60Bars.Text = GetBarsText(data.Minutes60Original);

			// GetCellColor is evaluated separately for the text and the border, and both get the
			// same colour.
			WeeklyBars.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(GetCellColor(data.WeeklyOriginal)));
			DailyBars.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(GetCellColor(data.DailyOriginal)));
			Min240Bars.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(GetCellColor(data.Minutes240Original)));
			Min60Bars.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(GetCellColor(data.Minutes60Original)));

			WeeklyBackground.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(GetCellColor(data.WeeklyOriginal)));
			DailyBackground.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(GetCellColor(data.DailyOriginal)));
			Min240Background.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(GetCellColor(data.Minutes240Original)));
			Min60Background.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(GetCellColor(data.Minutes60Original)));

			if (data.WeeklyOriginal != null)
			{
				SetCellFlash(data.WeeklyOriginal, WeeklyBackground);
				SetCellPeelback(data.WeeklyOriginal, WeeklyPeelback);

				LblWTop.Text = data.WeeklyOriginal.Top.ToString();
				LblWCtr.Text = data.WeeklyOriginal.Center.ToString();
				LblWBot.Text = data.WeeklyOriginal.Bottom.ToString();
			}

			if (data.DailyOriginal != null)
			{
				SetCellFlash(data.DailyOriginal, DailyBackground);
				SetCellPeelback(data.DailyOriginal, DailyPeelback);

				LblDTop.Text = data.DailyOriginal.Top.ToString();
				LblDCtr.Text = data.DailyOriginal.Center.ToString();
				LblDBot.Text = data.DailyOriginal.Bottom.ToString();
			}

			if (data.Minutes240Original != null)
			{
				SetCellFlash(data.Minutes240Original, Min240Background);
				SetCellPeelback(data.Minutes240Original, Min240Peelback);

				Lbl240Top.Text = data.Minutes240Original.Top.ToString();
				Lbl240Ctr.Text = data.Minutes240Original.Center.ToString();
				Lbl240Bot.Text = data.Minutes240Original.Bottom.ToString();
			}

			if (data.Minutes60Original != null)
			{
				SetCellFlash(data.Minutes60Original, Min60Background);
				SetCellPeelback(data.Minutes60Original, Min60Peelback);

				Lbl60Top.Text = data.Minutes60Original.Top.ToString();
				Lbl60Ctr.Text = data.Minutes60Original.Center.ToString();
				Lbl60Bot.Text = data.Minutes60Original.Bottom.ToString();
			}
		}

		/// <summary>
		/// Asks the provider to load historical metrics. Returns true once they exist, after giving
		/// the selected exchange's entry (possibly null) to every ribbon and refreshing the heat
		/// map. It casts CbxMetrics.SelectedValue to int, so a selection must already exist.
		/// </summary>
		internal bool PopulateGaugesHistoricalData()
		{
			mainWindow.DataProvider.PopulateMetricsData();

			if (mainWindow.DataProvider.ExchangeMetrics != null)
			{
				ExchangeMetrics = mainWindow.DataProvider.ExchangeMetrics;

				var tempMetrics =
					ExchangeMetrics.SingleOrDefault(x =>
						x.ExchangeIndex == (int)CbxMetrics.SelectedValue);

				BreadthRibbonWeekly.Metrics = tempMetrics;
				BreadthRibbonDaily.Metrics = tempMetrics;
				BreadthRibbon240.Metrics = tempMetrics;
				BreadthRibbon60.Metrics = tempMetrics;

				mainWindow.PageHeatGrid.RefreshHeatmap();

				return true;
			}

			return false;
		}

		#region EventHandler

		/// <summary>
		/// Skips null selections, which occur while the items are being replaced.
		/// </summary>
		private void CbxMetrics_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox cbx = sender as ComboBox;

			if (cbx != null)
				if (cbx.SelectedValue != null)
					SetBreadthValues((int)cbx.SelectedValue);
		}

		private void BtnBreadthParagraph_OnClick(object sender, RoutedEventArgs e)
		{
			// Clears the scanner grid's open paragraph before toggling this popup.
			mainWindow.PageScanner.ScannerGrid.OpenSymbolParagraph = null;
			if (PopBreadthParagraph.IsOpen)
			{
				PopBreadthParagraph.IsOpen = false;
			}
			else
			{
				PopBreadthParagraph.IsOpen = true;
			}
		}

		private void BtnCloseBreadthParagraph_OnClick(object sender, RoutedEventArgs e)
		{
			// Marked handled so the click does not also reach elements above the button.
			PopBreadthParagraph.IsOpen = false;
			e.Handled = true;
		}

		private void BtnCloseLegend_OnClick(object sender, RoutedEventArgs e)
		{
			PopLegend.IsOpen = false;
			e.Handled = true;
		}

		private void BtnLegend_OnClick(object sender, RoutedEventArgs e)
		{
			PopLegend.IsOpen = true;
		}

		private void BtnPriceChart_OnClick(object sender, RoutedEventArgs e)
		{
			var win = new ChartPriceWindow(mainWindow, ExchangeSymbol, Timeframes.Daily);
			win.Owner = mainWindow;
			win.Show();
		}

		private void BtnChart_OnClick(object sender, RoutedEventArgs e)
		{
			var de = mainWindow.DataProvider.DataList.SingleOrDefault(x => x.Symbol == ExchangeSymbol);

			var win = new ChartLandscapeWindow(mainWindow, de);
			win.Owner = mainWindow;
			win.Show();
		}

		/// <summary>
		/// UseShellExecute is set so the URI opens in the system's default handler rather than
		/// being started as an executable.
		/// </summary>
		private void Hyperlink_OnRequestNavigate (object sender, RequestNavigateEventArgs e)
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
			e.Handled = true;
		}

		private void BreadthRibbonWeekly_Loaded(object sender, RoutedEventArgs e)
		{

		}

		#endregion EventHandler
	}
}
