/*
 * Builds a print preview document, returned as bytes, from a report definition and a stream of
 * data rows. PrintPreview merges the system and user report into a list of text blocks.
 * ProcessData then reads each row from the print adapter, picks the block registered for the row's
 * datakind, fills its text fields in a scratch ServerTextControl, deletes empty lines and table
 * rows, and inserts the result into the main document at a running text position. Between rows it
 * tracks carry-over field values; when they change across a page change, it opens a new section
 * whose headers and footers PrintHeader rebuilds with the shown values. PostProcessing freezes
 * page and copy fields, trims to the requested page range, renumbers header page fields and adds
 * the watermark. All per-run state sits in instance fields that Initialize resets, so one instance
 * cannot serve two overlapping PrintPreview calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TextControl.Common;
using TextControl.TPREdit.Config;
using TextControl.Xml;
using TextControl.TPREdit.Xml;
using TXTextControl;
using log4net;
using TextControl.TPREdit.Print.PrintAdapter;

namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Klasse zur Erstellung des Ausdrucks.
    /// </summary>
    public class Print
    {
        /// <summary>
        /// The other loggers are children of this one, named by appending a suffix to the type
        /// name, so file dumps, field content, block placement, headers, line removal and relation
        /// lookups can each be switched on separately in the log4net configuration.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(Print));
        /// <summary>
        /// When this logger has debug enabled, ProcessData empties or creates the folder
        /// documentPath\UserName. The block, header, long-text and full-document steps then write
        /// .tx and .RTF snapshots into it, numbered by the current count of controlUsages.
        /// </summary>
        private static readonly ILog FILE_LOGGER = LogManager.GetLogger(typeof(Print) + ".File");
        private static readonly ILog CONTENT_LOGGER = LogManager.GetLogger(typeof(Print) + ".Content");
        private static readonly ILog CONTROL_LOGGER = LogManager.GetLogger(typeof(Print) + ".Control");
        private static readonly ILog HEADER_LOGGER = LogManager.GetLogger(typeof(Print) + ".Header");
        private static readonly ILog REMOVE_LOGGER = LogManager.GetLogger(typeof(Print) + ".Remove");
        private static readonly ILog RELATION_LOGGER = LogManager.GetLogger(typeof(Print) + ".Relation");

        private Regex regexRTF = new Regex("^[ \\t\\n]*\\{\\\\rtf.*");
        /// <summary>
        /// Created anew for every run by Initialize. BuildFields fills its dictionaries, and each
        /// data row then overwrites the value of the PrintField objects it holds, so a field always
        /// carries the value from the latest row that supplied it.
        /// </summary>
        private PrintFieldManager printFieldManager = null;
        /// <summary>
        /// Gets one entry for each block actually inserted into the document. PrintPreview clears
        /// it at the start of a run and Cleanup keeps it, so callers can read it afterwards. Its
        /// count also numbers the debug file names.
        /// </summary>
        private List<ControlUsage> controlUsages = null;
        /// <summary>
        /// Maps a relation field name to a table from key value to the page where the block
        /// carrying that key was placed. SetRelationValue writes it when a target block is
        /// inserted, and GetRelationValue reads it when a later row refers to that key.
        /// </summary>
        private Dictionary<string, Dictionary<object, int>> relationValues = null;
        /// <summary>
        /// Maps a datakind to the block printed for it. Only blocks with a positive datakind are
        /// entered. Dictionary.Add throws on a second block with the same datakind, which ends the
        /// run through the catch in PrintPreview.
        /// </summary>
        private Dictionary<long, TextControl.TPREdit.Xml.Control> datakindControlDictionary = null;
        /// <summary>
        /// Maps the four header and footer block types to the document's header and footer kinds.
        /// ReplaceFields uses it to accept carry fields only in header and footer blocks.
        /// </summary>
        private Dictionary<ControlType, TXTextControl.HeaderFooterType> headerFooterMapping = null;
        /// <summary>
        /// Together with footerMapping, lets PrintHeader tell a header block from a footer block.
        /// Only footer types refresh the previous section's carry values.
        /// </summary>
        private Dictionary<ControlType, TXTextControl.HeaderFooterType> headerMapping = null;
        private Dictionary<ControlType, TXTextControl.HeaderFooterType> footerMapping = null;

        /// <summary>
        /// Extension groups for images that may be loaded from external files. GetImageFilterIndex
        /// returns the 1-based index of the group that holds an extension, so ".jpg" and ".jpeg"
        /// both give 5.
        /// </summary>
        private static readonly string[][] imageFilter = new string[][] {
            new string[]{".bmp"},
            new string[]{".tif"},
            new string[]{".wmf"},
            new string[]{".png"},
            new string[]{".jpg", ".jpeg"},
            new string[]{".gif"},
            new string[]{".emf"}};

        /// <summary>
        /// The carry values currently printed in the newest section's headers and footers.
        /// changedCarryFieldValues compares snapshots against it, and it is replaced only when a
        /// new section is opened.
        /// </summary>
        private Dictionary<string, string> lastCarryFieldValues = null;
        /// <summary>
        /// Two snapshots of the carry field texts. Index 0 holds the state after the latest row
        /// whose datakind is a carry datakind, and index 1 holds the state after the row before
        /// that. Initialize sizes the array to 2 and PrepareCarryFields fills both slots.
        /// </summary>
        private Dictionary<string, string>[] carryFieldValues = null;

        /// <summary>
        /// Scratch control into which each block, and each header or footer block, is loaded and
        /// filled before its data is copied into the main document.
        /// </summary>
        private ServerTextControl workingTextControl = null;
        /// <summary>
        /// Scratch control used by PrintWorkingHeader while it builds headers and footers into the
        /// current block's own control.
        /// </summary>
        private ServerTextControl headerTextControl = null;

        private RuntimeConfig runtimeConfig = null;
        private string documentPath = null;
        private Parameters parameters = null;

        /// <summary>
        /// Design lines to delete, or to keep, for the block being processed. PrepareRemove
        /// rebuilds it for every block and RemoveEmptyLines consumes it.
        /// </summary>
        private List<DeleteLineFlag> deleteLineFlags = null;
        /// <summary>
        /// Same as deleteLineFlags, but keyed by table ID in parent and row index in line.
        /// RemoveEmptyRows consumes it.
        /// </summary>
        private List<DeleteLineFlag> deleteRowFlags = null;

        /// <summary>
        /// The current block's text fields sorted by start position, each with the line it sat on
        /// before any value was written. PrepareFieldList rebuilds it for every block.
        /// </summary>
        private List<FieldList> fieldList = null;
        /// <summary>
        /// Maps a design line of the block to the real lines its fields occupy once values are
        /// written. One design line can become several real lines when a value wraps.
        /// </summary>
        private Dictionary<int, List<int>> designRealLine = null;

        private UserReport userReport = null;
        private Watermark watermark = null;

        /// <summary>
        /// Collects error texts from all stages of a run. It is created once in the constructor and
        /// cleared at the start of every PrintPreview, so a caller holding the list sees each new
        /// run's errors.
        /// </summary>
        private List<string> printErrors = null;
        private List<string> hints = new List<string>();

        /// <summary>
        /// Source of the data rows. If the caller leaves it null, ProcessData picks an adapter and
        /// stores it here, so later runs reuse that adapter until the caller sets a new one.
        /// </summary>
        private IPrintAdapter printAdapter = null;
        /// <summary>
        /// Defaults set in the constructor let a run report progress and poll for cancellation
        /// without null checks.
        /// </summary>
        private IStatusAdapter statusAdapter = null;
        private ICancellation cancellation = null;

        /// <summary>
        /// When true and a run is cancelled, ProcessData clears the pending flag and adds a hint.
        /// PostProcessing and serialisation then still run, so the caller gets a document holding
        /// the rows read so far. When false, a cancelled run returns null.
        /// </summary>
        private bool printPartial = false;

        /// <summary>
        /// Number of rows read in the current run. It is used in log messages, in debug file names
        /// and as the result test of ProcessData.
        /// </summary>
        private int printRow = 0;

        /// <summary>
        /// Initialisierung des Druckers.
        /// </summary>
        public Print()
        {
            // The type mappings never change, so they are built once here. All state that belongs
            // to one run is reset by Initialize instead.
            headerFooterMapping = new Dictionary<ControlType, TXTextControl.HeaderFooterType>();
            headerMapping = new Dictionary<ControlType, TXTextControl.HeaderFooterType>();
            footerMapping = new Dictionary<ControlType, TXTextControl.HeaderFooterType>();
            headerFooterMapping.Add(ControlType.FirstPageHeader, HeaderFooterType.FirstPageHeader);
            headerFooterMapping.Add(ControlType.FirstPageFooter, HeaderFooterType.FirstPageFooter);
            headerFooterMapping.Add(ControlType.Header, HeaderFooterType.Header);
            headerFooterMapping.Add(ControlType.Footer, HeaderFooterType.Footer);
            headerMapping.Add(ControlType.FirstPageHeader, HeaderFooterType.FirstPageHeader);
            headerMapping.Add(ControlType.Header, HeaderFooterType.Header);
            footerMapping.Add(ControlType.FirstPageFooter, HeaderFooterType.FirstPageFooter);
            footerMapping.Add(ControlType.Footer, HeaderFooterType.Footer);

            // These lists are created only here and later just cleared, so references handed out
            // through the properties stay valid across runs unless a setter replaces them.
            controlUsages = new List<ControlUsage>();
            printErrors = new List<string>();
            hints = new List<string>();
            statusAdapter = new NoStatusAdapter();
            cancellation = new NoCancellation();
        }

        /// <summary>
        /// Resets per-run state at the start of PrintPreview. The carry snapshot array gets two
        /// empty slots, which PrepareCarryFields fills after the fields are built. Parameters is
        /// replaced by a new object, so a reference read before the run no longer reflects it.
        /// </summary>
        private void Initialize()
        {
            userReport = null;

            printFieldManager = new PrintFieldManager();
            relationValues = new Dictionary<string, Dictionary<object, int>>();
            datakindControlDictionary = new Dictionary<long, TextControl.TPREdit.Xml.Control>();

            carryFieldValues = new Dictionary<string, string>[2];
            lastCarryFieldValues = new Dictionary<string, string>();

            workingTextControl = null;
            headerTextControl = null;

            runtimeConfig = null;
            parameters = new Parameters();

            deleteLineFlags = new List<DeleteLineFlag>();
            deleteRowFlags = new List<DeleteLineFlag>();

            fieldList = new List<FieldList>();
            designRealLine = new Dictionary<int, List<int>>();
        }

        /// <summary>
        /// Drops references to the scratch controls and per-block lists after a successful run. It
        /// leaves datakindControlDictionary, parameters, printFieldManager and relationValues
        /// alone, so DynamicControlOptions and Parameters can still be read after PrintPreview
        /// returns. On an exception it is skipped, and the next Initialize replaces the state
        /// anyway.
        /// </summary>
        private void Cleanup()
        {
            carryFieldValues = null;
            lastCarryFieldValues = null;

            workingTextControl = null;
            headerTextControl = null;

            deleteLineFlags = null;
            deleteRowFlags = null;

            fieldList = null;
            designRealLine = null;
        }

        /// <summary>
        /// Gibt an, ob Ausdrucken abgebrochen werden kann.
        /// </summary>
        public bool PrintPartial
        {
            get { return printPartial; }
            set { printPartial = value; }
        }

        /// <summary>
        /// Die Parameter dieses Druckers.
        /// </summary>
        public Parameters Parameters
        {
            get
            {
                return parameters;
            }

            private set
            {
                parameters = value;
            }
        }

        /// <summary>
        /// Der StatusAdapter dieses Druckers.
        /// </summary>
        public IStatusAdapter StatusAdapter
        {
            get
            {
                return statusAdapter;
            }

            set
            {
                statusAdapter = value;
            }
        }

        /// <summary>
        /// Der PrintAdapter dieses Druckers.
        /// </summary>
        public IPrintAdapter PrintAdapter
        {
            get
            {
                return printAdapter;
            }

            set
            {
                printAdapter = value;
            }
        }

        /// <summary>
        /// Der Abbruchprüfer dieses Druckers.
        /// </summary>
        public ICancellation Cancellation
        {
            get
            {
                return cancellation;
            }

            set
            {
                cancellation = value;
            }
        }

        /// <summary>
        /// Die Drucklaufenden Fehler.
        /// </summary>
        public List<string> PrintErrors
        {
            get
            {
                return printErrors;
            }

            private set
            {
                printErrors = value;
            }
        }

        /// <summary>
        /// Die Hinweise.
        /// </summary>
        public List<string> Hints
        {
            get
            {
                return hints;
            }

            set
            {
                hints = value;
            }
        }

        /// <summary>
        /// Die Verwendungen der Bausteine.
        /// </summary>
        public List<ControlUsage> ControlUsages
        {
            get
            {
                return controlUsages;
            }

            set
            {
                controlUsages = value;
            }
        }

        /// <summary>
        /// Die dynamischen Optionen, die in diesem Druck verwendet wurden.
        /// </summary>
        public Dictionary<string, ControlOptions> DynamicControlOptions
        {
            get
            {
                return getControlOptionDictionary();
            }
        }

        /// <summary>
        /// Keys are block names and values are the ControlOptions objects cloned in
        /// CreateControlList, so changing them does not touch the report definition.
        /// </summary>
        private Dictionary<string, ControlOptions> getControlOptionDictionary()
        {
            Dictionary<string, ControlOptions> result = new Dictionary<string, ControlOptions>();
            foreach (TextControl.TPREdit.Xml.Control c in datakindControlDictionary.Values) {
                result.Add(c.name, c.controlOptions);
            }
            return result;
        }

        /// <summary>
        /// Produces the run's own copies of the system report's blocks, in system order; blocks
        /// defined only in the user report are not included. When user is true and the user report
        /// has a block of the same name, its data and options each replace the system ones only
        /// where they are non-null. Options are always cloned, and each block's data is passed once
        /// through a scratch control to convert fixed-on-page images. userReport.User is read even
        /// when user is false, so it must not be null.
        /// </summary>
        private List<TextControl.TPREdit.Xml.Control> CreateControlList(UserReport userReport, bool user)
        {
            ServerTextControl workingTextControl = new ServerTextControl();
            workingTextControl.Create();

            TextControl.Xml.Page page = new TextControl.Xml.Page();
            // Each page property is taken from the user format only when user is true and that
            // property is set there; otherwise the system format supplies it. AdjustPage,
            // ProcessData and PrintHeader choose page values in the same way.
            page.size = (user && userReport.User.format.page.size != null) ? userReport.User.format.page.size : userReport.System.format.page.size;
            page.margin = (user && userReport.User.format.page.margin != null) ? userReport.User.format.page.margin : userReport.System.format.page.margin;
            page.headerFooterDistance = (user && userReport.User.format.page.headerFooterDistance != null) ? userReport.User.format.page.headerFooterDistance : userReport.System.format.page.headerFooterDistance;

            List<TextControl.TPREdit.Xml.Control> result = new List<TextControl.TPREdit.Xml.Control>();
            foreach (TextControl.TPREdit.Xml.Control sControl in userReport.System.controls)
            {
                TextControl.TPREdit.Xml.Control control = new TextControl.TPREdit.Xml.Control(sControl);
                TextControl.TPREdit.Xml.Control uControl = userReport.User.GetControl(sControl.name);
                if (user && uControl != null)
                {
                    control.data = uControl.data != null ? uControl.data : sControl.data;
                    control.controlOptions = uControl.controlOptions != null ? uControl.controlOptions : sControl.controlOptions;
                    // Cloning keeps later changes to a block's options within this run.
                    control.controlOptions = Utils.Clone<ControlOptions>(control.controlOptions);
                }
                else
                {
                    control.data = sControl.data;
                    control.controlOptions = sControl.controlOptions;
                    control.controlOptions = Utils.Clone<ControlOptions>(control.controlOptions);
                }
                // Loads the block, converts fixed-on-page images against the chosen page format,
                // and reads the data back, so every block starts with images already converted.
                TextControlUtils.SetData(control.name, workingTextControl, control.data, printErrors);
                TextControlUtils.ConvertFixedOnPageImages(workingTextControl, page, printErrors);
                control.data = TextControlUtils.GetData(control.name, workingTextControl, printErrors);
                result.Add(control);
            }
            workingTextControl.Dispose();
            return result;
        }

        /// <summary>
        /// Anzeigen einer Vorschau für den Druckvorgang.
        /// </summary>
        /// <param name="runtimeConfig">Die Konfiguration dieses Drucks.</param>
        /// <param name="userReport">Der Report, der gedruckt werden soll.</param>
        /// <param name="watermark">Das Wasserzeichen.</param>
        /// <param name="logoPath">Der Pfad für die Logos.</param>
        /// <param name="user">Gibt an, ob der Report User- oder Systemspezifisch gedruckt werden soll.</param>
        /// <returns>Das erzeugte Dokument oder null im Fehlerfall.</returns>
        public byte[] PrintPreview(RuntimeConfig runtimeConfig, UserReport userReport, Watermark watermark, string logoPath, bool user)
        {
            // Stays null unless every stage succeeds and no cancellation is pending. A null result
            // therefore means a failure, no data, or a cancelled run without printPartial.
            byte[] data = null;
            LOGGER.InfoFormat("Start Druckvorgang: {0}", user ? userReport.UserFileName : userReport.SystemFileName);
            try {
                // Initialize must run first, because BuildFields and PrepareCarryFields write into
                // the objects it creates.
                Initialize();
                printErrors.Clear();
                controlUsages.Clear();
                this.runtimeConfig = runtimeConfig;
                this.userReport = userReport;
                this.watermark = watermark;
                this.documentPath = logoPath;
                List<TextControl.TPREdit.Xml.Control> controls = CreateControlList(userReport, user);

                LOGGER.DebugFormat("Vorbereiten der Felder");
                // Builds the field dictionaries from the configuration and the report. Errors
                // found here are added to printErrors without stopping the run.
                printFieldManager.BuildFields(runtimeConfig.config, userReport, user, printErrors);
                // Must follow Initialize, which creates the snapshot array that this fills.
                PrepareCarryFields();

                LOGGER.DebugFormat("Vorbereiten der .Net Controls");
                // textControl becomes the final document, workingTextControl holds one block at a
                // time, and headerTextControl is the scratch control for headers built into a
                // block. All three get the same page format from AdjustPage.
                ServerTextControl textControl = new ServerTextControl();
                textControl.Create();
                workingTextControl = new ServerTextControl();
                workingTextControl.Create();
                headerTextControl = new ServerTextControl();
                headerTextControl.Create();

                AdjustPage(userReport, textControl, user, printErrors);
                AdjustPage(userReport, workingTextControl, user, printErrors);
                AdjustPage(userReport, headerTextControl, user, printErrors);

                LOGGER.DebugFormat("Vorbereiten der Textbausteine");
                // Only blocks with a positive datakind can be chosen by a data row. Blocks whose
                // type is a header or footer type reach the document through PrintHeader and
                // PrintWorkingHeader instead.
                foreach (TextControl.TPREdit.Xml.Control control in controls)
                {
                    if (control.datakind > 0)
                    {
                        datakindControlDictionary.Add(control.datakind, control);
                    }
                }

                LOGGER.DebugFormat("PreProcessing...");
                // Each stage runs only if the previous one returned true and no cancellation is
                // pending. PreProcessing always returns true. ProcessData returns false when no
                // row was read or the header row names another report.
                bool ret = PreProcessing(textControl, user);
                if (ret && !cancellation.IsCancellationPending())
                {
                    LOGGER.DebugFormat("ProcessData...");
                    ret = ProcessData(controls, textControl, user);
                }
                if (ret && !cancellation.IsCancellationPending())
                {
                    LOGGER.DebugFormat("PostProcessing...");
                    PostProcessing(textControl, user);
                }

                if (ret && !cancellation.IsCancellationPending())
                {
                    LOGGER.DebugFormat("Ergebnis aufbereiten...");
                    // The finished document is serialised under the system report name. This is
                    // the only place where data gets a value.
                    data = TextControlUtils.GetData(userReport.SystemName, textControl, printErrors);
                }

                // The three controls are disposed only on the normal path. On an exception they
                // are left to the catch below, which only records the error.
                headerTextControl.Dispose();
                workingTextControl.Dispose();
                textControl.Dispose();

                Cleanup();
            }
            catch (Exception ex)
            {
                // Any exception from the stages ends up here. The message includes the stack trace
                // and goes both to printErrors and to the log, and the result is forced to null.
                string msg = string.Format("Report '{0}': Erstellen der Vorschau gescheitert!\n{1}\n{2}", userReport.UserName, ex.Message, ex.StackTrace.ToString());
                printErrors.Add(msg);
                LOGGER.Error(msg);
                data = null;
            }
            LOGGER.InfoFormat("Ende Druckvorgang: {0}", user ? userReport.UserFileName : userReport.SystemFileName);
            return data;
        }

        #region Übertragsfelder

        /// <summary>
        /// Gives both snapshot slots an empty dictionary, so the rotation in ProcessData and the
        /// comparisons in changedCarryFieldValues never meet a null slot.
        /// </summary>
        private void PrepareCarryFields()
        {
            for (int i = 0; i < this.carryFieldValues.Length; i++)
            {
                this.carryFieldValues[i] = new Dictionary<string, string>();
            }
        }

        #endregion Übertragsfelder

        #region PreProcessing

        /// <summary>
        /// Only sets the break kind of the first section and always returns true.
        /// </summary>
        private bool PreProcessing(ServerTextControl textControl, bool user)
        {
            textControl.Sections[1].Format.BreakKind = SectionBreakKind.BeginAtNewLine;
            return true;
        }

        #endregion PreProcessing

        #region PostProcessing

        /// <summary>
        /// Runs in a fixed order. Body page fields are frozen to the page they are on before the
        /// page range is trimmed, and header page numbers are shifted after trimming. With PageFrom
        /// 3 and SeitenOffset 0, a body field on page 3 prints "3". After trimming, that page is
        /// page 1 in section 1, so ApplyPageOffset sets StartNumber to 2 + 1 - 0 = 3 and the header
        /// shows the same number.
        /// </summary>
        private bool PostProcessing(ServerTextControl textControl, bool user)
        {
            //Section für alle Felder auf Continous stellen
            textControl.Sections[1].Format.BreakKind = SectionBreakKind.BeginAtNewLine;

            //Protokoll schreiben
            PostProtokoll(textControl);

            //Kopie ersetzen, Seitennummer explizit einfügen
            //1. Textfelder
            List<TextField> textFields = new List<TextField>();
            // The fields are copied into a list first, because the loop below removes fields from
            // the collection it would otherwise be enumerating.
            foreach(TextField texField in textControl.TextFields) {
                textFields.Add(texField);
            }

            foreach(TextField textField in textFields) {
                string name = textField.Name;
                if(!String.IsNullOrEmpty(name)) {
                    if("Seite".Equals(name) || "Page".Equals(name)) {
                        //Seiten-Feld mit Text ersetzen und Textfeld entfernen
                        Line textFieldLine = textControl.Lines.GetItem(textField.Start);
                        // The field text becomes the page number plus SeitenOffset. With the field
                        // on page 2 and an offset of 4, it shows "6".
                        textField.Text = "" + (textFieldLine.Page+parameters.SeitenOffset);
                        textControl.TextFields.Remove(textField, true);
                        LOGGER.DebugFormat("Seiten-Feld ersetzt auf Seite: {0}", textFieldLine.Page);
                    }
                    else if("Kopie".Equals(name) || "Copy".Equals(name)) {
                        //Kopie-Feld mit leerem Text ersetzen
                        textField.Text = "";
                        LOGGER.DebugFormat("Kopie-Feld geleert: {0}", name);
                    }
                    else {
                        //alle anderen Feld-Definitionen entfernen
                        textControl.TextFields.Remove(textField, true);
                        LOGGER.DebugFormat("Feld nach Verarbeitung noch vorhanden: {0}", name);
                    }
                }
            }

            //Logo korrigieren
            TextControlUtils.CorrectLogo(runtimeConfig.config.defaultLogoName, documentPath, runtimeConfig.config.logoResolution, textControl);
            //Felder in Kopf- und Fußzeilen entfernen
            RemoveHeaderFields(textControl);

            //Seiten beschneiden
            if(parameters.PageFrom > 1 || parameters.PageTo < textControl.Pages) {
                textControl.SelectAll();
                int end = textControl.Text.Length;
                int begin = 0;
                if(parameters.PageTo < textControl.Pages) {
                    TXTextControl.Page nextPage = textControl.GetPages()[parameters.PageTo + 1];
                    // Ends the selection two characters before the first page after the range. If
                    // page PageTo + 1 starts at 301, end becomes 299.
                    end = nextPage.Start - 2;
                }
                TXTextControl.Page page = textControl.GetPages()[parameters.PageFrom];
                begin = page.Start - 1;
                // The selection starts at page PageFrom and is saved in the internal format.
                // Loading that data then replaces the whole document with it. If page PageFrom
                // starts at 101 and end is 299, the selection is Select(100, 198).
                textControl.Select(begin, end - page.Start);
                byte[] data = null;
                SaveSettings saveSettings = new SaveSettings();
                textControl.Selection.Save(out data, BinaryStreamType.InternalUnicodeFormat, saveSettings);
                LoadSettings loadSettings = new LoadSettings();
                textControl.Load(data, BinaryStreamType.InternalUnicodeFormat, loadSettings);
            }

            // Offset
            ApplyPageOffset(textControl);

            //Wasserzeichen
            if(watermark != null)
            {
                // Added last, so it covers the trimmed and renumbered document.
                WatermarkUtils.AddWatermark(watermark, textControl, printErrors);
            }
            return true;
        }

        /// <summary>
        /// Entfernt alle Textfelder in Header und Footer
        /// </summary>
        /// <param name="textControl"></param>
        private void RemoveHeaderFields(ServerTextControl textControl) {
            // Header and footer page fields have already become PageNumberFields in
            // ReplacePageField, so only copy fields and leftover named fields are found here. Copy
            // fields are emptied, other named fields are removed with their current text kept, and
            // unnamed fields are left alone.
            foreach(Section section in textControl.Sections) {
                //alle relevanten Header/Footer löschen
                foreach(HeaderFooter headerFooter in section.HeadersAndFooters) {
                    //1. Textfelder
                    List<TextField> textFields = new List<TextField>();
                    // Copied first for the same reason as in PostProcessing: fields are removed
                    // inside the loop.
                    foreach(TextField texField in headerFooter.TextFields) {
                        textFields.Add(texField);
                    }
                    foreach(TextField textField in textFields) {
                        string name = textField.Name;
                        if(!String.IsNullOrEmpty(name)) {
                            if("Kopie".Equals(name) || "Copy".Equals(name)) {
                                //Kopie-Feld mit leerem Text ersetzen
                                textField.Text = "";
                                LOGGER.DebugFormat("Kopie-Feld geleert: {0}", name);
                            }
                            else {
                                LOGGER.DebugFormat("Feld nach Verarbeitung noch vorhanden: {0}", name);
                                headerFooter.TextFields.Remove(textField, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a readable trace of the finished document. It lists the carry fields in each
        /// section's Header and Footer (first-page variants are not shown), the page on which each
        /// section begins, and every block usage. The whole block runs only when debug logging is
        /// enabled, although it writes at info level.
        /// </summary>
        private void PostProtokoll(ServerTextControl textControl)
        {
            if(LOGGER.IsDebugEnabled) {
                foreach(Section section in textControl.Sections) {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("Sektion {0}({1}): ", section.Number, section.Format.BreakKind);
                    sb.Append("Header: (");
                    HeaderFooter header = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
                    if(header != null) {
                        IEnumerator textFields = header.TextFields.GetEnumerator();
                        bool first = true;
                        while(textFields.MoveNext()) {
                            TextField textField = (TextField)textFields.Current;
                            // Only fields named in CarryFieldNames are listed, so the trace shows
                            // which carry values each section ended up with.
                            if(printFieldManager.CarryFieldNames.Contains(textField.Name)) {
                                if(!first)
                                    sb.Append(", ");
                                sb.AppendFormat("{0}={1}", textField.Name, textField.Text);
                                first = false;
                            }
                        }
                    }
                    sb.Append("), Footer: (");
                    HeaderFooter footer = section.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
                    if(footer != null) {
                        IEnumerator textFields = footer.TextFields.GetEnumerator();
                        bool first = true;
                        while(textFields.MoveNext()) {
                            TextField textField = (TextField)textFields.Current;
                            if(printFieldManager.CarryFieldNames.Contains(textField.Name)) {
                                if(!first)
                                    sb.Append(", ");
                                // Written as name=value, like the header fields.
                                sb.AppendFormat("{0}={1}", textField.Name, textField.Text);
                                first = false;
                            }
                        }
                    }
                    sb.Append(")");
                    LOGGER.Info(sb.ToString());
                }

                // Pages are indexed from 1. A line is logged only where the section number differs
                // from that of the page before.
                PageCollection pages = textControl.GetPages();
                int lastSectionNumber = 0;
                for(int index = 1; index <= pages.Count; index++) {
                    TXTextControl.Page page = pages[index];
                    if(page.Section != lastSectionNumber) {
                        LOGGER.InfoFormat("Ab Seite {0} gilt Sektion {1}", page.Number, page.Section);
                        lastSectionNumber = page.Section;
                    }
                }

                foreach(ControlUsage controlUsage in controlUsages)
                {
                    LOGGER.InfoFormat("Verwendung {0,-10}:{1,5}/{2,3}/{3,4}/{4,5}/({5})",
                        controlUsage.control.name,
                        controlUsage.control.datakind, controlUsage.page,
                        controlUsage.line,
                        controlUsage.dataset,
                        controlUsage.comment);
                }
            }
        }

        /// <summary>
        /// Turns the first field named "Seite" or "Page" in a header or footer into a live
        /// PageNumberField at the same spot, starting at 1 in Arabic numbers and not editable. It
        /// returns right after that replacement, so further fields with these names stay text
        /// fields; RemoveHeaderFields later removes them and keeps their text. ApplyPageOffset
        /// later adjusts the start number.
        /// </summary>
        private void ReplacePageField(HeaderFooter headerFooter) {
            IEnumerator textFields = headerFooter.TextFields.GetEnumerator();
            int textFieldsCount = headerFooter.TextFields.Count;
            while(textFields.MoveNext()) {
                TextField textField = (TextField)textFields.Current;
                string name = textField.Name;
                if((name != null) && (name.Equals("Seite") || name.Equals("Page"))) {
                    int textFieldStart = textField.Start;
                    headerFooter.TextFields.Remove(textField);
                    // The field's Start is reduced by one to give the caret position for the
                    // insertion.
                    headerFooter.Selection.Start = textFieldStart - 1;
                    headerFooter.Selection.Length = 0;
                    PageNumberField pageField = new PageNumberField(1, NumberFormat.ArabicNumbers);
                    pageField.Editable = false;
                    pageField.DoubledInputPosition = true;
                    headerFooter.PageNumberFields.Add(pageField);
                    HEADER_LOGGER.DebugFormat("Feld Seite ersetzt");
                    return;
                }
            }
        }

        #endregion PostProcessing

        /// <summary>
        /// Aufbau der Textstrukturen.
        /// </summary>
        /// <returns>true bei vorhandenen Daten.</returns>
        private bool ProcessData(List<TextControl.TPREdit.Xml.Control> controls, ServerTextControl textControl, bool user)
        {
            // Holds the last progress percentage. It is reported after each row and quoted in the
            // hint when a partial run is cancelled.
            int statusValue = 0;
            LoadSettings loadSettings = new LoadSettings();
            // RetainContent keeps the content of application fields when a block is loaded into
            // the document, so merge fields filled earlier survive the insertion.
            loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.RetainContent;
            bool end = false;

            printRow = 0;

            // Size and margins are applied to the scratch control before each block and to every
            // new section, so all pages share the same format.
            TextControl.Xml.Size size = (user && userReport.User.format.page.size != null) ? userReport.User.format.page.size : userReport.System.format.page.size;
            TextControl.Xml.Margin margin = (user && userReport.User.format.page.margin != null) ? userReport.User.format.page.margin : userReport.System.format.page.margin;

            // Without a caller-supplied adapter, a non-empty sqlini setting selects the SQLBase
            // adapter and anything else selects ODBC.
            if (printAdapter == null)
            {
                if (!string.IsNullOrEmpty(runtimeConfig.sqlini))
                {
                    printAdapter = new SQLBase(runtimeConfig, null);
                    LOGGER.InfoFormat("Drucken über SQLBase Native Connect");
                }
                else
                {
                    printAdapter = new Odbc(runtimeConfig, null);
                    LOGGER.InfoFormat("Drucken über ODBC");
                }
            }

            try
            {
                int numSteps = 0;
                // ReadCount is called before Open. Taking at least 1 keeps the percentage division
                // below from dividing by zero when the adapter reports no rows.
                int maxStepCount = Math.Max(printAdapter.ReadCount(), 1);
                statusAdapter.printProgress(numSteps, "Vorschau erzeugen...");

                printAdapter.Open();
                // Character position in textControl where the next block is inserted. It advances
                // by the length each block adds, plus one for every section break added before it.
                int textPosition = 0;
                long datakind = 0;
                // The first inserted block never gets a page break and never triggers section
                // handling, because there is no earlier content to separate it from.
                bool firstControl = true;
                // Starts true so the first inserted block also builds the first section's headers
                // and footers. It is set again each time a new section is opened.
                bool markSection = true;
                // Carries the pagebreakAfter option of the previous block, and any break forced on
                // the current one, into the next block's break decision and into the choice of
                // carry snapshot.
                bool lastControlPageBreak = false;
                // Becomes true at the first row whose datakind is at least DatenArt.Vorwort. From
                // then on Parameters are set and collected field values are formatted.
                bool isEtb = false;
                // Print fields that received a value but have not yet been formatted. Until isEtb
                // becomes true they pile up across rows, and the first formatting pass handles
                // them all.
                List<PrintField> usedFields = new List<PrintField>();
                List<RelationField> relationFields = new List<RelationField>();
                if (FILE_LOGGER.IsDebugEnabled)
                {
                    //Ausgabeverzeichnis leeren
                    string debugPath = string.Format("{0}\\{1}", documentPath, userReport.UserName);
                    if (Directory.Exists(debugPath))
                    {
                        foreach (string debugDocument in Directory.GetFiles(debugPath, "*.tx"))
                        {
                            File.Delete(debugDocument);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(debugPath);
                    }
                }
                // Page count of textControl after the last inserted block. A different count after
                // an insertion means the block ran onto a new page.
                int pageCount = 1;

                while (!end && printAdapter.Read())
                {
                    printRow++;
                    LOGGER.InfoFormat("Lesen Zeile {0}", printRow);

                    // The datakind column must hold a boxed int; any other type or a null makes
                    // this cast throw, and the catch below ends the run with the row number
                    // logged.
                    datakind = (int)printAdapter.GetFieldValue("i_druck_datenart");
                    relationFields.Clear();
                    Dictionary<string, List<PrintField>> fieldDictionary = null;
                    // Only columns that the field manager lists for this datakind are copied,
                    // matched by column name. DBNull becomes null, and one column can feed several
                    // PrintFields.
                    if (printFieldManager.DatakindFieldDictionary.ContainsKey(datakind))
                    {
                        fieldDictionary = printFieldManager.DatakindFieldDictionary[datakind];
                        for (int fieldIndex = 0; fieldIndex < printAdapter.GetFieldCount(); fieldIndex++)
                        {
                            string fieldName = printAdapter.GetFieldName(fieldIndex);

                            if (fieldDictionary.ContainsKey(fieldName))
                            {
                                List<PrintField> printFields = fieldDictionary[fieldName];
                                object value = printAdapter.GetFieldValue(fieldIndex);
                                if (value is DBNull)
                                    value = null;
                                foreach (PrintField printField in printFields)
                                {
                                    printField.value = value;
                                    usedFields.Add(printField);
                                    // A relation field either marks this row as the target whose
                                    // page must be remembered, when its controlDatakind list holds
                                    // the datakind, or refers to an earlier target. The target is
                                    // recorded after insertion from the value of its
                                    // controlFieldName. A reference reads the stored page and adds
                                    // SeitenOffset: a target placed on page 4 with an offset of 2
                                    // prints 6. A reference to a target that has not been placed
                                    // yet gets 0 plus the offset.
                                    if (printField.type == PrintFieldType.RelationControl)
                                    {
                                        List<RelationField> controlRelationFields = printFieldManager.ControlRelationFieldDictionary[printField.name];
                                        foreach (RelationField relationField in controlRelationFields)
                                        {
                                            if (relationField.controlDatakind.Contains(datakind))
                                            {
                                                relationFields.Add(relationField);
                                            }
                                            else
                                            {
                                                PrintField relationPrintField = printFieldManager.FieldDictionary[relationField.name];
                                                if (printField.value != null)
                                                {
                                                    relationPrintField.value = GetRelationValue(relationField.name, printField.value) + parameters.SeitenOffset;
                                                    usedFields.Add(relationPrintField);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

#region Zusätzliche Tests auf korrekte Datenobjekte
                    // Datakind 0 is the data set's header row. The file name in SysReportFile,
                    // without extension, must match the user report name ignoring case:
                    // "Report1.xml" matches "REPORT1". Otherwise the run stops with false, and the
                    // finally block still closes the adapter.
                    if (datakind == 0)
                    {
                        // beim Header muß der Name des Systemreports enthalten sein, sonst war es nicht der richtige Block
                        PrintField sysReportFileField = printFieldManager.FieldDictionary["SysReportFile"];
                        string sysReportFileName = Path.GetFileNameWithoutExtension((string)sysReportFileField.value);
                        string reportName = userReport.UserName;
                        if (!reportName.ToLower().Equals(sysReportFileName.ToLower()))
                        {
                            string msg = string.Format("Datenbestand ({0}) und geladener Report ({1}) passen nicht zueinander!", sysReportFileName, reportName);
                            LOGGER.Error(msg);
                            printErrors.Add(msg);
                            return false;
                        }
                    }
#endregion
                    // SetParameter runs once per run, at the first row at or beyond Vorwort, and
                    // reads the report type, the blocks and the current field values.
                    if (!isEtb && datakind >= DatenArt.Vorwort)
                    {
                        parameters.SetParameter(userReport.System.reportType, datakindControlDictionary, printFieldManager.FieldDictionary, printErrors);
                        if (LOGGER.IsDebugEnabled)
                        {
                            LOGGER.DebugFormat("Parameters: \n{0}", XmlFactory.WriteToString(parameters));
                        }
                        isEtb = true;
                    }

                    // Position rows set a dynamic format from SysLpoArt and from bit 8 of
                    // SysNichtLeerOptionen, which is passed as 0 or 8. Every other row resets the
                    // format, so it applies only to the row that set it.
                    if (datakind == DatenArt.Pos)
                    {
                        string lpoArt = (string)printFieldManager.FieldDictionary["SysLpoArt"].value;
                        int nichtLeerOptionen = (int)printFieldManager.FieldDictionary["SysNichtLeerOptionen"].value;
                        parameters.SetDynamicFormat(lpoArt, nichtLeerOptionen & 8);
                    }
                    else
                    {
                        parameters.ResetDynamicFormat();
                    }

                    // Formats all collected fields with the current parameters and empties the
                    // list. Nothing is formatted before isEtb, because the parameters are not
                    // known yet.
                    if (isEtb)
                    {
                        foreach (PrintField field in usedFields)
                        {
                            field.GetValue(parameters);
                        }
                        usedFields.Clear();
                    }

                    // Rows whose datakind has no block only update field values and progress. They
                    // add nothing to the document.
                    if (datakindControlDictionary.ContainsKey(datakind))
                    {
#region Datenart vorbehandeln
                        // For report types other than Universal, some datakinds are redirected to
                        // another block before the lookup below: STitelF at title level 1 to
                        // SLosF, SSchlussF with invoice variant 5 to SBruttoF, and Nachwort to
                        // Nachwort2 or Nachwort3 by the switch parameters. Only the original
                        // datakind was checked above, so the report must also define blocks for
                        // the replacement datakinds.
                        if (parameters.Druckart != ReportType.Universal)
                        {
                            if (datakind == DatenArt.STitelF && (int)printFieldManager.FieldDictionary["SysTitelebene"].value == 1)
                            {
                                // 2. (Grund)Titelzeilenebene
                                datakind = DatenArt.SLosF;
                            }
                            else if (datakind == DatenArt.SSchlussF && (int)printFieldManager.FieldDictionary["SysRechnungsVariante"].value == 5)
                            {
                                datakind = DatenArt.SBruttoF;
                            }
                            else if (datakind == DatenArt.Nachwort && parameters.UmschaltungNachwort)
                            {
                                datakind = DatenArt.Nachwort2;
                            }
                            else if (datakind == DatenArt.Nachwort && parameters.UmschaltungNachwort2)
                            {
                                datakind = DatenArt.Nachwort3;
                            }
                        }
#endregion
                        // Rotates the two snapshots by reusing the older dictionary. With slots
                        // [A, B], B is taken, A moves to slot 1, and B is cleared, refilled with
                        // the current carry texts and stored in slot 0, giving [B', A].
                        if (printFieldManager.CarryFieldDatakinds.Contains(datakind))
                        {
                            Dictionary<string, string> carryFieldValues = this.carryFieldValues[this.carryFieldValues.Length - 1];
                            for (int carryIndex = 0; carryIndex < this.carryFieldValues.Length - 1; carryIndex++)
                            {
                                this.carryFieldValues[carryIndex + 1] = this.carryFieldValues[carryIndex];
                            }
                            carryFieldValues.Clear();
                            foreach (string fieldName in printFieldManager.CarryFieldNames)
                            {
                                PrintField field = printFieldManager.FieldDictionary[fieldName];
                                carryFieldValues.Add(fieldName, field.text);
                            }
                            this.carryFieldValues[0] = carryFieldValues;
                        }

                        TextControl.TPREdit.Xml.Control control = datakindControlDictionary[datakind];
                        CONTROL_LOGGER.InfoFormat("Datenart {0} Textbaustein '{1}' drucken", datakind, control.name);
                        // The block is loaded and the page format is set again, so its lines break
                        // at the same width as in the document. PrepareFieldList must then run
                        // before ReplaceFields, because it writes the "*" placeholders and records
                        // the design line of each field.
                        TextControlUtils.SetData(control.name, workingTextControl, control.data, printErrors);

                        workingTextControl.PageUnit = MeasuringUnit.Millimeters;
                        workingTextControl.PageSize = new PageSize(size.width, size.height);
                        workingTextControl.PageMargins.Left = margin.left;
                        workingTextControl.PageMargins.Top = margin.top;
                        workingTextControl.PageMargins.Right = margin.right;
                        workingTextControl.PageMargins.Bottom = margin.bottom;
                        PrepareFieldList(control, workingTextControl);

                        // Supplements from the adapter update merge fields inside long texts.
                        ReplaceFields(control, workingTextControl, printAdapter.GetSupplements());

                        // The order is required. PrepareRemove reads the filled values and the
                        // real positions written by ReplaceFields, RemoveEmptyLines acts on the
                        // line flags it produced, and RemoveEmptyRows acts on the row flags last.
                        PrepareRemove(control, workingTextControl);
                        RemoveEmptyLines(control, workingTextControl);
                        RemoveEmptyRows(control, workingTextControl);

                        // Unless noEndline is set, a minimal line break in Arial at FontSize 160
                        // is added after the block when its last line, or the line before an empty
                        // last line minus its final two characters, holds non-blank text. The
                        // break is always inserted at the end of the true last line. A block with
                        // a single empty line gets none.
                        if (!control.controlOptions.noEndline)
                        {
                            Line workingLastLine = workingTextControl.Lines[workingTextControl.Lines.Count];
                            string workingText = workingLastLine.Text;
                            int workingTextPos = workingLastLine.Start + workingLastLine.Length - 1;
                            if (string.IsNullOrEmpty(workingText) && workingTextControl.Lines.Count > 1)
                            {
                                workingLastLine = workingTextControl.Lines[workingTextControl.Lines.Count - 1];
                                workingText = workingLastLine.Text;
                                if (!string.IsNullOrEmpty(workingText) && workingText.Length >= 2)
                                {
                                    workingText = workingText.Substring(0, workingText.Length - 2);
                                }
                            }
                            if (workingText != null && !string.IsNullOrEmpty(workingText.Trim()))
                            {
                                workingText = "\r\n";
                                workingTextControl.Select(workingTextPos, 0);
                                workingTextControl.Selection.FontName = "Arial";
                                workingTextControl.Selection.FontSize = 160;
                                workingTextControl.Selection.Text = workingText;
                                CONTROL_LOGGER.DebugFormat("Minimale Leerzeile einfügen nach: {0}", control.name);
                            }
                        }

                        // PrintWorkingHeader receives the block's control as its target and
                        // headerTextControl as its scratch. It gives the block the same headers
                        // and footers as the document, which changes how much room the block has
                        // when its page count is read below.
                        int sectionNumber = textControl.Sections.GetItem().Number;
                        //Zuweisen des Header
                        PrintWorkingHeader(controls, workingTextControl, headerTextControl, sectionNumber, user);

                        // A block that already spans more than one page on its own cannot be held
                        // together, so its paragraphs get the flags cleared instead.
                        bool holdTogether = control.controlOptions.holdTogether;
                        if ((workingTextControl.Pages > 1))
                            holdTogether = false;
                        int workingParagraphsCount = workingTextControl.Paragraphs.Count;
                        ParagraphCollection.ParagraphEnumerator workingParagraphsEnum = workingTextControl.Paragraphs.GetEnumerator();
                        // The loop moves the enumerator count - 2 times, so with 5 paragraphs only
                        // paragraphs 1 to 3 get KeepWithNext and KeepLinesTogether set, and the
                        // last two keep the values they had.
                        for (int i = 2; i < workingParagraphsCount; i++)
                        {
                            workingParagraphsEnum.MoveNext();
                            Paragraph paragraph = (Paragraph)workingParagraphsEnum.Current;
                            paragraph.Format.KeepWithNext = holdTogether;
                            paragraph.Format.KeepLinesTogether = holdTogether;
                        }

                        // Emptiness is checked on the finished block. An empty block is still
                        // dumped in debug mode but is never inserted, and it leaves the position,
                        // page count and usages unchanged.
                        bool workingTextEmpty = string.IsNullOrEmpty(workingTextControl.Text);
                        byte[] workingData = TextControlUtils.GetData(control.name, workingTextControl, printErrors);
                        if (FILE_LOGGER.IsDebugEnabled)
                        {
                            string filename = string.Format("{0}\\{1}\\{2:0000}-{3}.tx", documentPath, userReport.UserName, controlUsages.Count, control.name);

                            SaveSettings saveSettings = new SaveSettings();
                            workingTextControl.Save(filename, StreamType.InternalUnicodeFormat, saveSettings);
                            FILE_LOGGER.DebugFormat("Textbaustein gespeichert unter: {0}", filename);
                        }

                        if (!workingTextEmpty)
                        {
                            // The number of the line at the insertion point. It is recorded in the
                            // usage entry for this block.
                            int useLine = textControl.Lines.GetItem(textPosition).Number;

                            textControl.Select(textPosition, 0);
                            textControl.Selection.Load(workingData, BinaryStreamType.InternalUnicodeFormat, loadSettings);

                            // The number of characters the block added, measured from where the
                            // caret ends after the load.
                            int addTextPosition = textControl.InputPosition.TextPosition - textPosition;
                            bool pageBreak = control.controlOptions.pagebreakBefore;

                            // For position rows with MarkPosExtraSeite, bit 1 of
                            // SysPositionSteuerung forces a page break. For title header rows, bit
                            // 2 of SysTitelSteuerung cancels a requested break. That value is a
                            // string and is parsed with long.Parse, and a null counts as 0.
                            if (datakind == DatenArt.Pos)
                            {
                                //für Extra-Seite
                                if (parameters.MarkPosExtraSeite)
                                {
                                    int markPosition = (int)printFieldManager.FieldDictionary["SysPositionSteuerung"].value;
                                    if ((markPosition & 1) != 0)
                                    {
                                        pageBreak = true;
                                    }
                                }
                            }
                            else if (datakind == DatenArt.TitelH)
                            {
                                if (pageBreak)
                                {
                                    string markPosition = (string)printFieldManager.FieldDictionary["SysTitelSteuerung"].value;
                                    long markValue = (markPosition != null ? long.Parse(markPosition) : 0);
                                    //Extra Seite
                                    if ((markValue & 2) != 0)
                                    {
                                        pageBreak = false; //schon auf einer neuen Seite
                                    }
                                }
                            }

                            // newUsePage is the page where the block is expected to start: the
                            // previous last page, or the next one when a break is set. When a
                            // break is set, the paragraph that starts the block gets
                            // PageBreakBefore, and lastControlPageBreak is set so the carry logic
                            // knows the page change was forced.
                            int oldPages = textControl.Pages;
                            int newUsePage = pageCount;
                            if (!firstControl && (pageBreak || lastControlPageBreak))
                            {
                                CONTROL_LOGGER.DebugFormat("Seitenumbruch einfügen auf Seite {0}", newUsePage);
                                newUsePage++;
                                Paragraph paragraph = textControl.Paragraphs.GetItem(textPosition - 1);
                                paragraph.Format.PageBreakBefore = true;
                                lastControlPageBreak = true;
                            }
                            // Read again after the break flag is set, so it is the page count
                            // including the inserted block and any forced break.
                            oldPages = textControl.Pages;

                            // Records the expected start page of this block for every relation
                            // whose target is this row. Keys with a null value are ignored by
                            // SetRelationValue.
                            foreach (RelationField relationField in relationFields)
                            {
                                if (printFieldManager.FieldDictionary.ContainsKey(relationField.controlFieldName))
                                {
                                    PrintField printField = printFieldManager.FieldDictionary[relationField.controlFieldName];
                                    SetRelationValue(relationField.name, printField.value, newUsePage);
                                }
                            }

                            // Section handling starts only when the insertion changed the page
                            // count. It chooses which carry snapshot belongs at the new page
                            // boundary: index 0 for the values including this row, index 1 for the
                            // values before it. Index 1 is used when the block itself begins the
                            // new page and its datakind updates carry values.
                            if (pageCount != oldPages)
                            {
                                if (!firstControl)
                                {
                                    CONTROL_LOGGER.DebugFormat("Seitenwechsel erkannt: Vorher: {0}, Nachher: {1}, Start: {2}", pageCount, oldPages, newUsePage);
                                    bool newSection = true;
                                    bool testChanged = false;
                                    int carryFieldIndex = 0;
                                    // A forced break means the block starts the new page, so for a
                                    // carry datakind the page before must show the snapshot taken
                                    // before this row.
                                    if (lastControlPageBreak)
                                    {
                                        if (printFieldManager.CarryFieldDatakinds.Contains(datakind))
                                        {
                                            // vorheriger Datenart-Eintrag hat Seitenumbruch
                                            // dann wird im neu zu drucken Block das vorherige Uebertragsfeld verwendet
                                            carryFieldIndex = 1;
                                        }
                                    }
                                    else if (holdTogether)
                                    {
                                        if (oldPages - pageCount == 1)
                                        {
                                            TXTextControl.Page newPage = textControl.GetPages()[oldPages];
                                            newSection = newPage.Length > 0;
                                        }
                                        if (newSection && printFieldManager.CarryFieldDatakinds.Contains(datakind))
                                        {
                                            //Block hat schon Seitenumbruch
                                            //dann wird im neu zu drucken Block das vorherige Uebertragsfeld verwendet
                                            carryFieldIndex = 1;
                                        }
                                    }
                                    else
                                    {
                                        // Without a break or holding, the block began on a new
                                        // page if the page after newUsePage starts at or before
                                        // the insertion point.
                                        TXTextControl.Page newPage = textControl.GetPages()[newUsePage + 1];
                                        if (newPage.Start <= textPosition + 1)
                                        {
                                            //Block fing schon auf einer neuen Seite an
                                            //dann wird im neu zu drucken Block das vorherige Uebertragsfeld verwendet
                                            if (printFieldManager.CarryFieldDatakinds.Contains(datakind))
                                            {
                                                carryFieldIndex = 1;
                                            }
                                        }
                                    }
                                    Dictionary<string, string> chosenCarryValues = this.carryFieldValues[carryFieldIndex];
                                    testChanged = testChanged || changedCarryFieldValues(chosenCarryValues);
                                    // A new section is opened only when the chosen snapshot
                                    // differs from the values already printed. Pages whose carry
                                    // values do not change stay in the current section.
                                    if (testChanged)
                                    {
                                        lastCarryFieldValues.Clear();
                                        foreach (string fieldName in this.carryFieldValues[carryFieldIndex].Keys)
                                        {
                                            lastCarryFieldValues.Add(fieldName, this.carryFieldValues[carryFieldIndex][fieldName]);
                                        }

                                        if (CONTROL_LOGGER.IsDebugEnabled)
                                        {
                                            StringBuilder sb = new StringBuilder();
                                            bool first = true;
                                            foreach (string fieldName in lastCarryFieldValues.Keys)
                                            {
                                                if (!first)
                                                    sb.Append(", ");
                                                sb.Append(fieldName);
                                                sb.Append("=");
                                                sb.Append(lastCarryFieldValues[fieldName]);
                                                first = false;
                                            }
                                            string logStr = sb.ToString();
                                            CONTROL_LOGGER.DebugFormat("Abschnittswechsel gefunden: Abschnitt {0}, Seite {1}, {2}", textControl.Sections.Count, pageCount, logStr);
                                        }

                                        // If the document has more than one page,
                                        // CheckAdditionalSection may first insert an extra section
                                        // break near the end of page pageCount - 1. When the
                                        // section count grows, the insertion point moves one
                                        // character to the right.
                                        Section section = textControl.Sections.GetItem();
                                        if (pageCount > 1)
                                        {
                                            int sectionsBefore = textControl.Sections.Count;
                                            section = CheckAdditionalSection(textControl, pageCount - 1, section);
                                            if (textControl.Sections.Count > sectionsBefore)
                                            {
                                                // The extra section break lies before the
                                                // insertion point and moves it by one character.
                                                textPosition++;
                                            }
                                        }
                                        // Scans forward one character at a time, starting two
                                        // before the insertion point, until the selected character
                                        // is a paragraph end. With textPosition 500 it checks 498,
                                        // 498, 499, 500 and so on. The break and keep flags of
                                        // that paragraph are then cleared, so the section break
                                        // kind chosen below alone decides whether a new page
                                        // starts.
                                        textControl.Select(textPosition - 2, 1);
                                        string tmpstr = textControl.Selection.Text;
                                        int ctr = 2;
                                        while (tmpstr != "\r\n")
                                        {
                                            textControl.Select(textPosition - ctr, 1);
                                            tmpstr = textControl.Selection.Text;
                                            ctr--;
                                        }
                                        textControl.Selection.ParagraphFormat.PageBreakBefore = false;
                                        textControl.Selection.ParagraphFormat.KeepLinesTogether = false;
                                        textControl.Selection.ParagraphFormat.KeepWithNext = false;
                                        // The section break adds one character to the document, so
                                        // the next insertion point has to move past it as well.
                                        addTextPosition++;
                                        CONTROL_LOGGER.DebugFormat("Section-Position: {0}, Section-Länge: {1}", textControl.Selection.Start, textControl.Selection.Length);

                                        int newTextPosition = textControl.Lines.Count;
                                        // A held-together block that needs a new section starts on
                                        // a new page. In every other case the section starts on
                                        // the next line, and page flow decides where it breaks.
                                        if (holdTogether && newSection)
                                            textControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
                                        else
                                            textControl.Sections.Add(SectionBreakKind.BeginAtNewLine);
                                        section = textControl.Sections.GetItem();

                                        // The new section's headers and footers are removed, and
                                        // PrintHeader rebuilds them with the new carry values once
                                        // markSection is set.
                                        section.HeadersAndFooters.Remove(HeaderFooterType.All | HeaderFooterType.Footer);
                                        textControl.PageUnit = MeasuringUnit.Millimeters;
                                        section.Format.PageSize = new PageSize(size.width, size.height);
                                        section.Format.PageMargins.Left = margin.left;
                                        section.Format.PageMargins.Top = margin.top;
                                        section.Format.PageMargins.Right = margin.right;
                                        section.Format.PageMargins.Bottom = margin.bottom;
                                        markSection = true;
                                    }
                                }
                            }

                            // Builds the headers and footers of the newest section for the first
                            // block and after every new section. Because lastCarryFieldValues was
                            // replaced before, the new section shows the new carry values.
                            if (markSection)
                            {
                                markSection = false;
                                int sNumber = textControl.Sections.GetItem().Number;
                                PrintHeader(controls, textControl, workingTextControl, sNumber, user);
                            }

                            // Taken from the block's options after any section handling, so it
                            // affects only the next block.
                            lastControlPageBreak = control.controlOptions.pagebreakAfter;

                            if (FILE_LOGGER.IsDebugEnabled)
                            {
                                string filename = string.Format("{0}\\{1}\\{2:0000}-full.tx", documentPath, userReport.UserName, controlUsages.Count);
                                SaveSettings saveSettings = new SaveSettings();
                                textControl.Save(filename, StreamType.InternalUnicodeFormat, saveSettings);
                                FILE_LOGGER.DebugFormat("Gesamtdokument gespeichert unter: {0}", filename);
                            }

                            StringBuilder carryValues = new StringBuilder();
                            bool firstField = true;
                            foreach (string fieldName in printFieldManager.CarryFieldNames)
                            {
                                if (!firstField)
                                    carryValues.Append(", ");
                                carryValues.Append(printFieldManager.FieldDictionary[fieldName].text);
                                firstField = false;
                            }
                            // The dataset number is numSteps + 1, which is the 1-based number of
                            // the row in adapter order and counts rows without a block as well.
                            controlUsages.Add(new ControlUsage(control, newUsePage, useLine, numSteps + 1, carryValues.ToString()));


                            // The insertion point, page count and first-block flag move on only
                            // after a block was really inserted.
                            textPosition += addTextPosition;
                            pageCount = textControl.Pages;
                            firstControl = false;
                        }


                    }

                    // Computed before numSteps is raised, so the first row reports 0%. With 200
                    // rows, the row after 50 processed rows reports 25%.
                    statusValue = (100 * numSteps) / (maxStepCount);
                    string pagesText = textControl.Pages.ToString() + " Seiten";
                    numSteps = numSteps + 1;

                    statusAdapter.printProgress(statusValue, pagesText);
                    LOGGER.DebugFormat("{0} - {1}%", pagesText, statusValue);
                    // Cancellation is checked only after a row is fully processed, so the document
                    // never ends in the middle of a block.
                    if (cancellation.IsCancellationPending())
                        end = true;
                } // while

                //Section bereinigen
                if (changedCarryFieldValues(carryFieldValues[0]))
                {
                    Section section = textControl.Sections[textControl.Sections.Count];
                    CheckAdditionalSection(textControl, pageCount - 1, section);
                    section = textControl.Sections[textControl.Sections.Count];
                    HeaderFooter footer = section.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
                    if (footer != null)
                    {
                        ReplaceFields(footer, printFieldManager.CarryFieldNames, carryFieldValues[0]);
                    }
                }


            } //try
            catch (Exception ex)
            {
                // The row number is logged and the exception is rethrown unchanged, so
                // PrintPreview turns it into its error message.
                LOGGER.Error(string.Format("Fehler beim Bearbeiten von Zeile {0}", printRow), ex);
                throw;
            }
            finally
            {
                // Closes the adapter on every path, including the early return after the report
                // name check.
                printAdapter.Close();
            }

            // A run that was not cancelled and read no row adds a no-data error. A cancelled
            // partial run clears the pending flag, so PrintPreview continues with PostProcessing,
            // and it tells the user the percentage reached.
            if (!end && printRow < 1)
            {
                printErrors.Add("Keine Daten gefunden!");
            }
            else if (end && printPartial)
            {
                cancellation.SetCancellationPending(false);
                hints.Add(string.Format("Druckerstellung bei {0}% abgebrochen.", statusValue));
            }

            // True whenever at least one row was read, even if no block was inserted.
            return printRow > 0;
        }
        #region Übertragsfelder

        /// <summary>
        /// Compares every carry field in the given snapshot with the values now printed. A missing
        /// key counts as null, null against a value counts as a change, and two nulls do not. All
        /// differences are logged, because the loop does not stop at the first change. For example,
        /// old {Sum = "10"} against new {Sum = "12"} returns true.
        /// </summary>
        private bool changedCarryFieldValues(Dictionary<string, string> currentCarryFieldValues)
        {
            bool changed = false;
            foreach (string fieldName in printFieldManager.CarryFieldNames)
            {
                string oldFieldValue = null;
                lastCarryFieldValues.TryGetValue(fieldName, out oldFieldValue);
                string newFieldValue = null;
                currentCarryFieldValues.TryGetValue(fieldName, out newFieldValue);
                if (newFieldValue != oldFieldValue)
                {
                    if (newFieldValue != null && oldFieldValue != null)
                    {
                        if (!newFieldValue.Equals(oldFieldValue))
                        {
                            CONTROL_LOGGER.DebugFormat("Übertragsfeld geändert: {0} von {1} nach {2}", fieldName, oldFieldValue, newFieldValue);
                            changed = true;
                        }
                    }
                    else
                    {
                        CONTROL_LOGGER.DebugFormat("Übertragsfeld geändert: {0} von {1} nach {2}", fieldName, oldFieldValue, newFieldValue);
                        changed = true;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Inserts a section break at the last suitable line of the given page when that page still
        /// belongs to the given section, so the new section starts after that page. If the break
        /// point lies inside a table, it steps back line by line towards the first line of the page
        /// until it leaves the table; if it never leaves the table, nothing is added. It returns
        /// the new section only when the old one was section 1 and a break was added, and otherwise
        /// the section passed in.
        /// </summary>
        private static Section CheckAdditionalSection(ServerTextControl textControl, int page, Section section)
        {
            bool isFirstPage = section.Number == 1;
            bool isCurrentPage = textControl.GetPages()[page] != null ? textControl.GetPages()[page].Section == section.Number : false;
            if (isCurrentPage)
            {
                int pageStart = textControl.GetPages()[page].Number;
                int pageFirst = 0;
                int pageNext = 0;
                // Finds the first line on the page and the first line of a later page. If no later
                // page exists, pageNext falls back to the page's first line.
                foreach (Line line in textControl.Lines)
                {
                    if (pageFirst == 0 && line.Page == pageStart)
                    {
                        pageFirst = line.Number;
                    }
                    else if (pageNext == 0 && line.Page > pageStart)
                    {
                        pageNext = line.Number;
                    }
                }
                if (pageNext == 0)
                    pageNext = pageFirst;
                // die letzte komplette Zeile in der Seite
                int line_end = pageNext - 1;
                Line getLine = textControl.Lines[line_end];
                int pos = getLine.Start + getLine.Length - 1;

                //Muss eine Section eingefügt werden? Solange eine Tabelle im Weg ist, einen Schritt zurück gehen
                textControl.InputPosition = new InputPosition(pos);
                Table table = textControl.Tables.GetItem();
                while (table != null && line_end > pageFirst)
                {
                    line_end--;
                    getLine = textControl.Lines[line_end];
                    pos = getLine.Start + getLine.Length - 1;
                    textControl.InputPosition = new InputPosition(pos);
                    table = textControl.Tables.GetItem();
                };

                if (table == null)
                {
                    // wenn jetzt keine Tabelle ist, dann neue Section einfügen
                    textControl.Select(pos - 1, 1);
                    // A break at the very last line of the page starts the new section on a new
                    // page, after the keep flags of that paragraph are cleared. A break found
                    // higher up starts on the next line.
                    if (line_end == pageNext - 1)
                    {
                        // letzte Zeile der Seite: neue Section beginnt auf neuer Seite
                        textControl.ParagraphFormat.KeepLinesTogether = false;
                        textControl.ParagraphFormat.KeepWithNext = false;
                        textControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
                    }
                    else
                    {
                        textControl.Sections.Add(SectionBreakKind.BeginAtNewLine);
                    }
                    CONTROL_LOGGER.DebugFormat("Zusätzliche Section auf Seite {0}, Zeile {1}, Position {2}", page - 1, line_end, pos);
                    bool firstSection = isFirstPage;
                    // A section split off from section 1 loses the first-page header and footer,
                    // so they do not appear again at its start.
                    if (firstSection)
                    {
                        //in der neuen Section keine Kopf-/Fußzeilen der ersten Seite
                        section = textControl.Sections.GetItem();
                        section.HeadersAndFooters.Remove(HeaderFooterType.FirstPageHeader);
                        section.HeadersAndFooters.Remove(HeaderFooterType.FirstPageFooter);
                    }
                }
                else 
                {
                    CONTROL_LOGGER.InfoFormat("Keine Stelle für zusätzlichen Sektionswechsel gefunden, Übetragszeilen-Fehler erwartet");
                }
            } // currentPage
            return section;
        }


        #endregion Übertragsfelder

        /// <summary>
        /// Builds every header and footer block into the given section of the document. Each block
        /// is filled like a body block but without supplements, loaded over the existing content of
        /// the header or footer, given a live page number field, and filled with the values in
        /// lastCarryFieldValues. First-page types are built only for section 1. For footer types in
        /// later sections, the previous section's footer of the same kind also gets the current
        /// carry values, so both sides of the boundary match.
        /// </summary>
        private void PrintHeader(List<TextControl.TPREdit.Xml.Control> controls, ServerTextControl textControl, ServerTextControl workingTextControl, int sectionNumber, bool user)
        {
            Section section = textControl.Sections[sectionNumber];
            LoadSettings loadSettings = new LoadSettings();
            loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.RetainContent;

            TextControl.Xml.HeaderFooterDistance headerFooterDistance = (user && userReport.User.format.page.headerFooterDistance != null) ? userReport.User.format.page.headerFooterDistance : userReport.System.format.page.headerFooterDistance;

            foreach (TextControl.TPREdit.Xml.Control control in controls)
            {
                ControlType controlType = control.type;
                bool isHeader = headerMapping.ContainsKey(controlType);
                bool isFooter = footerMapping.ContainsKey(controlType);
                if (isHeader || isFooter)
                {
                    HeaderFooterType hfType = headerFooterMapping[controlType];
                    bool createHFForSection = (section.Number == 1 || hfType != HeaderFooterType.FirstPageHeader && hfType != HeaderFooterType.FirstPageFooter);
                    if (createHFForSection)
                    {
                        // Reuses the scratch control and the per-block field and delete lists.
                        // That is possible because the body block was already inserted into the
                        // document before this runs.
                        TextControlUtils.SetData(control.name, workingTextControl, control.data, printErrors);
                        PrepareFieldList(control, workingTextControl);
                        ReplaceFields(control, workingTextControl, null);

                        PrepareRemove(control, workingTextControl);
                        RemoveEmptyLines(control, workingTextControl);
                        RemoveEmptyRows(control, workingTextControl);

                        byte[] workingData = TextControlUtils.GetData(control.name, workingTextControl, printErrors);

                        HeaderFooter headerFooter = section.HeadersAndFooters.GetItem(hfType);
                        if (headerFooter == null)
                        {
                            HEADER_LOGGER.DebugFormat("{0} angelegen für Sektion: {1}", hfType, section.Number);
                            section.HeadersAndFooters.Add(hfType);
                            headerFooter = section.HeadersAndFooters.GetItem(hfType);
                        }
                        // Unlinked from the previous section so the new content and carry values
                        // stay with this section.
                        headerFooter.ConnectedToPrevious = false;

                        // set Headerdistance from xml files
                        if (hfType == HeaderFooterType.FirstPageHeader)
                        {
                            // The configured distance is multiplied by 56.7 and truncated, so a
                            // value of 10 becomes 567.
                            headerFooter.Distance = (int)(headerFooterDistance.firstPageHeaderDistance * 56.7);
                        }
                        else if (hfType == HeaderFooterType.FirstPageFooter)
                        {
                            headerFooter.Distance = (int)(headerFooterDistance.firstPageFooterDistance * 56.7);
                        }
                        else if (hfType == HeaderFooterType.Header)
                        {
                            headerFooter.Distance = (int)(headerFooterDistance.headerDistance * 56.7);
                        }
                        else if (hfType == HeaderFooterType.Footer)
                        {
                            headerFooter.Distance = (int)(headerFooterDistance.footerDistance * 56.7);
                        }

                        HEADER_LOGGER.DebugFormat("Rendern von {0} für Sektion: {1}", hfType, section.Number);
                        // The header or footer has to be activated before its paragraphs and
                        // selection can be used. The selection covers everything up to the largest
                        // paragraph end, so loading the block replaces all previous content.
                        headerFooter.Activate();
                        int sectionEnd = 0;
                        foreach (Paragraph paragraph in headerFooter.Paragraphs)
                        {
                            sectionEnd = Math.Max(sectionEnd, paragraph.Start + paragraph.Length);
                        }
                        headerFooter.Selection.Start = 0;
                        headerFooter.Selection.Length = sectionEnd;
                        headerFooter.Selection.Load(workingData, BinaryStreamType.InternalUnicodeFormat, loadSettings);
                        headerFooter.Deactivate();

                        //4. feld seite finden und durch pagenumberField ersetzen
                        ReplacePageField(headerFooter);

                        //vor Übergabe prüfen
                        bool isDebug = HEADER_LOGGER.IsDebugEnabled;
                        if (isDebug)
                        {
                            StringBuilder sb = new StringBuilder();
                            bool first = true;
                            foreach(string fieldname in lastCarryFieldValues.Keys) {
                                if(!first)
                                    sb.Append(", ");
                                sb.Append(lastCarryFieldValues[fieldname]);
                            }
                            HEADER_LOGGER.DebugFormat("Sektion {0} {1} Übertragsfelder setzen: {2}", section.Number, hfType, sb.ToString());
                        }
                        // Carry fields missing from lastCarryFieldValues are set to an empty
                        // string.
                        ReplaceFields(headerFooter, printFieldManager.CarryFieldNames, lastCarryFieldValues);

                        if (FILE_LOGGER.IsDebugEnabled)
                        {
                            headerFooter.Activate();
                            sectionEnd = 0;
                            foreach (Paragraph paragraph in headerFooter.Paragraphs)
                            {
                                sectionEnd = Math.Max(sectionEnd, paragraph.Start + paragraph.Length);
                            }
                            headerFooter.Selection.Start = 0;
                            headerFooter.Selection.Length = sectionEnd;
                            string filename = string.Format("{0}\\{1}\\{2}-{3}.tx", documentPath, userReport.UserName, hfType, section.Number);
                            SaveSettings saveSettings = new SaveSettings();
                            headerFooter.Selection.Save(filename, StreamType.InternalUnicodeFormat, saveSettings);
                            headerFooter.Deactivate();
                            FILE_LOGGER.DebugFormat("Textbaustein gespeichert unter: {0}", filename);

                        }
                    }

                    // Refreshes the footer of the previous section with the same values as this
                    // section's headers.
                    if (section.Number > 1 && !isHeader)
                    {
                        Section oldSection = textControl.Sections[section.Number - 1];
                        HeaderFooter oldHeaderFooter = oldSection.HeadersAndFooters.GetItem(hfType);
                        if (oldHeaderFooter != null)
                        {
                            //2. überspeichern, alle CopyFields von projektbezogenen Daten auf Header bzw. Footer übernehmen
                            if (HEADER_LOGGER.IsDebugEnabled)
                            {
                                StringBuilder sb = new StringBuilder();
                                bool first = true;
                                foreach (string fieldname in lastCarryFieldValues.Keys)
                                {
                                    if (!first)
                                        sb.Append(", ");
                                    sb.Append(lastCarryFieldValues[fieldname]);
                                }
                                HEADER_LOGGER.DebugFormat("{1} überschreiben für Sektion {0}: {2}", section.Number - 1, hfType, sb.ToString());
                            }
                            ReplaceFields(oldHeaderFooter, printFieldManager.CarryFieldNames, lastCarryFieldValues);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Header-Handling für die Working-Block
        /// </summary>
        private void PrintWorkingHeader(List<TextControl.TPREdit.Xml.Control> controls, ServerTextControl textControl, ServerTextControl workingTextControl, int sectionNumber, bool user)
        {
            Section section = textControl.Sections[1];
            LoadSettings loadSettings = new LoadSettings();
            loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.RetainContent;

            TextControl.Xml.HeaderFooterDistance headerFooterDistance = (user && userReport.User.format.page.headerFooterDistance != null) ? userReport.User.format.page.headerFooterDistance : userReport.System.format.page.headerFooterDistance;

            foreach (TextControl.TPREdit.Xml.Control control in controls)
            {
                ControlType controlType = control.type;
                bool isHeader = headerMapping.ContainsKey(controlType);
                bool isFooter = footerMapping.ContainsKey(controlType);
                if (isHeader || isFooter)
                {
                    HeaderFooterType hfType = headerFooterMapping[controlType];
                    bool createHFForSection = (section.Number == 1 || hfType != HeaderFooterType.FirstPageHeader && hfType != HeaderFooterType.FirstPageFooter);
                    if (createHFForSection)
                    {
                        TextControlUtils.SetData(control.name, workingTextControl, control.data, printErrors);
                        PrepareFieldList(control, workingTextControl);
                        ReplaceFields(control, workingTextControl, null);

                        PrepareRemove(control, workingTextControl);
                        RemoveEmptyLines(control, workingTextControl);
                        RemoveEmptyRows(control, workingTextControl);

                        byte[] workingData = TextControlUtils.GetData(control.name, workingTextControl, printErrors);

                        HeaderFooter headerFooter = section.HeadersAndFooters.GetItem(hfType);
                        if (headerFooter == null)
                        {
                            HEADER_LOGGER.DebugFormat("{0} angelegen für Sektion: {1}", hfType, section.Number);
                            section.HeadersAndFooters.Add(hfType);
                            headerFooter = section.HeadersAndFooters.GetItem(hfType);
                        }
                        headerFooter.ConnectedToPrevious = false;

                        // set Headerdistance from xml files
                        if (hfType == HeaderFooterType.FirstPageHeader) {
                            headerFooter.Distance = (int)(headerFooterDistance.firstPageHeaderDistance * 56.7);
                        }
                        else if (hfType == HeaderFooterType.FirstPageFooter) {
                            headerFooter.Distance = (int)(headerFooterDistance.firstPageFooterDistance * 56.7);
                        }
                        else if (hfType == HeaderFooterType.Header) {
                            headerFooter.Distance = (int)(headerFooterDistance.headerDistance * 56.7);
                        }
                        else if (hfType == HeaderFooterType.Footer) {
                            headerFooter.Distance = (int)(headerFooterDistance.footerDistance * 56.7);
                        }

                        HEADER_LOGGER.DebugFormat("Rendern von {0} für Sektion: {1}", hfType, section.Number);
                        headerFooter.Activate();
                        int sectionEnd = 0;
                        foreach (Paragraph paragraph in headerFooter.Paragraphs)
                        {
                            sectionEnd = Math.Max(sectionEnd, paragraph.Start + paragraph.Length);
                        }
                        headerFooter.Selection.Start = 0;
                        headerFooter.Selection.Length = sectionEnd;
                        headerFooter.Selection.Load(workingData, BinaryStreamType.InternalUnicodeFormat, loadSettings);
                        headerFooter.Deactivate();

                        //4. feld seite finden und durch pagenumberField ersetzen
                        ReplacePageField(headerFooter);

                        //vor Übergabe prüfen
                        bool isDebug = HEADER_LOGGER.IsDebugEnabled;
                        if (isDebug)
                        {
                            StringBuilder sb = new StringBuilder();
                            bool first = true;
                            foreach (string fieldname in lastCarryFieldValues.Keys)
                            {
                                if (!first)
                                    sb.Append(", ");
                                sb.Append(lastCarryFieldValues[fieldname]);
                            }
                            HEADER_LOGGER.DebugFormat("Sektion {0} {1} Übertragsfelder setzen: {2}", section.Number, hfType, sb.ToString());
                        }
                        ReplaceFields(headerFooter, printFieldManager.CarryFieldNames, lastCarryFieldValues);
                    }

                    if (section.Number > 1 && !isHeader)
                    {
                        Section oldSection = textControl.Sections[section.Number - 1];
                        HeaderFooter oldHeaderFooter = oldSection.HeadersAndFooters.GetItem(hfType);
                        if (oldHeaderFooter != null)
                        {
                            //2. überspeichern, alle CopyFields von projektbezogenen Daten auf Header bzw. Footer übernehmen
                            if (HEADER_LOGGER.IsDebugEnabled)
                            {
                                StringBuilder sb = new StringBuilder();
                                bool first = true;
                                foreach (string fieldname in lastCarryFieldValues.Keys)
                                {
                                    if (!first)
                                        sb.Append(", ");
                                    sb.Append(lastCarryFieldValues[fieldname]);
                                }
                                HEADER_LOGGER.DebugFormat("{1} überschreiben für Sektion {0}: {2}", section.Number - 1, hfType, sb.ToString());
                            }
                            ReplaceFields(oldHeaderFooter, printFieldManager.CarryFieldNames, lastCarryFieldValues);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Puts "*" into every text field, so that each field takes up one character. It records
        /// the line each field then sits on as its design line and sorts the entries by position.
        /// Fields that later stay delayed keep this "*" in the printed document.
        /// </summary>
        private void PrepareFieldList(TextControl.TPREdit.Xml.Control control, ServerTextControl childTextControl)
        {
            fieldList.Clear();
            foreach (TextField textField in childTextControl.TextFields)
            {
                textField.Text = "*";
                Line line = childTextControl.Lines.GetItem(textField.Start - 1);
                int lineNumber = line.Number;

                fieldList.Add(new FieldList(textField, lineNumber));
            }
            fieldList.Sort(delegate(FieldList x, FieldList y)
            {
                return x.textField.Start.CompareTo(y.textField.Start);
            });


        }

        /// <summary>
        /// Returns the 1-based group index of the extension, compared without case, or -1 for an
        /// empty or unknown extension. If groups shared an extension, the last matching group would
        /// win.
        /// </summary>
        private int GetImageFilterIndex(string extension)
        {
            int result = -1;
            if (!string.IsNullOrEmpty(extension))
            {
                for (int i = 0; i < imageFilter.Length; i++)
                {
                    for (int j = 0; j < imageFilter[i].Length; j++)
                    {
                        if (string.Compare(imageFilter[i][j], extension, true) == 0)
                        {
                            result = i + 1;
                        }
                    }
                }
            }
            return result;
        }

        private bool WillBeEmpty(TextField textField)
        {
            bool result = false;
            string fieldName = textField.Name;
            if (!string.IsNullOrEmpty(fieldName))
            {
                if (printFieldManager.FieldDictionary.ContainsKey(fieldName))
                {
                    PrintField printField = printFieldManager.FieldDictionary[fieldName];
                    if (!printField.delayed)
                    {
                        if (printField.format == FieldFormat.Langtext)
                        {
                            result = false;
                        }
                        else if (printField.format == FieldFormat.ExternesBild)
                        {
                            result = false;
                        }
                        else if (printField.value != null && !(printField.value is DBNull))
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Fills merge fields in a long text from the adapter's supplements, matched by merge field
        /// name, with text before, text and text after. Fields that were filled are collected first
        /// and then removed with their text kept, so the collection is not changed while it is
        /// enumerated. Fields without a matching supplement are only logged and stay in place.
        /// </summary>
        private void UpdateMergeFields(List<Supplement> supplements, ApplicationFieldCollection applicationFields)
        {
            MergeField mergeField = new MergeField();
            if (applicationFields.Count > 0)
            {
                List<ApplicationField> removedFields = new List<ApplicationField>();
                foreach (ApplicationField applicationField in applicationFields)
                {
                    if (MergeField.isField(applicationField))
                    {
                        // The same MergeField object is refilled from each application field, so
                        // no values carry over between fields.
                        mergeField.FromField(applicationField);
                        Supplement supplement = Supplement.Get(supplements, mergeField.Name);
                        if (supplement != null)
                        {
                            LOGGER.DebugFormat("Textergänzung aktualisieren: {0}", mergeField.Name);
                            mergeField.TextBefore = supplement.TextBefore;
                            mergeField.Text = supplement.Text;
                            mergeField.TextAfter = supplement.TextAfter;

                            mergeField.ToField(applicationField);
                            removedFields.Add(applicationField);
                        }
                        else
                        {
                            LOGGER.WarnFormat("Keine Ergänzung für Feld {0}", mergeField.Name);
                        }
                    }
                }
                foreach (ApplicationField removedField in removedFields)
                {
                    applicationFields.Remove(removedField, true);
                }
            }
            else
            {
                LOGGER.WarnFormat("Keine Ergänzungsfelder im Textbaustein");
            }
        }

        /// <summary>
        /// Ersetzt die Felder des Textbausteins durch die gelesenen Werte.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="childTextControl"></param>
        /// <param name="supplements"></param>
        private void ReplaceFields(TextControl.TPREdit.Xml.Control control, ServerTextControl childTextControl, List<Supplement> supplements)
        {
            // Writes the current row's values into the fields of the block, in the position order
            // of fieldList. Long texts and external images replace the field's whole line or spot
            // and mark the entry as removed. Other formats write the formatted text. Delayed
            // fields keep their "*" placeholder. Unknown fields and unnamed fields are emptied.
            int fieldListLength = fieldList.Count;
            CONTENT_LOGGER.DebugFormat("Felder drucken für {0}: {1}", control.name, fieldListLength);

            for (int fieldIndex = 0; fieldIndex < fieldList.Count; fieldIndex++)
            {
                FieldList fieldListEntry = fieldList[fieldIndex];
                FieldList fieldNextListEntry = (fieldIndex + 1 < fieldList.Count ? fieldList[fieldIndex + 1] : null);
                TextField textField = fieldListEntry.textField;
                string fieldName = textField.Name;
                if(!string.IsNullOrEmpty(fieldName))
                {
                    if(printFieldManager.FieldDictionary.ContainsKey(fieldName))
                    {
                        string value = "";
                        PrintField printField = printFieldManager.FieldDictionary[fieldName];
                        if(!printField.delayed)
                        {
                            // realStart records the field's position before any changes.
                            // PrepareRemove later corrects it for text deleted in front of the
                            // field.
                            fieldListEntry.realStart = textField.Start;
                            if(printField.format == FieldFormat.Langtext)
                            {
                                int leftIndent = 0;
                                int rightIndent = 0;
                                int hangingIndent = 0;
                                int fontSize = 0;
                                string fontName = "";
                                bool italic = false;
                                bool bold = false;
                                FontUnderlineStyle underline = FontUnderlineStyle.None;
                                bool stricken = false;

                                // The field's paragraph and character format is read before
                                // anything changes. It is used to format a short text, a
                                // plain-text fallback, and the inserted long text when the block
                                // options keep the field's format.
                                childTextControl.Select(textField.Start - 1, textField.Length);
                                Selection selection = childTextControl.Selection;

                                leftIndent = selection.ParagraphFormat.LeftIndent;
                                rightIndent = selection.ParagraphFormat.RightIndent;
                                hangingIndent = selection.ParagraphFormat.HangingIndent;

                                fontSize = selection.FontSize;
                                fontName = selection.FontName;
                                italic = selection.Italic;
                                bold = selection.Bold;
                                underline = selection.Underline;
                                stricken = selection.Strikeout;
                                Color foreColor = selection.ForeColor;
                                Color textBackColor = selection.TextBackColor;

                                string shortText = "";
                                // Only position blocks with longWithShorttext get a short text.
                                // With Kurzfassung1 alone it is SysKurztext1. With Kurzfassung,
                                // the non-blank texts from SysKurztext1, or from SysKurztext2 when
                                // Kurzfassung1 is also set, up to SysKurztext10 are joined by
                                // "\n". Texts "A", "" and "B" in fields 2 to 4 give "A\nB".
                                if (control.datakind == DatenArt.Pos 
                                    && control.controlOptions.longWithShorttext)
                                {
                                    CONTENT_LOGGER.DebugFormat("parameters.Kurzfassung1 {0} parameters.Kurzfassung {1}",parameters.Kurzfassung1,parameters.Kurzfassung);
                                    if (parameters.Kurzfassung1 && !parameters.Kurzfassung)
                                    {
                                        shortText = printFieldManager.FieldDictionary["SysKurztext" + 1].text;
                                    }
                                    else if (parameters.Kurzfassung)
                                    {
                                        CONTENT_LOGGER.DebugFormat("start Schleife bei {0}", (parameters.Kurzfassung1 ? 2 : 1));
                                        for (int i = (parameters.Kurzfassung1 ? 2 : 1); i <= 10; i++)
                                        {
                                            string temp = printFieldManager.FieldDictionary["SysKurztext" + i].text;
                                            if (!string.IsNullOrEmpty(temp.Trim()))
                                            {
                                                shortText += (!string.IsNullOrEmpty(shortText) ? "\n" : "") + temp;
                                            }
                                        }
                                    }
                                }
                                CONTENT_LOGGER.DebugFormat("generierter Kurztext {0}", shortText);
                                string text = "";
                                if (printField.value != null && !(printField.value is DBNull))
                                {
                                    // The long text is left out for position rows without
                                    // Langfassung and title header rows without LangfassungTitel.
                                    // Any short text is still printed.
                                    bool skipLongText = (control.datakind == DatenArt.Pos && !parameters.Langfassung)
                                        || (control.datakind == DatenArt.TitelH && !parameters.LangfassungTitel);
                                    if (!skipLongText)
                                    {
                                        text = (string)printField.value;
                                    }
                                }
                                byte[] langtext = null;
                                StringBuilder debugSteuerung = new StringBuilder();
                                // A blank or missing long text skips the RTF stage. langtext then
                                // stays null and the plain branch below writes only the short
                                // text, if any.
                                if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text.Trim()))
                                {
                                    //Textcontrol erzeugen mit dem Text
                                    ServerTextControl rtfTextControl;
                                    rtfTextControl = new ServerTextControl();
                                    rtfTextControl.Create();
                                    try
                                    {
                                        if (FILE_LOGGER.IsDebugEnabled)
                                        {
                                            string filename = string.Format("{0}\\{1}\\{2:0000}-{3}-{4}-{5}.RTF", documentPath, userReport.UserName, controlUsages.Count, printRow, control.name, textField.Name);
                                            File.WriteAllText(filename, text);
                                            FILE_LOGGER.DebugFormat("Geladener Langtext gespeichert unter: {0}", filename);
                                        }
                                        LoadSettings langtextLoadSetting = new LoadSettings();
                                        langtextLoadSetting.ApplicationFieldFormat = ApplicationFieldFormat.RetainContent;
                                        // The text is first loaded as RTF. If that throws, the
                                        // catch loads it as plain ANSI text with the field's
                                        // format applied. If that fails too, langtext is null and
                                        // the plain branch prints the raw text.
                                        rtfTextControl.Load(text, StringStreamType.RichTextFormat, langtextLoadSetting);
                                        if (supplements != null && supplements.Count > 0)
                                        {
                                            UpdateMergeFields(supplements, rtfTextControl.TextParts.GetMainText().ApplicationFields);
                                        }

                                        if (LOGGER.IsDebugEnabled)
                                        {
                                            int i = 0;
                                            debugSteuerung.Append("Langtext vor Einfügen: \r\n");
                                            foreach (Paragraph paragraphRtfControl in rtfTextControl.Paragraphs)
                                            {
                                                debugSteuerung.Append("Paragraph ").Append(i).Append(": ");
                                                for (int j = 0; j < paragraphRtfControl.Format.TabPositions.Length; j++)
                                                {
                                                    debugSteuerung.Append((paragraphRtfControl.Format.TabPositions[j] / 1440.0 * 2.54 * 10.0).ToString("0.00")).Append("mm, ");
                                                }
                                                debugSteuerung.Append("\r\n");
                                                i++;
                                            }
                                        }

                                        string addText = rtfTextControl.Text;
                                        //Hinten überstehende Leerzeichen und Tabs entfernen
                                        addText = addText.TrimEnd(' ', '\t');
                                        if (!addText.EndsWith("\r\n"))
                                        {
                                            //Leerzeile am Ende anhängen
                                            rtfTextControl.Select(rtfTextControl.Text.Length, 0);
                                            rtfTextControl.Selection.Text = "\r\n";
                                        }
                                        else
                                        {
                                            // When the text already ends with a line break,
                                            // another break is appended for each image at or past
                                            // the length of the text with each CRLF counted as one
                                            // character.
                                            addText = addText.Replace("\r\n", "\n");
                                            foreach (TXTextControl.Image image in rtfTextControl.Images)
                                            {
                                                if (image.TextPosition >= addText.Length)
                                                {
                                                    rtfTextControl.Select(rtfTextControl.Text.Length, 0);
                                                    rtfTextControl.Selection.Text = "\r\n";
                                                }
                                            }
                                        }

                                        langtext = TextControlUtils.GetData(printField.name, rtfTextControl, printErrors);
                                        
                                        if (FILE_LOGGER.IsDebugEnabled)
                                        {
                                            string filename = string.Format("{0}\\{1}\\{2:0000}-{3}-{4}-{5}.tx", documentPath, userReport.UserName, controlUsages.Count, control.name, textField.Name, fieldIndex);
                                            SaveSettings saveSettings = new SaveSettings();
                                            rtfTextControl.Save(filename, StreamType.InternalUnicodeFormat, saveSettings);
                                            FILE_LOGGER.DebugFormat("Langtext gespeichert unter: {0}", filename);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        try
                                        {
                                            LOGGER.Warn(string.Format("Fehler beim Lesen von Langtext als RTF für Feld '{0}': {1} - Ansi-Text angenommen", printField.name, ex.Message), ex);
                                            rtfTextControl.Load(text + "\n", StringStreamType.PlainAnsiText);
                                            rtfTextControl.SelectAll();
                                            Selection rtfSelection = rtfTextControl.Selection;
                                            rtfSelection.ParagraphFormat.LeftIndent = leftIndent;
                                            rtfSelection.ParagraphFormat.RightIndent = rightIndent;
                                            rtfSelection.ParagraphFormat.HangingIndent = hangingIndent;
                                            rtfSelection.FontSize = fontSize;
                                            rtfSelection.FontName = fontName;
                                            rtfSelection.Italic = italic;
                                            rtfSelection.Bold = bold;
                                            rtfSelection.Underline = underline;
                                            rtfSelection.Strikeout = stricken;
                                            rtfSelection.ForeColor = foreColor; 
                                            rtfSelection.TextBackColor = textBackColor;
                                            langtext = TextControlUtils.GetData(printField.name, rtfTextControl, printErrors);
                                            if (FILE_LOGGER.IsDebugEnabled)
                                            {
                                                string filename = string.Format("{0}\\{1}\\{2:0000}-{3}-{4}-{5}.tx", documentPath, userReport.UserName, controlUsages.Count, control.name, textField.Name, fieldIndex);
                                                SaveSettings saveSettings = new SaveSettings();
                                                rtfTextControl.Save(filename, StreamType.InternalUnicodeFormat, saveSettings);
                                                FILE_LOGGER.DebugFormat("Langtext gespeichert unter: {0}", filename);
                                            }
                                        }
                                        catch (Exception ex2)
                                        {
                                            LOGGER.Warn(string.Format("Fehler beim Lesen von Langtext als Text für Feld '{0}': {1}", printField.name, ex2.Message), ex2);
                                            langtext = null;
                                        }
                                    }
                                    rtfTextControl.Dispose();
                                }

                                if (langtext != null)
                                {
                                    CONTENT_LOGGER.DebugFormat("RTF-Langtext drucken {0}", textField.Name, text);
                                    // The field's whole line is selected and replaced by the long
                                    // text. If the line runs past the end of its table cell, one
                                    // character less is taken so the cell end stays. The field is
                                    // removed first, keeping its "*", and the entry is marked
                                    // removed so PrepareRemove handles it differently.
                                    Line line = childTextControl.Lines.GetItem(textField.Start);
                                    childTextControl.InputPosition = new InputPosition(line.Start - 1);
                                    Table table = childTextControl.Tables.GetItem();
                                    bool isTable = table != null;

                                    int pos = line.Start - 1;
                                    fieldListEntry.removed = true;
                                    fieldListEntry.realStart = textField.Start;
                                    childTextControl.TextFields.Remove(textField, true);

                                    int tableLevel = 1;
                                    if (isTable)
                                    {
                                        // tableLevel is one deeper than the table at the field, or
                                        // 1 outside a table. Only tables at exactly that level,
                                        // those brought in by the long text, get their columns
                                        // shifted below.
                                        tableLevel = table.NestedLevel + 1;
                                        TableCell currentCell = table.Cells.GetItem();
                                        int lineInCell = line.Start - currentCell.Start + line.Length;
                                        if (lineInCell > currentCell.Length)
                                        {
                                            childTextControl.Select(pos, (line.Length - 1));
                                        }
                                        else
                                        {
                                            childTextControl.Select(pos, line.Length);
                                        }
                                    }
                                    else
                                    {
                                        childTextControl.Select(pos, line.Length);
                                    }

                                    // The short text is written with two line breaks, which leaves
                                    // a blank line before the long text, and is given the field's
                                    // format. The caret then moves to its end, so the long text is
                                    // loaded after it.
                                    if (!string.IsNullOrEmpty(shortText))
                                    {
                                        selection.Text = shortText + "\n\n";
                                        selection = childTextControl.Selection;
                                        int endUrlText = selection.Start;

                                        childTextControl.Select(pos, endUrlText - pos);
                                        selection = childTextControl.Selection;
                                        selection.ParagraphFormat.LeftIndent = leftIndent;
                                        selection.ParagraphFormat.RightIndent = rightIndent;
                                        selection.ParagraphFormat.HangingIndent = hangingIndent;
                                        selection.FontSize = fontSize;
                                        selection.FontName = fontName;
                                        selection.Italic = italic;
                                        selection.Bold = bold;
                                        selection.Underline = underline;
                                        selection.Strikeout = stricken;
                                        selection.ForeColor = foreColor;
                                        selection.TextBackColor = textBackColor;
                                        pos = endUrlText;
                                        childTextControl.Select(pos, 0);
                                        selection = childTextControl.Selection;
                                    }
                                    LoadSettings loadSettings = new LoadSettings();
                                    loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.RetainContent;
                                    TextControlUtils.SetData(textField.Name, selection, langtext, printErrors);

                                    // All tables in the block are numbered from 100 upwards, so
                                    // tables brought in by a long text get distinct IDs.
                                    // PrepareRemove and RemoveEmptyRows identify tables by this
                                    // ID, and the indent step below marks tables as done by it.
                                    int oldId = 100;
                                    IEnumerator tables = childTextControl.Tables.GetEnumerator();
                                    while (tables.MoveNext())
                                    {
                                        Table t = (Table)tables.Current;
                                        t.ID = oldId;
                                        oldId++;
                                    }

                                    // The inserted range is measured from the caret after the
                                    // load. Font and indent options are then applied only to that
                                    // range.
                                    int addTextPosition = childTextControl.Selection.Start - pos;
                                    childTextControl.Select(pos, addTextPosition);
                                    selection = childTextControl.Selection;
                                    if (!control.controlOptions.longFontsize)
                                    {
                                        selection.FontSize = fontSize;
                                    }
                                    if (!control.controlOptions.longFontname)
                                    {
                                        selection.FontName = fontName;
                                        selection.Italic = italic;
                                        selection.Bold = bold;
                                        selection.Underline = underline;
                                        selection.Strikeout = stricken;
                                    }
                                    // Unless longIndents is set, each paragraph starting in the
                                    // inserted range gets the field's indents. A negative hanging
                                    // indent is added back: left indent 500 with hanging -200
                                    // gives 700. Tab stops move right by the field's left indent,
                                    // so a stop at 1134 with indent 567 becomes 1701. Stops
                                    // reaching 32768 or more are set to 0 and counted.
                                    if (!control.controlOptions.longIndents)
                                    {
                                        List<int> passedTableIds = new List<int>();
                                        int paragraphNumber = 0;
                                        int deleteTabs = 0;
                                        if (LOGGER.IsDebugEnabled)
                                        {
                                            debugSteuerung.Append("Langtext nach Einfügen: \r\n");
                                            foreach (Paragraph paragraph in childTextControl.Paragraphs)
                                            {
                                                if (paragraph.Start >= pos && paragraph.Start < (pos + addTextPosition))
                                                {
                                                    debugSteuerung.Append("Paragraph ").Append(paragraphNumber).Append(": ");
                                                    for (int j = 0; j < paragraph.Format.TabPositions.Length; j++)
                                                    {
                                                        debugSteuerung.Append((paragraph.Format.TabPositions[j] / 1440.0 * 2.54 * 10.0).ToString("0.00")).Append("mm, ");
                                                    }
                                                    debugSteuerung.Append("\r\n");
                                                    paragraphNumber++;
                                                }
                                            }
                                        }
                                        paragraphNumber = 0;
                                        deleteTabs = 0;
                                        
                                        debugSteuerung.Append("Feldeinzug ").Append((leftIndent / 1440.0 * 2.54 * 10.0).ToString("0.00")).Append("mm\r\n");
                                        debugSteuerung.Append("Kritische Länge ").Append((32786d / 1440.0 * 2.54 * 10.0).ToString("0.00")).Append("mm\r\n");
                                        foreach (Paragraph paragraph in childTextControl.Paragraphs)
                                        {
                                            if (paragraph.Start >= pos && paragraph.Start < (pos + addTextPosition))
                                            {
                                                childTextControl.InputPosition = new InputPosition(paragraph.Start);
                                                table = childTextControl.Tables.GetItem();
                                                if (table == null)
                                                {
                                                    //Erst eine negative Einrückung setzen (wichtig für die Tabs), dann die Tableinrückung setzen (diese verschiebt auch die Tabs)
                                                    if (paragraph.Format.HangingIndent < 0)
                                                    {
                                                        paragraph.Format.LeftIndent = leftIndent-paragraph.Format.HangingIndent;
                                                    }
                                                    else
                                                    {
                                                        paragraph.Format.LeftIndent = leftIndent;
                                                    }
                                                    paragraph.Format.RightIndent = rightIndent;

                                                    int[] tabPositions = paragraph.Format.TabPositions;
                                                    for(int j = 0; j < tabPositions.Length; j++) { 
                                                        tabPositions[j] = tabPositions[j] + leftIndent;
                                                        if(tabPositions[j] >= 32768) {
                                                            debugSteuerung.Append("Paragraph ").Append(paragraphNumber).Append(": Tab ").Append(j).Append(" gelöscht!!!\r\n");
                                                            deleteTabs++;
                                                            tabPositions[j] = 0;
                                                        }
                                                    }
                                                    paragraph.Format.TabPositions = tabPositions;
                                                }
                                                else
                                                {
                                                    // Each table at the long text's level is shifted
                                                    // once by the field's left indent. The widths are
                                                    // saved first and set again after the position
                                                    // change.
                                                    if (table.NestedLevel == tableLevel)
                                                    {
                                                        if (!passedTableIds.Contains(table.ID))
                                                        {
                                                            List<int> tableColumnStart = new List<int>();
                                                            List<int> tableColumnWidth = new List<int>();
                                                            foreach(TableColumn currentColumn in table.Columns) {
                                                                tableColumnStart.Add(currentColumn.Position);
                                                                tableColumnWidth.Add(currentColumn.Width);
                                                            }
                                                            int k = 0;
                                                            foreach (TableColumn currentColumn in table.Columns)
                                                            {
                                                                currentColumn.Position = tableColumnStart[k] + leftIndent;
                                                                currentColumn.Width = tableColumnWidth[k];
                                                                k++;
                                                            }
                                                            passedTableIds.Add(table.ID);
                                                        }
                                                    }
                                                }
                                                paragraphNumber++;
                                            }
                                        }
                                        // The collected tab and indent trace is logged only when
                                        // tab stops were dropped.
                                        if (deleteTabs > 0)
                                        {
                                            LOGGER.Debug(debugSteuerung);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a loaded long text, the raw text without its leading
                                    // and trailing empty lines goes into the field. A short text
                                    // comes first, separated by an empty line, or alone followed
                                    // by "\n". A non-empty result marks the print field as not
                                    // empty and clears its LoeschTrigger, so PrepareRemove keeps
                                    // the line.
                                    string fullText = RemoveEmptyLinesBeforeAndBehind(text);
                                    if (string.IsNullOrEmpty(shortText))
                                    {
                                        value = fullText;
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(fullText))
                                        {
                                            value = shortText + "\n";
                                        }
                                        else
                                        {
                                            value = shortText + "\n" + "\n" + fullText;
                                        }
                                    }
                                    CONTENT_LOGGER.DebugFormat("ANSI-Langtext drucken {0}: {1} Zeichen", textField.Name, value.Length);
                                    textField.Text = value;
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        printField.empty = false;
                                        printField.LoeschTrigger = false;
                                    }
                                }
                            }
                            else if (printField.format == FieldFormat.ExternesBild)
                            {
                                // The entry counts as removed in every case, whether an image is
                                // inserted, a "Fehlt:" note is written, or the field is dropped.
                                // PrepareRemove then only considers its table row.
                                int remStart = textField.Start - 1;
                                fieldListEntry.removed = true;
                                fieldListEntry.realStart = textField.Start;
                                if (printField.value != null && !(printField.value is DBNull))
                                {
                                    string filename = (string)printField.value;
                                    int filterindex = GetImageFilterIndex(Path.GetExtension(filename));
                                    // Relative file names are resolved against documentPath. Files
                                    // that do not exist or have an unknown extension produce the
                                    // text "Fehlt: " followed by the value.
                                    if (!Path.IsPathRooted(filename))
                                    {
                                        filename = documentPath + "\\" + filename;
                                    }
                                    if (File.Exists(filename) && filterindex >= 0)
                                    {
                                        // The image may be as wide as its table column, or,
                                        // outside a table, as the page width minus margins,
                                        // converted from millimetres to twips, minus the
                                        // paragraph's indents.
                                        double twipsPerMm = 1440.0 / 25.4;
                                        double maxWidth = 0.0;
                                        childTextControl.InputPosition = new InputPosition(remStart);
                                        Table table = childTextControl.Tables.GetItem();
                                        bool isTable = (table != null);
                                        if (isTable)
                                        {
                                            TableCell cell = table.Cells.GetItem();
                                            TableColumn column = table.Columns.GetItem(cell.Column);
                                            maxWidth = column.Width;
                                        }
                                        else
                                        {
                                            Paragraph paragraph = childTextControl.Paragraphs.GetItem(remStart);
                                            maxWidth = (childTextControl.PageSize.Width - childTextControl.PageMargins.Left - childTextControl.PageMargins.Right) * twipsPerMm - (paragraph.Format.LeftIndent + paragraph.Format.RightIndent);
                                        }
                                        Bitmap bitmap = new Bitmap(filename, true);
                                        // The bitmap's physical size in twips is pixels divided by
                                        // dots per inch, times 1440.
                                        double sourceBitmapWidth = bitmap.Width / (double)bitmap.HorizontalResolution * 1440.0f;
                                        double sourceBitmapHeight = bitmap.Height / (double)bitmap.VerticalResolution * 1440.0f;
                                        // Only images wider than the room available are resampled,
                                        // to the room's width at the configured resolution with
                                        // the aspect ratio kept. A 3000 x 2000 pixel image at 150
                                        // dpi is 28800 twips wide. With a maximum of 9000 twips at
                                        // 300 dpi it becomes 1875 x 1250 pixels.
                                        if (maxWidth < sourceBitmapWidth)
                                        {
                                            float resolution = runtimeConfig.config.imageResolution;
                                            double newWidth = (maxWidth / 1440) * resolution;
                                            double newHeight = (newWidth / sourceBitmapWidth) * sourceBitmapHeight;
                                            Bitmap croppedBitmap = new Bitmap(bitmap, Convert.ToInt32(newWidth), Convert.ToInt32(newHeight));
                                            croppedBitmap.SetResolution(resolution, resolution);
                                            bitmap = croppedBitmap;
                                        }
                                        TXTextControl.Image image = new TXTextControl.Image(bitmap);
                                        //wichtig für korrektes einheitliches Verhalten
                                        image.SaveMode = ImageSaveMode.SaveAsData;
                                        image.InsertionMode = ImageInsertionMode.AsCharacter;
                                        childTextControl.TextFields.Remove(textField, false);
                                        childTextControl.Images.Add(image, remStart);
                                    }
                                    else
                                    {
                                        textField.Text = "Fehlt: " + printField.value;
                                        childTextControl.TextFields.Remove(textField, true);
                                    }
                                }
                                else
                                {
                                    childTextControl.TextFields.Remove(textField, false);
                                }
                            }
                            else
                            {
                                // A null or DBNull value prints as an empty string. Otherwise the
                                // PrintField's formatted text is used, not the raw value.
                                if (printField.value != null && !(printField.value is DBNull))
                                {
                                    value = printField.text;
                                    textField.Text = value;
                                    CONTENT_LOGGER.DebugFormat("Text drucken {0}: {1} (editable={2}, deleteable={3})", textField.Name, value, textField.Editable, textField.Deleteable);
                                }
                                else
                                {
                                    CONTENT_LOGGER.DebugFormat("Leertext drucken {0}: {1} (editable={2}, deleteable={3})", textField.Name, "", textField.Editable, textField.Deleteable);
                                    textField.Text = "";
                                }
                            }
                        }
                        else
                        {
                            //Felder die verzögert gedruckt werden, werden vorher durch  "*" geschützt
                            CONTENT_LOGGER.DebugFormat("Feld verzögert drucken: {0}", textField.Name);
                            // A delayed carry field keeps its "*" placeholder. Such a field is
                            // only allowed in header and footer blocks, so anywhere else an error
                            // is recorded.
                            if (printField.carry && !headerFooterMapping.ContainsKey(control.type))
                            {
                                string msg = string.Format("Report '{0}': Übertragsfeld {1} unzulässig im Textblock {2} verwendet!", userReport.UserName, printField.name, control.name);
                                printErrors.Add(msg);
                                LOGGER.Error(msg);
                            }
                        }
                    }
                    else
                    {
                        //Felder die im Text, aber nicht in der printFields-Liste aufgeführt sind, werden als leer übergeben
                        LOGGER.WarnFormat("Report '{0}': Unbekanntes Feld ignoriert: {1}", userReport.UserName, fieldName);
                        textField.Text = "";
                    }
                }
                else
                {
                    //Felder ohne Namen werden geleert
                    LOGGER.WarnFormat("Report '{0}': Unbenanntes Feld ignoriert (text = {1})", userReport.UserName, textField.Text);
                    textField.Text = "";
                }
            } //for
        }

        /// <summary>
        /// Removes the whitespace up to and including the first line break at the start, and from
        /// the last line break at the end, but only when nothing other than whitespace comes before
        /// or after them. For " \nabc\n " the breaks sit at 1 and 5, so the result is "abc". A text
        /// without such breaks comes back unchanged, and an empty or null text is returned as
        /// given.
        /// </summary>
        private string RemoveEmptyLinesBeforeAndBehind(string text)
        {
            CONTENT_LOGGER.DebugFormat("RemoveEmptyLinesBeforeAndBehind text={0}", text);
            string result = text;
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    int first = -1;
                    int last = -1;
                    int length = text.Length;
                    int next = 0;
                    while (next < length && Char.IsWhiteSpace(text[next]))
                    {
                        if (text[next] == '\n')
                        {
                            first = next;
                            break;
                        }
                        next++;
                    }
                    next = text.Length - 1;
                    // The backward scan stops at the first character that is not whitespace, or at
                    // index 0.
                    while (Char.IsWhiteSpace(text[next]) && next > 0)
                    {
                        if (text[next] == '\n')
                        {
                            last = next;
                            break;
                        }
                        next--;
                    }
                    next = first + 1;
                    if (last > 0)
                    {
                        if (last > first)
                        {
                            result = text.Substring(next, last - first - 1);
                        }
                    }
                    else
                    {
                        result = text.Substring(next, length - 1 - first);
                    }
                }
            }
            catch (Exception ex)
            {
                CONTENT_LOGGER.Fatal(string.Format("RemoveEmptyLinesBeforeAndBehind exception stack {0}", ex.StackTrace), ex);
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Es werden die Übertragsfelder gesucht und die für die Seite relevanten Übertragsfeldwerte zugewiesen.
        /// </summary>
        /// <param name="headerFooter"></param>
        /// <param name="columnNames"></param>
        /// <param name="columnValues"></param>
        private void ReplaceFields(HeaderFooter headerFooter, List<string> columnNames, Dictionary<string, string> columnValues)
        {
            IEnumerator textFields = headerFooter.TextFields.GetEnumerator();
            int textFieldsCount = headerFooter.TextFields.Count;
            while (textFields.MoveNext())
            {
                TextField textField = (TextField)textFields.Current;
                string fieldName = textField.Name;
                string oldText = textField.Text;
                if (!string.IsNullOrEmpty(fieldName))
                {
                    if (columnNames.Contains(fieldName))
                    {
                        string value = "";
                        if (columnValues.ContainsKey(fieldName))
                        {
                            value = columnValues[fieldName];
                        }

                        textField.Text = value;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the real lines of each design line flagged as empty or line-delete, from the
        /// start of its first real line to the end of its last. Design lines flagged as full stay.
        /// Every deletion renumbers later lines while designRealLine holds numbers from before, so
        /// the order set by the sort in PrepareRemove matters. A selection that is not empty after
        /// setting its text to "" counts as a failed deletion and is reported.
        /// </summary>
        private void RemoveEmptyLines(TextControl.TPREdit.Xml.Control control, ServerTextControl textControl)
        {
            int oldLines = textControl.Lines.Count;
            int sum = 0;
            REMOVE_LOGGER.DebugFormat("Leerzeilen löschen für {0}", control.name);
            foreach (DeleteLineFlag deleteLineFlag in deleteLineFlags)
            {
                if (deleteLineFlag.fieldMode == FieldModeType.eFieldEmpty ||
                  deleteLineFlag.fieldMode == FieldModeType.eFieldLineDelete)
                {
                    if (designRealLine.ContainsKey(deleteLineFlag.line))
                    {
                        List<int> lines = designRealLine[deleteLineFlag.line];
                        int firstLine = lines[0];
                        int lastLine = lines[lines.Count - 1];
                        Line textControlFirstLine = textControl.Lines[firstLine];
                        Line textControlLastLine = textControl.Lines[lastLine];
                        if (textControlFirstLine != null && textControlLastLine != null)
                        {
                            textControl.InputPosition = new InputPosition(textControlFirstLine.Start - 1);
                            Table table = textControl.Tables.GetItem();
                            bool isTable = table != null;
                            // Inside a table, a range whose last line runs past its cell is
                            // shortened by one character so the cell end survives. If the line
                            // before is in the same cell, the range instead starts one character
                            // earlier and takes the preceding paragraph end.
                            if (isTable)
                            {
                                TableCell cell = table.Cells.GetItem();
                                int lineInCell = textControlLastLine.Start - cell.Start + textControlLastLine.Length;
                                if (lineInCell > cell.Length)
                                {
                                    //Sonderfall, wenn letzte Tabellenzeile und gleichzeitig letzte Zeilenzeile nach Tabellenzeile
                                    Line currentLine = textControl.Lines[firstLine - 1];
                                    if (currentLine != null)
                                    {
                                        textControl.InputPosition = new InputPosition(currentLine.Start - 1);
                                        TableCell cell1 = table.Cells.GetItem();
                                        if (cell1 != null && cell1.Start == cell.Start)
                                        {
                                            textControl.Select(textControlFirstLine.Start - 2, textControlLastLine.Start - textControlFirstLine.Start + textControlLastLine.Length);
                                        }
                                        else
                                        {
                                            textControl.Select(textControlFirstLine.Start - 1, textControlLastLine.Start - textControlFirstLine.Start + (textControlLastLine.Length - 1));
                                        }
                                    }
                                    else
                                    {
                                        textControl.Select(textControlFirstLine.Start - 1, textControlLastLine.Start - textControlFirstLine.Start + (textControlLastLine.Length - 1));
                                    }
                                }
                                else
                                {
                                    textControl.Select(textControlFirstLine.Start - 1, textControlLastLine.Start - textControlFirstLine.Start + textControlLastLine.Length);
                                }
                            }
                            else
                            {
                                textControl.Select(textControlFirstLine.Start - 1, textControlLastLine.Start - textControlFirstLine.Start + textControlLastLine.Length);
                            }

                            if (REMOVE_LOGGER.IsDebugEnabled)
                            {
                                string tmpString = textControl.Selection.Text;
                                if (!string.IsNullOrEmpty(tmpString))
                                {
                                    tmpString = tmpString.Replace("\n", "\\n").Replace("\r", "\\r");
                                }
                                REMOVE_LOGGER.DebugFormat("Löschen von Zeilen {1}-{2} für {0} (wegen {4}): >{3}<", control.name, firstLine, lastLine, tmpString, deleteLineFlag.fieldMode);
                            }

                            textControl.Selection.Text = "";
                            if (textControl.Selection.Length > 0)
                            {
                                string msg = string.Format("Report '{0}': Löschen von Zeile {1}-{2} für {3} gescheitert: {4}", userReport.UserName, firstLine, lastLine, control.name, textControl.Selection.Text);
                                printErrors.Add(msg);
                                LOGGER.Error(msg);
                            }
                            else
                            {
                                sum++;
                            }
                        }
                    }
                    else
                    {
                        // A flag whose design line has no recorded real lines is reported as an
                        // error.
                        string msg = string.Format("Report '{0}': Löschen von Designzeile {1} in {2} gescheitert, keine realen Zeilen vorhanden", userReport.UserName, deleteLineFlag.line, control.name);
                        printErrors.Add(msg);
                        LOGGER.Error(msg);
                    }
                }
            }
            REMOVE_LOGGER.DebugFormat("{1} Zeilen für {0} gelöscht von {2}", control.name, sum, oldLines);
        }

        /// <summary>
        /// Removes every table row flagged as empty or line-delete. The table is found by ID, and
        /// if several tables share an ID the last one wins. The row index is taken as recorded, so
        /// the sort in PrepareRemove decides whether removing one row shifts the index of a later
        /// one. Failures are reported, and an exception is logged and rethrown.
        /// </summary>
        private void RemoveEmptyRows(TextControl.TPREdit.Xml.Control control, ServerTextControl textControl)
        {
            try
            {
                int sum = 0;
                REMOVE_LOGGER.DebugFormat("Leere Tabellenzeilen löschen für {0}", control.name);
                foreach (DeleteLineFlag deleteLineFlag in deleteRowFlags)
                {
                    if (deleteLineFlag.fieldMode == FieldModeType.eFieldEmpty || deleteLineFlag.fieldMode == FieldModeType.eFieldLineDelete)
                    {
                        Table table = null;
                        foreach (Table t in textControl.Tables)
                        {
                            if (t.ID == deleteLineFlag.parent)
                            {
                                table = t;
                            }
                        }
                        if (table != null)
                        {
                            REMOVE_LOGGER.DebugFormat("Löschen von Zeile {0} aus Tabelle {1}", deleteLineFlag.line, deleteLineFlag.parent);
                            TableRow row = table.Rows.GetItem(deleteLineFlag.line);
                            row.Select();
                            if (!table.Rows.Remove())
                            {
                                string msg = string.Format("Report '{0}': Löschen von Zeile {1} aus Tabelle {2} in {3} gescheitert", userReport.UserName, deleteLineFlag.parent, deleteLineFlag.line, control.name);
                                printErrors.Add(msg);
                                LOGGER.Error(msg);
                            }
                            else
                            {
                                sum++;
                            }
                        }
                    }
                }
                REMOVE_LOGGER.DebugFormat("{1} Tabellenzeilen für {0} gelöscht", control.name, sum);
            }
            catch (Exception ex)
            {
                REMOVE_LOGGER.Error(string.Format("Report '{0}': Löschen von Tabellenzeilen für {1} gescheitert!", userReport.UserName, control.name), ex);
                throw ex;
            }
        }

        #region Felder entfernen

        /// <summary>
        /// Turns each field of the block into line and row flags and removes the text field
        /// objects. Most fields keep their written text; delayed fields stay in place. delta adds
        /// up the characters deleted as background text before later fields, and each entry's
        /// realStart is reduced by it. Entries already replaced by a long text or an image only
        /// flag their table row: full when the print field is not empty, empty otherwise. The flag
        /// lists are sorted at the end for RemoveEmptyLines and RemoveEmptyRows.
        /// </summary>
        private void PrepareRemove(TextControl.TPREdit.Xml.Control control, ServerTextControl childTextControl)
        {
            try
            {
                int fieldListLength = fieldList.Count;
                REMOVE_LOGGER.DebugFormat("Felder zum Löschen vorbereiten für {0}: {1}", control.name, fieldListLength);
                designRealLine.Clear();
                deleteLineFlags.Clear();
                deleteRowFlags.Clear();
                int delta = 0;
                foreach (FieldList fieldNextListEntry in fieldList)
                {
                    fieldNextListEntry.realStart = fieldNextListEntry.realStart - delta;
                    TextField childField = fieldNextListEntry.textField;
                    if (!fieldNextListEntry.removed)
                    { //TextField nicht durch Langtext schon ersetzt!
                        bool remove = true;
                        FieldModeType fieldMode = FieldModeType.eFieldEmpty;
                        string fieldName = childField.Name;
                        if (!string.IsNullOrEmpty(fieldName))
                        {
                            if (printFieldManager.FieldDictionary.ContainsKey(fieldName))
                            {
                                PrintField printField = printFieldManager.FieldDictionary[fieldName];
                                childTextControl.InputPosition = new InputPosition(childField.Start - 1);
                                Table table = childTextControl.Tables.GetItem();
                                TableCell cell = null;
                                bool isTable = table != null;

                                if (!printField.delayed)
                                {
                                    
                                    if (isTable)
                                    {
                                        cell = table.Cells.GetItem();
                                    }
                                    Line childFieldFirstLine = childTextControl.Lines.GetItem(childField.Start - 1);

                                    if (REMOVE_LOGGER.IsDebugEnabled)
                                    {
                                        string lineText = childFieldFirstLine.Text;
                                        if (!string.IsNullOrEmpty(lineText))
                                        {
                                            lineText = lineText.Replace("\n", "\\n").Replace("\r", "\\r");
                                        }
                                         REMOVE_LOGGER.DebugFormat("Feld {0} an Position {1} in {2} auf Zeile {4}: Tabelle={3}; Text={5}", printField.name, childField.Start - 1, control.name, isTable, childFieldFirstLine.Number, lineText);
                                    }
                                    AddRealLine(childTextControl, fieldNextListEntry); 

                                    // A slave field depends on its master's LoeschTrigger. A
                                    // master name starting with "-" inverts the test. With a
                                    // master that has LoeschTrigger true, a slave referring to "M"
                                    // forces its line to be deleted, while one referring to "-M"
                                    // keeps the line without flagging it. An unknown master is
                                    // reported, and the line is not flagged.
                                    if (printField.IsSlave)
                                    {
                                        bool slaveTest = true;
                                        string masterFieldName = printField.masterFieldName;
                                        if (masterFieldName[0] == '-')
                                        {
                                            masterFieldName = masterFieldName.Substring(1);
                                            slaveTest = false;
                                        }
                                        if (printFieldManager.FieldDictionary.ContainsKey(masterFieldName))
                                        {
                                            PrintField masterField = printFieldManager.FieldDictionary[masterFieldName];
                                            if (masterField.LoeschTrigger == slaveTest)
                                            {
                                                REMOVE_LOGGER.DebugFormat("Slave-Feld {0} erzwingt Löschen der Zeile {1}", printField.name, childFieldFirstLine.Number);
                                                childTextControl.TextFields.Remove(childField, true);
                                                fieldMode = FieldModeType.eFieldLineDelete;
                                            }
                                            else
                                            {
                                                childTextControl.TextFields.Remove(childField, true);
                                                remove = false;
                                            }
                                        }
                                        else
                                        {
                                            string msg = string.Format("Report '{0}': Slavefeld {1} verweist auf unbekanntes Masterfeld {2}", userReport.UserName, fieldName, masterFieldName);
                                            printErrors.Add(msg);
                                            LOGGER.Error(msg);
                                            childTextControl.TextFields.Remove(childField, true);
                                            remove = false;
                                        }
                                    }
                                    else
                                    {
                                        // An empty field with option LV deletes the background
                                        // text before it and shifts its own realStart and every
                                        // later one. With LN, the text after it is deleted and
                                        // only later entries shift. Without either option the line
                                        // is simply flagged empty. A field with a value flags its
                                        // line as full.
                                        if (printField.empty)
                                        {
                                            FieldOption fieldOption = null;
                                            if ((fieldOption = printField.GetFieldOption(FieldOptionName.LV)) != null)
                                            {
                                                fieldMode = FieldModeType.eFieldEmptyBGV;
                                                childTextControl.TextFields.Remove(childField, true);
                                                int deleteLength = DeleteBackgroundText(childTextControl, childFieldFirstLine, childField.Start, -1);
                                                fieldNextListEntry.realStart = fieldNextListEntry.realStart - deleteLength;
                                                delta = delta + deleteLength;
                                            }
                                            else if ((fieldOption = printField.GetFieldOption(FieldOptionName.LN)) != null)
                                            {
                                                fieldMode = FieldModeType.eFieldEmptyBGN;
                                                childTextControl.TextFields.Remove(childField, true);
                                                delta = delta + DeleteBackgroundText(childTextControl, childFieldFirstLine, childField.Start, 1);
                                            }
                                            else {
                                                fieldMode = FieldModeType.eFieldEmpty;
                                                childTextControl.TextFields.Remove(childField, true);
                                            }
                                        }
                                        else
                                        {
                                            fieldMode = FieldModeType.eFieldFull;
                                            childTextControl.TextFields.Remove(childField, true);
                                        }
                                    }
                                }
                                else
                                {
                                    // Delayed fields count as full, so a line holding one is not
                                    // flagged for deletion because of it.
                                    fieldMode = FieldModeType.eFieldFull;
                                }
                                if (remove)
                                {
                                    // Both flags use the same merge rules, so one field's mode can
                                    // change the line's and the row's state.
                                    EnterDeleteLine(fieldNextListEntry.designLine, fieldMode);
                                    if (isTable)
                                    {
                                        EnterDeleteRow(table.ID, cell.Row, fieldMode);
                                    }
                                }
                            }
                            else
                            {
                                // Unknown and unnamed fields still record their real lines, which
                                // keeps designRealLine complete, but they never flag a line.
                                REMOVE_LOGGER.DebugFormat("Unbekanntes Feld gelöscht: {0}", fieldName);
                                AddRealLine(childTextControl, fieldNextListEntry); 
                                childTextControl.TextFields.Remove(childField, true);
                            }
                        }
                        else
                        {
                            REMOVE_LOGGER.DebugFormat("Unbenanntes Feld ignoriert (text = {0})", childField.Text);
                            AddRealLine(childTextControl, fieldNextListEntry); 
                            childTextControl.TextFields.Remove(childField, true);
                        }
                    } // real
                    else
                    {
                        FieldModeType fieldMode = FieldModeType.eFieldEmpty;
                        string fieldName = childField.Name;
                        if (!string.IsNullOrEmpty(fieldName))
                        {
                            PrintField printField = printFieldManager.FieldDictionary[fieldName];
                            childTextControl.InputPosition = new InputPosition(fieldNextListEntry.realStart - 1);
                            Table table = childTextControl.Tables.GetItem();
                            TableCell cell = null;
                            bool isTable = table != null;
                            if (isTable)
                            {
                                if (!printField.empty)
                                {
                                    fieldMode = FieldModeType.eFieldFull;
                                }
                                cell = table.Cells.GetItem();
                                EnterDeleteRow(table.ID, cell.Row, fieldMode);
                            }
                        }
                    }
                }
                deleteLineFlags.Sort(new DeleteLineFlagLineCompare());
                deleteRowFlags.Sort(new DeleteLineFlagLineCompare());
            }
            catch (Exception ex)
            {
                REMOVE_LOGGER.Error(string.Format("Löschvorbereitung für {0} gescheitert!", control.name), ex);
                throw ex;
            }
        }

        /// <summary>
        /// Tab, line feed, vertical tab, form feed, carriage return and space.
        /// </summary>
        private bool IsExtWhite(char ch)
        {
            return (ch >= '\u0009' && ch <= '\u000D') || ch == '\u0020';
        }

        private bool IsWhite(char ch)
        {
            // Only tab and space, the blanks allowed between a field and its background text.
            return (ch == '\u0009' || ch == '\u0020');
        }

        /// <summary>
        /// Deletes the word next to a field in the given direction, with the blanks in between.
        /// Blanks are skipped first. If a line break character comes next, nothing is deleted.
        /// Otherwise the scan runs until the next whitespace or the line end. Going forward with
        /// blanks at offsets 4 and 5, a word at 6 and 7 and a space at 8, the length is 8 - 4 = 4
        /// and Select(start, 4) is cleared. The returned length lets PrepareRemove shift later
        /// positions.
        /// </summary>
        private int DeleteBackgroundText(ServerTextControl childTextControl, Line line, int start, int increment)
        {
            //ab start in Richtung increment muss der Hintergrundtext gelöscht werden
            string lineText = line.Text;
            int position = start - line.Start;
            // Going backward the scan stops at offset 0 without reading it, going forward it stops
            // at the line length.
            int end = (increment > 0 ? line.Length : 0);
            int test = 0; //0 kein test; 1 teststart; 2 test end
            while (position != end)
            {
                char ch = lineText[position];
                if (test == 0)
                {
                    if (!IsWhite(ch))
                    {
                        test = 1;
                        if (IsExtWhite(ch)) //start mit externem whitespace, dh. da ist nix
                        {
                            test = 0;
                            break;
                        }
                    }
                }
                else
                {
                    if (IsExtWhite(ch))
                    {
                        test = 2;
                        break;
                    }
                }

                position += increment;
            }
            int deleteLength = 0;
            if (test > 0)
            {
                if (increment > 0)
                {
                    deleteLength = position - (start - line.Start);
                    childTextControl.Select(start, deleteLength);
                }
                else
                {
                    deleteLength = start - line.Start - position;
                    childTextControl.Select(start - deleteLength, deleteLength);
                }
                childTextControl.Selection.Text = "";   //lösche den hintergrund
            }
            return deleteLength;
        }

        /// <summary>
        /// Records or merges the mode of a design line; eFieldNoDelete is ignored, and the
        /// background variants are stored as eFieldEmpty. A stored eFieldLineDelete is final.
        /// Otherwise an incoming Empty or LineDelete mode replaces the stored one, and a Full mode
        /// never overrides an existing entry. New entries go to the front of the list.
        /// </summary>
        private void EnterDeleteLine(int line, FieldModeType fieldMode)
        {
            if (fieldMode != FieldModeType.eFieldNoDelete)
            {
                if (fieldMode == FieldModeType.eFieldEmptyBGV || fieldMode == FieldModeType.eFieldEmptyBGN)
                {
                    fieldMode = FieldModeType.eFieldEmpty;
                }
                DeleteLineFlag deleteLineFlag = null;
                foreach (DeleteLineFlag df in deleteLineFlags)
                {
                    if (df.line == line)
                    {
                        deleteLineFlag = df;
                        break;
                    }
                }
                if (deleteLineFlag != null)
                {
                    if (deleteLineFlag.fieldMode != FieldModeType.eFieldLineDelete)
                    {
                        if (fieldMode == FieldModeType.eFieldEmpty || fieldMode == FieldModeType.eFieldLineDelete)
                        {
                            deleteLineFlag.fieldMode = fieldMode;
                        }
                    }
                }
                else
                {
                    deleteLineFlag = new DeleteLineFlag();
                    deleteLineFlag.line = line;
                    deleteLineFlag.fieldMode = fieldMode;
                    deleteLineFlags.Insert(0, deleteLineFlag);

                }
                LOGGER.DebugFormat("EnterDeleteLine für {0} mit {1} ergibt {2}", line, fieldMode, deleteLineFlag.fieldMode);
            }
        }

        /// <summary>
        /// Works like EnterDeleteLine, but the key is a table ID and row index instead of a design
        /// line.
        /// </summary>
        private void EnterDeleteRow(int tableId, int row, FieldModeType fieldMode)
        {
            if (fieldMode != FieldModeType.eFieldNoDelete)
            {
                if (fieldMode == FieldModeType.eFieldEmptyBGV || fieldMode == FieldModeType.eFieldEmptyBGN)
                {
                    fieldMode = FieldModeType.eFieldEmpty;
                }
                DeleteLineFlag deleteLineFlag = null;
                foreach (DeleteLineFlag df in deleteRowFlags)
                {
                    if (df.parent == tableId && df.line == row)
                    {
                        deleteLineFlag = df;
                        break;
                    }
                }
                if (deleteLineFlag != null)
                {
                    if (deleteLineFlag.fieldMode != FieldModeType.eFieldLineDelete)
                    {
                        if (fieldMode == FieldModeType.eFieldEmpty || fieldMode == FieldModeType.eFieldLineDelete)
                        {
                            deleteLineFlag.fieldMode = fieldMode;
                        }
                    }
                }
                else
                {
                    deleteLineFlag = new DeleteLineFlag();
                    deleteLineFlag.parent = tableId;
                    deleteLineFlag.line = row;
                    deleteLineFlag.fieldMode = fieldMode;
                    deleteRowFlags.Insert(0, deleteLineFlag);
                }
            }
        }
        #endregion Felder entfernen

        /// <summary>
        /// Rückgabe der Seite, auf der sich die Daten aus dem Bezug befinden.
        /// </summary>
        /// <param name="relationFieldName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private int GetRelationValue(string relationFieldName, object value)
        {
            int result = 0;
            if (relationValues.ContainsKey(relationFieldName))
            {
                Dictionary<object, int> keyValues = relationValues[relationFieldName];
                if (keyValues.ContainsKey(value))
                {
                    result = keyValues[value];
                    RELATION_LOGGER.DebugFormat("Bezugswert gefunden für {0} ({1}): {2}", relationFieldName, value, result);
                }
                else
                {
                    RELATION_LOGGER.WarnFormat("Kein Bezugswert gefunden für: {0} ({1})", relationFieldName, value);
                }
            }
            else
            {
                RELATION_LOGGER.WarnFormat("Kein Bezugswert gefunden für: {0}", relationFieldName);
            }
            return result;
        }
        /// <summary>
        /// speichern, auf welcher Seite sich bestimmte Einträge befinden.
        /// </summary>
        /// <param name="relationFieldName"></param>
        /// <param name="value"></param>
        /// <param name="page"></param>
        private void SetRelationValue(string relationFieldName, object value, int page)
        {
            Dictionary<object, int> keyValues = null;
            if (value != null)
            {
                if (relationValues.ContainsKey(relationFieldName))
                {
                    keyValues = relationValues[relationFieldName];
                }
                else
                {
                    keyValues = new Dictionary<object, int>();
                    relationValues.Add(relationFieldName, keyValues);
                }
                if (keyValues.ContainsKey(value))
                {
                    int oldPage = keyValues[value];
                    RELATION_LOGGER.WarnFormat("Bezugswert {1} für {0} bereits gesetzt: {2} jetzt: {3}", relationFieldName, value, oldPage, page);
                }
                else
                {
                    keyValues.Add(value, page);
                }
                RELATION_LOGGER.DebugFormat("Bezugswert gesetzt für {0} ({1}): {2}", relationFieldName, value, page);
            }
        }

        /// <summary>
        /// Einstellung der Seitenmaße.
        /// </summary>
        /// <param name="userReport"></param>
        /// <param name="textControl"></param>
        /// <param name="user"></param>
        /// <param name="errors"></param>
        public static void AdjustPage(TextControl.TPREdit.Xml.UserReport userReport, ServerTextControl textControl, bool user, List<string> errors)
        {
            TextControl.Xml.Page page = new TextControl.Xml.Page();
            page.size = (user && userReport.User.format.page.size != null) ? userReport.User.format.page.size : userReport.System.format.page.size;
            page.margin = (user && userReport.User.format.page.margin != null) ? userReport.User.format.page.margin : userReport.System.format.page.margin;
            page.headerFooterDistance = (user && userReport.User.format.page.headerFooterDistance != null) ? userReport.User.format.page.headerFooterDistance : userReport.System.format.page.headerFooterDistance;

            TextControlUtils.AdjustPage(userReport.SystemName, textControl, page, errors);
        }

        /// <summary>
        /// Einstellung der Seitenmaße.
        /// </summary>
        /// <param name="userReport"></param>
        /// <param name="textControl"></param>
        /// <param name="user"></param>
        /// <param name="errors"></param>
        public static void AdjustPage(TextControl.TPREdit.Xml.UserReport userReport, TXTextControl.TextControl textControl, bool user, List<string> errors) {
			TextControl.Xml.Page page = new TextControl.Xml.Page();
            page.size = (user && userReport.User.format.page.size != null) ? userReport.User.format.page.size : userReport.System.format.page.size;
            page.margin = (user && userReport.User.format.page.margin != null) ? userReport.User.format.page.margin : userReport.System.format.page.margin;
            page.headerFooterDistance = (user && userReport.User.format.page.headerFooterDistance != null) ? userReport.User.format.page.headerFooterDistance : userReport.System.format.page.headerFooterDistance;

			TextControlUtils.AdjustPage(userReport.SystemName, textControl, page, errors);
		}

        /// <summary>
        /// Records which real lines a field occupies, from the line holding its first character to
        /// the line holding its last. A written value that wraps therefore adds several real lines
        /// to one design line. A warning is logged when the field's current Start differs from the
        /// realStart tracked in fieldList.
        /// </summary>
        private void AddRealLine(ServerTextControl childTextControl, FieldList fieldListEntry)
        {
            TextField textField = fieldListEntry.textField;
            int realStart = fieldListEntry.realStart;
            if (textField.Start >= 0 && textField.Start != fieldListEntry.realStart)
            {
                REMOVE_LOGGER.WarnFormat("AddRealLine: realStart differs for {0}: {1} - {2}", textField.Name, textField.Start, fieldListEntry.realStart);
            }
            Line beginLine = childTextControl.Lines.GetItem(realStart - 1);
            int beginLineIndex = beginLine.Number;
            Line endLine = childTextControl.Lines.GetItem(realStart + textField.Length - 1);
            int endLineIndex = endLine.Number;
            REMOVE_LOGGER.DebugFormat("AddRealLine: Feld {0} (Start: {4}, Length: {5}), Designzeile {1}, reale Zeilen {2}-{3}", textField.Name, fieldListEntry.designLine, beginLineIndex, endLineIndex, textField.Start, textField.Length);
            AddRealLine(fieldListEntry.designLine, beginLineIndex, endLineIndex);
        }

        /// <summary>
        /// Adds the lines start to end to the design line's list, skipping lines already present.
        /// RemoveEmptyLines takes the first and last entries of this list as the range to delete.
        /// </summary>
        private void AddRealLine(int designLine, int start, int end)
        {
            List<int> lines = null;
            if (designRealLine.ContainsKey(designLine))
            {
                lines = designRealLine[designLine];
            }
            else
            {
                lines = new List<int>();
                designRealLine.Add(designLine, lines);
            }
            for (int line = start; line <= end; line++)
            {
                if (!lines.Contains(line))
                {
                    lines.Add(line);
                }
            }
        }

        /// <summary>
        /// Writes copyText into every field named "Kopie" or "Copy", in the body and in all headers
        /// and footers of every section. PostProcessing empties these fields in the preview, so
        /// callers must set them again after that.
        /// </summary>
        public static void SetCopyField(ServerTextControl textControl, string copyText)
        {
            //1. Textfelder
            foreach (TextField texField in textControl.TextFields)
            {
                string name = texField.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    if ("Kopie".Equals(name) || "Copy".Equals(name))
                    {
                        //Kopie-Feld gefunden
                        texField.Text = copyText;
                        LOGGER.DebugFormat("Kopie-Feld gefunden: {0}", name);
                    }
                }
            }

            //2. HeaderFooter-Textfelder
            foreach (Section section in textControl.Sections)
            {
                foreach (HeaderFooter headerFooter in section.HeadersAndFooters)
                {
                    // Copied into a list the same way as the other header and footer loops,
                    // although only the field text changes here.
                    List<TextField> textFields = new List<TextField>();
                    foreach (TextField texField in headerFooter.TextFields) {
                        textFields.Add(texField);
                    }
                    
                    foreach (TextField texField in textFields)
                    {
                        string name = texField.Name;
                        if (!string.IsNullOrEmpty(name))
                        {
                            if ("Kopie".Equals(name) || "Copy".Equals(name))
                            {
                                //Kopie-Feld gefunden
                                texField.Text = copyText;
                                LOGGER.DebugFormat("Kopie-Feld gefunden: {0}", name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first copy field found. Headers and footers are searched only when
        /// the body has none, and the nested breaks end both header and footer loops once one
        /// matches.
        /// </summary>
        public static bool ContainsCopyField(ServerTextControl textControl)
        {
            bool result = false;

            //1. Textfelder
            foreach (TextField texField in textControl.TextFields)
            {
                string name = texField.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    if ("Kopie".Equals(name) || "Copy".Equals(name))
                    {
                        //Kopie-Feld gefunden
                        result = true;
                        LOGGER.DebugFormat("Kopie-Feld gefunden: {0}", name);
                        break;
                    }
                }
            }

            if (!result)
            {
                //2. HeaderFooter-Textfelder
                foreach (Section section in textControl.Sections)
                {
                    foreach (HeaderFooter headerFooter in section.HeadersAndFooters)
                    {
                        List<TextField> textFields = new List<TextField>();
                        foreach (TextField texField in headerFooter.TextFields)
                        {
                            textFields.Add(texField);
                        }

                        foreach (TextField texField in textFields)
                        {
                            string name = texField.Name;
                            if (!string.IsNullOrEmpty(name))
                            {
                                if ("Kopie".Equals(name) || "Copy".Equals(name))
                                {
                                    //Kopie-Feld gefunden
                                    result = true;
                                    LOGGER.DebugFormat("Kopie-Feld gefunden: {0}", name);
                                    break;
                                }
                            }
                        }

                        if (result)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Visits the first page of every section, which is the page where its section number
        /// changes, and lets each of its four header and footer kinds renumber their page number
        /// fields.
        /// </summary>
        private void ApplyPageOffset(ServerTextControl textControl)
        {
            int startPage = parameters.PageFrom + parameters.SeitenOffset - 1;
            int lastSection = -1;
            foreach (TXTextControl.Page page in textControl.GetPages())
            {
                if (page.Section != lastSection)
                {
                    bool replaced = false;
                    Section section = textControl.Sections[page.Section];
                    HeaderFooter headerFooter = section.HeadersAndFooters.GetItem(HeaderFooterType.FirstPageHeader);
                    replaced = ApplyPageOffset(textControl, section, page, headerFooter) || replaced;
                    headerFooter = section.HeadersAndFooters.GetItem(HeaderFooterType.FirstPageFooter);
                    replaced = ApplyPageOffset(textControl, section, page, headerFooter) || replaced;
                    headerFooter = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
                    replaced = ApplyPageOffset(textControl, section, page, headerFooter) || replaced;
                    headerFooter = section.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
                    replaced = ApplyPageOffset(textControl, section, page, headerFooter) || replaced;
                    lastSection = section.Number;
                }
            }
        }

        /// <summary>
        /// Makes the section restart its numbering at the document page where it begins, shifted by
        /// PageFrom and SeitenOffset. With PageFrom 1 and offset 0, startPage is 0, and a section
        /// starting on page 5 (NumberInSection 1) gets StartNumber 0 + 5 - 0 = 5. With offset 10 it
        /// gets 15. Headers and footers without page number fields leave the section unchanged and
        /// return false.
        /// </summary>
        private bool ApplyPageOffset(ServerTextControl textControl, Section section, TXTextControl.Page page, HeaderFooter headerFooter)
        {
            bool replaced = false;
            if (headerFooter != null)
            {
                if (headerFooter.PageNumberFields.Count > 0)
                {
                    int startPage = parameters.PageFrom + parameters.SeitenOffset - 1;
                    section.Format.RestartPageNumbering = true;
                    foreach (PageNumberField pageField in headerFooter.PageNumberFields)
                    {
                        pageField.StartNumber = startPage + page.Number - (page.NumberInSection - 1);
                        replaced = true;
                    }
                }
            }
            return replaced;
        }

    }
}
