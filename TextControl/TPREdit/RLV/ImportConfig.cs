/*
 * Root object of an import configuration stored as XML. It holds a list of rename entries, each
 * written as an Eintrag element inside an Umbenennungen array, and the constructor starts that
 * list empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TextControl.TPREdit.RLV {
    [Serializable()]
    [XmlRoot(ElementName = "ImportKonfiguration")]
    public class ImportConfig {

        [XmlArray(ElementName = "Umbenennungen"), XmlArrayItem("Eintrag")]
        public List<RenameEntry> renameEntries;

        public ImportConfig() {
            renameEntries = new List<RenameEntry>();
        }
    }
}
