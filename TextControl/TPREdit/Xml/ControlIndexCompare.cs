/*
 * Sorts Control objects ascending by index; e.g. 2 versus 5 yields -3.
 */
using System.Collections.Generic;

namespace TextControl.TPREdit.Xml
{
    public class ControlIndexCompare : IComparer<Control>
    {
        public int Compare(Control x, Control y)
        {
            return x.index - y.index;
        }
    }
}
