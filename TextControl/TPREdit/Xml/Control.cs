using System.Xml.Serialization;

namespace TextControl.TPREdit.Xml
{
	/// <summary>
	/// A text block ("Textbaustein") of a report. In a user report a block exists only while it
	/// carries user data or user options: data and controlOptions stay null until set.
	/// </summary>
	[System.Serializable]
	[XmlRoot(ElementName = "Textbaustein")]
	public class Control
	{
		[XmlAttribute(AttributeName = "Name")]
		public string name;

		[XmlAttribute(AttributeName = "Beschreibung")]
		public string description;

		[XmlAttribute(AttributeName = "Index")]
		public int index;

		/// <summary>
		/// Data kind of the print rows this block prints (0 head, 1000 Vorwort, 3000 TitelH, 4000 Pos, ...).
		/// </summary>
		[XmlAttribute(AttributeName = "DatenArt")]
		public long datakind;

		/// <summary>
		/// RLV name of the data kind, e.g. DAKOPF1.
		/// </summary>
		[XmlAttribute(AttributeName = "DatenArtBez")]
		public string datakindname;

		[XmlAttribute(AttributeName = "Typ")]
		public ControlType type;

		/// <summary>
		/// Shown as a tab in the editor; closing the tab sets it to false.
		/// </summary>
		[XmlAttribute(AttributeName = "Sichtbar")]
		public bool designVisible = true;

		[XmlElement(ElementName = "Optionen")]
		public ControlOptions controlOptions;

		/// <summary>
		/// The block in the word-processing library's internal format, written as base64.
		/// </summary>
		[XmlElement(ElementName = "Daten")]
		public byte[] data;

		public Control()
		{
		}

		/// <summary>
		/// Copies the description of the block, not its data nor its options: a user copy starts
		/// without both, and the callers set them.
		/// </summary>
		public Control(Control other)
		{
			name = other.name;
			description = other.description;
			index = other.index;
			datakind = other.datakind;
			datakindname = other.datakindname;
			type = other.type;
			designVisible = other.designVisible;
		}
	}
}
