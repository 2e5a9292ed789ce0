/*
 * Page dimensions as XML attributes Breite and Hoehe, defaulting to 210 by 297 when missing. Both
 * constructors store doubles. Integer arguments bind to the int overload, which widens them
 * without loss.
 */
namespace TextControl.Xml {
    using Common;
    using System.Drawing.Design;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "Groesse")]
    public class Size {
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Breite")]
        public double width = 210;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Hoehe")]
        public double height = 297;
        public Size() {
        }
        public Size(int width, int height) {
            this.width = width;
            this.height = height;
        }
        public Size(double width, double height) {
            this.width = width;
            this.height = height;
        }
    }
}
