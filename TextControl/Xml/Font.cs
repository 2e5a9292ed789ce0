/*
 * A serializable font description written as attributes of a Font element: name, size, four style
 * flags, and optional background and text colours kept as strings.
 */
using System.Xml.Serialization;
using System.ComponentModel;

namespace TextControl.Xml
{
    [System.Serializable]
    [XmlRoot(ElementName = "Font")]
    public class Font
    {
        /// <summary>
        /// DefaultValue makes XmlSerializer skip an attribute whose value equals it. So a 10-point
        /// font writes no FontSize, and null colours are not written at all.
        /// </summary>
        [XmlAttribute(AttributeName = "FontSize")]
        [DefaultValue(10)]
        public int fontSize = 10;

        [XmlAttribute(AttributeName = "FontName")]
        [DefaultValue("Consolas")]
        public string fontName = "Consolas";

        [XmlAttribute(AttributeName = "Bold")]
        [DefaultValue(false)]
        public bool bold = false;

        [XmlAttribute(AttributeName = "Italic")]
        [DefaultValue(false)]
        public bool italic = false;

        [XmlAttribute(AttributeName = "Strikeout")]
        [DefaultValue(false)]
        public bool strikeout = false;

        [XmlAttribute(AttributeName = "Underline")]
        [DefaultValue(false)]
        public bool underline = false;

        [XmlAttribute(AttributeName = "BackgroundColor")]
        [DefaultValue(null)]
        public string backgroundColor = null;

        [XmlAttribute(AttributeName = "Color")]
        [DefaultValue(null)]
        public string color = null;

        public Font()
        {
        }

        /// <summary>
        /// Sets only the name and size; the styles stay false and the colours null, so such a font
        /// writes at most the FontName and FontSize attributes.
        /// </summary>
        public Font(string fontName, int fontSize)
        {
            this.fontName = fontName;
            this.fontSize = fontSize;
        }


        public Font(int fontSize,
            string fontName,
            bool bold,
            bool italic,
            bool strikeout,
            bool underline,
            string backgroundColor,
            string color)
        {
            this.fontSize = fontSize;
            this.fontName = fontName;
            this.bold = bold;
            this.italic = italic;
            this.strikeout = strikeout;
            this.underline = underline;
            this.backgroundColor = backgroundColor;
            this.color = color;
        }
    }
}
