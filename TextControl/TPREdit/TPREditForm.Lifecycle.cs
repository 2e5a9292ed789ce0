using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TextControl.Common;
using TextControl.TPREdit.Config;
using TextControl.Xml;

namespace TextControl.TPREdit
{
    /// <summary>
    /// TPREditForm: construction, start state, background processing, save prompt and the
    /// window events.
    /// </summary>
    public partial class TPREditForm : Form, IReportControlHandler
    {
        /// <summary>
        /// Keys under which the local settings keep the last folder and extension of each file
        /// dialog. ACTION_PDF is also the caption of the PDF button.
        /// </summary>
        private const string ACTION_RTX = "RTX";
        private const string ACTION_DATAFILE = "RTX-DAT";
        private const string ACTION_EXPORT = "EXPORT";
        private const string ACTION_IMAGE = "IMAGE";
        private const string ACTION_INSERT = "INSERT";
        private const string ACTION_PDF = "PDF";
        private const string ACTION_RLV = "RLV";

        /// <summary>
        /// Module name of the local settings file, as loaded in Start.
        /// </summary>
        private const string SETTINGS_MODULE = "TPREdit";

        private RuntimeConfig runtimeConfig;
        private DataModel dataModel;

        /// <summary>
        /// Progress of the running background process. The completion handlers close it.
        /// </summary>
        private ProgressWindow progressWindow = null;

        /// <summary>
        /// Errors and hints of the file operations done in the foreground (export, insert).
        /// </summary>
        private List<string> Errors = new List<string>();

        /// <summary>
        /// View state last applied by the "Bausteine" and "Eigenschaften" check boxes.
        /// </summary>
        private bool viewControls;
        private bool viewProperties;

        /// <summary>
        /// Zoom and control characters of the tab last left; 0 means no zoom saved yet.
        /// </summary>
        private int zoomFactor = 0;
        private bool controlChars = false;

        /// <summary>
        /// Index of the tab whose context menu is open, -1 for none.
        /// </summary>
        private int clickedTab = -1;

        /// <summary>
        /// Action that waits for a save to finish (see CheckSave).
        /// </summary>
        private ProcessAction calledAction = null;

        /// <summary>
        /// The window bounds are kept in the local settings only after MainForm_Load has applied
        /// the saved ones; moves during the creation of the window would overwrite them.
        /// </summary>
        private bool boundsApplied = false;

        public TPREditForm(RuntimeConfig runtimeConfig)
        {
            this.runtimeConfig = runtimeConfig;
            this.dataModel = new DataModel(runtimeConfig);

            InitializeComponent();

            multiPropertyGrid.RuntimeConfig = runtimeConfig;
            // DataModel.Process calls CancelAsync after a failed step.
            loadWorker.WorkerSupportsCancellation = true;

            // the designer shows the property pane and the "Bausteine" button
            viewProperties = !splitContainer.Panel2Collapsed;
            viewControls = ribbonButtonViewControls.Visible;
        }

        #region Background processing

        /// <summary>
        /// Runs processHandler with the flags on the background worker and shows the progress
        /// window, which stays open until the completion handler closes it. A completion handler
        /// may start the next process; the open progress window is then reused. When the run is
        /// cancelled, cancelWorkHandler is called, or completeWorkHandler if there is none.
        /// </summary>
        private void StartProcess(int flags, ProcessHandler processHandler, DataModel dataModel, CompleteWorkHandler completeWorkHandler, CancelWorkHandler cancelWorkHandler = null)
        {
            // one process at a time
            if (loadWorker.IsBusy)
            {
                LOGGER.WarnFormat("Hintergrundprozess läuft bereits, Start mit {0} verworfen", flags);
                return;
            }

            ProcessData processData = new ProcessData(flags, processHandler, completeWorkHandler, cancelWorkHandler);
            dataModel.SetCancellationPending(false);

            if (progressWindow == null || progressWindow.IsDisposed)
            {
                progressWindow = new ProgressWindow(loadWorker, processData);
            }
            progressWindow.ProcessData = processData;
            progressWindow.Cancellation = dataModel;
            if (!progressWindow.Visible)
            {
                progressWindow.Show(this);
            }
            progressWindow.BringToFront();

            LOGGER.DebugFormat("Hintergrundprozess starten: {0}", flags);
            loadWorker.RunWorkerAsync(processData);
        }

