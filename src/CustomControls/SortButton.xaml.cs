/*
 * A clickable user control that carries a title, three colours and sort and trade values, and
 * raises its own OnClick when the left mouse button is released over it. The Title setter writes
 * the text into LblTitle. Each colour setter stores its value in the control's resource dictionary
 * under StartColor, EndColor or TextColor, so resources looked up by those keys pick up the new
 * colour. Callers read the sort and trade properties from the sender inside their OnClick
 * handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for SortButton.xaml
    /// </summary>
    public partial class SortButton : UserControl
    {
        /// <summary>
        /// The registered names end in "Prop" and differ from the CLR property names. Values set
        /// through SetValue or a binding bypass the CLR setters below, so in that case LblTitle and
        /// the resources are not updated.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("TitleProp", typeof(string), typeof(SortButton), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty StartColorProperty = DependencyProperty.Register("StartColorProp", typeof(Color), typeof(SortButton), new PropertyMetadata((PropertyChangedCallback)null));
        public static readonly DependencyProperty EndColorProperty = DependencyProperty.Register("EndColorProp", typeof(Color), typeof(SortButton), new PropertyMetadata((PropertyChangedCallback)null));
        public static readonly DependencyProperty TextColorProperty = DependencyProperty.Register("TextColorProp", typeof(Color), typeof(SortButton), new PropertyMetadata((PropertyChangedCallback)null));
        
        /// <summary>
        /// These four properties are plain auto-properties that nothing in this control reads. They
        /// hold values for whoever handles OnClick.
        /// </summary>
        public SortByValue SortByValue { get; set; }
        public TradeSignals TradeSignal { get; set; }
        public TradeSides TradeSide { get; set; }
        public bool IsActive { get; set; }
        
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set
            {
                SetValue(TitleProperty, value);
                LblTitle.Text = Title;
            }
        }

        public Color StartColor
        {
            get => (Color)GetValue(StartColorProperty);
            set
            {
                SetValue(StartColorProperty, value);
                Resources["StartColor"] = StartColor;
            }
        }

        public Color EndColor
        {
            get => (Color)GetValue(EndColorProperty);
            set
            {
                SetValue(EndColorProperty, value);
                Resources["EndColor"] = EndColor;
            }
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set
            {
                SetValue(TextColorProperty, value);
                Resources["TextColor"] = TextColor;
            }
        }

        public event EventHandler OnClick;

        public SortButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires on release only and does not check where the press started.
        /// </summary>
        private void SortButton_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OnClick?.Invoke(this, EventArgs.Empty);
        }
        
    }
}
