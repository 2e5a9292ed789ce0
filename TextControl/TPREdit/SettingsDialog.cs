/*
 * Loads the user's local settings into the controls on Load and writes them back only in
 * okButton_Click, so Cancel leaves runtimeConfig.localSettings untouched. Each stored value is
 * read with the configuration's value as its default. The two fonts are edited as copies, which
 * replace the settings' fonts on OK. The layout is built in code by small helpers that place
 * labels, number boxes, buttons and group boxes at fixed pixel positions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using log4net.Core;
using TextControl.Common;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog "Optionen" for the user's local settings: the LocalSettings parameters
	/// the program reads (copy watermark when printing copies, image size limits, log level and log
	/// editor) and the fixed and default fonts. A parameter not yet set shows the value of the
	/// configuration, as its readers fall back to it. OK keeps the values in
	/// runtimeConfig.localSettings and sets the log level at once, as Start does.
	/// </summary>
	public class SettingsDialog : Form
	{
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(SettingsDialog));

		/// <summary>
		/// The four log4net level names, from least to most verbose. These are the only choices the
		/// combo box offers.
		/// </summary>
		private static readonly string[] LEVELS = new string[] { Level.Error.Name, Level.Warn.Name, Level.Info.Name, Level.Debug.Name };

		private RuntimeConfig runtimeConfig;
		private TextControl.Xml.Font fixedFont;
		/// <summary>
		/// Copies made in SettingsDialog_Load; ChooseFont changes them in place, and they reach the
		/// settings only on OK.
		/// </summary>
		private TextControl.Xml.Font defaultFont;

		private CheckBox checkBoxCopyWatermark;
		private NumericUpDown numericImageSizeWarn;
		private NumericUpDown numericImageSizeLinkOnly;
		private ComboBox comboBoxLogLevel;
		private TextBox textBoxLogFileEditor;
		private Label labelFixedFont;
		private Label labelDefaultFont;
		private Panel buttonPanel;
		private Button okButton;
		private Button cancelButton;

		/// <summary>
		/// The data model is not needed: all settings here belong to the user, not the report.
		/// </summary>
		public SettingsDialog(RuntimeConfig runtimeConfig, DataModel dataModel)
		{
			this.runtimeConfig = runtimeConfig;
			InitializeComponent();
		}

		private void SettingsDialog_Load(object sender, EventArgs e)
		{
			TextControl.Xml.LocalSettings settings = runtimeConfig.localSettings;
			checkBoxCopyWatermark.Checked = settings.GetBoolParameter("StartConfig.copyWatermark", runtimeConfig.config.copyWatermark);
			// NumericUpDown rejects values below its Minimum of 0, so a negative stored value is
			// shown as 0, which the group caption calls no limit. For example, -1 is shown as 0.
			numericImageSizeWarn.Value = Math.Max(0, settings.GetLongParameter("AddImage.imageSizeWarn", runtimeConfig.config.imageSizeWarn));
			numericImageSizeLinkOnly.Value = Math.Max(0, settings.GetLongParameter("AddImage.imageSizeLinkOnly", runtimeConfig.config.imageSizeLinkOnly));

			// The items are added in Load, which runs once per form, so they are not duplicated.
			comboBoxLogLevel.Items.AddRange(LEVELS);
			string level = settings.GetParameter("System.LogLevel");
			// Array.IndexOf compares with case, so a stored "debug" does not match "DEBUG" and the
			// active level is shown instead. An active level outside the four leaves the selection
			// empty.
			comboBoxLogLevel.SelectedItem = Array.IndexOf(LEVELS, level) >= 0 ? level : LogUtils.GetLogLevel().Name;
			// The "" default keeps the text box from ever receiving null.
			textBoxLogFileEditor.Text = settings.GetParameter("System.LogFileEditor", "");

			// The fonts are edited on copies until OK.
			fixedFont = CopyFont(settings.fixedFont);
			defaultFont = CopyFont(settings.defaultFont);
			ShowFont(labelFixedFont, fixedFont);
			ShowFont(labelDefaultFont, defaultFont);
		}

		private static TextControl.Xml.Font CopyFont(TextControl.Xml.Font font)
		{
			// All eight properties are carried over, so the colours survive even though the dialog
			// never edits them.
			return new TextControl.Xml.Font(font.fontSize, font.fontName, font.bold, font.italic, font.strikeout, font.underline, font.backgroundColor, font.color);
		}

		private static Font ToFont(TextControl.Xml.Font font)
		{
			// Each flag maps to one FontStyle bit, and 0 stands for none; bold plus italic gives
			// Bold | Italic.
			FontStyle style = (font.bold ? FontStyle.Bold : 0) | (font.italic ? FontStyle.Italic : 0)
				| (font.strikeout ? FontStyle.Strikeout : 0) | (font.underline ? FontStyle.Underline : 0);
			// The Font constructor rejects a size of zero or less, so an unset size is shown in
			// the font dialog at 10 pt.
			return new Font(font.fontName, font.fontSize > 0 ? font.fontSize : 10, style);
		}

		private static void ShowFont(Label label, TextControl.Xml.Font font)
		{
			// Only bold and italic are named in the label, e.g. "Arial, 10 pt, fett"; strikeout
			// and underline are not.
			label.Text = string.Format("{0}, {1} pt{2}{3}", font.fontName, font.fontSize, font.bold ? ", fett" : "", font.italic ? ", kursiv" : "");
		}

		/// <summary>
		/// Name, size and style come from the font dialog; the colours stay.
		/// </summary>
		private void ChooseFont(TextControl.Xml.Font font, Label label)
		{
			using (FontDialog dialog = new FontDialog())
			{
				dialog.Font = ToFont(font);
				// ShowEffects offers strikeout and underline, which are copied back below.
				dialog.ShowEffects = true;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					font.fontName = dialog.Font.Name;
					// The size is rounded to whole points with Math.Round's default rounding to
					// even: 10.5 becomes 10 and 11.5 becomes 12.
					font.fontSize = (int)Math.Round(dialog.Font.SizeInPoints);
					font.bold = dialog.Font.Bold;
					font.italic = dialog.Font.Italic;
					font.strikeout = dialog.Font.Strikeout;
					font.underline = dialog.Font.Underline;
					ShowFont(label, font);
				}
			}
		}

		private void buttonFixedFont_Click(object sender, EventArgs e)
		{
			ChooseFont(fixedFont, labelFixedFont);
		}

		private void buttonDefaultFont_Click(object sender, EventArgs e)
		{
			ChooseFont(defaultFont, labelDefaultFont);
		}

		private void buttonLogFileEditor_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = "Editor für die Protokolldatei";
				dialog.Filter = "Programme (*.exe)|*.exe|Alle Dateien (*.*)|*.*";
				// The dialog starts at the editor path already entered.
				dialog.FileName = textBoxLogFileEditor.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					textBoxLogFileEditor.Text = dialog.FileName;
				}
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			TextControl.Xml.LocalSettings settings = runtimeConfig.localSettings;
			settings.SetBoolParameter("StartConfig.copyWatermark", checkBoxCopyWatermark.Checked);
			// The decimal value is at most 999999999999, so the cast to long cannot overflow.
			settings.SetLongParameter("AddImage.imageSizeWarn", (long)numericImageSizeWarn.Value);
			settings.SetLongParameter("AddImage.imageSizeLinkOnly", (long)numericImageSizeLinkOnly.Value);
			// The path is stored trimmed; an empty box stores "".
			settings.SetParameter("System.LogFileEditor", textBoxLogFileEditor.Text.Trim());
			// Nothing is selected when the active level is none of the four.
			if (comboBoxLogLevel.SelectedItem != null)
			{
				settings.SetParameter("System.LogLevel", (string)comboBoxLogLevel.SelectedItem);
				// The level is applied at once as well as stored for the next start.
				LogUtils.SetLogLevel((string)comboBoxLogLevel.SelectedItem);
			}
			// The edited copies replace the settings' fonts; later edits in a new dialog work on
			// fresh copies.
			settings.fixedFont = fixedFont;
			settings.defaultFont = defaultFont;
			LOGGER.Debug("Lokale Einstellungen übernommen");
			this.DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			// The font copies and all control values are dropped, and the settings stay as they
			// were.
			this.DialogResult = DialogResult.Cancel;
		}

		private static Label AddLabel(Control parent, string text, int x, int y)
		{
			Label label = new Label();
			label.AutoSize = true;
			// The label is moved 3 pixels down so its text lines up with a 20-pixel control placed
			// at the same y.
			label.Location = new Point(x, y + 3);
			label.Text = text;
			parent.Controls.Add(label);
			return label;
		}

		private static NumericUpDown AddNumeric(Control parent, int x, int y)
		{
			NumericUpDown numeric = new NumericUpDown();
			numeric.Location = new Point(x, y);
			numeric.Size = new Size(120, 20);
			numeric.Maximum = 999999999999;
			// Each arrow click changes the value by 1024 bytes.
			numeric.Increment = 1024;
			numeric.ThousandsSeparator = true;
			parent.Controls.Add(numeric);
			return numeric;
		}

		private static Button AddButton(Control parent, string text, int x, int y, int width, EventHandler click)
		{
			Button button = new Button();
			button.Location = new Point(x, y);
			button.Size = new Size(width, 23);
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			button.Click += click;
			parent.Controls.Add(button);
			return button;
		}

		/// <summary>
		/// Each group sits at x 12 and is 440 wide, leaving 12 pixels on each side of the 464-pixel
		/// client area. The groups at y 12, 70, 154 and 238 keep 8-pixel gaps, e.g. 12 + 50 + 8 =
		/// 70.
		/// </summary>
		private static GroupBox AddGroup(Control parent, string text, int y, int height)
		{
			GroupBox groupBox = new GroupBox();
			groupBox.Location = new Point(12, y);
			groupBox.Size = new Size(440, height);
			groupBox.Text = text;
			parent.Controls.Add(groupBox);
			return groupBox;
		}

		/// <summary>
		/// The last group ends at 238 + 76 = 314, above the 31-pixel button panel, which starts at
		/// 357 - 31 = 326.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			GroupBox groupBoxPrint = AddGroup(this, "Drucken", 12, 50);
			this.checkBoxCopyWatermark = new CheckBox();
			this.checkBoxCopyWatermark.AutoSize = true;
			this.checkBoxCopyWatermark.Location = new Point(12, 21);
			this.checkBoxCopyWatermark.Text = "Kopien mit dem Wasserzeichen \"Kopie\" kennzeichnen";
			this.checkBoxCopyWatermark.UseVisualStyleBackColor = true;
			groupBoxPrint.Controls.Add(this.checkBoxCopyWatermark);

			GroupBox groupBoxImage = AddGroup(this, "Bilder einfügen (Grösse in Byte, 0 = ohne Grenze)", 70, 76);
			AddLabel(groupBoxImage, "Warnung ab:", 12, 20);
			this.numericImageSizeWarn = AddNumeric(groupBoxImage, 190, 20);
			AddLabel(groupBoxImage, "Nur als Verknüpfung ab:", 12, 46);
			this.numericImageSizeLinkOnly = AddNumeric(groupBoxImage, 190, 46);

			GroupBox groupBoxLog = AddGroup(this, "Protokoll", 154, 76);
			AddLabel(groupBoxLog, "Log-Level beim Start:", 12, 20);
			this.comboBoxLogLevel = new ComboBox();
			this.comboBoxLogLevel.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLogLevel.Location = new Point(190, 20);
			this.comboBoxLogLevel.Size = new Size(120, 21);
			groupBoxLog.Controls.Add(this.comboBoxLogLevel);
			AddLabel(groupBoxLog, "Editor für die Protokolldatei:", 12, 46);
			this.textBoxLogFileEditor = new TextBox();
			this.textBoxLogFileEditor.Location = new Point(190, 46);
			this.textBoxLogFileEditor.Size = new Size(205, 20);
			groupBoxLog.Controls.Add(this.textBoxLogFileEditor);
			AddButton(groupBoxLog, "...", 401, 45, 27, new EventHandler(this.buttonLogFileEditor_Click));

			GroupBox groupBoxFont = AddGroup(this, "Schriften", 238, 76);
			AddLabel(groupBoxFont, "Feste Schrift:", 12, 20);
			this.labelFixedFont = AddLabel(groupBoxFont, "", 190, 20);
			AddButton(groupBoxFont, "...", 401, 19, 27, new EventHandler(this.buttonFixedFont_Click));
			AddLabel(groupBoxFont, "Standardschrift:", 12, 46);
			this.labelDefaultFont = AddLabel(groupBoxFont, "", 190, 46);
			AddButton(groupBoxFont, "...", 401, 45, 27, new EventHandler(this.buttonDefaultFont_Click));

			this.buttonPanel = new Panel();
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Size = new Size(464, 31);
			this.okButton = AddButton(this.buttonPanel, "OK", 296, 5, 75, new EventHandler(this.okButton_Click));
			this.cancelButton = AddButton(this.buttonPanel, "Abbrechen", 377, 5, 75, new EventHandler(this.cancelButton_Click));
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.Controls.Add(this.buttonPanel);

			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(464, 357);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Optionen";
			this.Load += new EventHandler(this.SettingsDialog_Load);
			this.ResumeLayout(false);
		}
	}
}
