// Stand-in for the WinForms ribbon control library's Ribbon and RibbonOrbDropDown (namespace
// System.Windows.Forms): written from the callers in this repo; not the vendor's code. The ribbon is
// built from plain WinForms controls: a header row with the orb button and one button per visible
// tab, below it the active tab's panels with their items; menus are shown with a ContextMenuStrip.
namespace System.Windows.Forms
{
	using System.ComponentModel;
	using System.Drawing;

	/// <summary>Das Menü des Orb: MenuItems werden beim Klick auf den Orb als Menü gezeigt.</summary>
	public class RibbonOrbDropDown : Control
	{
		public int BorderRoundness { get; set; }

		public RibbonItemCollection MenuItems { get; } = new RibbonItemCollection();

		/// <summary>Wird vor dem Öffnen des Orb-Menüs ausgelöst; Cancel verhindert das Öffnen.</summary>
		public event CancelEventHandler Opening;

		internal void OnOpening(CancelEventArgs e)
		{
			Opening?.Invoke(this, e);
		}
	}

	/// <summary>Ribbon-Leiste, oben an das Formular angedockt.</summary>
	public class Ribbon : Control
	{
		private static readonly Color HeaderColor = Color.FromArgb(43, 87, 154);

		private readonly Panel header = new Panel();
		private readonly Panel body = new Panel();
		private readonly FlowLayoutPanel tabStrip = new FlowLayoutPanel();
		private readonly Button orb = new Button();
		private readonly ContextMenuStrip menu = new ContextMenuStrip();
		private RibbonTab activeTab;
		private bool built;
		private int tabSpacing = 4;

		internal readonly ToolTip ToolTips = new ToolTip();

		public Ribbon()
		{
			Tabs = new RibbonTabCollection(this);
			OrbDropDown = new RibbonOrbDropDown();
			PanelCaptionHeight = 18;
			Dock = DockStyle.Top;
			Size = new Size(400, 117);

			header.Dock = DockStyle.Top;
			header.Height = 24;
			header.BackColor = HeaderColor;
			tabStrip.Dock = DockStyle.Fill;
			tabStrip.WrapContents = false;
			tabStrip.Padding = new Padding(2, 2, 0, 0);
			orb.Dock = DockStyle.Left;
			orb.FlatStyle = FlatStyle.Flat;
			orb.FlatAppearance.BorderSize = 0;
			orb.ForeColor = Color.White;
			orb.Width = 64;
			orb.Click += (sender, e) => OpenOrb();
			header.Controls.Add(tabStrip);
			header.Controls.Add(orb);
			body.Dock = DockStyle.Fill;
			body.BackColor = SystemColors.Control;
			Controls.Add(body);
			Controls.Add(header);
		}

		public RibbonTabCollection Tabs { get; }

		public RibbonOrbDropDown OrbDropDown { get; }

		public bool CaptionBarVisible { get; set; }

		public bool Minimized { get; set; }

		public RibbonOrbStyle OrbStyle { get; set; }

		public RibbonTheme ThemeColor { get; set; }

		/// <summary>Höhe der Panel-Beschriftungen.</summary>
		public int PanelCaptionHeight { get; set; }

		/// <summary>Schrift der Tab-Köpfe.</summary>
		public Font RibbonTabFont { get; set; }

		/// <summary>Abstand zwischen den Tab-Köpfen.</summary>
		public int TabSpacing
		{
			get { return tabSpacing; }
			set { tabSpacing = value; UpdateTabs(); }
		}

		/// <summary>Beschriftung des Orb (links in der Tab-Leiste).</summary>
		public string OrbText
		{
			get { return orb.Text; }
			set { orb.Text = value; }
		}

		public bool OrbVisible
		{
			get { return orb.Visible; }
			set { orb.Visible = value; }
		}

