/*
 * Code-behind for a tab that shows market breadth for one exchange index: four period cells
 * (weekly, daily, 240-minute, 60-minute) with bar text, colour, flash and peelback styling, plus
 * four gauge controls. The constructor fills the title and the paragraph popup, binds Info as
 * DataContext and calls SetBreadthValues. SetBreadthValues sets the price arrow, gives each gauge
 * the main window and index, fills the cells through SetCellValues, then pushes live breadth and
 * metrics from mainWindow.DataProvider into the gauges before initialising them. ResetGauges
 * zeroes the gauges and runs that path again. isGaugeClicked is shared by the two mouse-down
 * handlers so that a gauge press can suppress navigation from the surrounding border.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using log4net;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;
using static DRANOVAN.Scanner.Elements.Code.Helpers.Common;
using static DRANOVAN.Scanner.Elements.Code.Helpers.Constants;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
	public partial class BreadthTab
	{
		private static readonly ILog log = LogHelper.GetLogger();

		/// <summary>
		/// Shared with every gauge and chart window; it supplies the data provider, the ribbon, the
		/// scanner page and navigation.
		/// </summary>
		private ScannerWindow mainWindow;

		internal BreadthTabInfo Info { get; set; }

		/// <summary>
		/// Set by BreadthGauge_OnMouseDown and cleared by Border_OnMouseDown after every press, so
		/// one gauge press suppresses only one border navigation.
		/// </summary>
		private bool isGaugeClicked = false;

		public BreadthTab(ScannerWindow mainWindow, BreadthTabInfo info)
		{
			this.mainWindow = mainWindow;
			// Named elements such as lblTitle exist only after InitializeComponent, so it must run
			// before any of them is touched.
			this.InitializeComponent();
			Info = info;
			lblTitle.Content = Info.BreadthData.UserFriendlyTitle;

			LblBreadthTitle.Content = string.Empty;
			TbxBreadthParagraph.Text = string.Empty;
			BtnBreadthParagraph.Visibility = Visibility.Hidden;

			// This is only the initial popup content. SetBreadthValues overwrites it when live
			// breadth data exists for the index.
			if (!string.IsNullOrEmpty(Info.BreadthData.Paragraph))
			{
				LblBreadthTitle.Content = info.BreadthData.Title;
				TbxBreadthParagraph.Text = info.BreadthData.Paragraph;
				BtnBreadthParagraph.Visibility = Visibility.Visible;
			}
			// XAML bindings on this tab resolve against Info from here on.
			DataContext = Info;

			SetBreadthValues(Info.BreadthData.Index);
		}

		/// <summary>
		/// Runs from the constructor and from ResetGauges, so it must be repeatable: visibility,
		/// gauge wiring and popup text are all set again on each call.
		/// </summary>
		private void SetBreadthValues(int index)
		{
			ImgUp.Visibility = Visibility.Hidden;
			ImgDown.Visibility = Visibility.Hidden;

			// Both arrows were hidden above, so exactly one ends up visible.
			if (Info.IsPriceUp)
			{
				ImgUp.Visibility = Visibility.Visible;
			}
			else
			{
				ImgDown.Visibility = Visibility.Visible;

			}

			BreadthWeekly.SetMainWindow(mainWindow);
			BreadthDaily.SetMainWindow(mainWindow);
			Breadth240.SetMainWindow(mainWindow);
			Breadth60.SetMainWindow(mainWindow);

			// Gauges get the index even when no live breadth data is found below.
			BreadthWeekly.ExchangeIndex = index;
			BreadthDaily.ExchangeIndex = index;
			Breadth240.ExchangeIndex = index;
			Breadth60.ExchangeIndex = index;
			SetCellValues();

			// SingleOrDefault gives null when nothing matches and throws when two entries share
			// the index. ExchangeMetrics is null-conditional, so a missing collection just leaves
			// historicalBreadth null.
			var marketBreadthData = this.mainWindow.DataProvider.MarketBreadth.SingleOrDefault(x => x.Index == index);
			var historicalBreadth = mainWindow.DataProvider.ExchangeMetrics?.SingleOrDefault(x => x.ExchangeIndex == index);

			// Without live data the popup keeps its constructor content, and the gauges keep
			// earlier values and are not initialised here.
			if (marketBreadthData != null)
			{
				LblBreadthTitle.Content = string.Empty;
				TbxBreadthParagraph.Text = string.Empty;
				BtnBreadthParagraph.Visibility = Visibility.Hidden;

				if (!string.IsNullOrEmpty(marketBreadthData.Paragraph))
				{
					LblBreadthTitle.Content = marketBreadthData.Title;
					TbxBreadthParagraph.Text = marketBreadthData.Paragraph;
					BtnBreadthParagraph.Visibility = Visibility.Visible;
				}
				BreadthWeekly.BreadthData = marketBreadthData;
				BreadthDaily.BreadthData = marketBreadthData;
				Breadth240.BreadthData = marketBreadthData;
				Breadth60.BreadthData = marketBreadthData;

				// When no metrics match, each gauge keeps whatever Metrics it already held.
				if (historicalBreadth != null)
				{
					BreadthWeekly.Metrics = historicalBreadth;
					BreadthDaily.Metrics = historicalBreadth;
					Breadth240.Metrics = historicalBreadth;
					Breadth60.Metrics = historicalBreadth;
				}

				BreadthWeekly.Exchange = marketBreadthData.Title;
				BreadthDaily.Exchange = marketBreadthData.Title;
				Breadth240.Exchange = marketBreadthData.Title;
				Breadth60.Exchange = marketBreadthData.Title;

				// InitGauge runs last, after BreadthData, Metrics and Exchange have been assigned.
				BreadthWeekly.InitGauge();
				BreadthDaily.InitGauge();
				Breadth240.InitGauge();
				Breadth60.InitGauge();
			}
		}

		/// <summary>
		/// Text and colour are set for all four periods even when a PeriodInfo is null: GetBarsText
		/// then yields an empty string and GetCellColor yields grey. Flash, peelback and the top,
		/// centre and bottom labels are set only for non-null periods.
		/// </summary>
		private void SetCellValues()
		{
			WeeklyBars.Text = GetBarsText(Info.BreadthData.WeeklyOriginal);
			DailyBars.Text = GetBarsText(Info.BreadthData.DailyOriginal);
			Min240Bars.Text = GetBarsText(Info.BreadthData.Minutes240Original);
			Min60Bars.Text = GetBarsText(Info.BreadthData.Minutes60Original);
			// ColorConverter parses the hex string from GetCellColor, and the same colour is used
			// for both the border and the bar text of a cell.
			WeeklyBackground.BorderBrush = new SolidColorBrush((Color) ColorConverter.ConvertFromString(GetCellColor(Info.BreadthData.WeeklyOriginal)));
			DailyBackground.BorderBrush = new SolidColorBrush((Color) ColorConverter.ConvertFromString(GetCellColor(Info.BreadthData.DailyOriginal)));
			Min240Background.BorderBrush = new SolidColorBrush((Color) ColorConverter.ConvertFromString(GetCellColor(Info.BreadthData.Minutes240Original)));
			Min60Background.BorderBrush = new SolidColorBrush((Color) ColorConverter.ConvertFromString(GetCellColor(Info.BreadthData.Minutes60Original)));
			WeeklyBars.Foreground = new SolidColorBrush((Color) ColorConverter.ConvertFromString(GetCellColor(Info.BreadthData.WeeklyOriginal)));
			DailyBars.Foreground = new SolidColorBrush((Color) ColorConverter.ConvertFromString(GetCellColor(Info.BreadthData.DailyOriginal)));
			Min240Bars.Foreground = new SolidColorBrush((Color) ColorConverter.ConvertFromString(GetCellColor(Info.BreadthData.Minutes240Original)));
			Min60Bars.Foreground = new SolidColorBrush((Color) ColorConverter.ConvertFromString(GetCellColor(Info.BreadthData.Minutes60Original)));

			if (Info.BreadthData.WeeklyOriginal != null)
			{
				SetCellFlash(Info.BreadthData.WeeklyOriginal, WeeklyBackground);
				SetCellPeelback(Info.BreadthData.WeeklyOriginal, WeeklyPeelback);
				LblWTop.Text = Info.BreadthData.WeeklyOriginal.Top.ToString();
				LblWCtr.Text = Info.BreadthData.WeeklyOriginal.Center.ToString();
				LblWBot.Text = Info.BreadthData.WeeklyOriginal.Bottom.ToString();
			}

			if (Info.BreadthData.DailyOriginal != null)
			{
				SetCellFlash(Info.BreadthData.DailyOriginal, DailyBackground);
				SetCellPeelback(Info.BreadthData.DailyOriginal, DailyPeelback);
				LblDTop.Text = Info.BreadthData.DailyOriginal.Top.ToString();
				LblDCtr.Text = Info.BreadthData.DailyOriginal.Center.ToString();
				LblDBot.Text = Info.BreadthData.DailyOriginal.Bottom.ToString();
			}

			if (Info.BreadthData.Minutes240Original != null)
			{
				SetCellFlash(Info.BreadthData.Minutes240Original, Min240Background);
				SetCellPeelback(Info.BreadthData.Minutes240Original, Min240Peelback);
				Lbl240Top.Text = Info.BreadthData.Minutes240Original.Top.ToString();
				Lbl240Ctr.Text = Info.BreadthData.Minutes240Original.Center.ToString();
				Lbl240Bot.Text = Info.BreadthData.Minutes240Original.Bottom.ToString();
			}

			if (Info.BreadthData.Minutes60Original != null)
			{
				SetCellFlash(Info.BreadthData.Minutes60Original, Min60Background);
				SetCellPeelback(Info.BreadthData.Minutes60Original, Min60Peelback);
				Lbl60Top.Text = Info.BreadthData.Minutes60Original.Top.ToString();
				Lbl60Ctr.Text = Info.BreadthData.Minutes60Original.Center.ToString();
				Lbl60Bot.Text = Info.BreadthData.Minutes60Original.Bottom.ToString();
			}

		}

		/// <summary>
		/// Needs an exact, case-sensitive "new box", unlike GetCellColor, which lowercases and uses
		/// Contains. The style is only ever applied here, never removed.
		/// </summary>
		private void SetCellPeelback(PeriodInfo info, Border panel)
		{
			if (info.Position == "new box")
			{
				panel.Style = (Style) Resources["Peelback"];
			}
		}

		/// <summary>
		/// The blink storyboards are shared resources, so each one is retargeted to this cell
		/// before it starts. A FlashInfo value other than the two names starts no animation.
		/// </summary>
		private void SetCellFlash(PeriodInfo info, Border cell)
		{
			if (info.FlashInfo == "TopFlash")
			{
				Storyboard storyboard = (Storyboard) Resources["BlinkTop"];
				Storyboard.SetTarget(storyboard, cell);
				cell.BeginStoryboard(storyboard);
			}
			if (info.FlashInfo == "BottomFlash")
			{
				Storyboard storyboard = (Storyboard) Resources["BlinkBottom"];
				Storyboard.SetTarget(storyboard, cell);
				cell.BeginStoryboard(storyboard);
			}
		}

		/// <summary>
		/// Returns a hex colour string: a shade of light green for top, long or above-box
		/// positions, light red for bottom, short or below-box positions, grey for a null info or
		/// any other position, and black if an exception is caught.
		/// </summary>
		private string GetCellColor(PeriodInfo info)
		{
			try
			{
				if (info != null)
				{
					var movement = info.Top - info.Bottom;
					var position = info.Position.ToLower();
					// A new box is classed by where the price sits. Above Top or below Bottom
					// becomes nbAbove or nbBelow; a price inside the box keeps the lowercased text
					// and usually falls through to grey.
					if (position.Contains("new box"))
					{
						if (info.Price > info.Top)
						{
							position = "nbAbove";
						}
						else if (info.Price < info.Bottom)
						{
							position = "nbBelow";
						}
					}
					if (position.Contains(".top") || position.Contains("long") || position == "nbAbove")
					{
						// The distance past Top is a percentage of the box height and scales the
						// brightness factor, which is capped at -0.3 from 150% up. Example: Top
						// 110, Bottom 100, Price 115 gives 5/10*100 = 50, and -0.3*50/150 = -0.1.
						double percentage = (double) (((info.Price - info.Top) / movement) * 100);

						var opacity = 0d;
						var maxPercentage = 150d;

						if (percentage >= maxPercentage)
						{
							opacity = -0.3;
						}
						else
						{
							opacity = (-0.3 * percentage) / maxPercentage;
						}
						var color = ChangeColorBrightness(Constants.Colors.LightGreen, opacity);
						return color.ToString();
					}
					else if (position.Contains(".bot") || position.Contains("short") || position == "nbBelow")
					{
						// Mirrors the green branch, measuring how far the price is below Bottom
						// instead. A price still inside the box gives a negative percentage and so
						// a positive factor.
						double percentage = (double) (((info.Bottom - info.Price) / movement) * 100);
						var opacity = 0d;
						var maxPercentage = 150d;

						if (percentage >= maxPercentage)
						{
							opacity = -0.3;
						}
						else
						{
							opacity = (-0.3 * percentage) / maxPercentage;
						}
						var color = ChangeColorBrightness(Constants.Colors.LightRed, opacity);
						return color.ToString();
					}
				}
			}
			catch (Exception e)
			{
				log.Error(e);
				return "#000000";
			}
			return "#6B6B6B";
		}

		/// <summary>
		/// Builds the bar label from Position, Bars, BoxValue and PreviousTrend. A null info or
		/// Position throws and is caught, giving an empty string. Example: Position "x.top", Bars
		/// 5, BoxValue Top, PreviousTrend 1 gives "TOP 5 ▲".
		/// </summary>
		private string GetBarsText(PeriodInfo info)
		{
			try
			{
				string position = info.Position.ToLower();
				string bars = string.Empty;

				if (info.Bars != null)
				{
					bars = info.Bars.ToString();
				}
				// "top" is tested before "bot", so a position containing both is labelled TOP.
				if (position.Contains("top"))
				{
					if (info.BoxValue == BoxValues.Top)
					{
						if (info.PreviousTrend == 1)
						{
							return string.Format("TOP {0} ▲", bars);
						}
						if (info.PreviousTrend == -1)
						{
							return string.Format("TOP {0} ▼", bars);
						}
					}
					return string.Format("TOP {0}", bars);
				}
				else if (position.Contains("bot"))
				{
					if (info.BoxValue == BoxValues.Bottom)
					{
						if (info.PreviousTrend == 1)
						{
							return string.Format("BOTTOM {0} ▲", bars);
						}
						if (info.PreviousTrend == -1)
						{
							return string.Format("BOTTOM {0} ▼", bars);
						}
					}
					return string.Format("BOTTOM {0}", bars);
				}
				else if (position.Equals("null") || position.Equals("exit"))
				{
					return string.Empty;
				}
				else
				{
					// Other positions show only the bar count, with a trend arrow just for Neutral
					// or NewInside boxes; a PreviousTrend other than 1 or -1 gives no arrow.
					if (info.BoxValue == BoxValues.Neutral || info.BoxValue == BoxValues.NewInside)
					{
						if (info.PreviousTrend == 1)
						{
							return string.Format("{0} ▲", bars);
						}
						if (info.PreviousTrend == -1)
						{
							return string.Format("{0} ▼", bars);
						}
					}
					return bars;
				}
			}
			catch (Exception e)
			{
				log.Error("Error:", e);
				return string.Empty;
			}
		}

		/// <summary>
		/// The gauges are zeroed first so that SetBreadthValues redraws them from the current
		/// provider data.
		/// </summary>
		internal void ResetGauges()
		{
			BreadthWeekly.ResetGaugeTo0();
			BreadthDaily.ResetGaugeTo0();
			Breadth240.ResetGaugeTo0();
			Breadth60.ResetGaugeTo0();
			SetBreadthValues(Info.BreadthData.Index);
		}

		/// <summary>
		/// Applies the current Info.ForegroundColor to the title.
		/// </summary>
		internal void ResetColor()
		{
			lblTitle.Foreground = new SolidColorBrush(Info.ForegroundColor);
		}

		private void BreadthGauge_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			isGaugeClicked = true;
		}

		private void BtnCloseParagraph_OnClick(object sender, RoutedEventArgs e)
		{
			// To avoid mouse event on the Cell.
			PopBreadthParagraph.IsOpen = false;
			e.Handled = true;
		}

		/// <summary>
		/// Unless a gauge press came first, pressing the tab selects this index in the ribbon
		/// breadth section. It then replaces the scanner filter with a fresh one that holds only
		/// this title as its category, and opens the heatmap scanner page. The filter is built
		/// completely before SetSettingsValues and navigation run.
		/// </summary>
		private void Border_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (!isGaugeClicked)
			{
				mainWindow.PageScanner.Ribbon.SectionBreadth.CbxMetrics.SelectedValue = Info.BreadthData.Index;
				mainWindow.PageScanner.Ribbon.SectionBreadth.SetBreadthValues(Info.BreadthData.Index);
				mainWindow.PageScanner.FilterConditions = new FilterConditions(mainWindow.ApplicationSettings, false);
				mainWindow.PageScanner.FilterConditions.CategoryFilters.Clear();
				mainWindow.PageScanner.FilterConditions.CategoryFilters.Add((Info.BreadthData.Title));
				mainWindow.PageScanner.SetSettingsValues();
				mainWindow.NavigationHandler.ShowHeatmapScannerPage();
			}
			isGaugeClicked = false;
		}

		private void BtnBreadthParagraph_OnClick(object sender, RoutedEventArgs e)
		{
			// Toggles the paragraph popup open or closed.
			if(PopBreadthParagraph.IsOpen)
			{
				PopBreadthParagraph.IsOpen = false;
				return;
			}
			PopBreadthParagraph.IsOpen = true;
		}

		private void BtnPriceChart_OnClick(object sender, RoutedEventArgs e)
		{
			// Opens a daily price chart for the index symbol, owned by the main window.
			var window = new ChartPriceWindow(mainWindow, Info.BreadthData.Symbol, Code.Data.Enums.Timeframes.Daily)
			{
				Owner = mainWindow
			};
			window.Show();
		}

		private void BtnChart_OnClick(object sender, RoutedEventArgs e)
		{
			// data is null when no entry has this symbol and is passed on as is. SingleOrDefault
			// throws if two entries share the symbol.
			DataEntry data = mainWindow.DataProvider.DataList.SingleOrDefault(x => x.Symbol == Info.BreadthData.Symbol);
			var window = new ChartLandscapeWindow(mainWindow, data)
			{
				Owner = mainWindow
			};
			window.Show();
		}

		private void BreadthWeekly_Loaded(object sender, RoutedEventArgs e)
		{

		}

		private void BreadthDaily_Loaded(object sender, RoutedEventArgs e)
		{

		}
	}
}
