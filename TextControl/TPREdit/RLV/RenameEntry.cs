/*
 * One rename rule read from XML attributes: a pattern, its replacement and two bool flags,
 * casesensitive and regular; no matching logic lives here.
 */
using System;
using System.Xml.Serialization;

namespace TextControl.TPREdit.RLV {
    [Serializable()]
    public class RenameEntry {

        [XmlAttribute(AttributeName = "Muster")]
        public string pattern;

        [XmlAttribute(AttributeName = "Ersatz")]
        public string replacement;

        [XmlAttribute(AttributeName = "Schreibweise")]
        public bool casesensitive;

        [XmlAttribute(AttributeName = "RegulaererAusdruck")]
        public bool regular;
    }
}
