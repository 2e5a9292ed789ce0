/*
 * Stores per-user settings as XML below the local application data folder, one file per module.
 * Load tries the primary path, then the alternate path, which has one folder level fewer. It
 * returns a fresh instance when neither path yields a file that loads, and Write always targets
 * the primary path. Besides fixed attributes and two fonts, the class keeps three named ValueEntry
 * lists for directories, extensions and parameters. Its Set, Get and Remove methods reach these
 * lists through three shared helpers, which create a list on its first write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using log4net;
using TextControl.Common;

namespace TextControl.Xml
{
    [System.Serializable]
    public class ValueEntry
    {
        [XmlAttribute(AttributeName = "Name")]
        public string name;

        [XmlAttribute(AttributeName = "Value")]
        public string value;
    }


    [System.Serializable]
    public class LocalSettings
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(LocalSettings));
        /// <summary>
        /// {0} becomes the local application data folder and {1} the module name; this alternate
        /// path has one folder level fewer than FILENAME_MASK.
        /// </summary>
        public const String FILENAME_MASK_ALT = "{0}\\teamBAU\\{1}\\settings.xml";
        public const String FILENAME_MASK = "{0}\\NORLELIN_Software_GmbH\\teamBAU\\{1}\\settings.xml";

        /// <summary>
        /// These plain fields stay 0 or false when their attribute is missing from the loaded file.
        /// </summary>
        [XmlAttribute(AttributeName = "Links")]
        public int left;

        [XmlAttribute(AttributeName = "Oben")]
        public int top;

        [XmlAttribute(AttributeName = "Breite")]
        public int width;

        [XmlAttribute(AttributeName = "Höhe")]
        public int height;

        [XmlAttribute(AttributeName = "Maximiert")]
        public bool maximized;

        [XmlAttribute(AttributeName = "ImVordergrund")]
        public bool ontop;

        /// <summary>
        /// The three lists stay null until they are loaded from a file or first written through a
        /// Set method.
        /// </summary>
        [XmlArray(ElementName = "Verzeichnisse")]
        [XmlArrayItem(ElementName = "Verzeichnis")]
        public List<ValueEntry> directories;

        [XmlArray(ElementName = "Erweiterungen")]
        [XmlArrayItem(ElementName = "Erweiterung")]
        public List<ValueEntry> extensions;

        [XmlArray(ElementName = "Einstellungen")]
        [XmlArrayItem(ElementName = "Parameter")]
        public List<ValueEntry> parameters;

        /// <summary>
        /// Both fonts are created with a name and size 10, so a new instance always has them.
        /// </summary>
        [XmlElement(ElementName = "FixedFont")]
        public Font fixedFont = new Font("Consolas", 10);

        [XmlElement(ElementName = "DefaultFont")]
        public Font defaultFont = new Font("Arial", 10);

        public LocalSettings()
        {
        }

        public static LocalSettings Load(string module)
        {
            LocalSettings localSettings = null;
            // For module Editor, the path is the local application data folder, two fixed folders,
            // then Editor\settings.xml.
            string filename = String.Format(FILENAME_MASK, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), module);
            LOGGER.InfoFormat("Lokale Einstellungen laden: {0}", filename);
            if (File.Exists(filename))
            {
                try
                {
                    localSettings = XmlFactory.LoadFromFile<LocalSettings>(filename);
                }
                catch (Exception ex)
                {
                    LOGGER.Warn(string.Format("Fehler beim Laden der lokalen Einstellungen: {0}", filename), ex);
                    localSettings = null;
                }
            }

            // The alternate path is consulted only when the primary one was missing or could not
            // be read.
            if (localSettings == null)
            {
                filename = String.Format(FILENAME_MASK_ALT, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), module);
                LOGGER.InfoFormat("Lokale Einstellungen laden: {0}", filename);
                if (File.Exists(filename))
                {
                    try
                    {
                        localSettings = XmlFactory.LoadFromFile<LocalSettings>(filename);
                    }
                    catch (Exception ex)
                    {
                        LOGGER.Warn(string.Format("Fehler beim Laden der lokalen Einstellungen: {0}", filename), ex);
                        localSettings = null;
                    }
                }
                else
                {
                    // Only a missing alternate file is logged as a warning; a missing primary file
                    // leaves just the earlier info message.
                    LOGGER.WarnFormat("Lokalen Eistellungen existieren nicht: {0}", filename);
                }

            }

            // Load never returns null; without a readable file, all values are the defaults of a
            // new instance.
            if (localSettings == null)
            {
                localSettings = new LocalSettings();
            }
            return localSettings;
        }

        public static void Write(string module, LocalSettings localSettings)
        {
            // Always writes to the primary path, so settings loaded from the alternate path move
            // there on the next save.
            string filename = String.Format(FILENAME_MASK, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), module);
            LOGGER.InfoFormat("Lokale Einstellungen speichern: {0}", filename);
            try
            {
                // Creates the module folder and any missing parent folders before writing.
                if (!Directory.Exists(Path.GetDirectoryName(filename)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filename));
                }
                XmlFactory.WriteToFile<LocalSettings>(localSettings, filename);
            }
            catch (Exception ex)
            {
                LOGGER.Error("Fehler beim Speichern der Benutzereinstelllungen", ex);
            }
        }

        /// <summary>
        /// Stellen den Wert eines Verzeichnises.
        /// Falls das Verzeichnis nicht existiert, wird es angelegt.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Wert</param>
        public void SetDirectory(string name, string value)
        {
            // The helper may create a new list, so its result is assigned back to the field.
            directories = SetValueEntry(directories, name, value);
        }

        /// <summary>
        /// Liefert den Wert eines Verzeichnises.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Wert</returns>
        public string GetDirectory(string name)
        {
            // Returns null when the name is not stored or the list was never created.
            return GetValueEntry(directories, name, null);
        }

        /// <summary>
        /// Entfernt ein Verzeichnis.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>true, wenn das Verzeichnis existiert hat</returns>
        public bool RemoveDirectory(string name)
        {
            return RemoveValueEntry(directories, name);
        }

        /// <summary>
        /// Stellen den Wert einer Erweiterung.
        /// Falls die Erweiterung nicht existiert, wird sie angelegt.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Wert</param>
        public void SetExtension(string name, string value)
        {
            extensions = SetValueEntry(extensions, name, value);
        }

        /// <summary>
        /// Liefert den Wert einer Erweiterung.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Wert</returns>
        public string GetExtension(string name)
        {
            return GetValueEntry(extensions, name, null);
        }

        /// <summary>
        /// Entfernt eine Erweiterung.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>true, wenn die Erweiterung existiert hat</returns>
        public bool RemoveExtension(string name)
        {
            return RemoveValueEntry(extensions, name);
        }

        /// <summary>
        /// Stellen den Wert eines Parameters.
        /// Falls die Parameter nicht existiert, wird sie angelegt.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Wert</param>
        public void SetParameter(string name, string value)
        {
            parameters = SetValueEntry(parameters, name, value);
        }

        /// <summary>
        /// Stellen den Wert einer Boolean Parameter.
        /// Falls die Parameter nicht existiert, wird sie angelegt.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Wert</param>
        public void SetBoolParameter(string name, bool value)
        {
            // Stores True or False, the exact strings that GetBoolParameter recognises.
            parameters = SetValueEntry(parameters, name, value ? Boolean.TrueString : Boolean.FalseString);
        }

        /// <summary>
        /// Stellen den Wert einer Long Parameter.
        /// Falls die Parameter nicht existiert, wird sie angelegt.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Wert</param>
        public void SetLongParameter(string name, long value)
        {
            parameters = SetValueEntry(parameters, name, value.ToString());
        }

        /// <summary>
        /// Liefert den Wert einer Parameter.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Wert</returns>
        public string GetParameter(string name)
        {
            return GetValueEntry(parameters, name, null);
        }

        /// <summary>
        /// Liefert den Wert einer Parameter.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Wert</returns>
        public string GetParameter(string name, string defaultValue)
        {
            return GetValueEntry(parameters, name, defaultValue);
        }

        /// <summary>
        /// Liefert den Wert einer Boolean Parameter.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Wert</returns>
        public bool GetBoolParameter(string name, bool defaultValue)
        {
            bool result = defaultValue;
            string defaultEntry = GetValueEntry(parameters, name, null);
            if (defaultEntry != null)
            {
                // The comparison is exact and case-sensitive: True and False are recognised, while
                // true or yes fall back to defaultValue.
                if (defaultEntry.Equals(Boolean.FalseString))
                    result = false;
                else if (defaultEntry.Equals(Boolean.TrueString))
                    result = true;
                else
                    result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Liefert den Wert einer Long Parameter.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Wert</returns>
        public long GetLongParameter(string name, long defaultValue)
        {
            long result = defaultValue;
            string defaultEntry = GetValueEntry(parameters, name, null);
            if (defaultEntry != null)
            {
                // TryParse leaves result at 0 when it fails, so the default is restored here; 12a
                // or an empty string yields defaultValue.
                if (!long.TryParse(defaultEntry, out result))
                    result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Entfernt eine Parameter.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>true, wenn die Parameter existiert hat</returns>
        public bool RemoveParameter(string name)
        {
            return RemoveValueEntry(parameters, name);
        }

        //
        // Eine ValueEntry hinzufügen/ändern.
        //
        private List<ValueEntry> SetValueEntry(List<ValueEntry> valueEntries, string name, string value)
        {
            bool found = false;

            // A null list is replaced by a new one, which is why the method returns the list and
            // callers must store the result.
            if (valueEntries == null)
            {
                valueEntries = new List<ValueEntry>();
            }

            // There is no break, so every entry with the name gets the new value, including
            // duplicates from an edited file. Without a match, one entry is appended at the end.
            foreach (ValueEntry valueEntry in valueEntries)
            {
                // String.Equals compares ordinally and case-sensitively, and a null name matches
                // entries whose name is null.
                if (String.Equals(name, valueEntry.name))
                {
                    valueEntry.value = value;
                    found = true;
                }
            }

            if (!found)
            {
                ValueEntry tmpValue = new ValueEntry();
                tmpValue.name = name;
                tmpValue.value = value;
                valueEntries.Add(tmpValue);
            }

            return valueEntries;
        }

        //
        // Den Wert einer ValueEntry liefen.
        //
        private string GetValueEntry(List<ValueEntry> valueEntries, string name, string defaultValue)
        {
            // Returns defaultValue for a null list or when nothing matches. With duplicates the
            // loop keeps going, so the last entry wins; for example, [a=1, a=2] gives 2.
            string value = defaultValue;
            if (valueEntries != null)
            {
                foreach (ValueEntry tmpValue in valueEntries)
                {
                    if (String.Equals(name, tmpValue.name))
                    {
                        value = tmpValue.value;
                    }
                }
            }

            return value;
        }

        private bool RemoveValueEntry(List<ValueEntry> valueEntries, string name)
        {
            bool result = false;

            if (valueEntries != null)
            {
                // Only the last matching entry is removed, so with duplicates the earlier ones
                // remain. Remove finds it by reference because ValueEntry does not override
                // Equals.
                ValueEntry tmpValue = null;
                foreach (ValueEntry tmpValueEntry in valueEntries)
                {
                    if (String.Equals(name, tmpValueEntry.name))
                    {
                        tmpValue = tmpValueEntry;
                    }
                }

                if (tmpValue != null)
                {
                    // Returns true only when an entry was found and removed, and false for a null
                    // list or an unknown name.
                    result = valueEntries.Remove(tmpValue);
                }
            }

            return result;
        }
    }
}
