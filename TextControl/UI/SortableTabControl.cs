using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace TextControl.UI
{
    public class SortableTabControlEventArgs : EventArgs
    {
        public SortableTabControlEventArgs()
        {
        }
    }

    // A callback function for sorting events.
    // Used to indicate that the sort order has changed.
    public delegate void SortChangedHandler(Object sender, SortableTabControlEventArgs e);

    /// <summary>
    /// A TabControl whose tabs can be swapped by dragging, limited to indexes between
    /// MinSortableIndex and MaxSortableIndex inclusive.
    /// </summary>
    [ToolboxBitmap(typeof(SortableTabControl))]
    public class SortableTabControl : TabControl
    {
        // Maximum index which may be sorted
        private int maxSortableIndex = int.MaxValue;
        // Minimum index which may be sorted
        private int minSortableIndex = int.MinValue;
        // Event indicating that the sort order changed
        public event SortChangedHandler SortChanged;
        private IContainer components = null;

        public SortableTabControl() : base()
        {
            this.InitializeComponent();
            AllowDrop = true;
        }

        public SortableTabControl(IContainer container) : base()
        {
            container.Add(this);
            this.InitializeComponent();
            AllowDrop = true;
        }

        // Gets and sets the maximum index which may be sorted
        public int MaxSortableIndex
        {
            get { return maxSortableIndex; }
            set { maxSortableIndex = value; }
        }

        // Gets and sets the minimum index which may be sorted
        public int MinSortableIndex
        {
            get { return minSortableIndex; }
            set { minSortableIndex = value; }
        }

        // Raises the SortChanged event.
        // See OnDragOver for its use.
        protected virtual void OnSortChanged(SortableTabControlEventArgs e)
        {
            if (SortChanged != null)
            {
                SortChanged(this, e);
            }
        }

        // See MSDN help on the TabControl and Drag and Drop for details
        // on the basics of this function.
        //
        // Summary of the extra features of the code:
        // * We use the point location to figure out what tab we are over
        // * We use minSortableIndex and maxSortableIndex to figure out 
        //   which tab pages may be sorted
        // * We raise the SortChanged event after a successful sort
        //
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            // Get mouse location.
            Point point = new Point(e.X, e.Y);
            // Transform to client space coordinates.            
            point = PointToClient(point);

            // Gets the tab within we are hovering on
            TabPage tabPageWeHover = GetTabPage(point);

            if (tabPageWeHover != null)
            {
                // Is this tab within the sorting range?
                // We don't care about the tab we are dragging
                // until the mouse enters a tab we are allowed
                // to transfer it to.
                int tabIndex = GetIndex(tabPageWeHover);
                // Tabs outside the range are neither drop targets nor drag sources, which keeps
                // fixed tabs at their places.
                if ((tabIndex >= minSortableIndex) && (tabIndex <= maxSortableIndex))
                {
                    // Only a TabPage dragged as data is handled; other data keeps the effect set
                    // by the base class.
                    if (e.Data.GetDataPresent(typeof(TabPage)))
                    {
                        TabPage tabPageBeingDragged = (TabPage)e.Data.GetData(typeof(TabPage));
                        // Where are we now? 
                        int oldPosition = GetIndex(tabPageBeingDragged);

                        // Don't bother if we are hovering over ourselves
                        if (oldPosition != -1 && oldPosition != tabIndex)
                        {
                            // Yes we do a move operation
                            e.Effect = DragDropEffects.Move;

                            // Swap places
                            TabPages[oldPosition] = tabPageWeHover;
                            // The pages are swapped while the mouse moves, not on drop, so a long
                            // drag can swap many times and raise SortChanged each time.
                            TabPages[tabIndex] = tabPageBeingDragged;
                            // Also set the new tab page as the active
                            // tab so the user easily can keep track of
                            // where the tab jumped
                            SelectedTab = tabPageBeingDragged;
                            // Raise the SortChanged event so anyone
                            // listening to this event is aware that
                            // the sort order changed
                            OnSortChanged(new SortableTabControlEventArgs());
                        }
                    }
                }
                else
                {
                    // We can't do anything if the index is outside of 
                    // our sorting range. Then we want to reject the
                    // operation
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                // Outside any tab header the drop is refused.
                e.Effect = DragDropEffects.None;
            }
        }

        // Swaps the tab page with the one at the given index
        public void SetIndex(int index, TabPage tabPage)
        {
            // If the page is not in this control, GetIndex gives -1 and the indexer write with -1
            // throws.
            int tabIndex = GetIndex(tabPage);
            if (tabIndex != index)
            {
                // The index must be valid for TabPages, or the indexer throws.
                TabPage tmpPage = TabPages[index];
                TabPages[index] = tabPage;
                TabPages[tabIndex] = tmpPage;
            }
        }

        // Initiates the drag and drop events if
        // we are within acceptable extents (see
        // minSortableIndex and maxSortableIndex).
        // Thereafter we initiate the DoDragDrop procedue.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                // Mouse event coordinates are already client coordinates, so no PointToClient is
                // needed here, unlike in OnDragOver.
                Point current = new Point(e.X, e.Y);
                TabPage tabPageWeHover = GetTabPage(current);
                if (tabPageWeHover != null)
                {
                    // Is the tab within our bounds?
                    int tabIndex = GetIndex(tabPageWeHover);
                    if ((tabIndex >= minSortableIndex) &&
                        (tabIndex <= maxSortableIndex))
                    {
                        // Ready to go
                        DoDragDrop(tabPageWeHover, DragDropEffects.All);
                    }
                }
            }
        }

        // Gets the tab page corresponding to the supplied
        // coordinate. The expected coordinate system is
        // client space.
        private TabPage GetTabPage(Point point)
        {
            TabPage ret = null;

            // Only the header rectangle of each tab is tested, so points in the page body return
            // null.
            for (int i = 0; i < TabPages.Count; i++)
            {
                if (GetTabRect(i).Contains(point))
                {
                    ret = TabPages[i];
                    break;
                }
            }

            return ret;
        }

        /// Gibt den Index zu einem TabPage
        public int GetIndex(TabPage page)
        {
            for (int i = 0; i < TabPages.Count; ++i)
                if (TabPages[i] == page)
                    return i;
            // -1 means the page is not in this control.
            return -1;
        }



        // Mono keeps the selected index when a page is inserted or removed before or at it: the page
        // shown is then not the selected one (or none is shown) and no SelectedIndexChanged is raised.
        // Once the change is done, the page shown (or, with none, the one at the index) is selected.
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(ShowSelectedTab));
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(ShowSelectedTab));
            }
        }

        private void ShowSelectedTab()
        {
            TabPage selected = SelectedTab;
            if (selected == null || selected.Visible)
            {
                return;
            }
            foreach (TabPage page in TabPages)
            {
                if (page.Visible)
                {
                    SelectedTab = page;
                    return;
                }
            }
            int index = SelectedIndex;
            SelectedIndex = -1;
            SelectedIndex = index;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
