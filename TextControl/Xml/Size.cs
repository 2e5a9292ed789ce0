/*
 * Page width and height written as Breite and Hoehe attributes, defaulting to 210 and 297.
 */
using System.Xml.Serialization;

namespace TextControl.Xml
{
    [System.Serializable]
    [XmlRoot(ElementName = "Groesse")]
    public class Size
    {
        [XmlAttribute(AttributeName = "Breite")]
        public double width = 210;
        [XmlAttribute(AttributeName = "Hoehe")]
        public double height = 297;

        public Size()
        {
        }

        /// <summary>
        /// The integer overload converts to double, so it gives the same result as the double
        /// overload for the same numbers.
        /// </summary>
        public Size(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
