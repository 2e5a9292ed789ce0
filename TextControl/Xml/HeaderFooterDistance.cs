/*
 * Four distances, two for the first page and two for the following pages, serialized as attributes
 * of a KopfUndFusszeile element.
 */
using System.Xml.Serialization;

namespace TextControl.Xml
{
    [System.Serializable]
    [XmlRoot(ElementName = "KopfUndFusszeile")]
    public class HeaderFooterDistance
    {
        /// <summary>
        /// Each distance defaults to 10, and since none has a DefaultValue attribute, all four are
        /// written even when unchanged.
        /// </summary>
        [XmlAttribute(AttributeName = "AbstandObenErste")]
        public double firstPageHeaderDistance = 10;
        [XmlAttribute(AttributeName = "AbstandUntenErste")]
        public double firstPageFooterDistance = 10;
        [XmlAttribute(AttributeName = "AbstandOben")]
        public double headerDistance = 10;
        [XmlAttribute(AttributeName = "AbstandUnten")]
        public double footerDistance = 10;

        public HeaderFooterDistance()
        {
        }

        /// <summary>
        /// The parameters follow the field order: first-page header, first-page footer, then header
        /// and footer for the later pages.
        /// </summary>
        public HeaderFooterDistance(double firstPageHeaderDistance, double firstPageFooterDistance, 
            double headerDistance, double footerDistance)
        {
            this.firstPageHeaderDistance = firstPageHeaderDistance;
            this.firstPageFooterDistance = firstPageFooterDistance;
            this.headerDistance = headerDistance;
            this.footerDistance = footerDistance;
        }
    }
}
