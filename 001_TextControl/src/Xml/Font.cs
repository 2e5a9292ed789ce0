/*
 * Describes a font as an XML element whose public fields map to attributes. On deserialization,
 * missing attributes keep the field initializers: Consolas, size 10, not bold, italic or struck
 * out, and no colors. Because of the DefaultValue attributes, XmlSerializer leaves out any
 * attribute whose value equals that default.
 */
namespace TextControl.Xml {
    using Common;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "Font")]
    public class Font {
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Bold")]
        [DefaultValue(false)]
        public bool bold = false;
        [DefaultValue(false)]
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Italic")]
        public bool italic = false;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Strikeout")]
        [DefaultValue(false)]
        public bool strikeout = false;
        /// <summary>
        /// Colors are kept as plain strings, and null means the attribute is left out.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "BackgroundColor")]
        [DefaultValue((string)null)]
        public string backgroundColor;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Color")]
        [DefaultValue((string)null)]
        public string color;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "FontSize")]
        [DefaultValue(10)]
        public int fontSize = 10;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "FontName")]
        [DefaultValue("Consolas")]
        public string fontName = "Consolas";
        public Font() {
        }
        /// <summary>
        /// Only the name and size are set here, and every other field keeps its initializer.
        /// </summary>
        public Font(string fontName, int fontSize) {
            this.fontName = fontName;
            this.fontSize = fontSize;
        }
    }
}
