/*
 * Shows the data provider's messages as bubbles in a list, filtered by the categories checked in a
 * combo box. Initialize stores the window, then collects categories and builds the list, and
 * Update repeats the collection. Each newly seen category gets a combo item and is added to the
 * filter, so it starts visible. Checking or unchecking a category updates
 * MessageFilters.Categories and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
	/// <summary>
	/// Interaction logic for RibbonSectionMessages.xaml
	/// </summary>
	public partial class RibbonSectionMessages : UserControl
	{
		private ScannerWindow mainWindow;

		/// <summary>
		/// Created empty on first use and holds the category names whose messages are shown.
		/// </summary>
		internal MessageFilters MessageFilters;

		public RibbonSectionMessages()
		{
			InitializeComponent();
		}

		internal void Initialize(ScannerWindow mainWindow)
		{
			this.mainWindow = mainWindow;
			InitializeMessages();
		}

		internal void Update()
		{
			InitializeMessages();
		}

		private void InitializeMessages()
		{
			if (MessageFilters == null)
				MessageFilters = new MessageFilters(new List<string>());

			if (mainWindow.DataProvider.Messages != null)
			{
				foreach (var message in mainWindow.DataProvider.Messages)
				{
					// A category is added only when no item has its name, so repeated updates
					// neither duplicate items nor re-enable a category the user unchecked.
					if (CbxMsgCategory.Items.Cast<CheckComboBoxItem>().All(x => x.Name != message.Category))
					{
						CbxMsgCategory.Items.Add(new CheckComboBoxItem(message.Category, message.Category));
						MessageFilters.Categories.Add(message.Category);
					}
				}

				RepopulateMessages();
			}
		}
		
		private void RepopulateMessages()
		{
			// Replaces the provider's list with a copy sorted by PostTime, so the oldest messages
			// come first and the newest end up at the bottom.
			mainWindow.DataProvider.Messages = mainWindow.DataProvider.Messages.OrderBy(x => x.PostTime).ToList();

			LbMessages.Items.Clear();
			foreach (var message in mainWindow.DataProvider.Messages)
				if (MessageFilters.Categories.Contains(message.Category))
					LbMessages.Items.Add(new MessageBubble(mainWindow, message));

			SvMessages.ScrollToBottom();
		}

		private void CbxMsgCategory_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Clearing the selection stops the combo from holding a picked item, so choices are
			// made only through the checkboxes.
			CbxMsgCategory.SelectedItem = null;
		}

		private void CbxMsgCategory_OnDropDownClosed(object sender, EventArgs e)
		{
			// Restores the fixed caption each time the dropdown closes.
			CbxMsgCategory.Text = "Categories";
		}

		private void CkbMsgCategory_OnChecked(object sender, RoutedEventArgs e)
		{
			CategoryChecked(sender);
		}

		private void CkbMsgCategory_OnUnchecked(object sender, RoutedEventArgs e)
		{
			CategoryChecked(sender);
		}

		private void CategoryChecked(object sender)
		{
			var checkbox = sender as CheckBox;
			// An indeterminate checkbox with a null state is ignored.
			if (checkbox.IsChecked != null)
			{
				var categoryName = (string)checkbox.Tag;
				if ((bool)checkbox.IsChecked)
				{
					MessageFilters.Categories.Add(categoryName);
					// Deduplicating after the add keeps a category that is checked twice in the
					// list only once.
					MessageFilters.Categories = MessageFilters.Categories.Distinct().ToList();
				}
				else
				{
					// List.Remove drops only the first match, so the list is deduplicated first to
					// make sure the category is fully removed.
					MessageFilters.Categories = MessageFilters.Categories.Distinct().ToList();
					MessageFilters.Categories.Remove(categoryName);
				}
				RepopulateMessages();
			}
		}
	}
}
