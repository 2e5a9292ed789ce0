/*
 * The root Format element holds one page, written as Seite and created by the constructor.
 */
using System.Xml.Serialization;

namespace TextControl.Xml
{
    [System.Serializable]
    [XmlRoot(ElementName = "Format")]
    public class Format
    {
        [XmlElement(ElementName = "Seite")]
        public Page page;

        public Format()
        {
            page = new Page();
        }
    }
}
