/*
 * Shows the main window's custom lists by FilterTitle and lets the user delete or edit them.
 * Deleting asks for confirmation with DialogYesNo. It then removes the entry from both
 * SettingsList and the quick-navigation CustomLists, saves both, and repopulates the home page and
 * navigation panel. Editing opens CustomListsAddWindow in edit mode and closes this window when
 * that dialog returns. The first column's width follows the scroll viewer's vertical scrollbar
 * visibility through a value-changed hook that is added after first render and removed on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using static DRANOVAN.Scanner.Elements.Code.Helpers.Common;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using DataFormats = System.Windows.Forms.DataFormats;
using DragDropEffects = System.Windows.Forms.DragDropEffects;
using Grid = System.Windows.Controls.Grid;
using ListView = System.Windows.Controls.ListView;
using MessageBox = System.Windows.MessageBox;

namespace DRANOVAN.Scanner.Elements.Windows
{
    /// <summary>
    /// Interaction logic for CustomListsEditWindow.xaml
    /// </summary>
    public partial class CustomListsEditWindow : Window
    {
        /// <summary>
        /// Supplies the list data and the panels that must be refreshed after a deletion.
        /// </summary>
        private ScannerWindow mainWindow;
        public CustomListsEditWindow(ScannerWindow mainWindow)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
            // The view is bound straight to the shared SettingsList, so removing items here
            // changes the main window's data itself.
            LvCustomLists.ItemsSource = this.mainWindow.SettingsList;
            LvCustomLists.DisplayMemberPath = "FilterTitle";
            // FilterTitle acts as the key: button handlers receive a title and look entries up by
            // it.
            LvCustomLists.SelectedValuePath = "FilterTitle";
            this.ContentRendered += OnContentRendered;
            // AddValueChanged keeps a strong reference to the handler, so unhooking on close lets
            // the window be released.
            this.Closed += (sender, e) => DependencyPropertyDescriptor.FromProperty(ScrollViewer.ComputedVerticalScrollBarVisibilityProperty,
                typeof(ScrollViewer)).RemoveValueChanged(ListsScrollViewer, VerticalScrollBarVisibilityChanged);
        }
        /// <summary>
        /// Method then updates the ui to reflect the changes to the list
        /// </summary>
        internal void UpdateListView()
        {
            // Refreshing the default view makes the removal show up even if the source collection
            // raises no change notifications.
            CollectionViewSource.GetDefaultView(LvCustomLists.ItemsSource).Refresh();
        }

        //UI manager
        private void RecalculatePanelsWidth()
        {
            // Only a GridView has columns to resize; any other view is left alone.
            if (LvCustomLists.View is GridView gridView)
            {
                // The visible scrollbar takes up room, so the column shrinks by 15 (240 to 225) to
                // avoid a horizontal overflow.
                if (ListsScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                {
                    gridView.Columns[0].Width = 225;
                }
                else
                {
                    gridView.Columns[0].Width = 240;
                }
            }
        }

        private void BtnRemoveList_OnClick(object sender, RoutedEventArgs e)
        {
            // The empty message makes DialogYesNo collapse its body label, so only the question is
            // shown.
            var dialogYesNo = new DialogYesNo("Are you sure you want to delete your custom list?", "")
            {
                Owner = this
            };
            dialogYesNo.ShowDialog();
            // DialogResult stays null if the dialog is closed without a button, so only an
            // explicit Yes deletes.
            if (dialogYesNo.DialogResult != null && dialogYesNo.DialogResult.Value == true)
            {
                var titleToRemove = ((Button)sender).CommandParameter.ToString();
                // SingleOrDefault throws if two lists share the same title.
                var listToBeRemoved = mainWindow.SettingsList.SingleOrDefault(x => x.FilterTitle == titleToRemove);
                mainWindow.SettingsList.Remove(listToBeRemoved);
                UpdateListView();

                // The list may not be pinned to quick navigation, hence the null check before
                // removing it.
                var listToBeRemovedFromQuickNav = mainWindow.QuickNavPanel.QuickNavigationList.CustomLists.SingleOrDefault(x => x.FilterTitle == titleToRemove);
                if (listToBeRemovedFromQuickNav != null)
                    mainWindow.QuickNavPanel.QuickNavigationList.CustomLists.Remove(listToBeRemovedFromQuickNav);
                SaveSettings(mainWindow.SettingsList);
                mainWindow.PageHome.PopulateCustomLists();
                SaveQuickNav(mainWindow.QuickNavPanel.QuickNavigationList);
                mainWindow.QuickNavPanel.PopulateNavigation();
            }
        }
        private void OnContentRendered(object sender, EventArgs eventArgs)
        {
            // The hook is attached once the content has rendered, and the width is computed
            // immediately for the initial state.
            DependencyPropertyDescriptor.FromProperty(ScrollViewer.ComputedVerticalScrollBarVisibilityProperty,
                typeof(ScrollViewer)).AddValueChanged(ListsScrollViewer, VerticalScrollBarVisibilityChanged);
            RecalculatePanelsWidth();
        }

        private void VerticalScrollBarVisibilityChanged(object sender, EventArgs e)
        {
            RecalculatePanelsWidth();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnEditList_OnClick(object sender, RoutedEventArgs e)
        {
            var titleToEdit = ((Button)sender).CommandParameter.ToString();
            var editedList = mainWindow.SettingsList.SingleOrDefault(x => x.FilterTitle == titleToEdit);
            // Owner is the main window rather than this one, because this window closes as soon as
            // the dialog returns.
            var editWindow = new CustomListsAddWindow(mainWindow, editedList, true)
            {
                Owner = mainWindow,
                Topmost = true
            };
            editWindow.ShowDialog();
            // Closes whatever the edit result was, so reopening the window shows the updated list.
            Close();
        }
    }
}
