/*
 * Holds the state of one loaded report and runs the operations that a bit-flag mask selects. The
 * state covers the system and user report definitions, the effective text of each control, the
 * overall view and preview documents, dirty tracking, and the error and hint lists. Process runs
 * the steps in a fixed order: load, overall view, preview, print, file export, data export, save,
 * export, database import, convert. Each step runs only while the steps before it succeeded and no
 * cancellation is pending. Every load path ends in LoadReport, which rebuilds the print fields,
 * fills controlDataDictionary and picks the watermark. The class also serves as status adapter and
 * cancellation source for Print and Printing, so their progress reaches the BackgroundWorker and
 * they poll the shared cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;
using TextControl.Common;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.External;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Print.PrintAdapter;
using TextControl.TPREdit.RLV;
using TextControl.TPREdit.Xml;
using TXTextControl;

namespace TextControl.TPREdit {
    /// <summary>
    /// The edit mode from RuntimeConfig decides most behaviour. Below Entwickler the user report
    /// overrides the system report, and edits go to user copies of controls. In Entwickler mode
    /// only the system report is read and written.
    /// </summary>
    public class DataModel : IStatusAdapter, ICancellation {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(typeof(DataModel));
        private static readonly log4net.ILog FILE_LOGGER = log4net.LogManager.GetLogger(typeof(DataModel)+".File");
        /// <summary>
        /// Only CreateExport reads this flag, and the shown code never changes it from true. When
        /// true, the original is saved to exportPath and a marked copy goes to a separate "-Kopie"
        /// file. When false, the copies are appended as extra sections to the one exported
        /// document.
        /// </summary>
        private bool EXPORT_DISCRETE_COPY = true;

        /// <summary>
        /// Each flag is a distinct power of two. Callers OR them into one mask, and Process tests
        /// each bit with &amp;, for example LOAD | PREVIEW | PRINT = 1 + 4 + 8 = 13.
        /// </summary>
        public const int LOAD                   = 1;
        public const int OVERALL_VIEW           = 2;
        public const int PREVIEW                = 4;
        public const int PRINT                  = 8;
        public const int FILEEXPORT             = 16;
    	public const int CLOSE			        = 32;
        public const int SAVE                   = 64;
        public const int IMPORTDB               = 128;
        public const int DATAEXPORT             = 256;
        public const int CONVERT                = 512;
        public const int EXPORT                 = 1024;
        /// <summary>
        /// PREVIEW_PARTIAL only changes the PREVIEW step, as the PrintPartial setting. SAVE_ZERO
        /// only changes how Export treats an empty user report.
        /// </summary>
        public const int PREVIEW_PARTIAL        = 4096;
        public const int SAVE_ZERO              = 8192;

        /// <summary>
        /// CONVERT_ALL changes which filter argument ConvertAll passes to the database query.
        /// LOAD_DB makes Load and ConvertAll read reports from the database instead of from files.
        /// </summary>
        public const int CONVERT_ALL            = 16384;
        public const int LOAD_DB                = 32768;

        public const string EXT_DATAFILE         = ".RTX-DAT";
        /// <summary>
        /// NAME_OVERALLVIEW is the dirty-tracking key for the combined overall view document, kept
        /// apart from the control names. Both names are also passed as the document name to
        /// TextControlUtils.SetData and GetData.
        /// </summary>
        public const string NAME_OVERALLVIEW     = "Gesamt";
        public const string NAME_PREVIEW         = "Vorschau";

        /// <summary>
        /// CreateOverallView fills this buffer. It holds one section per control shown in the
        /// overall view, numbered from 1. CommitChangesOverallView and RollbackChangeOverallView
        /// read and rewrite it.
        /// </summary>
        private byte[] overallViewData = null;
        /// <summary>
        /// CreatePreview sets this buffer only when printing returns a result. PrintPreview and
        /// CreateExport load it, so PREVIEW must have run before PRINT or FILEEXPORT.
        /// </summary>
        private byte[] previewData = null;
        /// <summary>
        /// Holds the text of the last progress report. Process also sets it directly before each
        /// step.
        /// </summary>
        private string state = null;

        // Inputs
        private string currentDocument = null;
        /// <summary>
        /// Target folder for saving. Clear resets it to the configured output path. Loading an RTX
        /// file points it at that file's folder, and a successful SaveAs moves it to the folder it
        /// saved into.
        /// </summary>
        private string outputPath = null;
        /// <summary>
        /// CreateExport and CreateDataFile use this as a file path. ConvertAll uses it as the root
        /// folder for its output and log files.
        /// </summary>
        private string exportPath = null;
        private StreamType exportType = StreamType.InternalUnicodeFormat;
        private bool saved = false;
        /// <summary>
        /// Pairs the system report (the full control list) with the user report (the per-control
        /// overrides). It is null until a load assigns it.
        /// </summary>
        private UserReport userReport = null;
        private Watermark watermark = null;
        /// <summary>
        /// Both the constructor and the RuntimeConfig property set this. Clear, the load paths and
        /// every edit-mode check read it.
        /// </summary>
        RuntimeConfig runtimeConfig = null;

        // Ergebnis des Drucks
        private Parameters printParameters = null;
        /// <summary>
        /// PrintPreview creates these settings on first use and then reuses them. Copies are
        /// changed temporarily during a print run and restored afterwards.
        /// </summary>
        private PrinterSettings printerSettings = null;
        private System.ComponentModel.BackgroundWorker backgroundWorker = null;
        private List<ControlUsage> controlUsages = null;
        private Dictionary<string, Xml.ControlOptions> dynamicControlOptions = null;
        /// <summary>
        /// Errors and hints accumulate across calls. Process clears both at its start, and
        /// CreatePreview and CreateDataFile clear the error list themselves.
        /// </summary>
        List<string> errors = new List<string>();
        List<string> hints = new List<string>();

        /// <summary>
        /// Maps each control name to its effective binary data: the user data when it applies,
        /// after normalisation in CreateControlList. UpdateControl and RemoveUserData keep it
        /// current. CreateOverallView reads it with the indexer, so every system control needs an
        /// entry.
        /// </summary>
        private Dictionary<string, byte[]> controlDataDictionary = new Dictionary<string, byte[]>();

        /// <summary>
        /// The plain flag marks changes that belong to no control. The dictionary is keyed by
        /// control name or NAME_OVERALLVIEW. For the overall view its list holds the dirty section
        /// numbers, counted from 1; for a control it may stay empty, because presence of the key
        /// alone means dirty.
        /// </summary>
        private bool dirty = false;
        private Dictionary<string, List<int>> controlSectionDirty = new Dictionary<string, List<int>>();
        PrintFieldManager printFieldManager = new PrintFieldManager();

        /// <summary>
        /// Only stores the configuration. outputPath stays null until Clear or a load sets it.
        /// </summary>
        public DataModel(RuntimeConfig runtimeConfig) { 
            this.runtimeConfig = runtimeConfig;
        }

        /// <summary>
        /// Resets the per-document state. Load calls this after a failed load. The errors and hints
        /// lists, the plain dirty flag, saved, exportPath, printerSettings and the configuration
        /// are kept, so a caller can still read why the load failed.
        /// </summary>
        public void Clear() {
            exportType = StreamType.InternalUnicodeFormat;
            currentDocument = null;
            outputPath = runtimeConfig.outputPath;
            userReport = null;
            controlDataDictionary.Clear();
            controlSectionDirty.Clear();
            controlUsages = null;
            dynamicControlOptions = null;
            printFieldManager.Clear();

            printParameters = null;
            overallViewData = null;
            previewData = null;
            state = null;

            backgroundWorker = null;

            // Resetting the flag here keeps a cancellation from a previous run from stopping the
            // next one.
            cancel = false;
            watermark = null;
        }

        public Dictionary<string,Xml.ControlOptions> DynamicControlOptions { 
            get { return dynamicControlOptions; } 
            set { dynamicControlOptions = value; }
        }

        public bool Saved { get { return saved; } set { saved = value; } }
        public Watermark Watermark { get => watermark; set => watermark = value; }
        public string CurrentDocument { get { return currentDocument; } set { currentDocument = value; } }
        public string OutputPath { get { return outputPath; } set { outputPath = value; } }
        public string ExportPath { get { return exportPath; } set { exportPath = value; } }
        public StreamType ExportType { get { return exportType; } set { exportType = value; } }
        /// <summary>
        /// Picks the folder in this order: the folder part of currentDocument, then outputPath,
        /// then the system temp folder. For example, currentDocument "report.RTX" has an empty
        /// folder part, so outputPath is used if set. The "druckdb" database folder and the debug
        /// dump folder are both built under this path.
        /// </summary>
        public string GetDocumentPath()
        {
            string path = System.IO.Path.GetTempPath();
           if (!string.IsNullOrEmpty(currentDocument) && !string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(currentDocument)))
            {
                path = System.IO.Path.GetDirectoryName(currentDocument);
            } else if (!string.IsNullOrEmpty(outputPath))
            {
                path = outputPath;
            }

            return path;
        }
        /// <summary>
        /// This one flag is set through SetCancellationPending and read through
        /// IsCancellationPending. Clear resets it.
        /// </summary>
        bool cancel = false;

        public bool IsCancellationPending()
        {
            return cancel;
        }

        /// <summary>
        /// Setting true also reports progress -1 with a cancelled message. Setting false only
        /// resets the flag.
        /// </summary>
        public void SetCancellationPending(bool value)
        {
            cancel = value;
            if (value)
            {
                printProgress(-1, "Abgebrochen...");
            }
        }
        /// <summary>
        /// Stores the text in state and forwards it to the worker when one is attached. Without a
        /// worker the progress is only logged. Callers pass -1 where they know no percentage.
        /// BackgroundWorker.ReportProgress requires WorkerReportsProgress to be enabled on the
        /// worker.
        /// </summary>
        public void printProgress(int percent, string state)
        {
            LOGGER.DebugFormat("Fortschritt: {0} - {1}", percent, state);
            this.state = state;
            if (backgroundWorker != null)
            {
                backgroundWorker.ReportProgress(percent, state);
            }
            LOGGER.Debug(state);
        }
        public System.ComponentModel.BackgroundWorker BackgroundWorker { get { return backgroundWorker; } set { backgroundWorker = value; } }
        public PrinterSettings PrinterSettings { get { return printerSettings; } set { printerSettings = value; } }
        public Parameters PrintParameters { get { return printParameters; } set { printParameters = value; } }
        public List<ControlUsage> ControlUsages { get { return controlUsages; } set { controlUsages = value; } }
        /// <summary>
        /// Returns the system report's control list, which is the list the overall view and the
        /// control data are built from. It is null before a report is loaded.
        /// </summary>
        public List<Control> Controls { get { return userReport != null ? userReport.System.controls : null; } }
        public byte[] OverallViewData { get { return overallViewData; } set { overallViewData = value; } }
        public byte[] PreviewData { get { return previewData; } set { previewData = value; } }
        public List<String> Errors { get { return errors; } set { errors = value; } }
        public List<String> Hints { get { return hints; } set { hints = value; } }
        /// <summary>
        /// Delegates to the field manager, whose content RebuildFields replaces on every load.
        /// </summary>
        public Dictionary<string, PrintField> FieldDictionary { get { return printFieldManager.FieldDictionary; } set { printFieldManager.FieldDictionary = value; } }

        public UserReport UserReport { get { return userReport; } set { userReport = value; } }

        public RuntimeConfig RuntimeConfig { get { return runtimeConfig; } set { runtimeConfig = value; } }

        public string State { get { return state; } set { state = value; } }

        /// <summary>
        /// Looks the name up in the system report. A report must be loaded first, because
        /// userReport is used without a null check.
        /// </summary>
        public Control GetControl(string controlName) {
            return userReport.System.GetControl(controlName);
        }

        /// <summary>
        /// Looks the name up in the user report, where only overridden controls exist.
        /// </summary>
        public Control GetUserControl(string controlName) {
            return userReport.User.GetControl(controlName);
        }

        /// <summary>
        /// True as soon as any SetDirty overload has registered the name, even with an empty
        /// section list.
        /// </summary>
        public bool IsDirty(string controlName) {
            return controlSectionDirty.ContainsKey(controlName);
        }

        /// <summary>
        /// Combines the plain flag with the per-control entries, so a single dirty control or
        /// overall view section makes the model dirty.
        /// </summary>
        public bool IsDirty() {
            return dirty || controlSectionDirty.Count > 0;
        }

        public void SetDirty() {
            dirty = true;
        }
        public void SetDirty(bool value)
        {
            dirty = value;
        }

        /// <summary>
        /// Returns false when the name was not registered.
        /// </summary>
        public bool ClearDirty(string controlName) {
            return controlSectionDirty.Remove(controlName);
        }

        /// <summary>
        /// Resets both the flag and all per-control entries, and returns true in every case.
        /// </summary>
        public bool ClearDirty() {
            dirty = false;
            controlSectionDirty.Clear();
            return true;
        }

        /// <summary>
        /// Returns true only when the name is new. An existing section list is left as it is.
        /// </summary>
        public bool SetDirty(string controlName) {
            if (!controlSectionDirty.ContainsKey(controlName)) {
                controlSectionDirty.Add(controlName, new List<int>());
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the stored list itself, not a copy, so removals by the caller change the
        /// tracking state. RollbackChangeOverallView relies on this. Returns null when the name is
        /// not dirty.
        /// </summary>
        public List<int> GetDirtySections(string controlName)
        {
            if (controlSectionDirty.ContainsKey(controlName))
            {
                return controlSectionDirty[controlName];
            }
            return null;
        }
        /// <summary>
        /// Adds every missing number in the inclusive range from sectionStart to sectionEnd.
        /// Returns true when the name was new or at least one number was added. For example, with
        /// [2,3] stored, the range 3..5 adds 4 and 5 and returns true; repeating 2..3 returns
        /// false. A start greater than the end adds nothing.
        /// </summary>
        public bool SetDirty(string controlName, int sectionStart, int sectionEnd) {
            bool succeeded = false;
            List<int> sections = null;
            if (!controlSectionDirty.TryGetValue(controlName, out sections)) {
                sections = new List<int>();
                controlSectionDirty.Add(controlName, sections);
                succeeded = true;
            }

            for (int i = sectionStart; i <= sectionEnd; i++) {
                if (!sections.Contains(i)) {
                    sections.Add(i);
                    succeeded = true;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Loads each system control through one shared ServerTextControl, substitutes user data
        /// where it applies, and reads the result back. The dictionary therefore holds data in the
        /// form TextControlUtils.GetData produces, not the raw file content. Any failure is
        /// rethrown as an ApplicationException naming the control, which ends the load.
        /// </summary>
        private void CreateControlList() {
            int i = 0;
            // Below Entwickler mode, a control's user data replaces its system data when the user
            // version exists and holds data. In Entwickler mode only the system data is loaded.
            bool userEditMode = runtimeConfig.editMode < EditMode.Entwickler;
            controlDataDictionary.Clear();

            ServerTextControl tx = new ServerTextControl();
            tx.Create();
            // Each of size, margin and header/footer distance is taken from the user format
            // independently, falling back to the system value. This page is only passed to
            // ConvertFixedOnPageImages.
            TextControl.Xml.Page page = new TextControl.Xml.Page();
            page.size = userEditMode && userReport.User.format.page.size != null ? userReport.User.format.page.size : userReport.System.format.page.size;
            page.margin = userEditMode && userReport.User.format.page.margin != null ? userReport.User.format.page.margin : userReport.System.format.page.margin;
            page.headerFooterDistance = userEditMode && userReport.User.format.page.headerFooterDistance != null ? userReport.User.format.page.headerFooterDistance : userReport.System.format.page.headerFooterDistance;

            foreach(Control control in userReport.System.controls) {
                try {
                    // index counts every system control. Overall view section numbers count only
                    // the controls shown there, so the two numbers can differ.
                    control.index = i;

                    byte[] data = control.data;
                    
                    if (userEditMode) {
                        Control userControl = userReport.User.GetControl(control.name);
                        if (userControl!=null && userControl.data != null) {
                            data = userControl.data;
                        }
                    }
                    // The same control is reused for every control. SetData replaces its content,
                    // so nothing carries over between controls.
                    TextControlUtils.SetData( control.name, tx, data, errors);
                    TextControlUtils.ConvertFixedOnPageImages(tx, page, errors);
                    // When this setting is on, the content is saved as RTF and reloaded with
                    // MSWord field format before it is read back. The stored data is then whatever
                    // that round trip produces.
                    if (TextControlUtils.EnsureTXbyRTF)
                    {
                        string strValues;
                        LoadSettings loadSettings = new LoadSettings();
                        loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord;

                        tx.Save(out strValues, StringStreamType.RichTextFormat);
                        tx.Load(strValues, StringStreamType.RichTextFormat, loadSettings);
                    }
                    data = TextControlUtils.GetData(control.name, tx, errors);
                    // Dictionary.Add throws when two system controls share a name. The catch below
                    // turns that into the load error for the second one.
                    controlDataDictionary.Add(control.name, data);
                } catch (Exception ex) {
                    LOGGER.ErrorFormat("Fehler beim Laden von Textbaustein {0}: {1}", control.name, ex.Message);
                    throw new System.ApplicationException(String.Format("Fehler beim Laden von Textbaustein {0}: {1}", control.name, ex.Message), ex);
                }
                i++;
            }
            tx.Dispose();
        }

        /// <summary>
        /// Returns null both for an unknown name and for a control whose stored data is null.
        /// </summary>
        public byte[] GetControlData(string controlName) {
            byte[] data = null;
            if (!controlDataDictionary.TryGetValue(controlName, out data)) {
                data = null;
            }
            return data;
        }

        /// <summary>
        /// Writes the data both into the dictionary and onto the report control. The overall view
        /// then sees the same data that a later save writes.
        /// </summary>
        public void UpdateControl(string controlName, byte[] data) {
            Control systemControl = userReport.System.GetControl(controlName);
            Control control = systemControl;
            // Below Entwickler mode, edits go to a user copy of the control, which is created on the
            // first change from the system control. In Entwickler mode the system control itself is
            // changed.
            if (runtimeConfig.editMode < EditMode.Entwickler) {
                // Benutzerversion anlegen oder holen
                Control userControl = userReport.User.GetControl(controlName);
                // The user copy starts as a copy of the system control and is added to the user
                // report. Export then sees a non-empty user report and writes the user file.
                if (userControl == null) {
                    userControl = new Control(systemControl);
                    userReport.User.controls.Add(userControl);
                    LOGGER.DebugFormat("UpdateControl: Benutzercontrol angelegt: {0}", userControl.name);
                }
                // This is a reference comparison. It switches the write target to the user copy.
                if (systemControl != userControl) {
                    control = userControl;
                }
            }
            // The dictionary entry always follows the edit, in every mode, so GetControlData
            // returns the new data at once.
            controlDataDictionary[controlName] = data;
            control.data = data;
        }

        /// <summary>
        /// Drops the user data for one control. The user copy is removed entirely only when it
        /// carries no options as well, so user options survive a data reset. Returns false,
        /// changing nothing, when no user copy exists.
        /// </summary>
        public bool RemoveUserData(string controlName) {
            bool result = false;
            Control userControl = userReport.User.GetControl(controlName);
            if (userControl != null) {
                LOGGER.DebugFormat("Inhalt von Textbaustein '{0}' zurückgesetzt", controlName);
                userControl.data = null;
                if (userControl.controlOptions == null) {
                    LOGGER.DebugFormat("Benutzerinstanz von Textbaustein '{0}' gelöscht", controlName);
                    userReport.User.controls.Remove(userControl);
                }
                // Auf die Systemversion zurücksetzen
                controlDataDictionary[controlName] = userReport.System.GetControl(controlName).data;
                ClearDirty(controlName);
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Mirrors RemoveUserData for options. The user copy is removed only when it has no data
        /// either. The dictionary and dirty state stay as they are, because the text does not
        /// change.
        /// </summary>
        public bool RemoveUserOptions(string controlName) {
            bool result = false;
            Control userControl = userReport.User.GetControl(controlName);
            if (userControl != null)
            {
                LOGGER.DebugFormat("Optionen von Textbaustein '{0}' zurückgesetzt", controlName);
                userControl.controlOptions = null;
                if (userControl.data == null)
                {
                    LOGGER.DebugFormat("Benutzerinstanz von Textbaustein '{0}' gelöscht", controlName);
                    userReport.User.controls.Remove(userControl);
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Derives the system and user file names from the document name. Both files are read from
        /// the document's folder, so the document itself need not be either of them. The system
        /// file is required. The user file is optional and skipped when empty. On success
        /// LoadReport finishes the load.
        /// </summary>
        public bool LoadRtx(String documentFileName) {
            bool success = true;

            // The new report object replaces the current one before anything is read, so a failed
            // load no longer shows the previous report. Load then calls Clear.
            userReport = new UserReport();

            userReport.SystemName = UserReport.GetSystemReportName(documentFileName);
            userReport.UserName = UserReport.GetUserReportName(documentFileName);

            // This mode check is the opposite of the one in CreateControlList. The user file is
            // read only below Entwickler mode; otherwise User keeps what the new UserReport starts
            // with.
            bool entwicklerMode = runtimeConfig.editMode >= EditMode.Entwickler;
            string directory = System.IO.Path.GetDirectoryName(documentFileName);
            string systemFilename = directory + System.IO.Path.DirectorySeparatorChar + userReport.SystemFileName;
            string userFilename = directory + System.IO.Path.DirectorySeparatorChar + userReport.UserFileName;

            if (!System.IO.File.Exists(systemFilename)) {
                LOGGER.ErrorFormat("Notwendiger Systemreport nicht vorhanden: {0}", systemFilename);
                errors.Add(string.Format("Notwendiger Systemreport nicht vorhanden: {0}", systemFilename));
                // A missing system file only marks failure. The user file is still read, but
                // LoadReport is skipped.
                success = false;
            } else {
                LOGGER.DebugFormat("System-RTX laden: {0}", systemFilename);
                userReport.System = XmlFactory.LoadFromFile<Report>(systemFilename);
            }

            if (!entwicklerMode) {
                // Zusatzfile, falls vorhanden, einlesen
                if (System.IO.File.Exists(userFilename)) {
                    long length = new System.IO.FileInfo(userFilename).Length;
                    // A zero-length user file counts as no user data. Export writes such files
                    // under SAVE_ZERO, and here User keeps its initial content.
                    if (length > 0) {
                        LOGGER.DebugFormat("User-RTX laden: {0}", userFilename);
                        userReport.User = XmlFactory.LoadFromFile<Report>(userFilename);
                    } else {
                        LOGGER.DebugFormat("User-RTX ist leer: {0}", userFilename);
                    }
                } else {
                    LOGGER.DebugFormat("User-RTX nicht vorhanden: {0}", userFilename);
                }
            }

            if (success) {
                success = LoadReport(documentFileName, userReport);
            }

            return success;
        }

        /// <summary>
        /// Builds the report from an RLV file through Import. Import errors are added to the error
        /// list but do not stop the load. Only LoadReport decides success.
        /// </summary>
        public bool LoadRlv(String documentFileName) {
            bool success = true;
            Import import = new Import();
            UserReport userReport = import.ReadRlv(runtimeConfig, documentFileName);
            if (import.ImportErrors.Count > 0) {
                errors.AddRange(import.ImportErrors);
            }
            success = LoadReport(documentFileName, userReport);
            return success;
        }

        /// <summary>
        /// Reads the report from the "druckdb" folder under GetDocumentPath. As with files, import
        /// errors are collected and LoadReport decides the result.
        /// </summary>
        public bool LoadRlvDatabase(String reportName) {
            bool success = true;
            Import import = new Import();
            UserReport userReport = import.ReadRlvDatabase(runtimeConfig, GetDocumentPath() + System.IO.Path.DirectorySeparatorChar + "druckdb", reportName);
            if (import.ImportErrors.Count > 0) {
                errors.AddRange(import.ImportErrors);
            }
            success = LoadReport(reportName, userReport);
            return success;
        }

        /// <summary>
        /// Maps an overall view section number, counted from 1, back to its control. It counts only
        /// the controls that CreateOverallView includes. For example, with A and C design-visible,
        /// B not, and overallViewDesignVisible set, section 2 is C. Returns null for 0, negative
        /// numbers or numbers past the last shown control.
        /// </summary>
        public TextControl.TPREdit.Xml.Control GetOverallViewControl(int section) {
            Xml.Control result = null;
            int i = 0;
            foreach (Xml.Control control in userReport.System.controls) {
                if (!runtimeConfig.overallViewDesignVisible || control.designVisible) {
                    i++;
                    if (i == section) {
                        result = control;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes edited overall view sections back into their controls. For each dirty section it
        /// cuts out the text after the header line, flattens any extra sections in it, then stores
        /// the result with UpdateControl and marks that control dirty. Afterwards the overall view
        /// is no longer dirty. Section numbers must follow the same control order and visibility
        /// filter as CreateOverallView.
        /// </summary>
        public void CommitChangesOverallView() {
            if (IsDirty(NAME_OVERALLVIEW)) {
                SaveSettings saveSettings = new SaveSettings();
                ServerTextControl stxTarget = new ServerTextControl();
                ServerTextControl stxSection = new ServerTextControl();
                stxTarget.Create();
                stxSection.Create();
                TextControlUtils.SetData(NAME_OVERALLVIEW, stxTarget, overallViewData, errors);
                int i = 0;
                // IsDirty above guarantees the key exists, so this list is not null.
                List<int> sections = GetDirtySections(NAME_OVERALLVIEW);
                foreach (Xml.Control control in Controls) {
                    if (!runtimeConfig.overallViewDesignVisible || control.designVisible) {
                        i++;
                        if (sections.Contains(i)) {
                            // Sections are looked up by their number starting at 1, which matches
                            // the counter i.
                            Section section = stxTarget.Sections[i];
                            Line line = stxTarget.Lines.GetItem(section.Start);
                            int sectionLength = section.Length - line.Length + 1;
                            stxTarget.Select(section.Start + line.Length - 1, sectionLength);
                            byte[] sectionData = null;
                            stxTarget.Selection.Save(out sectionData, BinaryStreamType.InternalUnicodeFormat, saveSettings);

                            TextControlUtils.SetData(control.name, stxSection, sectionData, errors);
                            // When the cut-out content has more than one section, each section
                            // after the first gets an edit two positions before its start. A
                            // newline is inserted there, then a one-character selection is set to
                            // empty text. The loop runs from the last section backwards, so
                            // positions of earlier sections stay valid while later ones are
                            // edited.
                            int sectionCount = stxSection.Sections.Count;
                            while (sectionCount > 1) {
                                Section blockSection = stxSection.Sections[sectionCount];
                                sectionCount--;
                                int start = blockSection.Start - 2;
                                stxSection.InputPosition = new InputPosition(start, TextFieldPosition.OutsideTextField);
                                stxSection.Selection.Start = start;
                                stxSection.Selection.Length = 0;
                                stxSection.Selection.Text = "\n";
                                stxSection.Selection.Length = 1;
                                stxSection.Selection.Text = "";

                            }
                            stxSection.Save(out sectionData, BinaryStreamType.InternalUnicodeFormat, saveSettings);

                            UpdateControl(control.name, sectionData);
                            // Marks the control itself as changed, so IsDirty(name) and a save see
                            // the new content.
                            SetDirty(control.name);
                        }
                    }
                }
                stxSection.Dispose();
                stxTarget.Dispose();
                ClearDirty(NAME_OVERALLVIEW);
            }
        }

        /// <summary>
        /// Puts the control's current data back into one section of the overall view and drops that
        /// section's dirty mark. Text fields in the range are collected into a list first and
        /// removed afterwards, so the TextFields collection is not changed while it is being
        /// enumerated. The start and length follow the header-line rule used in
        /// CommitChangesOverallView.
        /// </summary>
        public void RollbackChangeOverallView(int sectionNumber, Xml.Control control) {
            ServerTextControl tempServerTextControl = new ServerTextControl();
            tempServerTextControl.Create();
            TextControlUtils.SetData(NAME_OVERALLVIEW, tempServerTextControl, overallViewData, errors);
            Section section = tempServerTextControl.Sections[sectionNumber];
            Line line = tempServerTextControl.Lines.GetItem(section.Start);
            int length = section.Length - line.Length + 1;
            int start = section.Start + line.Length - 1;
            int end = start + length;
            tempServerTextControl.Select(start, length);
            List<TextField> srcFields = new List<TextField>();
            foreach (TextField textField in tempServerTextControl.TextFields) {
                if (textField.Start >= start && textField.Start <= end) {
                    srcFields.Add(textField);
                }
            }
            foreach (TextField srcField in srcFields) {
                tempServerTextControl.TextFields.Remove(srcField, true);
            }

            LoadSettings loadSettings = new LoadSettings();
            loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord;
            // The content comes from the dictionary, so it is the control's last committed state,
            // not the text being edited.
            byte[] sectionData = GetControlData(control.name);
            tempServerTextControl.Select(start, length);
            tempServerTextControl.Selection.Load(sectionData, BinaryStreamType.InternalUnicodeFormat, loadSettings);
            overallViewData = TextControlUtils.GetData(control.name, tempServerTextControl, errors);

            // NAME_OVERALLVIEW must be dirty here, because the returned list is used without a
            // null check. List<int>.Remove removes by value, so sectionNumber is removed as a
            // number, not as a position.
            List<int> dirtySections = GetDirtySections(NAME_OVERALLVIEW);
            dirtySections.Remove(sectionNumber);
            if (dirtySections.Count == 0) {
                ClearDirty(NAME_OVERALLVIEW);
            }
            tempServerTextControl.Dispose();
        }

        /// <summary>
        /// Builds one document from all controls shown in the overall view. Each control gets a
        /// section starting on a new line, a header line, and then its data. The header is a
        /// highlighted field named "__SEKTION__" plus the control name, which cannot be edited or
        /// deleted, showing "name: description" and a tab. With no system controls the result and
        /// overallViewData are both null.
        /// </summary>
        public byte[] CreateOverallView() {
            byte[] result = null;
            overallViewData = null;
            if (userReport.System.controls.Count > 0) {
                LoadSettings loadSettings = new LoadSettings();
                loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord;

                ServerTextControl stx = new ServerTextControl();
                stx.Create();
                // The page layout is set from the report before content is added. The last
                // argument selects whether user page settings apply.
                TextControl.TPREdit.Print.Print.AdjustPage(userReport, stx, runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler, errors);
                // This is the position of the right tab stop that the tab in the header text jumps
                // to. For example, page width 210 with margins 25 and 20 gives 567 × (210 − 25 −
                // 20 − 1) / 10 = 9298.8, truncated to 9298.
                int tab = (int)((567.0 * (userReport.System.GetPageSize().width - userReport.System.GetPageMargin().left - userReport.System.GetPageMargin().right - 1) / 10.0));
                // start holds the character position where the current section's header paragraph
                // begins. The paragraph lookup below uses it to set that paragraph's tab stops.
                int start = 0;
                foreach (Xml.Control control in userReport.System.controls) {
                    if (!runtimeConfig.overallViewDesignVisible || control.designVisible) {
                        stx.InputPosition = new InputPosition(stx.Text.Length, TextFieldPosition.OutsideTextField);
                        // No break is added before the first section. Each later break adds one
                        // character, so start is moved past it.
                        if (start > 0) {
                            stx.Sections.Add(SectionBreakKind.BeginAtNewLine);
                            start++;
                        }
                        stx.InputPosition = new InputPosition(stx.Text.Length, TextFieldPosition.OutsideTextField);
                        TextControl.Xml.Font font = control.designVisible ? runtimeConfig.config.overallView.visible : runtimeConfig.config.overallView.invisible;
                        TextControlUtils.ApplyFont(stx.Selection, font);
                        string surrogate = control.name + ": " + control.description + "\t";
                        TextField surrogateField = new TextField();
                        surrogateField.Name = "__SEKTION__" + control.name;
                        surrogateField.Text = surrogate;
                        surrogateField.Deleteable = false;
                        surrogateField.Editable = false;
                        surrogateField.HighlightMode = HighlightMode.Always;
                        surrogateField.HighlightColor = Common.Utils.HIGHLIGHT_COLOR;
                        surrogateField.DoubledInputPosition = true;
                        stx.TextFields.Add(surrogateField);
                        stx.Selection.Text = "\n";
                        Paragraph paragraph = stx.Paragraphs.GetItem(start);
                        // The arrays hold 14 stops. Only the first two are used: a left tab at 567
                        // and the right tab computed above. The rest are set to 0.
                        int[] tabStopPositions = new int[14];
                        TabType[] tabTypes = new TabType[14];
                        for (int i = 13; i > 0; i--) {
                            tabStopPositions[i] = 0;
                            tabTypes[i] = TabType.LeftTab;
                        }
                        tabStopPositions[0] = 567;
                        tabTypes[0] = TabType.LeftTab;
                        tabStopPositions[1] = tab;
                        tabTypes[1] = TabType.RightTab;
                        paragraph.Format.TabPositions = tabStopPositions;
                        paragraph.Format.TabTypes = tabTypes;

                        stx.InputPosition = new InputPosition(stx.Text.Length, TextFieldPosition.OutsideTextField);
                        // The indexer throws if a control has no dictionary entry. After a
                        // successful load every system control has one.
                        byte[] data = controlDataDictionary[control.name];
                        // Empty data still leaves an empty section in place. The numbering then
                        // stays in step with GetOverallViewControl and CommitChangesOverallView.
                        if (data != null && data.Length > 0)
                            stx.Selection.Load(data, BinaryStreamType.InternalUnicodeFormat, loadSettings);
                        else
                            stx.Selection.Text = "";
                        // The next section's header paragraph starts where the loaded content
                        // ends.
                        start = stx.Selection.Start + stx.Selection.Length;
                    }
                }
                result = TextControlUtils.GetData(NAME_OVERALLVIEW, stx, errors);
                stx.Dispose();
            }
            overallViewData = result;
            return result;
        }

        /// <summary>
        /// Rebuilds the print fields from the configuration and the current report. User settings
        /// apply in every mode except Entwickler. This method and LoadReport, CreatePreview and the
        /// print and export code compare with != Entwickler, while CreateControlList,
        /// UpdateControl, LoadRtx, Export and ImportDB compare with &lt; or &gt;=. The two disagree
        /// for any mode ordered above Entwickler.
        /// </summary>
        public void RebuildFields() {
            printFieldManager.BuildFields(runtimeConfig.config, userReport, runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler, errors);
        }
        /// <summary>
        /// Accepts the report only when the user report names the same system report. On a match,
        /// the print fields are rebuilt before the control data is loaded. The watermark comes from
        /// the user report when user settings apply and it has one. The field is assigned even on a
        /// mismatch.
        /// </summary>
        private bool LoadReport(string documentFileName, Xml.UserReport userReport) {
            bool success = true;
            this.userReport = userReport;
            if (!userReport.SystemName.Equals(userReport.User.systemName)) {
                LOGGER.ErrorFormat("Systembericht und Benutzerbericht passen nicht zusammen: \n - System ist '{0}'\n - Benutzerbericht erwartet '{1}'", userReport.SystemName, userReport.User.systemName);
                errors.Add(string.Format("Systembericht und Benutzerbericht passen nicht zusammen:  \n - System ist '{0}'\n - Benutzerbericht erwartet '{1}'", userReport.SystemName, userReport.User.systemName));
                success = false;
            }
            if (success) {
                RebuildFields();
                CreateControlList();
                bool userEditMode = runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler;
                watermark = (userEditMode && userReport.User.watermark != null) ? userReport.User.watermark : userReport.System.watermark;
            }
            return success;
        }

        /// <summary>
        /// Runs the print engine to produce the preview document, with this model as its status
        /// adapter and cancellation source. When a current data document is configured, it becomes
        /// the XML data source. The preview, usages, parameters and dynamic options are stored only
        /// when a result comes back. Print errors and hints are added either way. The return value
        /// reflects only cancellation, not whether a preview was made.
        /// </summary>
        public bool CreatePreview(bool printPartial)
        {
            errors.Clear();
            previewData = null;
            printParameters = null;
            TextControl.TPREdit.Print.Print print = new TextControl.TPREdit.Print.Print();
            print.StatusAdapter = this;
            print.Cancellation = this;
            print.PrintPartial = printPartial;
            if (runtimeConfig.currentDataDocument != null)
            {
                print.PrintAdapter = new TextControl.TPREdit.Print.PrintAdapter.Xml(runtimeConfig.currentDataDocument);
            }
            bool userEditMode = runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler;
            byte[] result = print.PrintPreview(runtimeConfig, userReport, watermark, GetDocumentPath(), userEditMode);
            if (result != null) {
                previewData = result;
                controlUsages = print.ControlUsages;
                printParameters = print.Parameters;
                dynamicControlOptions = print.DynamicControlOptions;
            }
            if (print.PrintErrors.Count > 0) {
                errors.AddRange(print.PrintErrors);
            }
            if (print.Hints.Count > 0) {
                hints.AddRange(print.Hints);
            }
            return !IsCancellationPending();
        }

        /// <summary>
        /// Picks the loader from the upper-cased extension of currentDocument, which must be set.
        /// In database mode an empty extension counts as RLV. On failure Clear is called. Dirty
        /// sections are cleared in every case, so fresh content counts as unchanged, but the plain
        /// dirty flag is kept. The result is false when the load failed or a cancellation is
        /// pending.
        /// </summary>
        private bool Load(int flags) {
            bool success = true;
            String filenameExtension = System.IO.Path.GetExtension(currentDocument).ToUpper();
            String filename = System.IO.Path.GetFileNameWithoutExtension(currentDocument);
            String path = System.IO.Path.GetDirectoryName(currentDocument);
            bool loadFromDatabase = (flags & LOAD_DB) != 0;

            if (loadFromDatabase) {
                if (String.IsNullOrEmpty(filenameExtension) || filenameExtension.Equals(".RLV")) {
                    LOGGER.DebugFormat("RLV aus Datenbank öffnen: {0}", filename);
                    // An RLV read from the database is saved straight away into outputPath with
                    // the same flags. SaveAs records its own errors in Errors and does not change
                    // success.
                    success = LoadRlvDatabase(filename);
                    if (success) {
                        LOGGER.DebugFormat("Report nach Konvertierung bereitstellen: {0}", outputPath);
                        SaveAs(flags, outputPath);
                    }
                } else if (filenameExtension.Equals(".RTX")) {
                    LOGGER.DebugFormat("RTX aus Datenbank öffnen: {0}", filename);
                    // An RTX from the database is first written to the "druckdb" folder and then
                    // loaded from there like a file.
                    string rtxPath = GetDocumentPath() + System.IO.Path.DirectorySeparatorChar + "druckdb";
                    Database.GetDatabase(runtimeConfig).LoadRtxDatabase(runtimeConfig, rtxPath, filename);
                    string rtxFile = rtxPath + System.IO.Path.DirectorySeparatorChar + filename + ".RTX";
                    success = LoadRtx(rtxFile);
                } else {
                    LOGGER.DebugFormat("Unbekannter Dokumententyp: {0}", filenameExtension);
                    errors.Add(string.Format("Unbekannter Dokumententyp: {0}", filenameExtension));
                    success = false;
                }
            } else {
                if (filenameExtension.Equals(".RLV")) {
                    LOGGER.DebugFormat("RLV Datei öffnen: {0}", currentDocument);
                    success = LoadRlv(currentDocument);
                } else if (filenameExtension.Equals(".RTX")) {
                    LOGGER.DebugFormat("RTX Datei öffnen: {0}", currentDocument);
                    // Saving an RTX file goes back into its own folder. An RLV file leaves
                    // outputPath unchanged.
                    outputPath = System.IO.Path.GetDirectoryName(currentDocument);
                    success = LoadRtx(currentDocument);
                } else {
                    LOGGER.DebugFormat("Unbekannter Dokumententyp: {0}", filenameExtension);
                    errors.Add(string.Format("Unbekannter Dokumententyp: {0}", filenameExtension));
                    success = false;
                }
            }

            if (!success) {
                Clear();
            }
            controlSectionDirty.Clear();

            return success && !IsCancellationPending();
        }
        
        /// <summary>
        /// Saves the report into path. On success the model then refers to the user file there:
        /// currentDocument becomes that file, outputPath becomes path, saved is set and all dirty
        /// state is cleared. Export reports its own failures and returns false. This catch covers
        /// errors around it, such as a missing report.
        /// </summary>
        private void SaveAs(int flags, string path) {
            try {
                string exportFilename = path + System.IO.Path.DirectorySeparatorChar + UserReport.UserFileName;
                if(Export(flags, path)) {
                    currentDocument = exportFilename;
                    outputPath = path;
                    saved = true;
                    ClearDirty();
                }
            } catch (Exception ex) {
                string message = String.Format("Fehler beim Speichern: \n{0}", ex.Message);
                LOGGER.Error(message, ex);
                Errors.Add(message);
            }
        }

        /// <summary>
        /// Writes the system and user report files into path, following the edit-mode rules. It
        /// returns false and records the error when anything throws, so no partial state is
        /// reported as success.
        /// </summary>
        private bool Export(int flags, String path)
        {
            bool success = false;
            try
            {
                bool entwicklerMode = runtimeConfig.editMode >= EditMode.Entwickler;
                string systemFilename = path + System.IO.Path.DirectorySeparatorChar + userReport.SystemFileName;
                string userFilename = path + System.IO.Path.DirectorySeparatorChar + userReport.UserFileName;

                // The system report is written only in Entwickler mode, or when the file
                // does not exist yet. Lower modes never overwrite an existing system file.
                if (entwicklerMode || !System.IO.File.Exists(systemFilename)) {
                    XmlFactory.WriteToFile(userReport.System, systemFilename);
                    LOGGER.DebugFormat("RTX: Systembericht erfolgreich gespeichert: {0}", systemFilename);
                }

                // The user file is handled only below Entwickler mode. A non-empty user report is
                // written. An empty one becomes a zero-length file under SAVE_ZERO for a
                // non-system report, which LoadRtx then reads as no user data. Otherwise an
                // existing user file is deleted.
                if (!entwicklerMode) { 
                    if (!userReport.User.IsEmpty()) { 
                        XmlFactory.WriteToFile(userReport.User, userFilename);
                        LOGGER.DebugFormat("RTX: Benutzerbericht erfolgreich gespeichert: {0}", userFilename);
                    } else {
                        if((flags & SAVE_ZERO)!=0 && !userReport.SystemReport) { 
                            if (System.IO.File.Exists(userFilename)) {
                                System.IO.FileStream fileStream = new System.IO.FileStream(userFilename, System.IO.FileMode.Truncate);
                                fileStream.Close();
                                LOGGER.DebugFormat("RTX: Benutzerbericht geleert: {0}", userFilename);
                            } else {
                                System.IO.FileStream fileStream = new System.IO.FileStream(userFilename, System.IO.FileMode.Create);
                                fileStream.Close();
                                LOGGER.DebugFormat("RTX: Leeren Benutzerbericht angelegt: {0}", userFilename);
                            }
                        } else {
                            if (System.IO.File.Exists(userFilename)) {
                                System.IO.File.Delete(userFilename);
                                LOGGER.DebugFormat("RTX: Benutzerbericht gelöscht: {0}", userFilename);
                            } else {
                                LOGGER.DebugFormat("RTX: Kein Benutzerbericht vorhanden: {0}", userFilename);
                            }
                        }
                    }
                }
                success = true;
            } 
            catch (Exception ex)
            {
                string message = String.Format("Fehler beim Speichern: \n{0}", ex.Message);
                LOGGER.Error(message, ex);
                Errors.Add(message);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Prints the preview document. Page settings are applied both before and after loading it.
        /// The printer settings are created on first use from the configured printer and copy
        /// count.
        /// </summary>
        private void PrintPreview() {
            ServerTextControl serverTextControl = new ServerTextControl();
            serverTextControl.Create();
            TextControl.TPREdit.Print.Print.AdjustPage(userReport, serverTextControl, runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler, errors);

            TextControlUtils.SetData(NAME_PREVIEW, serverTextControl, previewData, errors);
            TextControl.TPREdit.Print.Print.AdjustPage(userReport, serverTextControl, runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler, errors);

            if (printerSettings==null) {
                printerSettings = new PrinterSettings();
                printerSettings.PrinterName = runtimeConfig.printerName;
                // The configured count may be 0 or negative. Math.Max makes it at least 1 before
                // the cast to short.
                printerSettings.Copies = (short)Math.Max(1, runtimeConfig.commandLine.print);
            }

            PrintDocument printDocument = new PrintDocument();
            // The document receives the same settings object, so the Copies changes below also act
            // on printerSettings.
            printDocument.PrinterSettings = printerSettings;

            LOGGER.InfoFormat("Print Job:\nPrinter: {0}\nCopies: {1}\nCollate: {2}\nFromPage: {3}\nToPage: {4}\nDuplex: {5}", printDocument.PrinterSettings.PrinterName,
                                                                                                                            printDocument.PrinterSettings.Copies,
                                                                                                                            printDocument.PrinterSettings.Collate,
                                                                                                                            printDocument.PrinterSettings.FromPage,
                                                                                                                            printDocument.PrinterSettings.ToPage,
                                                                                                                            printDocument.PrinterSettings.Duplex);
            
            // With more than one copy and a copy field in the document, the original is printed
            // once on its own. The document is then marked as a copy and printed for the remaining
            // count. For example, 3 copies give one original job and one job of 2 copies, and
            // Copies is set back to 3 afterwards.
            if (printDocument.PrinterSettings.Copies>1 && TextControl.TPREdit.Print.Print.ContainsCopyField(serverTextControl))
            {
                short tempCopies= printDocument.PrinterSettings.Copies;
                printDocument.PrinterSettings.Copies = 1;
                Printing printing = new Printing(serverTextControl, printerSettings);
                printing.StatusAdapter = this;
                printing.Cancellation = this;
                printing.Print();

                // A copy watermark is added only when it is configured and the document has no
                // watermark yet. Otherwise the copy field gets the configured copy text.
                if (runtimeConfig.localSettings.GetBoolParameter("StartConfig.copyWatermark", runtimeConfig.config.copyWatermark) && !WatermarkUtils.ContainsWatermark(serverTextControl))
                {
                    Xml.Watermark copyWatermark = new Xml.Watermark();
                    copyWatermark.type = Xml.Watermark.Type.Text;
                    copyWatermark.textText = Xml.Watermark.ImageText.Copy;
                    WatermarkUtils.AddWatermark(copyWatermark, serverTextControl, errors);
                }
                else
                {
                    TextControl.TPREdit.Print.Print.SetCopyField(serverTextControl, runtimeConfig.config.copyText);
                }
                printerSettings.Copies =(short)(tempCopies-1);

                printing = new Printing(serverTextControl, printerSettings);
                printing.StatusAdapter = this;
                printing.Cancellation = this;
                printing.Print();

                printerSettings.Copies = tempCopies;
            }
            else
            {
                Printing printing = new Printing(serverTextControl, printerSettings);
                printing.StatusAdapter = this;
                printing.Cancellation = this;
                printing.Print();
            }

            serverTextControl.Dispose();
        }

        /// <summary>
        /// Exports the preview document to exportPath in exportType, with missing images replaced
        /// and images embedded as data. When more than one copy is requested (by absolute value)
        /// and copies are marked by watermark or copy field, a marked copy is also produced. In the
        /// appended-section form it goes into the same file; in the separate-file form it goes into
        /// a second file. Save errors are recorded in errors.
        /// </summary>
        private void CreateExport()
        {
            bool copyWatermark = runtimeConfig.localSettings.GetBoolParameter("StartConfig.copyWatermark", runtimeConfig.config.copyWatermark);
            ServerTextControl serverTextControl = new ServerTextControl();
            serverTextControl.Create();
            TextControl.TPREdit.Print.Print.AdjustPage(userReport, serverTextControl, runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler, errors);
            TextControlUtils.SetData(NAME_PREVIEW, serverTextControl, previewData, errors);
            TextControl.TPREdit.Print.Print.AdjustPage(userReport, serverTextControl, runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler, errors);

            if (!EXPORT_DISCRETE_COPY)
            {
                if (Math.Abs(runtimeConfig.commandLine.print) > 1 && (copyWatermark || TextControl.TPREdit.Print.Print.ContainsCopyField(serverTextControl)))
                {
                    // With the file logger at debug level, intermediate documents are dumped into
                    // the folder that Process prepares under GetDocumentPath and the user report
                    // name.
                    if (FILE_LOGGER.IsDebugEnabled)
                    {
                        string original = String.Format("{0}\\{1}\\Original.tx", GetDocumentPath(), userReport.UserName);
                        SaveSettings saveSettings = new SaveSettings();
                        serverTextControl.Save(original, StreamType.InternalUnicodeFormat,saveSettings);
                        FILE_LOGGER.DebugFormat("Textbaustein gespeichert unter: {0}", original);
                    }

                    // A second control holds the marked copy. Its content is captured once and
                    // then appended for each additional copy.
                    ServerTextControl copyServerTextControl = new ServerTextControl();
                    copyServerTextControl.Create();
                    TextControl.TPREdit.Print.Print.AdjustPage(userReport, copyServerTextControl, runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler, errors);
                    TextControlUtils.SetData(NAME_PREVIEW, copyServerTextControl, previewData, errors);

                    // Kopie - Wasserzeichen setzen
                    bool addCopyWatermark = false;
                    if (copyWatermark && !WatermarkUtils.ContainsWatermark(copyServerTextControl))
                    {
                        addCopyWatermark = true;
                    }
                    else
                    {
                        TextControl.TPREdit.Print.Print.SetCopyField(copyServerTextControl, runtimeConfig.config.copyText);
                        if (FILE_LOGGER.IsDebugEnabled)
                        {
                            string copytx = String.Format("{0}\\{1}\\Copy.tx", GetDocumentPath(), userReport.UserName);
                            SaveSettings saveSettings = new SaveSettings();
                            serverTextControl.Save(copytx, StreamType.InternalUnicodeFormat, saveSettings);
                            FILE_LOGGER.DebugFormat("Textbaustein gespeichert unter: {0}", copytx);
                        }
                    }
                    byte[] copyTextBytes = TextControlUtils.GetData(NAME_PREVIEW, copyServerTextControl, errors);
                    // The page count is taken before copies are appended, so the watermark starts
                    // on the first copy page. For example, a 3-page original with print count 3
                    // gets 2 copies appended, and pages from 4 onwards are marked.
                    int numberOfPages = serverTextControl.Pages;
                    for (int i = 1; i < runtimeConfig.commandLine.print; i++)
                    {
                        serverTextControl.SelectAll();
                        // Each copy starts a new section that begins on a new page. The copy data
                        // is loaded into the selection.
                        serverTextControl.Sections.Add(SectionBreakKind.BeginAtNewPage, serverTextControl.Selection.Length);
                        int index = serverTextControl.Sections.GetItem().Number;
                        TextControlUtils.SetData(NAME_PREVIEW, serverTextControl.Selection, copyTextBytes, errors);
                        serverTextControl.Sections[index].Format.BreakKind = SectionBreakKind.BeginAtNewPage;
                        if (FILE_LOGGER.IsDebugEnabled)
                        {
                            string add_copy = String.Format("{0}\\{1}\\Add-Copy-{2:0000}.tx", GetDocumentPath(), userReport.UserName, i);
                            SaveSettings saveSettings = new SaveSettings();
                            serverTextControl.Save(add_copy, StreamType.InternalUnicodeFormat, saveSettings);
                            FILE_LOGGER.DebugFormat("Textbaustein gespeichert unter: {0}", add_copy);
                        }
                    }

                    if (addCopyWatermark)
                    {
                        Xml.Watermark copyWatermark01 = new Xml.Watermark();
                        copyWatermark01.type = Xml.Watermark.Type.Text;
                        copyWatermark01.textText = Xml.Watermark.ImageText.Copy;
                        WatermarkUtils.AddWatermark(copyWatermark01, serverTextControl.GetPages(), numberOfPages + 1, serverTextControl.Images, errors);
                        if (FILE_LOGGER.IsDebugEnabled)
                        {
                            string watermarkTx = String.Format("{0}\\{1}\\Watermark.tx", GetDocumentPath(), userReport.UserName);
                            SaveSettings saveSettings = new SaveSettings();
                            serverTextControl.Save(watermarkTx, StreamType.InternalUnicodeFormat, saveSettings);
                            FILE_LOGGER.DebugFormat("Textbaustein gespeichert unter: {0}", watermarkTx);
                        }
                    }
                    copyServerTextControl.Dispose();
                }
            }
            try
            {
                // Placeholders must be in place before the save, because images are saved as data
                // and a missing file could not be embedded.
                ReplaceMissingImages(serverTextControl, errors);

                SaveSettings saveSettings01 = new SaveSettings();

                saveSettings01.ImageSaveMode = ImageSaveMode.SaveAsData;
                serverTextControl.Save(exportPath, exportType, saveSettings01);
                if (EXPORT_DISCRETE_COPY) {
                    // Only one marked copy file is written, whatever the requested count above 1.
                    // The mark is added to the same document after the original has been saved.
                    if (Math.Abs(runtimeConfig.commandLine.print) > 1 && (copyWatermark || TextControl.TPREdit.Print.Print.ContainsCopyField(serverTextControl)))
                    {
                        if (copyWatermark && !WatermarkUtils.ContainsWatermark(serverTextControl))
                        {
                            Xml.Watermark copyWatermark01 = new Xml.Watermark();
                            copyWatermark01.type = Xml.Watermark.Type.Text;
                            copyWatermark01.textText = Xml.Watermark.ImageText.Copy;
                            WatermarkUtils.AddWatermark(copyWatermark01, serverTextControl.GetPages(), 1, serverTextControl.Images, errors);
                            if (FILE_LOGGER.IsDebugEnabled)
                            {
                                string watermarkTx = String.Format("{0}\\{1}\\Watermark.tx", GetDocumentPath(), userReport.UserName);
                                SaveSettings saveSettings = new SaveSettings();
                                serverTextControl.Save(watermarkTx, StreamType.InternalUnicodeFormat, saveSettings);
                                FILE_LOGGER.DebugFormat("Textbaustein gespeichert unter: {0}", watermarkTx);
                            }
                        }
                        else
                        {
                            TextControl.TPREdit.Print.Print.SetCopyField(serverTextControl, runtimeConfig.config.copyText);
                        }
                        // The copy file sits next to the export file with "-Kopie" before the
                        // extension. For example, "C:\out\doc.pdf" gives "C:\out\doc-Kopie.pdf".
                        string copyFilename = System.IO.Path.GetDirectoryName(exportPath) + "\\" + System.IO.Path.GetFileNameWithoutExtension(exportPath) + "-Kopie" + System.IO.Path.GetExtension(exportPath);
                        serverTextControl.Save(copyFilename, exportType, saveSettings01);
                    }
                }
            }
            catch (Exception ex)
            {
                string message = String.Format("Fehler beim Speichern: \n{0}", ex.Message);
                LOGGER.Error("Fehler beim Speichern", ex);
                errors.Add(message);
            }
            serverTextControl.Dispose();
        }

        /// <summary>
        /// Ersetzt nicht vorhandene Bilder durch Platzhalter.
        /// </summary>
        private static void ReplaceMissingImages(ServerTextControl textControl, List<string> printErrors) {
            // Candidates are gathered first and replaced afterwards, so no image collection is
            // changed while it is enumerated. Images without a file name are embedded and are
            // never candidates. Headers and footers of every section are handled first, then the
            // main text.
            List<TXTextControl.Image> imagesToReplace = new List<TXTextControl.Image>();
            foreach (Section section in textControl.Sections) {
                foreach (HeaderFooter headerFooter in section.HeadersAndFooters) {
                    imagesToReplace.Clear();
                    
                    if (headerFooter.Images != null) {
                        foreach (TXTextControl.Image image in headerFooter.Images) {
                            if (!String.IsNullOrEmpty(image.FileName)) {
                                if (!System.IO.File.Exists(image.FileName)) {
                                    imagesToReplace.Add(image);
                                }
                            }
                        }
                    }
                    
                    if (imagesToReplace.Count > 0) {
                        // The placeholder resource is read once per header or footer that has
                        // missing images. Each placeholder gets its own stream over the same
                        // bytes.
                        byte[] imageData = Utils.GetBinaryResourceByName("TextControl.TPREdit.Bild.emf", printErrors);

                        foreach (TXTextControl.Image image in imagesToReplace) {
                            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(imageData, 0, imageData.Length, false, true);
                            TXTextControl.Image placeholderImage = new TXTextControl.Image(memoryStream);
                            headerFooter.Images.Add(placeholderImage, image.TextPosition);
                            placeholderImage.InsertionMode = image.InsertionMode;
                            placeholderImage.Location = image.Location;
                            // The placeholder takes over the position, insertion mode, location
                            // and displayed size of the missing image. The displayed size is size
                            // × scaling / 100, and the new scaling is that size × 100 /
                            // placeholder size. For example, a 2000×1000 image at 50% shows as
                            // 1000×500, so a 500×500 placeholder gets scaling 200 and 100.
                            double srcx = image.Size.Width * image.HorizontalScaling / 100.0;
                            double srcy = image.Size.Height * image.VerticalScaling / 100.0;
                            double tw = placeholderImage.Size.Width;
                            double th = placeholderImage.Size.Height;
                            double factorw = srcx * 100.0 / tw;
                            double factorh = srcy * 100.0 / th;
                            placeholderImage.HorizontalScaling = (int)factorw;
                            placeholderImage.VerticalScaling = (int)factorh;
                            headerFooter.Images.Remove(image);
                        }
                    }
                }
            }
            // The list is reused for the main text. Clearing it drops the entries left from the
            // last header or footer.
            imagesToReplace.Clear();
            foreach (TXTextControl.Image image in textControl.Images) {
                if (!String.IsNullOrEmpty(image.FileName)) {
                    if (!System.IO.File.Exists(image.FileName)) {
                        imagesToReplace.Add(image);
                    }
                }
            }

            if (imagesToReplace.Count > 0) {
                byte[] imageData = Utils.GetBinaryResourceByName("TextControl.TPREdit.Bild.emf", printErrors);

                foreach (TXTextControl.Image image in imagesToReplace) {
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(imageData, 0, imageData.Length, false, true);
                    TXTextControl.Image placeholderImage = new TXTextControl.Image(memoryStream);
                    textControl.Images.Add(placeholderImage, image.TextPosition);
                    placeholderImage.InsertionMode = image.InsertionMode;
                    placeholderImage.Location = image.Location;
                    // Same size transfer as for headers and footers: the old displayed size
                    // divided by the placeholder's own size, in percent, truncated to int.
                    double srcx = image.Size.Width * image.HorizontalScaling / 100.0;
                    double srcy = image.Size.Height * image.VerticalScaling / 100.0;
                    double tw = placeholderImage.Size.Width;
                    double th = placeholderImage.Size.Height;
                    double factorw = srcx * 100.0 / tw;
                    double factorh = srcy * 100.0 / th;
                    placeholderImage.HorizontalScaling = (int)factorw;
                    placeholderImage.VerticalScaling = (int)factorh;
                    textControl.Images.Remove(image);
                }
            }
        }

        /// <summary>
        /// Stores the saved RTX files in the database. The file names are appended directly to
        /// outputPath. Exceptions are not caught here, and the result is true whenever the method
        /// returns.
        /// </summary>
        private bool ImportDB()
        {
            string systemRtxFilename = outputPath + UserReport.SystemFileName;
            string userRtxFilename = outputPath + UserReport.UserFileName;

            // The system report is written to the database only in Entwickler mode, the
            // same rule Export uses for the system file.
            if (runtimeConfig.editMode >= EditMode.Entwickler)
            {
                Database.GetDatabase(runtimeConfig).SaveFileToDB(runtimeConfig, UserReport.SystemName, systemRtxFilename, 1);
            }

            // Whether the user file exists decides between storing and removing the database
            // entry. This mirrors Export deleting the file for an empty user report. A zero-length
            // file written under SAVE_ZERO exists, so it is stored.
            if (System.IO.File.Exists(userRtxFilename))
            {
                Database.GetDatabase(runtimeConfig).SaveFileToDB(runtimeConfig, UserReport.UserName, userRtxFilename, 0);
            }
            else
            {
                Database.GetDatabase(runtimeConfig).RemoveFileFromDB(runtimeConfig, UserReport.UserName, userRtxFilename, 0);
            }

            LOGGER.DebugFormat("Ende Speichern RTX in Datenbank: {0}", UserReport.UserName);
            return true;
        }

        /// <summary>
        /// Writes the records from the database adapter into an XML file at exportPath. The SQLBase
        /// adapter is used when sqlini is configured, otherwise ODBC. The file is created even when
        /// there are no records. The XML writer is only created for the first record, so zero
        /// records leave an empty file. The return value is false only when cancelled; errors land
        /// in Errors.
        /// </summary>
        private bool CreateDataFile()
        {
            // This local flag shadows the model's cancel field. It is refreshed from
            // IsCancellationPending after each record.
            bool cancel = false;
            Errors.Clear();
            AbstractPrintAdapter printAdapter = null;
            if (!string.IsNullOrEmpty(runtimeConfig.sqlini))
            {
                printAdapter = new SQLBase(runtimeConfig, null);
            }
            else
            {
                printAdapter = new Odbc(runtimeConfig, null);
            }
            System.IO.Stream outputFile = null;

            try
            {
                outputFile = System.IO.File.Open(exportPath, System.IO.FileMode.Create);

                int processed = 0;
                int count = printAdapter.ReadCount();
                if (count > 0)
                {
                    printAdapter.Open();
                    XmlWriter writer = null;

                    bool first = true;
                    int index = 0;
                    while (!cancel && printAdapter.Read())
                    {
                        // Index numbers the records from 1 in read order.
                        index++;
                        if (first)
                        {
                            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                            // CloseOutput makes closing the writer close the file stream as well.
                            // The finally block closes the stream again, which has no effect on a
                            // closed stream.
                            xmlWriterSettings.CloseOutput = true;
                            xmlWriterSettings.Indent = true;
                            writer = XmlWriter.Create(outputFile, xmlWriterSettings);
                            writer.WriteStartDocument(true);
                            writer.WriteStartElement("Daten");
                            if (UserReport != null)
                            {
                                writer.WriteAttributeString("systemReport", UserReport.SystemName);
                                writer.WriteAttributeString("userReport", UserReport.SystemName);
                            }
                            first = false;
                        }

                        writer.WriteStartElement("Zeile");
                        writer.WriteAttributeString("Index", index.ToString());

                        for (int i = 0; i < printAdapter.GetFieldCount(); i++)
                        {
                            //Wir haben uns darauf verständigt das Tabellenfeld-Namen in Kleinbuchstaben übergeben werden
                            //Da wir noch keine Zeit für eine Änderung der Datenabfrage gefunden haben, haben wir uns entschieden die Namen
                            //beim einlesen der Daten in Kleinbuchstaben zu konvertieren.
                            string columnname = printAdapter.GetFieldName(i).ToLower();
                            object value = printAdapter.GetFieldValue(i);
                            writer.WriteStartElement("Spalte");
                            writer.WriteAttributeString("Name", columnname);
                            // A database null and a null reference are both written as an
                            // attribute Null="True" with no value.
                            if (value is DBNull || value == null)
                            {
                                writer.WriteAttributeString("Null", true.ToString());
                            }
                            else if (value is string)
                            {
                                LOGGER.DebugFormat("- Spalte {0}, Typ {1}, Wert {2}", columnname, value.GetType(), value);
                                // Text with control characters is stored as Base64 of its UTF-8
                                // bytes. The type name gets a ":Base64" suffix so a reader knows
                                // to decode it. Other text goes into CDATA as it is.
                                if (Common.Utils.containsControl((string)value))
                                {
                                    writer.WriteAttributeString("Typ", value.GetType().FullName + ":Base64");
                                    writer.WriteCData(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes((string)value)));
                                }
                                else
                                {
                                    writer.WriteAttributeString("Typ", value.GetType().FullName);
                                    writer.WriteCData(value.ToString());
                                }
                            }
                            else
                            {
                                writer.WriteAttributeString("Typ", value.GetType().FullName);
                                // Non-string values are written with their full type name through
                                // XmlWriter.WriteValue.
                                writer.WriteValue(value);
                            }
                            writer.WriteEndElement();
                        }

                        // Each supplement gets Text, Davor and Danach children, each with the same
                        // Base64-or-CDATA rule as column strings.
                        if (printAdapter.GetSupplements().Count > 0)
                        {
                            writer.WriteStartElement("Ergaenzungen");
                            foreach (Supplement supplement in printAdapter.GetSupplements())
                            {
                                writer.WriteStartElement("Ergaenzung");
                                writer.WriteAttributeString("Name", supplement.Name);
                                writer.WriteStartElement("Text");
                                if (Common.Utils.containsControl(supplement.Text))
                                {
                                    writer.WriteAttributeString("Typ", "System.String:Base64");
                                    writer.WriteCData(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(supplement.Text)));
                                }
                                else
                                {
                                    writer.WriteAttributeString("Typ", "System.String");
                                    writer.WriteCData(supplement.Text);
                                }
                                writer.WriteEndElement();
                                writer.WriteStartElement("Davor");
                                if (Common.Utils.containsControl(supplement.TextBefore))
                                {
                                    writer.WriteAttributeString("Typ", "System.String:Base64");
                                    writer.WriteCData(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(supplement.TextBefore)));
                                }
                                else
                                {
                                    writer.WriteAttributeString("Typ", "System.String");
                                    writer.WriteCData(supplement.TextBefore);
                                }
                                writer.WriteEndElement();
                                writer.WriteStartElement("Danach");
                                if (Common.Utils.containsControl(supplement.TextAfter))
                                {
                                    writer.WriteAttributeString("Typ", "System.String:Base64");
                                    writer.WriteCData(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(supplement.TextAfter)));
                                }
                                else
                                {
                                    writer.WriteAttributeString("Typ", "System.String");
                                    writer.WriteCData(supplement.TextAfter);
                                }
                                writer.WriteEndElement();
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.Flush();

                        // The percentage is computed before processed is increased, so the first
                        // record reports 0. For example, with 4 records the reports are 0, 25, 50
                        // and 75.
                        int percent = count > 0 ? ((processed * 100) / count) : 0;
                        string state = String.Format("Schreiben ... ({0}%)", percent);
                        processed++;
                        printProgress(percent, state);
                        LOGGER.DebugFormat(state + " - " + percent + "%");
                        cancel = IsCancellationPending();
                    }
                    printAdapter.Close();
                    printAdapter = null;

                    if (writer != null)
                    {
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                        writer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Error("Ein unerwarteter Fehler ist aufgetreten.", ex);
                string message = String.Format("Ein unerwarteter Fehler ist aufgetreten: \n{0}", ex.Message);
                Errors.Add(message);
            }
            finally
            {
                if (outputFile != null)
                {
                    try
                    {
                        outputFile.Close();
                    }
                    catch (Exception ex)
                    {
                        LOGGER.Error(ex.Message, ex);
                    }
                }
            }
            return !cancel;
        }

        /// <summary>
        /// Converts many RLV reports one by one with a separate DataModel that runs LOAD, SAVE and
        /// SAVE_ZERO (plus LOAD_DB in database mode) into exportPath. It writes "#_result_.log"
        /// with each report's outcome. It then writes "#_rename_.log" listing control names used by
        /// more than one system report, with each report's description. An attached
        /// BackgroundWorker is required, since progress is reported to it directly. Returns false
        /// only when cancelled.
        /// </summary>
        private bool ConvertAll(int flags)
        {
            bool cancel = false;
            try
            {
                int successful = 0;
                int failed = 0;

                string outputFolderSql = exportPath + System.IO.Path.DirectorySeparatorChar + "druckdb";
                string outputFolderXml = exportPath;
                string convertLog = exportPath + System.IO.Path.DirectorySeparatorChar + "#_result_.log";

                // When the current document is an RLV file, only reports with that file name are
                // converted, compared without case. For example, "C:\x\abc.rlv" gives "ABC.RLV".
                string onlyReportName = !String.IsNullOrEmpty(currentDocument) && currentDocument.ToUpper().EndsWith(".RLV") ? System.IO.Path.GetFileName(currentDocument).ToUpper() : null;

                System.IO.Directory.CreateDirectory(outputFolderXml);
                if ((flags & LOAD_DB) != 0)
                {
                    System.IO.Directory.CreateDirectory(outputFolderSql);
                }

                System.IO.StreamWriter convertWriter = new System.IO.StreamWriter(convertLog);
                int convertProgress = 0;

                backgroundWorker.ReportProgress(0, "Start...");

                // One helper model is reused for every report. Its Process call clears its errors
                // each time, so dataModel.Errors holds only the current report's errors.
                DataModel dataModel = new DataModel(runtimeConfig);
                int workflags = DataModel.LOAD | DataModel.SAVE | DataModel.SAVE_ZERO;
                List<String> documentList = new List<string>();
                List<String> nameFilter = new List<string>();
                List<String> processedReports = new List<string>();
                Dictionary<string,Dictionary<string,string>> control2ReportName = new Dictionary<string, Dictionary<string, string>>();

                if ((flags & LOAD_DB) == 0)
                {
                    if (!String.IsNullOrEmpty(currentDocument))
                    {
                        if (currentDocument.ToUpper().EndsWith(".RLV"))
                        {
                            LOGGER.DebugFormat("Datei zum Konvertieren vorsehen: {0}", currentDocument);
                            documentList.Add(currentDocument);
                        }
                        else if (System.IO.Directory.Exists(currentDocument))
                        {
                            LOGGER.DebugFormat("Verzeichnis zum Konvertieren vorsehen: {0}", currentDocument);
                            // For a folder, every "*.RLV" file in it is converted. A current
                            // document that is neither an RLV file nor an existing folder gives an
                            // empty list.
                            documentList.AddRange(System.IO.Directory.GetFiles(currentDocument, "*.RLV"));
                        }
                    }
                    else
                    {
                        LOGGER.Error("Kein Verzeichnis/Datei zur Konvertierung angegeben!");
                        errors.Add("Kein Verzeichnis/Datei zur Konvertierung angegeben!");
                    }
                }
                else
                {
                    workflags |= LOAD_DB;

                    LOGGER.Debug("Liste der zu konvertierenden Dateien auf Datenbank-Basis erstellen");
                    // Eintrag der zu importierenden Datensätze in Liste
                    string filterExtAnd = (flags & CONVERT_ALL) != 0 ? null : ".RLV";
                    string filterExtOr = (flags & CONVERT_ALL) != 0 ? ".RLV" : null;
                    System.Data.DataTable reportNames = Database.GetDatabase(runtimeConfig).LoadReportData(runtimeConfig, filterExtAnd, filterExtOr);
                    foreach (System.Data.DataRow row in reportNames.Rows) {
                        documentList.Add((string)row[0]);
                    }
                }

                foreach (String document in documentList)
                {
                    String reportName = document;
                    // An ".RTX" entry, checked with case, is renamed to the RLV name. RTX and RLV
                    // entries of the same report then count as one report, and the second is
                    // reported as a duplicate.
                    if(System.IO.Path.GetExtension(reportName).Equals(".RTX")) {
                        reportName = System.IO.Path.GetFileNameWithoutExtension(reportName) + ".RLV";
                    }
                    if (onlyReportName == null || onlyReportName.Equals(System.IO.Path.GetFileName(reportName), StringComparison.OrdinalIgnoreCase))
                    {
                        if (!processedReports.Contains(reportName))
                        {
                            processedReports.Add(reportName);

                            string state = string.Format("Exportieren des Berichts: {0}", reportName);
                            printProgress(convertProgress * 100 / documentList.Count, state);
                            LOGGER.InfoFormat(state);

                            dataModel.CurrentDocument = reportName;
                            dataModel.OutputPath = outputFolderXml;
                            try
                            {
                                dataModel.Process(workflags);
                                // The control map is filled once per system report, even when
                                // several converted reports share one system report.
                                if (dataModel.UserReport != null && !nameFilter.Contains(dataModel.UserReport.SystemName))
                                {
                                    nameFilter.Add(dataModel.UserReport.SystemName);

                                    foreach (Xml.Control control in dataModel.UserReport.System.controls)
                                    {
                                        Dictionary<string, string> reportName2DescriptionMap = null;
                                        if (control2ReportName.ContainsKey(control.name))
                                        {
                                            reportName2DescriptionMap = control2ReportName[control.name];
                                        }
                                        else
                                        {
                                            reportName2DescriptionMap = new Dictionary<string, string>();
                                            control2ReportName.Add(control.name, reportName2DescriptionMap);
                                        }
                                        // The same control name appearing twice in one system
                                        // report is reported as an error.
                                        if (!reportName2DescriptionMap.ContainsKey(dataModel.UserReport.SystemName))
                                        {
                                            reportName2DescriptionMap.Add(dataModel.UserReport.SystemName, control.description);
                                        }
                                        else
                                        {
                                            LOGGER.ErrorFormat("Systembericht {0} enthält Textbaustein {1} mehrfach", dataModel.UserReport.SystemName, control.name);
                                            Errors.Add(string.Format("Systembericht {0} enthält Textbaustein {1} mehrfach", dataModel.UserReport.SystemName, control.name));
                                        }
                                    }
                                }
                                if (dataModel.Errors.Count > 0)
                                {
                                    LOGGER.ErrorFormat("Bericht fehlerhaft konvertiert: {0}", reportName);
                                    convertWriter.WriteLine(string.Format("Exportieren des Berichts {0} fehlerhaft.", reportName));
                                    foreach (string error in dataModel.Errors)
                                    {
                                        Errors.Add(string.Format("{0}: {1}", reportName, error));
                                        convertWriter.WriteLine(error);
                                    }
                                    convertWriter.WriteLine();
                                    failed++;
                                }
                                else
                                {
                                    LOGGER.InfoFormat("Bericht erfolgreich konvertiert: {0}", reportName);
                                    convertWriter.WriteLine(string.Format("Exportieren des Berichts {0} erfolgreich.", reportName));
                                    convertWriter.WriteLine();
                                    successful++;
                                }
                            }
                            catch (Exception ex)
                            {
                                LOGGER.Error(string.Format("Bericht fehlerhaft konvertiert: {0}", reportName), ex);
                                convertWriter.WriteLine(string.Format("Exportieren des Berichts {0} fehlerhaft.", reportName));
                                string[] stackTrace = ex.StackTrace != null ? ex.StackTrace.Split('\n') : null;
                                foreach (string error in stackTrace)
                                {
                                    Errors.Add(string.Format("{0}: {1}", reportName, error));
                                    convertWriter.WriteLine(error);
                                }
                                convertWriter.WriteLine();
                                failed++;
                            }

                            // Cancellation is checked after each report, whatever its outcome.
                            // Progress is not advanced for the report just handled.
                            if (IsCancellationPending())
                            {
                                cancel = true;
                                break;
                            }

                            convertProgress++;
                        }
                        else
                        {
                            LOGGER.WarnFormat("Bericht wird mehrfach in der Datenbank definiert: {0}", reportName);
                            Errors.Add(string.Format("Bericht wird mehrfach in der Datenbank definiert: {0}", reportName));
                            convertWriter.WriteLine(string.Format("Bericht wird mehrfach in der Datenbank definiert: {0}", reportName));
                            convertWriter.WriteLine();
                            failed++;
                            convertProgress++;
                        }
                    }
                }
                convertWriter.Close();

                if (failed > 0)
                {
                    string result = String.Format("{0} von {1} Berichten enthalten Fehler: ", failed, failed + successful);
                    Errors.Add(result);
                }

                LOGGER.InfoFormat("RLV Export abgeschlossen, {0} erfolgreich, {1} fehlerhaft", successful, failed);


                //NameFilter
                string controlNameFilterFileName = exportPath + System.IO.Path.DirectorySeparatorChar + "#_rename_.log";
                // Only controls found in more than one system report are listed, each followed by
                // one line per report with its description.
                System.IO.StreamWriter nameFilterWriter = new System.IO.StreamWriter(controlNameFilterFileName);
                foreach (string control in control2ReportName.Keys)
                {
                    Dictionary<string,string> map = control2ReportName[control];
                    if (map.Count > 1)
                    {
                        nameFilterWriter.WriteLine(control);
                        foreach(string systemReport in map.Keys)
                        {
                            nameFilterWriter.WriteLine(string.Format("- {0}: {1}", systemReport, map[systemReport]));
                        }
                    }
                }
                nameFilterWriter.Close();

                printProgress(100, "Fertig!");
            }
            catch (Exception ex)
            {
                LOGGER.Error("Ein unerwarteter Fehler ist aufgetreten.", ex);
                string message = String.Format("Ein unerwarteter Fehler ist aufgetreten: \n{0}", ex.Message);
                Errors.Add(message);
            }

            return !cancel;
        }

        /// <summary>
        /// Runs the steps selected in flags in a fixed order and stops at the first failure or
        /// cancellation. Load and CreatePreview decide success by their results. For the other
        /// steps only a pending cancellation counts; their own results are ignored. After a failure
        /// an attached worker is asked to cancel. The return value reflects only cancellation, not
        /// overall success.
        /// </summary>
        public bool Process(int flags) {
            bool success = true; 
            Errors.Clear(); 
            Hints.Clear();
            LOGGER.Info("Prozessbearbeitung gestartet.");

            if (success && (flags & LOAD) != 0)
            {
                state = "Druck laden";
                success = Load(flags);
            }

            // Im Debug-Modus den Ordner für die Dekodierung vorbereiten
            if(success && FILE_LOGGER.IsDebugEnabled && userReport!=null)
            {
                // The debug dump folder under GetDocumentPath, named after the user report, is
                // emptied of old ".tx" files or created. Each run's dumps from CreateExport then
                // start fresh.
                string path = string.Format("{0}\\{1}", GetDocumentPath(), userReport.UserName);
                if (System.IO.Directory.Exists(path))
                {
                    foreach (string file in System.IO.Directory.GetFiles(path, "*.tx"))
                    {
                        System.IO.File.Delete(file);
                    }
                }
                else
                {
                    System.IO.Directory.CreateDirectory(path);
                }
            }

            if (success && (flags & OVERALL_VIEW) != 0)
            {
                state = "Gesamtdokument erzeugen...";
                printProgress(-1, state);
                // The result is only kept in overallViewData. Only cancellation can stop the steps
                // after it.
                CreateOverallView();
                success = success && !IsCancellationPending();
            }

            if (success && (flags & PREVIEW) != 0)
            {
                state = "Vorschau erzeugen...";
                printProgress(-1, state);
                success = CreatePreview((flags & PREVIEW_PARTIAL)!=0);
            }

            if (success && (flags & PRINT) != 0)
            {
                state = "Drucken...";
                printProgress(0, state);
                // Prints the preview document created by the PREVIEW step, in this call or an
                // earlier one.
                PrintPreview();
                success = success && !IsCancellationPending();
            }

            if (success && (flags & FILEEXPORT) != 0)
            {
                state = "Export Erzeugen...";
                printProgress(-1, state);
                CreateExport();
                success = success && !IsCancellationPending();
            }
            if (success && (flags & DATAEXPORT) != 0)
            {
                state = "Datendatei Erzeugen...";
                printProgress(-1, state);
                CreateDataFile();
                success = success && !IsCancellationPending();
            }
            if (success && (flags & SAVE) != 0)
            {
                state = "Speichern...";
                printProgress(-1, state);
                // Saves into the current outputPath, which a load may have changed. After success,
                // currentDocument points at the written user file.
                SaveAs(flags, outputPath);
                success = success && !IsCancellationPending();
            }

            if (success && (flags & EXPORT) != 0)
            {
                state = "Exportieren...";
                printProgress(-1, state);
                // Unlike SAVE, EXPORT writes the files without changing currentDocument,
                // outputPath, saved or the dirty state.
                Export(flags, outputPath);
                success = success && !IsCancellationPending();
            }

            if (success && (flags & IMPORTDB) != 0)
            {
                state = "In DB Speichern...";
                printProgress(-1, state);
                ImportDB();
                success = success && !IsCancellationPending();
            }

            if (success && (flags & CONVERT) != 0)
            {
                state = "Alle Konvertieren...";
                printProgress(-1, state);
                ConvertAll(flags);
                success = success && !IsCancellationPending();
            }

            // Signals the worker that the run did not complete, whether it stopped on an error or
            // a cancellation.
            if (!success && backgroundWorker != null) { 
                backgroundWorker.CancelAsync();
            }

            state = "Fertig";
            LOGGER.Info("Prozessbearbeitung beendet.");
            return !IsCancellationPending();
        }

    }
}
