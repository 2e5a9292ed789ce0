using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Management;

using TXTextControl;
using log4net;
using TextControl.Common;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Xml;
using TextControl.TPREdit.UI;

namespace TextControl.TPREdit
{
    /// <summary>
    /// 
    /// TPREdit: Report-Designer.
    /// 
    /// TPREditForm
    /// - Benutzeroberfläche
    /// 
    /// </summary>    
    public partial class TPREditForm : Form, IReportControlHandler
    {
        /// <summary>
        /// Gibt an, ob sich an der Abbildung ein Bild befindet.
        /// Die PropertyGrid wird im Falle einer Auswahl in den Bild-Eigenschaften entsprechend angezeigt.
        /// </summary>
        /// <param name="reportControl">RepoortControl</param>
        /// <param name="image">TXTextControl.Image</param>
        public void ImageSelected(ReportControl reportControl, TXTextControl.Image image)
        {
            this.ribbonButtonFormatImage.Enabled = image != null;
            if (image != null)
            {
                UpdatePropertyGrid(image);
            }
            else
            {
                this.multiPropertyGrid.Remove("Bild");
            }

        }

        /// <summary>
        /// Gibt an, ob sich an der selektierten Textposition eine Tabelle befindet.
        /// </summary>
        /// <param name="reportControl">ReportControl</param>
        /// <param name="table">TXTextControl.Table</param>
        public void TableSelected(ReportControl reportControl, TXTextControl.Table table)
        {
            this.ribbonButtonFormatTable.Enabled = table != null;
        }

        /// <summary>
        /// Öffnet das Eigenschaften-Fenster mit den PropertyGrid, sofern es noch nicht sichtbar ist.
        /// </summary>
        /// <param name="reportControl">ReportControl</param>
        public void ViewProperties(ReportControl reportControl)
        {
            if (!this.multiPropertyGrid.Visible)
            {
                this.ribbonCheckBoxProperties.Checked = true;
                this.splitContainer.Panel2Collapsed = false;
            }
        }

        /// <summary>
        /// Liefert das Printfield-Objekt für den Feldnamen. Das PrintField-Objekt entsteht aus dem Xml-Control.
        /// </summary>
        /// <param name="fieldName">String</param>
        /// <returns>PrintField</returns>
        public PrintField GetPrintField(string fieldName)
        {
            PrintField printField = null;
            
            if (this.dataModel.FieldDictionary.ContainsKey(fieldName))
            {
                printField = this.dataModel.FieldDictionary[fieldName];
            } 
            return printField;
        }

        /// <summary>
        /// Editiert die Feldoption des selektierten Textfeldes bzw. ersetzt das Textfeld durch ein Feldoption-Textfeld, sofern sich an der 
        /// selektierten Position ein TextField befindet, das einem Feld aus dem FieldDictionary zugeordnet ist.
        /// </summary>
        /// <param name="reportControl">ReportControl</param>
        /// <param name="textField">TXTextControl.TextField</param>
        public void EditFieldOptions(ReportControl reportControl, TXTextControl.TextField textField)
        {
            string fieldname = textField.Name;
            // interessant nur für die Textfelder, die vorher mit Datenfeldern gefüllt wurden.
            if (this.dataModel.FieldDictionary.ContainsKey(fieldname))
            {
                PrintField printField = this.dataModel.FieldDictionary[fieldname];
                bool readOnly = this.runtimeConfig.readOnly == true || this.runtimeConfig.editMode == Config.EditMode.Anwender || printField.type != PrintFieldType.Report;
                FieldOptionDialog fieldOptionDialog = new FieldOptionDialog(this.dataModel, printField, readOnly);
                fieldOptionDialog.StartPosition = FormStartPosition.CenterParent;
                if (fieldOptionDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    UpdatePropertyGrid(this.dataModel.FieldDictionary[fieldname]);
                }
            }

        }

