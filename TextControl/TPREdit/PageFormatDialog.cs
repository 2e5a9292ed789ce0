/*
 * Shows one report's page settings in a dialog, lets them be edited, and writes them back into the
 * data model. The constructor keeps the run-time configuration and data model and builds the
 * controls. When the form loads, it picks user or system values for each settings group and fills
 * the numeric fields. It then selects the matching paper format, which also fixes whether width
 * and height can be edited. The format and orientation handlers rewrite or swap width and height
 * as the user changes them, and OK compares each group with the system values before storing it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextControl.TPREdit
{
    /// <summary>
    /// Edits a report's page size, orientation, margins and header/footer distances, all in
    /// millimetres. Values are written into dataModel only when OK is pressed.
    /// </summary>
    public class PageFormatDialog : Form
    {
        // LOGGER ist immer im CurrentClass
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(typeof(PageFormatDialog));

        /// <summary>
        /// A named paper size in millimetres. The name is the text shown in the format list, and
        /// width and height are compared exactly against loaded sizes.
        /// </summary>
        public class PageFormat
        {
            public string name;
            public double width;//mm
            public double height;//mm
            public PageFormat(string name, double width, double height)
            {
                this.name = name;
                this.width = width;
                this.height = height;
            }
        }

        private Panel buttonPanel;
        private Button okButton;
        private Button cancelButton;
        private TabControl tabControl;
        private TabPage commonTabPage;
        private GroupBox groupBox5;
        private GroupBox groupBox2;
        private Label label1;
        private Label label4;
        private Label label7;
        private Label label8;
        private Label label5;
        private NumericUpDown marginLeft;
        private NumericUpDown marginTop;
        private Label label9;
        private Label label10;
        private NumericUpDown marginRight;
        private NumericUpDown marginBottom;
        private Label label11;
        private Label label12;
        private GroupBox groupBox1;
        private Label label13;
        private Label label14;
        private NumericUpDown firstFooterDistance;
        private NumericUpDown firstHeaderDistance;
        private Label label15;
        private Label label16;
        private Label label17;
        private Label label18;
        private NumericUpDown footerDistance;
        private NumericUpDown headerDistance;
        private Label label19;
        private Label label20;
        private ComboBox comboBoxFormat;
        private Label label2;
        private Label label3;
        private NumericUpDown height;
        private Label label21;
        private NumericUpDown width;
        private Label label6;
        private RadioButton radioButtonQuer;
        private RadioButton radioButtonHoch;

        /// <summary>
        /// The last entry must stay the custom one. Its index, pageFormats.Length - 1, marks a
        /// user-defined size, and its 0 x 0 size is never copied into the fields.
        /// </summary>
        public PageFormat[] pageFormats = new PageFormat[] {
            new PageFormat("A1 (594 x 841mm)", 594, 841),
            new PageFormat("A2 (420 x 594mm)", 420, 594),
            new PageFormat("A3 (297 x 420mm)", 297, 420),
            new PageFormat("A4 (210 x 297mm)", 210, 297),
            new PageFormat("A5 (148 x 210mm)", 148, 210),
            new PageFormat("B4 (257 x 364mm)", 257, 364),
            new PageFormat("B5 (182 x 257mm)", 182, 257),
            new PageFormat("C4 (229 x 324mm)", 229, 324),
            new PageFormat("C5 (162 x 229mm)", 162, 229),
            new PageFormat("C6 (114 x 162mm)", 114, 162),
            new PageFormat("Executive (7,5 x 10,5 in)", 184, 267),
            new PageFormat("Legal (8,5 x 14 in)", 216, 356),
            new PageFormat("Letter (8,5 x 11 in)", 216, 279),
            new PageFormat("Benutzer", 0, 0),
        };

        /// <summary>
        /// Its editMode decides user mode (below Entwickler) or advanced mode, in both Load and OK.
        /// </summary>
        private RuntimeConfig runtimeConfig = null;
        /// <summary>
        /// UserReport holds a User and a System page. Load and OK both dereference it, so it must
        /// be non-null before the form loads.
        /// </summary>
        private DataModel dataModel = null;

        /// <summary>
        /// Released in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The two arguments are only stored here and are first read when the form loads.
        /// </summary>
        public PageFormatDialog(RuntimeConfig runtimeConfig, DataModel dataModel)
        {
            this.runtimeConfig = runtimeConfig;
            this.dataModel = dataModel;
            InitializeComponent();
        }

        private void PageFormatDialog_Load(object sender, EventArgs e)
        {
            // Clearing first stops a second load from adding the names twice. Items are appended
            // in table order, so a list index equals a pageFormats index, and both handlers rely
            // on that.
            comboBoxFormat.Items.Clear();
            for (int i = 0; i < pageFormats.Length; i++)
            {
                comboBoxFormat.Items.Add(pageFormats[i].name);
            }

            // Any edit mode below Entwickler counts as user mode.
            bool userMode = runtimeConfig.editMode < Config.EditMode.Entwickler;
            // This new Page is only a holder for the chosen groups. It points at the model's
            // objects and is never stored, so loading changes nothing in the model.
            TextControl.Xml.Page pageUser = new TextControl.Xml.Page();
            // In user mode, size, margin and header/footer distances each fall back to the system
            // value on their own, whenever that user group is null.
            pageUser.size = (userMode && dataModel.UserReport.User.format.page.size != null) ? dataModel.UserReport.User.format.page.size : dataModel.UserReport.System.format.page.size;
            pageUser.margin = (userMode && dataModel.UserReport.User.format.page.margin != null) ? dataModel.UserReport.User.format.page.margin : dataModel.UserReport.System.format.page.margin;
            pageUser.headerFooterDistance = (userMode && dataModel.UserReport.User.format.page.headerFooterDistance != null) ? dataModel.UserReport.User.format.page.headerFooterDistance : dataModel.UserReport.System.format.page.headerFooterDistance;

            // The orientation is set before the size fields on purpose. Checking a radio button
            // runs its handler, which swaps whatever width and height are showing. Doing it first
            // means the swap acts on the designer defaults, and the loaded size then overwrites
            // the result. Reversed, a loaded size would come out flipped.
            radioButtonHoch.Checked = pageUser.size.width <= pageUser.size.height;
            // A square size, where width equals height, counts as portrait.
            radioButtonQuer.Checked = pageUser.size.width > pageUser.size.height;
            // Each field's Minimum is 0 and its Maximum is 1000, so a stored value outside 0 to
            // 1000 mm makes setting Value throw.
            width.Value = Convert.ToDecimal(pageUser.size.width);
            height.Value = Convert.ToDecimal(pageUser.size.height);
            marginTop.Value = Convert.ToDecimal(pageUser.margin.top);
            marginRight.Value = Convert.ToDecimal(pageUser.margin.right);
            marginBottom.Value = Convert.ToDecimal(pageUser.margin.bottom);
            marginLeft.Value = Convert.ToDecimal(pageUser.margin.left);
            headerDistance.Value = Convert.ToDecimal(pageUser.headerFooterDistance.headerDistance);
            footerDistance.Value = Convert.ToDecimal(pageUser.headerFooterDistance.footerDistance);
            firstHeaderDistance.Value = Convert.ToDecimal(pageUser.headerFooterDistance.firstPageHeaderDistance);
            firstFooterDistance.Value = Convert.ToDecimal(pageUser.headerFooterDistance.firstPageFooterDistance);

            // -1 means no table entry matched, in either orientation.
            int selIdx = -1;
            for (int i = 0; i < pageFormats.Length; i++)
            {
                // A size matches a format in either orientation, so 297 x 210 selects A4. The
                // comparison is exact, so 210.5 x 297 falls through to the custom entry.
                if (pageFormats[i].width == pageUser.size.width && pageFormats[i].height == pageUser.size.height ||
                    pageFormats[i].width == pageUser.size.height && pageFormats[i].height == pageUser.size.width)
                {
                    selIdx = i;
                    break;
                }
            }

            if (selIdx == -1)
                selIdx = pageFormats.Length - 1;
            // Setting SelectedIndex runs comboBoxFormat_SelectedIndexChanged. For a standard
            // format it rewrites width and height from the table in the current orientation, which
            // gives back the same size that was found. For the custom entry the loaded size stays
            // as it is.
            comboBoxFormat.SelectedIndex = selIdx;

            // Sets the same enabled state the format handler set, so width and height are editable
            // only for the custom entry.
            bool userDefined = selIdx == pageFormats.Length - 1;
            width.Enabled = userDefined;
            height.Enabled = userDefined;

            // The top margin has TabIndex 0, so input starts in the first field of the tab order.
            marginTop.Select();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // pageSystem and pageUser are live references into the model. Assigning their members
            // below changes the report directly.
            TextControl.Xml.Page pageSystem = dataModel.UserReport.System.format.page;
            bool userMode = runtimeConfig.editMode < Config.EditMode.Entwickler;
            TextControl.Xml.Page pageUser = dataModel.UserReport.User.format.page;

            // In user mode, a size equal to the system size clears the user override, so later
            // changes to the system value still apply. Only differing values are stored as the
            // user's own. In advanced mode the system values are written directly, and nothing is
            // written when they are unchanged.
            if (pageSystem.size.width == Convert.ToDouble(width.Value) && pageSystem.size.height == Convert.ToDouble(height.Value))
            {
                if (userMode)
                    pageUser.size = null;
            }
            else
            {
                if (userMode)
                    pageUser.size = new TextControl.Xml.Size(Convert.ToDouble(width.Value), Convert.ToDouble(height.Value));
                else
                    pageSystem.size = new TextControl.Xml.Size(Convert.ToDouble(width.Value), Convert.ToDouble(height.Value));
            }

            // A margin group counts as unchanged only when all four sides equal the system sides
            // after conversion to double.
            if (pageSystem.margin.top == Convert.ToDouble(marginTop.Value) && pageSystem.margin.bottom == Convert.ToDouble(marginBottom.Value) &&
                pageSystem.margin.left == Convert.ToDouble(marginLeft.Value) && pageSystem.margin.right == Convert.ToDouble(marginRight.Value))
            {
                if (userMode)
                    pageUser.margin = null;
            }
            else
            {
                // The Margin constructor takes left, top, right, bottom, which differs from the
                // order of the comparison above. Keep that order when editing.
                if (userMode)
                    pageUser.margin = new TextControl.Xml.Margin(Convert.ToDouble(marginLeft.Value), Convert.ToDouble(marginTop.Value), Convert.ToDouble(marginRight.Value), Convert.ToDouble(marginBottom.Value));
                else
                    pageSystem.margin = new TextControl.Xml.Margin(Convert.ToDouble(marginLeft.Value), Convert.ToDouble(marginTop.Value), Convert.ToDouble(marginRight.Value), Convert.ToDouble(marginBottom.Value));
            }

            // The four distances are treated as one group, so changing any one of them stores all
            // four.
            if (pageSystem.headerFooterDistance.headerDistance == Convert.ToDouble(headerDistance.Value) &&
                pageSystem.headerFooterDistance.footerDistance == Convert.ToDouble(footerDistance.Value) &&
                pageSystem.headerFooterDistance.firstPageHeaderDistance == Convert.ToDouble(firstHeaderDistance.Value) &&
                pageSystem.headerFooterDistance.firstPageFooterDistance == Convert.ToDouble(firstFooterDistance.Value))
            {
                if (userMode)
                    pageUser.headerFooterDistance = null;
            }
            else
            {
                // HeaderFooterDistance takes the first-page header and footer before the normal
                // header and footer.
                if (userMode)
                    pageUser.headerFooterDistance = new TextControl.Xml.HeaderFooterDistance(Convert.ToDouble(firstHeaderDistance.Value), Convert.ToDouble(firstFooterDistance.Value),
                                                                                    Convert.ToDouble(headerDistance.Value), Convert.ToDouble(footerDistance.Value));
                else
                    pageSystem.headerFooterDistance = new TextControl.Xml.HeaderFooterDistance(Convert.ToDouble(firstHeaderDistance.Value), Convert.ToDouble(firstFooterDistance.Value),
                                                                                    Convert.ToDouble(headerDistance.Value), Convert.ToDouble(footerDistance.Value));
            }

            // Only this path writes to the model. The cancel button returns DialogResult.Cancel
            // and is the form's CancelButton, so cancelling closes without writing.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Runs when the user picks a format and when Load sets SelectedIndex. Either way, the size
        /// shown afterwards follows the current orientation buttons.
        /// </summary>
        private void comboBoxFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selIdx = comboBoxFormat.SelectedIndex;
            PageFormat pageFormat = pageFormats[selIdx];
            bool sideways = radioButtonQuer.Checked;
            bool userDefined = selIdx == pageFormats.Length - 1;
            // For the custom entry the current width and height are left as they are, so the user
            // can type a size.
            if (!userDefined)
            {
                // Landscape takes the table's height as the width. The table lists every standard
                // format with width less than height.
                width.Value = Convert.ToDecimal(sideways ? pageFormat.height : pageFormat.width);
                height.Value = Convert.ToDecimal(sideways ? pageFormat.width : pageFormat.height);
            }

            // Width and height can only be edited for the custom format.
            width.Enabled = userDefined;
            height.Enabled = userDefined;
        }

        /// <summary>
        /// Switching orientation raises CheckedChanged on both buttons, but only the newly checked
        /// one swaps, so each switch swaps exactly once. For example, 210 x 297 becomes 297 x 210.
        /// </summary>
        private void radioButtonHoch_CheckedChanged(object sender, EventArgs e)
        {
            // The swap does not check whether the size is already portrait. It depends on each
            // switch starting from the other orientation.
            if (radioButtonHoch.Checked)
            {
                decimal x = width.Value;
                width.Value = height.Value;
                height.Value = x;
            }
        }

        /// <summary>
        /// Mirror of the portrait handler. It swaps only when this button becomes checked, so one
        /// switch never swaps twice.
        /// </summary>
        private void radioButtonQuer_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonQuer.Checked)
            {
                decimal x = width.Value;
                width.Value = height.Value;
                height.Value = x;
            }
        }

        /// <summary>
        /// Shared Enter handler for all ten numeric fields. It selects the field's text from the
        /// start, so typing replaces the old value instead of adding to it.
        /// </summary>
        private void numericUpDown_Enter(object sender, EventArgs e)
        {
            NumericUpDown nud = sender as NumericUpDown;
            nud.Select(0, nud.ToString().Length);
        }

        /// <summary>
        /// Releases the components container when disposing, then lets Form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires every handler: Load, the format list, both orientation
        /// buttons, OK and the Enter handler of each numeric field. Each numeric field shows two
        /// decimal places and accepts at most 1000. Tab order runs top, bottom, left and right
        /// margin, then format, width, height, both orientation buttons, the four distances, OK and
        /// cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageFormatDialog));
            this.buttonPanel = new Panel();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.tabControl = new TabControl();
            this.commonTabPage = new TabPage();
            this.groupBox1 = new GroupBox();
            this.label13 = new Label();
            this.label14 = new Label();
            this.firstFooterDistance = new NumericUpDown();
            this.firstHeaderDistance = new NumericUpDown();
            this.label15 = new Label();
            this.label16 = new Label();
            this.label17 = new Label();
            this.label18 = new Label();
            this.footerDistance = new NumericUpDown();
            this.headerDistance = new NumericUpDown();
            this.label19 = new Label();
            this.label20 = new Label();
            this.groupBox5 = new GroupBox();
            this.label9 = new Label();
            this.label10 = new Label();
            this.marginRight = new NumericUpDown();
            this.marginBottom = new NumericUpDown();
            this.label11 = new Label();
            this.label12 = new Label();
            this.label8 = new Label();
            this.label5 = new Label();
            this.marginLeft = new NumericUpDown();
            this.marginTop = new NumericUpDown();
            this.label4 = new Label();
            this.label7 = new Label();
            this.groupBox2 = new GroupBox();
            this.radioButtonQuer = new RadioButton();
            this.radioButtonHoch = new RadioButton();
            this.comboBoxFormat = new ComboBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label1 = new Label();
            this.height = new NumericUpDown();
            this.label21 = new Label();
            this.width = new NumericUpDown();
            this.label6 = new Label();
            this.buttonPanel.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.commonTabPage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.firstFooterDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.firstHeaderDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.footerDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.headerDistance)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.marginRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.marginBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.marginLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.marginTop)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.height)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.width)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.okButton);
            this.buttonPanel.Controls.Add(this.cancelButton);
            this.buttonPanel.Dock = DockStyle.Bottom;
            this.buttonPanel.Location = new Point(0, 312);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new Size(427, 29);
            this.buttonPanel.TabIndex = 2;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(247, 3);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(85, 23);
            this.okButton.TabIndex = 14;
            this.okButton.Text = "Übernehmen";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(338, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(85, 23);
            this.cancelButton.TabIndex = 15;
            this.cancelButton.Text = "Abbrechen";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.commonTabPage);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(427, 312);
            this.tabControl.TabIndex = 20;
            this.tabControl.TabStop = false;
            // 
            // commonTabPage
            // 
            this.commonTabPage.Controls.Add(this.groupBox1);
            this.commonTabPage.Controls.Add(this.groupBox5);
            this.commonTabPage.Controls.Add(this.groupBox2);
            this.commonTabPage.Location = new Point(4, 22);
            this.commonTabPage.Name = "commonTabPage";
            this.commonTabPage.Padding = new Padding(3);
            this.commonTabPage.Size = new Size(419, 286);
            this.commonTabPage.TabIndex = 0;
            this.commonTabPage.Text = "Allgemein";
            this.commonTabPage.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.firstFooterDistance);
            this.groupBox1.Controls.Add(this.firstHeaderDistance);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.footerDistance);
            this.groupBox1.Controls.Add(this.headerDistance);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Location = new Point(8, 192);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(395, 76);
            this.groupBox1.TabIndex = 23;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Kopf- / Fußzeile Abstand vom Seitenrand";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(355, 45);
            this.label13.Name = "label13";
            this.label13.Size = new Size(23, 13);
            this.label13.TabIndex = 43;
            this.label13.Text = "mm";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(355, 19);
            this.label14.Name = "label14";
            this.label14.Size = new Size(23, 13);
            this.label14.TabIndex = 42;
            this.label14.Text = "mm";
            // 
            // firstFooterDistance
            // 
            this.firstFooterDistance.DecimalPlaces = 2;
            this.firstFooterDistance.Location = new Point(285, 43);
            this.firstFooterDistance.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.firstFooterDistance.Name = "firstFooterDistance";
            this.firstFooterDistance.Size = new Size(64, 20);
            this.firstFooterDistance.TabIndex = 13;
            this.firstFooterDistance.TextAlign = HorizontalAlignment.Right;
            this.firstFooterDistance.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // firstHeaderDistance
            // 
            this.firstHeaderDistance.DecimalPlaces = 2;
            this.firstHeaderDistance.Location = new Point(285, 17);
            this.firstHeaderDistance.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.firstHeaderDistance.Name = "firstHeaderDistance";
            this.firstHeaderDistance.Size = new Size(64, 20);
            this.firstHeaderDistance.TabIndex = 11;
            this.firstHeaderDistance.TextAlign = HorizontalAlignment.Right;
            this.firstHeaderDistance.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new Point(218, 45);
            this.label15.Name = "label15";
            this.label15.Size = new Size(61, 13);
            this.label15.TabIndex = 34;
            this.label15.Text = "Erste Seite:";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new Point(218, 19);
            this.label16.Name = "label16";
            this.label16.Size = new Size(61, 13);
            this.label16.TabIndex = 33;
            this.label16.Text = "Erste Seite:";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new Point(145, 45);
            this.label17.Name = "label17";
            this.label17.Size = new Size(23, 13);
            this.label17.TabIndex = 41;
            this.label17.Text = "mm";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new Point(145, 19);
            this.label18.Name = "label18";
            this.label18.Size = new Size(23, 13);
            this.label18.TabIndex = 40;
            this.label18.Text = "mm";
            // 
            // footerDistance
            // 
            this.footerDistance.DecimalPlaces = 2;
            this.footerDistance.Location = new Point(75, 43);
            this.footerDistance.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.footerDistance.Name = "footerDistance";
            this.footerDistance.Size = new Size(64, 20);
            this.footerDistance.TabIndex = 12;
            this.footerDistance.TextAlign = HorizontalAlignment.Right;
            this.footerDistance.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // headerDistance
            // 
            this.headerDistance.DecimalPlaces = 2;
            this.headerDistance.Location = new Point(75, 17);
            this.headerDistance.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.headerDistance.Name = "headerDistance";
            this.headerDistance.Size = new Size(64, 20);
            this.headerDistance.TabIndex = 10;
            this.headerDistance.TextAlign = HorizontalAlignment.Right;
            this.headerDistance.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new Point(8, 45);
            this.label19.Name = "label19";
            this.label19.Size = new Size(28, 13);
            this.label19.TabIndex = 32;
            this.label19.Text = "Fuß:";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new Point(8, 19);
            this.label20.Name = "label20";
            this.label20.Size = new Size(32, 13);
            this.label20.TabIndex = 31;
            this.label20.Text = "Kopf:";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label9);
            this.groupBox5.Controls.Add(this.label10);
            this.groupBox5.Controls.Add(this.marginRight);
            this.groupBox5.Controls.Add(this.marginBottom);
            this.groupBox5.Controls.Add(this.label11);
            this.groupBox5.Controls.Add(this.label12);
            this.groupBox5.Controls.Add(this.label8);
            this.groupBox5.Controls.Add(this.label5);
            this.groupBox5.Controls.Add(this.marginLeft);
            this.groupBox5.Controls.Add(this.marginTop);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.label7);
            this.groupBox5.Location = new Point(8, 6);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new Size(395, 76);
            this.groupBox5.TabIndex = 21;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Ränder";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(355, 45);
            this.label9.Name = "label9";
            this.label9.Size = new Size(23, 13);
            this.label9.TabIndex = 38;
            this.label9.Text = "mm";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(355, 19);
            this.label10.Name = "label10";
            this.label10.Size = new Size(23, 13);
            this.label10.TabIndex = 37;
            this.label10.Text = "mm";
            // 
            // marginRight
            // 
            this.marginRight.DecimalPlaces = 2;
            this.marginRight.Location = new Point(285, 43);
            this.marginRight.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.marginRight.Name = "marginRight";
            this.marginRight.Size = new Size(64, 20);
            this.marginRight.TabIndex = 4;
            this.marginRight.TextAlign = HorizontalAlignment.Right;
            this.marginRight.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // marginBottom
            // 
            this.marginBottom.DecimalPlaces = 2;
            this.marginBottom.Location = new Point(285, 17);
            this.marginBottom.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.marginBottom.Name = "marginBottom";
            this.marginBottom.Size = new Size(64, 20);
            this.marginBottom.TabIndex = 2;
            this.marginBottom.TextAlign = HorizontalAlignment.Right;
            this.marginBottom.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(218, 45);
            this.label11.Name = "label11";
            this.label11.Size = new Size(44, 13);
            this.label11.TabIndex = 27;
            this.label11.Text = "Rechts:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(218, 19);
            this.label12.Name = "label12";
            this.label12.Size = new Size(39, 13);
            this.label12.TabIndex = 26;
            this.label12.Text = "Unten:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(145, 45);
            this.label8.Name = "label8";
            this.label8.Size = new Size(23, 13);
            this.label8.TabIndex = 36;
            this.label8.Text = "mm";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(145, 19);
            this.label5.Name = "label5";
            this.label5.Size = new Size(23, 13);
            this.label5.TabIndex = 35;
            this.label5.Text = "mm";
            // 
            // marginLeft
            // 
            this.marginLeft.DecimalPlaces = 2;
            this.marginLeft.Location = new Point(75, 43);
            this.marginLeft.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.marginLeft.Name = "marginLeft";
            this.marginLeft.Size = new Size(64, 20);
            this.marginLeft.TabIndex = 3;
            this.marginLeft.TextAlign = HorizontalAlignment.Right;
            this.marginLeft.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // marginTop
            // 
            this.marginTop.DecimalPlaces = 2;
            this.marginTop.Location = new Point(75, 17);
            this.marginTop.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.marginTop.Name = "marginTop";
            this.marginTop.Size = new Size(64, 20);
            this.marginTop.TabIndex = 0;
            this.marginTop.TextAlign = HorizontalAlignment.Right;
            this.marginTop.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(8, 45);
            this.label4.Name = "label4";
            this.label4.Size = new Size(35, 13);
            this.label4.TabIndex = 25;
            this.label4.Text = "Links:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(8, 19);
            this.label7.Name = "label7";
            this.label7.Size = new Size(36, 13);
            this.label7.TabIndex = 24;
            this.label7.Text = "Oben:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButtonQuer);
            this.groupBox2.Controls.Add(this.radioButtonHoch);
            this.groupBox2.Controls.Add(this.comboBoxFormat);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.height);
            this.groupBox2.Controls.Add(this.label21);
            this.groupBox2.Controls.Add(this.width);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Location = new Point(8, 88);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(395, 98);
            this.groupBox2.TabIndex = 22;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Papier";
            // 
            // radioButtonQuer
            // 
            this.radioButtonQuer.AutoSize = true;
            this.radioButtonQuer.Location = new Point(221, 69);
            this.radioButtonQuer.Name = "radioButtonQuer";
            this.radioButtonQuer.Size = new Size(77, 17);
            this.radioButtonQuer.TabIndex = 9;
            this.radioButtonQuer.TabStop = true;
            this.radioButtonQuer.Text = "Querformat";
            this.radioButtonQuer.UseVisualStyleBackColor = true;
            this.radioButtonQuer.CheckedChanged += new EventHandler(this.radioButtonQuer_CheckedChanged);
            // 
            // radioButtonHoch
            // 
            this.radioButtonHoch.AutoSize = true;
            this.radioButtonHoch.Location = new Point(221, 41);
            this.radioButtonHoch.Name = "radioButtonHoch";
            this.radioButtonHoch.Size = new Size(80, 17);
            this.radioButtonHoch.TabIndex = 8;
            this.radioButtonHoch.TabStop = true;
            this.radioButtonHoch.Text = "Hochformat";
            this.radioButtonHoch.UseVisualStyleBackColor = true;
            this.radioButtonHoch.CheckedChanged += new EventHandler(this.radioButtonHoch_CheckedChanged);
            // 
            // comboBoxFormat
            // 
            this.comboBoxFormat.FormattingEnabled = true;
            this.comboBoxFormat.Location = new Point(75, 17);
            this.comboBoxFormat.Name = "comboBoxFormat";
            this.comboBoxFormat.Size = new Size(137, 21);
            this.comboBoxFormat.TabIndex = 5;
            this.comboBoxFormat.SelectedIndexChanged += new EventHandler(this.comboBoxFormat_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(145, 71);
            this.label2.Name = "label2";
            this.label2.Size = new Size(23, 13);
            this.label2.TabIndex = 39;
            this.label2.Text = "mm";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(145, 45);
            this.label3.Name = "label3";
            this.label3.Size = new Size(23, 13);
            this.label3.TabIndex = 38;
            this.label3.Text = "mm";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(7, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(42, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Format:";
            // 
            // height
            // 
            this.height.DecimalPlaces = 2;
            this.height.Location = new Point(75, 69);
            this.height.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.height.Name = "height";
            this.height.Size = new Size(64, 20);
            this.height.TabIndex = 7;
            this.height.TextAlign = HorizontalAlignment.Right;
            this.height.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new Point(8, 45);
            this.label21.Name = "label21";
            this.label21.Size = new Size(37, 13);
            this.label21.TabIndex = 29;
            this.label21.Text = "Breite:";
            // 
            // width
            // 
            this.width.DecimalPlaces = 2;
            this.width.Location = new Point(75, 43);
            this.width.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.width.Name = "width";
            this.width.Size = new Size(64, 20);
            this.width.TabIndex = 6;
            this.width.TextAlign = HorizontalAlignment.Right;
            this.width.Enter += new EventHandler(this.numericUpDown_Enter);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(8, 71);
            this.label6.Name = "label6";
            this.label6.Size = new Size(36, 13);
            this.label6.TabIndex = 30;
            this.label6.Text = "Höhe:";
            // 
            // PageFormatDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(427, 341);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonPanel);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PageFormatDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Seite einrichten...";
            this.Load += new EventHandler(this.PageFormatDialog_Load);
            this.buttonPanel.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.commonTabPage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.firstFooterDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.firstHeaderDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.footerDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.headerDistance)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.marginRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.marginBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.marginLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.marginTop)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.height)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.width)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
