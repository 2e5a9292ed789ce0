/*
 * Signature for sort-change handlers, receiving the sender and SortableTabControlEventArgs.
 */
using System.Windows.Forms;

namespace TextControl.UI
{
    public delegate void SortChangedHandler(object sender, SortableTabControlEventArgs e);
}
