/*
 * A WPF user control for a navigation button that shows a title and an icon, and swaps that icon
 * and the label colour by title on mouse enter and leave. On click it either loads a copy of its
 * filter conditions into the main window's scanner page and navigates there, or runs a handler
 * supplied through PrevLeftUp. Each constructor attaches a different click handler, and later
 * assigning PrevLeftUp rewires those handlers. SetParent must supply the ScannerWindow before any
 * click, because the list click handlers and SetActiveBrush reach into it. SetActiveBrush then
 * resets the border of every quick-nav button and highlights only the clicked one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for NavButton.xaml
    /// </summary>
    public partial class NavButton : UserControl
    {
        /// <summary>
        /// The empty-string default means Title starts non-null, so the hover handlers' null checks
        /// pass unless null is assigned explicitly.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("LblTitle", typeof(string), typeof(NavButton), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ImgSourceProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(NavButton),new PropertyMetadata(null));

        /// <summary>
        /// Holds a caller-supplied click handler; the CLR setter below also attaches the stored
        /// handler to the inner Button.
        /// </summary>
        public static readonly DependencyProperty PrevLeftUpProperty = DependencyProperty.Register("NavButtonUp", typeof(MouseButtonEventHandler), typeof(NavButton), new PropertyMetadata());

        /// <summary>
        /// Set only by SetParent; both list click handlers and SetActiveBrush dereference it
        /// without a null check.
        /// </summary>
        private ScannerWindow mainWindow;

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set
            {
                SetValue(TitleProperty, value);
                // The visible label changes only when this CLR setter runs, because the TextBlock
                // is filled here rather than bound to the property.
                LblTitle.Text = Title;
            }
        }

        public ImageSource ImgSource
        {
            get { return (ImageSource)GetValue(ImgSourceProperty); }
            set
            {
                SetValue(ImgSourceProperty, value);
                // As with Title, the Image element shows the new source only when this setter is
                // used.
                Image.Source = ImgSource;
            }
        }

        public MouseButtonEventHandler PrevLeftUp
        {
            get
            {
                return (MouseButtonEventHandler)GetValue(PrevLeftUpProperty);
            }
            set
            {
                SetValue(PrevLeftUpProperty, value);
                // Drops the custom-list handler added by the parameterless constructor, then
                // registers the supplied handler followed by the active-border update. Each
                // assignment adds both handlers again, and only the custom-list handler is ever
                // removed here.
                Button.PreviewMouseLeftButtonUp -= ButtonOnPreviewMouseLeftButtonUpCustomList;
                Button.PreviewMouseLeftButtonUp += PrevLeftUp;
                Button.PreviewMouseLeftButtonUp += ButtonOnPreviewMouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Template conditions for this button; each click passes a new FilterConditions built from
        /// it to the scanner page, not this instance.
        /// </summary>
        private FilterConditions customList;

        public string FullTitle { get; set; }

        public string CustomListDescription { get; set; }

        /// <summary>
        /// Passed to NavigateToDynamicList on click so the target page knows the market side.
        /// </summary>
        public MarketSide Side { get; set; }

        public bool ActiveNav { get; set; }
        public string ListNavName { get; set; }

        /// <summary>
        /// Base Navigation button constructor
        /// </summary>
        public NavButton()
        {
            this.InitializeComponent();
            // With no list given, customList stays null until something else sets it; assigning
            // PrevLeftUp removes this handler.
            Button.PreviewMouseLeftButtonUp += ButtonOnPreviewMouseLeftButtonUpCustomList;
        }

        /// <summary>
        /// Used for Home page navigation customList buttons
        /// </summary>
        /// <param name="list"></param>
        public NavButton(FilterConditions list)
        {
            this.InitializeComponent();
            // The label shows the list's FilterTitle, and clicking later navigates by the copied
            // conditions' FilterTitle.
            Title = list.FilterTitle;
            customList = list;
            Button.PreviewMouseLeftButtonUp += ButtonOnPreviewMouseLeftButtonUpCustomList;


        }

        /// <summary>
        /// Used for navigation customList buttons
        /// </summary>
        /// <param name="list"></param>
        public NavButton(DynamicList list)
        {
            this.InitializeComponent();
            Title = list.TitleShort;
            FullTitle = list.TitleLong;
            CustomListDescription = list.CustomFilterInfo;
            customList = list.Conditions;
            // Dynamic-list buttons use their own handler, which the PrevLeftUp setter does not
            // remove.
            Button.PreviewMouseLeftButtonUp += ButtonOnPreviewMouseLeftButtonUpDynamicList;
            Side = list.MarketSide;
            // Bullish and Bearish both get a white label; any other side keeps the XAML default
            // foreground.
            switch (list.MarketSide)
            {
                case MarketSide.Bullish:

                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;

                case MarketSide.Bearish:

                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
            }

        }

        /// <summary>
        /// Defines the main window as the parent of the UserControl
        /// </summary>
        /// <param name="mainWindow"></param>
        internal void SetParent(ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;
        }

        private void SetActiveBrush()
        {
            // Clears the local BorderBrush so each button falls back to its style or default
            // border, covering the five fixed buttons and both list boxes.
            mainWindow.QuickNavPanel.NavDash.Button.ClearValue(Border.BorderBrushProperty);
            mainWindow.QuickNavPanel.NavEtfs.Button.ClearValue(Border.BorderBrushProperty);
            mainWindow.QuickNavPanel.NavForex.Button.ClearValue(Border.BorderBrushProperty);
            mainWindow.QuickNavPanel.NavFutures.Button.ClearValue(Border.BorderBrushProperty);
            mainWindow.QuickNavPanel.NavIndices.Button.ClearValue(Border.BorderBrushProperty);
            // The foreach cast requires every item in these list boxes to be a NavButton, or it
            // throws InvalidCastException.
            foreach (NavButton nav in mainWindow.QuickNavPanel.LbCustomLists.Items)
            {
                nav.Button.ClearValue(Border.BorderBrushProperty);
            }

            foreach (NavButton nav in mainWindow.QuickNavPanel.LbDynamicLists.Items)
            {
                nav.Button.ClearValue(Border.BorderBrushProperty);
            }

            // Runs last, so after all resets only the clicked button carries the active border
            // colour.
            Button.BorderBrush = new SolidColorBrush(Constants.Colors.ButtonActiveBorder);
        }

        private void ButtonOnPreviewMouseLeftButtonUpCustomList(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Records the active navigation kind before the page is changed.
            mainWindow.NavigationHandler.activeNavItem = Navigation.CustomList;
            FilterConditions filterConditions = new FilterConditions(customList);

            mainWindow.PageScanner.FilterConditions = filterConditions;
            mainWindow.PageScanner.SetSettingsValues();
            // Passes true together with the copy's title; the clicked button's border is updated
            // only after navigation returns.
            mainWindow.NavigationHandler.ShowCustomListScannerPage(filterConditions.FilterTitle, true);
            SetActiveBrush();
        }

        private void ButtonOnPreviewMouseLeftButtonUpDynamicList(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            mainWindow.NavigationHandler.activeNavItem = Navigation.DynamicList;
            // The page always gets a copy of customList. With category filters on the current
            // page, the copy's CategoryFilters are replaced, so the category selection carries over
            // to the dynamic list.
            FilterConditions filterConditions = new FilterConditions(customList);
            // Reads the category filters of the conditions the page currently holds, before they
            // are overwritten two lines below.
            if (mainWindow.PageScanner.FilterConditions.CategoryFilters.Count != 0)
            {
                filterConditions.CategoryFilters = new List<string>(mainWindow.PageScanner.FilterConditions.CategoryFilters);
            }

            mainWindow.PageScanner.FilterConditions = filterConditions;
            mainWindow.PageScanner.SetSettingsValues();
            mainWindow.NavigationHandler.NavigateToDynamicList(filterConditions, FullTitle, CustomListDescription, Side);
            SetActiveBrush();
            // After navigating, the button keeps the generic list hover icon rather than returning
            // to list.png.
            ImgSource = new BitmapImage(new Uri(urilink + "list_hover.png"));
        }

        /// <summary>
        /// Image names below are appended to this pack URI, so each file must exist in that
        /// resource folder of the FenveTec assembly.
        /// </summary>
        public string urilink = "pack://application:,,,/FenveTec;component/elements/Resources/Images/";

        private void ButtonOnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Only this handler checks for a missing parent, so a button wired through PrevLeftUp
            // before SetParent skips the border update.
            if (mainWindow != null)
            {
                SetActiveBrush();
            }
        }

        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            // Any non-null title first gets the generic list hover icon and a green label; the
            // switch then overrides the icon for known titles. For example, "ETFs" ends with
            // etfs_hover.png, while an empty title keeps list_hover.png.
            if (Title != null)
            {
                ImgSource = new BitmapImage(new Uri(urilink + "list_hover.png"));
                LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
            }
            switch (Title)
            {
                // The concatenation is the plain string "HOME", so this case matches that title.
                case "" +
                     "HOME":
                    ImgSource = new BitmapImage(new Uri(urilink + "home_hover.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "QUICK NAV":
                    ImgSource = new BitmapImage(new Uri(urilink + "quickNav_hover.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "DASH":
                    ImgSource = new BitmapImage(new Uri(urilink + "dash_hover.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "INDICES":
                    ImgSource = new BitmapImage(new Uri(urilink + "indices_hover.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "ETFs":
                    ImgSource = new BitmapImage(new Uri(urilink + "etfs_hover.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "FOREX":
                    ImgSource = new BitmapImage(new Uri(urilink + "forex_hover.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "FUTURES":
                    ImgSource = new BitmapImage(new Uri(urilink + "futures_hover.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "MY TRADES":
                    ImgSource = new BitmapImage(new Uri(urilink + "myTradeGreen.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "MATRIX":
                    ImgSource = new BitmapImage(new Uri(urilink + "Grid_green.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "EDIT LISTS":
                    ImgSource = new BitmapImage(new Uri(urilink + "edit_hover.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "ADD LIST":
                    ImgSource = new BitmapImage(new Uri(urilink + "addList_hover.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                case "CustomLists":
                    ImgSource = new BitmapImage(new Uri(urilink + "list_hover.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                // Unknown titles keep the generic hover look set above; a null Title matches no
                // case and changes nothing.
                default:
                    break;


            }
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            // Copied to a local so the CustomPage override below changes only the switch key,
            // never the Title property.
            string title = Title;
            if (title != null)
            {
                // Reset to the generic idle icon and white label, which the switch may then
                // replace.
                ImgSource = new BitmapImage(new Uri(urilink + "list.png"));

                LblTitle.Foreground = new SolidColorBrush(Colors.White);
            }
            // While the custom page is active, every button is routed to the CustomPage case. For
            // example, leaving "HOME" then shows list_hover.png in light green instead of home.png
            // in white.
            if(Constants.Application.CurrentActive == "CustomPage")
            {
                title = "CustomPage";
            }
            switch (title)
            {
                case "HOME":
                    ImgSource = new BitmapImage(new Uri(urilink + "home.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "QUICK NAV":
                    ImgSource = new BitmapImage(new Uri(urilink + "QuickNav.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "DASH":
                    ImgSource = new BitmapImage(new Uri(urilink + "dash.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "INDICES":
                    ImgSource = new BitmapImage(new Uri(urilink + "indices.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "ETFs":
                    ImgSource = new BitmapImage(new Uri(urilink + "etfs.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "FOREX":
                    ImgSource = new BitmapImage(new Uri(urilink + "forex.png"));

                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "FUTURES":
                    ImgSource = new BitmapImage(new Uri(urilink + "futures.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "MY TRADES":
                    ImgSource = new BitmapImage(new Uri(urilink + "myTradeWhite.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "MATRIX":
                    ImgSource = new BitmapImage(new Uri(urilink + "Grid.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "EDIT LISTS":
                    ImgSource = new BitmapImage(new Uri(urilink + "edit.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case "ADD LIST":
                    ImgSource = new BitmapImage(new Uri(urilink + "addList.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.White);
                    break;
                // Keeps the hover look on leave, so buttons stay highlighted while the custom page
                // is shown.
                case "CustomPage":
                    ImgSource = new BitmapImage(new Uri(urilink + "list_hover.png"));
                    LblTitle.Foreground = new SolidColorBrush(Colors.LightGreen);
                    break;
                default:
                    break;

            }
        }
    }
}
