/*
 * Keeps a module's per-user settings in the XML file settings.xml under
 * LocalApplicationData\renmeNix\<module>. Load reads it through XmlFactory.LoadFromFile and falls
 * back to an empty object when the file is missing or unreadable; Write creates the folder and
 * saves through XmlFactory.WriteToFile, logging failures instead of throwing. Window geometry is
 * kept as attributes, and three name/value lists (directories, extensions, parameters) are edited
 * through typed Set/Get/Remove wrappers that share three private helpers. Callers load, change
 * values in memory, then call Write to persist them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using log4net;
using TextControl.Common;

namespace TextControl.Xml
{
    /// <summary>
    /// Hilfsklasse gibt Zugriff auf lokale PArameter des Benutzers eines Moduls.
    /// Die Parameter sind im Anwenderprofil des Benutzers
    /// z.B. unter C:\Users\<Benutzer>\AppData\Local\renmeNix\Vps1\settings.xml
    /// abgelegt.
    /// </summary>
    [Serializable]
    public class LocalSettings
    {
        /// <summary>
        /// Being static, the logger is not written by XmlSerializer, which handles public instance
        /// members only.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(LocalSettings));

        /// <summary>
        /// The attribute names are the on-disk format; renaming them stops existing settings files
        /// from loading these values.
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

        /// <summary>
        /// A new object leaves the three lists null; the Set methods create a list on first use and
        /// the Get and Remove methods treat null as empty.
        /// </summary>
        [XmlArray("Verzeichnisse"), XmlArrayItem("Verzeichnis")]
        public List<ValueEntry> directories;

        [XmlArray("Erweiterungen"), XmlArrayItem("Erweiterung")]
        public List<ValueEntry> extensions;

        [XmlArray("Einstellungen"), XmlArrayItem("Parameter")]
        public List<ValueEntry> parameters;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to build the object while
        /// loading.
        /// </summary>
        public LocalSettings()
        {

        }

        /// <summary>
        /// Does not pass on read or parse errors: any exception from LoadFromFile is logged as a
        /// warning and an empty LocalSettings is returned instead, as it is for a missing file.
        /// </summary>
        public static LocalSettings Load(String module)
        {
            LocalSettings localSettings = null;

            // Verzeichnis erstellen (existiert bereits oder wird hier (mit allen Zwischen-
            // verzeichnissen) erstellt). Dateiname ist fix "settings.xml"
            String settingsFilename = String.Format("{0}\\renmeNix\\{1}\\settings.xml",
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                module);

            LOGGER.DebugFormat("Lokale Einstellungen laden: {0}", settingsFilename);
            if (File.Exists(settingsFilename))
            {
                try
                {
                    localSettings = XmlFactory.LoadFromFile<LocalSettings>(settingsFilename);
                }
                catch (Exception e)
                {
                    LOGGER.Warn(String.Format("Fehler beim Laden der lokalen Einstellungen: {0}", settingsFilename), e);
                    localSettings = null;
                }
            }
            else
            {
                LOGGER.WarnFormat("Lokalen Eistellungen existieren nicht: {0}", settingsFilename);
            }

            // Konnte geladen werden?
            if (localSettings == null)
            {
                // Dann leeres Objekt erzeugen
                localSettings = new LocalSettings();
            }

            return localSettings;
        }

        /// <summary>
        /// Creates the settings folder if needed, then overwrites settings.xml; any exception is
        /// logged and swallowed, so the caller is not told that saving failed.
        /// </summary>
        public static void Write(String module, LocalSettings localSettings)
        {
            // Verzeichnis erstellen (existiert bereits oder wird hier (mit allen Zwischen-
            // verzeichnissen) erstellt). Dateiname ist fix "settings.xml"
            String settingsFilename = String.Format("{0}\\renmeNix\\{1}\\settings.xml",
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                module);

            LOGGER.DebugFormat("Lokale Einstellungen speichern: {0}", settingsFilename);
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(settingsFilename)))
                    Directory.CreateDirectory(Path.GetDirectoryName(settingsFilename));
                XmlFactory.WriteToFile<LocalSettings>(localSettings, settingsFilename);
            }
            catch (Exception e)
            {
                LOGGER.Error("Fehler beim Speichern der Benutzereinstelllungen", e);
            }
        }


        /// <summary>
        /// The field is reassigned because SetValueEntry may have created a new list when it was
        /// null.
        /// </summary>
        public void SetDirectory(String name, String value)
        {
            this.directories = SetValueEntry(this.directories, name, value);
        }

        public String GetDirectory(String name)
        {
            return GetValueEntry(this.directories, name, null);
        }

        public bool RemoveDirectory(String name)
        {
            return RemoveValueEntry(this.directories, name);
        }

        public void SetExtension(String name, String value)
        {
            this.extensions = SetValueEntry(this.extensions, name, value);
        }

        public String GetExtension(String name)
        {
            return GetValueEntry(this.extensions, name, null);
        }

        public bool RemoveExtension(String name)
        {
            return RemoveValueEntry(this.extensions, name);
        }

        public void SetParameter(String name, String value)
        {
            this.parameters = SetValueEntry(this.parameters, name, value);
        }

        /// <summary>
        /// Stores "True" or "False" (Boolean.TrueString/FalseString), the exact forms
        /// GetBoolParameter recognises.
        /// </summary>
        public void SetBoolParameter(String name, bool value)
        {
            this.parameters = SetValueEntry(this.parameters, name, value ? Boolean.TrueString : Boolean.FalseString);
        }

        public void SetLongParameter(String name, long value)
        {
            this.parameters = SetValueEntry(this.parameters, name, value.ToString());
        }

        public String GetParameter(String name)
        {
            return GetValueEntry(this.parameters, name, null);
        }

        public String GetParameter(String name, String defaultValue)
        {
            return GetValueEntry(this.parameters, name, defaultValue);
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "True" gives true, "False" gives false, while
        /// "true", "1" or a missing entry give defaultValue.
        /// </summary>
        public bool GetBoolParameter(String name, bool defaultValue)
        {
            bool returnValue = defaultValue;

            String res = GetValueEntry(this.parameters, name, null);
            if (res != null)
            {
                if (res.Equals(Boolean.FalseString))
                {
                    returnValue = false;
                }
                else if (res.Equals(Boolean.TrueString))
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = defaultValue;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// A missing entry or text TryParse rejects gives defaultValue; e.g. "42" yields 42, "12x"
        /// yields the default.
        /// </summary>
        public long GetLongParameter(String name, long defaultValue)
        {
            long returnValue = defaultValue;

            String res = GetValueEntry(this.parameters, name, null);
            if (res != null && !long.TryParse(res, out returnValue))
            {
                // TryParse sets returnValue to 0 on failure, so the default has to be restored
                // here.
                returnValue = defaultValue;
            }

            return returnValue;
        }

        public bool RemoveParameter(String name)
        {
            return RemoveValueEntry(this.parameters, name);
        }

        /// <summary>
        /// Compares names ordinally and case-sensitively and overwrites every entry with that name,
        /// so duplicates from a loaded file all take the new value; a new entry is appended only
        /// when none matched.
        /// </summary>
        private List<ValueEntry> SetValueEntry(List<ValueEntry> valueEntries, String name, String value)
        {
            bool valueEntryFound = false;

            if (valueEntries == null)
            {
                valueEntries = new List<ValueEntry>();
            }

            foreach (ValueEntry valueEntry in valueEntries)
            {
                if (String.Equals(name, valueEntry.name))
                {
                    valueEntry.value = value;
                    valueEntryFound = true;
                }
            }

            if (!valueEntryFound)
            {
                ValueEntry newValueEntry = new ValueEntry();
                newValueEntry.name = name;
                newValueEntry.value = value;
                valueEntries.Add(newValueEntry);
            }

            return valueEntries;
        }

        /// <summary>
        /// The loop does not stop at the first match, so with duplicate names the last entry wins;
        /// a matching entry whose value is null returns null, not defaultValue.
        /// </summary>
        private String GetValueEntry(List<ValueEntry> valueEntries, String name, String defaultValue)
        {
            String value = defaultValue;

            if (valueEntries != null)
            {
                foreach (ValueEntry valueEntry in valueEntries)
                {
                    if (String.Equals(name, valueEntry.name))
                    {
                        value = valueEntry.value;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Only the last entry with the given name is removed, so with duplicates one call leaves
        /// earlier ones in place; returns false when the list is null or no name matches.
        /// </summary>
        private bool RemoveValueEntry(List<ValueEntry> valueEntries, String name)
        {
            bool valueEntryFound = false;

            if (valueEntries != null)
            {
                ValueEntry valueEntryToRemove = null;
                foreach (ValueEntry valueEntry in valueEntries)
                {
                    if (String.Equals(name, valueEntry.name))
                    {
                        valueEntryToRemove = valueEntry;
                    }
                }

                if (valueEntryToRemove != null)
                {
                    valueEntryFound = valueEntries.Remove(valueEntryToRemove);
                }
            }

            return valueEntryFound;
        }
    }

    /// <summary>
    /// One name/value pair, written as Name and Value attributes on the item element (Verzeichnis,
    /// Erweiterung or Parameter) of its list.
    /// </summary>
    [Serializable]
    public class ValueEntry
    {
        [XmlAttribute(AttributeName = "Name")]
        public String name;

        [XmlAttribute(AttributeName = "Value")]
        public String value;
    }
}
