/*
 * Describes field categories for XML serialization: a category has a Name attribute and a Felder
 * array of Feld elements, searched by exact name, while Source carries a data kind number, its
 * label and a column as attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TextControl.TPREdit.Xml
{
    [Serializable]
    public class Source
    {
        [XmlAttribute(AttributeName = "DatenArt")]
        public long datakind;

        [XmlAttribute(AttributeName = "DatenArtBez")]
        public string datakindname;

        [XmlAttribute(AttributeName = "Spalte")]
        public string column;
    }

    [Serializable]
    [XmlRoot(ElementName = "Kategorie")]
    public class FieldCategory
    {
        [XmlAttribute(AttributeName = "Name")]
        public string name;

        [XmlArray(ElementName = "Felder")]
        [XmlArrayItem(ElementName = "Feld")]
        public List<Field> fields;

        /// <summary>
        /// XmlSerializer requires this parameterless constructor; the empty list keeps GetField
        /// usable before fields are loaded.
        /// </summary>
        public FieldCategory()
        {
            fields = new List<Field>();
        }

        public FieldCategory(string name, List<Field> fields)
        {
            this.name = name;
            this.fields = fields;
        }

        public Field GetField(string name)
        {
            Field result = null;

            foreach (Field field in fields)
            {
                if (field.name.Equals(name))
                {
                    // The first match wins, so with duplicate names later fields are never
                    // returned; null results when none match.
                    result = field;
                    break;
                }
            }

            return result;
        }
    }
}
