/*
 * Ribbon handlers of the main report editor form: they insert a logo image, file content or
 * symbols into the active text control, open the text control's built-in format and table
 * commands, and change page setup and the watermark. They also open the database dialogs for
 * fields and text blocks, switch view panels, and load, save, export or delete RLV and RTX
 * reports. Most handlers work on shared form state: dataModel, runtimeConfig, the reused open and
 * save dialogs, and tabControl, whose pages each hold a ReportControl as Controls[0]. Changes are
 * recorded through SetDirty. Longer work goes to StartProcess with a set of flags,
 * processDatamodel, dataModel and a completion handler. UpdateControls runs before steps that read
 * the current block texts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using log4net;
using log4net.Config;
using TextControl.Common;
using TextControl.TPREdit.UI;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Xml;
using TextControl.UI;
using TXTextControl;
using Graphics = System.Drawing.Graphics;

namespace TextControl.TPREdit
{
    //==============================================================================
    // Hauptformular für graphisches Editieren von TPRs
    //==============================================================================
    public partial class TPREditForm : Form, IReportControlHandler
    {
        //--------------------------- MENU-Ribbon-Handler ---------------------------

        /// <summary>
        /// Einfügen - Bild - Mandanten-Logo
        /// </summary>
        private void ribbonButtonAddImageLogo_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Einfügen - Bild - Mandanten-Logo");
            // Both the report control and the text control of the current tab are fetched. The
            // report control tells whether an image is selected, and the text control receives the
            // new logo.
            ReportControl repCon = GetActiveReportControl();
            TXTextControl.TextControl cntrl = GetActiveTextControl();
            // This stays false unless the selected image was actually replaced, so the fallback
            // insert below runs in every other case.
            bool insFromSelection = false;
            // Conversion is only offered when an image is selected in the active report control.
            // Without one, or if the user answers No, the logo is inserted at the cursor instead.
            if (repCon != null && repCon.SelectedImage != null)
            {
                var message = "Soll das gewählte Bild zum Mandanten-Logo konvertiert werden?";
                var result = MessageBox.Show(message, "Mandanten-Logo einfügen...", 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                { 
                    var selectedImage = repCon.SelectedImage;
                    var Errors = new List<string>();
                    // The logo is read from an embedded resource. Lookup messages go into this
                    // local list, which is separate from the form's Errors field.
                    var resFile = Utils.GetBinaryResourceByName("TextControl.TPREdit.Mandanten-Logo.emf", Errors);
                    // MemoryStream with index, count, writable false and publiclyVisible true
                    // wraps the resource bytes read-only, without copying them.
                    var resStream = new MemoryStream(resFile, 0, resFile.Length, false, true);
                    var image = new TXTextControl.Image(resStream);
                    image.Name = "!TBMLOGO";
                    // The fallback branch uses the same insertion mode, so both inserts behave the
                    // same way.
                    const ImageInsertionMode mode = ImageInsertionMode.AboveTheText | ImageInsertionMode.MoveWithText | ImageInsertionMode.DisplaceText;
                    // The new logo takes the top-left position of the image it replaces.
                    var loc = new System.Drawing.Point(selectedImage.Location.X, selectedImage.Location.Y);
                    // The image is added before its size is read, so image.Size below refers to
                    // the inserted image.
                    cntrl.Images.Add(image, loc, mode);
                    // Target size is the selected image's displayed size: its base size times its
                    // percent scaling. Example: width 2000 at 50 percent gives 1000.
                    var targetWidth = selectedImage.Size.Width * selectedImage.HorizontalScaling / 100.0;
                    var targetHeight = selectedImage.Size.Height * selectedImage.VerticalScaling / 100.0;
                    var imageWidth =  image.Size.Width;
                    var imageHeight = image.Size.Height;
                    // The percent factor is chosen so that the logo's own size, times the factor,
                    // gives the target. Example: target 1000 and logo width 4000 give 25 percent.
                    // The int cast drops any fractional part.
                    var scaleX = targetWidth * 100.0 / imageWidth;
                    var scaleY = targetHeight * 100.0 / imageHeight;
                    image.HorizontalScaling = (int) scaleX;
                    image.VerticalScaling = (int) scaleY;
                    // The old image is removed only after the new one is placed and scaled, so its
                    // position and size could still be read.
                    cntrl.Images.Remove(selectedImage);
                    insFromSelection = true;
                }
                
            }
            // Fallback path: a fresh logo is inserted at the current input position with a fixed
            // size.
            if (!insFromSelection && cntrl != null)
            {
                var Errors = new List<string>();
                var resFile = Utils.GetBinaryResourceByName("TextControl.TPREdit.Mandanten-Logo.emf", Errors);
                var resStream = new MemoryStream(resFile, 0, resFile.Length, false, true);
                var image = new TXTextControl.Image(resStream);
                image.Name = "!TBMLOGO";
                const ImageInsertionMode mode = ImageInsertionMode.AboveTheText | ImageInsertionMode.MoveWithText | ImageInsertionMode.DisplaceText;
                // InputPosition.Location is the caret's location, so the logo appears where the
                // user was typing.
                var loc = new System.Drawing.Point(cntrl.InputPosition.Location.X, cntrl.InputPosition.Location.Y);
                cntrl.Images.Add(image, loc, mode);
                // These are fixed target dimensions of 0.5 x 0.2 inch, given in twips like
                // image.Size, and they go through the same percent formula as the conversion branch.
                var targetWidth = 0.5 * 1440;
                // Example: 0.2 * 1440 gives a target height of 288. A logo 576 high then gets 50
                // percent vertical scaling.
                var targetHeight = 0.2 * 1440;
                var imageWidth = image.Size.Width;
                var imageHeight = image.Size.Height;
                var scaleX = targetWidth * 100.0 / imageWidth;
                var scaleY = targetHeight * 100.0 / imageHeight;
                image.HorizontalScaling = (int) scaleX;
                image.VerticalScaling = (int) scaleY;
            }

        }

        /// <summary>
        /// Einfügen - Datei
        /// </summary>
        private void ribbonButtonAddFilecontent_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Einfügen - Datei");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // Auswahldialog anzeigen
                string extension = runtimeConfig.localSettings.GetExtension(ACTION_INSERT);
                // The start folder and the file type are remembered per action key. Inserting a
                // file therefore reopens where the last insert ended.
                string directory = GetDirectory(ACTION_INSERT);
                // With no stored extension, the second entry of the first filter row is used as
                // the default type.
                extension = (String.IsNullOrEmpty(extension)) ? openFilter[0][1] : extension;
                openFileDialog.DefaultExt = extension;
                openFileDialog.InitialDirectory = directory;
                // The name is cleared so that a path from an earlier use of the shared dialog is
                // not offered again.
                openFileDialog.FileName = "";
                openFileDialog.FilterIndex = GetFilterIndex(openFilter, extension, openFilter.Length);
                openFileDialog.Filter = GetFilterText(openFilter);
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen type is stored as "*" plus the lower-case extension. Example:
                    // "C:\Daten\Text.RTF" stores "*.rtf", which matches the stored-extension form
                    // read above.
                    runtimeConfig.localSettings.SetExtension(ACTION_INSERT, "*" +
                        Path.GetExtension(openFileDialog.FileName).ToLower());
                    runtimeConfig.localSettings.SetDirectory(ACTION_INSERT, Path.GetDirectoryName(openFileDialog.FileName));
                    string name = openFileDialog.FileName;
                    // The shared error list is emptied first, so the failure dialog lists only
                    // messages from this load.
                    Errors.Clear();
                    // The same list is passed for both message arguments, so all messages of the
                    // load end up together in one list.
                    if (!TextControlUtils.LoadSelectionFromFile(txt, name, Errors, Errors))
                    {
                        // On failure a details dialog shows a fixed text plus the collected
                        // messages, centered on this form.
                        var failure = new FailureDetailsDialog("Fehler",
                           new[] { "Beim Laden der Datei sind Fehler aufgetreten.", "", "Bitte prüfen Sie die Log-Datei!" }, Errors);
                        failure.StartPosition = FormStartPosition.CenterParent;
                        failure.ShowDialog(this);
                    }
                    else
                    {
                        // Only a successful load marks the active block as changed.
                        SetDirty(GetActiveReportControl().ControlName);
                    }
                }
            }
        }

        /// <summary>
        /// Einfügen - Symbol
        /// </summary>
        private void ribbonButtonAddSymbol_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Einfügen - Symbol");
            // Without an active text control the button does nothing.
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
                txt.AddSymbolDialog();
        }

        /// <summary>
        /// Format - Zeichen
        /// </summary>
        private void ribbonButtonFormatFont_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Zeichen");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // The built-in font dialog works on the current selection. Only a confirmed dialog
                // marks the block as changed, so Cancel leaves the dirty state as it was.
                if (txt.FontDialog() == DialogResult.OK)
                {
                    SetDirty(GetActiveReportControl().ControlName);
                }
            }
        }

        /// <summary>
        /// Format - Absatz
        /// </summary>
        private void ribbonButtonFormatParagraph_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Absatz");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // Same pattern as the font dialog: only OK from the paragraph dialog sets the
                // dirty flag.
                if (txt.ParagraphFormatDialog() == DialogResult.OK)
                {
                    SetDirty(GetActiveReportControl().ControlName);
                }
            }
        }

        /// <summary>
        /// Format - Tabulatoren
        /// </summary>
        private void ribbonButtonFormatTabs_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabulatoren");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // Only OK from the tab stop dialog sets the dirty flag.
                if (txt.TabDialog() == DialogResult.OK)
                {
                    SetDirty(GetActiveReportControl().ControlName);
                }
            }
        }

        /// <summary>
        /// Format - Bild
        /// </summary>
        private void ribbonButtonFormatImage_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Bild");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // The image dialog changes the selected image's attributes. Only OK sets the dirty
                // flag.
                if (txt.ImageAttributesDialog() == DialogResult.OK)
                {
                    SetDirty(GetActiveReportControl().ControlName);
                }
            }
        }

        /// <summary>
        /// Format - Tabelle - Spalte links einfuegen
        /// </summary>
        private void ribbonButtonFormatTableAddColumnLeft_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabelle - Spalte links einfügen");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // Tables.GetItem() gives the table at the input position. When there is none, the
                // null-conditional operator skips the call, so the button has no effect outside a
                // table.
                txt.Tables.GetItem()?.Columns.Add(TableAddPosition.Before);
            }
        }

        /// <summary>
        /// Format - Tabelle - Spalte rechts einfuegen
        /// </summary>
        private void ribbonButtonFormatTableAddColumnRight_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabelle - Spalte rechts einfügen");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // Same as the left insert, but the column is added after the current one.
                txt.Tables.GetItem()?.Columns.Add(TableAddPosition.After);
            }
        }

        /// <summary>
        /// Format - Tabelle - Zeile oben einfuegen
        /// </summary>
        private void ribbonButtonFormatTableAddRowAbove_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabelle - Zeile oben einfügen");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // The count argument adds exactly one row, placed before the current row.
                txt.Tables.GetItem()?.Rows.Add(TableAddPosition.Before, 1);
            }
        }

        /// <summary>
        /// Format - Tabelle - Zeile unten einfuegen
        /// </summary>
        private void ribbonButtonFormatTableAddRowBelow_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabelle - Zeile unten einfügen");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // One row is added after the current row. Outside a table nothing happens.
                txt.Tables.GetItem()?.Rows.Add(TableAddPosition.After, 1);
            }
        }

        /// <summary>
        /// Format - Tabelle - Zeile Löschen
        /// </summary>
        private void ribbonButtonFormatTableRemoveRow_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabelle - Zeile Löschen");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // Removes the row at the input position. The null-conditional operator turns the
                // call into a no-op outside a table.
                txt.Tables.GetItem()?.Rows.Remove();
            }
        }

        /// <summary>
        /// Format - Tabelle - Spalte Löschen
        /// </summary>
        private void ribbonButtonFormatTableRemoveColumn_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabelle - Spalte Löschen");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // Removes the current column. This is again a no-op when the cursor is not in a
                // table.
                txt.Tables.GetItem()?.Columns.Remove();
            }
        }

        /// <summary>
        /// Format - Tabelle - Löschen
        /// </summary>
        private void ribbonButtonFormatTableRemoveTable_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabelle - Löschen");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // This call has no table check in front of it, unlike the row and column handlers.
                txt.Tables.Remove();
            }
        }

        /// <summary>
        /// Format - Tabelle - Teilen
        /// </summary>
        private void ribbonButtonFormatTableSplit_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabelle - Teilen");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // Splitting is only tried when the current table reports CanSplit. The `== true`
                // comparison also handles the null case when there is no table.
                if (txt.Tables.GetItem()?.CanSplit == true)
                {
                    // GetItem is called a second time. It returns the same table as the check
                    // above because nothing in between moves the input position.
                    txt.Tables.GetItem().Split(TableAddPosition.Before);
                }
            }
        }

        /// <summary>
        /// Format - Tabelle - Eigenschaften
        /// </summary>
        private void ribbonButtonFormatTable_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Tabelle - Eigenschaften");
            TXTextControl.TextControl txt = GetActiveTextControl();
            if (txt != null)
            {
                // The table dialog is only opened when the cursor is inside a table.
                Table table = txt.Tables.GetItem();
                if (table != null)
                {
                    if (txt.TableFormatDialog() == DialogResult.OK)
                    {
                        SetDirty(GetActiveReportControl().ControlName);
                    }
                }
            }
        }

        /// <summary>
        /// Format - Seite
        /// </summary>
        private void ribbonButtonFormatPage_Click(object sender, EventArgs eventArgs)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Seite");
            // Page setup needs a loaded report, so the button does nothing before one is open.
            if (dataModel.UserReport != null)
            {
                var dlg = new PageFormatDialog(runtimeConfig, dataModel);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // After a confirmed page dialog, the new page setup is applied to the text
                    // control on every tab, not only the active one.
                    foreach (TabPage tp in tabControl.TabPages)
                    {
                        // Each tab page is expected to hold its ReportControl as its first child
                        // control.
                        ReportControl repCon = (ReportControl)tp.Controls[0];
                        // The last argument is true for edit modes that sort below
                        // EditMode.Entwickler.
                        Print.Print.AdjustPage(dataModel.UserReport, repCon.TextControl, runtimeConfig.editMode < Config.EditMode.Entwickler, null);
                    }
                    // Page settings belong to the report as a whole, so the model itself is marked
                    // dirty. The property grid and status bar are then refreshed to show the new
                    // values.
                    dataModel.SetDirty();
                    UpdatePropertyGrid(dataModel);
                    UpdateStatusbar();
                }
            }
        }

        /// <summary>
        /// Format - Hintergrund
        /// </summary>
        private void ribbonButtonFormatWatermark_Click(object sender, EventArgs e)
        {
            Execution.LOGGER.InfoFormat("Aktion: Start - Format - Hintergrund");
            // The watermark dialog gets the text control of the tab named "Vorschau". When that
            // tab is missing, the null-conditional operator passes null to the dialog.
            var reportControl = GetReportControl("Vorschau");
            var textControl = reportControl?.TextControl;

            var dlg = new WatermarkDialog(dataModel, textControl);
            dlg.StartPosition = FormStartPosition.CenterParent;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                LOGGER.Debug(@"ribbonButtonFormatWatermark_Click");
                // The watermark is stored in the report model, so the model is marked dirty rather
                // than a single block.
                dataModel.SetDirty();
                UpdateStatusbar();
            }
        }

        /// <summary>
        /// Datenbank - Felddefinitionen editieren
        /// </summary>
        private void ribbonButtonDatabaseFields_Click(object sender, EventArgs eventArgs)
        {
            // The dialog edits the field definitions held in runtimeConfig.config. The result is
            // not evaluated further here.
            var dlg = new ConfigFieldsDialog(runtimeConfig.config);
            dlg.StartPosition = FormStartPosition.CenterParent;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
            }
        }

        /// <summary>
        /// Datenbank - Textbausteine editieren
        /// </summary>
        private void ribbonButtonReportControls_Click(object sender, EventArgs e)
        {
            // Current block contents are read into the model first, so the dialog works on the
            // latest texts.
            UpdateControls();   // benutzte Controls einlesen
            var dlg = new ReportControlsDialog(dataModel);
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.ShowDialog(this);
            // IsChanged is read instead of the dialog result, so changes count however the dialog
            // was closed.
            if (dlg.IsChanged)
            {
                dataModel.SetDirty();
                // UpdateTabControl only knows the blocks in the model: tabs of removed or renamed
                // blocks are closed here.
                foreach (TabPage tabPage in tabControl.TabPages.Cast<TabPage>().ToList())
                {
                    // Tab pages are walked through a copied list, because removing pages from the
                    // TabPages collection while looping over it directly would break the loop.
                    ReportControl reportControl = (ReportControl)tabPage.Controls[0];
                    if (reportControl.Type == ReportControlType.Control && dataModel.GetControl(reportControl.ControlName) == null)
                    {
                        tabControl.TabPages.Remove(tabPage);
                        // Removed tab pages are disposed here, which frees their controls.
                        tabPage.Dispose();
                    }
                }
                // UpdateTabControl runs only after the stale tabs are gone, so it works from a tab
                // set that matches the model.
                UpdateTabControl();
                UpdateStatusbar();
                // The property grid entry for the block still holds the object from before the
                // dialog, so it is looked up again by name. Example: a renamed or deleted block is
                // not found, and its grid entry is removed.
                Xml.Control control = (Xml.Control)multiPropertyGrid.GetBackedObject("Textbaustein");
                if (control != null)
                {
                    control = dataModel.GetControl(control.name);
                    if (control != null)
                        UpdatePropertyGrid(control);
                    else
                        multiPropertyGrid.Remove("Textbaustein");
                }
            }
        }

        /// <summary>
        /// Datenbank - Felder editieren
        /// </summary>
        private void ribbonButtonReportFields_Click(object sender, EventArgs eventArgs)
        {
            var dlg = new ReportFieldsDialog(dataModel);
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.ShowDialog(this);
            if (dlg.IsChanged)
            {
                // As with the block dialog, IsChanged decides whether the model is updated.
                dataModel.SetDirty();
                UpdateStatusbar();
                // The field lookup is rebuilt after the dialog, so the FieldDictionary lookup
                // below sees the edited field set.
                dataModel.RebuildFields();
                // News PrintField des gewählten Feldes in PropertyGrid
                PrintField field = (PrintField)multiPropertyGrid.GetBackedObject("Feld");
                if (field != null)
                {
                    // The grid's field object is swapped for the rebuilt instance with the same
                    // name. A field that no longer exists is removed from the grid.
                    if (dataModel.FieldDictionary.ContainsKey(field.name))
                    {
                        field = dataModel.FieldDictionary[field.name];
                        UpdatePropertyGrid(field);
                    }
                    else
                    {
                        multiPropertyGrid.Remove("Feld");
                    }
                }
            }
        }

        /// <summary>
        /// Datenbank - Anzeige Controlliste editieren
        /// </summary>
        private void ribbonButtonControlUsages_Click(object sender, EventArgs e)
        {
            // The dialog works on the model's ControlUsages collection. Its result is not
            // evaluated here.
            var dlg = new ControlUsageDialog(dataModel.ControlUsages);
            dlg.StartPosition = FormStartPosition.CenterParent;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
            }
        }

        /// <summary>
        /// Checkbutton geklickt
        /// -> <see cref="ribbonCheckBoxControls_CheckBoxCheckChanged"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonCheckBoxControls_Click(object sender, EventArgs e)
        {
            // Click toggles the checkbox by hand and then runs the same logic as a real change
            // event, so both paths end in one place.
            ribbonCheckBoxControls.Checked = !ribbonCheckBoxControls.Checked;
            ribbonCheckBoxControls_CheckBoxCheckChanged(sender, e);
        }

        /// <summary>
        /// Checkbutton gedrückt / geklickt / Checked Eigenschaft wurde geändert (Design Zeit)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonCheckBoxControls_CheckBoxCheckChanged(object sender, EventArgs e)
        {
            try
            {
                bool controlsChecked = ribbonCheckBoxControls.Checked;
                // The view flag is compared first, so repeated events without a real change do not
                // rebuild the tabs.
                if (viewControls != controlsChecked)
                {
                    // The block selection button is only visible while block tabs are shown.
                    ribbonButtonViewControls.Visible = controlsChecked;
                    UpdateTabControl();
                    // The flag is set after UpdateTabControl. If the rebuild throws, the flag
                    // keeps its old value and a later event tries again.
                    viewControls = controlsChecked;
                }
            }
            catch (Exception exception)
            {
                // The error is logged with its stack and then rethrown unchanged, so callers still
                // see the failure.
                LOGGER.Error(string.Format("Unerwarteter Fehler: {0}", exception.Message), exception);
                throw;
            }
        }

        /// <summary>
        /// Checkbutton geklickt
        /// -> <see cref="ribbonCheckBoxOverallView_CheckBoxCheckChanged"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonCheckBoxOverallView_Click(object sender, EventArgs e)
        {
            ribbonCheckBoxOverallView.Checked = !ribbonCheckBoxOverallView.Checked;
            ribbonCheckBoxOverallView_CheckBoxCheckChanged(sender, e);
        }

        /// <summary>
        /// Checkbutton gedrückt / geklickt / Checked Eigenschaft wurde geändert (Design Zeit)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonCheckBoxOverallView_CheckBoxCheckChanged(object sender, EventArgs e)
        {
            try
            {
                // Without a loaded report the overall view is neither built nor cleared.
                if (dataModel.UserReport != null)
                {
                    if (ribbonCheckBoxOverallView.Checked)
                    {
                        UpdateControls();   // benutzte Controls einlesen
                        // Building the overall view runs through StartProcess.
                        // processUpdateOverallView is passed as the completion handler, which
                        // shows the result.
                        StartProcess(ProcessActions.CreateOverallViewData, processDatamodel, dataModel, processUpdateOverallView);
                    }
                    else
                    {
                        // Switching the view off drops the built data. The tab rebuild then
                        // reflects the missing overall view.
                        dataModel.OverallViewData = null;
                        UpdateTabControl();
                    }
                }
            }
            catch (Exception exception)
            {
                LOGGER.Error(string.Format("Unerwarteter Fehler: {0}", exception.Message), exception);
                throw;
            }
        }

        /// <summary>
        /// Checkbutton geklickt
        /// -> <see cref="ribbonCheckBoxProperties_CheckBoxCheckChanged"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonCheckBoxProperties_Click(object sender, EventArgs e)
        {
            ribbonCheckBoxProperties.Checked = !ribbonCheckBoxProperties.Checked;
            ribbonCheckBoxProperties_CheckBoxCheckChanged(sender, e);
        }

        /// <summary>
        /// Checkbutton gedrückt / geklickt / Checked Eigenschaft wurde geändert (Design Zeit)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonCheckBoxProperties_CheckBoxCheckChanged(object sender, EventArgs e)
        {
            bool propertiesChecked = ribbonCheckBoxProperties.Checked;
            if (viewProperties != propertiesChecked)
            {
                // The properties panel is the splitter's second panel, so a checked box means the
                // panel is not collapsed.
                splitContainer.Panel2Collapsed = !propertiesChecked;
                // The flag keeps later events with an unchanged state from touching the splitter
                // again.
                viewProperties = propertiesChecked;
            }
        }

        /// <summary>
        /// Ansicht - Textbausteine auswählen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonButtonViewControls_Click(object sender, EventArgs eventArgs)
        {
            // Pending edits in the overall view are committed first, because a rebuild of that
            // view below would otherwise discard them.
            CommitChangesOverallView();
            // The active control is captured before the dialog, since UpdateTabControl may replace
            // the tab pages.
            ReportControl activeReportControl = GetActiveReportControl();
            // The dialog works on the model's block list. After OK, the tabs are rebuilt from the
            // new selection.
            var dlg = new ControlChooseDialog(dataModel.Controls);
            dlg.StartPosition = FormStartPosition.CenterParent;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                UpdateTabControl();
                // The control captured before the dialog is checked here. If it was the overall
                // view, that view is rebuilt with the new selection. This assumes some tab was
                // active, because activeReportControl is not checked for null.
                if (activeReportControl.Type == ReportControlType.OverallView)
                {
                    dataModel.CreateOverallView();
                    activeReportControl = CreateOverallTab();
                }
            }
        }

        /// <summary>
        /// Ansicht - XML-Daten laden
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonButtonOpenData_Click(object sender, EventArgs e)
        {
            // Auswahldialog anzeigen
            string extension = runtimeConfig.localSettings.GetExtension(ACTION_DATAFILE);
            // The start folder comes from the setting stored under ACTION_RTX, while the file type
            // is remembered under ACTION_DATAFILE.
            string directory = GetDirectory(ACTION_RTX);
            // With no stored type, the first data filter's default extension is used.
            extension = (String.IsNullOrEmpty(extension)) ? datafileFilter[0][1] : extension;
            openFileDialog.DefaultExt = extension;
            openFileDialog.InitialDirectory = directory;
            openFileDialog.FileName = "";
            openFileDialog.FilterIndex = GetFilterIndex(datafileFilter, extension, datafileFilter.Length);
            openFileDialog.Filter = GetFilterText(datafileFilter);
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Example: choosing "daten.XML" stores "*.xml" as the next default type.
                runtimeConfig.localSettings.SetExtension(ACTION_DATAFILE, "*" +
                    Path.GetExtension(openFileDialog.FileName).ToLower());
                runtimeConfig.localSettings.SetDirectory(ACTION_RTX, Path.GetDirectoryName(openFileDialog.FileName));
                // Only the path is stored here. The data itself is read later by the preview
                // process.
                runtimeConfig.currentDataDocument = openFileDialog.FileName;
                // Menu Dateiquelle-Schließen entsperren
                ribbonButtonCloseData.Enabled = true;
                // The open and close buttons are switched in opposite directions, so only one data
                // file can be attached at a time.
                ribbonButtonOpenData.Enabled = false;
                // With automatic preview on, the block texts are read first and a preview build
                // starts at once. Otherwise the file is only remembered.
                if (runtimeConfig.viewPreviewAuto)
                {
                    UpdateControls();   // benutzte Controls einlesen
                    StartProcess(ProcessActions.CreatePreviewData, processDatamodel, dataModel, processUpdatePreview);
                }
            }
        }

        /// <summary>
        /// Ansicht - XML-Daten schließen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonButtonCloseData_Click(object sender, EventArgs e)
        {
            // Clearing the path detaches the data file. Title and status bar are refreshed so they
            // no longer show it.
            runtimeConfig.currentDataDocument = null;
            // Menu Datei-Quelle Öffnen entsperren
            ribbonButtonOpenData.Enabled = true;
            ribbonButtonCloseData.Enabled = false;
            UpdateTitle();
            UpdateStatusbar();
        }

        /// <summary>
        /// Ansicht - Daten-Export
        /// </summary>
        private void ribbonButtonExportData_Click(object sender, EventArgs e)
        {
            // Auswahldialog anzeigen
            string extension = runtimeConfig.localSettings.GetExtension(ACTION_DATAFILE);
            string directory = GetDirectory(ACTION_DATAFILE);
            // The fallback default type is the first data filter's extension, as in the open
            // handler.
            extension = (String.IsNullOrEmpty(extension)) ? datafileFilter[0][1] : extension;
            saveFileDialog.DefaultExt = extension;
            saveFileDialog.InitialDirectory = directory;
            // A file name is only suggested when the report has a system name. Otherwise the name
            // from the previous use of the save dialog stays.
            if (dataModel.UserReport != null && !string.IsNullOrEmpty(dataModel.UserReport.SystemName))
            {
                saveFileDialog.FileName = Path.GetFileNameWithoutExtension(dataModel.UserReport.SystemFileName);
            }
            // The third argument here is 1, while the open handlers pass the filter count.
            saveFileDialog.FilterIndex = GetFilterIndex(datafileFilter, extension, 1);
            saveFileDialog.Filter = GetFilterText(datafileFilter);
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                runtimeConfig.localSettings.SetExtension(ACTION_DATAFILE, "*" +
                    Path.GetExtension(saveFileDialog.FileName).ToLower());
                runtimeConfig.localSettings.SetDirectory(ACTION_DATAFILE, Path.GetDirectoryName(saveFileDialog.FileName));
                // The target path is stored in the model before the export process starts, so the
                // process knows where to write.
                dataModel.ExportPath = saveFileDialog.FileName;
                // The completion callback is completeExport.
                StartProcess(DataModel.DATAEXPORT, processDatamodel, dataModel, completeExport);

            }
        }

        /// <summary>
        /// Ansicht - Datenexport aller RLV  
        /// verzweigt in Thread -> <see cref="processDatamodel"/>
        /// </summary>
        private void ribbonButtonExportAll_Click(object sender, EventArgs e)
        {
            try
            {
                // The folder dialog opens at the configured output path.
                folderBrowserDialog.SelectedPath = runtimeConfig.outputPath;
                if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                {
                    LOGGER.InfoFormat("Verzeichnis für RLV Export: {0}", folderBrowserDialog.SelectedPath);
                    dataModel.ExportPath = folderBrowserDialog.SelectedPath;
                    // All reports of the database are converted into the chosen folder. Errors
                    // that occur while the dialog or the process is being started are logged and
                    // shown here; errors that occur later, inside the process, are not caught
                    // here.
                    StartProcess(DataModel.CONVERT | DataModel.CONVERT_ALL | DataModel.LOAD_DB,
                        processDatamodel, dataModel, completeExport);
                }
            }
            catch (Exception exception)
            {
                LOGGER.Error("Ein unerwarteter Fehler ist aufgetreten.", exception);
                MessageBox.Show("Ein unerwarteter Fehler ist aufgetreten.\nLog-Datei prüfen!", "Fehler",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// RLV aus dem Dateisystem laden -> <see cref="processUpdateGUI"/>
        /// </summary>
        private void ribbonButtonRlvOpen_Click(object sender, EventArgs eventArgs)
        {
            // Auswahldialog anzeigen
            string extension = "*.rlv";
            // The extension is fixed to "*.rlv", so the stored-extension fallback used by other
            // handlers has no effect here.
            string directory = GetDirectory(ACTION_RLV);
            extension = (String.IsNullOrEmpty(extension)) ? rlvFilter[0][1] : extension;
            openFileDialog.DefaultExt = extension;
            openFileDialog.InitialDirectory = directory;
            openFileDialog.FileName = "";
            openFileDialog.FilterIndex = GetFilterIndex(rlvFilter, extension, rlvFilter.Length);
            openFileDialog.Filter = GetFilterText(rlvFilter);
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Only the folder is remembered for RLV files. The type is always the fixed one.
                runtimeConfig.localSettings.SetDirectory(ACTION_RLV, Path.GetDirectoryName(openFileDialog.FileName));
                // The current report is closed before the new path is set, so the new document
                // does not mix with the old state.
                CloseReport();
                dataModel.CurrentDocument = openFileDialog.FileName;
                // The flags start with the document load and grow with the view options. Example:
                // with the overall view checked and automatic preview off, the set is
                // ReportDocument | CreateOverallViewData.
                int ProcessOptions = ProcessActions.ReportDocument;
                if (ribbonCheckBoxOverallView.Checked)
                    ProcessOptions |= ProcessActions.CreateOverallViewData;
                if (runtimeConfig.viewPreviewAuto) 
                    ProcessOptions |= ProcessActions.CreatePreviewData;
                // processUpdateGUI is passed as the completion handler, as named in the summary
                // above.
                StartProcess(ProcessOptions, processDatamodel, dataModel, processUpdateGUI);
            }
        }

        /// <summary>
        /// RLV aus der Datenbank laden -> <see cref="processUpdateGUI"/>
        /// </summary>
        private void ribbonButtonDatabaseRlvImport_Click(object sender, EventArgs eventArgs)
        {
            // The dialog is filtered by the ".RLV" document type and returns the chosen report's
            // name.
            var dbReport = new DatabaseReportDialog(runtimeConfig, ".RLV");
            dbReport.StartPosition = FormStartPosition.CenterParent;
            DialogResult res = dbReport.ShowDialog(this);
            if (res == DialogResult.OK)
            {
                // Closing first clears the old report, just as in the file-based load.
                CloseReport();
                // The database name gets ".RLV" appended so the process can recognise the document
                // type. The load from the database is combined with the same optional flags as in
                // the file case.
                dataModel.CurrentDocument = Path.GetFileNameWithoutExtension(dbReport.ReportName)+ ".RLV";
                // LOAD_DB and LOAD together make the process load from the database instead of the
                // file system. Example: report name "Vertrag.dat" gives the document
                // "Vertrag.RLV".
                int ProcessOptions = DataModel.LOAD_DB | DataModel.LOAD;
                if (ribbonCheckBoxOverallView.Checked)
                    ProcessOptions |= ProcessActions.CreateOverallViewData;
                if (runtimeConfig.viewPreviewAuto) 
                    ProcessOptions |= ProcessActions.CreatePreviewData;
                StartProcess(ProcessOptions, processDatamodel, dataModel, processUpdateGUI);
            }
        }

        /// <summary>
        /// RTX aus der Datenbank laden
        /// </summary>
        private void ribbonButtonDatabaseRtxOpen_Click(object sender, EventArgs eventArgs)
        {
            // Same flow as the RLV database import, but the dialog lists ".RTX" documents.
            var dbReport = new DatabaseReportDialog(runtimeConfig, ".RTX");
            dbReport.StartPosition = FormStartPosition.CenterParent;
            DialogResult res = dbReport.ShowDialog(this);
            if (res == DialogResult.OK)
            {
                CloseReport();
                // The ".RTX" suffix replaces whatever extension the database name had, so the
                // document type is fixed by this button.
                dataModel.CurrentDocument = Path.GetFileNameWithoutExtension(dbReport.ReportName) + ".RTX";
                int ProcessOptions = DataModel.LOAD_DB | DataModel.LOAD;
                if (ribbonCheckBoxOverallView.Checked)
                    ProcessOptions |= ProcessActions.CreateOverallViewData;
                if (runtimeConfig.viewPreviewAuto) 
                    ProcessOptions |= ProcessActions.CreatePreviewData;
                StartProcess(ProcessOptions, processDatamodel, dataModel, processUpdateGUI);
            }
        }

        /// <summary>
        /// RTX in Datenbank speichern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonButtonDatabaseRtxSave_Click(object sender, EventArgs eventArgs)
        {
            try
            {
                // The log line reads UserReport.UserName. Any exception thrown in this block,
                // including during setup, is caught below and shown to the user.
                LOGGER.DebugFormat("Start Speichern RTX in Datenbank: {0}", dataModel.UserReport.UserName);
                // Block texts are read first so that the saved report holds the latest edits.
                UpdateControls();   // benutzte Controls einlesen
                // Example: output path "C:\Out" gives "C:\Out\druckdb\" as the working folder for
                // the save.
                dataModel.OutputPath = runtimeConfig.outputPath + Path.DirectorySeparatorChar + "druckdb" +
                    Path.DirectorySeparatorChar;
                // Directory.CreateDirectory creates missing parent folders too and does nothing
                // when the folder already exists.
                Directory.CreateDirectory(dataModel.OutputPath);
                // SAVE and IMPORTDB together make the process write the report and then import it
                // into the database.
                StartProcess(DataModel.SAVE | DataModel.IMPORTDB, processDatamodel, dataModel, processUpdateGUI);
            }
            catch (Exception exception)
            {
                // The message shown to the user includes the exception text. The full exception
                // goes to the log.
                string message = string.Format("Fehler beim Speichern: \n{0}", exception.Message);
                LOGGER.Error(message, exception);
                MessageBox.Show(message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// RTX in Datenbank löschen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonButtonDatabaseRtxDelete_Click(object sender, EventArgs e)
        {
            // The same database dialog as for opening is used, here to pick the RTX to delete.
            var dbReport = new DatabaseReportDialog(runtimeConfig, ".RTX");
            dbReport.StartPosition = FormStartPosition.CenterParent;
            DialogResult res = dbReport.ShowDialog(this);
            if (res == DialogResult.OK)
            {
                External.Database db = External.Database.GetDatabase(runtimeConfig);
                // The database entry is addressed by the name without extension. The open report
                // and its dirty state are not touched.
                db.RemoveRtxDatabase(runtimeConfig, Path.GetFileNameWithoutExtension(dbReport.ReportName));
            }
        }

        /// <summary>
        /// Ansicht - Änderungen der Controls 
        /// -> <see cref="ribbonButtonChangesControls_Click"/>
        /// </summary>
        private void ribbonButtonChangesControls_UpdateItems()
        {
            // The drop-down is cleared first, so repeated calls rebuild the list instead of adding
            // duplicates.
            ribbonButtonChangesControls.DropDownItems.Clear();
            // Entries exist only while the overall view ("Gesamt") has unsaved changes.
            if (dataModel.IsDirty("Gesamt"))
            {
                List<int> dirtySections = dataModel.GetDirtySections("Gesamt");
                // Sections are numbered from 1 and count only blocks shown in the overall view.
                // These are all blocks when overallViewDesignVisible is false, otherwise only
                // those with designVisible.
                int sectionIndex = 0;
                foreach (Xml.Control control in dataModel.Controls)
                {
                    if (!runtimeConfig.overallViewDesignVisible || control.designVisible)
                    {
                        // Example: blocks A (visible), B (hidden) and C (visible) with the design
                        // filter on get sections A=1 and C=2. A dirty list [2] then yields one
                        // entry, C.
                        sectionIndex++;
                        if (dirtySections.Contains(sectionIndex))
                        {
                            RibbonButton rb = new RibbonButton();
                            // Section number and block are stored together in the Tag, which the
                            // click handler unpacks in the same order.
                            rb.Tag = new object[] {sectionIndex, control};
                            rb.Text = control.name;
                            rb.Click += new EventHandler(ribbonButtonChangesControls_Click);
                            ribbonButtonChangesControls.DropDownItems.Add(rb);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ansicht - Änderungen der Controls ansehen 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonButtonChangesControls_Click(object sender, EventArgs e)
        {
            RibbonButton rb = (RibbonButton)sender;
            if (rb.Tag != null)
            {
                // The Tag layout must match the one built in
                // ribbonButtonChangesControls_UpdateItems: index 0 is the section number, index 1
                // the block.
                int sectionIndex = (int)((object[])rb.Tag)[0];
                Xml.Control control = (Xml.Control)((object[])rb.Tag)[1];
                string message = string.Format("Sollen die Änderungen am Textbaustein '{0}' verworfen werden?",
                                               control.name);
                // Changes are only discarded after the user confirms with Yes.
                DialogResult res = MessageBox.Show(message, "Gesamt...", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    RollbackChangeOverallView(sectionIndex, control);
                }
            }
        }

        /// <summary>
        /// Ansicht - Alle Änderungen der Gesamtansicht verwerfen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonButtonChangesUndo_Click(object sender, EventArgs e)
        {
            // The overall view is rebuilt from the model, which drops all edits made in it. The
            // tab is recreated, and only then is the dirty flag cleared.
            dataModel.CreateOverallView();
            CreateOverallTab();
            ClearDirty("Gesamt");
        }

        /// <summary>
        /// Ansicht - Alle Änderungen der Gesamtansicht sichern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ribbonButtonChangesCommit_Click(object sender, EventArgs e)
        {
            // Saving is the same step that other handlers run before they change the view.
            CommitChangesOverallView();
        }

        //--------------------------- Handler ---------------------------

        /// <summary>
        /// Selektiert ein bestimmtes Tab und setzt den Fokus
        /// </summary>
        /// <param name="type"></param>
        private void SelectSpecialTab(ReportControlType type)
        {
            foreach (TabPage tabPage in tabControl.TabPages)
            {
                // Each tab page is expected to hold its ReportControl as its first child control.
                ReportControl control = (ReportControl)tabPage.Controls[0];
                // The loop does not stop at the first match. If several tabs share the type, the
                // last one ends up selected and focused.
                if (control.Type == type)
                {
                    tabControl.SelectedTab = tabPage;
                    // Focus is moved into the text control so that typing goes straight to the
                    // selected tab.
                    control.TextControl.Focus();
                }
            }
        }
    }
}
