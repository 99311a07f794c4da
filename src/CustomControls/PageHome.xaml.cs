/*
 * The home page of the scanner window. Initialize reads the navigation handler, the quick-nav
 * panel and the dynamic lists from the owning window. It shows only the heat-grid tiles named in
 * the supported set and wires each tile's left click to a navigation call. Two list boxes hold
 * buttons: one button per dynamic list, and one per saved filter setting, which is rebuilt
 * whenever settings reload. Import unpacks a .scex zip into the settings folder and reloads
 * preferences, while export zips a copy of that folder. Initialize must run before any handler,
 * because every handler reads the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using log4net;
using Microsoft.Win32;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;
using Constants = DRANOVAN.Scanner.Elements.Code.Helpers.Constants;
using Logger = DRANOVAN.Scanner.Elements.Code.Helpers.Logger;
using Path = System.IO.Path;

namespace DRANOVAN.Scanner.Elements.CustomControls {
	public partial class PageHome {
		/// <summary>
		/// One logger for the class. Import and export failures are written here and also to the
		/// application's own Logger.
		/// </summary>
		private static readonly ILog log = LogHelper.GetLogger();

		/// <summary>
		/// These fields are set only by Initialize and stay null until then, so every handler and
		/// PopulateCustomLists need Initialize to have run first.
		/// </summary>
		private ScannerWindow mainWindow;
		private NavigationHandler navigationHandler;
		private QuickNavPanel quickNavPanel;
		private List<DynamicList> dynamicLists;

		public PageHome() {
			InitializeComponent();
		}

		/// <summary>
		/// Builds the page from the owning window's state. The window's NavigationHandler,
		/// QuickNavPanel, DataProvider and SettingsList must already exist, because they are read
		/// here.
		/// </summary>
		internal void Initialize(ScannerWindow mainWindow) {
			this.mainWindow = mainWindow;
			this.navigationHandler = this.mainWindow.NavigationHandler;
			this.quickNavPanel = this.mainWindow.QuickNavPanel;
			this.dynamicLists = this.mainWindow.DataProvider.DynamicLists;

			// Every optional tile starts hidden and is shown below only if its tab type is in
			// SupportedHeatGrids. For example, a set holding just ETF shows the label and
			// HeatGridEtfs, and the other four tiles stay hidden.
			this.HeatGridsLabel.Visibility = Visibility.Hidden;
			this.HeatGridEtfs.Visibility = Visibility.Hidden;
			this.HeatGridIndices.Visibility = Visibility.Hidden;
			this.NavForex.Visibility = Visibility.Hidden;
			this.NavFutures.Visibility = Visibility.Hidden;
			this.NavMatrix.Visibility = Visibility.Hidden;
			
			if(Constants.Application.SupportedHeatGrids.Count > 0) {
				this.HeatGridsLabel.Visibility = Visibility.Visible;
			}

			if(Constants.Application.SupportedHeatGrids.Contains(TabType.ETF)) {
				this.HeatGridEtfs.Visibility = Visibility.Visible;
			}

			if(Constants.Application.SupportedHeatGrids.Contains(TabType.Index)) {
				this.HeatGridIndices.Visibility = Visibility.Visible;
			}

			if(Constants.Application.SupportedHeatGrids.Contains(TabType.Forex)) {
				this.NavForex.Visibility = Visibility.Visible;
			}

			if(Constants.Application.SupportedHeatGrids.Contains(TabType.Futures)) {
				this.NavFutures.Visibility = Visibility.Visible;
			}

			if(Constants.Application.SupportedHeatGrids.Contains(TabType.Matrix)) {
				this.NavMatrix.Visibility = Visibility.Visible;
			}
			
			// NavDash is not in the hidden group above, so it is always visible, but like the rest
			// it needs the window as its parent.
			this.NavDash.SetParent(this.mainWindow);
			this.NavMatrix.SetParent(this.mainWindow);
			this.HeatGridEtfs.SetParent(this.mainWindow);
			this.NavForex.SetParent(this.mainWindow);
			this.NavFutures.SetParent(this.mainWindow);
			this.HeatGridIndices.SetParent(this.mainWindow);

			// PrevLeftUp gives each tile the handler to run when the left button is released,
			// which maps that tile to its navigation target.
			this.NavDash.PrevLeftUp = BorderScanner_OnMouseUp;
			this.NavMatrix.PrevLeftUp = BorderMatrix_OnMouseUp;
			this.HeatGridEtfs.PrevLeftUp = BorderETF_OnMouseUp;
			this.HeatGridIndices.PrevLeftUp = BorderIndices_OnMouseUp;
			this.NavForex.PrevLeftUp = BorderCurrencies_OnMouseUp;
			this.NavFutures.PrevLeftUp = BorderFutures_OnMouseUp;

			// The dynamic-list buttons have white labels, for the dark navigation background.
			this.LbLists.Background = new SolidColorBrush(Constants.Colors.HeatmapNavigationBackground);
			this.LbLists.Foreground = Brushes.White;
			// Adds one NavButton per dynamic list, in the provider's order. These are added only
			// here and are not rebuilt by PopulateCustomLists.
			foreach(var dynamicList in this.dynamicLists) {
				var navButton = new NavButton(dynamicList);
				navButton.SetParent(this.mainWindow);
				this.LbLists.Items.Add(navButton);
			}

			PopulateCustomLists();

			this.LblVersion.Content = string.Format("Version: {0}", Constants.Application.GetVersion());
		}

		/// <summary>
		/// Reloads settings from disk through the provider, hands the new settings and quick-nav
		/// lists to the window and the panel, and then rebuilds both views. The assignments must
		/// come before the rebuilds, which read them.
		/// </summary>
		private void RefreshPreferences() {
			this.mainWindow.DataProvider.LoadSettings();

			this.mainWindow.SettingsList = this.mainWindow.DataProvider.SettingsList;
			this.quickNavPanel.QuickNavigationList = this.mainWindow.DataProvider.QuickNavList;

			PopulateCustomLists();

			this.quickNavPanel.PopulateNavigation();
		}

		/// <summary>
		/// Empties LbLists2 and then adds one NavButtonLarge per entry in SettingsList, in list
		/// order, so each call mirrors the current settings. An empty SettingsList leaves the box
		/// empty.
		/// </summary>
		internal void PopulateCustomLists() {
			while(this.LbLists2.Items.Count > 0) {
				this.LbLists2.Items.RemoveAt(0);
			}

			foreach(var filterConditions in this.mainWindow.SettingsList) {
				var quickNav = new NavButtonLarge(filterConditions);
				quickNav.SetParent(this.mainWindow);
				this.LbLists2.Items.Insert(this.LbLists2.Items.Count, quickNav);
			}
		}

		

		/// <summary>
		/// Closing the home page shuts down the whole application, not just this page.
		/// </summary>
		private void BtnClose_OnClick(object sender, RoutedEventArgs e) {
			Application.Current.Shutdown();
		}
		
		[Obfuscation]
		private void BorderNewList_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.OpenAddNewList();
		}
		
		[Obfuscation]
		private void BorderScanner_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.NavigateScanner();
		}

		[Obfuscation]
		private void BorderMatrix_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.NavigateMatrix();
		}

		[Obfuscation]
		private void BorderCurrencies_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.NavigateForex();
		}

		[Obfuscation]
		private void BorderETF_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.NavigateHeatGridETF();
		}

		[Obfuscation]
		private void BorderIndices_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.NavigateHeatGridIndices();
		}

		[Obfuscation]
		private void BorderFutures_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.NavigateFutures();
		}

		[Obfuscation]
		private void BorderHome_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.NavigateHome();
		}
		
		[Obfuscation]
		private void BorderQuickNavSettings_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.OpenQuickNavSettings();
		}

		[Obfuscation]
		private void BorderEditLists_OnMouseUp(object sender, MouseButtonEventArgs e) {
			this.navigationHandler.OpenEditLists();
		}

		private void PageMain_OnMouseDown(object sender, MouseButtonEventArgs e) {
			// The page's own background acts as a drag handle for the window. DragMove is called
			// only for the left button and not over a control, whose MouseUp it would swallow.
			if(e.ChangedButton == MouseButton.Left && e.Source == sender) {
				this.mainWindow.DragMove();
			}
		}


		[Obfuscation]
		private void BorderImport_OnMouseUp(object sender, MouseButtonEventArgs e) {
			// Asks for a single .scex file, starting in the filters folder. If the dialog is
			// cancelled, ShowDialog does not return true and nothing is read.
			var dlg = new OpenFileDialog {
				DefaultExt = ".scex",
				Filter = "SCEX Files (*.scex)|*.scex",
				InitialDirectory = Constants.SaveLoad.FiltersLocation
			};
			bool? result = dlg.ShowDialog();
			if(result == true) {
				string filename = dlg.FileName;
				try {
					string zipToUnpack = filename;
					// Entries are extracted straight into the settings folder and silently replace
					// files of the same name.
					string unpackDirectory = Constants.Paths.SettingsFileFolder;

					using(var zip = Ionic.Zip.ZipFile.Read(zipToUnpack)) {
						foreach(var entry in zip) {
							// here, we extract each entry that resolves to a location inside the settings folder
							if(!IsInsideFolder(unpackDirectory, entry.FileName)) {
								log.Warn(string.Format("Skipped archive entry outside settings folder: {0}", entry.FileName));
								continue;
							}
							entry.Extract(unpackDirectory, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
						}
					}
					// Reloads settings so the imported files appear in the lists. A failure in
					// reading, extracting or reloading is only logged, and any files extracted
					// before it stay in place.
					this.RefreshPreferences();
				} catch(Exception ex) {
					log.Error(ex);
					Logger.GetInstance().LogError(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Resolves entryName against baseDirectory and reports whether the result stays under it.
		/// A trailing separator is added so that a sibling such as Settings2 does not pass for a
		/// base of Settings. For example, base C:\Data\Settings with entry ..\x.txt resolves to
		/// C:\Data\x.txt and fails the prefix test. An empty base means the current directory, and
		/// the comparison ignores case.
		/// </summary>
		private static bool IsInsideFolder(string baseDirectory, string entryName) {
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
			if(!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
				basePath += Path.DirectorySeparatorChar;
			}
			string targetPath = Path.GetFullPath(Path.Combine(basePath, entryName));
			return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		[Obfuscation]
		private void BorderExport_OnMouseUp(object sender, MouseButtonEventArgs e) {
			// Lets the user choose a destination folder, starting at the desktop.
			var folderBrowseDialog = new System.Windows.Forms.FolderBrowserDialog {
				RootFolder = Environment.SpecialFolder.Desktop,
				ShowNewFolderButton = true
			};

			if(folderBrowseDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				string path = folderBrowseDialog.SelectedPath;
				try {
					// Copies the settings files into a temporary "Scanner Settings Export" folder
					// under the chosen path. It then zips that folder into a sibling file with the
					// same name plus .scex and deletes the folder, leaving only the archive.
					if(Directory.Exists(path)) {
						//Create the file + folder
						string[] files = Directory.GetFiles(Constants.Paths.SettingsFileFolder);

						// Only top-level files of the settings folder are copied, because GetFiles
						// is called without a search option.
						string folder = Path.Combine(path, "Scanner Settings Export");
						Directory.CreateDirectory(folder);

						foreach(string file in files) {
							string fileName = Path.GetFileName(file);
							string dest = Path.Combine(folder, fileName);
							File.Copy(file, dest, true);
						}

						//Create the *.scex file with ZipFiles inside of folder
						string resultingFile = string.Format("{0}{1}", folder, ".scex");

						// An earlier export at the same place is replaced instead of being added
						// to.
						if(File.Exists(resultingFile)) {
							File.Delete(resultingFile);
						}

						using(Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(resultingFile)) {
							zip.AddDirectory(folder);
							zip.Save();
						}

						// This delete runs only if every earlier step succeeded. If one throws,
						// the catch only logs it and the temporary folder remains.
						Directory.Delete(folder, true);
					}
				} catch(Exception ex) {
					log.Error(ex);
					Logger.GetInstance().LogError(ex.ToString());
				}
			}
		}
		
		/// <summary>
		/// Opens at most one help window, owned by the main window and given the scanner grid's
		/// last data update time. While the window's HelpWindow reference is non-null, further
		/// clicks do nothing.
		/// </summary>
		private void BtnAbout_MouseDown(object sender, RoutedEventArgs e) {
			if(this.mainWindow.HelpWindow == null) {
				this.mainWindow.HelpWindow = new HelpWindow(this.mainWindow, this.mainWindow.PageScanner.ScannerGrid.LastDataUpdate);
				this.mainWindow.HelpWindow.Owner = this.mainWindow;
				this.mainWindow.HelpWindow.Show();
			}
		}
	}
}