        /// <summary>
        /// Methode, die nach Änderungen, Anlage hinzufügen bzw. löschen von Feldoptionstextfelder oder Textfelder aufgerufen wird.
        /// Aktualisiert die Anzeige und stellt den DirtyFlag entsprechend.
        /// </summary>
        /// <param name="reportControl">ReportControl</param>
        public void TextControlChanged(ReportControl reportControl)
        {
            try
            {
                TXTextControl.TextControl textControl = reportControl.TextControl;
                bool isEditable = !(this.runtimeConfig.readOnly);

                this.ribbonButtonCopy.Enabled = textControl.CanCopy;
                this.ribbonButtonCut.Enabled = isEditable && textControl.CanCopy; 
                this.ribbonButtonPaste.Enabled = isEditable && textControl.CanPaste;
                this.ribbonButtonUndo.Enabled = isEditable && textControl.CanUndo;
                this.ribbonButtonRedo.Enabled = isEditable && textControl.CanRedo;
                this.ribbonButtonSelect.Enabled = true;
                if (reportControl.Type == ReportControlType.OverallView)
                {
                    bool isTextUnlocked = (reportControl.FixedSectionCount > 0 && textControl.Sections.Count != reportControl.FixedSectionCount);
                    if (isTextUnlocked)
                    {
                        textControl.Undo();
                    }
                    else
                    {
                        int sectionNoStart = 0;
                        int sectionNoEnd = 0;
                        int selectionStart = textControl.Selection.Start;
                        int selectionEnd = textControl.Selection.Start + textControl.Selection.Length;

                        foreach(TXTextControl.Section section in textControl.Sections)
                        {
                            if (selectionStart >= section.Start && selectionStart <= section.Start + section.Length)
                            {
                                sectionNoStart = section.Number;
                            }
                            if (selectionEnd >= section.Start && selectionEnd <= section.Start + section.Length)
                            {
                                sectionNoEnd = section.Number;
                            }
                        }
                        SetDirty(reportControl.ControlName, sectionNoStart, sectionNoEnd);
                    }
                }
                else if (reportControl.Type == ReportControlType.Control)
                {
                    SetDirty(reportControl.ControlName);
                }
            }
            catch (Exception e)
            {
                LOGGER.Error("Unerwarteter Fehler: " + e.Message, e);
                throw e;
            }
        }

        /// <summary>
        /// Methode, die durch selektierte Textpositionsänderung aufgerufen wird.
        /// Stellt die Buttons in der Ribbonbar passend ein.
        /// </summary>
        /// <param name="reportControl">ReportControl</param>
        public void TextControlPositionChanged(ReportControl reportControl)
        {
            try
            {
                TXTextControl.TextControl textControl = reportControl.TextControl;
                bool isEditable = !(this.runtimeConfig.readOnly);

                this.ribbonButtonCopy.Enabled = textControl.CanCopy;
                this.ribbonButtonCut.Enabled = isEditable && textControl.CanCopy; 
                this.ribbonButtonPaste.Enabled = isEditable && textControl.CanPaste;
                this.ribbonButtonUndo.Enabled = isEditable && textControl.CanUndo;
                this.ribbonButtonRedo.Enabled = isEditable && textControl.CanRedo;
                this.ribbonButtonSelect.Enabled = true;
            }
            catch (Exception e)
            {
                LOGGER.Error("Unerwarteter Fehler: " + e.Message, e);
                throw e;
            }
        }
        /// <summary>
        /// Event-Handling-Methode, die die Auswahl der RibbonSchaltfläche RTX öffen bzw. RXT-DAT öffnen behandelt.
        /// Es wird eine Open-Dialogbox geöffnet, in der man entweder eine RTX- oder DAT-Datei auswählen kann.
        /// Nach Auswahl der RTX-Datei wird noch gesondert abgefragt, ob die Datenfile ebenfalls geöffnet werden soll.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonOrbMenuItemRtxOpen_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Datei - Öffnen...");

            CheckSave(processOpen, false);

            Execution.LOGGER.InfoFormat("Aktion Datei - Öffnen... beendet");
        }

