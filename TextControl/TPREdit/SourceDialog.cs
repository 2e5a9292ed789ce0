/*
 * Edits one Source of a Field. The constructor fills the three text boxes from the source, and
 * okButton_Click checks them before writing them into that source or into a new one appended to
 * field.sources. Nothing changes until every check passes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog for one data source of a field: the data kind, its name and the column from which the
	/// field takes its value for that data kind. With a null source OK adds a new source to
	/// the field, otherwise the source is changed in place. The caller refills its list from
	/// field.sources after OK.
	/// </summary>
	public class SourceDialog : Form
	{
		private Field field;
		/// <summary>
		/// This is null in add mode until OK succeeds; from then on it refers to the newly added
		/// source.
		/// </summary>
		private Source source;

		private Label labelField;
		private Label labelDatakind;
		private TextBox textBoxDatakind;
		private Label labelDatakindName;
		private TextBox textBoxDatakindName;
		private Label labelColumn;
		private TextBox textBoxColumn;
		private Panel buttonPanel;
		private Button okButton;
		private Button cancelButton;

		public SourceDialog(Field field, Source source, bool readOnly)
		{
			this.field = field;
			this.source = source;
			InitializeComponent();

			this.labelField.Text = "Feld: " + field.name;
			if (source != null)
			{
				textBoxDatakind.Text = source.datakind.ToString();
				textBoxDatakindName.Text = source.datakindname;
				textBoxColumn.Text = source.column;
			}
			textBoxDatakind.ReadOnly = readOnly;
			textBoxDatakindName.ReadOnly = readOnly;
			textBoxColumn.ReadOnly = readOnly;
			okButton.Visible = !readOnly;
			// In read-only mode OK is hidden and the cancel button closes the dialog.
			cancelButton.Text = readOnly ? "Schliessen" : "Abbrechen";
			this.Text = source == null ? "Datenquelle hinzufügen" : "Datenquelle";
		}

		/// <summary>
		/// The checks run in order (data kind number, uniqueness, column) and only the first
		/// failure is shown. For example, "12a" fails to parse before the column is looked at.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			long datakind;
			string column = textBoxColumn.Text.Trim();
			string message = null;
			if (!long.TryParse(textBoxDatakind.Text.Trim(), out datakind))
			{
				message = "Bitte geben Sie eine gültige Datenart an.";
			}
			else if (field.GetSource(datakind) != null && field.GetSource(datakind) != source)
			{
				// Sources are found by their data kind, so each kind may occur once per field.
				message = string.Format("Das Feld ist bereits mit Datenart {0} verknüpft.", datakind);
			}
			else if (column.Length == 0)
			{
				message = "Bitte geben Sie eine Spalte an.";
			}
			if (message != null)
			{
				MessageBox.Show(message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// DialogResult stays unset, so the dialog remains open with the user's input.
				return;
			}

			// The new source is created only after validation, so a failed OK adds nothing to the
			// field.
			if (source == null)
			{
				source = new Source();
				field.sources.Add(source);
			}
			source.datakind = datakind;
			// The name is not validated and may be empty.
			source.datakindname = textBoxDatakindName.Text.Trim();
			source.column = column;
			this.DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void InitializeComponent()
		{
			this.labelField = new Label();
			this.labelDatakind = new Label();
			this.textBoxDatakind = new TextBox();
			this.labelDatakindName = new Label();
			this.textBoxDatakindName = new TextBox();
			this.labelColumn = new Label();
			this.textBoxColumn = new TextBox();
			this.buttonPanel = new Panel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();

			this.labelField.AutoSize = true;
			this.labelField.Location = new Point(13, 13);
			this.labelField.Name = "labelField";
			this.labelDatakind.AutoSize = true;
			this.labelDatakind.Location = new Point(13, 43);
			this.labelDatakind.Text = "Datenart:";
			this.textBoxDatakind.Location = new Point(100, 40);
			this.textBoxDatakind.Name = "textBoxDatakind";
			this.textBoxDatakind.Size = new Size(80, 20);
			this.textBoxDatakind.TabIndex = 0;
			this.labelDatakindName.AutoSize = true;
			this.labelDatakindName.Location = new Point(13, 69);
			this.labelDatakindName.Text = "Bezeichnung:";
			this.textBoxDatakindName.Location = new Point(100, 66);
			this.textBoxDatakindName.Name = "textBoxDatakindName";
			this.textBoxDatakindName.Size = new Size(260, 20);
			this.textBoxDatakindName.TabIndex = 1;
			this.labelColumn.AutoSize = true;
			this.labelColumn.Location = new Point(13, 95);
			this.labelColumn.Text = "Spalte:";
			this.textBoxColumn.Location = new Point(100, 92);
			this.textBoxColumn.Name = "textBoxColumn";
			this.textBoxColumn.Size = new Size(260, 20);
			this.textBoxColumn.TabIndex = 2;

			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Controls.Add(this.cancelButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new Size(374, 31);
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Location = new Point(210, 5);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(291, 5);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Abbrechen";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(374, 161);
			this.Controls.Add(this.labelField);
			this.Controls.Add(this.labelDatakind);
			this.Controls.Add(this.textBoxDatakind);
			this.Controls.Add(this.labelDatakindName);
			this.Controls.Add(this.textBoxDatakindName);
			this.Controls.Add(this.labelColumn);
			this.Controls.Add(this.textBoxColumn);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SourceDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Datenquelle";
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
