namespace TextControl.TPREdit.Config
{
	using System;
	using System.Xml.Serialization;
	using TextControl.TPREdit.Xml;
	/// <summary>
	/// Serializable class representing a DataField (Create new feature)
	/// </summary>
	[Serializable]
	public class FieldOptionDescription
	{
		[XmlAttribute(AttributeName = "Name")]
		public FieldOptionName id;
		[XmlAttribute(AttributeName = "Bezeichnung")]
		public string name;
		[XmlAttribute(AttributeName = "Benoetigt")]
		public bool required;
		[XmlAttribute(AttributeName = "MaxLen")]
		public int maxLen;
		/// <summary>
		/// The element's inner text becomes the description.
		/// </summary>
		[XmlText]
		public string description;
		/// <summary>
		/// Unbekannt is the default whenever the Format attribute is missing.
		/// </summary>
		[XmlAttribute(AttributeName = "Format")]
		public FieldFormat format = FieldFormat.Unbekannt;
		/// <summary>
		/// Default constructor for FieldOptionDescription instance. Needed for
		/// serialization.
		/// </summary>
		public FieldOptionDescription()
		{
		}
		/// <summary>
		/// Minimal Constructor for FieldOptionDescription instance.
		/// </summary>
		/// <param name="id">DataField ID</param>
		/// <param name="name">DataField Name</param>
		/// <param name="description">DataField Description</param>
		public FieldOptionDescription(FieldOptionName id, string name, string description)
		{
			this.id = id;
			this.name = name;
			this.description = description;
		}
	}
}
