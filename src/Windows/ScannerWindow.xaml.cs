/*
 * Runs the main scanner window: the constructor first shows a modal login and, only if that sets
 * the authenticated flag, loads data, builds the UI and starts a one-minute refresh timer;
 * otherwise it closes at once. Once content has rendered, the pages and quick navigation are
 * initialized, then the update check, chart restoration, permission setup and notification check
 * run in that order, followed by a one-second clock timer. Each refresh tick reloads data on a
 * thread-pool thread under a lock and queues the page updates back onto the UI thread. Closing
 * asks for confirmation and can save the type, parameters and geometry of open chart windows,
 * which the next session offers to restore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.CustomControls;

namespace DRANOVAN.Scanner.Elements.Windows
{
    public partial class ScannerWindow : Window
    {
        /// <summary>
        /// Class-level log4net logger, used alongside the Logger singleton when a refresh fails.
        /// </summary>
        private static readonly log4net.ILog log = LogHelper.GetLogger("C:\\dev\\ScannerIndia\\Scanner\\Elements\\Windows\\ScannerWindow.xaml.cs");

        /// <summary>
        /// Refresh timer calling UpdateScanner; it is created only after a successful login and
        /// disposed in OnClosed.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Counts UI updates since the last delayed refresh; it is only touched from UpdateWindow
        /// and DelayedUpdate on the UI thread.
        /// </summary>
        private int updateCount;
        /// <summary>
        /// Read right after the modal login dialog returns; the dialog gets a reference to this
        /// window, and nothing else here sets the flag.
        /// </summary>
        internal bool IsUserAuthenticated;
        /// <summary>
        /// Stays non-null once the logged-out dialog has been created, so ShowLoggedOutMessage
        /// never opens a second one.
        /// </summary>
        internal DialogLoggedOut LogOutWindow;
        internal List<FilterConditions> SettingsList;
        private SplashScreen splashScreen;

        internal UserPermissions UserPermissions { get; set; }
        internal DataProvider DataProvider { get; private set; }
        internal NavigationHandler NavigationHandler { get; set; }
        internal CustomListsAddWindow CustomListsAddWindow { get; set; }
        internal HelpWindow HelpWindow { get; set; }
        internal ApplicationSettings ApplicationSettings { get; set; }
        public List<DataEntry> SavedSignalsList { get; set; }

        /// <summary>
        /// Taken with TryEnter in UpdateScanner, so a tick that arrives while a refresh is still
        /// running is skipped rather than queued.
        /// </summary>
        private object processingLock = new object();
        /// <summary>
        /// Read when the window is closing to build the list of charts to save.
        /// </summary>
        internal List<Window> OpenCharts = new List<Window>();
        internal CookieContainer cookieContainer = new CookieContainer();

        public ScannerWindow()
        {
            // Set before the log4net configuration is loaded on the next line.
            Environment.SetEnvironmentVariable("errorFilePath", Constants.Paths.log4netPath);
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));

            Logger log = Logger.GetInstance();
            log.LogInfo("Waiting for login input");
            var logIn = new LogInWindow(this);
            // ShowDialog blocks until the login window closes, so the flag below already holds the
            // login outcome.
            logIn.ShowDialog();

            // The Closing and Closed handlers are attached only in this branch, so a failed login
            // closes without the confirmation dialog and without OnClosed touching the null
            // NavigationHandler or timer.
            if (IsUserAuthenticated)
            {
                 splashScreen = new SplashScreen("Elements/Resources/Images/SplashLogo.jpg");
                 // Passing false keeps the splash up until ContentRendered closes it explicitly.
                 splashScreen.Show(false);

                DataProvider = new DataProvider(this);
                // New lists are built from the provider's lists, so adding or removing entries
                // here leaves the provider's own lists unchanged.
                SettingsList = new List<FilterConditions>(DataProvider.SettingsList);
                SavedSignalsList = new List<DataEntry>(DataProvider.SavedSignalsList);
                ApplicationSettings = DataProvider.ApplicationSettings;
                InitializeComponent();
                
                Closed += OnClosed;
                Closing += ScannerWindow_Closing;
                ContentRendered += ScannerWindow_ContentRendered;
                
                // Fires on a thread-pool thread, first one minute after start-up and then every
                // minute.
                timer = new Timer(UpdateScanner, null,
                    TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));

                SizeChanged += OnSizeChanged;
            }
            else
            {
                log.LogInfo("Login failed, application shutting down");
                Close();
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            ResizeDisclaimer();
        }

        internal void ResizeDisclaimer()
        {
            // Capping the disclaimer at its column's width makes it wrap instead of stretching the
            // layout.
            DisclaimerText.MaxWidth = colDisclaimer.ActualWidth;
        }

        private void ScannerWindow_Closing(object sender, CancelEventArgs e)
        {
            var dialog = new DialogYesNo("Shutting down", "Are you sure you want to close the application?") {Owner = this};
            dialog.ShowDialog();
            // A null DialogResult (dialog closed without choosing) and a No answer both fall
            // through to cancelling the close.
            if (dialog.DialogResult != null)
            {
                if (dialog.DialogResult.Value)
                {
                    // The second question is asked only when charts are open; whatever the answer,
                    // the return below lets the window close.
                    if (OpenCharts.Count > 0)
                    {
                        dialog = new DialogYesNo("You have charts open","Would you like to save your open charts to be restored next time you start the application? Warning: Saving will override your previously saved charts setup.");
                        var result = dialog.ShowDialog();
                        if (result != null && result.Value)
                        {
                            List<OpenChart> openChartsList = new List<OpenChart>();
                            foreach (var chart in OpenCharts)
                            {
                                // A window that matches none of the three exact types below
                                // (subclasses included, since GetType is compared exactly) is
                                // saved as a plain OpenChart with only its geometry.
                                OpenChart openChart = new OpenChart();
                                if (typeof(ChartBreadthWindow) == chart.GetType())
                                {
                                    var breadthChart = chart as ChartBreadthWindow;
                                    // Title is null when the breadth chart has no current data.
                                    var title = breadthChart.CurrentBreadthData?.Title;
                                    var index = breadthChart.HistoricalBreadth.ExchangeIndex;
                                    var timeframe = breadthChart.Timeframe;
                                    openChart = new OpenChartBreadth(title, index, timeframe);
                                }
                                if (typeof(ChartLandscapeWindow) == chart.GetType())
                                {
                                    var landscapeChart = chart as ChartLandscapeWindow;
                                    openChart = new OpenChartLandscape(landscapeChart.Data?.Symbol);
                                }
                                if (typeof(ChartPriceWindow) == chart.GetType())
                                {
                                    var priceChart = chart as ChartPriceWindow;
                                    var symbol = priceChart.Symbol;
                                    var timeframe = priceChart.Timeframe;
                                    openChart = new OpenChartPrice(symbol, timeframe);
                                }
                                // Geometry is copied for every chart type so restoration can put
                                // the window back in place.
                                openChart.Height = chart.Height;
                                openChart.Width = chart.Width;
                                openChart.Top = chart.Top;
                                openChart.Left = chart.Left;
                                openChart.WindowState = chart.WindowState;
                                openChartsList.Add(openChart);
                            }
                            Common.SaveOpenWindows(openChartsList);
                        }
                    }
                    // Returning leaves e.Cancel false, so the close goes ahead.
                    return;
                }
            }
            e.Cancel = true;
        }

        private void ScannerWindow_ContentRendered(object sender, EventArgs e)
        {
            // Created here rather than in the constructor, so OnClosed depends on this handler
            // having run.
            NavigationHandler = new NavigationHandler(this);

            // The quick navigation list is assigned before Initialize, which runs with it in
            // place.
            QuickNavPanel.QuickNavigationList = DataProvider.QuickNavList;
            QuickNavPanel.Initialize(this);

            PageHome.Initialize(this);
            PageScanner.Initialize(this);
            PageMatrix.Initialize(this);
            PageHeatGrid.Initialize(this);

            NavigationHandler.NavigateHome();

            // The splash screen fades out over one second.
            splashScreen.Close(new TimeSpan(0, 0, 0, 1));
            
            // These steps run one after another and several show modal dialogs, so the user sees
            // them in sequence; UserPermissions is set only after any charts have been restored.
            CheckForUpdate();
            OpenPreviousSessionCharts();
            SetUserPermissions();
            CheckNotifications();
            UpdateTimer = new Timer(UpdateTime, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        }

        private void UpdateTime(Object state)
        {
            // If the previous tick still holds the lock this tick is dropped; the lock covers only
            // queuing the UI work, not running it.
            if (!Monitor.TryEnter(UpdateTimerThreadLock))
            {
                return;
            }

            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The system time zone lookup applies daylight saving, so the label shows
                    // whichever offset is in effect for the current UTC time.
                    var timeEst = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Eastern Standard Time");
                    LblEST.Text = timeEst.ToString(Constants.Format.TimeFormat);
                }));
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                Monitor.Exit(UpdateTimerThreadLock);
            }
        }

        private Timer UpdateTimer { get; set; }
        private object UpdateTimerThreadLock = new object();

        private void SetUserPermissions()
        {
            var allowedCurrencies = false;
            var allowedFutures = false;
            var allowedEtfs = false;
            var allowedIndices = false;
            var allowedScanner = false;
            var allowedBreath = false;
            var allowedAdvanceStats = false;

            // Currencies and futures match on category Name, indices on Type, and ETFs on either
            // Type or Name.
            if (DataProvider.InstrumentCategories.Any(x => x.Name == "Currencies"))
                allowedCurrencies = true;

            if (DataProvider.InstrumentCategories.Any(x => x.Name == "Futures"))
                allowedFutures = true;

            if (DataProvider.InstrumentCategories.Any(x => x.Type == "ETFs") || DataProvider.InstrumentCategories.Any(x => x.Name == "ETF"))
                allowedEtfs = true;

            if (DataProvider.InstrumentCategories.Any(x => x.Type == "Indices"))
                allowedIndices = true;

            // Breadth and scanner access follow from whether the provider returned any data for
            // them.
            if (DataProvider.MarketBreadth.Count > 0)
                allowedBreath = true;

            if (DataProvider.DataList.Count > 0)
                allowedScanner = true;

            // Advanced stats are enabled by either a user tag or an allowed exchange entry.
            if (Constants.Application.UserTags.Contains(Constants.Application.MatrixEnablingTag) ||
                Constants.Application.AllowedExchanges.Contains("MPS_Global"))
                allowedAdvanceStats = true;

            // Arguments are passed in the constructor's order, which differs from the order the
            // flags are declared above.
            UserPermissions = new UserPermissions(allowedEtfs, allowedIndices, allowedScanner, allowedBreath,
                allowedCurrencies, allowedFutures, allowedAdvanceStats);
        }

        private void OpenPreviousSessionCharts()
        {
            // The restore prompt appears only when a saved chart file exists.
            if (File.Exists(Constants.Paths.OpenWindowsFile))
            {
                var dialog = new DialogYesNo("Restore charts", "Would you like to restore open charts from previous session?");
                var result = dialog.ShowDialog();
                if (result != null && result.Value)
                {
                    var restorableCharts = Common.LoadStoredWindows();
                    foreach (var openChart in restorableCharts)
                    {
                        if (typeof(OpenChartBreadth) == openChart.GetType())
                        {
                            var breadthChart = openChart as OpenChartBreadth;
                            ChartBreadthWindow breadthWindow;
                            // SingleOrDefault yields null when no breadth entry matches and throws
                            // if more than one does.
                            var breadth =
                                DataProvider.MarketBreadth.SingleOrDefault(
                                    x => x.Index == breadthChart.ExchangeIndex);
                            // If ExchangeMetrics itself is null, the null-conditional makes
                            // exchangeMetric null too.
                            var exchangeMetric =
                                DataProvider.ExchangeMetrics?.SingleOrDefault(
                                    x => x.ExchangeIndex == breadthChart.ExchangeIndex);
                            // Without an exchange metric, the window is built from the bare exchange
                            // index instead of a metric entry.
                            if (exchangeMetric == null)
                                breadthWindow = new ChartBreadthWindow(this,
                                    breadthChart.ExchangeIndex, breadth, breadthChart.Timeframe);
                            else
                                breadthWindow = new ChartBreadthWindow(this, exchangeMetric, breadth,
                                    breadthChart.Timeframe);
                            // The window is shown before its saved geometry is applied;
                            // WindowState is set last, after size and position.
                            breadthWindow.Owner = this;
                            breadthWindow.Show();
                            breadthWindow.Width = openChart.Width;
                            breadthWindow.Height = openChart.Height;
                            breadthWindow.Top = openChart.Top;
                            breadthWindow.Left = openChart.Left;
                            breadthWindow.WindowState = openChart.WindowState;

                        }
                        if (typeof(OpenChartLandscape) == openChart.GetType())
                        {
                            var landscapeChart = openChart as OpenChartLandscape;
                            // Data is null when the saved symbol is no longer in the data list.
                            var data = DataProvider.DataList.SingleOrDefault(x => x.Symbol == landscapeChart.Symbol);
                            var window = new ChartLandscapeWindow(this, data) {Owner = this};
                            window.Show();
                            window.Width = openChart.Width;
                            window.Height = openChart.Height;
                            window.Top = openChart.Top;
                            window.Left = openChart.Left;
                            window.WindowState = openChart.WindowState;
                        }
                        if (typeof(OpenChartPrice) == openChart.GetType())
                        {
                            var priceChart = openChart as OpenChartPrice;
                            var window = new ChartPriceWindow(this, priceChart.Symbol, priceChart.Timeframe)
                                {Owner = this};
                            window.Show();
                            window.Width = openChart.Width;
                            window.Height = openChart.Height;
                            window.Top = openChart.Top;
                            window.Left = openChart.Left;
                            window.WindowState = openChart.WindowState;
                        }
                    }
                }
            }
        }

        private void CheckForUpdate()
        {
            Logger log = Logger.GetInstance();
            log.LogInfo("Checking for updates");
            
            // System.Version compares numerically part by part, so for example 1.10.0 counts as
            // newer than 1.9.0; a malformed string makes the constructor throw.
            Version app = new Version(Constants.Application.GetVersion());
            Version newVer = new Version(Constants.Application.OnlineVersion);

            if (newVer > app)
            {
                var updateWindow = new UpdateWindow();
                updateWindow.ShowDialog();
            }
        }

        private void CheckNotifications()
        {
            Logger log = Logger.GetInstance();
            log.LogInfo("Checking for notifications");

            // The flag is cleared before the dialog opens, so each notification appears once even
            // though UpdateWindow calls this check on every refresh.
            if (Constants.Application.Notification.ShowNotification)
            {
                var notificationWindow = new NotificationWindow(Constants.Application.Notification.NotificationHeader, Constants.Application.Notification.NotificationBody);
                notificationWindow.Topmost = true;
                Constants.Application.Notification.ShowNotification = false;
                notificationWindow.ShowDialog();
            }
        }

        private void UpdateScanner(object state)
        {
            bool isNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();
            // The early return comes before the try, so a skipped tick neither releases the lock
            // nor queues a UI update.
            if (!Monitor.TryEnter(processingLock))
            {
                return;
            }

            try
            {
                DataProvider.UpdateData();
                var trh = DataProvider.DataList.Count();
            }
            catch (Exception e)
            {
                // The exception goes to both loggers, and the UI update in finally is still
                // queued.
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
            finally
            {
                // The lock is released before the UI work is queued, so UpdateWindow runs outside
                // it on the UI thread.
                Monitor.Exit(processingLock);
                Dispatcher.BeginInvoke(new Action(UpdateWindow));
            }
        }

        public void ShowLoggedOutMessage()
        {
            // ShowDialog blocks until the dialog is dismissed, and then the whole application
            // shuts down.
            if (LogOutWindow == null)
            {
                LogOutWindow = new DialogLoggedOut("You Have Been Logged Out.");
                LogOutWindow.Topmost = true;
                LogOutWindow.Owner = this;
                LogOutWindow.ShowDialog();
                Application.Current.Shutdown();
            }
        }

        private void OnClosed(object sender, EventArgs eventArgs)
        {
            // Chart windows are closed together with the main window, and both timers stop.
            NavigationHandler.CloseOpenCharts();
            // Both timers are disposed so no further ticks reach a closed window; UpdateTimer may
            // be null if content never rendered.
            timer.Dispose();
            UpdateTimer?.Dispose();
        }

        /// <summary>
        /// Queued by UpdateScanner through the Dispatcher, so it runs on the UI thread after each
        /// refresh.
        /// </summary>
        public void UpdateWindow()
        {
            PageScanner.Update();
            PageMatrix.Update();
            PageHeatGrid.Update();
            // The help window, when open, shows the scanner grid's last data time.
            HelpWindow?.SetLastUpdateTime(PageScanner.ScannerGrid.LastDataUpdate);
            DelayedUpdate();
            CheckNotifications();

            // The counter goes up after DelayedUpdate has checked it: calls 1 to 5 raise it to 5,
            // call 6 runs the delayed refresh, and then every fifth call after that (11, 16 and so
            // on).
            updateCount++;
        }

        private void DelayedUpdate()
        {
            // Resetting here makes the heavier scanner and heat grid refreshes run at about one
            // fifth of the normal update rate.
            if (updateCount == 5)
            {
                updateCount = 0;
                PageScanner.DelayedUpdate();
                PageHeatGrid.UpdateHeatGrid();
            }
        }

        private void CkbTopmost_OnChecked(object sender, RoutedEventArgs e)
        {
            // Keeps the main window above other windows while the checkbox is checked.
            Topmost = true;
        }

        private void CkbTopmost_OnUnchecked(object sender, RoutedEventArgs e)
        {
            Topmost = false;
        }

        private void DisclaimerText_Loaded(object sender, RoutedEventArgs e)
        {
            // Applied on load as well, so the width is capped before any resize happens.
            ResizeDisclaimer();
        }
    }
}
