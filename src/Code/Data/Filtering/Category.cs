/*
 * A selectable filter category, optionally a header row, with a check state.
 */
using System;

namespace DRANOVAN.Scanner.Elements.Code.Data.Filtering
{
    public class Category
    {
        public string Name { get; set; }
        public bool IsChecked { get; set; }
        public bool IsHeader { get; set; }
        public string Type { get; set; }

        public Category(string name, bool isHeader, string type)
        {
            Name = name;
            IsChecked = false;
            IsHeader = isHeader;
            Type = type;
        }

        public Category()
        {
        }

        /// <summary>
        /// The copy keeps the name, header flag and type, but always starts unchecked. This is
        /// because the three-argument constructor resets IsChecked to false.
        /// </summary>
        public Category CreateCopy()
        {
            return new Category(Name, IsHeader, Type);
        }
    }
}
