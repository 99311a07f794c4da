using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Home page form of NavButton: a fixed button runs the handler given through PrevLeftUp, a
    /// button built from a custom list opens that list.
    /// </summary>
    public partial class NavButtonLarge : UserControl
    {
        private ScannerWindow mainWindow;

        private FilterConditions customList;

        public string Title
        {
            get { return LblTitle.Text; }
            set { LblTitle.Text = value; }
        }

        public ImageSource ImgSource
        {
            get { return Image.Source; }
            set { Image.Source = value; }
        }

        /// <summary>
        /// Each assignment adds the handler again, so it is set once.
        /// </summary>
        public MouseButtonEventHandler PrevLeftUp
        {
            set { Button.PreviewMouseLeftButtonUp += value; }
        }

        public NavButtonLarge()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Used for Home page customList buttons
        /// </summary>
        public NavButtonLarge(FilterConditions list)
        {
            this.InitializeComponent();
            Title = list.FilterTitle;
            ImgSource = new BitmapImage(new Uri("pack://application:,,,/FenveTec;component/elements/Resources/Images/list.png"));
            customList = list;
            Button.PreviewMouseLeftButtonUp += ButtonOnPreviewMouseLeftButtonUpCustomList;
        }

        internal void SetParent(ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;
        }

        private void ButtonOnPreviewMouseLeftButtonUpCustomList(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            mainWindow.NavigationHandler.activeNavItem = Navigation.CustomList;
            // The page gets a FilterConditions built from customList rather than the stored
            // instance itself.
            FilterConditions filterConditions = new FilterConditions(customList);

            mainWindow.PageScanner.FilterConditions = filterConditions;
            mainWindow.PageScanner.SetSettingsValues();
            mainWindow.NavigationHandler.ShowCustomListScannerPage(filterConditions.FilterTitle, true);
        }
    }
}
