using System.Collections.Generic;
using System.Xml.Serialization;

namespace TextControl.TPREdit.Xml
{
	/// <summary>
	/// Root of an RTX file, used for the system report and for the user report. A user report
	/// holds only what the user changed: page parts left null, no watermark, only the blocks and
	/// fields with user data; systemName names the system report it belongs to.
	/// </summary>
	[System.Serializable]
	[XmlRoot(ElementName = "Bericht")]
	public class Report
	{
		[XmlAttribute(AttributeName = "SystemBericht")]
		public string systemName;

		[XmlAttribute(AttributeName = "Variante")]
		public ReportType reportType;

		[XmlAttribute(AttributeName = "Version")]
		public long version;

		[XmlAttribute(AttributeName = "Ausgabestand")]
		public long subversion;

		[XmlElement(ElementName = "Format")]
		public TextControl.Xml.Format format;

		[XmlElement(ElementName = "Wasserzeichen")]
		public Watermark watermark;

		[XmlArray(ElementName = "Kategorien")]
		[XmlArrayItem(ElementName = "Kategorie")]
		public List<FieldCategory> fieldCategories;

		[XmlArray(ElementName = "Textbausteine")]
		[XmlArrayItem(ElementName = "Textbaustein")]
		public List<Control> controls;

		public Report()
		{
			format = new TextControl.Xml.Format();
			fieldCategories = new List<FieldCategory>();
			controls = new List<Control>();
		}

		/// <summary>
		/// True if the report carries nothing: no block, no field category, no watermark and no
		/// page size, margin or header/footer distance.
		/// </summary>
		public bool IsEmpty()
		{
			return controls.Count == 0
				&& fieldCategories.Count == 0
				&& watermark == null
				&& format.page.size == null
				&& format.page.margin == null
				&& format.page.headerFooterDistance == null;
		}

		/// <summary>
		/// Returns the first block of this name, or null.
		/// </summary>
		public Control GetControl(string name)
		{
			foreach (Control control in controls)
			{
				if (string.Equals(control.name, name))
				{
					return control;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first field of this name in any category, or null.
		/// </summary>
		public Field GetField(string name)
		{
			foreach (FieldCategory fieldCategory in fieldCategories)
			{
				Field field = fieldCategory.GetField(name);
				if (field != null)
				{
					return field;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the category of this name, or null.
		/// </summary>
		public FieldCategory GetFieldCategory(string name)
		{
			foreach (FieldCategory fieldCategory in fieldCategories)
			{
				if (string.Equals(fieldCategory.name, name))
				{
					return fieldCategory;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the category holding the field of this name, or null.
		/// </summary>
		public FieldCategory GetFieldCategoryByField(string fieldName)
		{
			foreach (FieldCategory fieldCategory in fieldCategories)
			{
				if (fieldCategory.GetField(fieldName) != null)
				{
					return fieldCategory;
				}
			}
			return null;
		}

		/// <summary>
		/// The page size, or A4 (the Size defaults) if the report has none.
		/// </summary>
		public TextControl.Xml.Size GetPageSize()
		{
			return format.page.size != null ? format.page.size : new TextControl.Xml.Size();
		}

		/// <summary>
		/// The page margins, or the Margin defaults if the report has none.
		/// </summary>
		public TextControl.Xml.Margin GetPageMargin()
		{
			return format.page.margin != null ? format.page.margin : new TextControl.Xml.Margin();
		}
	}
}
