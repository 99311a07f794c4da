/*
 * A named, tagged item with a check state for a multi-select combo box.
 */
namespace DRANOVAN.Scanner.Elements.Code.Data.Filtering
{
    public class CheckComboBoxItem
    {
        public string Name { get; set; }
        public bool IsChecked { get; set; }
        public string Tag { get; set; }

        /// <summary>
        /// Items made without an explicit state start checked, unlike Category, which starts
        /// unchecked.
        /// </summary>
        public CheckComboBoxItem(string name, string tag)
        {
            Name = name;
            Tag = tag;
            IsChecked = true;
        }

        public CheckComboBoxItem(string name, string tag, bool isChecked)
        {
            Name = name;
            Tag = tag;
            IsChecked = isChecked;
        }
    }
}
