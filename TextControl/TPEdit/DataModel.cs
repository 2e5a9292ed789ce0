/*
 * Keeps the documents handled through TX Text Control as a list of Control descriptors, a map from
 * control name to serialized bytes, and a list of dirty names. Process runs the steps picked by
 * bit flags in a fixed order: LOAD, PRINT, PDFEXPORT, EXPORT, SAVE. Each file step creates a
 * temporary ServerTextControl, fills it from the stored bytes, uses it and disposes it. Before
 * calling Process, set LoadControl for loading, CurrentControlName for saving or exporting, and
 * ExportPath for EXPORT and PDFEXPORT. Progress goes to the log and to an optional
 * BackgroundWorker. Errors and hints collect in lists that TextControlUtils appends to.
 */
namespace TextControl.TPEdit {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Printing;
    using System.IO;
    using System.Xml.Serialization;
    using TextControl.Xml;
    using TXTextControl;
    using Common;
    
    /// <summary>
    /// description of a TextControl Instance
    /// Filename, Control-Name and
    /// </summary>
    public class Control
    {
        public string name;
        public string filename;
        public string titel;
        public int codepage;
        public bool readOnly;
        public Control()
        {
        }
    }
    
    /// <summary>
    /// TXTextControl utilites
    /// </summary>
    public class DataModel : IStatusAdapter, ICancellation
    {

