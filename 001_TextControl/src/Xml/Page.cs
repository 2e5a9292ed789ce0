/*
 * Groups margin, size and header/footer distances into one XML element with three child elements.
 * Callers must fill in all three before reading them.
 */
namespace TextControl.Xml {
    using Common;
    using System.Drawing.Design;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "Seite")]
    public class Page {
        [System.Xml.Serialization.XmlElement(ElementName = "Rand")]
        public Margin margin;
        [System.Xml.Serialization.XmlElement(ElementName = "Groesse")]
        public Size size;
        [System.Xml.Serialization.XmlElement(ElementName = "KopfUndFusszeile")]
        public HeaderFooterDistance headerFooterDistance;
        /// <summary>
        /// Leaves margin, size and headerFooterDistance null, so a serialized default Page has no
        /// child elements.
        /// </summary>
        public Page() {
        }
        public Page(Size size, Margin margin, HeaderFooterDistance headerFooterDistance) {
            this.margin = margin;
            this.size = size;
            this.headerFooterDistance = headerFooterDistance;
        }
    }
}
