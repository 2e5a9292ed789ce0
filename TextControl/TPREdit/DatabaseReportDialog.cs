/*
 * Shows the stored reports of one file type in a read-only grid and hands back the "Druck" value
 * of the row the user picks. The constructor keeps the config and extension. The Load handler asks
 * External.Database for the table, binds it and weights the columns. OK and a double-click on a
 * row both go through Choose, which reads the bound row, sets reportName and closes the dialog
 * with OK. If loading fails, the error is logged and shown, and the grid keeps whatever it was
 * bound to.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using log4net;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog that chooses a report from the database. It lists the reports of the catalogue
	/// that have a file of the given type (".RLV" or ".RTX") in the file store, and returns the
	/// chosen report file name (column "Druck", e.g. "ABC_R.RLV") in ReportName; the callers strip
	/// its extension.
	/// </summary>
	public class DatabaseReportDialog : Form
	{
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(DatabaseReportDialog));

		private RuntimeConfig runtimeConfig;
		private string extension;
		private string reportName = null;

		private DataGridView dataGridView;
		private Panel buttonPanel;
		private Button okButton;
		private Button cancelButton;

		public DatabaseReportDialog(RuntimeConfig runtimeConfig, string extension)
		{
			this.runtimeConfig = runtimeConfig;
			this.extension = extension;
			InitializeComponent();
			this.Text = string.Format("Bericht aus der Datenbank ({0})", extension);
		}

		/// <summary>
		/// The chosen report, null until OK.
		/// </summary>
		public string ReportName
		{
			get { return reportName; }
		}

		private void DatabaseReportDialog_Load(object sender, EventArgs e)
		{
			try
			{
				// The concrete store (SQLBase or ODBC) is chosen afresh from the config on each
				// load. The type argument is null and only the file type is passed on.
				DataTable table = External.Database.GetDatabase(runtimeConfig).LoadReportData(runtimeConfig, null, extension);
				dataGridView.DataSource = table;
				// In Fill mode the weights split the width 25:50:25, so the description gets half
				// of it. An indexer that finds no such column gives null, and the exception it
				// causes is handled by the catch below.
				dataGridView.Columns["Druck"].FillWeight = 25;
				dataGridView.Columns["Beschreibung"].FillWeight = 50;
				dataGridView.Columns["Systemdruck"].FillWeight = 25;
			}
			catch (Exception ex)
			{
				LOGGER.Error("Berichte der Datenbank konnten nicht gelesen werden", ex);
				MessageBox.Show(string.Format("Die Berichte konnten nicht aus der Datenbank gelesen werden:\n\n{0}", ex.Message), "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// This runs after both success and failure, so the button reflects the rows actually
			// bound.
			okButton.Enabled = dataGridView.RowCount > 0;
			dataGridView.Select();
		}

		private void Choose(DataGridViewRow gridRow)
		{
			// The grid is bound to a DataTable, so each row's DataBoundItem is a DataRowView over
			// the underlying DataRow.
			reportName = (string)((DataRowView)gridRow.DataBoundItem).Row["Druck"];
			LOGGER.DebugFormat("Bericht aus der Datenbank gewählt: {0}", reportName);
			// Setting DialogResult on a form shown with ShowDialog closes it.
			this.DialogResult = DialogResult.OK;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// MultiSelect is off and rows are selected whole, so at most one row is selected here.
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
			this.SuspendLayout();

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
			this.dataGridView.TabIndex = 0;
			this.dataGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);

			this.buttonPanel = new Panel();
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Size = new Size(584, 31);
			this.okButton = new Button();
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Location = new Point(420, 5);
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton = new Button();
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(501, 5);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Abbrechen";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Controls.Add(this.cancelButton);

			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.buttonPanel);
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(584, 411);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DatabaseReportDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Bericht aus der Datenbank";
			this.Load += new EventHandler(this.DatabaseReportDialog_Load);
			this.ResumeLayout(false);
		}
	}
}
