/*
 * Reacts to finished background processes, property grid edits, tab changes and text field events
 * for the editor's main form. A finished process ends in processUpdateGUI or completeExport. Both
 * test the flag bits (LOAD, SAVE, CLOSE, CONVERT) to decide whether to show collected errors,
 * rebuild the control tabs, select the preview or overall view tab, close the progress window or
 * quit the form. UpdateGUI rebuilds the tabs from dataModel.Controls through UpdateTabControl,
 * then refreshes tab captions, title, status bar and the report page of the property grid. Below
 * Entwickler mode, the PropertyChanging handlers redirect edits onto user-side copies before any
 * value is written. The tab events move data between the ReportControl tabs and the data model,
 * carry zoom and control characters across tab switches, and write a dragged tab order back into
 * the control lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using log4net;
using TextControl.Common;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Xml;
using TextControl.UI;
using TextControl.Xml;
using TXTextControl;
using Clipboard = System.Windows.Forms.Clipboard;
using Control = TextControl.TPREdit.Xml.Control;
using PaperSource = System.Drawing.Printing.PaperSource;
using PrintDocument = System.Drawing.Printing.PrintDocument;
using PrinterSettings = System.Drawing.Printing.PrinterSettings;
using PrintPageEventArgs = System.Drawing.Printing.PrintPageEventArgs;
using PrintRange = System.Drawing.Printing.PrintRange;
using Size = TextControl.Xml.Size;

namespace TextControl.TPREdit {

    using System.Drawing.Text;

    /// <summary>
    /// Class TPREditForm
    /// </summary>
    public partial class TPREditForm : Form, IReportControlHandler
    {
        #region Update GUI for events

        /// <summary>
        /// Updates the gui. 
        ///     update gui after process execution
        /// </summary>
        /// <param name="flags">&lt;c&gt;Long&lt;/c&gt;</param>
        private void processUpdateGUI(Int32 flags)
        {
            // Handles the end of a background process. The flags used here are: LOAD report
            // loaded (clear tabs), CLOSE quit after processing, SAVE keep existing tabs, and
            // CONVERT auto export (other wording, log file opened).
            try
            {
                // update status line
                toolStripStatusLabel.Text = dataModel.State;

                // disable backround worker
                dataModel.BackgroundWorker = null;

                // did an error occur during process execution?
                if (dataModel.Errors.Count > 0)
                {
                    // Default wording for errors from normal processing; the three strings become
                    // the message, detail and hint lines of the failure dialog.
                    String message = "Bei der Verarbeitung sind Fehler aufgetreten.";
                    String detail = "";
                    String hint = "Bitte prüfen Sie die Log-Datei!";

                    // in case of auto export, slightly different warnings are displayed
                    if ((flags & DataModel.CONVERT) != 0)
                    {
                        // With CONVERT set, the wording announces that the log file will be
                        // opened, which processQuitProcess does when CLOSE is also set and errors
                        // were collected.
                        message = "Bei der Konvertierung sind Fehler aufgetreten.";
                        detail = "Bitte prüfen Sie die Log-Datei!";
                        hint = "Die Log-Datei wird im Editor geöffnet!";
                    }

                    // The dialog is modal, so clearing tabs, quitting or refreshing below only
                    // happens after the user has dismissed the error list.
                    FailureDetailsDialog dialog = new FailureDetailsDialog("Hinweis", new[] {message, detail, hint}, dataModel.Errors);
                    dialog.StartPosition = FormStartPosition.CenterParent;
                    dialog.ShowDialog(this);
                }
                // was user or system report loaded?
                if ((flags & DataModel.LOAD) != 0)
                {
                    // clear all control tabs after loading report
                    tabControl.TabPages.Clear();
                }

                // controls updated?
                if ((flags & DataModel.CLOSE) != 0)
                {
                    // With CLOSE set, tabs, title and grid are not refreshed; processQuitProcess
                    // decides from CONVERT and the error count whether the form closes.
                    processQuitProcess(flags);
                }
                else
                {
                    // SAVE means "don't reload". The tabs are kept and only captions, title and
                    // grid are refreshed.
                    Boolean load = (flags & DataModel.SAVE) == 0;
                    // Example: flags with LOAD and without SAVE give load true, so the tabs just
                    // cleared above are rebuilt; flags with SAVE give load false, so
                    // UpdateTabControl is skipped and the existing tabs stay.
                    UpdateGUI(load);

                    // create tabs
                    if (load)
                    {
                        // After a reload, the preview tab is preferred over the overall view when
                        // both data sets exist; with neither, the selection is left as
                        // UpdateTabControl set it.
                        if (dataModel.PreviewData != null)
                        {
                            SelectSpecialTab(ReportControlType.Preview);
                        }
                        else if (dataModel.OverallViewData != null)
                        {
                            SelectSpecialTab(ReportControlType.OverallView);
                        }
                    }

                    // On this path the progress window is closed after the GUI is refreshed; on
                    // the CLOSE path processQuitProcess closes it instead.
                    if (progressWindow != null)
                    {
                        progressWindow.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The progress window is closed on failure too, so a failed refresh does not leave
                // it open over the form.
                if (progressWindow != null)
                {
                    progressWindow.Close();
                }

                // The exception goes only to the log; the user sees a generic warning without the
                // exception text.
                LOGGER.Error("Fehler beim Aktualisieren der Oberfläche.", ex);
                MessageBox.Show("Fehler beim Aktualisieren der Oberfläche.", "Fehler", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Exit.
        /// </summary>
        /// <param name="flags">&lt;c&gt;Long&lt;/c&gt;</param>
        private void processQuitProcess(Int32 flags)
        {
            // The progress window is closed before any log editor starts or the form closes.
            if (progressWindow != null)
            {
                progressWindow.Close();
            }
            // During auto conversion the form closes in every case, after opening the log file
            // when errors occurred; otherwise it closes only without errors, so the user can keep
            // working after seeing the failure dialog.
            if ((flags & DataModel.CONVERT) != 0)
            {
                if (dataModel.Errors.Count != 0)
                {
                    ShowLogFile();
                }
                Close();
            }
            else if (dataModel.Errors.Count == 0)
            {
                Close();
            }
        }

        private void ShowLogFile()
        {
            // Nothing is opened and no message is shown when LogUtils gives no name or the named
            // file does not exist.
            String logfile = LogUtils.GetLogFileName();
            if (!String.IsNullOrEmpty(logfile) && File.Exists(logfile))
            {
                try
                {
                    // A configured System.LogFileEditor program is used only when its path exists;
                    // the log path is quoted so that a path with spaces reaches it as one
                    // argument.
                    String logfileeditor = runtimeConfig.localSettings.GetParameter("System.LogFileEditor");
                    if (!String.IsNullOrEmpty(logfileeditor) && File.Exists(logfileeditor))
                    {
                        System.Diagnostics.Process.Start(logfileeditor, "\"" + logfile + "\"");
                    }
                    else
                    {
                        // Without a usable editor, the log file path itself is passed to
                        // Process.Start.
                        System.Diagnostics.Process.Start(logfile);
                    }
                }
                catch (Exception e)
                {
                    // A failure to start either program is shown and logged but not rethrown, so
                    // processQuitProcess still goes on to close the form.
                    MessageBox.Show("Editor konnte nicht geöffnet werden!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    LOGGER.Error("Editor für Log-Datei konnte nicht geöffnet werden!", e);
                }
            }
        }

        /// <summary>
        /// Updates the gui. 
        ///     udpate the user interface after a process call,
        ///     and selects the overall view and shows it to the user
        /// </summary>
        /// <param name="flags">&lt;c&gt;Long&lt;/c&gt;</param>
        private void processUpdateOverallView(Int32 flags)
        {
            // processUpdateGUI may already have selected a special tab after a reload; this call
            // then selects the overall view tab after it.
            processUpdateGUI(flags);
            SelectSpecialTab(ReportControlType.OverallView);
        }

        /// <summary>
        /// Updates the gui.
        ///     udpate the user interface after a process call,
        ///     and selects the preview view and shows it to the user
        /// </summary>
        /// <param name="flags">&lt;c&gt;Long&lt;/c&gt;</param>
        private void processUpdatePreview(Int32 flags)
        {
            // As in processUpdateOverallView, the preview tab is selected after the general
            // refresh, whatever processUpdateGUI selected.
            processUpdateGUI(flags);
            SelectSpecialTab(ReportControlType.Preview);
        }
        /// <summary>
        /// Shows the print dialog for the preview.
        /// </summary>
        /// <param name="flags">&lt;c&gt;Long&lt;/c&gt;</param>
        private void processPreparePrintPreview(Int32 flags)
        {
            // The flags of the finished process are not used; direct is false, so the user
            // confirms or changes the settings in the PageSettings dialog.
            CallPrintDialogImpl(false);
        }

        /// <summary>
        /// Completion of the start with /DIRECT: prints the built preview without the print dialog.
        /// </summary>
        private void processDirectPrint(Int32 flags)
        {
            // The GUI is refreshed with the same flags before printing, so the tabs and data of
            // the finished process are in place when CallPrintDialogImpl reads the current preview
            // page.
            processUpdateGUI(flags);
            CallPrintDialogImpl(true);
        }

        /// <summary>
        /// direct (/DIRECT) prints with the settings of the command line instead of the dialog, after
        /// a question only where DirektesDruckenNachfragen says so; /END:1 quits after it.
        /// </summary>
        private void CallPrintDialogImpl(bool direct)
        {
            // quit carries CLOSE into later flags only for a direct print in batch mode; example:
            // direct true and batch true give CLOSE, direct false or batch false give 0.
            int quit = direct && runtimeConfig.commandLine.batch ? DataModel.CLOSE : 0;
            // Without preview data nothing happens: no dialog, no process start and no GUI update.
            if (dataModel.PreviewData != null)
            {
                // The page stays -1 when no tab named Vorschau is found, and that value is handed
                // on to PageSettings as the current page.
                int pageToPrint = -1;
                ReportControl previewReportControl = GetReportControl("Vorschau");
                if (previewReportControl != null)
                {
                    pageToPrint = previewReportControl.GetCurrentPage();
                }

                // A temporary ServerTextControl is filled with the preview data only to count its
                // pages; it is disposed as soon as the page range and paper source are set.
                ServerTextControl textControl = new ServerTextControl();
                textControl.Create();

                TextControlUtils.SetData("Vorschau", textControl, dataModel.PreviewData, null);

                // Printer settings from an earlier print are reused as the user left them; only
                // the first print builds them from the runtime printer name, the print parameters
                // and the command line copy count.
                PrinterSettings printerSettings = dataModel.PrinterSettings;
                if (printerSettings == null)
                {
                    // initialize settings
                    printerSettings = new PrinterSettings();
                    printerSettings.PrinterName = runtimeConfig.printerName;
                    // The preview holds only the pages PageFrom..PageTo already (cut in
                    // Print.PostProcessing), so the range starts at its first page; ToPage is
                    // clamped to the page count. For example, PageTo 99 on a 4-page preview gives ToPage 4.
                    printerSettings.FromPage = 1;
                    printerSettings.ToPage = Math.Min(textControl.Pages, dataModel.PrintParameters.PageTo);
                    // Copies is at least 1, so a command line print value of 0 or below still
                    // prints one copy.
                    printerSettings.Copies = (short) Math.Max(1, runtimeConfig.commandLine.print);
                }

                // MinimumPage and MaximumPage are set on every call, reused settings included, so
                // the bounds always follow the current preview's page count.
                printerSettings.MinimumPage = 1;
                printerSettings.MaximumPage = textControl.Pages;
                // AllPages is chosen only when the range covers the whole preview; example:
                // FromPage 1 and ToPage 4 on 4 pages give AllPages, ToPage 3 gives SomePages.
                printerSettings.PrintRange = (printerSettings.FromPage == printerSettings.MinimumPage && printerSettings.ToPage == printerSettings.MaximumPage) ? PrintRange.AllPages : PrintRange.SomePages;

                // The configured tray is looked up for the chosen printer; when
                // Printing.GetPaperSource gives null, the default page settings keep the paper
                // source they already had.
                PaperSource paperSetting1 = Printing.GetPaperSource(printerSettings, runtimeConfig.paperSource);
                if (paperSetting1 != null)
                {
                    printerSettings.DefaultPageSettings.PaperSource = paperSetting1;
                }

                textControl.Dispose();

                // PageSettings gets the printer settings, the first-page and further-page trays
                // and the current preview page; the trays it returns are written back to
                // runtimeConfig only when printing goes ahead.
                PageSettings pageSettings = new PageSettings(this);
                pageSettings.PrinterSettings = printerSettings;
                pageSettings.Schacht1 = runtimeConfig.paperSource;
                pageSettings.SchachtN = runtimeConfig.paperSourceN;
                pageSettings.AktuelleSeite = pageToPrint;

                // confirm is false when no start configuration exists, so a direct print then
                // starts without asking.
                bool confirm = runtimeConfig.config.startConfig != null && runtimeConfig.config.startConfig.confirmDirectPrint;
                // A direct print goes ahead at once unless confirm is set, and then only on Yes;
                // the interactive path goes ahead only when PageSettings returns OK.
                if (direct ? !confirm || MessageBox.Show(this, "Bericht jetzt drucken?", "Drucken", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes
                    : pageSettings.ShowDialog(this) == DialogResult.OK)
                {
                    runtimeConfig.paperSource = pageSettings.Schacht1;
                    runtimeConfig.paperSourceN = pageSettings.SchachtN;

                    // remember printer settings
                    dataModel.PrinterSettings = printerSettings;

                    // PRINT starts the processing that prints. Cancelling still runs the GUI
                    // update with the same flags, which closes the progress window.
                    StartProcess(DataModel.PRINT | quit, new ProcessHandler(processDatamodel), dataModel, new CompleteWorkHandler(processUpdateGUI), null);
                }
                else
                {
                    // A declined or cancelled print runs the GUI update right away with quit
                    // added, so in batch direct mode the CLOSE bit still reaches processUpdateGUI
                    // and from there processQuitProcess.
                    processUpdateGUI(8 | quit);
                }
            }
        }
        #endregion

        #region Export Completion
        /// <summary>
        /// Shows the same error dialog as processUpdateGUI but leaves tabs, title and grid
        /// untouched; it only closes the progress window and, with CLOSE set, hands over to
        /// processQuitProcess.
        /// </summary>
        private void completeExport(Int32 flags)
        {
            if (dataModel.Errors.Count > 0)
            {
                String message = "Bei der Verarbeitung sind Fehler aufgetreten.";
                String detail = "";
                String hint = "Bitte prüfen Sie die Log-Datei!";

                // in case of auto export, slightly different warnings are displayed
                if ((flags & DataModel.CONVERT) != 0)
                {
                    // As in processUpdateGUI, the CONVERT wording tells the user that the log file
                    // will be opened.
                    message = "Bei der Konvertierung sind Fehler aufgetreten.";
                    detail = "Bitte prüfen Sie die Log-Datei!";
                    hint = "Die Log-Datei wird im Editor geöffnet!";
                }

                FailureDetailsDialog dialog = new FailureDetailsDialog("Hinweis", new[] {message, detail, hint}, dataModel.Errors);
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ShowDialog(this);
            }

            // The progress window is closed only after the modal error dialog returns, so it stays
            // visible while the errors are listed.
            progressWindow.Close();
            if ((flags & DataModel.CLOSE) != 0)
            {
                // processQuitProcess then closes the form in conversion mode, or otherwise only
                // when no errors were collected.
                processQuitProcess(flags);
            }
        }

        #endregion

        #region Prop change event

        /// <summary>
        /// Shared PropertyChanged handler for every grid page: any accepted edit marks the whole
        /// data model dirty, and the status bar and title then show the changed state.
        /// </summary>
        public void propertyChanged(object sender, PropertyChangeEventArgs changeEventArgs)
        {
            // mark datamodel dirty
            dataModel.SetDirty();
            UpdateStatusbar();
        }

        private void UpdatePropertyGrid(DataModel dataModel)
        {
            // Without a user report no report page is added, and the grid stays empty after
            // UpdateGUI cleared it.
            if (dataModel.UserReport != null)
            {
                // The report page gets userReport_PropertyChanging, so page format edits below
                // Entwickler land on user-side copies before they are written.
                PropertyTable table = multiPropertyGrid.AddReport("Bericht", dataModel);
                table.PropertyChanging += userReport_PropertyChanging;
                table.PropertyChanged += propertyChanged;

                // select special page 
                multiPropertyGrid.Show("Bericht");
            }
        }

        private void UpdatePropertyGrid(Control control)
        {
            // show dynamic options, preferrably from user
            ControlOptions options = null;
            // Dynamic options for this control name are passed when present; TryGetValue leaves
            // options null otherwise, and AddControl then receives null.
            if (dataModel.DynamicControlOptions != null)
            {
                dataModel.DynamicControlOptions.TryGetValue(control.name, out options);
            }

            // The control page gets control_PropertyChanging, which redirects option edits to the
            // user report below Entwickler and checks renames in Entwickler mode.
            PropertyTable table = multiPropertyGrid.AddControl("Textbaustein", dataModel.UserReport, control.name, options);

            table.PropertyChanging += control_PropertyChanging;
            table.PropertyChanged += propertyChanged;

            // select special page 
            multiPropertyGrid.Show("Textbaustein");
        }

        private void UpdatePropertyGrid(Print.PrintField field)
        {
            // Field and image pages get only the dirty-marking handler, with no PropertyChanging
            // redirection.
            PropertyTable table = multiPropertyGrid.AddField("Feld", field, dataModel.UserReport);
            table.PropertyChanged += propertyChanged;

            // select special page 
            multiPropertyGrid.Show("Feld");
        }

        private void UpdatePropertyGrid(TXTextControl.Image image)
        {
            PropertyTable table = multiPropertyGrid.AddImage("Bild", image);
            table.PropertyChanged += propertyChanged;

            multiPropertyGrid.Show("Bild");
        }

        #endregion

        #region Prop change event

        /// <summary>
        /// User has modified a user.report Property table
        /// </summary>
        public void userReport_PropertyChanging(object sender, PropertyChangeEventArgs changeEventArgs)
        {
            // Below Entwickler the system report is treated as the base and edits go into the user
            // report. On first edit, this handler copies the system page size, margin or
            // header/footer distance into the user format. It then redirects the property to that
            // copy, so the system values are never written.
            if (runtimeConfig.editMode < EditMode.Entwickler)
            {
                // Example: editing the page width while the user format has no size clones the
                // system size into User.format.page.size, and the grid then writes the new width
                // into that clone; a second edit finds the clone and uses it directly.
                if (changeEventArgs.Property.BackedObject is Size)
                {
                    Size size = dataModel.UserReport.User.format.page.size;
                    if (size == null)
                    {
                        size = Utils.Clone<Size>(dataModel.UserReport.System.format.page.size);
                        dataModel.UserReport.User.format.page.size = size;
                    }

                    changeEventArgs.Property.BackedObject = size;
                }
                else if (changeEventArgs.Property.BackedObject is Margin)
                {
                    // Margins follow the same copy-on-first-edit rule as the page size.
                    Margin margin = dataModel.UserReport.User.format.page.margin;
                    if (margin == null)
                    {
                        margin = Utils.Clone<Margin>(dataModel.UserReport.System.format.page.margin);
                        dataModel.UserReport.User.format.page.margin = margin;
                    }

                    changeEventArgs.Property.BackedObject = margin;
                }
                else if (changeEventArgs.Property.BackedObject is HeaderFooterDistance)
                {
                    // The header and footer distance follows the same rule, with a clone created
                    // from the system value only when the user value is null.
                    HeaderFooterDistance distance = dataModel.UserReport.User.format.page.headerFooterDistance;
                    if (distance == null)
                    {
                        distance = Utils.Clone<HeaderFooterDistance>(dataModel.UserReport.System.format.page.headerFooterDistance);
                        dataModel.UserReport.User.format.page.headerFooterDistance = distance;
                    }

                    changeEventArgs.Property.BackedObject = distance;
                }
            }
        }

        /// <summary>
        /// User has modified some properties over property pages.
        /// </summary>
        public void control_PropertyChanging(object sender, PropertyChangeEventArgs changeEventArgs)
        {
            // Below Entwickler, control options are edited on a user-side copy, as in
            // userReport_PropertyChanging. In Entwickler mode the options are not redirected, and
            // only a rename is checked.
            if (runtimeConfig.editMode < EditMode.Entwickler)
            {
                // The table's backed object is the control shown in the grid; only its name is
                // used to find or create the matching user control.
                PropertyTable table = (PropertyTable)sender;
                Control control = (Control)table.BackedObject;
                Control userControl = dataModel.GetUserControl(control.name);

                if (changeEventArgs.Property.BackedObject is ControlOptions)
                {
                    // user control - eventually not already existing?
                    if (userControl == null)
                    {
                        // A missing user control is built from the shown control and appended to
                        // User.controls, so later lookups by name find it.
                        userControl = new Control(control);
                        dataModel.UserReport.User.controls.Add(userControl);
                    }

                    // Options are cloned from the value being edited only once; on later edits the
                    // existing user options object is changed in place.
                    ControlOptions userOptions = userControl.controlOptions;
                    if (userOptions == null)
                    {
                        // korrekt kopieren
                        ControlOptions backedObject = (ControlOptions)changeEventArgs.Property.BackedObject;
                        userOptions = Utils.Clone<ControlOptions>(backedObject);
                        userControl.controlOptions = userOptions;
                    }

                    // Redirecting BackedObject makes the grid write the new value into the user
                    // options instead of the object it showed.
                    changeEventArgs.Property.BackedObject = userOptions;
                }
            }
            else if (string.Equals(changeEventArgs.Property.InternalName, "name"))
            {
                // user has renamed a control (tab)
                if (string.IsNullOrEmpty((string)changeEventArgs.NewValue))
                {
                    // An empty or null name is refused and the edit cancelled, so the tab and the
                    // control keep their old name.
                    MessageBox.Show("Bitte geben Sie einen gültigen Namen ein", "Textbaustein umbenennen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    changeEventArgs.Cancel = true;
                }
                else
                {
                    // ChangeControlName returns false when the new name cannot be used; the edit
                    // is then cancelled and the message names the rejected value.
                    if (!ChangeControlName((string)changeEventArgs.NewValue, (string)changeEventArgs.OldValue))
                    {
                        string message = $"Der Name '{(string)changeEventArgs.NewValue}' ist bereits vergeben.";
                        MessageBox.Show(message, "Textbaustein umbenennen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        changeEventArgs.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// User has modified some properties over property pages.
        /// </summary>
        public void control_PropertyChanged(object sender, PropertyChangeEventArgs changeEventArgs)
        {
            // Below Entwickler the control page is rebuilt from the table's control after a
            // change; in Entwickler mode nothing happens here.
            if (runtimeConfig.editMode < EditMode.Entwickler)
            {
                PropertyTable table = (PropertyTable)sender;
                Control control = (Control)table.BackedObject;
                UpdatePropertyGrid(control);
            }
        }

        #endregion

        #region Control Update

        /// <summary>
        /// Updates the GUI
        /// </summary>
        /// <param name="load">if set to <c>true</c> [load].</param>
        private void UpdateGUI(Boolean load)
        {
            // Any failure during the refresh is logged and shown with the full exception text, and
            // is not rethrown, so the caller goes on with its next steps.
            try
            {
                // Every grid page is cleared first; only the report page is re-added at the end,
                // and control, field or image pages come back through later tab or field
                // selection.
                multiPropertyGrid.Clear();

                if (load)
                {
                    // create all control tabs
                    // create the control tabs
                    UpdateTabControl();
                }

                // adjust tab captions and dirty flags
                UpdateTabDirty();

                // update title and statusbar line
                UpdateTitle();
                UpdateStatusbar();

                // display properties of datamodel
                UpdatePropertyGrid(dataModel);
            }
            catch (Exception e)
            {
                LOGGER.ErrorFormat("Fehler beim Aktualisieren der Anzeige: {0}", e.ToString());
                MessageBox.Show("Fehler beim Aktualisieren der Anzeige: " + e.ToString(), "Fehler...", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Updates the tab control.
        /// </summary>
        private void UpdateTabControl()
        {
            // enable/disable controls
            ribbonButtonViewControls.Enabled = dataModel.Controls != null && dataModel.Controls.Count > 0;

            // tab for control
            ReportControl control;

            // tab for text
            TabPage tabPage;

            // where to insert new controls and how many are there
            Int32 index = 0;

            // goto all controls
            if (dataModel.Controls != null)
            {
                // index counts only the displayed controls in model order, so it is both the
                // insert position of the next tab and, after the loop, the number of control tabs.
                foreach (Control xmlControl in dataModel.Controls)
                {
                    // A null page means this control has no tab yet.
                    tabPage = tabControl.TabPages[xmlControl.name];

                    // shall it be displayed?
                    if (ribbonCheckBoxControls.Checked && xmlControl.designVisible)
                    {
                        // control existing
                        if (tabPage != null)
                        {
                            // An existing tab is reused; its first child is the ReportControl
                            // placed there when the tab was created, and SetIndex moves the tab to
                            // the model position.
                            control = (ReportControl)tabPage.Controls[0];

                            // move tab to correct position
                            tabControl.SetIndex(index, tabPage);
                        }
                        else
                        {
                            // create new custom control
                            control = new ReportControl();
                            control.Dock = DockStyle.Fill;

                            // The form is set as handler, so the ReportControl calls back into
                            // this form's IReportControlHandler methods such as TextFieldSelected.
                            control.ControlName = xmlControl.name;
                            control.Type = ReportControlType.Control;
                            control.ReportControlHandler = this;

                            tabPage = new TabPage();
                            // Name is the lookup key and the base for the caption that
                            // UpdateTabDirty rebuilds; Tag marks the tab for
                            // closeTabMenuItem_Click, which updates the model only for tabs with a
                            // Tag.
                            tabPage.Name = xmlControl.name;
                            tabPage.Text = xmlControl.name;
                            tabPage.Dock = DockStyle.Fill;
                            tabPage.Controls.Add(control);
                            tabControl.TabPages.Insert(index, tabPage);
                        }

                        LOGGER.DebugFormat("UpdateTabControl: Laden der Daten für: {0}", xmlControl.name);
                        // set control info
                        tabPage.Tag = xmlControl.name;
                        // Data is set again on reused tabs as well as on newly created ones.
                        control.SetData(dataModel.GetControlData(xmlControl.name));

                        // für jedes Control muss die jeweilige Seite eingestellt werden
                        Print.Print.AdjustPage(dataModel.UserReport, control.TextControl, runtimeConfig.editMode < EditMode.Entwickler, null);
                        // Each control tab gets the report's page setup through Print.AdjustPage,
                        // and its view is then switched to Normal.
                        control.TextControl.ViewMode = ViewMode.Normal;

                        // prevent designing
                        control.SetReadOnly(runtimeConfig.readOnly);

                        index++;
                    }
                    else
                    {
                        // no, need not be displayed
                        // close it, if it is existing as tab
                        if (tabPage != null)
                        {
                            // A hidden control's tab is removed and then disposed, as the page no
                            // longer belongs to the tab control.
                            tabControl.TabPages.Remove(tabPage);
                            tabPage.Dispose();
                        }
                    }
                }

            }

            // Captions are refreshed once the control tabs are in place, before the overall view
            // and preview tabs are created.
            UpdateTabDirty();

            CreateOverallTab();
            CreatePreviewTab();

            // never again move system control tabs
            tabControl.MaxSortableIndex = index - 1;

            // change the state of the ribbons
            UpdateRibbon();
        }

        /// <summary>
        /// Update statusbar
        /// </summary>
        private void UpdateStatusbar()
        {
            // update the title
            UpdateTitle();

            // show the latest hint
            if (dataModel.Hints.Count > 0)
            {
                // The newest hint is shown, with the total count when there is more than one;
                // example: three hints show the last one followed by (3).
                string information = dataModel.Hints[dataModel.Hints.Count - 1];
                if (dataModel.Hints.Count > 1)
                {
                    information += " (" + dataModel.Hints.Count + ")";
                }
                toolStripStatusLabel.Text = information;
            }

            // current edit mode
            toolStripStatusLabelUser.Text = runtimeConfig.editMode.ToString() ?? "";

            // modify
            toolStripStatusLabelModify.Text = runtimeConfig.readOnly ? "Geschützt" : dataModel.IsDirty() ? "Geändert" : dataModel.Saved ? "Gespeichert" : "Original";
        }

        /// <summary>
        /// Update title of Editor
        /// </summary>
        private void UpdateTitle()
        {
            // Example: document a.xml, dirty, not read-only, with data file d.xml loaded, gives
            // the title TPREdit - a.xml* [d.xml].
            string title = "TPREdit";

            if (dataModel.CurrentDocument != null)
            {
                title += " - " + Path.GetFileName(dataModel.CurrentDocument);
                if (dataModel.IsDirty() && !runtimeConfig.readOnly) title += "*";
            }

            if (runtimeConfig.currentDataDocument != null)
            {
                title += " [" + Path.GetFileName(runtimeConfig.currentDataDocument) + "]";
            }

            Text = title;
        }

        /// <summary>
        /// Update the data of all control pages.
        /// </summary>
        private void UpdateControls()
        {
            // The active tab decides whether pending overall view edits must be committed before
            // the tabs are read.
            ReportControl reportControl = GetActiveReportControl();
            // Pending overall view edits are committed first, so they reach the controls before
            // the tabs are read back. With no tab open there is nothing to read back.
            if (reportControl != null && reportControl.Type == ReportControlType.OverallView)
            {
                CommitChangesOverallView();
            }

            // Each tab's data is read back only when the model marks that control name dirty;
            // clean tabs are skipped, so the model keeps its own copy for them.
            foreach (TabPage tabPage in tabControl.TabPages)
            {
                // get control associated with tab
                ReportControl control = (ReportControl)tabPage.Controls[0];
                if (dataModel.IsDirty(control.ControlName))
                {
                    // The tab type decides the target: control tabs update their control by name,
                    // while the overall view and preview tabs replace the model's whole data for
                    // that view.
                    if (control.Type == ReportControlType.Control)
                    {
                        // get tab control data back
                        dataModel.UpdateControl(control.ControlName, control.GetData());
                    }
                    else if (control.Type == ReportControlType.OverallView)
                    {
                        // get gesamtansicht tab control data back
                        dataModel.OverallViewData = control.GetData();
                    }
                    else if (control.Type == ReportControlType.Preview)
                    {
                        // get control data back
                        dataModel.PreviewData = control.GetData();
                    }
                }
            }
        }

        /// <summary>
        /// Update dirty flag, therefore caption of tabs
        /// </summary>
        public void UpdateTabDirty()
        {
            // UpdateStatusbar also refreshes the title, so captions, title and status bar are all
            // brought up to date here.
            UpdateStatusbar();

            // update all tabs
            foreach (TabPage tabPage in tabControl.TabPages)
            {
                // A trailing asterisk marks a dirty tab; Name stays without it and remains the key
                // for lookups.
                if (dataModel.IsDirty(tabPage.Name))
                {
                    tabPage.Text = tabPage.Name + "*";
                }
                else
                {
                    tabPage.Text = tabPage.Name;
                }
            }

            // update gesamtansicht tab (tool strip)
            bool dirty = dataModel.IsDirty("Gesamt");
            // The overall view change buttons are enabled only while the overall view, keyed
            // Gesamt, has uncommitted changes.
            ribbonButtonChangesControls.Enabled = dirty;
            ribbonButtonChangesCommit.Enabled = dirty;
            ribbonButtonChangesUndo.Enabled = dirty;
            ribbonButtonChangesControls_UpdateItems();
        }
        #endregion

        #region GUI Updates

        /// <summary>
        /// Set preview or designable
        /// </summary>
        private void SetPreview(bool value)
        {
            // Design needs a mode above Anwender; otherwise the advanced ribbon tab stays hidden
            // even outside preview.
            bool designEnabled = runtimeConfig.editMode > EditMode.Anwender;
            // In preview mode everything is read-only; leaving preview restores the command line
            // read-only flag rather than plain false.
            runtimeConfig.readOnly = value;
            if (!value)
            {
                runtimeConfig.readOnly = runtimeConfig.commandLine.readOnly;
            }

            // activate start tab
            ribbonMain.OrbVisible = true;
            ribbonTabStart.Visible = value;
            ribbonTabHome.Visible = !value;
            ribbonTabAdvanced.Visible = !value & designEnabled;
            ribbonTabOverallView.Visible = false;

            // Preview hides the tab strip by using flat, fixed tabs 1 pixel high; design mode
            // restores normal tabs 18 pixels high.
            if (value)
            {
                ribbonMain.ActiveTab = ribbonTabStart;
                tabControl.Appearance = TabAppearance.FlatButtons;
                tabControl.ItemSize = new System.Drawing.Size(0, 1);
                tabControl.SizeMode = TabSizeMode.Fixed;
            }
            else
            {
                ribbonMain.ActiveTab = ribbonTabHome;
                tabControl.Appearance = TabAppearance.Normal;
                tabControl.ItemSize = new System.Drawing.Size(0, 18);
                tabControl.SizeMode = TabSizeMode.Normal;
            }

            // switch between the preview and the designing mode
            foreach (TabPage tabPage in tabControl.TabPages)
            {
                // Every tab is switched to the new read-only state, taking each tab's first child
                // as its ReportControl.
                ReportControl reportControl = (ReportControl)tabPage.Controls[0];
                reportControl.SetReadOnly(runtimeConfig.readOnly);
            }
            ribbonMain.Refresh();
        }

        // contextual Tab ist Aktiv
        private void ribbonTabHome_ActiveChanged(object sender, EventArgs e)
        {
            // report control
            ReportControl reportControl = GetActiveReportControl();

            // text control
            TXTextControl.TextControl textControl = GetActiveTextControl();

            // flag whether there are tabs at all
            Boolean tabEnabled   = reportControl != null;
            // Modifying needs an open tab and no read-only flag; tabSelectable further limits
            // field and logo insertion to control and overall view tabs.
            Boolean tabModifiable = tabEnabled && !runtimeConfig.readOnly;
            Boolean tabSelectable = tabEnabled && (reportControl.Type == ReportControlType.Control || reportControl.Type == ReportControlType.OverallView);

            // vorschau
            ribbonButtonPreviewCreate.Enabled = !String.IsNullOrEmpty(dataModel.CurrentDocument);
            ribbonButtonPreviewPdf.Enabled = !String.IsNullOrEmpty(dataModel.CurrentDocument);
            ribbonButtonPreviewPrint.Enabled = !String.IsNullOrEmpty(dataModel.CurrentDocument);

            // text
            ribbonButtonLayoutPage.Enabled = tabEnabled && reportControl.Type == ReportControlType.Preview;
            // Page and normal layout apply only to the preview, and their checked state follows
            // the active TextControl's ViewMode.
            ribbonButtonLayoutPage.Checked = tabEnabled && reportControl.Type == ReportControlType.Preview && textControl.ViewMode == ViewMode.PageView;
            ribbonButtonLayoutNormal.Enabled = tabEnabled && reportControl.Type == ReportControlType.Preview;
            ribbonButtonLayoutNormal.Checked = tabEnabled && reportControl.Type == ReportControlType.Preview && textControl.ViewMode == ViewMode.Normal;
            ribbonButtonLayoutZoom.Enabled = tabEnabled;

            // basictools
            ribbonButtonCopy.Enabled = tabEnabled && textControl.CanCopy;
            // Cut, paste, undo and redo follow the active TextControl's own abilities and need a
            // modifiable tab; copy also works while read-only.
            ribbonButtonCut.Enabled = tabModifiable && textControl.CanCopy;
            ribbonButtonPaste.Enabled = tabModifiable && textControl.CanPaste;
            ribbonButtonUndo.Enabled = tabModifiable && textControl.CanUndo;
            ribbonButtonRedo.Enabled = tabModifiable && textControl.CanRedo;
            ribbonButtonSelect.Enabled = tabModifiable;
            ribbonButtonReplace.Enabled = tabEnabled;
            ribbonButtonFind.Enabled = tabEnabled;

            // insert
            ribbonButtonAddField.Enabled = tabModifiable & tabSelectable;
            ribbonButtonAddTable.Enabled = tabModifiable;
            ribbonButtonAddPageBreak.Enabled = tabModifiable;
            ribbonButtonAddImage.Enabled = tabModifiable;
            ribbonButtonAddImageLogo.Enabled = tabModifiable & tabSelectable;
            ribbonButtonAddSymbol.Enabled = tabModifiable;
            ribbonButtonAddFilecontent.Enabled = tabModifiable;

            // format
            ribbonButtonFormatFont.Enabled = tabModifiable;
            ribbonButtonFormatParagraph.Enabled = tabModifiable;
            ribbonButtonFormatTabs.Enabled = tabModifiable;
            // Image formatting needs a modifiable tab with an image selected in it; page
            // formatting is not offered on the preview.
            ribbonButtonFormatImage.Enabled = tabModifiable && reportControl.SelectedImage != null;
            ribbonButtonFormatPage.Enabled = tabModifiable && !(reportControl.Type == ReportControlType.Preview);
            ribbonButtonFormatWatermark.Enabled = !String.IsNullOrEmpty(dataModel.CurrentDocument);
        }

        private void ribbonMain_OrbDropDown_Opening(object sender, CancelEventArgs e)
        {
            // report control
            ReportControl reportControl = GetActiveReportControl();

            // Schreibrecht?
            bool writable = runtimeConfig.editMode != EditMode.Anwender && !runtimeConfig.readOnly;

            // Opening needs a mode other than Anwender; saving also needs write access and a
            // loaded document, and export needs an open tab.
            ribbonOrbMenuItemRtxOpen.Enabled = runtimeConfig.editMode != EditMode.Anwender;
            ribbonOrbMenuItemRtxSaveAs.Enabled = writable && !String.IsNullOrEmpty(dataModel.CurrentDocument);
            ribbonOrbMenuItemRtxSave.Enabled = writable && !String.IsNullOrEmpty(dataModel.CurrentDocument);
            ribbonOrbMenuItemTxExport.Enabled = reportControl != null; 
        }

        // contextual Tab ist Aktiv
        private void ribbonTabOverallView_ActiveChanged(object sender, EventArgs e)
        {
            // The change buttons are refreshed from the Gesamt dirty state only when the overall
            // view ribbon tab becomes active.
            if (ribbonTabOverallView.Active)
            {
                bool dirty = dataModel.IsDirty("Gesamt");
                ribbonButtonChangesControls.Enabled = dirty;
                ribbonButtonChangesCommit.Enabled = dirty;
                ribbonButtonChangesUndo.Enabled = dirty;
                ribbonButtonChangesControls_UpdateItems();
            }
        }

        // contextual Tab ist Aktiv
        private void ribbonTabAdvanced_ActiveChanged(object sender, EventArgs e)
        {
            // report control
            ReportControl reportControl = GetActiveReportControl();

            // flag whether there are tabs at all
            bool tabEnabled = reportControl != null;

            // A data file can be opened or exported only when none is loaded, and closed only when
            // one is, never while read-only.
            ribbonButtonViewControls.Enabled = dataModel.UserReport != null;
            ribbonButtonOpenData.Enabled = !runtimeConfig.readOnly && runtimeConfig.currentDataDocument == null;
            ribbonButtonCloseData.Enabled = !runtimeConfig.readOnly && runtimeConfig.currentDataDocument != null;
            ribbonButtonExportData.Enabled = !runtimeConfig.readOnly && runtimeConfig.currentDataDocument == null;
            ribbonButtonReportFields.Enabled = !String.IsNullOrEmpty(dataModel.CurrentDocument);
            ribbonButtonReportControls.Enabled = !String.IsNullOrEmpty(dataModel.CurrentDocument);
            ribbonButtonControlUsages.Enabled = dataModel.ControlUsages != null;
        }

        // contextual Tab ist Aktiv
        private void ribbonTabStart_ActiveChanged(object sender, EventArgs e)
        {
            // The print and PDF buttons of the start tab need a loaded document.
            ribbonButtonStartPreviewPrint.Enabled = dataModel.CurrentDocument != null;
            ribbonButtonStartPreviewPdf.Enabled = dataModel.CurrentDocument != null;
        }

        /// <summary>
        /// The three ActiveChanged handlers are called directly, so start, home and advanced
        /// buttons are refreshed whichever ribbon tab is active.
        /// </summary>
        private void UpdateRibbon()
        {
            ribbonTabStart_ActiveChanged(this, new EventArgs());
            ribbonTabHome_ActiveChanged(this, new EventArgs());
            ribbonTabAdvanced_ActiveChanged(this, new EventArgs());
        }
        #endregion

        #region TabControl Events

        private void tabControl_Deselected(object sender, TabControlEventArgs e)
        {
            // Control characters and zoom of the tab being left are kept in form fields, so
            // tabControl_SelectedIndexChanged can apply them to the next tab.
            TabPage lastTab = e.TabPage;
            if (lastTab != null)
            {
                // save control bits
                ReportControl reportControl = (ReportControl)lastTab.Controls[0];
                TXTextControl.TextControl textControl = reportControl.TextControl;
                controlChars = textControl.ControlChars;
                zoomFactor = textControl.ZoomFactor;
            }
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // The overall view ribbon tab is hidden first and shown again only when the overall
            // view tab is selected.
            TabPage page = tabControl.SelectedTab;
            ribbonTabOverallView.Visible = false;
            if (page != null)
            {
                ReportControl reportControl = (ReportControl)page.Controls[0];

                // substitute overall view control
                if (reportControl.Type == ReportControlType.OverallView)
                {
                    // first commit the designing tabs, then create the overall view
                    UpdateControls();
                    // Selecting the overall view reads back dirty tabs, rebuilds the overall view
                    // in the model and refreshes its tab; reportControl then refers to the control
                    // CreateOverallTab returns, not the one that was clicked.
                    dataModel.CreateOverallView();
                    reportControl = CreateOverallTab();

                    ribbonTabOverallView.Visible = true;
                }
                else
                {
                    // Any other tab takes the user from the overall view ribbon tab back to the
                    // home tab, and pending overall view edits are committed.
                    if (ribbonTabOverallView.Active)
                    {
                        ribbonMain.ActiveTab = ribbonTabHome;
                    }
                    CommitChangesOverallView();
                }

                // Only control tabs show the Textbaustein page; every other tab removes it
                // together with the field page.
                if (reportControl.Type == ReportControlType.Control)
                {
                    // show control properties
                    UpdatePropertyGrid(dataModel.GetControl(reportControl.ControlName));
                }
                else
                {
                    // hide control and field properties
                    multiPropertyGrid.Remove("Textbaustein");
                    multiPropertyGrid.Remove("Feld");
                }

                // restore view bits
                reportControl.TextControl.ControlChars = controlChars;

                // A zoom of 0 or below is not applied, and an equal zoom is not set again.
                if (zoomFactor > 0 && zoomFactor != reportControl.TextControl.ZoomFactor)
                {
                    reportControl.TextControl.ZoomFactor = zoomFactor;
                }

                // Focus moves to the text so typing goes straight into the newly selected tab.
                reportControl.TextControl.Focus();
            }

            UpdateRibbon();
        }

        /// <summary>
        /// After a drag reorder, newIndex counts only tabs whose name matches a model control, so
        /// tabs without one take no index.
        /// </summary>
        private void tabControl_SortChanged(object sender, SortableTabControlEventArgs eventArgs)
        {
            // reset indices and store values to appropriate controls
            int newIndex = 0;

            foreach (TabPage tabPage in tabControl.TabPages)
            {
                Component control = tabPage.Controls[0];
                if (control is ReportControl)
                {
                    // maybe the user did select another order
                    Control fixControl = dataModel.GetControl(tabPage.Name);
                    if (fixControl != null)
                    {
                        // store back index
                        fixControl.index = newIndex;

                        // get user must have this control too
                        Control userControl = dataModel.GetUserControl(tabPage.Name);
                        // The user copy, when present, gets the same index, so both lists sort the
                        // same way.
                        if (userControl != null)
                        {
                            userControl.index = newIndex;
                        }

                        newIndex++;
                    }
                }
            }

            // in order to get a consistent persistent version sort the complete list too
            dataModel.UserReport.System.controls.Sort(new ControlIndexCompare());
            // All three control lists are sorted with ControlIndexCompare, so the stored order
            // matches the tabs.
            dataModel.UserReport.User.controls.Sort(new ControlIndexCompare());
            dataModel.Controls.Sort(new ControlIndexCompare());
        }

        private void tabControlContextMenuStrip_Opening(object sender, CancelEventArgs eventArgs)
        {
            // The tab under the mouse is remembered for closeTabMenuItem_Click; over no tab,
            // clickedTab becomes -1 and the menu does not open.
            System.Drawing.Point point = tabControl.PointToClient(Cursor.Position);
            for (int i = 0; i < tabControl.TabCount; i++)
            {
                if (tabControl.GetTabRect(i).Contains(point))
                {
                    clickedTab = i;
                    return;
                }
            }
            clickedTab = -1;
            eventArgs.Cancel = true;
        }

        private void closeTabMenuItem_Click(object sender, EventArgs e)
        {
            // A negative clickedTab closes nothing.
            if (clickedTab >= 0)
            {
                TabPage clickTab = tabControl.TabPages[clickedTab];
                // Only tabs with a Tag change the model: closing the overall view or preview drops
                // its data, and closing a control tab clears designVisible so UpdateTabControl
                // does not bring it back.
                if (clickTab.Tag != null)
                {
                    // get control associated with tab
                    ReportControl reportControl = (ReportControl)clickTab.Controls[0];
                    switch (reportControl.Type)
                    {
                        case ReportControlType.OverallView:
                            LOGGER.Debug("Gesamtansicht schliessen");
                            ribbonCheckBoxOverallView.Checked = false;
                            dataModel.OverallViewData = null;
                            break;
                        case ReportControlType.Preview:
                            LOGGER.Debug("Vorschau schliessen");
                            dataModel.PreviewData = null;
                            break;
                        default:
                            LOGGER.Debug("Textbaustein schliessen");
                            Control control = dataModel.GetControl(reportControl.ControlName);
                            control.designVisible = false;
                            break;
                    }
                }
                // The tab is removed and disposed for every type, also when it has no Tag.
                tabControl.TabPages.Remove(clickTab);
                clickTab.Dispose();
            }
        }
        #endregion

        #region TextField Events

        public void TextFieldSelected(ReportControl reportControl, TXTextControl.TextField textField)
        {
            // switch to field page
            if (textField != null)
            {
                string fieldname = textField.Name;
                // Only fields found in FieldDictionary get a field page; an unknown name leaves
                // the grid as it is, while a null field removes the field page.
                if (dataModel.FieldDictionary.ContainsKey(fieldname))
                {
                    UpdatePropertyGrid(dataModel.FieldDictionary[fieldname]);
                }
            }
            else
            {
                multiPropertyGrid.Remove("Feld");
            }
        }

        public void TextFieldEntered(ReportControl reportControl, TXTextControl.TextField textField)
        {
            // Entering or leaving a field refreshes every ribbon tab, so the enabled states are
            // checked again against the active TextControl.
            UpdateRibbon();
        }

        public void TextFieldLeft(ReportControl reportControl, TXTextControl.TextField textField)
        {
            UpdateRibbon();
        }

        #endregion
    }
}
