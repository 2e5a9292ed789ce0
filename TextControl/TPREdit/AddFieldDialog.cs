/*
 * On Load the dialog filters the field dictionary through IsUsable into a DataTable, shows it
 * sorted by name and enables OK only if a row exists. OK or a double-click on a row resolves that
 * row back to its PrintField through the Name cell and closes with OK. Cancel closes and leaves
 * PrintField null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog that chooses a field to insert into a block of the given data kind. Listed are the print fields that get a value while a row of that data kind is printed
	/// (the rules of PrintFieldManager.BuildDictionaries and Print), and the internal fields, which
	/// fit every block. The chosen field is in PrintField after OK.
	/// </summary>
	public class AddFieldDialog : Form
	{
		private Dictionary<string, PrintField> fieldDictionary;
		private long datakind;
		private PrintField printField = null;

		private Panel topPanel;
		private Label labelDatakind;
		private DataGridView dataGridView;
		private Panel buttonPanel;
		private Button okButton;
		private Button cancelButton;

		public AddFieldDialog(Dictionary<string, PrintField> fieldDictionary, long datakind)
		{
			this.fieldDictionary = fieldDictionary;
			this.datakind = datakind;
			InitializeComponent();
			this.labelDatakind.Text = string.Format("Felder für Datenart {0}:", datakind);
		}

		/// <summary>
		/// The chosen field, null until OK.
		/// </summary>
		public PrintField PrintField
		{
			get { return printField; }
		}

		/// <summary>
		/// A field fits the block if one of its sources is of the block's data kind. A relation
		/// field gets its page value in the rows of its control field's data kinds that are not
		/// among the relation's own control data kinds (see Print).
		/// </summary>
		private bool IsUsable(PrintField candidate)
		{
			// Internal fields are listed for every data kind.
			if (candidate.type == PrintFieldType.Internal)
			{
				return true;
			}
			Field field = candidate.source as Field;
			if (field != null)
			{
				// A plain field fits when it has a source for this data kind.
				return field.GetSource(datakind) != null;
			}
			RelationField relationField = candidate.source as RelationField;
			// A relation field whose control field is not in the dictionary is not listed.
			if (relationField != null && fieldDictionary.ContainsKey(relationField.controlFieldName))
			{
				Field controlField = fieldDictionary[relationField.controlFieldName].source as Field;
				// Example: the control field has a source for data kind 3; with 3 in
				// controlDatakind the relation field is left out, without it the field is listed.
				return controlField != null && controlField.GetSource(datakind) != null && !relationField.controlDatakind.Contains(datakind);
			}
			return false;
		}

		private void AddFieldDialog_Load(object sender, EventArgs e)
		{
			DataTable table = new DataTable("Felder");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Format", typeof(string));
			table.Columns.Add("Beschreibung", typeof(string));
			foreach (PrintField candidate in fieldDictionary.Values)
			{
				if (IsUsable(candidate))
				{
					table.Rows.Add(candidate.name, candidate.format.ToString(), candidate.description);
				}
			}
			dataGridView.DataSource = table;
			dataGridView.Columns[0].FillWeight = 30;
			dataGridView.Columns[1].FillWeight = 15;
			dataGridView.Columns[2].FillWeight = 55;
			// Sorting reorders grid rows against the DataTable, which is why Choose maps a row
			// through its bound DataRowView and not through its index.
			dataGridView.Sort(dataGridView.Columns[0], ListSortDirection.Ascending);
			// With no usable field the grid is empty and OK stays disabled.
			okButton.Enabled = dataGridView.RowCount > 0;
			dataGridView.Select();
		}

		private void Choose(DataGridViewRow gridRow)
		{
			// The Name cell serves as the dictionary key here.
			printField = fieldDictionary[(string)((DataRowView)gridRow.DataBoundItem).Row["Name"]];
			this.DialogResult = DialogResult.OK;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// okButton has no DialogResult of its own, so without a selection the dialog stays
			// open.
			if (dataGridView.SelectedRows.Count > 0)
			{
				Choose(dataGridView.SelectedRows[0]);
			}
			else
			{
				MessageBox.Show("Kein Eintrag ausgewählt!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// RowIndex is -1 for a double-click on the header.
			if (e.RowIndex >= 0 && e.RowIndex < dataGridView.RowCount)
			{
				Choose(dataGridView.Rows[e.RowIndex]);
			}
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void InitializeComponent()
		{
			this.topPanel = new Panel();
			this.labelDatakind = new Label();
			this.dataGridView = new DataGridView();
			this.buttonPanel = new Panel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.topPanel.SuspendLayout();
			this.buttonPanel.SuspendLayout();
			((ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();

			this.labelDatakind.AutoSize = true;
			this.labelDatakind.Location = new Point(13, 10);
			this.labelDatakind.Name = "labelDatakind";
			this.topPanel.Controls.Add(this.labelDatakind);
			this.topPanel.Dock = DockStyle.Top;
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new Size(584, 31);

			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.AllowUserToResizeRows = false;
			this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Dock = DockStyle.Fill;
			this.dataGridView.MultiSelect = false;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.ReadOnly = true;
			this.dataGridView.RowHeadersVisible = false;
			this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView.TabIndex = 0;
			this.dataGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);

			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Controls.Add(this.cancelButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new Size(584, 31);
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Location = new Point(420, 5);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(501, 5);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Abbrechen";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(584, 411);
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.topPanel);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddFieldDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Feld einfügen";
			this.Load += new EventHandler(this.AddFieldDialog_Load);
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			this.buttonPanel.ResumeLayout(false);
			((ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
