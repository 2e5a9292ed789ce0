/*
 * Keeps the form's tab pages in step with the data model, where each page holds a ReportControl as
 * its first child control. The special tabs "Gesamt" and "Vorschau" are created, refilled or
 * removed depending on whether the model holds layout bytes for them. Lookups find a page by
 * selection or by its Name key and cast Controls[0] to ReportControl. Dirty marks are stored in
 * the data model and shown on the tabs through UpdateTabDirty, and renaming a control moves its
 * name, content and dirty mark together. File-dialog helpers, two routines that show one database
 * column row by row in message boxes, and Dispose complete the part.
 */
namespace TextControl.TPREdit {
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Text;
    using System.Windows.Forms;

    using Forms = System.Windows.Forms;


    using TXTextControl;

    using TextControl.TPREdit.Config;
    using TextControl.TPREdit.Xml;
    using TextControl.TPREdit.Print;
    using Gupta.SQLBase.Data;
    using System.Data.Odbc;

    /// <summary>
    /// TPREditForm
    /// </summary>
    public partial class TPREditForm : System.Windows.Forms.Form, IReportControlHandler {
        /// <summary>
        /// CreateSpecialTab
        /// </summary>
        /// <returns></returns>
        private ReportControl CreateSpecialTab(string name, ReportControlType type, ViewMode viewMode, byte[] data) {
            // Finds the page whose report control has the requested type, then either fills it
            // (data present) or removes it (data null). The loop does not break, so if several
            // pages share the type, the last one wins. With null data and no matching page, null
            // is returned.
            ReportControl reportControl = null;
            TabPage tabPage = null;

            // TabPage finden
            foreach (TabPage item in tabControl.TabPages) {
                // Assumes every page's first child is a ReportControl; an empty page throws
                // ArgumentOutOfRangeException and any other control type throws
                // InvalidCastException.
                ReportControl tmpReportControl = (ReportControl)item.Controls[0];
                if (tmpReportControl.Type == type) {
                    tabPage = item;
                    reportControl = tmpReportControl;
                }
            }
            // layout vorhanden
            if (data != null) {
                // TabPage erzeugen, falls nicht vorhanden
                if (tabPage == null) {
                    // The form passes itself as handler, so the new control calls back into this
                    // IReportControlHandler implementation.
                    reportControl = new ReportControl();
                    reportControl.Dock = DockStyle.Fill;
                    reportControl.ControlName = name;
                    reportControl.Type = type;
                    reportControl.ReportControlHandler = this;

                    tabPage = new TabPage();
                    tabPage.Name = name;
                    tabPage.Text = name;
                    tabPage.Dock = DockStyle.Fill;
                    // Name and Tag both carry the control name; GetReportControl looks pages up by
                    // Name, and ChangeControlName rewrites both.
                    tabPage.Tag = name;
                    tabPage.Controls.Add(reportControl);
                    // Creates the control and its child controls before the page joins the tab
                    // control and before any data is set.
                    reportControl.CreateControl();
                    tabControl.Controls.Add(tabPage);
                } else {
                    reportControl = (ReportControl)tabPage.Controls[0];
                }
                TXTextControl.TextControl textControl = reportControl.TextControl;
                // The view mode is applied before the content is loaded: MultiPage for "Gesamt",
                // PageView for "Vorschau".
                textControl.ViewMode = viewMode;
                reportControl.SetData(data);
                // Read-only state follows the runtime configuration on both new and reused pages.
                reportControl.SetReadOnly(runtimeConfig.readOnly);
                // The third argument is true when the edit mode ranks below Entwickler in the enum
                // order.
                Print.Print.AdjustPage(dataModel.UserReport, textControl, runtimeConfig.editMode < EditMode.Entwickler, null);
            } else {
                // TabPage aus tabControl entfernen
                if (tabPage != null) {
                    // The page leaves the collection before it is disposed, because removing a
                    // control from a collection does not dispose it.
                    tabControl.TabPages.Remove(tabPage);
                    tabPage.Dispose();
                }
            }

            return reportControl;
        }
        /// <summary>
        /// CreateOverallTab
        /// </summary>
        /// <returns>ReportControl</returns>
        private ReportControl CreateOverallTab() {
            // "Gesamt" is also the key SetDirty, CommitChangesOverallView and
            // RollbackChangeOverallView use, so these strings must stay equal.
            return CreateSpecialTab("Gesamt", ReportControlType.OverallView, ViewMode.MultiPage, dataModel.OverallViewData);
        }
        /// <summary>
        /// CreatePreviewTab
        /// </summary>
        /// <returns>ReportControl</returns>
        private ReportControl CreatePreviewTab() {
            // Same path as the overall tab, with the preview bytes and single-page view; null
            // preview data removes the tab.
            return CreateSpecialTab("Vorschau", ReportControlType.Preview, ViewMode.PageView, dataModel.PreviewData);
        }
        /// <summary>
        /// GetActiveTextControl
        /// </summary>
        /// <returns>TextControl</returns>
        public TXTextControl.TextControl GetActiveTextControl() {
            TXTextControl.TextControl textControl = null;
            // Yields null when no tab is selected.
            ReportControl reportControl = GetActiveReportControl();
            if (reportControl != null) {
                textControl = reportControl.TextControl;
            }
            return textControl;
        }
        /// <summary>
        /// GetActiveReportControl
        /// </summary>
        /// <returns>ReportControl</returns>
        public ReportControl GetActiveReportControl() {
            ReportControl reportControl = null;
            // SelectedTab is null when the tab control has no pages.
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null) {
                reportControl = (ReportControl)tabPage.Controls[0];
            }
            return reportControl;
        }
        /// <summary>
        /// GetReportControl
        /// </summary>
        /// <returns>ReportControl</returns>
        public ReportControl GetReportControl(string name) {
            ReportControl reportControl = null;
            // Looks the tab up by its Name key and gives null when none matches.
            TabPage tabPage = tabControl.TabPages[name];
            if (tabPage != null) {
                reportControl = (ReportControl)tabPage.Controls[0];
            }
            return reportControl;
        }
        /// <summary>
        /// GetTextControl
        /// </summary>
        /// <returns>TextControl</returns>
        public TXTextControl.TextControl GetTextControl(string name) {
            TXTextControl.TextControl textControl = null;
            ReportControl reportControl = GetReportControl(name);
            if (reportControl != null) {
                textControl = reportControl.TextControl;
            }
            return textControl;
        }
        /// <summary>
        /// SetDirty
        /// </summary>
        /// <param name="controlName"></param>
        public void SetDirty(string controlName) {
            // Work happens only on the change from clean to dirty; repeated calls for an already
            // dirty control do nothing, including no refresh of the tab marks.
            if (!dataModel.IsDirty(controlName)) {
                dataModel.SetDirty(controlName);
                // Below Entwickler, for ordinary controls that are neither special tabs nor user
                // controls, the editor's current content is written back into the model and the
                // property grid is refreshed. This needs a page named controlName, otherwise
                // GetReportControl returns null and GetData throws.
                if (runtimeConfig.editMode < EditMode.Entwickler) {
                    if (!"Gesamt".Equals(controlName) && !"Vorschau".Equals(controlName)) {
                        // nur spezielle Controls managen
                        if (dataModel.GetUserControl(controlName) == null) {
                            // control Element updaten
                            dataModel.UpdateControl(controlName, GetReportControl(controlName).GetData());

                            // PropertyGrid aktualisieren
                            Xml.Control control = dataModel.GetControl(controlName);
                            UpdatePropertyGrid(control);
                        }
                    }
                }
                // Tab marks are redrawn once per transition to dirty.
                UpdateTabDirty();
            }
        }
        /// <summary>
        /// SetDirty
        /// </summary>
        /// <param name="controlName"></param>
        /// <param name="sectionStart"></param>
        /// <param name="sectionEnd"></param>
        public void SetDirty(string controlName, int sectionStart, int sectionEnd) {
            // The section range is recorded on every call, but the tab marks are refreshed only
            // when the control was clean before.
            if (!dataModel.IsDirty(controlName)) {
                dataModel.SetDirty(controlName, sectionStart, sectionEnd);
                UpdateTabDirty();
            } else {
                dataModel.SetDirty(controlName, sectionStart, sectionEnd);
            }
        }
        /// <summary>
        /// ClearDirty
        /// </summary>
        /// <param name="controlName"></param>
        public void ClearDirty(string controlName) {
            // Clears the model's mark first, so UpdateTabDirty sees the new state.
            dataModel.ClearDirty(controlName);
            UpdateTabDirty();
        }
        /// <summary>
        /// CloseReport
        /// </summary>
        private void CloseReport() {
            // Detaching the handlers means removing the pages triggers no Deselected or
            // SelectedIndexChanged handling; both are reattached at the end.
            tabControl.Deselected -= tabControl_Deselected;
            tabControl.SelectedIndexChanged -= tabControl_SelectedIndexChanged;
            // Pages are copied out first because Clear empties the collection without disposing
            // the pages, so each one is disposed from the copy afterwards.
            List<TabPage> removedPages = new List<TabPage>();
            foreach (TabPage page in tabControl.TabPages) {
                removedPages.Add(page);
            }
            tabControl.TabPages.Clear();
            foreach (TabPage page in removedPages) {
                page.Dispose();
            }
            // The model is cleared only after all pages are gone.
            dataModel.Clear();
            tabControl.Deselected += tabControl_Deselected;
            tabControl.SelectedIndexChanged += tabControl_SelectedIndexChanged;
        }
        /// <summary>
        /// ChangeControlName
        /// </summary>
        /// <returns></returns>
        private bool ChangeControlName(string newName, string oldName) {
            // Returns false and changes nothing when the model already has a control named
            // newName. Only GetControl is consulted, so renaming a control to its own existing
            // name also returns false.
            bool ret = true;

            if (ret) {
                // Control mit neunem Namen nicht vorhanden
                Xml.Control newControl = dataModel.GetControl(newName);
                if (newControl != null) {
                    ret = false;
                }
            }
            if (ret) {
                // Both the regular and the user-control entries are renamed when present.
                Xml.Control oldControl = dataModel.GetControl(oldName);
                if (oldControl != null) {
                    oldControl.name = newName;
                }
                oldControl = dataModel.GetUserControl(oldName);
                if (oldControl != null) {
                    oldControl.name = newName;
                }

                foreach (TabPage tab in tabControl.TabPages) {
                    // The tab, its report control, the block content and the change mark are
                    // found by the name, so they all take the new one.
                    if (string.Equals(tab.Name, oldName)) {
                        tab.Name = newName;
                        tab.Tag = newName;
                        ((ReportControl)tab.Controls[0]).ControlName = newName;
                    }
                }
                // Content stored under the old name is saved under the new one; for example,
                // renaming "A" to "B" copies A's data to B. The dirty mark moves to B only when
                // ClearDirty reports that A was marked.
                dataModel.UpdateControl(newName, dataModel.GetControlData(oldName));
                if (dataModel.ClearDirty(oldName)) {
                    dataModel.SetDirty(newName);
                }
                UpdateTabDirty();

            }
            return ret;
        }
        /// <summary>
        /// CommitChangesOverallView
        /// </summary>
        private void CommitChangesOverallView() {
            // Commits only when "Gesamt" is dirty. The current editor content is first copied into
            // the model, then the model commits, and the tabs and marks are rebuilt. A dirty
            // "Gesamt" without its page would make GetData throw.
            if (dataModel.IsDirty("Gesamt")) {
                ReportControl reportControl = GetReportControl("Gesamt");
                dataModel.OverallViewData = reportControl.GetData();
                dataModel.CommitChangesOverallView();
                UpdateTabControl();
                UpdateTabDirty();
            }
        }
        /// <summary>
        /// RollbackChangeOverallView
        /// </summary>
        /// <param name="sectionNumber"></param>
        private void RollbackChangeOverallView(int sectionNumber, Xml.Control control) {
            // Does nothing when the overall tab is absent.
            ReportControl reportControl = GetReportControl("Gesamt");
            if (reportControl != null) {
                // aktuelle Daten speichern
                dataModel.OverallViewData = reportControl.GetData();
                dataModel.RollbackChangeOverallView(sectionNumber, control);
                // OverallView neu erzeugen
                CreateOverallTab();
                UpdateTabDirty();
            }
        }
        /// <summary>
        /// GetFilterIndex
        /// </summary>
        /// <param name="filterList"></param>
        /// <param name="extension"></param>
        /// <param name="defaultIndex"></param>
        /// <returns></returns>
        private int GetFilterIndex(string[][] filterList, string extension, int defaultIndex) {
            // Returns a 1-based index as used by file dialog FilterIndex, with the last exact,
            // case-sensitive match against the pattern column winning. For example, with entries
            // ("Word-Seiten", "*.word") and ("Alle Dateien", "*.*"), extension "*.*" gives 2. An
            // empty or null extension, or no match, returns defaultIndex.
            int ret = defaultIndex;
            if (!string.IsNullOrEmpty(extension)) {
                for (int i = 0; i < filterList.Length; i++) {
                    if (string.Equals(filterList[i][1], extension)) {
                        ret = (i + 1);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// GetFilterText
        /// </summary>
        /// <param name="filterList"></param>
        /// <returns></returns>
        private string GetFilterText(string[][] filterList) {
            // Each entry needs at least two elements: description at 0, pattern at 1. An empty
            // list yields an empty string.
            StringBuilder ret = new StringBuilder();
            for (int i = 0; i < filterList.Length; i++) {
                //Gueltigkeit der Form Word-Seiten (*.word)|*.word|Alle Dateien (*.*)|*.*
                if (i > 0) ret.Append("|");
                ret.Append(filterList[i][0]);
                ret.Append(" (");
                ret.Append(filterList[i][1]);
                ret.Append(")|");
                ret.Append(filterList[i][1]);
            }
            return ret.ToString();
        }
        /// <summary>
        /// GetDirectory
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetDirectory(string name) {
            // The configured directory is used only when it is set and exists. Otherwise the
            // folder of the current document is used, or the Personal folder when no document is
            // open.
            string ret = runtimeConfig.localSettings.GetDirectory(name);
            if (string.IsNullOrEmpty(ret) || !Directory.Exists(ret)) {
                if (string.IsNullOrEmpty(dataModel.CurrentDocument)) {
                    ret = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                } else {
                    if (!string.IsNullOrEmpty(dataModel.CurrentDocument)) {
                        ret = System.IO.Path.GetDirectoryName(dataModel.CurrentDocument);
                    } else {
                        ret = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Opens a SQLBase connection from the runtime configuration, begins a transaction and runs
        /// a fixed query. Each row's first column is shown in its own message box, numbered from 1,
        /// with the provider type ID and a DbNull marker. Errors are shown in a message box and not
        /// rethrown, and the method returns null.
        /// </summary>
        public static string GetFileContent() {
            SQLBaseConnection conn = null;
            SQLBaseTransaction trans = null;
            SQLBaseCommand cmd = null;
            SQLBaseDataReader reader = null;

            try {
                // Create a SQLBaseConnection object
                conn = new SQLBaseConnection();

                // Initialize the connection object
                conn.ConnectionString = RuntimeConfig.Instance.GetSQLBaseConnect();

                // Connect to the database
                conn.Open();

                // Begin a transaction
                trans = conn.BeginTransaction();

                // The query runs only when Open left the connection in the Open state.
                if (System.Data.ConnectionState.Open == conn.State) {

                    string sqlString = "SELECT l_druck_1 FROM te_druck1 WHERE i_druck_pid = 1 AND i_druck_lfd = 29 ORDER BY i_druck_lfd";

                    // Create a SQLBaseCommand
                    cmd = conn.CreateCommand();
                    cmd.CommandText = sqlString;

                    // Execute the SQLBaseCommand and get the SQLBaseDataReader
                    reader = cmd.ExecuteReader();

                    // Fetch the results
                    int j = 1;
                    while (reader.Read()) {
                        object coldata = reader.GetValue(0);
                        string dataTypeName = reader.GetDataTypeID(0).ToString();
                        if (reader.IsDBNull(0)) {
                            dataTypeName += " (DbNull)";
                        }

                        // DBNull becomes null so that "null" is displayed. A char[] is turned into
                        // a string because ToString on an array prints only its type name.
                        if (coldata is DBNull) {
                            coldata = null;
                        }
                        if (coldata is char[]) {
                            coldata = new string((char[])coldata);
                        }
                        MessageBox.Show(j.ToString() + ": " + dataTypeName + "\n" + (coldata == null ? "null" : coldata).ToString(), "SQLBase");
                        j++;
                    }
                }
            }
            catch (Exception ex) {
                MessageBox.Show("Failed: " + ex.Message, "Error");
            }
            finally {
                // Cleanup runs in reverse order of creation, and each step is guarded because an
                // exception can occur before a variable is assigned. The transaction is rolled
                // back, so nothing is committed.
                if (reader != null) {
                    reader.Close();
                }
                if (cmd != null) {
                    cmd.Dispose();
                }
                // Roll back the transaction
                if (trans != null) {
                    trans.Rollback();
                }

                if (conn != null) {
                    // Close the connection
                    conn.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Same display loop as GetFileContent, but it connects through an ODBC DSN, uses no
        /// transaction, and shows the .NET field type instead of a provider type ID.
        /// </summary>
        public static string GetFileContentOdbc() {
            OdbcConnection conn = null;
            OdbcCommand cmd = null;
            OdbcDataReader reader = null;

            try {
                // Create an OdbcConnection object
                conn = new OdbcConnection();

                // Initialize the connection object
                conn.ConnectionString = "DSN=CRGUP;UID=<user>;PWD=<password>";

                // Connect to the database
                conn.Open();

                if (System.Data.ConnectionState.Open == conn.State) {

                    string sqlString = "SELECT l_druck_1 FROM te_druck1 WHERE i_druck_pid = 1 AND i_druck_lfd = 29 ORDER BY i_druck_lfd";

                    // Create a OdbcCommand
                    cmd = conn.CreateCommand();
                    cmd.CommandText = sqlString;

                    // Execute the OdbcCommand and get the OdbcDataReader
                    reader = cmd.ExecuteReader();

                    // Fetch the results
                    int j = 1;
                    while (reader.Read()) {
                        object coldata = reader.GetValue(0);
                        string dataTypeName = reader.GetFieldType(0).ToString();
                        if (reader.IsDBNull(0)) {
                            dataTypeName += " (DbNull)";
                        }

                        if (coldata is DBNull) {
                            coldata = null;
                        }
                        if (coldata is char[]) {
                            coldata = new string((char[])coldata);
                        }
                        // The caption "ODBC" tells these message boxes apart from the SQLBase
                        // ones.
                        MessageBox.Show(j.ToString() + ": " + dataTypeName + "\n" + (coldata == null ? "null" : coldata).ToString(), "ODBC");
                        j++;
                    }
                }
            }
            catch (Exception ex) {
                MessageBox.Show("Failed: " + ex.Message, "Error");
            }
            finally {
                // Reader, command and connection are released in reverse order. Each is guarded
                // since any step before it may have thrown.
                if (reader != null) {
                    reader.Close();
                }
                if (cmd != null) {
                    cmd.Dispose();
                }

                if (conn != null) {
                    // Close the connection
                    conn.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // The designer's component container is disposed only on explicit disposal. The base
            // call also disposes child controls, including the tab pages.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
