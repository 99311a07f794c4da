// Stand-in for the AutoCompleteBox of the WPF Toolkit input controls, which no registry serves: a
// small working text box that suggests matching items in a drop-down list.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace System.Windows.Controls
{
    /// <summary>Decides whether an item matches the text typed so far.</summary>
    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);

    /// <summary>
    /// A text box whose typing filters ItemsSource through ItemFilter into a drop-down. Choosing an
    /// item (click, or arrow keys and Enter) sets SelectedItem and sets Text to the item's
    /// ValueMemberPath value; editing the text away from that value clears SelectedItem.
    /// SelectionChanged is raised whenever SelectedItem changes.
    /// </summary>
    [TemplatePart(Name = "PART_EditableTextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_ListBox", Type = typeof(ListBox))]
    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((AutoCompleteBox)d).OnTextChanged((string)e.NewValue)));

        private TextBox textBox;
        private Popup popup;
        private ListBox listBox;
        private object selectedItem;

        static AutoCompleteBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoCompleteBox), new FrameworkPropertyMetadata(typeof(AutoCompleteBox)));
        }

        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource { get; set; }

        /// <summary>Property path (dots allowed) of the item value shown in the list and put into Text.</summary>
        public string ValueMemberPath { get; set; }

        /// <summary>When null, items whose value starts with the text (any case) match.</summary>
        public AutoCompleteFilterPredicate<object> ItemFilter { get; set; }

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public object SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                if (Equals(this.selectedItem, value))
                    return;
                object old = this.selectedItem;
                this.selectedItem = value;
                if (value != null)
                    this.Text = this.ValueOf(value);
                this.SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(
                    Selector.SelectionChangedEvent,
                    old == null ? new object[0] : new[] { old },
                    value == null ? new object[0] : new[] { value }) { Source = this });
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.textBox != null)
            {
                this.textBox.TextChanged -= this.OnTextBoxTextChanged;
                this.textBox.PreviewKeyDown -= this.OnTextBoxPreviewKeyDown;
            }
            if (this.listBox != null)
            {
                this.listBox.PreviewMouseLeftButtonUp -= this.OnListBoxMouseUp;
                this.listBox.SelectionChanged -= OnListBoxSelectionChanged;
            }

            this.textBox = this.GetTemplateChild("PART_EditableTextBox") as TextBox;
            this.popup = this.GetTemplateChild("PART_Popup") as Popup;
            this.listBox = this.GetTemplateChild("PART_ListBox") as ListBox;

            if (this.textBox != null)
            {
                this.textBox.Text = this.Text;
                this.textBox.TextChanged += this.OnTextBoxTextChanged;
                this.textBox.PreviewKeyDown += this.OnTextBoxPreviewKeyDown;
            }
            if (this.listBox != null)
            {
                this.listBox.PreviewMouseLeftButtonUp += this.OnListBoxMouseUp;
                this.listBox.SelectionChanged += OnListBoxSelectionChanged;
            }
        }

        private void OnTextChanged(string text)
        {
            if (this.textBox != null && this.textBox.Text != text)
                this.textBox.Text = text ?? string.Empty;
            if (this.selectedItem != null && this.ValueOf(this.selectedItem) != text)
                this.SelectedItem = null;
        }

        /// <summary>Typing (not a Text set from code, which the text box already holds) opens the suggestions.</summary>
        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.textBox.Text == this.Text)
                return;
            this.Text = this.textBox.Text;
            this.ShowSuggestions(this.Text);
        }

        private void ShowSuggestions(string search)
        {
            if (this.popup == null || this.listBox == null)
                return;
            List<object> matches = string.IsNullOrEmpty(search) || this.ItemsSource == null
                ? new List<object>()
                : this.ItemsSource.Cast<object>().Where(item => this.Matches(search, item)).ToList();
            this.listBox.DisplayMemberPath = this.ValueMemberPath ?? string.Empty;
            this.listBox.ItemsSource = matches;
            this.popup.IsOpen = matches.Count > 0;
        }

        private bool Matches(string search, object item)
        {
            return this.ItemFilter != null
                ? this.ItemFilter(search, item)
                : this.ValueOf(item).StartsWith(search, StringComparison.CurrentCultureIgnoreCase);
        }

        private void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.popup == null || !this.popup.IsOpen)
                return;
            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                int step = e.Key == Key.Down ? 1 : -1;
                this.listBox.SelectedIndex = Math.Max(0, Math.Min(this.listBox.SelectedIndex + step, this.listBox.Items.Count - 1));
                this.listBox.ScrollIntoView(this.listBox.SelectedItem);
            }
            else if (e.Key == Key.Enter)
                this.Choose(this.listBox.SelectedItem);
            else if (e.Key == Key.Escape)
                this.popup.IsOpen = false;
            else
                return;
            e.Handled = true;
        }

        /// <summary>Moving through the suggestions is not a selection of this box, so it does not bubble further.</summary>
        private static void OnListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        private void OnListBoxMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ItemsControl.ContainerFromElement(this.listBox, (DependencyObject)e.OriginalSource) is ListBoxItem container)
                this.Choose(container.DataContext);
        }

        private void Choose(object item)
        {
            if (item == null)
                return;
            this.popup.IsOpen = false;
            this.SelectedItem = item;
            this.textBox.Focus();
            this.textBox.CaretIndex = this.textBox.Text.Length;
        }

        /// <summary>Reads ValueMemberPath from the item by reflection; the item itself when no path is set.</summary>
        private string ValueOf(object item)
        {
            object value = item;
            if (!string.IsNullOrEmpty(this.ValueMemberPath))
            {
                foreach (string name in this.ValueMemberPath.Split('.'))
                    value = value?.GetType().GetProperty(name)?.GetValue(value);
            }
            return value?.ToString() ?? string.Empty;
        }
    }
}
