using System.Drawing;
using System.Xml.Serialization;

namespace TextControl.TPREdit.Xml
{
	/// <summary>
	/// Watermark of a report: a fixed word (Text), free text (FreeText) or image files (Custom).
	/// The ...N members apply to the pages after the first, the ...1 members to the first page
	/// unless ...LikeN is set. Colours are ARGB values.
	/// </summary>
	[System.Serializable]
	[XmlRoot(ElementName = "Wasserzeichen")]
	public class Watermark
	{
		public enum Type
		{
			None,
			Text,
			FreeText,
			Custom
		}

		/// <summary>
		/// The fixed words: Entwurf, Kopie, Vertraulich.
		/// </summary>
		public enum ImageText
		{
			Draft,
			Copy,
			Secret
		}

		/// <summary>
		/// One horizontal, one vertical and one size flag combined; Empty is none of them.
		/// </summary>
		[System.Flags]
		public enum ImagePosition
		{
			Empty = 0,
			Left = 1,
			Center = 2,
			Right = 4,
			Top = 8,
			Middle = 16,
			Bottom = 32,
			Original = 64,
			Fit = 128,
			Stretch = 256
		}

		[XmlAttribute(AttributeName = "Typ")]
		public Type type = Type.None;

		[XmlAttribute(AttributeName = "Text")]
		public ImageText textText = ImageText.Draft;

		[XmlAttribute(AttributeName = "TextSchriftart")]
		public string textFontName = "Arial";

		[XmlAttribute(AttributeName = "TextSchriftgroesse")]
		public float textFontSize = 72;

		[XmlAttribute(AttributeName = "TextSchriftstil")]
		public FontStyle textFontStyle = FontStyle.Bold;

		[XmlAttribute(AttributeName = "TextFarbe")]
		public int textFontColor = Color.LightGray.ToArgb();

		[XmlAttribute(AttributeName = "TextPosition")]
		public ImagePosition textPosN = ImagePosition.Center | ImagePosition.Middle | ImagePosition.Original;

		[XmlAttribute(AttributeName = "FreiText")]
		public string freeTextN;

		[XmlAttribute(AttributeName = "FreiTextErsteSeite")]
		public string freeText1;

		[XmlAttribute(AttributeName = "FreiSchriftart")]
		public string freeFontName = "Arial";

		[XmlAttribute(AttributeName = "FreiSchriftgroesse")]
		public float freeFontSize = 72;

		[XmlAttribute(AttributeName = "FreiSchriftstil")]
		public FontStyle freeFontStyle = FontStyle.Bold;

		[XmlAttribute(AttributeName = "FreiFarbe")]
		public int freeFontColor = Color.LightGray.ToArgb();

		[XmlAttribute(AttributeName = "FreiWieAndereSeiten")]
		public bool freeLikeN = true;

		[XmlAttribute(AttributeName = "FreiPosition")]
		public ImagePosition freePosN = ImagePosition.Center | ImagePosition.Middle | ImagePosition.Original;

		[XmlAttribute(AttributeName = "FreiPositionErsteSeite")]
		public ImagePosition freePos1 = ImagePosition.Center | ImagePosition.Middle | ImagePosition.Original;

		[XmlAttribute(AttributeName = "Bild")]
		public string imageFileN;

		[XmlAttribute(AttributeName = "BildErsteSeite")]
		public string imageFile1;

		[XmlAttribute(AttributeName = "BildWieAndereSeiten")]
		public bool image1LikeN = true;

		[XmlAttribute(AttributeName = "BildPosition")]
		public ImagePosition imagePosN = ImagePosition.Center | ImagePosition.Middle | ImagePosition.Original;

		[XmlAttribute(AttributeName = "BildPositionErsteSeite")]
		public ImagePosition imagePos1 = ImagePosition.Center | ImagePosition.Middle | ImagePosition.Original;
	}
}
