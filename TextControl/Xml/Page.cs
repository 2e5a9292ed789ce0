/*
 * Groups the margin, size and header/footer distances of a page as the child elements Rand,
 * Groesse and KopfUndFusszeile.
 */
using System.Xml.Serialization;

namespace TextControl.Xml
{
    [System.Serializable]
    [XmlRoot(ElementName = "Seite")]
    public class Page
    {
        [XmlElement(ElementName = "Rand")]
        public Margin margin;
        [XmlElement(ElementName = "Groesse")]
        public Size size;
        [XmlElement(ElementName = "KopfUndFusszeile")]
        public HeaderFooterDistance headerFooterDistance;

        /// <summary>
        /// Leaves all three members null, and XmlSerializer writes no element for a null member.
        /// </summary>
        public Page()
        {
        }

        /**
         * @param size Seiten-Format.
         * @param margin Rand in Millimeter.
         */
        public Page(Size size, Margin margin, HeaderFooterDistance headerFooterDistance)
        {
            this.margin = margin;
            this.size = size;
            this.headerFooterDistance = headerFooterDistance;
        }
    }
}
