/*
 * Shows the running assembly's name, version and file time plus the word-processing version in a
 * fixed dialog; the constructor fills the labels after InitializeComponent has created them.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog "Über...": Programmname, Version und Erstellungsdatum des Programms (wie Start.cs sie
	/// protokolliert) und die Version der Textverarbeitung.
	/// </summary>
	public class AboutBox : Form
	{
		private Label labelProduct;
		private Label labelVersion;
		private Label labelDate;
		private Label labelTextVersion;
		private Panel buttonPanel;
		private Button okButton;

		public AboutBox()
		{
			InitializeComponent();

			Assembly assembly = Assembly.GetExecutingAssembly();
			string name = assembly.GetName().Name;
			this.Text = "Über " + name;
			this.labelProduct.Text = name;
			this.labelVersion.Text = "Version: " + assembly.GetName().Version.ToString();
			// The date is the last write time of the assembly file, formatted "g", the current
			// culture's short date and time.
			this.labelDate.Text = "Erstellt: " + new FileInfo(assembly.Location).LastWriteTime.ToString("g");
			this.labelTextVersion.Text = "Textverarbeitung: " + GetTextVersion();
		}

		/// <summary>
		/// Reads the version like Start.execute does, with a temporary ServerTextControl that is
		/// disposed at once.
		/// </summary>
		private static string GetTextVersion()
		{
			TXTextControl.ServerTextControl serverTextControl = new TXTextControl.ServerTextControl();
			serverTextControl.Create();
			TXTextControl.VersionInfo versionInfo = serverTextControl.GetVersionInfo();
			serverTextControl.Dispose();
			return string.Format("{0}, {1}, {2} - {3}", versionInfo.Major, versionInfo.Minor, versionInfo.ServicePack, versionInfo.Level);
		}

		/// <summary>
		/// okButton is both AcceptButton and CancelButton and carries DialogResult.OK, so Enter,
		/// Escape and a click all close the dialog with OK.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelProduct = new Label();
			this.labelVersion = new Label();
			this.labelDate = new Label();
			this.labelTextVersion = new Label();
			this.buttonPanel = new Panel();
			this.okButton = new Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();

			this.labelProduct.AutoSize = true;
			this.labelProduct.Font = new Font(this.Font.FontFamily, 12F, FontStyle.Bold);
			this.labelProduct.Location = new Point(13, 13);
			this.labelProduct.Name = "labelProduct";
			this.labelVersion.AutoSize = true;
			this.labelVersion.Location = new Point(15, 45);
			this.labelVersion.Name = "labelVersion";
			this.labelDate.AutoSize = true;
			this.labelDate.Location = new Point(15, 67);
			this.labelDate.Name = "labelDate";
			this.labelTextVersion.AutoSize = true;
			this.labelTextVersion.Location = new Point(15, 89);
			this.labelTextVersion.Name = "labelTextVersion";

			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new Size(334, 31);
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(251, 5);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;

			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.okButton;
			this.ClientSize = new Size(334, 151);
			this.Controls.Add(this.labelProduct);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelDate);
			this.Controls.Add(this.labelTextVersion);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Über";
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
