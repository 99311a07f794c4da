/*
 * Builds a report from scan results as a semicolon-separated CSV with one row per entry and a Word
 * document filled from a template through Office automation. GenerateMatrixReport asks for a
 * folder, shows a progress window, renders daily and weekly price charts and a landscape card for
 * each entry off screen, then starts RenderDoc and writes the CSV. RenderDoc walks every content
 * control in the copied document and fills each one by its title from the current entry. Marker
 * controls titled "page_index_up" advance which entry is current. Charts are matched to entries by
 * symbol. The static window field is shared: GenerateMatrixReport creates it and RenderDoc closes
 * it after the document is saved.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Threading;
using DRANOVAN.Scanner.Elements.CustomControls;
using DRANOVAN.Scanner.Elements.CustomControls.SCXCharts;
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Windows;


namespace DRANOVAN.Scanner.Elements.Code.Helpers
{
    public static class Reports
    {
        /// <summary>
        /// Progress window shared between the two stages: set and shown by GenerateMatrixReport,
        /// closed at the end of RenderDoc, and replaced on every call.
        /// </summary>
        private static ReportsGenerationWindow window;
        /// <summary>
        /// Does nothing visible when data is empty or the dialog returns no path; a window is still
        /// created in both cases but never shown. The returned path is used as a folder, since both
        /// report files are combined into it.
        /// </summary>
        public static void GenerateMatrixReport(ScannerWindow mainWindow, List<DataEntry> data)
        {
            window = new ReportsGenerationWindow();
            if (data.Count > 0)
            {
                string path = Common.OpenSaveFileDlg();
                
                if (!string.IsNullOrEmpty(path))
                {
                    window.Show();
                    // Charts are built and laid out before either file is written, because
                    // RenderDoc later captures them as images, looked up by symbol.
                    List<PriceChartRenderingHolder> savedCharts = InitializePriceCharts(mainWindow, data);
                    List<ReportCSVEntry> exportList = new List<ReportCSVEntry>();
                    foreach (var item in data)
                    {
                        exportList.Add(new ReportCSVEntry(item));
                    }
                    string csvPath = Path.Combine(path, "DRANOVAN Profile Scanner Report.csv");
                    var basePath = csvPath;
                    int count = 1;
                    // Adds a counter before the extension until the name is free: "Report.csv"
                    // becomes "Report1.csv", then "Report2.csv". The base name is kept in basePath, so
                    // numbers are not stacked as in "Report12".
                    while (File.Exists(csvPath))
                    {
                        // Uses basePath, not csvPath, so each try starts from the plain name;
                        // count starts at 1, so the first free name gets no number when the plain
                        // name is unused.
                        csvPath = Path.Combine(Path.GetDirectoryName(basePath), Path.GetFileNameWithoutExtension(basePath) + count.ToString() + Path.GetExtension(basePath));
                        count++;
                    }
                    // RenderDoc is async void and starts with an await on a delay, so control
                    // comes back here at once and the CSV is written before any Word work begins;
                    // exceptions thrown after the delay do not reach this method.
                    RenderDoc(path, data, savedCharts);
                    ListToCSV(exportList, csvPath);
                }
                
            }
        }
        /// <summary>
        /// Writes one header line of public instance property names, then one line per item, all
        /// separated by ";". The same props array feeds header and rows, so the columns line up
        /// whatever order reflection returns. A null value becomes an empty field, and ";" inside a
        /// value becomes ".", so "a;b" is written as "a.b" and cannot split a column. StreamWriter
        /// replaces any file already at path.
        /// </summary>
        public static void ListToCSV<T>(IEnumerable<T> items, string path)
        {
            Type itemType = typeof(T);
            var props = itemType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            using (var sw = new StreamWriter(path))
            {
                sw.WriteLine(string.Join(";", props.Select(p => p.Name)));

                foreach (var item in items)
                {
                    sw.WriteLine(string.Join(";", props.Select(p => (p.GetValue(item, null) ?? string.Empty).ToString().Replace(";", "."))));
                }
            }
        }
        /// <summary>
        /// For each entry, builds a daily chart, a weekly chart and a landscape card, each hosted
        /// in its own Viewbox. Each is measured and arranged at 400x400 so it gets a layout without
        /// being placed in a window. Each of the three is in its own try block with an empty catch.
        /// A failure leaves that control uninitialized, but the holder is still added, so every
        /// entry gets exactly one holder.
        /// </summary>
        private static List<PriceChartRenderingHolder> InitializePriceCharts(ScannerWindow mainWindow, List<DataEntry> data)
        {
            List<PriceChartRenderingHolder> output = new List<PriceChartRenderingHolder>();
            foreach (var d in data)
            {
                CardChartLandscape card = new CardChartLandscape();
                CardPriceChart chartD = new CardPriceChart();
                CardPriceChart chartW = new CardPriceChart();
                Viewbox vbD = new Viewbox();
                Viewbox vbW = new Viewbox();
                Viewbox vbL = new Viewbox();

                try
                {
                    ChartPriceDataCollection dataD = new ChartPriceDataCollection();
                    // Bars are sorted by date before use, so the bar window chosen below is
                    // counted from the newest bar.
                    dataD.Data = mainWindow.DataProvider.GetPriceChartData(d.Symbol, "Daily").OrderBy(x => x.Date).ToList();
                    chartD.Initialize(mainWindow, true);
                    chartD.SetInitialData(dataD);
                    // The chart is sized 1580x1100 inside a 400x400 Viewbox, which scales it down
                    // to fit; the later image export comes from the chart itself.
                    chartD.Height = 1100;
                    chartD.Width = 1580;
                    vbD.Child = chartD;
                    vbD.Measure(new System.Windows.Size(400, 400));
                    vbD.Arrange(new Rect(0, 0, 400, 400));
                    vbD.UpdateLayout();

                    int chartBarsCount = 80;
                    int renderingFrom = 0;
                    // Shows only the newest 80 bars: with 200 bars, rendering goes from 120 to
                    // 200; with 50 bars, renderingFrom stays 0 and all 50 are drawn.
                    if (chartD.ActiveDataSet.Data.Count > chartBarsCount) renderingFrom = chartD.ActiveDataSet.Data.Count - chartBarsCount;
                    int renderingTo = chartD.ActiveDataSet.Data.Count;
                    int bars = chartD.ActiveDataSet.Data.Count;

                    chartD.RenderChart(renderingFrom, renderingTo, bars);
                    chartD.SCXPriceChart.StockChartX.IsChartScrollerVisible = false;
                }
                catch (Exception e)
                {

                }
                try
                {
                    ChartPriceDataCollection dataW = new ChartPriceDataCollection();
                    // Same steps as the daily chart, with weekly bars.
                    dataW.Data = mainWindow.DataProvider.GetPriceChartData(d.Symbol, "Weekly").OrderBy(x => x.Date).ToList();
                    chartW.Initialize(mainWindow, true);
                    chartW.SetInitialData(dataW);
                    chartW.Height = 1100;
                    chartW.Width = 1580;
                    vbW.Child = chartW;
                    vbW.Measure(new System.Windows.Size(400, 400));
                    vbW.Arrange(new Rect(0, 0, 400, 400));
                    vbW.UpdateLayout();

                    int chartBarsCount = 80;
                    int renderingFrom = 0;
                    // Same 80-bar window as the daily chart, counted on the weekly bar count.
                    if (chartW.ActiveDataSet.Data.Count > chartBarsCount) renderingFrom = chartW.ActiveDataSet.Data.Count - chartBarsCount;
                    int renderingTo = chartW.ActiveDataSet.Data.Count;
                    int bars = chartW.ActiveDataSet.Data.Count;

                    chartW.RenderChart(renderingFrom, renderingTo, bars);
                    chartW.SCXPriceChart.StockChartX.IsChartScrollerVisible = false;
                }
                catch (Exception e)
                {

                }
                try
                {
                    // The card is sized 250x320, matching the bitmap size RenderDoc later renders
                    // it into.
                    card.Width = 250;
                    card.Height = 320;
                    card.Initialize(mainWindow, d);
                    card.Update();
                    vbL.Child = card;
                    vbL .Measure(new System.Windows.Size(400, 400));
                    vbL.Arrange(new Rect(0, 0, 400, 400));
                    vbL.UpdateLayout();
                }
                catch(Exception e)
                {

                }

                // Holds the controls and their Viewboxes together under the entry's symbol;
                // RenderDoc finds this holder by symbol to export the images.
                var item = new PriceChartRenderingHolder()
                {
                    Symbol = d.Symbol,
                    ViewboxD = vbD,
                    ViewboxW = vbW,
                    ViewboxLandscape = vbL,
                    PriceChartD = chartD,
                    PriceChartW = chartW,
                    LandscapeChart = card
                };
                output.Add(item);
            }
            return output;
        }
        private static async void RenderDoc(string path, List<DataEntry> data, List<PriceChartRenderingHolder> charts)
        {
            // The rest of the method continues after this five-second delay; the method's caller
            // has already returned and written the CSV by then.
            await Task.Delay(TimeSpan.FromSeconds(5));
            if (!string.IsNullOrEmpty(path))
            {
                // Picks a free .docx name the same way the CSV name is chosen, starting from the
                // plain name.
                string docPath = Path.Combine(path, "DRANOVAN Profile Scanner Report.docx");
                var basePath = docPath;
                int count = 1;
                while (File.Exists(docPath))
                {
                    docPath = Path.Combine(Path.GetDirectoryName(basePath), Path.GetFileNameWithoutExtension(basePath) + count.ToString() + Path.GetExtension(basePath));
                    count++;
                }
                // The copy does not overwrite; the loop above has just picked a name that did not
                // exist, and a clash would throw here and end the method before Word is started.
                File.Copy(Constants.Paths.ReportTemplate, docPath, false);
                var word = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Documents docs = word.Documents;
                Microsoft.Office.Interop.Word.Document doc = docs.Open(docPath);
                var controls = new List<Microsoft.Office.Interop.Word.ContentControl>();
                // The marker is a plain-text content control added at the selection on the
                // document's last character.
                doc.Characters.Last.Select();
                var sc = doc.ActiveWindow.Selection;
                sc.ContentControls.Add(Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlText).Title = "page_index_up";

                // Before the copy, the template ends in a "page_index_up" marker; it is copied and
                // then pasted once per entry, so every pasted copy ends with the marker that
                // advances the entry index.
                doc.ActiveWindow.Selection.WholeStory();
                doc.ActiveWindow.Selection.Copy();
                // One paste per entry, so the pasted content is repeated data.Count times.
                for (var i = 0; i < data.Count; i++)
                    doc.ActiveWindow.Selection.Paste();

                // Controls are collected once, after all pastes, so the list covers every copy,
                // including content controls inside shapes.
                List<Microsoft.Office.Interop.Word.ContentControl> allContentControls = GetAllContentControls(doc);
                // Index of the entry being filled. Controls before a marker are filled from
                // data[index]; the marker then colors that entry's table and moves on to the next
                // entry.
                var index = 0;
                foreach (Microsoft.Office.Interop.Word.ContentControl control in allContentControls)
                {
                    // Each control has its own try block: any failure, such as an index past the
                    // end of data or a missing chart, is logged and the loop moves on to the next
                    // control.
                    try
                    {
                        string title = control.Title;
                        if (title == "page_index_up")
                        {
                            // Long sides (daily, weekly or plain) use light green and short sides
                            // use light red; any other side keeps light grey.
                            Color color = Constants.Colors.LightGrey;
                            switch (data[index].TradeSide)
                            {
                                case TradeSides.DLong:
                                case TradeSides.WLong:
                                case TradeSides.Long:
                                    color = Constants.Colors.LightGreen;
                                    break;
                                case TradeSides.DShort:
                                case TradeSides.WShort:
                                case TradeSides.Short:
                                    color = Constants.Colors.LightRed;
                                    break;
                            }
                            // Word colors are packed as R + 256*G + 65536*B, so an RGB of (0x20,
                            // 0x40, 0x80) becomes 0x804020.
                            Microsoft.Office.Interop.Word.WdColor c = (Microsoft.Office.Interop.Word.WdColor)(color.R + 0x100 * color.G + 0x10000 * color.B);
                            // Word collections are 1-based, so the table for entry 0 is Tables[1];
                            // this assumes each copy has one table and that tables appear in the
                            // same order as the markers.
                            var table = doc.Tables[index + 1];
                            table.Select();
                            table.Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderTop].Color = c;
                            table.Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderBottom].Color = c;
                            table.Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderLeft].Color = c;
                            table.Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderRight].Color = c;

                            // Shades the first-column cells of rows 2 and 3 and colors the borders
                            // at the top of row 2, the bottom of row 3 and the bottom of row 4,
                            // all in the side color.
                            table.Cell(2, 1).Shading.BackgroundPatternColor = c;
                            table.Cell(2, 1).Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderTop].Color = c;

                            table.Cell(3, 1).Shading.BackgroundPatternColor = c;
                            table.Cell(3, 1).Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderBottom].Color = c;

                            table.Cell(4, 1).Borders[Microsoft.Office.Interop.Word.WdBorderType.wdBorderBottom].Color = c;
                            // Advancing after the coloring means the fields in the next copy read
                            // the next entry.
                            index++;
                        }
                        // The title checks below are independent ifs; a given title matches at
                        // most one of them, and titles not listed leave the control's text
                        // unchanged.
                        if (title == "description")
                            control.Range.Text = data[index].InstrumentDescription;
                        if (title == "tvp")
                            control.Range.Text = data[index].Entry.ToString();
                        if (title == "tip")
                            control.Range.Text = data[index].StopLoss.ToString();
                        if (title == "trap")
                            control.Range.Text = data[index].RiskRewardRatio.ToString();
                        if (title == "qscore")
                            control.Range.Text = data[index].Betas.QualityScore.ToString();
                        if (title == "beta50")
                            control.Range.Text = data[index].Betas.Beta50.ToString();
                        if (title == "rpc")
                            control.Range.Text = data[index].Betas.RPCShort.ToString();
                        if (title == "paragraphLong")
                            control.Range.Text = data[index].ParagraphLong.ToString();
                        if (title == "paragraphInt")
                            control.Range.Text = data[index].ParagraphIntermediate.ToString();
                        if (title == "paragraphShort")
                            control.Range.Text = data[index].ParagraphShort.ToString();
                        if (title == "weeklyTop")
                            control.Range.Text = data[index].InfoWeekly.Top.ToString();
                        if (title == "weeklyPoC")
                            control.Range.Text = data[index].InfoWeekly.Center.ToString();
                        if (title == "weeklyBot")
                            control.Range.Text = data[index].InfoWeekly.Bottom.ToString();

                        if (title == "dailyTop")
                            control.Range.Text = data[index].InfoDaily.Top.ToString();
                        if (title == "dailyPoC")
                            control.Range.Text = data[index].InfoDaily.Center.ToString();
                        if (title == "dailyBot")
                            control.Range.Text = data[index].InfoDaily.Bottom.ToString();

                        if (title == "240Top")
                            control.Range.Text = data[index].Info240.Top.ToString();
                        if (title == "240PoC")
                            control.Range.Text = data[index].Info240.Center.ToString();
                        if (title == "240Bot")
                            control.Range.Text = data[index].Info240.Bottom.ToString();

                        if (title == "60Top")
                            control.Range.Text = data[index].Info60.Top.ToString();
                        if (title == "60PoC")
                            control.Range.Text = data[index].Info60.Center.ToString();
                        if (title == "60Bot")
                            control.Range.Text = data[index].Info60.Bottom.ToString();


                        if (title == "weekly")
                        {
                            // Writes the position label, then colors its font with the hex color
                            // from GetPositionColor, converted to Word's packed color value with
                            // the same formula as the table colors.
                            control.Range.Text = GetPositionText(data[index].InfoWeekly);
                            Color c = Common.HexStringToColor(GetPositionColor(data[index].InfoWeekly));
                            Microsoft.Office.Interop.Word.WdColor chtml = (Microsoft.Office.Interop.Word.WdColor)(c.R + 0x100 * c.G + 0x10000 * c.B);
                            control.Range.Font.Color = chtml;
                        }
                        if (title == "daily")
                        {
                            control.Range.Text = GetPositionText(data[index].InfoDaily);
                            Color c = Common.HexStringToColor(GetPositionColor(data[index].InfoDaily));
                            Microsoft.Office.Interop.Word.WdColor chtml = (Microsoft.Office.Interop.Word.WdColor)(c.R + 0x100 * c.G + 0x10000 * c.B);
                            control.Range.Font.Color = chtml;
                        }
                        if (title == "240")
                        {
                            control.Range.Text = GetPositionText(data[index].Info240);
                            Color c = Common.HexStringToColor(GetPositionColor(data[index].Info240));
                            Microsoft.Office.Interop.Word.WdColor chtml = (Microsoft.Office.Interop.Word.WdColor)(c.R + 0x100 * c.G + 0x10000 * c.B);
                            control.Range.Font.Color = chtml;
                        }
                        if (title == "60")
                        {
                            control.Range.Text = GetPositionText(data[index].Info60);
                            Color c = Common.HexStringToColor(GetPositionColor(data[index].Info60));
                            Microsoft.Office.Interop.Word.WdColor chtml = (Microsoft.Office.Interop.Word.WdColor)(c.R + 0x100 * c.G + 0x10000 * c.B);
                            control.Range.Font.Color = chtml;
                        }

                        if (title == "tep")
                            control.Range.Text = data[index].Target.ToString();
                        // The sides map to "LONG" or "SHORT" whatever their timeframe; a side
                        // outside both groups leaves the text unchanged.
                        if (title == "side")
                        {
                            switch (data[index].TradeSide)
                            {
                                case TradeSides.DLong:
                                case TradeSides.WLong:
                                case TradeSides.Long:
                                    control.Range.Text = "LONG";
                                    break;
                                case TradeSides.DShort:
                                case TradeSides.WShort:
                                case TradeSides.Short:
                                    control.Range.Text = "SHORT";
                                    break;
                            }
                        }
                        if (title == "pattern")
                        {
                            // The six named signals get readable labels; any other signal is
                            // written as its enum name.
                            switch (data[index].TradeSignal)
                            {
                                case TradeSignals.BreakOut:
                                    control.Range.Text = "Breakout";
                                    break;
                                case TradeSignals.BreakDown:
                                    control.Range.Text = "Breakdown";
                                    break;
                                case TradeSignals.DownTrendResistance:
                                    control.Range.Text = "Resistance";
                                    break;
                                case TradeSignals.DownTrendReversals:
                                    control.Range.Text = "Down-Trend Reversal";
                                    break;
                                case TradeSignals.UpTrendReversals:
                                    control.Range.Text = "Up-Trend Reversal";
                                    break;
                                case TradeSignals.UpTrendSupport:
                                    control.Range.Text = "Support";
                                    break;
                                default:
                                    control.Range.Text = data[index].TradeSignal.ToString();
                                    break;
                            }
                        }
                        if (title == "timeframe")
                        {
                            // Only the D and W sides give a timeframe; Long and Short give
                            // "Unknown", and any other side leaves the text unchanged.
                            switch (data[index].TradeSide)
                            {
                                case TradeSides.DLong:
                                case TradeSides.DShort:
                                    control.Range.Text = "Daily";
                                    break;
                                case TradeSides.WLong:
                                case TradeSides.WShort:
                                    control.Range.Text = "Weekly";
                                    break;
                                case TradeSides.Long:
                                case TradeSides.Short:
                                    control.Range.Text = "Unknown";
                                    break;
                            }
                        }
                        if (title == "chartLandscape")
                        {
                            // Each picture is written to temp.jpg in the chosen folder, inserted,
                            // then deleted before the next.
                            string chartPath = Path.Combine(path, "temp.jpg");
                            // SingleOrDefault throws if two entries share a symbol and returns
                            // null if none matches; either way the catch below logs it and this
                            // control gets no image.
                            var chart = charts.SingleOrDefault(x => x.Symbol == data[index].Symbol);
                            // The legend is turned off before capture, and the card is measured
                            // and arranged again at its own 250x320 size so the bitmap matches its
                            // layout.
                            chart.LandscapeChart.Chart.LegendEnabled = false;
                            chart.ViewboxLandscape.UpdateLayout();
                            chart.LandscapeChart.Measure(new System.Windows.Size(250, 320));
                            chart.LandscapeChart.Arrange(new Rect(new System.Windows.Size(250, 320)));
                            // Renders the card at 96 DPI into a 250x320 bitmap, encodes it as PNG
                            // and saves it at chartPath for AddPicture.
                            var renderBitmap = new RenderTargetBitmap(250, 320, 96, 96, PixelFormats.Pbgra32);
                            renderBitmap.Render(chart.LandscapeChart);
                            var pngImage = new PngBitmapEncoder();
                            pngImage.Frames.Add(BitmapFrame.Create(renderBitmap));
                            using (Stream fileStream = File.Create(chartPath))
                            {
                                pngImage.Save(fileStream);
                            }

                            control.Range.InlineShapes.AddPicture(chartPath);
                            File.Delete(chartPath);
                        }
                        if (title == "chartD")
                        {
                            string chartPath = Path.Combine(path, "temp.jpg");
                            var chart = charts.SingleOrDefault(x => x.Symbol == data[index].Symbol);
                            chart.ViewboxD.UpdateLayout();
                            // The chart library saves the daily chart to chartPath; the file is
                            // inserted as an inline picture and then deleted.
                            chart.PriceChartD.SCXPriceChart.StockChartX.SaveAsImage(chartPath);

                            control.Range.InlineShapes.AddPicture(chartPath);
                            File.Delete(chartPath);
                        }
                        if (title == "chartW")
                        {
                            string chartPath = Path.Combine(path, "temp.jpg");
                            var chart = charts.SingleOrDefault(x => x.Symbol == data[index].Symbol);
                            chart.ViewboxW.UpdateLayout();
                            // Same as the daily capture, using the weekly chart and its Viewbox.
                            chart.PriceChartW.SCXPriceChart.StockChartX.SaveAsImage(chartPath);

                            control.Range.InlineShapes.AddPicture(chartPath);
                            File.Delete(chartPath);
                        }
                        if (title == "chart")
                        {
                            string chartPath = Path.Combine(path, "temp.jpg");
                            var chart = charts.SingleOrDefault(x => x.Symbol == data[index].Symbol);
                            // Picks the daily or weekly chart from the trade side. For Long or
                            // Short no image is saved, so AddPicture finds no file at chartPath
                            // and throws into the catch below.
                            switch (data[index].TradeSide)
                            {
                                case TradeSides.DLong:
                                case TradeSides.DShort:
                                    chart.ViewboxD.UpdateLayout();
                                    chart.PriceChartD.SCXPriceChart.StockChartX.SaveAsImage(chartPath);
                                    break;
                                case TradeSides.WLong:
                                case TradeSides.WShort:
                                    chart.ViewboxW.UpdateLayout();
                                    chart.PriceChartW.SCXPriceChart.StockChartX.SaveAsImage(chartPath);
                                    break;
                            }

                            control.Range.InlineShapes.AddPicture(chartPath);
                            File.Delete(chartPath);
                        }

                        // Every handled control is deleted right after it is filled; Delete(false)
                        // removes the control itself but keeps the text or picture it now holds.
                        // The list only ever holds this one control.
                        controls.Add(control);

                        foreach (var i in controls)
                            i.Delete(false);

                        controls.Clear();
                    }
                    catch (Exception e)
                    {
                        // Only the message is logged; the control keeps whatever was written
                        // before the failure.
                        Logger.GetInstance().LogError(e.Message);
                    }


                }

                // The document was opened from docPath, the report's own name, so it is saved there.
                doc.Save();
                // Closes the document, quits the Word instance started above, and then closes the
                // progress window that GenerateMatrixReport opened.
                doc.Close();
                word.Quit();
                window.Close();
            }
        }
        /// <summary>
        /// Collects content controls from every story range, following each story's NextStoryRange
        /// chain until it is null, and also from the text frames of shapes anchored in each range.
        /// A COMException anywhere in one range skips the rest of that range, such as its remaining
        /// shapes, but the walk goes on with the next range in the chain.
        /// </summary>
        public static List<Microsoft.Office.Interop.Word.ContentControl> GetAllContentControls(Microsoft.Office.Interop.Word.Document wordDocument)
        {
            if (wordDocument == null)
            {
                throw new ArgumentNullException("wordDocument");
            }

            List<Microsoft.Office.Interop.Word.ContentControl> list = new List<Microsoft.Office.Interop.Word.ContentControl>();

            foreach (Microsoft.Office.Interop.Word.Range storyRange in wordDocument.StoryRanges)
            {
                Microsoft.Office.Interop.Word.Range nextStoryRange = storyRange;
                do
                {
                    try
                    {
                        foreach (Microsoft.Office.Interop.Word.ContentControl control in nextStoryRange.ContentControls)
                        {
                            list.Add(control);
                        }
                        foreach (Microsoft.Office.Interop.Word.Shape shape in nextStoryRange.ShapeRange)
                        {
                            foreach (Microsoft.Office.Interop.Word.ContentControl control in shape.TextFrame.TextRange.ContentControls)
                            {
                                list.Add(control);
                            }
                        }
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                    }
                    nextStoryRange = nextStoryRange.NextStoryRange;

                } while (nextStoryRange != null);
            }

            return list;
        }

        /// <summary>
        /// Builds a label from Position, the bar count and PreviousTrend. For example, Position
        /// "Box.Top" with BoxValue Top, Bars 12 and PreviousTrend 1 gives "TOP 12 ▲". A trend other
        /// than 1 or -1 gives no arrow, and null Bars leaves the number empty, as in "TOP ". Any
        /// exception, such as a null info or Position, gives an empty string.
        /// </summary>
        private static string GetPositionText(PeriodInfo info)
        {
            try
            {
                string info_position = info.Position.ToLower();
                string txt = string.Empty;
                if (info.Bars != null) txt = info.Bars.ToString();

                // "top" is tested before "bot", so a position containing both words is labeled
                // TOP; arrows are added only when BoxValue agrees with the position.
                if (info_position.Contains("top"))
                {
                    if (info.BoxValue == BoxValues.Top)
                    {
                        if (info.PreviousTrend == 1) return string.Format("TOP {0} ▲", txt);
                        if (info.PreviousTrend == -1) return string.Format("TOP {0} ▼", txt);
                    }
                    return string.Format("TOP {0}", txt);
                }

                if (info_position.Contains("bot"))
                {
                    if (info.BoxValue == BoxValues.Bottom)
                    {
                        if (info.PreviousTrend == 1) return string.Format("BOT {0} ▲", txt);
                        if (info.PreviousTrend == -1) return string.Format("BOT {0} ▼", txt);
                    }
                    return string.Format("BOT {0}", txt);
                }

                // "null" and "exit" must match the whole lowercased position; any other position
                // gives the bare count, with an arrow only for Neutral or NewInside boxes.
                if (info_position.Equals("null") || info_position.Equals("exit"))
                {

                    return string.Empty;
                }
                else
                {
                    if (info.BoxValue == BoxValues.Neutral || info.BoxValue == BoxValues.NewInside)
                    {
                        if (info.PreviousTrend == 1) return string.Format("{0} ▲", txt);
                        if (info.PreviousTrend == -1) return string.Format("{0} ▼", txt);
                    }
                    return txt;
                }
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns a hex color string. Prices above the box's Top are green and prices below its
        /// Bottom are red, with the brightness change growing as the price moves further out of the
        /// box. Other positions, and a null info, give "#6B6B6B". Any exception, such as a null
        /// Top, Bottom or Price read through .Value, gives "#000000".
        /// </summary>
        private static string GetPositionColor(PeriodInfo info)
        {
            try
            {
                if(info != null)
                {
                    double? height = info.Top - info.Bottom;
                    string position = info.Position.ToLower();

                    // For a new box, the position is replaced by "nbAbove" or "nbBelow" when the
                    // price is outside the box; a price inside it leaves the position unchanged,
                    // and unless that text also contains ".top", ".bot", "long" or "short", the
                    // result is the grey default.
                    if (position.Contains("new box"))
                    {
                        if (info.Price > info.Top)
                            position = "nbAbove";
                        else if (info.Price < info.Bottom)
                            position = "nbBelow";
                    }

                    // The comparison with "nbAbove" matches only the value assigned just above,
                    // since every other position was lowercased.
                    if (position.Contains(".top") || position.Contains("long") || position == "nbAbove")
                    {
                        double? distance = info.Price - info.Top;
                        double result = distance.Value;
                        // The distance above Top is measured in box heights, as a percentage: Top
                        // 100, Bottom 90 and Price 105 give 5 / 10 = 50%, so the brightness change
                        // is -0.3 * 50 / 150 = -0.1. At 150% or more the change stays at -0.3. A
                        // price below Top gives a negative distance and therefore a positive
                        // change.
                        double? ratio = result / height;
                        double? percentOver = ratio * 100;
                        double howMuchOver = percentOver.Value;
                        double chartWideEnd = 150;
                        double percentOfOver = 0;
                        if (howMuchOver >= chartWideEnd)
                            percentOfOver = -0.3;
                        else
                            percentOfOver = -0.3 * howMuchOver / chartWideEnd;
                        var c = Common.ChangeColorBrightness(Constants.Colors.LightGreen, percentOfOver);
                        return c.ToString();
                    }

                    if (position.Contains(".bot") || position.Contains("short") || position == "nbBelow")
                    {
                        // Mirrors the green case below the box: Bottom 90, Top 100 and Price 75
                        // give 15 / 10 = 150%, so the change reaches the -0.3 limit, applied to
                        // light red.
                        double? distance = info.Bottom - info.Price;
                        double result = distance.Value;
                        double? ratio = result / height;
                        double? percentOver = ratio * 100;
                        double howMuchOver = percentOver.Value;
                        double chartWideEnd = 150;
                        double percentOfOver = 0;
                        if (howMuchOver >= chartWideEnd)
                            percentOfOver = -0.3;
                        else
                            percentOfOver = -0.3 * howMuchOver / chartWideEnd;
                        var c = Common.ChangeColorBrightness(Constants.Colors.LightRed, percentOfOver);
                        return c.ToString();
                    }
                }
            }
            catch(Exception e)
            {
                return "#000000";
            }
            return "#6B6B6B";
        }
    }
}
