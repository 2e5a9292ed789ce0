using System.Xml.Serialization;

namespace TextControl.TPREdit.Xml
{
	/// <summary>
	/// Print options of a text block. Plain fields, since the RLV import passes them by ref; all
	/// are false until set (the import fills them from the RLV arguments).
	/// </summary>
	[System.Serializable]
	[XmlRoot(ElementName = "Optionen")]
	public class ControlOptions
	{
		[XmlAttribute(AttributeName = "VorherSeitenwechsel")]
		public bool pagebreakBefore;

		[XmlAttribute(AttributeName = "NachherSeitenwechsel")]
		public bool pagebreakAfter;

		[XmlAttribute(AttributeName = "Zusammenhalten")]
		public bool holdTogether;

		[XmlAttribute(AttributeName = "LangtextAbsaetze")]
		public bool longIndents;

		[XmlAttribute(AttributeName = "LangtextFontname")]
		public bool longFontname;

		[XmlAttribute(AttributeName = "LangtextFontgroesse")]
		public bool longFontsize;

		[XmlAttribute(AttributeName = "OhneEndezeile")]
		public bool noEndline;

		[XmlAttribute(AttributeName = "LangtextMitKurztext")]
		public bool longWithShorttext;
	}
}
