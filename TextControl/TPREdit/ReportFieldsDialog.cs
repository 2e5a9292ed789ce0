/*
 * Shows the report's fields in a read-only grid, narrowed by the combo box to one category or left
 * unfiltered, and lets the user add, edit or delete them. FillTable rebuilds the grid from
 * dataModel.UserReport.System.fieldCategories on each call, so the rows are only a snapshot. After
 * each confirmed add, edit or delete, Refill rebuilds the combo box and the grid, and isChanged is
 * set. A selected row is mapped back to its Field through the value in its Name column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog with the fields of the report by category. Fields are added and edited through
	/// ReportFieldDialog, which writes into the report itself, and removed here; IsChanged tells
	/// the main window to rebuild the fields. Only Entwickler change the fields (the property grid
	/// shows them read-only as well); in every other mode, or read-only, they are only shown.
	/// </summary>
	public class ReportFieldsDialog : Form
	{
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(ReportFieldsDialog));

		private DataModel dataModel;
		private bool readOnly;
		/// <summary>
		/// Set only after a confirmed change and never reset while the dialog lives, so it stays
		/// true even if a later dialog is cancelled.
		/// </summary>
		private bool isChanged = false;

		private Panel topPanel;
		private Label labelCategory;
		private ComboBox comboBoxCategory;
		private DataGridView dataGridView;
		private Panel buttonPanel;
		private Button addButton;
		private Button editButton;
		private Button deleteButton;
		private Button closeButton;

		public ReportFieldsDialog(DataModel dataModel)
		{
			this.dataModel = dataModel;
			// A writable run in any mode other than Entwickler is still read-only here, as is
			// every run with readOnly set.
			this.readOnly = dataModel.RuntimeConfig.readOnly || dataModel.RuntimeConfig.editMode != EditMode.Entwickler;
			InitializeComponent();
		}

		/// <summary>
		/// True when a field was added, changed or removed.
		/// </summary>
		public bool IsChanged
		{
			get { return isChanged; }
		}

		private void ReportFieldsDialog_Load(object sender, EventArgs e)
		{
			addButton.Enabled = !readOnly;
			deleteButton.Enabled = !readOnly;
			// Edit stays enabled in read-only mode so that a field can still be opened for
			// viewing.
			editButton.Text = readOnly ? "Anzeigen" : "Bearbeiten";
			// The combo box is filled before FillTable, because FillTable reads its selection as
			// the filter.
			FillComboBox();
			FillTable();
			comboBoxCategory.Select();
		}

		/// <summary>
		/// The empty first entry lists the fields of all categories.
		/// </summary>
		private void FillComboBox()
		{
			// The selection is kept across refills so the filter survives an add or delete. If its
			// category is gone, the empty entry is chosen instead.
			object selected = comboBoxCategory.SelectedItem;
			List<string> categories = new List<string>();
			foreach (FieldCategory category in dataModel.UserReport.System.fieldCategories)
			{
				categories.Add(category.name);
			}
			categories.Sort();
			comboBoxCategory.Items.Clear();
			comboBoxCategory.Items.Add("");
			comboBoxCategory.Items.AddRange(categories.ToArray());
			// Changing the selection here can raise SelectedIndexChanged, which itself runs
			// FillTable.
			comboBoxCategory.SelectedItem = selected != null && comboBoxCategory.Items.Contains(selected) ? selected : "";
		}

		private void FillTable()
		{
			// The value is null before anything is selected and "" for the empty entry; both mean
			// no filter.
			string filter = (string)comboBoxCategory.SelectedItem;
			DataTable table = new DataTable("Berichtsfelder");
			table.Columns.Add("Kategorie", typeof(string));
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Format", typeof(string));
			table.Columns.Add("Beschreibung", typeof(string));
			foreach (FieldCategory category in dataModel.UserReport.System.fieldCategories)
			{
				// The filter compares the category name exactly and with case.
				if (!string.IsNullOrEmpty(filter) && !string.Equals(filter, category.name)) continue;

				foreach (Field field in category.fields)
				{
					table.Rows.Add(category.name, field.name, field.format.ToString(), field.description);
				}
			}
			// The grid shows rows ordered by category, then name, through the default view;
			// table.Rows keeps the model's order.
			table.DefaultView.Sort = "Kategorie, Name";
			dataGridView.DataSource = table;
			// The fill weights are relative, and 20+25+15+40 = 100, so the description gets 40 %
			// of the width. The indices follow the order in which the columns were added above.
			dataGridView.Columns[0].FillWeight = 20;
			dataGridView.Columns[1].FillWeight = 25;
			dataGridView.Columns[2].FillWeight = 15;
			dataGridView.Columns[3].FillWeight = 40;
			LOGGER.DebugFormat("Anzahl Berichtsfelder: {0}", table.Rows.Count);
		}

		private void Refill()
		{
			FillComboBox();
			FillTable();
		}

		/// <summary>
		/// The grid is bound to a DataTable, so each row's DataBoundItem is a DataRowView. Only the
		/// Name column is used for the lookup; Kategorie is not consulted.
		/// </summary>
		private Field GetField(DataGridViewRow gridRow)
		{
			DataRow row = ((DataRowView)gridRow.DataBoundItem).Row;
			return dataModel.UserReport.System.GetField((string)row["Name"]);
		}

		/// <summary>
		/// A null field opens the dialog to add a new field; readOnly turns it into a view only.
		/// </summary>
		private void ShowFieldDialog(Field field)
		{
			ReportFieldDialog dialog = new ReportFieldDialog(dataModel, field, readOnly);
			dialog.StartPosition = FormStartPosition.CenterParent;
			// Only OK counts as a change; cancelling leaves isChanged and both lists as they were.
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				isChanged = true;
				Refill();
			}
		}

		private void comboBoxCategory_SelectedIndexChanged(object sender, EventArgs e)
		{
			FillTable();
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			ShowFieldDialog(null);
		}

		private void editButton_Click(object sender, EventArgs e)
		{
			// MultiSelect is off, so at most one row can be selected.
			if (dataGridView.SelectedRows.Count > 0)
			{
				ShowFieldDialog(GetField(dataGridView.SelectedRows[0]));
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
				ShowFieldDialog(GetField(dataGridView.Rows[e.RowIndex]));
			}
		}

		/// <summary>
		/// The field leaves its category; the category stays, as when ReportFieldDialog moves a
		/// field away.
		/// </summary>
		private void deleteButton_Click(object sender, EventArgs e)
		{
			if (dataGridView.SelectedRows.Count > 0)
			{
				Field field = GetField(dataGridView.SelectedRows[0]);
				string question = string.Format("Wollen Sie das Feld {0} wirklich löschen?", field.name);
				// Nothing is removed unless the user confirms with OK.
				if (MessageBox.Show(question, "Frage", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					// The category is looked up again by the field's name instead of being taken
					// from the row. An emptied category stays in the combo box with an empty
					// table.
					dataModel.UserReport.System.GetFieldCategoryByField(field.name).fields.Remove(field);
					LOGGER.DebugFormat("Berichtsfeld gelöscht: {0}", field.name);
					isChanged = true;
					Refill();
				}
			}
			else
			{
				MessageBox.Show("Kein Eintrag ausgewählt!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal form. Escape goes through CancelButton and
			// returns Cancel instead; IsChanged does not depend on which result is returned.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The buttons sit at x 358, 439, 520 and 601, each 75 wide with a 6-pixel gap. The last
		/// one ends at 676, 8 pixels inside the 684-pixel width, and the anchor keeps them at the
		/// right edge.
		/// </summary>
		private Button AddButton(string text, int x, EventHandler click)
		{
			Button button = new Button();
			button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			button.Location = new Point(x, 5);
			button.Size = new Size(75, 23);
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			button.Click += click;
			this.buttonPanel.Controls.Add(button);
			return button;
		}

		/// <summary>
		/// The grid is added first, so the two panels added after it claim their edges first and
		/// the Fill-docked grid takes the space that remains.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.topPanel = new Panel();
			this.topPanel.Dock = DockStyle.Top;
			this.topPanel.Size = new Size(684, 46);
			this.labelCategory = new Label();
			this.labelCategory.AutoSize = true;
			this.labelCategory.Location = new Point(13, 15);
			this.labelCategory.Text = "Kategorie:";
			this.comboBoxCategory = new ComboBox();
			this.comboBoxCategory.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxCategory.Location = new Point(75, 12);
			this.comboBoxCategory.Size = new Size(597, 21);
			this.comboBoxCategory.TabIndex = 0;
			this.comboBoxCategory.SelectedIndexChanged += new EventHandler(this.comboBoxCategory_SelectedIndexChanged);
			this.topPanel.Controls.Add(this.labelCategory);
			this.topPanel.Controls.Add(this.comboBoxCategory);

			this.dataGridView = new DataGridView();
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
			this.dataGridView.TabIndex = 1;
			this.dataGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);

			this.buttonPanel = new Panel();
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Size = new Size(684, 31);
			this.addButton = AddButton("Hinzufügen", 358, new EventHandler(this.addButton_Click));
			this.editButton = AddButton("Bearbeiten", 439, new EventHandler(this.editButton_Click));
			this.deleteButton = AddButton("Löschen", 520, new EventHandler(this.deleteButton_Click));
			this.closeButton = AddButton("Schliessen", 601, new EventHandler(this.closeButton_Click));
			this.closeButton.DialogResult = DialogResult.Cancel;

			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.buttonPanel);
			this.Controls.Add(this.topPanel);
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.closeButton;
			this.ClientSize = new Size(684, 461);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReportFieldsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Berichtsfelder";
			this.Load += new EventHandler(this.ReportFieldsDialog_Load);
			this.ResumeLayout(false);
		}
	}
}
