/*
 * Extends the tab control so tabs can be reordered by dragging them with the left mouse button. A
 * left press on a tab whose index lies between MinSortableIndex and MaxSortableIndex starts a drag
 * that carries that TabPage. While the drag passes over another tab in the same range, the two
 * pages swap places, the dragged page is selected and SortChanged fires. Tabs outside the range
 * neither start a drag nor accept one, which keeps them in place. Both bounds start at the full
 * int range, so every tab is sortable until they are set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TextControl.UI
{
    [ToolboxBitmap(typeof(SortableTabControl))]
    public class SortableTabControl : TabControl
    {
        #region Events
        public event SortChangedHandler SortChanged;
        #endregion

        #region Member
        private IContainer components;
        private int maxSortableIndex = Int32.MaxValue;
        private int minSortableIndex = Int32.MinValue;
        #endregion

        #region Constructors
        public SortableTabControl() : base()
        {
            InitializeComponent();
            // Drag events such as OnDragOver are only raised when AllowDrop is true.
            this.AllowDrop = true;
        }

        public SortableTabControl(IContainer container)
        {
            // Adds the control to the designer container, so the control is disposed along with
            // it.
            container.Add(this);
            InitializeComponent();

            AllowDrop = true;
        }
        #endregion

        #region Properties
        public int MaxSortableIndex {
            get { return maxSortableIndex; }
            set { maxSortableIndex = value; }
        }
        public int MinSortableIndex
        {
            get { return minSortableIndex; }
            set { minSortableIndex = value; }
        }
        #endregion

        #region Event Methods
        protected virtual void OnSortChanged(SortableTabControlEventArgs e)
        {
            if (SortChanged != null)
            {
                SortChanged(this, e);
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            Point p = new Point(e.X, e.Y);
            // DragEventArgs report screen coordinates, so the point is converted to client
            // coordinates before it is compared with the tab rectangles.
            p = PointToClient(p);

            TabPage hoverTabPage = GetTabPage(p);
            if (hoverTabPage != null)
            {
                int hoverTabIndex = GetIndex(hoverTabPage);
                if (hoverTabIndex >= minSortableIndex && hoverTabIndex <= maxSortableIndex) {
                    // Data that is not a TabPage reaches the return below with the effect left as
                    // the base call set it.
                    if (e.Data.GetDataPresent(typeof(TabPage)))
                    {
                        TabPage dragTabPage = (TabPage)e.Data.GetData(typeof(TabPage));
                        int dragTabIndex = GetIndex(dragTabPage);
                        // An index of -1 means the dragged page belongs to another control, and an
                        // equal index means the cursor is still over the dragged tab itself.
                        if (dragTabIndex != -1 && dragTabIndex != hoverTabIndex)
                        {
                            e.Effect = DragDropEffects.Move;

                            // Swaps the two pages by index: dragging the tab at 1 over the tab at
                            // 3 puts the dragged page at 3 and the hovered page at 1.
                            TabPages[dragTabIndex] = hoverTabPage;
                            TabPages[hoverTabIndex] = dragTabPage;

                            // Reselects the dragged page so that it stays the visible tab after
                            // the swap.
                            SelectedTab = dragTabPage;

                            // Raised once per swap, so a single drag across three tabs raises it
                            // three times.
                            OnSortChanged(new SortableTabControlEventArgs());
                        }
                    }
                    return;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Swaps tabPage with the page already at index; for a page at 4 and an index of 1, the
        /// page from 1 moves to 4. Unlike dragging, it ignores the sortable range and raises no
        /// SortChanged.
        /// </summary>
        public void SetIndex(int index, TabPage tabPage)
        {
            int include = GetIndex(tabPage);
            if (include != index)
            {
                TabPage include_old = TabPages[index];
                TabPages[index] = tabPage;
                TabPages[include] = include_old;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                Point p = new Point(e.X, e.Y);
                // Mouse coordinates are already relative to the control, so no conversion is
                // needed here, unlike in OnDragOver.
                TabPage hoverTabPage = GetTabPage(p);
                if (hoverTabPage != null)
                {
                    int hoverTabIndex = GetIndex(hoverTabPage);
                    if (hoverTabIndex >= minSortableIndex && hoverTabIndex <= maxSortableIndex) {
                        // DoDragDrop does not return until the drag ends; the TabPage itself is
                        // the drag data that OnDragOver reads back by type.
                        DoDragDrop(hoverTabPage, DragDropEffects.All);
                    }
                }
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Returns the first tab whose header rectangle contains the client point, or null when the
        /// point is over the page body or empty space.
        /// </summary>
        private TabPage GetTabPage(Point point)
        {
            TabPage tabPage = null;

            for (int i = 0; i < TabPages.Count; i++)
            {
                if (GetTabRect(i).Contains(point))
                {
                    tabPage = TabPages[i];
                    break;
                }
            }
            return tabPage;
        }

        /// <summary>
        /// Compares references, so only a page that belongs to this control is found; otherwise the
        /// result is -1.
        /// </summary>
        public int GetIndex(TabPage page)
        {
            for (int i = 0; i < TabPages.Count; i++)
            {
                if (TabPages[i] == page)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region Component Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion
    }

    #region EventArgs
    public class SortableTabControlEventArgs : EventArgs
    {
        public SortableTabControlEventArgs() : base()
        {
        }
    }
    #endregion

}