        // =================================================
        // constants
        // =================================================
        public const int LOAD = 1;
        public const int SAVE = 2;
        public const int CLOSE = 4;
        public const int PRINT = 8;
        public const int EXPORT = 16;
        public const int PDFEXPORT = 32;
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(typeof(DataModel));
        /// <summary>
        /// Holds the last status text set by printProgress, by Process or by the State setter.
        /// </summary>
        private string state;
        private string currentControlName;
        private List<string> errors = new List<string>();
        private List<string> hints = new List<string>();
        /// <summary>
        /// Despite its name this is a list, so lookups by name scan it in order.
        /// </summary>
        private List<Control> controlDictionary = new List<Control>();
        /// <summary>
        /// Serialized document content for each control name, written by Load and UpdateControl and
        /// read by Save, Export and CreatePDF.
        /// </summary>
        private Dictionary<string, byte[]> controlDataDictionary = new Dictionary<string, byte[]>();
        /// <summary>
        /// Names of controls with unsaved changes. SetDirty keeps each name in the list at most
        /// once.
        /// </summary>
        private List<string> controlSectionDirty = new List<string>();
        /// <summary>
        /// Set to true by Save, and Clear does not reset it.
        /// </summary>
        private bool saved = false;
        private RuntimeConfig runtimeConfig;
        private PrinterSettings printerSettings = null;
        private BackgroundWorker backgroundWorker = null;
        private Control loadControl;
        private string exportPath;
        /// <summary>
        /// Cancellation flag that Process checks after the PRINT, PDFEXPORT, EXPORT and SAVE steps.
        /// </summary>
        private bool cancel = false;
        public DataModel(RuntimeConfig runtimeConfig)
        {
            this.runtimeConfig = runtimeConfig;
        }
        // ===================================================================
        // Model - Controler
        // ===================================================================
        public void Clear()
        {
            this.exportPath = null;
            this.loadControl = null;
            this.currentControlName = null;
            this.controlDictionary.Clear();
            this.controlDataDictionary.Clear();
            this.controlSectionDirty.Clear();
            this.printerSettings = null;
            this.state = null;
            this.errors.Clear();
            this.hints.Clear();
            this.backgroundWorker = null;
            this.cancel = false;
        }
        public string ExportPath
        {
            get
            {
                return exportPath;
            }
            set
            {
                this.exportPath = value;
            }
        }
        public Control LoadControl
        {
            get
            {
                return loadControl;
            }
            set
            {
                this.loadControl = value;
            }
        }
        public bool Saved
        {
            get
            {
                return saved;
            }
            set
            {
                saved = value;
            }
        }
        public List<Control> Controls
        {
            get
            {
                return controlDictionary;
            }
        }
        public string CurrentControlName
        {
            get
            {
                return currentControlName;
            }
            set
            {
                this.currentControlName = value;
            }
        }
        /// <summary>
        /// Treats the current control name as a file path and returns its directory, or the temp
        /// path as a fallback. For example, "C:\docs\a.rtf" gives "C:\docs", while "a.rtf" has an
        /// empty directory and so gives the temp path.
        /// </summary>
        public string GetDocumentPath()
        {
            string documentPath = Path.GetTempPath();
            if (!String.IsNullOrEmpty(currentControlName))
            {
                if (!String.IsNullOrEmpty(Path.GetDirectoryName(currentControlName)))
                {
                    documentPath = Path.GetDirectoryName(currentControlName);
                }
            }
            return documentPath;
        }
        public bool IsCancellationPending()
        {
            return cancel;
        }
        /// <summary>
        /// Setting the flag to true also reports the cancel message with percent -1. Setting it to
        /// false only clears the flag.
        /// </summary>
        public void SetCancellationPending(bool value)
        {
            cancel = value;
            if(value)
            {
                printProgress(-1, "Abgebrochen...");
            }
        }
        /// <summary>
        /// Callers pass -1 as the percent, meaning no measurable progress. Without a worker the
        /// state is only stored and logged.
        /// </summary>
        public void printProgress(int percent, string state)
        {
            this.state = state;
            if (backgroundWorker != null)
                backgroundWorker.ReportProgress(percent, state);
            LOGGER.Debug(state);
        }
        public BackgroundWorker BackgroundWorker
        {
            get
            {
                return backgroundWorker;
            }
            set
            {
                this.backgroundWorker = value;
            }
        }
        public PrinterSettings PrinterSettings
        {
            get
            {
                return printerSettings;
            }
            set
            {
                printerSettings = value;
            }
        }
        // ===================================================================
        // Hints
        // ===================================================================
        /// <summary>
        /// Errors
        /// </summary>
        public List<string> Errors
        {
            get
            {
                return this.errors;
            }
            private set
            {
                this.errors = value;
            }
        }
        /// <summary>
        /// Hints
        /// </summary>
        public List<string> Hints
        {
            get
            {
                return this.hints;
            }
            private set
            {
                this.hints = value;
            }
        }
        // ======================================
        // Properties
        // ======================================
        public RuntimeConfig RuntimeConfig
        {
            get
            {
                return this.runtimeConfig;
            }
            set
            {
                this.runtimeConfig = value;
            }
        }
        public string State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }
        // ========================================================================================
        //  Dirty Management
        //
        // ========================================================================================
        /// <returns>true, wenn mind. 1 Sektion dirty ist</returns>
        public bool IsDirty()
        {
            return this.controlSectionDirty.Count > 0;
        }
        public bool IsDirty(String controlName)
        {
            return controlSectionDirty.Contains(controlName);
        }
        /// <summary>
        /// Returns false when the name was not marked dirty.
        /// </summary>
        public bool ClearDirty(string controlName)
        {
            if (controlSectionDirty.Contains(controlName))
            {
                return controlSectionDirty.Remove(controlName);
            }
            return false;
        }
        public bool ClearDirty()
        {
            this.controlSectionDirty.Clear();
            return true;
        }
        /// <summary>
        /// Returns true only when the name is newly marked, and false if it was already dirty.
        /// </summary>
        public bool SetDirty(String controlName)
        {
            if (!controlSectionDirty.Contains(controlName))
            {
                this.controlSectionDirty.Add(controlName);
                return true;
            }
            return false;
        }
        // ========================================================================================
        // Control <-> Document <-> Settings 
        // ========================================================================================
        public byte[] GetControlData(String controlName)
        {
            byte[] data = null;
            if (!this.controlDataDictionary.TryGetValue(controlName, out data)) {
                data = null;
            }
            return data;
        }
        /// <summary>
        /// Scans the whole list, so with duplicate names the last match wins. controlName must not
        /// be null, because Equals is called on it.
        /// </summary>
        public Control GetControl(String controlName)
        {
            Control result = null;
            foreach (Control control in controlDictionary)
            {
                if (controlName.Equals(control.name))
                {
                    result = control;
                }
            }
            return result;
        }
        /// <summary>
        /// Removes only the descriptor, while its byte data and dirty mark stay under the old name.
        /// </summary>
        public bool RemoveControl(String controlName)
        {
            Control control = GetControl(controlName);
            if (control != null)
            {
                controlDictionary.Remove(control);
                return true;
            }
            return false;
        }
        public bool RemoveControl(Control control)
        {
            return controlDictionary.Remove(control);
        }
        /// <summary>
        /// Nothing checks for duplicates here, so adding a second descriptor with an existing name
        /// makes GetControl return the later one.
        /// </summary>
        public void AddControl(Control control)
        {
            this.controlDictionary.Add(control);
        }
        /// <summary>
        /// The indexer inserts a new entry or overwrites an existing one, and the dirty list is not
        /// changed.
        /// </summary>
        public void UpdateControl(String controlName, byte[] data)
        {
            this.controlDataDictionary[controlName] = data;
        }
        /// <summary>
        /// Moves the data, then the dirty mark, then the descriptor's name to the new key. This
        /// throws KeyNotFoundException when the old name has no data, and ArgumentException when
        /// the new name already has data.
        /// </summary>
        public void ChangeControlName(Control control, string name)
        {
            String oldName = control.name;
            byte[] data = this.controlDataDictionary[oldName];
            controlDataDictionary.Remove(oldName);
            controlDataDictionary.Add(name, data);
            if (controlSectionDirty.Contains(oldName))
            {
                controlSectionDirty.Remove(oldName);
                controlSectionDirty.Add(name);
            }
            control.name = name;
        }
        //========================================================
        // Load/Store File
        //========================================================
        private bool Load()
        {
            bool result = false;
            ServerTextControl tx = new ServerTextControl();
            tx.Create();
            Xml.Font defaultFont = runtimeConfig.config.defaultFont;
            if (runtimeConfig.commandLine.logfont)
            {
                defaultFont = runtimeConfig.config.logFont;
            }
            else if (runtimeConfig.commandLine.langtext)
            {
                defaultFont = runtimeConfig.config.longFont;
            }
            if (TextControlUtils.LoadFromFile(tx, loadControl.filename, loadControl.codepage, defaultFont,  errors, hints))
            {
                byte[] data = TextControlUtils.GetData(loadControl.name, tx, errors);
                if (this.controlDataDictionary.ContainsKey(loadControl.name))
                {
                    this.controlDataDictionary[loadControl.name] = data;
                }
                else
                {
                    this.controlDataDictionary.Add(loadControl.name, data);
                }
                if (GetControl(loadControl.name) == null)
                {
                    AddControl(loadControl);
                    CurrentControlName = loadControl.name;
                }
                result = true;
            }
            tx.Dispose();
            return result;
        }
        /// <summary>
        /// Writes the current control's bytes back to its own filename, sets saved and clears its
        /// dirty mark. It returns true once the descriptor exists, so problems reported by SetData
        /// or SaveToFile show up only in errors.
        /// </summary>
        public bool Save()
        {
            bool result = false;
            Control control = GetControl(currentControlName);
            if (control != null)
            {
                ServerTextControl tx = new ServerTextControl();
                tx.Create();
                // Throws KeyNotFoundException if a descriptor exists but no bytes were ever stored
                // under its name.
                byte[] data = (byte[])this.controlDataDictionary[currentControlName];
                TextControlUtils.SetData(currentControlName, tx, data, errors);
                TextControlUtils.SaveToFile(tx, control.filename, errors, hints);
                this.saved = true;
                ClearDirty(currentControlName);
                result = true;
                tx.Dispose();
            }
            return result;
        }
        /// <summary>
        /// Same path as Save but writes to exportPath, and neither the saved flag nor the dirty
        /// mark is touched.
        /// </summary>
        public bool Export()
        {
            bool result = false;
            Control control = GetControl(currentControlName);
            if (control != null)
            {
                ServerTextControl tx = new ServerTextControl();
                tx.Create();
                byte[] data = (byte[])this.controlDataDictionary[currentControlName];
                TextControlUtils.SetData(currentControlName, tx, data, errors);
                TextControlUtils.SaveToFile(tx, exportPath, errors, hints);
                result = true;
                tx.Dispose();
            }
            return result;
        }
        /// <summary>
        /// Renders the current control's bytes as a PDF at exportPath. Exceptions from tx.Save are
        /// logged and added to errors instead of being thrown, but SetData runs outside the try.
        /// </summary>
        private void CreatePDF()
        {
            Control control = GetControl(currentControlName);
            if (control != null)
            {
                ServerTextControl tx = new ServerTextControl();
                tx.Create();
                byte[] data = (byte[])this.controlDataDictionary[currentControlName];
                TextControlUtils.SetData(currentControlName, tx, data, errors);
                try
                {
                    SaveSettings settings = new SaveSettings();
                    tx.Save(exportPath, StreamType.AdobePDF, settings);
                }
                catch (Exception ex)
                {
                    string error = string.Format("Fehler beim Speichern: \n{0}", ex.Message);
                    LOGGER.Error("Fehler beim Speichern", ex);
                    this.errors.Add(error);
                }
                tx.Dispose();
            }
        }
        /// <summary>
        /// Process with Flags
        /// </summary>
        /// <param name="flags">LOAD=1, SAVE=2 , PRINT=8</param>
        /// <returns>successful</returns>
        public bool Process(int flags)
        {
            bool result = true;
            this.Errors.Clear();
            this.Hints.Clear();
            LOGGER.Info("Prozessbearbeitung gestartet.");
            if (result && (flags & LOAD) != 0)
            {
                state = "Laden...";
                printProgress(-1, state);
                result = Load();
            }
            if (result && (flags & PRINT) != 0)
            {
                state = "Drucken...";
                printProgress(-1, state);
                result = result && !IsCancellationPending();
            }
            if (result && (flags & PDFEXPORT) != 0)
            {
                state = "PDF Erzeugen...";
                printProgress(-1, state);
                CreatePDF();
                result = result && !IsCancellationPending();
            }
            if (result && (flags & EXPORT) != 0)
            {
                state = "Exportieren...";
                printProgress(-1, state);
                Export();
                result = result && !IsCancellationPending();
            }
            if (result && (flags & SAVE) != 0)
            {
                state = "Speichern...";
                printProgress(-1, state);
                Save();
                result = result && !IsCancellationPending();
            }
            // A failed Load or a pending cancellation asks the worker, if one is set, to stop.
            if(!result)
            {
                // bei Fehler canceln
                if (backgroundWorker != null)
                {
                    backgroundWorker.CancelAsync();
                }
            }
            // The final state is set directly, so no progress report is sent for it.
            state = "Fertig";
            LOGGER.Info("Prozessbearbeitung beendet.");
            return !IsCancellationPending();
        }
    }
}
