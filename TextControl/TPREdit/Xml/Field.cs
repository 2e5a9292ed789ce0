using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TextControl.TPREdit.Xml
{
	/// <summary>
	/// A print field, in a report's field categories and in the configuration's Datenbankfelder.
	/// Its sources name the data kinds and columns it takes its value from.
	/// </summary>
	[System.Serializable]
	[XmlRoot(ElementName = "Feld")]
	public class Field
	{
		[XmlAttribute(AttributeName = "Name")]
		public string name;

		[XmlAttribute(AttributeName = "Format")]
		public FieldFormat format;

		[XmlAttribute(AttributeName = "Beschreibung")]
		public string description;

		[XmlAttribute(AttributeName = "Intern")]
		[DefaultValue(false)]
		public bool intern;

		/// <summary>
		/// Carry field ("Übertrag"), printed delayed.
		/// </summary>
		[XmlAttribute(AttributeName = "Uebertrag")]
		[DefaultValue(false)]
		public bool carry;

		/// <summary>
		/// Master field for the delete function; a leading "-" is part of the value.
		/// </summary>
		[XmlAttribute(AttributeName = "Masterfeld")]
		public string masterFieldName;

		[XmlArray(ElementName = "Quellen")]
		[XmlArrayItem(ElementName = "Quelle")]
		public List<Source> sources;

		[XmlArray(ElementName = "Optionen")]
		[XmlArrayItem(ElementName = "Option")]
		public List<FieldOption> fieldOptions;

		/// <summary>
		/// Both lists start empty, so internal fields can be walked without null checks.
		/// </summary>
		public Field()
		{
			sources = new List<Source>();
			fieldOptions = new List<FieldOption>();
		}

		/// <summary>
		/// Returns the first option with this name, or null.
		/// </summary>
		public FieldOption GetFieldOption(FieldOptionName name)
		{
			foreach (FieldOption fieldOption in fieldOptions)
			{
				if (fieldOption.name == name)
				{
					return fieldOption;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first source of this data kind, or null.
		/// </summary>
		public Source GetSource(long datakind)
		{
			foreach (Source source in sources)
			{
				if (source.datakind == datakind)
				{
					return source;
				}
			}
			return null;
		}
	}
}
