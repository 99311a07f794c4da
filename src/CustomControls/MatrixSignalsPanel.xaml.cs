/*
 * Keeps a set of selected trade signals in SignalsList and shows it through six sort buttons, one
 * per signal. The constructor binds each button to its signal. A click on a button, or a call to
 * Initialize, toggles that signal in the list through AddRemoveSort. After each toggle,
 * ActivateButtons repaints every button border from the list and then ActiveSortChanged is raised.
 * Listeners get no data in the event arguments and read SignalsList instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using static DRANOVAN.Scanner.Elements.Code.Helpers.Constants;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for MatrixSignalsPanel.xaml
    /// </summary>
    public partial class MatrixSignalsPanel
    {
        /// <summary>
        /// Selected signals in toggle order; AddRemoveSort never adds a signal already present.
        /// Assigning or editing this list directly repaints nothing until ActivateButtons is
        /// called.
        /// </summary>
        public List<TradeSignals> SignalsList { get; set; }

        public MatrixSignalsPanel()
        {
            InitializeComponent();
            SignalsList = new List<TradeSignals>();

            // Each button carries its signal so BtnSort_OnClick can toggle the right one without
            // knowing which button was pressed.
            BtnBreakouts.TradeSignal = TradeSignals.BreakOut;
            BtnBreakdowns.TradeSignal = TradeSignals.BreakDown;
            BtnUptrendReversals.TradeSignal = TradeSignals.UpTrendReversals;
            BtnUptrendSupport.TradeSignal = TradeSignals.UpTrendSupport;
            BtnDowntrendResistance.TradeSignal = TradeSignals.DownTrendResistance;
            BtnDowntrendReversals.TradeSignal = TradeSignals.DownTrendReversals;

            BtnBreakouts.LblTitle.FontSize = 7;
            BtnBreakdowns.LblTitle.FontSize = 7;
            BtnUptrendReversals.LblTitle.FontSize = 7;
            BtnUptrendSupport.LblTitle.FontSize = 7;
            BtnDowntrendResistance.LblTitle.FontSize = 7;
            BtnDowntrendReversals.LblTitle.FontSize = 7;
        }

        public event EventHandler ActiveSortChanged;

        public void Initialize()
        {
            // Each call toggles, so on the empty list from the constructor all six signals are
            // added and ActiveSortChanged fires six times; a second call to Initialize would
            // remove all six again.
            AddRemoveSort(TradeSignals.BreakOut);
            AddRemoveSort(TradeSignals.BreakDown);
            AddRemoveSort(TradeSignals.UpTrendReversals);
            AddRemoveSort(TradeSignals.UpTrendSupport);
            AddRemoveSort(TradeSignals.DownTrendResistance);
            AddRemoveSort(TradeSignals.DownTrendReversals);
        }

        private void BtnSort_OnClick(object sender, EventArgs e)
        {
            var btn = sender as SortButton;
            // Senders that are not a SortButton are ignored.
            if (btn == null) return;

            AddRemoveSort(btn.TradeSignal);
        }

        private void AddRemoveSort(TradeSignals signal)
        {
            // Toggle: a present signal is removed and an absent one is appended. For example,
            // toggling BreakDown on [BreakOut] gives [BreakOut, BreakDown], and toggling BreakOut
            // then gives [BreakDown].
            if (SignalsList.Contains(signal))
                SignalsList.Remove(signal);
            else
                SignalsList.Add(signal);

            // Borders are repainted before listeners are told, so handlers run with the new state
            // already on screen.
            ActivateButtons();

            // The null check skips raising the event when nobody has subscribed.
            if (ActiveSortChanged != null)
                ActiveSortChanged.Invoke(this, EventArgs.Empty);
        }

        public void ActivateButtons()
        {
            // All six borders are reset to inactive first, so a signal just removed from the list
            // loses its highlight; the loop below then marks only those still selected.
            BtnBreakouts.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnBreakdowns.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnUptrendReversals.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnUptrendSupport.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnDowntrendResistance.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonInactiveBorder);
            BtnDowntrendReversals.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonInactiveBorder);

            foreach (var item in SignalsList)
            {
                // Values outside these six cases are skipped and leave no button highlighted.
                switch (item)
                {
                    case TradeSignals.BreakOut:
                        BtnBreakouts.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                    case TradeSignals.BreakDown:
                        BtnBreakdowns.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                    case TradeSignals.UpTrendReversals:
                        BtnUptrendReversals.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                    case TradeSignals.UpTrendSupport:
                        BtnUptrendSupport.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                    case TradeSignals.DownTrendResistance:
                        BtnDowntrendResistance.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                    case TradeSignals.DownTrendReversals:
                        BtnDowntrendReversals.Resources["BorderColor"] = new System.Windows.Media.SolidColorBrush(Colors.SortButtonActiveBorder);
                        break;
                }
            }
        }
    }
}
