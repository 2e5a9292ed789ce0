using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog zur Anzeige von Fehlern: oben die Meldungszeilen, darunter die Einzelheiten
	/// (z.B. die Fehlerliste des Datenmodells) in einem schreibgeschützten Textfeld.
	/// </summary>
	public class FailureDetailsDialog : Form
	{
		private Label labelMessage;
		private TextBox textBoxDetails;
		private Panel buttonPanel;
		private Button okButton;

		/// <summary>
		/// Konstruktor mit Titel, Meldungszeilen und Einzelheiten.
		/// </summary>
		public FailureDetailsDialog(string title, string[] lines, List<string> details)
		{
			InitializeComponent();
			this.Text = title;
			this.labelMessage.Text = String.Join(Environment.NewLine, lines ?? new string[0]);
			// The details are copied now: callers often pass a list they clear or refill later. Entries
			// may hold line breaks of their own (e.g. a stack trace).
			if (details != null)
			{
				this.textBoxDetails.Text = String.Join("\n", details).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
			}
			this.ActiveControl = this.okButton;
		}

		private void InitializeComponent()
		{
			this.labelMessage = new Label();
			this.textBoxDetails = new TextBox();
			this.buttonPanel = new Panel();
			this.okButton = new Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.AutoSize = true;
			this.labelMessage.Dock = DockStyle.Top;
			this.labelMessage.Padding = new Padding(12, 12, 12, 12);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.TabIndex = 0;
			// 
			// textBoxDetails
			// 
			this.textBoxDetails.Dock = DockStyle.Fill;
			this.textBoxDetails.Multiline = true;
			this.textBoxDetails.ReadOnly = true;
			this.textBoxDetails.ScrollBars = ScrollBars.Both;
			this.textBoxDetails.WordWrap = false;
			this.textBoxDetails.BackColor = SystemColors.Window;
			this.textBoxDetails.Name = "textBoxDetails";
			this.textBoxDetails.TabIndex = 1;
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new Size(584, 31);
			this.buttonPanel.TabIndex = 2;
			// 
			// okButton
			// 
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(501, 5);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// FailureDetailsDialog
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(584, 361);
			this.Controls.Add(this.textBoxDetails);
			this.Controls.Add(this.buttonPanel);
			this.Controls.Add(this.labelMessage);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Name = "FailureDetailsDialog";
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