		/// <summary>Der gezeigte Tab; ein Wechsel löst ActiveChanged am alten und am neuen Tab aus.</summary>
		public RibbonTab ActiveTab
		{
			get { return activeTab; }
			set
			{
				if (value == activeTab)
				{
					return;
				}
				RibbonTab old = activeTab;
				activeTab = value;
				UpdateTabs();
				old?.OnActiveChanged();
				value?.OnActiveChanged();
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Build();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				menu.Dispose();
				ToolTips.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>Zeigt die Elemente als Menü unter dem Steuerelement at.</summary>
		internal void ShowMenu(RibbonItemCollection items, Control at)
		{
			menu.Items.Clear();
			foreach (RibbonItem item in items)
			{
				menu.Items.Add(item.CreateMenuItem());
			}
			if (menu.Items.Count > 0)
			{
				menu.Show(at, new Point(0, at.Height));
			}
		}

		private void OpenOrb()
		{
			CancelEventArgs e = new CancelEventArgs();
			OrbDropDown.OnOpening(e);
			if (!e.Cancel)
			{
				ShowMenu(OrbDropDown.MenuItems, orb);
			}
		}

		/// <summary>Baut Tab-Köpfe und Tab-Inhalte einmal auf, wenn das Ribbon erstmals erscheint.</summary>
		private void Build()
		{
			if (built)
			{
				return;
			}
			built = true;
			foreach (RibbonTab tab in Tabs)
			{
				RibbonTab shown = tab;
				Button tabButton = new Button { Text = tab.Text, AutoSize = true, FlatStyle = FlatStyle.Flat, Height = 22, ForeColor = Color.White };
				tabButton.FlatAppearance.BorderSize = 0;
				if (RibbonTabFont != null)
				{
					tabButton.Font = RibbonTabFont;
				}
				tabButton.Click += (sender, e) => ActiveTab = shown;
				tab.Header = tabButton;
				tabStrip.Controls.Add(tabButton);
				tab.Page = CreatePage(tab);
				body.Controls.Add(tab.Page);
			}
			if (activeTab == null)
			{
				activeTab = Tabs.Find(tab => tab.Visible);
			}
			UpdateTabs();
		}

		private Control CreatePage(RibbonTab tab)
		{
			FlowLayoutPanel page = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true, Visible = false };
			foreach (RibbonPanel panel in tab.Panels)
			{
				page.Controls.Add(CreateGroup(panel));
			}
			return page;
		}

		/// <summary>Ein Panel: Zeile der Elemente (kleine zu je drei übereinander) und die Beschriftung darunter.</summary>
		private Control CreateGroup(RibbonPanel panel)
		{
			FlowLayoutPanel group = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, Margin = new Padding(0, 1, 2, 0), Padding = new Padding(0, 0, 4, 0) };
			FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = Padding.Empty };
			FlowLayoutPanel column = null;
			foreach (RibbonItem item in panel.Items)
			{
				Control view = item.CreateView(this);
				if (!item.IsSmall)
				{
					column = null;
					row.Controls.Add(view);
					continue;
				}
				if (column == null || column.Controls.Count == 3)
				{
					column = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false, Margin = Padding.Empty };
					row.Controls.Add(column);
				}
				column.Controls.Add(view);
			}
			Label caption = new Label { Text = panel.Text, AutoSize = false, Height = PanelCaptionHeight, TextAlign = ContentAlignment.MiddleCenter, ForeColor = SystemColors.GrayText, Margin = Padding.Empty };
			int captionWidth = TextRenderer.MeasureText(panel.Text ?? string.Empty, Font).Width + 8;
			caption.Width = Math.Max(row.Width, captionWidth);
			row.SizeChanged += (sender, e) => caption.Width = Math.Max(row.Width, captionWidth);
			group.Controls.Add(row);
			group.Controls.Add(caption);
			group.Paint += (sender, e) => e.Graphics.DrawLine(SystemPens.ControlDark, group.Width - 1, 4, group.Width - 1, group.Height - 4);
			return group;
		}

		/// <summary>Zeigt die Köpfe der sichtbaren Tabs, hebt den aktiven hervor und zeigt seinen Inhalt.</summary>
		internal void UpdateTabs()
		{
			if (!built)
			{
				return;
			}
			foreach (RibbonTab tab in Tabs)
			{
				bool active = tab == activeTab;
				tab.Header.Visible = tab.Visible;
				tab.Header.Margin = new Padding(tabSpacing / 2, 0, tabSpacing / 2, 0);
				tab.Header.BackColor = active ? body.BackColor : HeaderColor;
				tab.Header.ForeColor = active ? SystemColors.ControlText : Color.White;
				tab.Page.Visible = active;
			}
		}
	}
}
