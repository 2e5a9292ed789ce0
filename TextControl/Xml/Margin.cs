/*
 * Page margins written as attributes of a Rand element, defaulting to 20 left, 15 top, 10 right
 * and 10 bottom.
 */
using System.Xml.Serialization;

namespace TextControl.Xml
{
    [System.Serializable]
    [XmlRoot(ElementName = "Rand")]
    public class Margin
    {
        [XmlAttribute(AttributeName = "Links")]
        public double left = 20;
        [XmlAttribute(AttributeName = "Oben")]
        public double top = 15;
        [XmlAttribute(AttributeName = "Rechts")]
        public double right = 10;
        [XmlAttribute(AttributeName = "Unten")]
        public double bottom = 10;

        public Margin()
        {
        }

        /// <summary>
        /// The arguments follow the order left, top, right, bottom, and all four attributes are
        /// always written since none has a DefaultValue.
        /// </summary>
        public Margin(double left, double top, double right, double bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }
}
