/*
 * Holds a list of category names. The constructor stores the caller's list itself, not a copy.
 */
using System.Collections.Generic;

namespace DRANOVAN.Scanner.Elements.Code.Data.Filtering
{
    public class MessageFilters
    {
        public List<string> Categories { get; set; }

        public MessageFilters(List<string> categories)
        {
            Categories = categories;
        }
    }
}
