// Stand-in for the WinForms ribbon control library's items RibbonItem, RibbonButton, RibbonOrbMenuItem,
// RibbonSeparator and RibbonCheckBox (namespace System.Windows.Forms): written from the callers in this
// repo; not the vendor's code. Each item is shown by a plain WinForms control (View) once the ribbon is
// built; later changes of Text, ToolTip, Enabled, Visible and Checked are passed on to that control.
namespace System.Windows.Forms
{
	using System.ComponentModel;
	using System.Drawing;

	/// <summary>Basis aller Ribbon-Elemente.</summary>
	public class RibbonItem : Component
	{
		private string text;
		private string toolTip;
		private bool enabled = true;
		private bool visible = true;
		private bool isChecked;

		internal Ribbon Owner;
		internal Control View;

		public string Name { get; set; }

		public object Tag { get; set; }

		public Image Image { get; set; }

		public RibbonElementSizeMode MaxSizeMode { get; set; }

		public string Text
		{
			get { return text; }
			set { text = value; Sync(); }
		}

		public string ToolTip
		{
			get { return toolTip; }
			set { toolTip = value; Sync(); }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; Sync(); }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; Sync(); }
		}

		public bool Checked
		{
			get { return isChecked; }
			set { isChecked = value; Sync(); }
		}

		public event EventHandler Click;

		internal void OnClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Klein (drei übereinander) statt groß zeigen.</summary>
		internal virtual bool IsSmall
		{
			get { return MaxSizeMode == RibbonElementSizeMode.Compact || MaxSizeMode == RibbonElementSizeMode.Overflow; }
		}

		internal virtual Image SmallIcon
		{
			get { return Image; }
		}

		/// <summary>Erzeugt das Steuerelement, das das Element in einem Panel zeigt.</summary>
		internal Control CreateView(Ribbon owner)
		{
			Owner = owner;
			View = NewView();
			Sync();
			return View;
		}

		internal virtual Control NewView()
		{
			return new Label { AutoSize = true };
		}

		/// <summary>Erzeugt einen Menüeintrag für das Orb-Menü oder ein Drop-Down (jedes Mal neu, mit dem aktuellen Zustand).</summary>
		internal virtual ToolStripItem CreateMenuItem()
		{
			ToolStripMenuItem menuItem = new ToolStripMenuItem(text, SmallIcon);
			menuItem.Enabled = enabled;
			menuItem.Available = visible;
			menuItem.Checked = isChecked;
			menuItem.ToolTipText = toolTip;
			menuItem.Click += (sender, e) => OnClick();
			return menuItem;
		}

		/// <summary>Überträgt den Zustand auf das angezeigte Steuerelement.</summary>
		internal virtual void Sync()
		{
			if (View == null)
			{
				return;
			}
			View.Enabled = enabled;
			View.Visible = visible;
			View.Text = text;
			Owner.ToolTips.SetToolTip(View, toolTip);
		}
	}

	/// <summary>Schaltfläche; mit Style DropDown öffnet sie die DropDownItems als Menü.</summary>
	public class RibbonButton : RibbonItem
	{
		private const int LargeHeight = 56;
		private const int SmallHeight = 18;

		public Image SmallImage { get; set; }

		public Image LargeImage { get; set; }

		public RibbonButtonStyle Style { get; set; }

		public RibbonArrowDirection DropDownArrowDirection { get; set; }

		public RibbonItemCollection DropDownItems { get; } = new RibbonItemCollection();

		/// <summary>Wird ausgelöst, bevor die DropDownItems gezeigt werden.</summary>
		public event EventHandler DropDownShowing;

		internal override Image SmallIcon
		{
			get { return SmallImage ?? Image; }
		}

		internal override Control NewView()
		{
			Button button = new Button();
			button.FlatStyle = FlatStyle.Flat;
			button.FlatAppearance.BorderSize = 0;
			button.Margin = new Padding(1, 0, 1, 0);
			button.Padding = Padding.Empty;
			button.TextImageRelation = IsSmall ? TextImageRelation.ImageBeforeText : TextImageRelation.ImageAboveText;
			button.ImageAlign = IsSmall ? ContentAlignment.MiddleLeft : ContentAlignment.TopCenter;
			button.TextAlign = IsSmall ? ContentAlignment.MiddleLeft : ContentAlignment.BottomCenter;
			button.Image = IsSmall ? SmallIcon : (LargeImage ?? Image);
			button.Click += (sender, e) => Press();
			return button;
		}

		/// <summary>Klick auf die Schaltfläche: Menü öffnen (DropDown) oder Click auslösen.</summary>
		private void Press()
		{
			if (Style == RibbonButtonStyle.DropDown)
			{
				DropDownShowing?.Invoke(this, EventArgs.Empty);
				Owner.ShowMenu(DropDownItems, View);
			}
			else
			{
				OnClick();
			}
		}

		internal override void Sync()
		{
			base.Sync();
			if (View == null)
			{
				return;
			}
			if (Style == RibbonButtonStyle.DropDown)
			{
				View.Text = Text + " \u25BE";
			}
			View.BackColor = Checked ? Color.LightSteelBlue : SystemColors.Control;
			Image image = ((Button)View).Image;
			Size textSize = TextRenderer.MeasureText(View.Text ?? string.Empty, View.Font);
			View.Size = IsSmall
				? new Size(textSize.Width + (image != null ? image.Width + 6 : 0) + 12, SmallHeight)
				: new Size(Math.Max(Math.Max(textSize.Width, image != null ? image.Width : 0) + 12, 44), LargeHeight);
		}
	}

	/// <summary>Eintrag des Orb-Menüs.</summary>
	public class RibbonOrbMenuItem : RibbonButton
	{
	}

	/// <summary>Trennlinie in einem Panel oder Menü.</summary>
	public class RibbonSeparator : RibbonItem
	{
		internal override bool IsSmall
		{
			get { return false; }
		}

		internal override Control NewView()
		{
			return new Label { AutoSize = false, Size = new Size(2, 52), BorderStyle = BorderStyle.Fixed3D, Margin = new Padding(3, 2, 3, 2) };
		}

		internal override ToolStripItem CreateMenuItem()
		{
			return new ToolStripSeparator();
		}

		internal override void Sync()
		{
			base.Sync();
			if (View != null)
			{
				View.Text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Kontrollkästchen mit Beschriftung: ein Klick auf das Kästchen schaltet Checked um und löst
	/// CheckBoxCheckChanged aus; ein Klick auf die Beschriftung löst Click aus (die Aufrufer schalten
	/// dort selbst um). Setzen von Checked im Code löst kein Ereignis aus.
	/// </summary>
	public class RibbonCheckBox : RibbonItem
	{
		private CheckBox box;
		private Label label;
		private bool syncing;

		public event EventHandler CheckBoxCheckChanged;

		internal override bool IsSmall
		{
			get { return true; }
		}

		internal override Control NewView()
		{
			FlowLayoutPanel view = new FlowLayoutPanel { WrapContents = false, Margin = new Padding(1, 0, 1, 0) };
			box = new CheckBox { AutoSize = false, Size = new Size(18, 18), Margin = new Padding(3, 0, 0, 0) };
			label = new Label { AutoSize = true, Margin = new Padding(0, 1, 3, 0) };
			box.CheckedChanged += (sender, e) =>
			{
				if (!syncing)
				{
					Checked = box.Checked;
					CheckBoxCheckChanged?.Invoke(this, EventArgs.Empty);
				}
			};
			label.Click += (sender, e) => OnClick();
			view.Controls.Add(box);
			view.Controls.Add(label);
			return view;
		}

		internal override void Sync()
		{
			base.Sync();
			if (View == null)
			{
				return;
			}
			syncing = true;
			box.Checked = Checked;
			syncing = false;
			label.Text = Text;
			View.Size = new Size(TextRenderer.MeasureText(Text ?? string.Empty, View.Font).Width + 30, 18);
			Owner.ToolTips.SetToolTip(box, ToolTip);
			Owner.ToolTips.SetToolTip(label, ToolTip);
		}
	}
}
