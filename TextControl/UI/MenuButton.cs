/*
 * A button that opens its assigned ContextMenuStrip on a left mouse press. While a menu is
 * assigned, it draws a small down-pointing triangle near its right edge, in the control text
 * colour when enabled and the shadow colour when disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TextControl.UI
{
    public class MenuButton : Button
    {
        [DefaultValue(null)]
        public ContextMenuStrip Menu;
        [DefaultValue(false)]
        public Boolean ShowMenuUnderCursor = false;
        private IContainer components = null;

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);

            if (Menu != null && mevent.Button == MouseButtons.Left)
            {
                Point point;

                if (ShowMenuUnderCursor)
                {
                    point = mevent.Location;
                }
                else
                {
                    // The point (0, Height) in button coordinates puts the menu's top-left corner
                    // at the button's lower-left corner.
                    point = new Point(0, this.Height);
                }
                Menu.Show(this, point);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            if (Menu != null)
            {
                // The triangle is 7 pixels wide and 4 high, with its left edge 14 pixels from the
                // right. On an 80x24 button its corners are (66,11), (73,11) and (69,15).
                int triangleLeft = this.ClientRectangle.Width - 14;
                int triangleTop = this.ClientRectangle.Height / 2 - 1;

                Brush brush = this.Enabled ? SystemBrushes.ControlText : SystemBrushes.ButtonShadow;

                Point[] points = new Point[]{
				new Point(triangleLeft, triangleTop),
				new Point(triangleLeft + 7, triangleTop),
				new Point(triangleLeft + 3, triangleTop + 4)
			};

                pevent.Graphics.FillPolygon(brush, points);
            }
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
            components = new System.ComponentModel.Container();
        }
    }
}