        private void processOpen()
        {
            string defaultExtension = this.runtimeConfig.localSettings.GetExtension(ACTION_RTX);
            string defaultDirectory = GetDirectory(ACTION_RTX);

            defaultExtension = (string.IsNullOrEmpty(defaultExtension) ? rtxFilter[0][1] : defaultExtension);

            this.openFileDialog.DefaultExt = defaultExtension;
            this.openFileDialog.InitialDirectory = defaultDirectory;
            this.openFileDialog.FileName = "";
            this.openFileDialog.FilterIndex = GetFilterIndex(rtxFilter, defaultExtension, rtxFilter.Length);
            this.openFileDialog.Filter = GetFilterText(rtxFilter);

            if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.runtimeConfig.localSettings.SetExtension(ACTION_RTX, "*" + Path.GetExtension(this.openFileDialog.FileName).ToLower());
                this.runtimeConfig.localSettings.SetDirectory(ACTION_RTX, Path.GetDirectoryName(this.openFileDialog.FileName));

                CloseReport();

                string xmlData = Path.GetDirectoryName(this.openFileDialog.FileName)
                            + Path.DirectorySeparatorChar
                            + UserReport.GetSystemReportName(this.openFileDialog.FileName)
                            + UserReport.FILENAME_SEPARATOR
                            + UserReport.GetUserReportName(this.openFileDialog.FileName)
                            + ".RTX-DAT";

                if (File.Exists(xmlData))
                {
                    if (MessageBox.Show("Soll die Datendatei \n\"" + Path.GetFileName(xmlData) + "\"\n ebenfalls geöffnet werden?", "Hinweis",
                              MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        this.runtimeConfig.currentDataDocument = xmlData;
                        this.ribbonButtonCloseData.Enabled = true;
                        this.ribbonButtonOpenData.Enabled = false;
                    }
                }

                this.dataModel.CurrentDocument = this.openFileDialog.FileName;
                int processMode = (int)ProcessMode.ProcessDataModelExec;

                if (this.ribbonCheckBoxOverallView.Checked)
                    processMode |= (int)ProcessMode.OverallView;
                if (this.runtimeConfig.viewPreviewAuto == true)
                    processMode |= (int)ProcessMode.OpenPreview;
                StartProcess(processMode, processDatamodel, this.dataModel, processUpdateGUI, null);
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl der RibbonSchaltfläche RTX speichern behandelt. Die Datei und die
        /// zugehörige Datendatei werden unter ihren aktuellen Dateinden gespeichert.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonOrbMenuItemRtxSave_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Datei - Speichern");

            this.Save(null, false);

            Execution.LOGGER.InfoFormat("Aktion Datei - Speichern beendet");
        }

        private void Save(ProcessAction processAction, bool saveAndQuit)
        {
            UpdateControls();

            int processMode = (int)ProcessMode.SaveAllRTX;
            if (saveAndQuit == true)
                processMode |= (int)ProcessMode.SaveAndQuit;

            this.calledAction = processAction;
            StartProcess(processMode, processDatamodel, this.dataModel, saveAction, null);
        }
        
        /// <summary>
        /// Event-Handling-Methode, die die Auswahl der RibbonSchaltfläche RTX speichern unter behandelt.
        /// Zunächst wird der Benutzer aufgefordert, ein Zielverzeichnis auszuwählen.
        /// Auf Initial wird das aktuelle Ausgabeverzeichnis angeboten. Anschließend werden die Dateien
        /// in das ausgewählte Zielverzeichnis gespeichert.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonOrbMenuItemRtxSaveAs_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Datei - Speichern unter...");

            this.SaveAs(null, false);

            Execution.LOGGER.InfoFormat("Aktion Datei - Speichern unter... beendet");
        }

