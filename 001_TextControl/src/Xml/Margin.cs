/*
 * Page margins as XML attributes named Links, Oben, Rechts and Unten. Missing attributes and the
 * parameterless constructor give left 20, top 15, right 10 and bottom 10.
 */
namespace TextControl.Xml {
    using Common;
    using System.Drawing.Design;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "Rand")]
    public class Margin {
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Links")]
        public double left = 20.0;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Oben")]
        public double top = 15;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Rechts")]
        public double right = 10;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Unten")]
        public double bottom = 10;
        public Margin() {
        }
        /// <summary>
        /// Parameters run left, top, right, bottom, which differs from the order in which the
        /// fields are declared.
        /// </summary>
        public Margin(double left, double top, double right, double bottom) {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }
}