        /// <summary>
        /// ProcessHandler of the form: DataModel.Process on the background worker. Returns false
        /// when the user cancelled.
        /// </summary>
        private bool processDatamodel(BackgroundWorker backgroundWorker, int flags)
        {
            dataModel.BackgroundWorker = backgroundWorker;
            try
            {
                return dataModel.Process(flags);
            }
            finally
            {
                dataModel.BackgroundWorker = null;
            }
        }

        private void loadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ProcessData processData = (ProcessData)e.Argument;
            e.Cancel = !processData.processHandler(loadWorker, processData.flags);
        }

        private void loadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (progressWindow != null && progressWindow.Visible)
            {
                progressWindow.SetText((string)e.UserState);
                progressWindow.SetProgress(e.ProgressPercentage);
            }
        }

        private void loadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ProcessData processData = progressWindow.ProcessData;

            // An exception of the process is shown like the errors it reports.
            if (e.Error != null)
            {
                LOGGER.Error("Unerwarteter Fehler bei der Verarbeitung.", e.Error);
                dataModel.Errors.Add(string.Format("Unerwarteter Fehler bei der Verarbeitung: {0}", e.Error.Message));
                // a load that ended in an exception leaves the model as a failed load does
                if ((processData.flags & DataModel.LOAD) != 0)
                {
                    dataModel.Clear();
                }
            }

            LOGGER.DebugFormat("Hintergrundprozess beendet: {0}{1}", processData.flags, e.Cancelled ? " (abgebrochen)" : "");
            if (e.Cancelled && processData.cancelWorkHandler != null)
            {
                processData.cancelWorkHandler(processData.flags);
            }
            else if (processData.completeWorkHandler != null)
            {
                processData.completeWorkHandler(processData.flags);
            }
        }

        #endregion

        #region Save prompt

        /// <summary>
        /// Unsaved changes count only where saving is allowed (the rule of the "Datei" menu).
        /// </summary>
        private bool IsSaveRequired()
        {
            bool writable = runtimeConfig.editMode != EditMode.Anwender && !runtimeConfig.readOnly;
            return writable && !String.IsNullOrEmpty(dataModel.CurrentDocument) && dataModel.IsDirty();
        }

        /// <summary>
        /// Runs processAction, after asking whether unsaved changes are to be saved first.
        /// Ja: saves and runs the action when the save succeeded (with saveAndQuit the save
        /// closes the editor instead). Nein: drops the changes and runs the action. Abbrechen:
        /// does nothing.
        /// </summary>
        private void CheckSave(ProcessAction processAction, bool saveAndQuit)
        {
            if (!IsSaveRequired())
            {
                processAction();
                return;
            }

            string message = "Der Bericht wurde geändert.\n\nSollen die Änderungen gespeichert werden?";
            DialogResult result = MessageBox.Show(this, message, "Speichern", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                Execution.LOGGER.Info("Änderungen speichern");
                Save(processAction, saveAndQuit);
            }
            else if (result == DialogResult.No)
            {
                Execution.LOGGER.Info("Änderungen verwerfen");
                dataModel.ClearDirty();
                processAction();
            }
        }

        /// <summary>
        /// Completion of Save: see processCalledAction.
        /// </summary>
        private void saveAction(int flags)
        {
            processCalledAction(flags);
        }

        /// <summary>
        /// Completion of a save: updates the GUI (CLOSE closes the editor there) and then runs
        /// the action that waited for the save, unless the save failed or the editor quits.
        /// </summary>
        private void processCalledAction(int flags)
        {
            processUpdateGUI(flags);

            ProcessAction action = calledAction;
            calledAction = null;
            if (action != null && (flags & DataModel.CLOSE) == 0 && dataModel.Errors.Count == 0)
            {
                action();
            }
        }

        /// <summary>
        /// Closes the editor once the current event is done; used when closing was cancelled
        /// for the save prompt.
        /// </summary>
        private void processClose()
        {
            BeginInvoke(new MethodInvoker(Close));
        }

        #endregion

        #region Form events

        /// <summary>
        /// Start state: window bounds of the last session, the StartKonfiguration, preview mode
        /// (/NOTIFY:) or read-only (/RO), and the document of the command line.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            LocalSettings localSettings = runtimeConfig.localSettings;
            if (localSettings.width > 0 && localSettings.height > 0)
            {
                Bounds = new Rectangle(localSettings.left, localSettings.top, localSettings.width, localSettings.height);
            }
            if (localSettings.maximized)
            {
                WindowState = FormWindowState.Maximized;
            }
            TopMost = localSettings.ontop;
            boundsApplied = true;

            StartConfig startConfig = runtimeConfig.config.startConfig ?? new StartConfig();
            ribbonCheckBoxProperties.Checked = startConfig.viewProperties;
            ribbonCheckBoxProperties_CheckBoxCheckChanged(this, EventArgs.Empty);
            ribbonCheckBoxControls.Checked = startConfig.viewControls;
            ribbonCheckBoxControls_CheckBoxCheckChanged(this, EventArgs.Empty);
            ribbonCheckBoxOverallView.Checked = startConfig.viewOverallView;

            // SetPreview(false) applies /RO
            bool preview = runtimeConfig.commandLine.notify > 0;
            SetPreview(preview);
            UpdateStatusbar();
            UpdateRibbon();

            // /CONV: converts the RLV reports of a folder into RTX files in the same folder; /END:1 quits afterwards
            CommandLine commandLine = runtimeConfig.commandLine;
            if (!String.IsNullOrEmpty(commandLine.convertDirectory))
            {
                dataModel.CurrentDocument = Path.GetFullPath(commandLine.convertDirectory);
                dataModel.ExportPath = dataModel.CurrentDocument;
                Execution.LOGGER.InfoFormat("Verzeichnis der Kommandozeile konvertieren: {0}", dataModel.CurrentDocument);
                StartProcess(DataModel.CONVERT | (commandLine.batch ? DataModel.CLOSE : 0), processDatamodel, dataModel, completeExport);
                return;
            }

            // /FILE: or a plain name; /DATA: is already in runtimeConfig.currentDataDocument
            string document = runtimeConfig.commandLine.document;
            if (!String.IsNullOrEmpty(document))
            {
                // full path, since the folder of the document is where it is saved
                dataModel.CurrentDocument = Path.GetFullPath(document);
                Execution.LOGGER.InfoFormat("Dokument der Kommandozeile öffnen: {0}", dataModel.CurrentDocument);

                int processMode = (int)ProcessMode.ProcessDataModelExec;
                if (ribbonCheckBoxOverallView.Checked)
                    processMode |= (int)ProcessMode.OverallView;
                // the preview mode shows the preview
                if (preview || runtimeConfig.viewPreviewAuto)
                    processMode |= (int)ProcessMode.OpenPreview;

                // /PDF: /RTF: /DOC: /DOCX: /TX: /TX4: save the preview as that file, and the program
                // quits afterwards with /END:1 or BatchBeenden; /DIRECT prints the preview when it
                // is built (processDirectPrint), and quits afterwards with /END:1
                if (!String.IsNullOrEmpty(commandLine.exportfile))
                {
                    dataModel.ExportType = commandLine.exporttype;
                    dataModel.ExportPath = Path.GetFullPath(commandLine.exportfile);
                    processMode |= DataModel.PREVIEW | DataModel.FILEEXPORT;
                    if (!commandLine.direct && (commandLine.batch || runtimeConfig.config.exitOnBatch))
                        processMode |= DataModel.CLOSE;
                }
                if (commandLine.direct)
                {
                    processMode |= DataModel.PREVIEW;
                    StartProcess(processMode, processDatamodel, dataModel, processDirectPrint, null);
                    return;
                }
                StartProcess(processMode, processDatamodel, dataModel, processUpdateGUI, null);
            }
        }

        /// <summary>
        /// Unsaved changes cancel the close and ask first; the close is repeated when the
        /// changes are saved or dropped.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsSaveRequired())
            {
                e.Cancel = true;
                CheckSave(processClose, true);
            }
        }

        private void TPREditForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            LocalSettings.Write(SETTINGS_MODULE, runtimeConfig.localSettings);
            Execution.LOGGER.Info("TPREdit beendet");
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            StoreBounds();
        }

        private void MainForm_Move(object sender, EventArgs e)
        {
            StoreBounds();
        }

        /// <summary>
        /// Keeps the window state in the local settings; the bounds only of the normal window.
        /// </summary>
        private void StoreBounds()
        {
            if (!boundsApplied || WindowState == FormWindowState.Minimized)
            {
                return;
            }

            LocalSettings localSettings = runtimeConfig.localSettings;
            localSettings.maximized = WindowState == FormWindowState.Maximized;
            if (WindowState == FormWindowState.Normal)
            {
                localSettings.left = Left;
                localSettings.top = Top;
                localSettings.width = Width;
                localSettings.height = Height;
            }
        }

        #endregion
    }
}