        private void SaveAs(ProcessAction processAction, bool saveAndQuit)
        {
            this.folderBrowserDialog.SelectedPath = this.runtimeConfig.outputPath;
            if (this.folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                UpdateControls();

                int processMode = (int)ProcessMode.SaveAllRTX;
                if (saveAndQuit == true)
                    processMode |= (int)ProcessMode.SaveAndQuit;

                this.dataModel.OutputPath = folderBrowserDialog.SelectedPath;
                this.calledAction = processAction;
                StartProcess(processMode, processDatamodel, dataModel, processCalledAction, null);
            }

        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl der RibbonSchaltfläche RTX exportieren behandelt.
        /// Es wird eine Save-Dialogbox geöffnet, in der eines der unterstützten Dateiformate ausgewählt werden kann.
        /// Auf Initial wird der der Dateiname der geöffneten RTX-Datei (ohne Erweiterung) angeboten.
        /// Treten beim Speichern Fehler auf, dann werden die Fehlermeldungen im Popup angezeigt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonOrbMenuItemTxExport_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Datei - Exportieren...");
            
            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                ReportControl reportControl = GetActiveReportControl();

                string defaultExtension = this.runtimeConfig.localSettings.GetExtension(ACTION_EXPORT);
                string defaultDirectory = GetDirectory(ACTION_EXPORT);
                
                defaultExtension = (string.IsNullOrEmpty(defaultExtension) ? saveFilter[0][1] : defaultExtension);

                 this.saveFileDialog.DefaultExt = defaultExtension;
                this.saveFileDialog.InitialDirectory = defaultDirectory;
                this.saveFileDialog.FileName = Path.GetFileNameWithoutExtension(this.dataModel.CurrentDocument);
                this.saveFileDialog.FilterIndex = GetFilterIndex(saveFilter, defaultExtension, 1);
                this.saveFileDialog.Filter = GetFilterText(saveFilter);

                if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.runtimeConfig.localSettings.SetExtension(ACTION_EXPORT, "*" + Path.GetExtension(this.saveFileDialog.FileName).ToLower());
                    this.runtimeConfig.localSettings.SetDirectory(ACTION_EXPORT, Path.GetDirectoryName(this.saveFileDialog.FileName));
                    
                    string fileName = this.saveFileDialog.FileName;
                    Errors.Clear();
                    if (!TextControlUtils.SaveToFile(textControl, fileName, Errors, Errors))
                    {
                        FailureDetailsDialog failureDetailsDialog = new FailureDetailsDialog("Fehler",
                          new string[] { "Beim Speichern der Datei sind Fehler aufgetreten.", "", "Bitte prüfen Sie die Log-Datei!" }, Errors);
                        failureDetailsDialog.StartPosition = FormStartPosition.CenterParent;
                        failureDetailsDialog.ShowDialog(this);
                    }
                }
            }

            Execution.LOGGER.InfoFormat("Aktion Datei - Exportieren beendet");
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl der RibbonSchaltfläche "Optionen" behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonOrbMenuItemOptions_Click(object sender, EventArgs eventArgs)
        { 
            Execution.LOGGER.InfoFormat("Aktion: Datei - Optionen...");

            SettingsDialog settingsDialog = new SettingsDialog(this.runtimeConfig, this.dataModel);
            settingsDialog.StartPosition = FormStartPosition.CenterParent;
            DialogResult dialogResult = settingsDialog.ShowDialog(this);

            Execution.LOGGER.InfoFormat("Aktion Datei - Optionen... beendet mit " + dialogResult.ToString());
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl der RibbonSchaltfläche "Druckprotokoll" behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonOrbMenuItemProtocol_Click(object sender, EventArgs e)
        { 
            Execution.LOGGER.InfoFormat("Aktion: Datei - Protokoll...");

            ProtocolDialog protokollDialog = new ProtocolDialog(this.runtimeConfig, this.dataModel);
            protokollDialog.StartPosition = FormStartPosition.CenterParent;
            DialogResult dialogResult = protokollDialog.ShowDialog(this);

            Execution.LOGGER.InfoFormat("Aktion Datei - Protokoll... beendet mit " + dialogResult.ToString());
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl der RibbonSchaltfläche "Über" behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonOrbMenuItemAbout_Click(object sender, EventArgs eventArgs)
        { 
            Execution.LOGGER.InfoFormat("Aktion: Datei - Über...");

            AboutBox aboutBox = new AboutBox();
            aboutBox.StartPosition = FormStartPosition.CenterParent;
            DialogResult dialogResult = aboutBox.ShowDialog(this);

            Execution.LOGGER.InfoFormat("Aktion Datei - Über... beendet mit " + dialogResult.ToString());
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl der RibbonSchaltfläche "Beenden" behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonOrbMenuItemQuit_Click(object sender, EventArgs eventArgs)
        { 
            Execution.LOGGER.InfoFormat("Aktion: Datei - Beenden");

            Close();
        }

        /// <summary>
        /// Event-Handling-Methode, der die Auswahl auf der Rribbonschaltfläche "Drucken" bearbeitet.
        /// Es wird entsprechend des Datenmodels aufbereitet und die Preview geöffnet.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonPreviewPrint_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Vorschau - Drucken");

            UpdateControls();

            // immer aktualisieren
            int processMode = (int)ProcessMode.CreatePreview;

            ReportControl reportControl = this.GetReportControl("Vorschau");
            if (reportControl != null)
            {
                this.dataModel.PreviewData = reportControl.GetData();
                processPreparePrintPreview(processMode);
            }
            else
            {
                StartProcess(processMode, processDatamodel, this.dataModel, processPreparePrintPreview, null);
            }

        }

        /// <summary>
        /// Event-Handling-Methode, der die Auswahl auf der Rribbonschaltfläche "Drucken" bearbeitet und die Preview in PDF exportiert.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonPreviewPdf_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Vorschau - PDF");

            UpdateControls();

            string defaultExtension = "*.pdf";
            string defaultDirectory = GetDirectory(ACTION_PDF);
            
            this.saveFileDialog.DefaultExt = defaultExtension;
            this.saveFileDialog.InitialDirectory = defaultDirectory;
            this.saveFileDialog.FileName = Path.GetFileNameWithoutExtension(this.dataModel.CurrentDocument);
            this.saveFileDialog.FilterIndex = GetFilterIndex(pdfFilter, defaultExtension, 1);
            this.saveFileDialog.Filter = GetFilterText(pdfFilter);

            if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.runtimeConfig.localSettings.SetDirectory(ACTION_PDF, Path.GetDirectoryName(this.saveFileDialog.FileName));

                int processMode = (int)ProcessMode.ExportPreview;

                this.dataModel.ExportType = StreamType.AdobePDF;
                this.dataModel.ExportPath = this.saveFileDialog.FileName;
                ReportControl reportControl = this.GetReportControl("Vorschau");
                if (reportControl != null)
                {
                    this.dataModel.PreviewData = reportControl.GetData();
                }
                else
                {
                    processMode |= (int)ProcessMode.CreatePreview;
                }

                StartProcess(processMode, processDatamodel, this.dataModel, processUpdateGUI, null);
            }

        }

        /// <summary>
        /// Event-Handling-Methode, der die Auswahl auf der Rribbonschaltfläche "Bearbeiten" bearbeitet.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonPreviewEdit_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Vorschau - Bearbeiten");

            this.tabControl.TabPages.Clear();
            SetPreview(false);
            UpdateTabControl();
            SelectSpecialTab(ReportControlType.Preview);
            UpdateStatusbar();
        }

        /// <summary>
        /// Event-Handling-Methode, der die Auswahl auf der Rribbonschaltfläche "Erstellen" bearbeitet.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonPreviewCreate_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Vorschau- Erstellen");

            UpdateControls();

            int processMode = (int)ProcessMode.CreatePreview | (int)ProcessMode.CreateNewPrintData;

            StartProcess(processMode, processDatamodel, this.dataModel, processUpdatePreview, null);
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl in der Ribbonbar über Layout/Erstellen behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonLayoutPage_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Layout - Erstellen");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                ReportControl reportControl = GetActiveReportControl();

                textControl.ViewMode = TXTextControl.ViewMode.PrintLayout;
                this.ribbonButtonLayoutPage.Checked = (reportControl.Type == ReportControlType.Preview
                                                        && textControl.ViewMode == TXTextControl.ViewMode.PrintLayout);
                this.ribbonButtonLayoutNormal.Checked = (reportControl.Type == ReportControlType.Preview
                                                        && textControl.ViewMode == TXTextControl.ViewMode.Normal);
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl in der Ribbonbar über Layout/Normal behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonLayoutNormal_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Layout - Normal");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            
            if (textControl != null)
            {
                ReportControl reportControl = GetActiveReportControl();

                textControl.ViewMode = TXTextControl.ViewMode.Normal;
                this.ribbonButtonLayoutPage.Checked = (reportControl.Type == ReportControlType.Preview
                                                        && textControl.ViewMode == TXTextControl.ViewMode.PrintLayout);
                this.ribbonButtonLayoutNormal.Checked = (reportControl.Type == ReportControlType.Preview
                                                        && textControl.ViewMode == TXTextControl.ViewMode.Normal);
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl in der Ribbonbar über Layout/Zoom behandelt.
        /// Es werden die aktuellen Einstellungen im Untermenü angezeigt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonLayoutZoom_DropDownShowing(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Layout - Zoom");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                string zoomFactor = textControl.ZoomFactor.ToString();
                foreach (RibbonButton ribbonButton in this.ribbonButtonLayoutZoom.DropDownItems)
                {
                    ribbonButton.Checked = string.Equals(zoomFactor, (string)ribbonButton.Tag);
                }
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über Layout/Zoom behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonLayoutZoom_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Layout - Zoom");

            RibbonButton selectedRibbonButton = (RibbonButton)sender;
            int zoomFactor = int.Parse((string)selectedRibbonButton.Tag);

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.ZoomFactor = zoomFactor;
            }

        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Einfügen behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonPaste_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Ablage - Einfügen");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.Paste();
            }
        }
        
        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Ausschneiden behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonCut_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Ablage - Ausschneiden");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.Cut();
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Kopieren behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonCopy_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Ablage - Kopieren");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.Copy();
            }            
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Rückgängig behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonUndo_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Ablage - Rückgängig");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.Undo();
            }            
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über Wiederherstellen behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonRedo_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Ablage - Wiederherstellen");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.Redo();
            }            
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Selektieren des gesamten Inhalts behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonSelect_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Ablage - Alles markieren");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.SelectAll();
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Suchen behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonFind_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Suchen - Suchen");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.Find();
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Ersetzen behandelt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonReplace_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Suchen - Ersetzen");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.Replace();
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Einfügen behandelt.
        /// Es wird ein Textfeld für ein Datenfeld eingefügt.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonAddField_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Einfügen - Feld");

            Xml.Control control = null;
            ReportControl reportControl = GetActiveReportControl();
            if (reportControl.Type == ReportControlType.OverallView)
            {
                control = this.dataModel.GetOverallViewControl(reportControl.TextControl.InputPosition.Section);
            }
            else if (reportControl.Type == ReportControlType.Control)
            {
                control = this.dataModel.GetControl(reportControl.ControlName);
            }
            if (control != null)
            {
                AddFieldDialog addFieldDialog = new AddFieldDialog(this.dataModel.FieldDictionary, control.datakind);
                addFieldDialog.StartPosition = FormStartPosition.CenterParent;

                if (addFieldDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    TXTextControl.TextControl textControl = GetActiveTextControl();
                    if (textControl != null)
                    {
                        TXTextControl.TextField textField = new TXTextControl.TextField();
                        textField.Name = addFieldDialog.PrintField.name;

                        textField.Text = "{" + addFieldDialog.PrintField.name + "}";
                        textField.Deleteable = true;
                        textField.Editable = false;

                        textField.HighlightMode = TXTextControl.HighlightMode.Always;
                        textField.HighlightColor = TextControl.Common.Utils.HIGHLIGHT_COLOR;

                        textField.DoubledInputPosition = true;
                        textControl.TextFields.Add(textField);

                        SetDirty(GetActiveReportControl().ControlName);
                    }
                }
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Einfügen behandelt.
        /// Zur Auswahl steht eine Tabelle.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonAddTable_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Einfügen - Tabelle");
            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.Tables.Add();
            }            
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar über das Einfügen behandelt.
        /// Zur Auswahl steht ein Seitenumbruch.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonAddPageBreak_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Einfügen - Umbruch");
            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                textControl.Selection.Text = ((char)12).ToString();
            }
        }

        /// <summary>
        /// Event-Handling-Methode, die die Auswahl im Ribbonbar unter dem Einfügen behandelt.
        /// Zur Auswahl steht ein Bild, das aus einer Datei geladen wird. 
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ribbonButtonAddImage_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Einfügen - Bild - Datei...");

            TXTextControl.TextControl textControl = GetActiveTextControl();
            if (textControl != null)
            {
                string defaultExtension = this.runtimeConfig.localSettings.GetExtension(ACTION_IMAGE);
                string defaultDirectory = GetDirectory(ACTION_IMAGE);
                
                defaultExtension = (string.IsNullOrEmpty(defaultExtension) ? imageFilter[0][1] : defaultExtension);
                 
                this.openFileDialog.DefaultExt = defaultExtension;
                this.openFileDialog.InitialDirectory = defaultDirectory;
                this.openFileDialog.FileName = "";
                this.openFileDialog.FilterIndex = GetFilterIndex(imageFilter, defaultExtension, openFilter.Length);
                this.openFileDialog.Filter = GetFilterText(imageFilter);

                // Abfrage nach der Bilddateien            
                if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
                {                
                    this.runtimeConfig.localSettings.SetExtension(ACTION_IMAGE, "*" + Path.GetExtension(this.openFileDialog.FileName).ToLower());
                    this.runtimeConfig.localSettings.SetDirectory(ACTION_IMAGE, Path.GetDirectoryName(this.openFileDialog.FileName));

                    if (File.Exists(this.openFileDialog.FileName))
                    {
                        // fügen wir das Bild ein ??
                        bool insertImage = true;
                        // wird das Bild als Verknüpfung oder als Binary-Objekt in die Datenbank geschrieben
                        bool storeInDatabase = true;
                        // Größe des Bildes
                        long fileSize = new FileInfo(this.openFileDialog.FileName).Length;
                        long imageSizeWarn = this.runtimeConfig.localSettings.GetLongParameter("AddImage.imageSizeWarn", this.runtimeConfig.config.imageSizeWarn);
                        long imageSizeLinkOnly = this.runtimeConfig.localSettings.GetLongParameter("AddImage.imageSizeLinkOnly", this.runtimeConfig.config.imageSizeLinkOnly);
                        if (imageSizeLinkOnly > 0 && fileSize >= imageSizeLinkOnly)
                        {
                            // andernfalls nicht direkt einfügbar
                            storeInDatabase = false;
                            DialogResult dr = MessageBox.Show("Die Bilddatei ist zu groß,\n um sie in der Datenbank zu speichern?\nEs wird nur eine Verknüpfung auf die Datei eingefügt.",
                              "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (dr == DialogResult.Cancel) insertImage = false;
                        }
                        else if (imageSizeWarn > 0 && fileSize >= imageSizeWarn)
                        {
                            // andernfalls Frage
                            DialogResult dr = MessageBox.Show("Die Bilddatei ist zu groß!\nWollen Sie sie wirklich in der Datenbank haben?\nMit Nein fügen Sie das Bild als Verknüpfung ein.",
                              "Hinweis", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                            if (dr == DialogResult.Cancel)
                            {
                                // nichts machen
                                insertImage = false;
                            }
                            else if (dr == DialogResult.No)
                            {
                                // als Verknüpfung
                                storeInDatabase = false;
                            }
                        }

                        if (insertImage==true)
                        {
                            TXTextControl.Image image = new TXTextControl.Image(this.openFileDialog.FileName, this.openFileDialog.FilterIndex);

                            // Anzeigegröße in Absolut-Prozent
                            image.HorizontalScaling = 100;
                            image.VerticalScaling = 100;
                            
                            // Verschieben durch den Benutzer per Maus möglich
                            image.Moveable = true;
                            
                            image.InsertionMode = TXTextControl.ImageInsertionMode.AsCharacter;
                           
                            // je nach Größe entscheiden, ob Bild-Verknüpfung oder Binary-Objekt in der Datenbank
                            image.SaveMode = (storeInDatabase == true ? TXTextControl.ImageSaveMode.SaveAsData : TXTextControl.ImageSaveMode.SaveAsFileReference);
                            
                            textControl.Images.Add(image, textControl.InputPosition.TextPosition);
                        }
                    }
                }
            }
        }
                
    }
}
