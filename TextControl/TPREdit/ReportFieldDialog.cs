/*
 * Shows a modal editor for one report field, either new (field is null) or existing, with its
 * category, name, format, master field, carry flag, description and data sources. Load copies the
 * field into resultField and fills the controls from that copy. The source buttons and grid hand
 * resultField to SourceDialog and rebuild the grid from its sources after each confirmed edit.
 * okButton_Click checks the input, then either adds resultField to a category or writes its values
 * back onto the original field, moving it between categories and renaming references to it. Only
 * then is DialogResult set to OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TextControl.TPREdit.Xml;
using TextControl.Common;
using log4net;

namespace TextControl.TPREdit
{
    public class ReportFieldDialog : Form
    {
        /// <summary>
        /// Model whose UserReport.System.fieldCategories holds every category and field; name
        /// checks and category moves search it.
        /// </summary>
        private DataModel dataModel;
        /// <summary>
        /// Category that held the field when the dialog opened; it is used only to preselect the
        /// category combo box and stays null for a new field.
        /// </summary>
        private FieldCategory category;
        /// <summary>
        /// Field being edited, or null when a new one is created; it is changed only in
        /// okButton_Click.
        /// </summary>
        private Field field;
        /// <summary>
        /// Working copy that all controls and SourceDialog edit; for a new field it is the object
        /// finally added to a category.
        /// </summary>
        private Field resultField;
        /// <summary>
        /// When true, Load disables every input and hides OK, and SourceDialog receives the same
        /// flag.
        /// </summary>
        private bool readOnly;

        private Panel panelButton;
        private Button okButton;
        private Button cancelButton;
        private Panel panelTop;
        private Label labelCategory;
        private Label labelName;
        private TextBox textBoxName;
        private Panel panelContent;
        private TabControl tabControlProperties;
        private TabPage tabPageDescription;
        private TabPage tabPageSources;
        private TextBox textBoxDescription;
        private DataGridView dataGridViewSource;
        private Panel sourceButtonPanel;
        private Button buttonAddSource;
        private Button buttonDeleteSource;
        private Button buttonEditSource;
        private ComboBox comboBoxCategory;
        private ComboBox comboBoxFormat;
        private Label labelFormat;
        private CheckBox checkBoxCarry;
        private Label labelCarry;
        private Label labelMaster;
        private ComboBox comboBoxMasterField;

        private System.ComponentModel.IContainer components = null;

        public ReportFieldDialog(DataModel dataModel, Field field, bool readOnly)
        {
            InitializeComponent();
            this.field = field;
            this.dataModel = dataModel;
            this.readOnly = readOnly;

            if (field != null && dataModel != null)
            {
                // Looks the category up by field name, so it relies on field names being unique
                // across all categories.
                this.category = dataModel.UserReport.System.GetFieldCategoryByField(field.name);
            }
            else
            {
                this.category = null;
            }

        }

        /// <summary>
        /// Fills the lists first and creates resultField before any control reads from it, so this
        /// order must stay.
        /// </summary>
        private void ReportFieldDialog_Load(object sender, EventArgs e)
        {
            this.comboBoxFormat.Items.Clear();
            foreach (FieldFormat format in Enum.GetValues(typeof(FieldFormat)))
            {
                this.comboBoxFormat.Items.Add(format);
            }

            this.comboBoxMasterField.Items.Clear();
            if (dataModel != null)
            {
                foreach (FieldCategory fieldCategory in this.dataModel.UserReport.System.fieldCategories)
                {
                    foreach (Field f in fieldCategory.fields)
                    {
                        // The edited field is left out so it cannot be chosen as its own master.
                        if ((field == null) || (!f.name.Equals(field.name)))
                        {
                            // Each other field is offered twice, plain and with a leading "-",
                            // matching the two forms okButton_Click rewrites on a rename.
                            this.comboBoxMasterField.Items.Add(f.name);
                            this.comboBoxMasterField.Items.Add("-" + f.name);
                        }
                    }
                }
            }

            // The designer starts these controls disabled or read-only, so this block is what
            // turns editing on.
            comboBoxCategory.Enabled = (!readOnly);
            textBoxName.ReadOnly = readOnly;
            comboBoxFormat.Enabled = (!readOnly);
            comboBoxMasterField.Enabled = (!readOnly);
            checkBoxCarry.Enabled = (!readOnly);
            textBoxDescription.ReadOnly = readOnly;
            buttonAddSource.Enabled = (!readOnly);
            buttonEditSource.Enabled = (!readOnly);
            buttonDeleteSource.Enabled = (!readOnly);
            okButton.Visible = (!readOnly);
            cancelButton.Text = readOnly ? "Schliessen" : "Abbrechen";

            if (this.field != null)
            {
                // Edits go to this copy; the original field only gets the values back when OK
                // passes validation.
                resultField = Utils.Clone<Field>(this.field);
            }
            else
            {
                resultField = new Field();
            }
            textBoxName.Text = resultField.name;
            // With no known category the selection is null, so the combo starts empty and the user
            // must pick or type one.
            FillComboBox(this.category != null ? this.category.name : null);
            textBoxDescription.Text = resultField.description;
            comboBoxFormat.SelectedItem = resultField.format;
            comboBoxMasterField.SelectedItem = resultField.masterFieldName;
            checkBoxCarry.Checked = ((resultField.carry) ? true : false);
            FillTableSource();

            this.comboBoxCategory.Select();
        }

        /// <summary>
        /// Holds the edited copy; after OK for a new field it is the instance that was inserted
        /// into the model.
        /// </summary>
        public Field ResultField
        {
            get { return resultField; }
            private set { resultField = value; }
        }

        /// <summary>
        /// Rebuilds the grid from a new DataTable each call, so it reflects resultField.sources
        /// after any SourceDialog change.
        /// </summary>
        private void FillTableSource()
        {
            DataTable sourceTable = new DataTable("Datenquellen");
            sourceTable.Columns.Add("Datenart", typeof(Int64));
            sourceTable.Columns.Add("Bezeichnung", typeof(String));
            sourceTable.Columns.Add("Spalte", typeof(String));
            foreach (Source s in resultField.sources)
            {
                DataRow row = sourceTable.NewRow();
                row["Datenart"] = s.datakind;
                row["Bezeichnung"] = s.datakindname;
                row["Spalte"] = s.column;
                sourceTable.Rows.Add(row);
            }
            this.dataGridViewSource.DataSource = sourceTable;
            this.dataGridViewSource.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Column indexes follow the order the columns were added above; the weights 20/40/40
            // give the kind column a fifth of the width.
            this.dataGridViewSource.Columns[0].FillWeight = 20;
            this.dataGridViewSource.Columns[1].FillWeight = 40;
            this.dataGridViewSource.Columns[2].FillWeight = 40;
            this.dataGridViewSource.Sort(this.dataGridViewSource.Columns[0], ListSortDirection.Ascending);
            // Clearing selection and the current cell leaves no row chosen, so Edit and Delete
            // report that nothing is selected until the user clicks a row.
            this.dataGridViewSource.ClearSelection();
            this.dataGridViewSource.CurrentCell = null;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The designer also gives cancelButton DialogResult.Cancel and makes it the form's
            // CancelButton, so Escape closes the dialog the same way.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Lists category names in sorted order and selects the given name; a name not in the list
        /// leaves nothing selected.
        /// </summary>
        private void FillComboBox(string category)
        {
            this.comboBoxCategory.Items.Clear();
            if (this.dataModel != null)
            {
                List<string> categories = new List<string>();

                foreach (FieldCategory cat in this.dataModel.UserReport.System.fieldCategories)
                {
                    categories.Add(cat.name);
                }

                categories.Sort();

                this.comboBoxCategory.Items.AddRange(categories.ToArray());

                this.comboBoxCategory.SelectedItem = category;
            }
        }

        /// <summary>
        /// The data kind in the selected row is the key used to find the Source in
        /// resultField.sources.
        /// </summary>
        private void buttonDeleteSource_Click(object sender, EventArgs e)
        {
            if (dataGridViewSource.SelectedRows.Count > 0)
            {
                DataRow row = ((DataRowView)dataGridViewSource.SelectedRows[0].DataBoundItem).Row;
                Int64 datakind = (Int64)row["Datenart"];
                string description = string.Format("Wollen Sie die Verknüpfung des Feldes mit Datenart {0} wirklich löschen?", datakind);
                DialogResult result = MessageBox.Show(description, "Frage", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (result == DialogResult.OK)
                {
                    Source s = this.resultField.GetSource(datakind);
                    if (s != null)
                    {
                        this.resultField.sources.Remove(s);
                    }
                    // Marks the grid row deleted so the table matches the list without a full
                    // rebuild.
                    row.Delete();
                }
            }
            else
            {
                MessageBox.Show("Kein Eintrag ausgewählt!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Passing null as the source makes SourceDialog create a new entry on resultField; the
        /// grid is rebuilt only when it returns OK.
        /// </summary>
        private void buttonAddSource_Click(object sender, EventArgs e)
        {
            SourceDialog sourceDialog = new SourceDialog(this.resultField, null, readOnly);
            sourceDialog.StartPosition = FormStartPosition.CenterParent;
            if (sourceDialog.ShowDialog(this) == DialogResult.OK)
            {
                FillTableSource();
            }
        }

        /// <summary>
        /// Same lookup as delete; if no Source matches the row's data kind, nothing opens.
        /// </summary>
        private void buttonEditSource_Click(object sender, EventArgs e)
        {
            if (this.dataGridViewSource.SelectedRows.Count > 0)
            {
                DataRow row = ((DataRowView)dataGridViewSource.SelectedRows[0].DataBoundItem).Row;
                Int64 datakind = (Int64)row["Datenart"];
                Source source = this.resultField.GetSource(datakind);
                if (source != null)
                {
                    SourceDialog sourceDialog = new SourceDialog(this.resultField, source, readOnly);
                    sourceDialog.StartPosition = FormStartPosition.CenterParent;
                    if (sourceDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        FillTableSource();
                    }
                }
            }
            else
            {
                MessageBox.Show("Kein Eintrag ausgewählt!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// RowIndex is -1 for a double-click on the column header, which the range check skips.
        /// </summary>
        private void dataGridViewSource_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int index = e.RowIndex;
            if (index >= 0 && index < this.dataGridViewSource.RowCount)
            {
                DataRow row = ((DataRowView)dataGridViewSource.Rows[index].DataBoundItem).Row;
                Int64 datakind = (Int64)row["Datenart"];
                Source source = this.resultField.GetSource(datakind);
                if (source != null)
                {
                    SourceDialog sourceDialog = new SourceDialog(this.resultField, source, readOnly);
                    sourceDialog.StartPosition = FormStartPosition.CenterParent;
                    if (sourceDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        FillTableSource();
                    }
                }
            }
        }

        /// <summary>
        /// Values are written to resultField first, and each check runs only if the ones before it
        /// passed; on any failure DialogResult stays unset, so the dialog remains open for
        /// correction.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Read from Text rather than SelectedItem, so a typed category name that does not
            // exist yet is accepted and created below.
            string category = this.comboBoxCategory.Text;
            resultField.name = this.textBoxName.Text;
            resultField.format = (FieldFormat)this.comboBoxFormat.SelectedItem;
            resultField.description = this.textBoxDescription.Text;
            resultField.masterFieldName = (String)this.comboBoxMasterField.SelectedItem;
            resultField.carry = checkBoxCarry.Checked;

            bool success = true;

            if (success)
            {
                if ((category == null) || (category.Trim().Equals("")))
                {
                    string msg = string.Format("Bitte wählen Sie eine gültige Kategorie.", resultField.name);
                    MessageBox.Show(msg, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    success = false;
                }
            }

            if (success)
            {
                if (resultField.name.Trim().Equals(""))
                {
                    string msg = string.Format("Bitte geben Sie einen Namen an.", resultField.name);
                    MessageBox.Show(msg, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    success = false;
                }
            }

            // Uniqueness is checked only for a new field or a changed name, so an unchanged field
            // never matches itself; comparison is case-sensitive.
            if (success && ((field == null) || (!field.name.Equals(resultField.name))))
            {
                foreach (FieldCategory fieldCategory in this.dataModel.UserReport.System.fieldCategories)
                {
                    foreach (Field f in fieldCategory.fields)
                    {
                        if (f.name.Equals(resultField.name))
                        {
                            string msg = string.Format("Name {0} wird bereits verwendet.", resultField.name);
                            MessageBox.Show(msg, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            success = false;
                            break;
                        }
                    }
                }
            }

            bool nameChanged = false;
            // For example, renaming Umsatz to Erloes sets this, and the loop below turns a
            // masterFieldName of "-Umsatz" into "-Erloes".
            if (success && (field != null && !string.Equals(field.name, resultField.name)))
            {
                nameChanged = true;
            }

            if (success)
            {
                // A new field goes into the typed category, which is created and appended to the
                // model if no category of that name exists.
                if (field == null)
                {
                    FieldCategory fieldCategory = this.dataModel.UserReport.System.GetFieldCategory(category);
                    if (fieldCategory == null)
                    {
                        fieldCategory = new FieldCategory();
                        fieldCategory.name = category;
                        this.dataModel.UserReport.System.fieldCategories.Add(fieldCategory);
                    }
                    fieldCategory.fields.Add(resultField);
                }
                else
                {
                    if (nameChanged)
                    {
                        foreach (FieldCategory fieldCategory in this.dataModel.UserReport.System.fieldCategories)
                        {
                            foreach (Field f in fieldCategory.fields)
                            {
                                if (string.Equals(f.masterFieldName, field.name))
                                {
                                    f.masterFieldName = resultField.name;
                                }
                                else if (string.Equals(f.masterFieldName, "-" + field.name))
                                {
                                    f.masterFieldName = "-" + resultField.name;
                                }
                            }
                        }
                    }

                    // Target category for an existing field, created if needed, as for a new
                    // field.
                    FieldCategory fieldCategory1 = this.dataModel.UserReport.System.GetFieldCategory(category);
                    if (fieldCategory1 == null)
                    {
                        fieldCategory1 = new FieldCategory();
                        fieldCategory1.name = category;
                        this.dataModel.UserReport.System.fieldCategories.Add(fieldCategory1);
                    }
                    FieldCategory fieldCategory2 = this.dataModel.UserReport.System.GetFieldCategoryByField(field.name);
                    // The field is moved only when the category names differ; it keeps its own
                    // reference, so other holders of it stay valid.
                    if (!fieldCategory1.name.Equals(fieldCategory2.name))
                    {
                        fieldCategory2.fields.Remove(field);
                        fieldCategory1.fields.Add(field);
                    }
                    // Values are copied onto the original object instead of replacing it, and the
                    // sources list is handed over from the copy.
                    field.name = resultField.name;
                    field.format = resultField.format;
                    field.description = resultField.description;
                    field.sources = resultField.sources;
                    field.masterFieldName = resultField.masterFieldName;
                    field.carry = resultField.carry;
                }
                this.DialogResult = DialogResult.OK;
            }


        }

        /// <summary>
        /// Disposes designer components when called from Dispose(), then lets the form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: top panel with the field properties, a tab control with description
        /// and sources, and the OK and Cancel bar docked at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportFieldDialog));
            this.panelButton = new System.Windows.Forms.Panel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.panelTop = new System.Windows.Forms.Panel();
            this.checkBoxCarry = new System.Windows.Forms.CheckBox();
            this.labelCarry = new System.Windows.Forms.Label();
            this.labelMaster = new System.Windows.Forms.Label();
            this.comboBoxMasterField = new System.Windows.Forms.ComboBox();
            this.labelFormat = new System.Windows.Forms.Label();
            this.comboBoxFormat = new System.Windows.Forms.ComboBox();
            this.comboBoxCategory = new System.Windows.Forms.ComboBox();
            this.labelCategory = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.panelContent = new System.Windows.Forms.Panel();
            this.tabControlProperties = new System.Windows.Forms.TabControl();
            this.tabPageDescription = new System.Windows.Forms.TabPage();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.tabPageSources = new System.Windows.Forms.TabPage();
            this.sourceButtonPanel = new System.Windows.Forms.Panel();
            this.buttonAddSource = new System.Windows.Forms.Button();
            this.buttonDeleteSource = new System.Windows.Forms.Button();
            this.buttonEditSource = new System.Windows.Forms.Button();
            this.dataGridViewSource = new System.Windows.Forms.DataGridView();
            this.panelButton.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.tabControlProperties.SuspendLayout();
            this.tabPageDescription.SuspendLayout();
            this.tabPageSources.SuspendLayout();
            this.sourceButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panelButton
            // 
            this.panelButton.Controls.Add(this.okButton);
            this.panelButton.Controls.Add(this.cancelButton);
            this.panelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButton.Location = new System.Drawing.Point(0, 416);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(484, 31);
            this.panelButton.TabIndex = 18;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(320, 5);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 16;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(401, 5);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 17;
            this.cancelButton.Text = "Abbrechen";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.checkBoxCarry);
            this.panelTop.Controls.Add(this.labelCarry);
            this.panelTop.Controls.Add(this.labelMaster);
            this.panelTop.Controls.Add(this.comboBoxMasterField);
            this.panelTop.Controls.Add(this.labelFormat);
            this.panelTop.Controls.Add(this.comboBoxFormat);
            this.panelTop.Controls.Add(this.comboBoxCategory);
            this.panelTop.Controls.Add(this.labelCategory);
            this.panelTop.Controls.Add(this.labelName);
            this.panelTop.Controls.Add(this.textBoxName);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(484, 145);
            this.panelTop.TabIndex = 19;
            // 
            // checkBoxCarry
            // 
            this.checkBoxCarry.AutoSize = true;
            this.checkBoxCarry.Location = new System.Drawing.Point(88, 118);
            this.checkBoxCarry.Name = "checkBoxCarry";
            this.checkBoxCarry.Size = new System.Drawing.Size(15, 14);
            this.checkBoxCarry.TabIndex = 9;
            this.checkBoxCarry.UseVisualStyleBackColor = true;
            // 
            // labelCarry
            // 
            this.labelCarry.AutoSize = true;
            this.labelCarry.Location = new System.Drawing.Point(13, 119);
            this.labelCarry.Name = "labelCarry";
            this.labelCarry.Size = new System.Drawing.Size(51, 13);
            this.labelCarry.TabIndex = 8;
            this.labelCarry.Text = "Übertrag:";
            // 
            // labelMaster
            // 
            this.labelMaster.AutoSize = true;
            this.labelMaster.Location = new System.Drawing.Point(13, 91);
            this.labelMaster.Name = "labelMaster";
            this.labelMaster.Size = new System.Drawing.Size(42, 13);
            this.labelMaster.TabIndex = 6;
            this.labelMaster.Text = "Master:";
            // 
            // comboBoxMasterField
            // 
            this.comboBoxMasterField.FormattingEnabled = true;
            this.comboBoxMasterField.Location = new System.Drawing.Point(88, 88);
            this.comboBoxMasterField.Name = "comboBoxMasterField";
            this.comboBoxMasterField.Size = new System.Drawing.Size(269, 21);
            this.comboBoxMasterField.Sorted = true;
            this.comboBoxMasterField.TabIndex = 7;
            // 
            // labelFormat
            // 
            this.labelFormat.AutoSize = true;
            this.labelFormat.Location = new System.Drawing.Point(13, 64);
            this.labelFormat.Name = "labelFormat";
            this.labelFormat.Size = new System.Drawing.Size(42, 13);
            this.labelFormat.TabIndex = 4;
            this.labelFormat.Text = "Format:";
            // 
            // comboBoxFormat
            // 
            this.comboBoxFormat.FormattingEnabled = true;
            this.comboBoxFormat.Location = new System.Drawing.Point(88, 61);
            this.comboBoxFormat.Name = "comboBoxFormat";
            this.comboBoxFormat.Size = new System.Drawing.Size(269, 21);
            this.comboBoxFormat.TabIndex = 5;
            // 
            // comboBoxCategory
            // 
            this.comboBoxCategory.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxCategory.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.comboBoxCategory.Enabled = false;
            this.comboBoxCategory.FormattingEnabled = true;
            this.comboBoxCategory.Location = new System.Drawing.Point(88, 8);
            this.comboBoxCategory.Name = "comboBoxCategory";
            this.comboBoxCategory.Size = new System.Drawing.Size(269, 21);
            this.comboBoxCategory.TabIndex = 1;
            // 
            // labelCategory
            // 
            this.labelCategory.AutoSize = true;
            this.labelCategory.Location = new System.Drawing.Point(13, 11);
            this.labelCategory.Name = "labelCategory";
            this.labelCategory.Size = new System.Drawing.Size(55, 13);
            this.labelCategory.TabIndex = 0;
            this.labelCategory.Text = "Kategorie:";
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(13, 36);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 2;
            this.labelName.Text = "Name:";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(88, 34);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.ReadOnly = true;
            this.textBoxName.Size = new System.Drawing.Size(269, 20);
            this.textBoxName.TabIndex = 3;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.tabControlProperties);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 145);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(484, 271);
            this.panelContent.TabIndex = 21;
            // 
            // tabControlProperties
            // 
            this.tabControlProperties.Controls.Add(this.tabPageDescription);
            this.tabControlProperties.Controls.Add(this.tabPageSources);
            this.tabControlProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlProperties.Location = new System.Drawing.Point(0, 0);
            this.tabControlProperties.Name = "tabControlProperties";
            this.tabControlProperties.SelectedIndex = 0;
            this.tabControlProperties.Size = new System.Drawing.Size(484, 271);
            this.tabControlProperties.TabIndex = 10;
            // 
            // tabPageDescription
            // 
            this.tabPageDescription.Controls.Add(this.textBoxDescription);
            this.tabPageDescription.Location = new System.Drawing.Point(4, 22);
            this.tabPageDescription.Name = "tabPageDescription";
            this.tabPageDescription.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDescription.Size = new System.Drawing.Size(476, 245);
            this.tabPageDescription.TabIndex = 0;
            this.tabPageDescription.Text = "Beschreibung";
            this.tabPageDescription.UseVisualStyleBackColor = true;
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxDescription.Location = new System.Drawing.Point(3, 3);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.ReadOnly = true;
            this.textBoxDescription.Size = new System.Drawing.Size(470, 239);
            this.textBoxDescription.TabIndex = 11;
            // 
            // tabPageSources
            // 
            this.tabPageSources.Controls.Add(this.sourceButtonPanel);
            this.tabPageSources.Controls.Add(this.dataGridViewSource);
            this.tabPageSources.Location = new System.Drawing.Point(4, 22);
            this.tabPageSources.Name = "tabPageSources";
            this.tabPageSources.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSources.Size = new System.Drawing.Size(476, 245);
            this.tabPageSources.TabIndex = 1;
            this.tabPageSources.Text = "Quellen";
            this.tabPageSources.UseVisualStyleBackColor = true;
            // 
            // sourceButtonPanel
            // 
            this.sourceButtonPanel.Controls.Add(this.buttonAddSource);
            this.sourceButtonPanel.Controls.Add(this.buttonDeleteSource);
            this.sourceButtonPanel.Controls.Add(this.buttonEditSource);
            this.sourceButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.sourceButtonPanel.Location = new System.Drawing.Point(3, 210);
            this.sourceButtonPanel.Name = "sourceButtonPanel";
            this.sourceButtonPanel.Size = new System.Drawing.Size(470, 32);
            this.sourceButtonPanel.TabIndex = 1;
            // 
            // buttonAddSource
            // 
            this.buttonAddSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddSource.Enabled = false;
            this.buttonAddSource.Location = new System.Drawing.Point(232, 6);
            this.buttonAddSource.Name = "buttonAddSource";
            this.buttonAddSource.Size = new System.Drawing.Size(75, 23);
            this.buttonAddSource.TabIndex = 13;
            this.buttonAddSource.Text = "Hinzufügen";
            this.buttonAddSource.UseVisualStyleBackColor = true;
            this.buttonAddSource.Click += new System.EventHandler(this.buttonAddSource_Click);
            // 
            // buttonDeleteSource
            // 
            this.buttonDeleteSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDeleteSource.Enabled = false;
            this.buttonDeleteSource.Location = new System.Drawing.Point(392, 6);
            this.buttonDeleteSource.Name = "buttonDeleteSource";
            this.buttonDeleteSource.Size = new System.Drawing.Size(75, 23);
            this.buttonDeleteSource.TabIndex = 15;
            this.buttonDeleteSource.Text = "Löschen";
            this.buttonDeleteSource.UseVisualStyleBackColor = true;
            this.buttonDeleteSource.Click += new System.EventHandler(this.buttonDeleteSource_Click);
            // 
            // buttonEditSource
            // 
            this.buttonEditSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonEditSource.Enabled = false;
            this.buttonEditSource.Location = new System.Drawing.Point(313, 6);
            this.buttonEditSource.Name = "buttonEditSource";
            this.buttonEditSource.Size = new System.Drawing.Size(75, 23);
            this.buttonEditSource.TabIndex = 14;
            this.buttonEditSource.Text = "Bearbeiten";
            this.buttonEditSource.UseVisualStyleBackColor = true;
            this.buttonEditSource.Click += new System.EventHandler(this.buttonEditSource_Click);
            // 
            // dataGridViewSource
            // 
            this.dataGridViewSource.AllowUserToAddRows = false;
            this.dataGridViewSource.AllowUserToDeleteRows = false;
            this.dataGridViewSource.AllowUserToResizeRows = false;
            this.dataGridViewSource.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewSource.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewSource.MultiSelect = false;
            this.dataGridViewSource.Name = "dataGridViewSource";
            this.dataGridViewSource.ReadOnly = true;
            this.dataGridViewSource.RowHeadersVisible = false;
            this.dataGridViewSource.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewSource.Size = new System.Drawing.Size(470, 239);
            this.dataGridViewSource.TabIndex = 12;
            this.dataGridViewSource.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewSource_CellDoubleClick);
            // 
            // ReportFieldDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(484, 447);
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReportFieldDialog";
            this.Text = "Berichtsfeld";
            this.Load += new System.EventHandler(this.ReportFieldDialog_Load);
            this.panelButton.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelContent.ResumeLayout(false);
            this.tabControlProperties.ResumeLayout(false);
            this.tabPageDescription.ResumeLayout(false);
            this.tabPageDescription.PerformLayout();
            this.tabPageSources.ResumeLayout(false);
            this.sourceButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSource)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
