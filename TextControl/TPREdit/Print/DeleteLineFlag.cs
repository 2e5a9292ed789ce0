/*
 * Holds a line flagged for deletion, given by parent, line number and field mode, plus a comparer
 * that sorts such flags in descending order.
 */
using System.Collections.Generic;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit.Print
{
    public class DeleteLineFlag
    {
        public int parent = 0;
        public int line = 0;
        public FieldModeType fieldMode = 0;
    }

    public class DeleteLineFlagLineCompare : IComparer<DeleteLineFlag>
    {
        public int Compare(DeleteLineFlag x, DeleteLineFlag y)
        {
            return y.parent - x.parent == 0 ? y.line - x.line : y.parent - x.parent;
        }
    }
}
