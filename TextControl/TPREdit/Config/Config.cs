/*
 * Describes the application configuration as an object tree that XmlSerializer reads and writes,
 * mapping German element and attribute names onto the fields. Config is the root element and holds
 * start options, fonts, database fields, relation fields, option lists and the import
 * configuration. StartConfig, OverallView and RelationField become child elements. Field
 * initializers and the Config constructor supply the values that stay in place when an element is
 * missing from the XML. DefaultValue attributes make XmlSerializer leave out members whose value
 * equals the stated default. GetField and GetFieldOptionDescription search the loaded lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TextControl.TPREdit.Xml;
using System.ComponentModel;

namespace TextControl.TPREdit.Config
{
    /// <summary>
    /// Links a field name to a control field and its control data kinds; name, control field and
    /// description are written as XML attributes.
    /// </summary>
    [Serializable]
    public class RelationField
    {
        [XmlAttribute(AttributeName = "Name")]
        public string name;

        [XmlAttribute(AttributeName = "Steuerfeld")]
        public string controlFieldName;

        /// <summary>
        /// Each entry is written as its own SteuerDatenArt element directly inside the relation
        /// field, with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "SteuerDatenArt")]
        public List<long> controlDatakind;

        [XmlAttribute(AttributeName = "Beschreibung")]
        public string description;
    }

    /// <summary>
    /// The initializers are the values used when an element is absent; only the overall-document
    /// view starts switched on.
    /// </summary>
    [Serializable]
    public class StartConfig
    {
        [XmlElement(ElementName = "EigenschaftenAnzeigen")]
        public bool viewProperties = false;

        [XmlElement(ElementName = "TextbausteineAnzeigen")]
        public bool viewControls = false;

        [XmlElement(ElementName = "GesamtdokumentAnzeigen")]
        public bool viewOverallView = true;

        [XmlElement(ElementName = "TextbausteinAnzeigenFuerGesamt")]
        public bool overallViewDesignVisible = false;

        [XmlElement(ElementName = "VorschauAutomatisch")]
        public bool viewPreviewAuto = false;

        [XmlElement(ElementName = "DirektesDruckenNachfragen")]
        public bool confirmDirectPrint = false;
    }

    /// <summary>
    /// Holds two Font values, written under the elements Sichtbar and Unsichtbar.
    /// </summary>
    [Serializable]
    public class OverallView
    {
        [XmlElement(ElementName = "Sichtbar")]
        public TextControl.Xml.Font visible;

        [XmlElement(ElementName = "Unsichtbar")]
        public TextControl.Xml.Font invisible;
    }

    [Serializable]
    [XmlRoot(ElementName = "Konfiguration")]
    public class Config
    {
        [XmlElement(ElementName = "SqlIni")]
        public string sqlini;

        [XmlElement(ElementName = "StartKonfiguration")]
        public StartConfig startConfig;

        /// <summary>
        /// The constructor sets the same Systemverwalter value, so a new Config writes no
        /// Berechtigung element until the mode is changed.
        /// </summary>
        [XmlElement(ElementName = "Berechtigung")]
        [DefaultValue(EditMode.Systemverwalter)]
        public EditMode defaultEditMode;

        [XmlElement(ElementName = "Gesamtdokument")]
        public OverallView overallView;

        /// <summary>
        /// The constructor does not set tableMode, so a new Config holds the enum's zero value, and
        /// the element is written unless that value equals Command.
        /// </summary>
        [XmlElement(ElementName = "DynDBTabelle")]
        [DefaultValue(TableMode.Command)]
        public TableMode tableMode;

        [XmlElement(ElementName = "DefaultLogo")]
        public string defaultLogoName;

        [XmlElement(ElementName = "LogoAufloesung")]
        public float logoResolution;

        [XmlElement(ElementName = "StandardAusgabe")]
        public string outputPath;
        
        [XmlElement(ElementName = "eMailHotline")]
        public string eMailHotline;
        
        [XmlElement(ElementName = "BildGroesseWarnung")]
        public long imageSizeWarn;

        [XmlElement(ElementName = "BildGroesseVerknuepft")]
        public long imageSizeLinkOnly;

        [XmlElement(ElementName = "BildAufloesung")]
        public float imageResolution;

        /// <summary>
        /// Matches the constructor's "Kopie", so the element appears only when the text differs.
        /// </summary>
        [XmlElement(ElementName = "KopieText")]
        [DefaultValue("Kopie")]
        public string copyText;   

        /// <summary>
        /// Because the initializer and DefaultValue are both true, only false is written out; the
        /// same holds for the two flags below.
        /// </summary>
        [XmlElement(ElementName = "KopieWasserzeichen")]
        [DefaultValue(true)]
        public bool copyWatermark = true;   

        [XmlElement(ElementName = "RTFKorrekturFilter")]
        [DefaultValue(true)]
        public bool ensureTXbyRTF = true;   

        [XmlElement(ElementName = "BatchBeenden")]
        [DefaultValue(true)]
        public bool exitOnBatch = true;

        /// <summary>
        /// Both font defaults come from field initializers, so they stay in place when the XML has
        /// no such element.
        /// </summary>
        [XmlElement(ElementName = "FixedFont")]
        public TextControl.Xml.Font fixedFont = new TextControl.Xml.Font("Consolas", 10);

        [XmlElement(ElementName = "DefaultFont")]
        public TextControl.Xml.Font defaultFont = new TextControl.Xml.Font("Arial", 10);

        /// <summary>
        /// Written as a Datenbankfelder wrapper that holds one Feld element per entry.
        /// </summary>
        [XmlArray(ElementName = "Datenbankfelder")]
        [XmlArrayItem(ElementName = "Feld")]
        public List<TextControl.TPREdit.Xml.Field> fields;

        [XmlArray(ElementName = "Ergaenzungen")]
        [XmlArrayItem(ElementName = "DatenArt")]
        public List<int> supplementDatenArt;

        /// <summary>
        /// Not created by the constructor, so this list is null on a new Config unless the XML
        /// supplies it; the same holds for expertOptions and normalOptions.
        /// </summary>
        [XmlArray(ElementName = "Bezugsfelder")]
        [XmlArrayItem(ElementName = "Bezugsfeld")]
        public List<RelationField> relationFields;

        [XmlArray(ElementName = "Feldoptionen")]
        [XmlArrayItem(ElementName = "Feldoption")]
        public List<FieldOptionDescription> fieldOptions;

        [XmlArray(ElementName = "Experte")]
        [XmlArrayItem(ElementName = "Option")]
        public List<FieldOptionName> expertOptions;

        [XmlArray(ElementName = "Normal")]
        [XmlArrayItem(ElementName = "Option")]
        public List<FieldOptionName> normalOptions;

        [XmlElement(ElementName = "ImportKonfiguration")]
        public TextControl.TPREdit.RLV.ImportConfig importConfig;
        
        /// <summary>
        /// Sets the defaults that persist for elements missing from the XML and creates the lists
        /// that the lookup methods iterate.
        /// </summary>
        public Config()
        {
            defaultEditMode = EditMode.Systemverwalter;
            fields = new List<Field>();
            fieldOptions = new List<FieldOptionDescription>();
            importConfig = new TextControl.TPREdit.RLV.ImportConfig();
            startConfig = new StartConfig();

            copyText = "Kopie";
            logoResolution = 96.0f;
            imageResolution = 96.0f;

            supplementDatenArt = new List<int>();
        }

        /// <summary>
        /// Walks fields in order and returns the first entry whose name equals the argument using a
        /// case-sensitive comparison, or null when none matches; an entry with a null name throws.
        /// </summary>
        public Field GetField(string name)
        {
            Field field = null;
            foreach (Field f in fields)
            {
                if (f.name.Equals(name))
                {
                    field = f;
                    break;
                }        
            }
            return field;
        }

        /// <summary>
        /// Walks fieldOptions in order and returns the first description whose id equals the
        /// argument, or null when none matches.
        /// </summary>
        public FieldOptionDescription GetFieldOptionDescription(FieldOptionName id)
        {
            FieldOptionDescription field = null;
            foreach (FieldOptionDescription f in fieldOptions)
            {
                if (f.id.Equals(id))
                {
                    field = f;
                    break;
                }
            }
            return field;
        }
    }
}
