// Stand-in for the WinForms ribbon control library's tabs, panels, collections and enums
// (namespace System.Windows.Forms): written from the callers in this repo; not the vendor's code.
namespace System.Windows.Forms
{
	using System.Collections.Generic;
	using System.ComponentModel;

	/// <summary>Art einer Ribbon-Schaltfläche; DropDown zeigt beim Klick die DropDownItems als Menü.</summary>
	public enum RibbonButtonStyle
	{
		Normal,
		DropDown
	}

	/// <summary>Richtung des Drop-Down-Pfeils (nur gespeichert).</summary>
	public enum RibbonArrowDirection
	{
		Down,
		Left
	}

	/// <summary>Größe eines Elements; Compact und Overflow werden klein (drei übereinander) gezeigt.</summary>
	public enum RibbonElementSizeMode
	{
		Large,
		Compact,
		Overflow
	}

	/// <summary>Farbschema (nur gespeichert).</summary>
	public enum RibbonTheme
	{
		Normal,
		Black
	}

	/// <summary>Aussehen des Orb (nur gespeichert).</summary>
	public enum RibbonOrbStyle
	{
		Office_2007,
		Office_2013
	}

	/// <summary>Flussrichtung der Elemente eines Panels (nur gespeichert).</summary>
	public enum RibbonPanelFlowDirection
	{
		Bottom,
		Right
	}

	/// <summary>Liste der Elemente eines Panels, eines Drop-Downs oder des Orb-Menüs.</summary>
	public class RibbonItemCollection : List<RibbonItem>
	{
	}

	/// <summary>Liste der Panels eines Tabs.</summary>
	public class RibbonPanelCollection : List<RibbonPanel>
	{
	}

	/// <summary>Liste der Tabs eines Ribbons; merkt sich beim Hinzufügen das Ribbon im Tab.</summary>
	public class RibbonTabCollection : List<RibbonTab>
	{
		private readonly Ribbon owner;

		internal RibbonTabCollection(Ribbon owner)
		{
			this.owner = owner;
		}

		public new void Add(RibbonTab tab)
		{
			tab.Owner = owner;
			base.Add(tab);
		}
	}

	/// <summary>Ein Tab des Ribbons: Kopf in der Tab-Leiste, Inhalt aus Panels.</summary>
	public class RibbonTab : Component
	{
		private bool visible = true;

		internal Ribbon Owner;
		internal Control Header;
		internal Control Page;

		public string Name { get; set; }

		public string Text { get; set; }

		public RibbonPanelCollection Panels { get; } = new RibbonPanelCollection();

		/// <summary>Sichtbarkeit des Tab-Kopfs.</summary>
		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				if (Owner != null)
				{
					Owner.UpdateTabs();
				}
			}
		}

		/// <summary>true, wenn der Tab der aktive Tab seines Ribbons ist.</summary>
		public bool Active
		{
			get { return Owner != null && Owner.ActiveTab == this; }
		}

		/// <summary>Wird ausgelöst, wenn der Tab aktiv oder inaktiv wird.</summary>
		public event EventHandler ActiveChanged;

		internal void OnActiveChanged()
		{
			ActiveChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>Eine beschriftete Gruppe von Elementen in einem Tab.</summary>
	public class RibbonPanel : Component
	{
		public string Name { get; set; }

		public string Text { get; set; }

		public bool ButtonMoreVisible { get; set; }

		public RibbonPanelFlowDirection FlowsTo { get; set; }

		public RibbonItemCollection Items { get; } = new RibbonItemCollection();
	}
}
