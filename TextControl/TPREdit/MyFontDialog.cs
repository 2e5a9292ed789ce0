/*
 * Edits a font and colour handed in through the Font and Color properties. The Load handler copies
 * them into the controls: the family is added to the list if absent, and the size is clamped to
 * the spin box range of 1 to 500. Every control change ends in UpdatePreview, which builds a
 * preview font of at most 36 pt. The colour is kept in panelColor's BackColor until OK. OK builds
 * the final font at full size and copies the panel colour. Cancel leaves both properties as the
 * caller set them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog that chooses the font and colour of the watermark text. Unlike the system font
	/// dialog it offers any colour and sizes up to 500 pt. The caller sets Font and Color before
	/// ShowDialog and reads them after OK.
	/// </summary>
	public class MyFontDialog : Form
	{
		/// <summary>
		/// These defaults apply when the caller sets nothing before ShowDialog.
		/// </summary>
		private Font font = Control.DefaultFont;
		private Color color = Color.Black;

		private Label labelFamily;
		private ComboBox comboBoxFamily;
		private Label labelSize;
		private NumericUpDown numericUpDownSize;
		private Label labelStyle;
		private CheckBox checkBoxBold;
		private CheckBox checkBoxItalic;
		private CheckBox checkBoxUnderline;
		private CheckBox checkBoxStrikeout;
		private Label labelColor;
		private Panel panelColor;
		private Button buttonColor;
		private GroupBox groupBoxPreview;
		private Label labelPreview;
		private Panel buttonPanel;
		private Button okButton;
		private Button cancelButton;

		public MyFontDialog()
		{
			InitializeComponent();
			// The combo is sorted, so families appear alphabetically whatever order they come in.
			foreach (FontFamily family in FontFamily.Families)
			{
				comboBoxFamily.Items.Add(family.Name);
			}
		}

		/// <summary>
		/// The chosen font. Hides Form.Font, so the dialog keeps its own font and layout.
		/// </summary>
		public new Font Font
		{
			get { return font; }
			set { font = value; }
		}

		/// <summary>
		/// The chosen text colour.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		private void MyFontDialog_Load(object sender, EventArgs e)
		{
			string family = font.FontFamily.Name;
			// SelectedItem only takes a value the list holds. Adding a family that is not
			// installed keeps it selectable.
			if (!comboBoxFamily.Items.Contains(family))
			{
				comboBoxFamily.Items.Add(family);
			}
			comboBoxFamily.SelectedItem = family;
			// NumericUpDown rejects values outside its range, so the size is clamped first: 700 pt
			// becomes 500 and 0.5 pt becomes 1.
			numericUpDownSize.Value = Math.Max(numericUpDownSize.Minimum, Math.Min(numericUpDownSize.Maximum, (decimal)font.SizeInPoints));
			checkBoxBold.Checked = font.Bold;
			checkBoxItalic.Checked = font.Italic;
			checkBoxUnderline.Checked = font.Underline;
			checkBoxStrikeout.Checked = font.Strikeout;
			panelColor.BackColor = color;
			UpdatePreview();
		}

		private Font CreateFont(float size)
		{
			FontStyle style = FontStyle.Regular;
			if (checkBoxBold.Checked) style |= FontStyle.Bold;
			if (checkBoxItalic.Checked) style |= FontStyle.Italic;
			if (checkBoxUnderline.Checked) style |= FontStyle.Underline;
			if (checkBoxStrikeout.Checked) style |= FontStyle.Strikeout;
			// The size is always given in points, whatever unit the caller's font used.
			return new Font((string)comboBoxFamily.SelectedItem, size, style, GraphicsUnit.Point);
		}

		/// <summary>
		/// The preview is capped at 36 pt so that it fits its box.
		/// </summary>
		private void UpdatePreview()
		{
			// Font_Changed is wired before Value is set to 10 in InitializeComponent, so this runs
			// once with no family selected yet.
			if (comboBoxFamily.SelectedItem == null)
			{
				return;
			}
			labelPreview.Font = CreateFont(Math.Min(36F, (float)numericUpDownSize.Value));
			// The panel colour is the one source of the colour until OK copies it out.
			labelPreview.ForeColor = panelColor.BackColor;
		}

		private void Font_Changed(object sender, EventArgs e)
		{
			UpdatePreview();
		}

		private void buttonColor_Click(object sender, EventArgs e)
		{
			ColorDialog colorDialog = new ColorDialog();
			colorDialog.AnyColor = true;
			colorDialog.FullOpen = true;
			colorDialog.Color = panelColor.BackColor;
			if (colorDialog.ShowDialog(this) == DialogResult.OK)
			{
				panelColor.BackColor = colorDialog.Color;
				UpdatePreview();
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// The full size is used here: at 120 pt the preview shows 36 pt, but Font gets 120.
			font = CreateFont((float)numericUpDownSize.Value);
			color = panelColor.BackColor;
			this.DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void InitializeComponent()
		{
			this.labelFamily = new Label();
			this.comboBoxFamily = new ComboBox();
			this.labelSize = new Label();
			this.numericUpDownSize = new NumericUpDown();
			this.labelStyle = new Label();
			this.checkBoxBold = new CheckBox();
			this.checkBoxItalic = new CheckBox();
			this.checkBoxUnderline = new CheckBox();
			this.checkBoxStrikeout = new CheckBox();
			this.labelColor = new Label();
			this.panelColor = new Panel();
			this.buttonColor = new Button();
			this.groupBoxPreview = new GroupBox();
			this.labelPreview = new Label();
			this.buttonPanel = new Panel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSize)).BeginInit();
			this.groupBoxPreview.SuspendLayout();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();

			this.labelFamily.AutoSize = true;
			this.labelFamily.Location = new Point(13, 15);
			this.labelFamily.Text = "Schriftart:";
			this.comboBoxFamily.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxFamily.Location = new Point(100, 12);
			this.comboBoxFamily.Name = "comboBoxFamily";
			this.comboBoxFamily.Size = new Size(250, 21);
			this.comboBoxFamily.Sorted = true;
			this.comboBoxFamily.TabIndex = 0;
			this.comboBoxFamily.SelectedIndexChanged += new EventHandler(this.Font_Changed);

			this.labelSize.AutoSize = true;
			this.labelSize.Location = new Point(13, 43);
			this.labelSize.Text = "Größe (pt):";
			this.numericUpDownSize.DecimalPlaces = 1;
			this.numericUpDownSize.Location = new Point(100, 41);
			this.numericUpDownSize.Maximum = 500;
			this.numericUpDownSize.Minimum = 1;
			this.numericUpDownSize.Name = "numericUpDownSize";
			this.numericUpDownSize.Size = new Size(80, 20);
			this.numericUpDownSize.TabIndex = 1;
			this.numericUpDownSize.TextAlign = HorizontalAlignment.Right;
			this.numericUpDownSize.Value = 10;
			this.numericUpDownSize.ValueChanged += new EventHandler(this.Font_Changed);

			this.labelStyle.AutoSize = true;
			this.labelStyle.Location = new Point(13, 71);
			this.labelStyle.Text = "Schriftschnitt:";
			this.checkBoxBold.AutoSize = true;
			this.checkBoxBold.Location = new Point(100, 70);
			this.checkBoxBold.Name = "checkBoxBold";
			this.checkBoxBold.TabIndex = 2;
			this.checkBoxBold.Text = "Fett";
			this.checkBoxBold.CheckedChanged += new EventHandler(this.Font_Changed);
			this.checkBoxItalic.AutoSize = true;
			this.checkBoxItalic.Location = new Point(160, 70);
			this.checkBoxItalic.Name = "checkBoxItalic";
			this.checkBoxItalic.TabIndex = 3;
			this.checkBoxItalic.Text = "Kursiv";
			this.checkBoxItalic.CheckedChanged += new EventHandler(this.Font_Changed);
			this.checkBoxUnderline.AutoSize = true;
			this.checkBoxUnderline.Location = new Point(100, 93);
			this.checkBoxUnderline.Name = "checkBoxUnderline";
			this.checkBoxUnderline.TabIndex = 4;
			this.checkBoxUnderline.Text = "Unterstrichen";
			this.checkBoxUnderline.CheckedChanged += new EventHandler(this.Font_Changed);
			this.checkBoxStrikeout.AutoSize = true;
			this.checkBoxStrikeout.Location = new Point(210, 93);
			this.checkBoxStrikeout.Name = "checkBoxStrikeout";
			this.checkBoxStrikeout.TabIndex = 5;
			this.checkBoxStrikeout.Text = "Durchgestrichen";
			this.checkBoxStrikeout.CheckedChanged += new EventHandler(this.Font_Changed);

			this.labelColor.AutoSize = true;
			this.labelColor.Location = new Point(13, 124);
			this.labelColor.Text = "Farbe:";
			this.panelColor.BorderStyle = BorderStyle.FixedSingle;
			this.panelColor.Location = new Point(100, 120);
			this.panelColor.Name = "panelColor";
			this.panelColor.Size = new Size(70, 23);
			this.buttonColor.Location = new Point(176, 120);
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.Size = new Size(90, 23);
			this.buttonColor.TabIndex = 6;
			this.buttonColor.Text = "Auswählen...";
			this.buttonColor.UseVisualStyleBackColor = true;
			this.buttonColor.Click += new EventHandler(this.buttonColor_Click);

			this.labelPreview.Dock = DockStyle.Fill;
			this.labelPreview.Name = "labelPreview";
			this.labelPreview.Text = "AaBbYyZz";
			this.labelPreview.TextAlign = ContentAlignment.MiddleCenter;
			this.groupBoxPreview.Controls.Add(this.labelPreview);
			this.groupBoxPreview.Location = new Point(13, 155);
			this.groupBoxPreview.Name = "groupBoxPreview";
			this.groupBoxPreview.Size = new Size(337, 90);
			this.groupBoxPreview.Text = "Vorschau";

			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Controls.Add(this.cancelButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new Size(364, 31);
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Location = new Point(200, 5);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(281, 5);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Abbrechen";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(364, 291);
			this.Controls.Add(this.labelFamily);
			this.Controls.Add(this.comboBoxFamily);
			this.Controls.Add(this.labelSize);
			this.Controls.Add(this.numericUpDownSize);
			this.Controls.Add(this.labelStyle);
			this.Controls.Add(this.checkBoxBold);
			this.Controls.Add(this.checkBoxItalic);
			this.Controls.Add(this.checkBoxUnderline);
			this.Controls.Add(this.checkBoxStrikeout);
			this.Controls.Add(this.labelColor);
			this.Controls.Add(this.panelColor);
			this.Controls.Add(this.buttonColor);
			this.Controls.Add(this.groupBoxPreview);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MyFontDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Schriftart";
			this.Load += new EventHandler(this.MyFontDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSize)).EndInit();
			this.groupBoxPreview.ResumeLayout(false);
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
