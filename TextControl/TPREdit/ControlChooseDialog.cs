/*
 * The constructor adds one item per control in list order, checked from designVisible. OK copies
 * each check back by index and then closes with OK, while Cancel changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog that chooses the blocks shown as tabs: one check box per block of the report,
	/// checked if the block is shown as a tab (Control.designVisible). OK writes the checks back;
	/// the caller then rebuilds the tabs and the overall view.
	/// </summary>
	public class ControlChooseDialog : Form
	{
		private List<Xml.Control> controls;

		private CheckedListBox checkedListBox;
		private Panel buttonPanel;
		private Button okButton;
		private Button cancelButton;

		public ControlChooseDialog(List<Xml.Control> controls)
		{
			this.controls = controls;
			InitializeComponent();
			foreach (Xml.Control control in controls)
			{
				// The item text is the name alone when the description is empty, else "name -
				// description".
				string text = string.IsNullOrEmpty(control.description) ? control.name : control.name + " - " + control.description;
				checkedListBox.Items.Add(text, control.designVisible);
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// The items were added in the order of the list, so index i is controls[i].
			for (int i = 0; i < controls.Count; i++)
			{
				controls[i].designVisible = checkedListBox.GetItemChecked(i);
			}
			// Set only after the write-back, since okButton carries no DialogResult of its own.
			this.DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void InitializeComponent()
		{
			this.checkedListBox = new CheckedListBox();
			this.buttonPanel = new Panel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();

			this.checkedListBox.CheckOnClick = true;
			this.checkedListBox.Dock = DockStyle.Fill;
			this.checkedListBox.IntegralHeight = false;
			this.checkedListBox.Name = "checkedListBox";
			this.checkedListBox.TabIndex = 0;

			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Controls.Add(this.cancelButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new Size(384, 31);
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Location = new Point(220, 5);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(301, 5);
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
			this.ClientSize = new Size(384, 411);
			this.Controls.Add(this.checkedListBox);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ControlChooseDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Textbausteine anzeigen";
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
