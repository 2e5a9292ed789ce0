/*
 * Holds four distances as XML attributes, one pair for the first page and one pair for the other
 * pages. Each distance defaults to 10 when it is missing from the XML or when the parameterless
 * constructor is used.
 */
namespace TextControl.Xml {
    using Common;
    using System.Drawing.Design;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "KopfUndFusszeile")]
    public class HeaderFooterDistance {
        [System.Xml.Serialization.XmlAttribute(AttributeName = "AbstandObenErste")]
        public double firstPageHeaderDistance = 10;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "AbstandUntenErste")]
        public double firstPageFooterDistance = 10;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "AbstandOben")]
        public double headerDistance = 10;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "AbstandUnten")]
        public double footerDistance = 10;
        public HeaderFooterDistance() {
        }
        /// <summary>
        /// Parameter order is first-page header, first-page footer, then header and footer for the
        /// other pages, so mixing up the order silently swaps distances.
        /// </summary>
        public HeaderFooterDistance(double firstPageHeaderDistance, double firstPageFooterDistance, double headerDistance, double footerDistance) {
            this.firstPageHeaderDistance = firstPageHeaderDistance;
            this.firstPageFooterDistance = firstPageFooterDistance;
            this.headerDistance = headerDistance;
            this.footerDistance = footerDistance;
        }
    }
}
