/*
 * Root XML element for page formatting. The constructor creates a Page, so page is not null after
 * default construction, though that Page's own children are still null.
 */
namespace TextControl.Xml {
    using Common;
    using System.Drawing.Design;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "Format")]
    public class Format {
        [System.Xml.Serialization.XmlElement(ElementName = "Seite")]
        public Page page;
        public Format() {
            this.page = new Page();
        }
    }
}
