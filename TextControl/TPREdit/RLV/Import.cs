/*
 * Imports a report kept in the older INI-style layout (an RLV file, field definition COL files and
 * per-control content files) into a UserReport with a System part and a User part. ReadRlv is the
 * entry point. It parses MAP into report type and version. It reads system fields from the file
 * named by FCOL, then user fields from FELDERU.COL, which CorrectUserFields prunes, and finally
 * builds system and user controls from the RLV entries via ReadControls. Non-fatal problems are
 * collected in ImportErrors and logged, while a missing RLV file, RLV section or FCOL entry, or a
 * bad MAP, throws; masterFields and slaveFields are scratch state shared between ConvertFormat and
 * ReadFieldDefinitions during one field file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;
using TextControl.Common;
using TextControl.Ini;
using TextControl.TPREdit.External;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Xml;
using TXTextControl;
using Size = TextControl.Xml.Size;
using Margin = TextControl.Xml.Margin;
using Page = TextControl.Xml.Page;
using Section = TextControl.Ini.Section;
using Image = TXTextControl.Image;
using PrintConst = TextControl.TPREdit.Print.Const;

namespace TextControl.TPREdit.RLV
{
    /// <summary>
    /// Holds import state for one report at a time: ReadRlv clears importErrors on each call, so
    /// the messages of an earlier import are gone once a new one starts.
    /// </summary>
    public class Import
    {
        /// <summary>
        /// Maps a group master key (the text after GM in a field's format options) to the name of
        /// the field that declared it, with a leading '-' when the key was written as GM-. Filled
        /// by ConvertFormat and consumed, then cleared, by ReadFieldDefinitions.
        /// </summary>
        private Dictionary<string, string> masterFields = new Dictionary<string, string>();
        /// <summary>
        /// Maps a slave field name to the master key written after GS; filled only for system
        /// fields and resolved against masterFields once the whole field file is read.
        /// </summary>
        private Dictionary<string, string> slaveFields = new Dictionary<string, string>();
        /// <summary>
        /// Non-fatal import messages, in German, in the order found; helper calls that get this
        /// list (INI reader, TextControlUtils, TX4, Utils) append their own messages too.
        /// </summary>
        private List<string> importErrors = new List<string>();
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(Import));

        /// <summary>
        /// Returns the live list rather than a copy, so the caller should read it after each import
        /// and before the next ReadRlv clears it.
        /// </summary>
        public List<string> ImportErrors
        {
            get { return this.importErrors; }
            private set { this.importErrors = value; }
        }

        /// <summary>
        /// Reads an INI file strictly first; on an ArgumentException it records the message,
        /// rereads in tolerant mode and appends the reader's own errors, so the caller still gets
        /// whatever sections could be parsed. Exceptions of other types are not caught here.
        /// </summary>
        private void Read(File iniFile)
        {
            try
            {
                iniFile.Read();
            }
            catch (ArgumentException ex)
            {
                // Message keeps the file name and the strict reader's reason, indented on a second
                // line.
                string msg = string.Format("Fehler beim Lesen der Datei {0}\n   {1}", iniFile.FileName, ex.Message);
                importErrors.Add(msg);
                LOGGER.Error(msg);
                // Tolerant reading runs on the same File object, so the sections it yields replace
                // what the strict pass left.
                iniFile.ReadTolerant();
                importErrors.AddRange(iniFile.Errors);
            }
        }

        /// <summary>
        /// Reads one field definition file: each section becomes a field category, each entry a
        /// field, and categories are added to the user or system part of userReport according to
        /// user. Field names are checked for repeats across all sections of the file, so the first
        /// definition wins and later ones are reported. For system files, GS/GM group options
        /// collected by ConvertFormat are turned into master links after every section is read.
        /// </summary>
        private void ReadFieldDefinitions(RuntimeConfig runtimeConfig, UserReport userReport, string DocumentFileName, bool user)
        {
            LOGGER.DebugFormat("Einlesen der Feldinformationen: {0}", DocumentFileName);

            File iniFile = new File(DocumentFileName);
            Read(iniFile);

            LOGGER.DebugFormat("Anzahl der Sektionen: {0}", iniFile.Sections.Count);

            IList<FieldCategory> fieldCategories = null;
            // Name index over every field created from this file, across all sections; it is also
            // used at the end to find slave fields by name.
            Dictionary<string, Field> doubleControl = new Dictionary<string, Field>();
            // Cleared before the loop so group keys from an earlier file cannot pair with fields
            // of this one.
            this.masterFields.Clear();
            this.slaveFields.Clear();
            if (user)
            {
                fieldCategories = userReport.User.fieldCategories;
            }
            else
            {
                fieldCategories = userReport.System.fieldCategories;
            }
            foreach (Section section in iniFile.Sections)
            {
                FieldCategory xmlFieldCategory = new FieldCategory();
                xmlFieldCategory.name = section.name;
                // alle Felder anlegen
                foreach (Value value in section.values)
                {
                    // Entries whose name starts with '-' are not fields and are skipped.
                    if (value.name.StartsWith("-"))
                    {
                        continue;
                    }
                    // CreateField has already put the field into xmlFieldCategory when it returns
                    // non-null; the checks below only record a repeated name, they do not take the
                    // field out of the category again.
                    Field xmlField = CreateField(runtimeConfig, userReport, user, value.name, value.value, xmlFieldCategory);
                    if (xmlField != null)
                    {
                        if (!doubleControl.ContainsKey(xmlField.name))
                        {
                            doubleControl.Add(xmlField.name, xmlField);

                            // Zweitwährung
                            if (xmlField.GetFieldOption(FieldOptionName.WB) != null)
                            {
                                // A field with the WB option gets a second-currency twin made with
                                // Utils.Clone, named with a trailing 2 and with WB swapped for WZ.
                                // Example: field PREIS with options WB and NK2 yields PREIS2 with
                                // NK2 and WZ, the same sources and format, in the same category.
                                Field xmlField2 = Utils.Clone<Field>(xmlField);
                                xmlField2.name = xmlField2.name + "2";
                                FieldOption fieldOption = xmlField2.GetFieldOption(FieldOptionName.WB);
                                xmlField2.fieldOptions.Remove(fieldOption);
                                fieldOption = new FieldOption();
                                fieldOption.name = FieldOptionName.WZ;
                                xmlField2.fieldOptions.Add(fieldOption);
                                xmlFieldCategory.fields.Add(xmlField2);
                                // The twin's name can clash with a field defined earlier in the
                                // file, for example a real PREIS2; the twin stays in the category
                                // but is not indexed, and an error names the original field.
                                if (!doubleControl.ContainsKey(xmlField2.name))
                                {
                                    doubleControl.Add(xmlField2.name, xmlField2);
                                }
                                else
                                {
                                    string msg = string.Format("Report '{0}' Feld '{1}': Zweitwährungsfeld bereits definiert",
                                        userReport.UserName, xmlField.name);
                                    importErrors.Add(msg);
                                    LOGGER.Error(msg);
                                }
                            }
                        }
                        else
                        {
                            string msg = string.Format("Report '{0}' Feld '{1}': Feld bereits definiert",
                                userReport.UserName, xmlField.name);
                            importErrors.Add(msg);
                            LOGGER.Error(msg);
                        }
                    }
                }
                // Categories whose entries were all skipped or unknown to the system report are
                // not added.
                if (xmlFieldCategory.fields.Count > 0)
                {
                    fieldCategories.Add(xmlFieldCategory);
                }
            }
            // Group links are built only for system fields, and only after all sections are read,
            // so a slave may appear before its master in the file.
            if (!user)
            {
                foreach (string slaveFieldName in this.slaveFields.Keys)
                {
                    // The slave's master key is looked up among the GM keys; the stored master
                    // name is copied as is, including a leading '-' for an inner master.
                    string masterName = this.slaveFields[slaveFieldName];
                    if (this.masterFields.ContainsKey(masterName))
                    {
                        string gmName = this.masterFields[masterName];
                        // doubleControl holds the first field of that name, which is the one the
                        // slave option was recorded for unless the name was repeated.
                        Field xmlField = doubleControl[slaveFieldName];
                        xmlField.masterFieldName = gmName;
                    }
                    else
                    {
                        // With no matching GM key the field stays an ordinary field and only this
                        // error is recorded.
                        string msg = string.Format("Report '{0}' Feld '{1}': Kein Masterfeld für GS Option '{2}' gefunden (Slave Charakter des Feldes verworfen)",
                            userReport.UserName, slaveFieldName, masterName);
                        importErrors.Add(msg);
                        LOGGER.Error(msg);

                    }
                }
            }
            // Cleared again so no group state lingers between files.
            this.masterFields.Clear();
            this.slaveFields.Clear();
            LOGGER.DebugFormat("Anzahl der Felder: {0}", doubleControl.Count);
        }

        /// <summary>
        /// Builds one Field from an entry 'name = dataId;format;description' and adds it to
        /// xmlFieldCategory. For a user file the name must already be a system field; otherwise
        /// null is returned and only a warning is logged, with nothing added to ImportErrors. The
        /// data id is interpreted only for system fields, the format part goes to ConvertFormat in
        /// both cases, and the description is trimmed.
        /// </summary>
        private Field CreateField(RuntimeConfig runtimeConfig, UserReport userReport, bool user, string name, string value, FieldCategory xmlFieldCategory)
        {
            bool ok = true;
            Field xml = null;
            Field xmlSystemField = null;
            if (user)
            {
                xmlSystemField = userReport.System.GetField(name);
                if (xmlSystemField == null)
                {
                    string msg = string.Format("Report '{0}' Feld '{1}': Userfeld im Systembericht unbekannt, wird ignoriert.",
                        userReport.UserName, name);
                    LOGGER.Warn(msg);
                    ok = false;
                }
            }
            if (ok)
            {
                xml = new Field();
                xml.name = name;
                // Split on ';' always yields at least one element. Example: '17;X&WB;Betrag' gives
                // id part '17', format part 'X&WB' and description 'Betrag'.
                string[] values = value.Split(';');
                if (values.Length > 0 && !user)
                {
                    int value0;
                    // int.TryParse with default styles accepts surrounding blanks, so ' 17 ' still
                    // parses to 17.
                    if (int.TryParse(values[0], out value0))
                    {
                        // Each row of the lookup table stands for one data kind (Const.Arten and
                        // Const.RlvEntries share that index) and each column for one select
                        // column. Every cell equal to the id adds a Source, so one id can give
                        // several sources, or none without any error.
                        for (int row = 0; row < Const.Arten.Length; row++)
                        {
                            int[] hv;
                            // reportType comes from ReadMAP, which ReadRlv calls before any field
                            // file is read; without a MAP entry the default report type decides
                            // the table.
                            if (userReport.System.reportType == ReportType.Universal)
                            {
                                hv = Const.ColVerweisUni[row];
                            }
                            else
                            {
                                hv = Const.ColVerweis[row];
                            }
                            for (int col = 0; col < hv.Length; col++)
                            {
                                if (hv[col] == value0)
                                {
                                    Source xmlSource = new Source();
                                    xmlSource.datakind = Const.Arten[row];
                                    xmlSource.datakindname = Const.RlvEntries[row];
                                    xmlSource.column = Const.SelectColumn[col];
                                    xml.sources.Add(xmlSource);
                                }
                            }
                        }
                    }
                    else
                    {
                        string msg = string.Format("Report '{0}' Feld '{1}': FELDER.COL-Parameter für Daten-ID ungültig (int erwartet): '{2}'",
                            userReport.SystemName, name, values[0]);
                        importErrors.Add(msg);
                        LOGGER.Error(msg);
                    }
                }
                // Without a second part ConvertFormat is not called, so the field keeps its
                // default format and no options.
                if (values.Length > 1)
                {
                    ConvertFormat(runtimeConfig, userReport, xml, values[1].Trim(), user);
                }
                if (values.Length > 2)
                {
                    xml.description = values[2].Trim();
                }
                // The field is added here, before the caller's repeat check and before any WB twin
                // is appended after it.
                xmlFieldCategory.fields.Add(xml);
            }
            return xml;
        }

        /// <summary>
        /// Builds system controls from the RLV entries and user controls from user content files
        /// and from the RLV section of an older RLU file. Each control's data is run through
        /// UpdateContent on one shared ServerTextControl, and the two lists are stored, ordered by
        /// SortControls, in userReport.System.controls and userReport.User.controls. ReadRlv does
        /// not use the returned list, which is the list object already handed to SortControls.
        /// </summary>
        private List<Control> ReadControls(RuntimeConfig runtimeConfig, string reportName, UserReport userReport, string contentPath, Section rlvSection)
        {
            // System
            System.Collections.Generic.List<Control> controls = new System.Collections.Generic.List<Control>();
            System.Collections.Generic.List<Control> userControls = new System.Collections.Generic.List<Control>();

            // One server text control serves both passes; Create must run before any data is
            // loaded, and Dispose follows after the user pass.
            ServerTextControl textControl = new TXTextControl.ServerTextControl();
            textControl.Create();

            Section oldRlvSection = null;
            // The RLU file is looked for inside the content directory as REPORTNAME.RLU, or with
            // Database.USER_EXTENSION appended when the plain name is absent; its RLV section
            // supplies per-control user descriptions and options.
            string oldRluFileName = contentPath + System.IO.Path.DirectorySeparatorChar + reportName + ".RLU";
            if (!System.IO.File.Exists(oldRluFileName))
            {
                oldRluFileName += Database.USER_EXTENSION;
            }
            if (System.IO.File.Exists(oldRluFileName))
            {
                File oldIniFile = new File(oldRluFileName);
                Read(oldIniFile);
                oldRlvSection = oldIniFile.GetSection("RLV");
            }

            string contentControlName = null;
            int contentControlCount = 0;
            Dictionary<string, Control> doubleControl = new Dictionary<string, Control>();
            Dictionary<string, string> userContents = new Dictionary<string, string>();
            Section propertiesSection = null;
            // The [Editor] options of the old editor are read from the current working directory.
            if (System.IO.File.Exists("TPREdit.ini"))
            {
                File propertyIniFile = new File("TPREdit.ini");
                Read(propertyIniFile);
                propertiesSection = propertyIniFile.GetSection("Editor");
            }
            else
            {
                // Without TPREdit.ini the long indent, font name and font size options stay false
                // unless an entry's own flags set them.
                LOGGER.WarnFormat("Alte Ini-Datei nicht gefunden!");
            }
            // Entries other than MAP, FCOL and names starting with '-' each describe one control;
            // the entry name is the data kind name.
            foreach (Value value in rlvSection.values)
            {
                if (!"MAP".Equals(value.name) && !"FCOL".Equals(value.name)
                    && !value.name.StartsWith("-"))
                {
                    string datakindname = value.name;
                    string reportValue = value.value;

                    // Datei; Bezeichnung; Einstellungen
                    // Datei:			Controlname, kann unterschiedlich lauten
                    // Bezeichnung:		Sichtbarer Text im Eigenschaften-Dlg
                    // Einstellungen:	Seitenumbruch vorher, Seitenumbruch nachher, Zusammenhalten, etwas Überschriften
                    string fileName;
                    string description;
                    string arguments;
                    GetControlInfo(reportValue, out fileName, out description, out arguments);

                    // System
                    Control control = CreateControl(runtimeConfig, userReport, datakindname, fileName, description);
                    if (control.type == ControlType.Content)
                    {
                        contentControlCount++;
                    }
                    // Only the first content-type control in RLV order is remembered; only that
                    // control is later read with the report's page format.
                    if (control.type == ControlType.Content && contentControlCount == 1)
                    {
                        contentControlName = datakindname;
                    }
                    // Options start from the per-kind defaults and TPREdit.ini, then the entry's
                    // own '1'/'0' flags override them.
                    control.controlOptions = ConvertControlOptions(userReport, arguments, datakindname, propertiesSection);
                    bool readFormat = string.Equals(datakindname, contentControlName);
                    // A missing system content file is reported, but the control is still kept and
                    // passed to UpdateContent without data assigned here.
                    string contentFileName = contentPath + System.IO.Path.DirectorySeparatorChar + fileName;
                    if (System.IO.File.Exists(contentFileName))
                    {
                        byte[] content = GetContent(control.type, userReport, contentFileName, readFormat, false);
                        control.data = content;
                    }
                    else
                    {
                        string msg = string.Format("Report {0}: Datei '{1}' für Textbaustein '{2}' nicht gefunden",
                            userReport.SystemName, contentFileName, control.name);
                        importErrors.Add(msg);
                        LOGGER.Error(msg);
                    }
                    // A user version of the same file (the name plus Database.USER_EXTENSION) is
                    // only noted here and read in the user pass below.
                    contentFileName += Database.USER_EXTENSION;
                    if (System.IO.File.Exists(contentFileName))
                    {
                        userContents.Add(datakindname, contentFileName);
                    }
                    // Keys are the RLV entry names; Dictionary.Add throws on a repeated key, which
                    // ends the import.
                    doubleControl.Add(datakindname, control);
                    controls.Add(control);
                }
            }
            // Content is normalised only after every control exists; UpdateContent replaces each
            // control's data with the text control's output.
            foreach (Control control in controls)
            {
                UpdateContent(runtimeConfig, textControl, userReport, control);
            }

            // SortControls moves the matched controls out of the list it gets into the ordered
            // result.
            userReport.System.controls = SortControls(runtimeConfig, controls);

            // User
            foreach (string datakindname in doubleControl.Keys)
            {
                // A user control is derived for each system control and is kept only if the RLU
                // has an entry for the data kind or a user content file exists. It copies the
                // identity fields of the system control, not its data.
                ControlOptions hControlOptions = null;
                Control systemControl = doubleControl[datakindname];
                Control userControl = new Control();
                userControl.datakind = systemControl.datakind;
                userControl.datakindname = systemControl.datakindname;
                userControl.name = systemControl.name;
                userControl.type = systemControl.type;
                bool uc = false;

                // A user file found beside the system file takes precedence; only when there is
                // none is the RLU entry's file name plus the user extension tried.
                string contentFileName = userContents.ContainsKey(datakindname) ? userContents[datakindname] : null;
                Value reportValue = oldRlvSection != null ? oldRlvSection.GetValue(datakindname) : null;
                if (reportValue != null)
                {
                    string fileName;
                    string description;
                    string arguments;
                    GetControlInfo(reportValue.value, out fileName, out description, out arguments);
                    // An empty description in the RLU entry falls back to the system control's
                    // description.
                    userControl.description = string.IsNullOrEmpty(description) ? systemControl.description : description;
                    hControlOptions = ConvertControlOptions(systemControl.controlOptions, arguments);
                    if (string.IsNullOrEmpty(contentFileName))
                    {
                        contentFileName = contentPath + System.IO.Path.DirectorySeparatorChar + fileName + Database.USER_EXTENSION;
                    }
                    // An RLU entry alone is enough to keep the user control, even when no user
                    // content file exists.
                    uc = true;
                }
                if (!string.IsNullOrEmpty(contentFileName) && System.IO.File.Exists(contentFileName))
                {
                    // Same rule as the system pass: only the first content control reads the page
                    // format, here from the user part of the report.
                    bool readFormat = string.Equals(datakindname, contentControlName);
                    byte[] content = GetContent(userControl.type, userReport, contentFileName, readFormat, true);
                    userControl.data = content;
                    uc = true;

                }
                if (uc)
                {
                    userControls.Add(userControl);
                }
            }
            foreach (Control control in userControls)
            {
                UpdateContent(runtimeConfig, textControl, userReport, control);
            }
            userReport.User.controls = SortControls(runtimeConfig, userControls);
            textControl.Dispose();

            LOGGER.DebugFormat("Report '{0}' Anzahl Controls: {1}", userReport.SystemName, userReport.System.controls.Count);
            LOGGER.DebugFormat("Report '{0}' Anzahl User-Controls: {1}", userReport.UserName, userReport.User.controls.Count);

            return controls;
        }

        /// <summary>
        /// Splits 'file;description;arguments' at the first two semicolons and leaves the rest
        /// unsplit in arguments. Examples: 'a.tx;Kopf;1;0' gives file 'a.tx', description 'Kopf',
        /// arguments '1;0'; 'a.tx;Kopf' gives null arguments; 'Kopf' alone gives a null file name
        /// and description 'Kopf'. File name and description are trimmed, arguments are not.
        /// </summary>
        private void GetControlInfo(string value, out string fileName, out string description, out string arguments)
        {
            fileName = null;
            description = null;
            arguments = null;
            int index = value.Contains(";") ? value.IndexOf(';') : -1;
            if (index >= 0)
            {
                fileName = value.Substring(0, index).Trim();
                value = value.Substring(index + 1);
            }

            index = value.Contains(";") ? value.IndexOf(';') : -1;
            if (index >= 0)
            {
                description = value.Substring(0, index).Trim();
                arguments = value.Substring(index + 1);
            }
            else
            {
                description = value.Trim();
            }
        }


        /// <summary>
        /// Sets the control type from the RLV entry name, the control name from the file name
        /// without extension translated through the rename entries, and the data kind by matching
        /// the entry name against Const.RlvEntries. With no matching row datakind keeps its
        /// default; with several, the last match wins.
        /// </summary>
        private Control CreateControl(RuntimeConfig runtimeConfig, UserReport userReport, string datakindname, string fileName, string description)
        {
            ControlType type = GetControlTypeByName(datakindname);

            Control control = new Control();
            control.type = type;
            control.datakindname = datakindname;
            control.description = description;

            // Example: file 'KOPF.TX' gives 'KOPF', which TranslateControlName then maps to a
            // rename replacement.
            string controlOld = System.IO.Path.GetFileNameWithoutExtension(fileName);
            string controlNew = TranslateControlName(runtimeConfig, userReport, controlOld);
            control.name = controlNew;

            for (int row = 0; row < Const.RlvEntries.Length; row++)
            {
                if (datakindname.Equals(Const.RlvEntries[row]))
                {
                    control.datakind = Const.Arten[row];
                }
            }
            return control;
        }

        /// <summary>
        /// Only DAKOPF1, DAFUSS1, DAKOPF2 and DAFUSS2 map to first-page header and footer and to
        /// the general header and footer; every other name, including unknown ones, is a content
        /// control. The comparison is case-sensitive.
        /// </summary>
        private static ControlType GetControlTypeByName(string name)
        {
            ControlType type = ControlType.Content;
            if (string.Equals(name, "DAKOPF1"))
            {
                type = ControlType.FirstPageHeader;
            }
            else if (string.Equals(name, "DAFUSS1"))
            {
                type = ControlType.FirstPageFooter;
            }
            else if (string.Equals(name, "DAKOPF2"))
            {
                type = ControlType.Header;
            }
            else if (string.Equals(name, "DAFUSS2"))
            {
                type = ControlType.Footer;
            }
            return type;
        }

        /// <summary>
        /// Orders controls by the sequence of the rename entries: for each entry, the first control
        /// whose name equals its replacement moves to the result, then the rest follow in their old
        /// order. Example: replacements [B, A] and controls [A, C, B] give [B, A, C], and the list
        /// passed in is left as [C].
        /// </summary>
        private List<Control> SortControls(RuntimeConfig runtimeConfig, List<Control> controls)
        {
            List<Control> ret = new List<Control>();
            foreach (RenameEntry renameEntry in runtimeConfig.config.importConfig.renameEntries)
            {
                foreach (Control control in controls)
                {
                    if (string.Equals(control.name, renameEntry.replacement))
                    {
                        ret.Add(control);
                        // The break right after Remove ends the inner foreach before the changed
                        // list would be enumerated again.
                        controls.Remove(control);
                        break;
                    }
                }
            }
            ret.AddRange(controls);
            return ret;
        }

        /// <summary>
        /// Returns the first row of Const.RlvEntries equal to name (case-sensitive), or -1 when
        /// there is none.
        /// </summary>
        private int GetArtIndex(string name)
        {
            int index = -1;
            for (int row = 0; row < Const.RlvEntries.Length; row++)
            {
                if (string.Equals(name, Const.RlvEntries[row]))
                {
                    index = row;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Builds options in layers: page break and hold-together defaults from the per-kind tables
        /// when the name is a known kind; the long indent and font flags from TPREdit.ini, where
        /// any nonzero integer means true; then explicit flags from arguments by position.
        /// </summary>
        private ControlOptions ConvertControlOptions(UserReport userReport, string arguments, string name, Section oldIniSection)
        {
            ControlOptions ret = new ControlOptions();
            int index = GetArtIndex(name);
            if (index >= 0)
            {
                ret.pagebreakBefore = Const.VorherSeitenwechsel[index];
                ret.pagebreakAfter = Const.NachherSeitenwechsel[index];
                ret.holdTogether = Const.Zusammenhalten[index];
            }

            if (oldIniSection != null)
            {
                // long.Parse throws on a value that is not an integer, which ends the import.
                ret.longIndents = oldIniSection.GetValue("LongIndents") != null ? long.Parse(oldIniSection.GetValue("LongIndents").value) != 0 : false;
                ret.longFontname = oldIniSection.GetValue("LongFontnames") != null ? long.Parse(oldIniSection.GetValue("LongFontnames").value) != 0 : false;
                ret.longFontsize = oldIniSection.GetValue("LongFontsizes") != null ? long.Parse(oldIniSection.GetValue("LongFontsizes").value) != 0 : false;
            }
            // noEndline starts true for system report version 101 or higher and false below that;
            // longWithShorttext always starts true.
            ret.noEndline = userReport.System.version >= 101;
            ret.longWithShorttext = true;
            // Flags are positional. Example: '1;;0' sets pagebreakBefore true, leaves
            // pagebreakAfter as it was because its slot is empty, and sets holdTogether false;
            // slots beyond the split length change nothing.
            if (!string.IsNullOrEmpty(arguments))
            {
                string[] options = arguments.Split(';');
                SetOption(ref ret.pagebreakBefore, options, 0);
                SetOption(ref ret.pagebreakAfter, options, 1);
                SetOption(ref ret.holdTogether, options, 2);
                SetOption(ref ret.longIndents, options, 3);
                SetOption(ref ret.longFontname, options, 4);
                SetOption(ref ret.longFontsize, options, 5);
                SetOption(ref ret.noEndline, options, 6);
                SetOption(ref ret.longWithShorttext, options, 7);
            }
            return ret;
        }

        /// <summary>
        /// User variant of the options: starts from Utils.Clone of the system control's options and
        /// applies the same positional '1'/'0' flags on top.
        /// </summary>
        private ControlOptions ConvertControlOptions(ControlOptions baseControlOptions, string arguments)
        {
            ControlOptions ret = Utils.Clone<ControlOptions>(baseControlOptions);
            if (!string.IsNullOrEmpty(arguments))
            {
                string[] options = arguments.Split(';');
                SetOption(ref ret.pagebreakBefore, options, 0);
                SetOption(ref ret.pagebreakAfter, options, 1);
                SetOption(ref ret.holdTogether, options, 2);
                SetOption(ref ret.longIndents, options, 3);
                SetOption(ref ret.longFontname, options, 4);
                SetOption(ref ret.longFontsize, options, 5);
                SetOption(ref ret.noEndline, options, 6);
                SetOption(ref ret.longWithShorttext, options, 7);
            }
            return ret;
        }

        /// <summary>
        /// Loads a control's data into the shared text control and sets page size and margins from
        /// the system report, in millimetres, for system and user controls alike. It then replaces
        /// logo placeholders in headers and footers, names unnamed brace fields and checks that
        /// they are known. Finally it trims trailing blanks from the last line and stores the
        /// result back into control.data.
        /// </summary>
        private void UpdateContent(RuntimeConfig runtimeConfig, ServerTextControl textControl, UserReport userReport, Control control)
        {
            Report xmlReport = userReport.System;
            // Loading replaces the text control's previous content, which is what lets one
            // instance be reused for every control.
            TextControlUtils.SetData(control.name, textControl, control.data, importErrors);

            textControl.PageUnit = MeasuringUnit.Millimeter;
            Size size = xmlReport.GetPageSize();
            textControl.PageSize = new PageSize(size.width, size.height);
            Margin margin = xmlReport.GetPageMargin();
            textControl.PageMargins.Left = margin.left;
            textControl.PageMargins.Top = margin.top;
            textControl.PageMargins.Right = margin.right;
            textControl.PageMargins.Bottom = margin.bottom;

            // Any type other than Content is one of the four header or footer types, the only ones
            // whose logos are replaced.
            bool isHeaderOrFooter = control.type != ControlType.Content;
            if (isHeaderOrFooter)
            {
                ReplaceLogo(runtimeConfig, textControl.Images, margin);
            }

            // The pattern has no anchors and is greedy: it matches whenever a '{' is followed
            // later by a '}', and the name is then the text minus its first and last characters.
            // For '{KUNDE}' the name becomes 'KUNDE'.
            Regex fieldPattern = new Regex("\\{.*\\}");
            foreach (TextField textField in textControl.TextFields)
            {
                if (string.IsNullOrEmpty(textField.Name))
                {
                    if (fieldPattern.IsMatch(textField.Text))
                    {
                        string fieldNameFromText = textField.Text.Substring(1, textField.Text.Length - 2);
                        textField.Name = fieldNameFromText;
                        // A name counts as known if the system report, the runtime configuration
                        // or the internal field list has it; an unknown name is reported but still
                        // set on the field.
                        if (userReport.System.GetField(fieldNameFromText) == null
                        && runtimeConfig.config.GetField(fieldNameFromText) == null)
                        {
                            bool internalField = false;
                            foreach (string hfi in PrintConst.INTERNAL_FIELDS)
                            {
                                if (string.Equals(fieldNameFromText, hfi))
                                {
                                    internalField = true;
                                    break;
                                }
                            }
                            if (!internalField)
                            {
                                string msg = string.Format("Report {0}: Unbekanntes Feld '{1}' in '{2}' gefunden",
                                    userReport.SystemName, fieldNameFromText, control.name);
                                importErrors.Add(msg);
                                LOGGER.Error(msg);
                            }
                        }
                    }
                }

            }
            // Only the last line is trimmed, and only when the document has lines at all.
            if (textControl.Lines.Count > 0)
            {
                Line line = textControl.Lines[textControl.Lines.Count];
                string text = line.Text;
                // Only blanks and tabs are trimmed. Example: a last line 'Summe  \t' starting at
                // 41 gives newText 'Summe', so the selection starts at 41 - 1 + 5 = 45 with length
                // 8 - 5 = 3.
                string newText = text.TrimEnd(' ', '\t');
                if (!text.Equals(newText))
                {
                    // Line.Start counts from one while Select takes a zero-based position, hence
                    // the minus one; only the trailing blanks and tabs of the last line are
                    // selected and removed, so fields in that line stay.
                    textControl.Select(line.Start - 1 + newText.Length, text.Length - newText.Length);
                    textControl.Selection.Text = "";
                }
            }
            // GetData serialises the text control back into bytes; errors from loading and saving
            // go to importErrors.
            control.data = TextControlUtils.GetData(control.name, textControl, importErrors);
        }

        /// <summary>
        /// Replaces every image whose file name contains !TBMLOGO, in any case, with the embedded
        /// Mandanten-Logo.emf resource. The new image is placed at the old image's location with
        /// the same insertion behaviour for each, then scaled so its displayed size equals that of
        /// the image it replaces.
        /// </summary>
        private void ReplaceLogo(RuntimeConfig runtimeConfig, ImageCollection images, Margin margin)
        {
            // The resource is read once and shared by all replacements.
            byte[] data = Utils.GetBinaryResourceByName("TextControl.TPREdit.Mandanten-Logo.emf", importErrors);
            System.Collections.Generic.IList<Image> images2Replace = new System.Collections.Generic.List<Image>();
            // Replacements are only collected here; adding and removing while enumerating images
            // would change the collection under the loop.
            foreach (Image image in images)
            {
                string fileName = image.FileName;
                if (fileName.ToUpper().Contains("!TBMLOGO"))
                {
                    images2Replace.Add(image);
                }
            }
            foreach (Image image in images2Replace)
            {
                // Each replacement gets its own read-only MemoryStream over the same resource
                // bytes.
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data, 0,
                    data.Length, false, true);
                Image newImage = new Image(memoryStream);
                newImage.Name = "!TBMLOGO";
                ImageInsertionMode imi = ImageInsertionMode.DisplaceText | ImageInsertionMode.MoveWithText | ImageInsertionMode.AboveTheText;

                images.Add(newImage, new Point(image.Location.X, image.Location.Y), imi);

                // Scaling is in percent. Example: an old image 200 wide at 50 % shows 100; a new
                // image 400 wide then needs 100 * 100 / 400 = 25 %. The int casts truncate, so
                // 33.9 becomes 33.
                double hSize = image.Size.Width * image.HorizontalScaling / 100.0;
                double vSize = image.Size.Height * image.VerticalScaling / 100.0;
                double hSizeE = newImage.Size.Width;
                double vSizeE = newImage.Size.Height;
                double hNewE = (hSize * 100.0) / hSizeE;
                double vNewE = (vSize * 100.0) / vSizeE;
                int hNew = (int)hNewE;
                int vNew = (int)vNewE;

                newImage.HorizontalScaling = hNew;
                newImage.VerticalScaling = vNew;
            }
            // Old images are removed only after every replacement has been added.
            foreach (Image image in images2Replace)
            {
                images.Remove(image);
            }
        }

        /// <summary>
        /// Maps an old control name to a new one using the first matching rename entry in
        /// configuration order. Unless an entry is case-sensitive, the name is lower-cased before
        /// comparing, so exact patterns of those entries must be lower case to match. Without any
        /// match the name is kept unchanged and an error is recorded.
        /// </summary>
        private string TranslateControlName(RuntimeConfig runtimeConfig, UserReport userReport, string controlName)
        {
            bool ok = false;
            foreach (RenameEntry renameEntry in runtimeConfig.config.importConfig.renameEntries)
            {
                string cname = renameEntry.casesensitive ? controlName : controlName.ToLower();
                if (renameEntry.regular)
                {
                    // Regex.IsMatch finds a match anywhere in the name unless the pattern itself
                    // anchors, so a pattern 'kopf' also matches 'briefkopf'.
                    Regex regex = new Regex(renameEntry.pattern);
                    if (regex.IsMatch(cname))
                    {
                        controlName = renameEntry.replacement;
                        ok = true;
                        break;
                    }
                }
                else
                {
                    if (string.Equals(cname, renameEntry.pattern))
                    {
                        controlName = renameEntry.replacement;
                        ok = true;
                        break;
                    }
                }
            }
            if (!ok)
            {
                string msg = string.Format("Report {0}: Für Textbaustein '{1}' existiert keine Umbennenungsmaske",
                    userReport.SystemName, controlName);
                importErrors.Add(msg);
                LOGGER.Error(msg);
            }
            return controlName;
        }

        /// <summary>
        /// The page format is passed only when readFormat is set, taken from the user or system
        /// part according to user; otherwise TX4.GetContent receives null for it.
        /// </summary>
        private byte[] GetContent(ControlType type, UserReport userReport, string contentFileName, bool readFormat, bool user)
        {
            Page page = null;
            if (readFormat)
            {
                page = user ? userReport.User.format.page : userReport.System.format.page;
            }
            return TX4.GetContent(page, contentFileName, importErrors);
        }

        /// <summary>
        /// Only the exact strings '1' and '0' change the flag; a missing slot, empty text or
        /// anything else, such as ' 1', keeps the current value.
        /// </summary>
        private void SetOption(ref bool option, string[] options, int index)
        {
            if (options.Length > index && ("1".Equals(options[index]) || "0".Equals(options[index])))
            {
                option = "1".Equals(options[index]);
            }
        }

        /// <summary>
        /// Parses a format part 'FORMAT&amp;OPTION&amp;OPTION...'. For system fields the first item
        /// selects a FieldFormat by case-insensitive enum name, falling back to Text when it is
        /// empty or unknown; user fields ignore it. Each further item is a group option (GM, GS,
        /// UB, accepted for user fields but only acted on for system fields) or a FieldOptionName
        /// prefix with an optional parameter checked against the runtime configuration.
        /// </summary>
        private void ConvertFormat(RuntimeConfig runtimeConfig, UserReport userReport, Field xmlField, string format, bool user)
        {
            // Split always yields at least one element, so the check below holds even for an empty
            // format.
            string[] options = format.Split('&');
            if (options.Length > 0)
            {
                bool ok = false;
                if (!user)
                {
                    string value0 = options[0].ToUpper();
                    if (!string.IsNullOrEmpty(value0))
                    {
                        foreach (FieldFormat ff in Enum.GetValues(typeof(FieldFormat)))
                        {
                            if (ff.ToString().ToUpper().Equals(value0))
                            {
                                xmlField.format = ff;
                                ok = true;
                                break;
                            }
                        }
                        if (!ok)
                        {
                            string msg = string.Format("Report {0}: Feld '{1}': FELDER.COL-Parameter für Daten-ID ungültig (int erwartet): '{2}'",
                             userReport.SystemName, xmlField.name, format);
                            importErrors.Add(msg);
                            LOGGER.Error(msg);
                            xmlField.format = FieldFormat.Text;
                        }
                    }
                    else
                    {
                        xmlField.format = FieldFormat.Text;
                    }
                }
                // Items are upper-cased for matching, but option parameters are cut from the
                // original item and keep their case; empty items, for example from '&&', are
                // skipped.
                for (int row = 1; row < options.Length; row++)
                {
                    string value = options[row].ToUpper();
                    if (value.Length > 0)
                    {
                        // Vorgezogene Abfrage für Slave/Master Gruppenfelder
                        ok = false;
                        // Group options are checked before the general option names, so GM, GS and
                        // UB never reach the FieldOptionName loop.
                        if (value.StartsWith("GM"))
                        {
                            if (!user)
                            {
                                // Example for field SUMME: 'GM-A' gives key 'A' stored as '-SUMME'
                                // (inner master), while 'GMA' gives key 'A' stored as 'SUMME'.
                                string gmParameter = value.Substring(2);
                                bool innerMaster = gmParameter[0] == '-';
                                if (innerMaster)
                                {
                                    gmParameter = gmParameter.Substring(1);
                                }
                                // A repeated key replaces the earlier master; the earlier field's
                                // name is in the message.
                                if (this.masterFields.ContainsKey(gmParameter))
                                {
                                    string msg = string.Format("Report {0}: Feld '{1}': Gruppenmaster '{2}' wird erneut definiert (letzte Definition: Feld '{3}' wird verworfen)",
                                        userReport.SystemName, xmlField.name, gmParameter, this.masterFields[gmParameter]);
                                    importErrors.Add(msg);
                                    LOGGER.Error(msg);
                                    this.masterFields[gmParameter] = innerMaster ? "-" + xmlField.name : xmlField.name;
                                }
                                else
                                {
                                    this.masterFields.Add(gmParameter, innerMaster ? "-" + xmlField.name : xmlField.name);
                                }
                            }
                            ok = true;
                        }
                        else if (value.StartsWith("GS"))
                        {
                            if (!user)
                            {
                                // The key after GS is upper-cased like the GM keys, so 'gsa' pairs
                                // with 'GMA'.
                                this.slaveFields.Add(xmlField.name, value.Substring(2));
                            }
                            ok = true;
                        }
                        else if (value.StartsWith("UB"))
                        {
                            if (!user)
                            {
                                xmlField.carry = true;
                            }
                            ok = true;
                        }
                        if (!ok)
                        {
                            // -Options
                            bool remove = false;
                            FieldOption fieldOption = null;
                            // Enum names are tried in declaration order and the first matching
                            // prefix wins, so if one option name is a prefix of another, the order
                            // of FieldOptionName decides.
                            foreach (FieldOptionName hfn in Enum.GetValues(typeof(FieldOptionName)))
                            {
                                string hs = hfn.ToString();
                                if (value.StartsWith(hs))
                                {
                                    fieldOption = new FieldOption();
                                    fieldOption.name = hfn;
                                    // Example: item 'PF%s Stk' is upper-cased to 'PF%S STK' for
                                    // matching, but the parameter is taken from the original as
                                    // '%s Stk'.
                                    if (value.Length > hs.Length)
                                    {
                                        fieldOption.parameter = options[row].Substring(hs.Length);
                                    }

                                    // test if parameter fits
                                    Config.FieldOptionDescription fod = runtimeConfig.config.GetFieldOptionDescription(hfn);
                                    // Without a description in the configuration the option is
                                    // accepted unchecked. An Unbekannt format means the option
                                    // takes no parameter; otherwise the checks run in order
                                    // (missing but required, longer than maxLen, not an int for
                                    // Ganzzahl, then the PF rule), only the first failing one is
                                    // reported, and the option is still added.
                                    if (fod != null)
                                    {
                                        if (fod.format == FieldFormat.Unbekannt)
                                        {
                                            if (!string.IsNullOrEmpty(fieldOption.parameter))
                                            {
                                                string msg = string.Format("Report {0}: Feld '{1}': Unerwarteter Parameter '{2}' in Option '{3}'",
                                                    userReport.SystemName, xmlField.name, fieldOption.parameter, fieldOption.name);
                                                importErrors.Add(msg);
                                                LOGGER.Error(msg);
                                            }
                                        }
                                        else
                                        {
                                            int value1;
                                            if (string.IsNullOrEmpty(fieldOption.parameter))
                                            {
                                                if (fod.required)
                                                {
                                                    string msg = string.Format("Report {0}: Feld '{1}': Fehlender Parameter für Option '{2}'",
                                                        userReport.SystemName, xmlField.name, fieldOption.name);
                                                    importErrors.Add(msg);
                                                    LOGGER.Error(msg);
                                                }
                                            }
                                            else if (fieldOption.parameter.Length > fod.maxLen)
                                            {
                                                string msg = string.Format("Report {0}: Feld '{1}': Parameter '{2}' zu lang für Option '{3}'",
                                                            userReport.SystemName, xmlField.name, fieldOption.parameter, fieldOption.name);
                                                importErrors.Add(msg);
                                                LOGGER.Error(msg);
                                            }
                                            else if (fod.format == FieldFormat.Ganzzahl && !int.TryParse(fieldOption.parameter, out value1))
                                            {
                                                string msg = string.Format("Report {0}: Feld '{1}': Parameter '{2}' ungültig (int erwartet) für Option '{3}'",
                                                        userReport.SystemName, xmlField.name, fieldOption.parameter, fieldOption.name);
                                                importErrors.Add(msg);
                                                LOGGER.Error(msg);
                                            }
                                            else if (fieldOption.name == FieldOptionName.PF)
                                            {
                                                // A PF parameter may use only '%s' and '%%': both
                                                // are blanked out and any '%' left over fails. '%s
                                                // Stk' passes, '%d Stk' does not.
                                                string placeholderFree = fieldOption.parameter.Replace("%s", "__").Replace("%%", "__");
                                                if (placeholderFree.Contains("%"))
                                                {
                                                    Field systemXmlField = null;
                                                    // For user fields a bad PF is not an import error:
                                                    // the system field's PF parameter is taken instead,
                                                    // or the option is dropped when the system field has
                                                    // none, and only a warning is logged.
                                                    if (user)
                                                    {
                                                        systemXmlField = userReport.System.GetField(xmlField.name);
                                                        string msg = string.Format("Report {0}: Feld '{1}': Parameter '{2}' ungültig für Option '{3}' - ignoriert",
                                                            userReport.SystemName, xmlField.name, fieldOption.parameter, fieldOption.name);
                                                        LOGGER.Warn(msg);
                                                        FieldOption systemPfOption = systemXmlField.GetFieldOption(FieldOptionName.PF);
                                                        if (systemPfOption != null)
                                                            fieldOption.parameter = systemPfOption.parameter;
                                                        else
                                                            remove = true;
                                                    }
                                                    else
                                                    {
                                                        string msg = string.Format("Report {0}: Feld '{1}': Parameter '{2}' ungültig (zusätzliches '%' gefunden) für Option '{3}'",
                                                            userReport.SystemName, xmlField.name, fieldOption.parameter, fieldOption.name);
                                                        importErrors.Add(msg);
                                                        LOGGER.Error(msg);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    ok = true;
                                    break;
                                }
                            }
                            // remove is set only by the user PF fallback; in every other case a
                            // matched option is added, even when its parameter was reported as
                            // invalid.
                            if (fieldOption != null && !remove)
                            {
                                xmlField.fieldOptions.Add(fieldOption);
                            }
                        }
                        // Reached only when the item is neither a group option nor starts with any
                        // option name.
                        if (!ok)
                        {
                            string msg = string.Format("Report {0}: Feld '{1}': Unbekannte Option in Formatierung: {2}",
                                userReport.SystemName, xmlField.name, value);
                            importErrors.Add(msg);
                            LOGGER.Error(msg);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses MAP 'version;variant;subversion' into the system report's type, version and
        /// subversion. Example: '101;3;2' gives type Rechnung, version 101, subversion 2.
        /// </summary>
        private void ReadMAP(UserReport userReport, string value)
        {
            string[] values = value.Split(';');
            // A wrong part count or an unknown variant throws and ends the import; long.Parse
            // likewise throws on non-numeric parts.
            if (values.Length != 3)
            {
                LOGGER.WarnFormat("Report {0}: Ungültige MAP: {1}", userReport.SystemName, value);
                throw new Exception(string.Format("Report {0}: Unbekannte MAP: {1}", userReport.SystemName, value));
            }
            long variante = long.Parse(values[1]);
            long version = long.Parse(values[0]);
            long subversion = long.Parse(values[2]);
            switch (variante)
            {
                case 0:
                    userReport.System.reportType = ReportType.Default;
                    break;
                case 1:
                    userReport.System.reportType = ReportType.Angebot;
                    break;
                case 2:
                    userReport.System.reportType = ReportType.Blankett;
                    break;
                case 3:
                    userReport.System.reportType = ReportType.Rechnung;
                    break;
                case 10:
                    userReport.System.reportType = ReportType.Universal;
                    break;
                default:
                    LOGGER.WarnFormat("Report {0}: Ungültige Variante: {1}", userReport.SystemName, variante);
                    throw new Exception(string.Format("Report {0}: Unbekannte Variante: {1}", userReport.SystemName, variante));
            }
            userReport.System.version = version;
            userReport.System.subversion = subversion;
        }

        /// <summary>
        /// Rebuilds the user field categories, keeping only user fields whose options differ from
        /// the system field of the same name as FieldOption.CheckEqual decides. Each kept field
        /// goes into a user category named like the system category that holds the field, created
        /// on first use. User fields with equal options or without a system field are dropped, and
        /// the user file's own category names are not kept.
        /// </summary>
        private void CorrectUserFields(RuntimeConfig runtimeConfig, string reportName, UserReport userReport)
        {
            IList<FieldCategory> fieldCategories = userReport.User.fieldCategories;
            // A fresh list is assigned first, so lookups by category name below see only the
            // rebuilt categories.
            userReport.User.fieldCategories = new System.Collections.Generic.List<FieldCategory>();
            foreach (FieldCategory xmlFieldCategory in fieldCategories)
            {
                foreach (Field xmlField in xmlFieldCategory.fields)
                {
                    Field xmlSystemField = userReport.System.GetField(xmlField.name);
                    if (xmlSystemField != null)
                    {
                        if (!FieldOption.CheckEqual(xmlField.fieldOptions, xmlSystemField.fieldOptions))
                        {
                            FieldCategory systemFieldCategory = userReport.System.GetFieldCategoryByField(xmlField.name);
                            FieldCategory userFieldCategory = userReport.User.GetFieldCategory(systemFieldCategory.name);
                            if (userFieldCategory == null)
                            {
                                userFieldCategory = new FieldCategory();
                                userFieldCategory.name = systemFieldCategory.name;
                                userReport.User.fieldCategories.Add(userFieldCategory);
                            }
                            userFieldCategory.fields.Add(xmlField);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the system report name for the user report from the database, lets LoadRlvDatabase
        /// produce the RLV file path and imports it with ReadRlv. The names ReadRlv derived from
        /// the file name are then overwritten with the database names.
        /// </summary>
        public UserReport ReadRlvDatabase(RuntimeConfig runtimeConfig, string directory, string userReportName)
        {
            Database database = Database.GetDatabase(runtimeConfig);
            string systemReportName = database.GetSystemReportName(runtimeConfig, userReportName);

            UserReport userReport = ReadRlv(runtimeConfig, database.LoadRlvDatabase(runtimeConfig, directory, userReportName, systemReportName));
            userReport.SystemName = systemReportName;
            userReport.UserName = userReportName;
            userReport.User.systemName = systemReportName;

            return userReport;
        }

        /// <summary>
        /// The content directory is the RLV file's directory plus the upper-cased report name; COL,
        /// RLU and content files are all read from there. The order of steps matters: MAP comes
        /// before the field files because the report type selects the source table, system fields
        /// before user fields and CorrectUserFields because both look up system fields, and
        /// controls last because UpdateContent checks field names against them.
        /// </summary>
        public UserReport ReadRlv(RuntimeConfig runtimeConfig, string DocumentFileName)
        {
            LOGGER.InfoFormat("Start Einlesen RLV: {0}", DocumentFileName);

            // Errors are cleared per import, so ImportErrors describes only the latest call.
            this.importErrors.Clear();
            UserReport xmlReport = new UserReport();
            string reportName = System.IO.Path.GetFileNameWithoutExtension(DocumentFileName).ToUpper();
            string contentPath = System.IO.Path.GetDirectoryName(DocumentFileName)
                + System.IO.Path.DirectorySeparatorChar + reportName;
            // System and user names are derived from the given file name, before the fallback
            // below may change it.
            string systemReportName = UserReport.GetSystemReportName(DocumentFileName);
            string userReportName = UserReport.GetUserReportName(DocumentFileName);

            // When the given file is missing, the file named after the derived user report name in
            // the same directory is tried instead.
            if (!System.IO.File.Exists(DocumentFileName))
            {
                // Versuch eines System-RLV Import über einen User
                string testUserPath = System.IO.Path.GetDirectoryName(DocumentFileName)
                            + System.IO.Path.DirectorySeparatorChar + userReportName + ".RLV";
                if (System.IO.File.Exists(testUserPath))
                {
                    DocumentFileName = testUserPath;
                    // In this fallback the content directory is built from userReportName as
                    // derived, not upper-cased like reportName above.
                    contentPath = System.IO.Path.GetDirectoryName(DocumentFileName)
                        + System.IO.Path.DirectorySeparatorChar + userReportName;
                }
            }

            if (System.IO.File.Exists(DocumentFileName))
            {
                xmlReport.SystemName = systemReportName;
                xmlReport.UserName = userReportName;
                File iniFile = new File(DocumentFileName);
                Read(iniFile);

                Section section = iniFile.GetSection("RLV");
                if (section != null)
                {
                    Value mapValue = section.GetValue("MAP");
                    if (mapValue != null)
                    {
                        ReadMAP(xmlReport, mapValue.value);
                    }

                    // FCOL names the system field file inside the content directory; user fields
                    // come from FELDERU.COL there, or else from FELDERU.COL plus the user
                    // extension.
                    Value fcolValue = section.GetValue("FCOL");
                    if (fcolValue != null)
                    {
                        string systemDataPath = contentPath
                            + System.IO.Path.DirectorySeparatorChar + fcolValue.value;
                        ReadFieldDefinitions(runtimeConfig, xmlReport, systemDataPath, false);
                        systemDataPath = contentPath
                            + System.IO.Path.DirectorySeparatorChar + "FELDERU.COL";
                        // A missing user field file is not an error; the user part then has no
                        // fields before CorrectUserFields runs.
                        if (System.IO.File.Exists(systemDataPath))
                        {
                            ReadFieldDefinitions(runtimeConfig, xmlReport, systemDataPath, true);
                        }
                        else
                        {
                            systemDataPath += Database.USER_EXTENSION;
                            if (System.IO.File.Exists(systemDataPath))
                            {
                                ReadFieldDefinitions(runtimeConfig, xmlReport, systemDataPath, true);
                            }
                        }
                        // Runs even when no user field file was read; it then just leaves an empty
                        // user category list.
                        CorrectUserFields(runtimeConfig, reportName, xmlReport);
                    }
                    else
                    {
                        LOGGER.WarnFormat("Report {0}: Keine Felderdefinition (FCOL) gefunden.", reportName);
                        throw new Exception(string.Format("Report {0}: Keine Felderdefinition (FCOL) gefunden.", reportName));
                    }

                    // ReadControls stores both control lists on the report itself, so its return
                    // value is not needed here.
                    ReadControls(runtimeConfig, reportName, xmlReport, contentPath, section);
                    // The user part takes report type, version and subversion from the system
                    // part, after ReadMAP has set them.
                    xmlReport.User.reportType = xmlReport.System.reportType;
                    xmlReport.User.version = xmlReport.System.version;
                    xmlReport.User.subversion = xmlReport.System.subversion;
                }
                else
                {
                    LOGGER.WarnFormat("Report {0}: Keine RLV Sektion gefunden.", reportName);
                    throw new Exception(string.Format("Report {0}: Keine RLV Sektion gefunden.", reportName));
                }
            }
            else
            {
                LOGGER.WarnFormat("Report {0}: Keine RLV Datei gefunden.", reportName);
                throw new Exception(string.Format("Report {0}: Keine RLV Datei gefunden.", reportName));
            }

            LOGGER.InfoFormat("Ende Einlesen RLV: {0}", DocumentFileName);

            return xmlReport;
        }
    }
}
