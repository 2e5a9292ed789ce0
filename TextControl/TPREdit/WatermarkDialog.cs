/*
 * Edits a copy of a Watermark in a Windows Forms dialog and, on OK, stores it in the data model
 * and redraws it in an attached TextControl. The constructor picks the source watermark by edit
 * mode, and Load then runs FillDialog, which copies stored values into the controls. setState
 * follows: it reloads font and positions for the selected type and sets which controls are
 * enabled. okButton_Click turns the controls back into ImagePosition flags and type-specific
 * fields. It then stores the result, deletes any watermark from the document and adds the new one
 * through WatermarkUtils. Reset and remove also redraw, and close the dialog only when no problems
 * were reported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using TXTextControl;
using TextControl.Common;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit
{
    /// <summary>
    /// Dialog that edits one Watermark instance, stores it according to the edit mode and redraws
    /// it in the attached TextControl if one is given.
    /// </summary>
    public class WatermarkDialog : Form
    {
        /// <summary>
        /// Supplies the edit mode and the system and user watermarks; okButton_Click and
        /// resetButton_Click write the chosen watermark back into it.
        /// </summary>
        private DataModel dataModel;
        /// <summary>
        /// May be null. In that case the remove button stays disabled, and OK and reset change only
        /// the model without redrawing anything.
        /// </summary>
        private TXTextControl.TextControl textControl;
        /// <summary>
        /// Working copy that the controls are filled from and written back to. setState reads its
        /// stored values, not the current control values, whenever it reloads.
        /// </summary>
        private Watermark watermark;

        /// <summary>
        /// Holds the type radios together with the text, free-text and image inputs for each type.
        /// </summary>
        private GroupBox groupBox1;
        private RadioButton radioButtonTypeCustom;
        private RadioButton radioButtonTypeText;
        private RadioButton radioButtonTypeNone;
        private Button buttonChooseImage;
        private TextBox textBoxImage1;
        private OpenFileDialog openFileDialog;
        private Button buttonChooseImageN;
        private TextBox textBoxImageN;
        private Panel panelButton;
        private Button okButton;
        private Button cancelButton;
        private Button buttonRemoveWatermark;
        private ComboBox comboBoxText;
        private Button resetButton;
        private TextBox textBoxFreeText1;
        private RadioButton radioButtonTypeFree;
        private Label label8;
        private TextBox textBoxFreeTextN;
        private Label label2;
        private Label label9;
        private Label label10;
        private GroupBox groupBox4;
        private Label labelFont;
        private Button buttonFont;
        private GroupBox groupBox3;
        private ComboBox comboBoxSizeN;
        private Label label1;
        private Label label7;
        /// <summary>
        /// Controls ending in N sit in groupBox3 ("Seiten") and describe the other pages. Their
        /// counterparts without N sit in groupBox2 ("1. Seite") and describe the first page.
        /// </summary>
        private RadioButton radioButtonPosCenterTopN;
        private RadioButton radioButtonPosRightBottomN;
        private RadioButton radioButtonPosLeftTopN;
        private RadioButton radioButtonPosCenterBottomN;
        private RadioButton radioButtonPosRightTopN;
        private RadioButton radioButtonPosLeftBottomN;
        private RadioButton radioButtonPosLeftMiddleN;
        private RadioButton radioButtonPosRightMiddleN;
        private RadioButton radioButtonPosCenterMiddleN;
        private GroupBox groupBox2;
        /// <summary>
        /// "Wie andere Seiten": when checked, the first page uses the other-page settings. It is
        /// stored as freeLikeN or image1LikeN, depending on the type.
        /// </summary>
        private CheckBox checkBoxLikeN;
        private Label label5;
        private RadioButton radioButtonPosCenterMiddle;
        private RadioButton radioButtonPosLeftTop;
        private Label label3;
        private RadioButton radioButtonPosCenterTop;
        private ComboBox comboBoxSize;
        private RadioButton radioButtonPosRightTop;
        private RadioButton radioButtonPosLeftMiddle;
        private RadioButton radioButtonPosRightMiddle;
        private RadioButton radioButtonPosLeftBottom;
        private RadioButton radioButtonPosRightBottom;
        private RadioButton radioButtonPosCenterBottom;
        private FontDialog fontDialog;
        private ColorDialog colorDialog;

        /// <summary>
        /// Re-entry guard for setState.
        /// </summary>
        private bool setStateActive = false;
        /// <summary>
        /// Container that Dispose releases when it is set.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Needs a non-null dataModel. textControl may be null.
        /// </summary>
        public WatermarkDialog(DataModel dataModel, TXTextControl.TextControl textControl)
        {
            this.dataModel = dataModel;
            this.textControl = textControl;

            // Here the mode is read from dataModel.RuntimeConfig; setState and okButton_Click read
            // RuntimeConfig.Instance for some of their checks.
            bool entwickler = dataModel.RuntimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Entwickler;

            // Entwickler mode always starts from the system watermark; other modes take the user
            // watermark when one exists. The two fallbacks below mean the field is never null
            // after construction. The dialog edits a copy, so the object it was taken from is not
            // changed in place.
            watermark = entwickler || this.dataModel.UserReport.User.watermark == null ?
                this.dataModel.UserReport.System.watermark : this.dataModel.UserReport.User.watermark;
            if (watermark == null) watermark = this.dataModel.Watermark;
            if (watermark == null) watermark = new Watermark();
            watermark = Utils.Clone(watermark);

            // Controls are built after the watermark is chosen, but they are filled only on Load,
            // in FillDialog.
            InitializeComponent();
        }

        /// <summary>
        /// Hooked to Load in InitializeComponent, so filling happens once, when the form is first
        /// shown, and not in the constructor.
        /// </summary>
        private void WatermarkDialog_Load(object sender, EventArgs e)
        {
            FillDialog();
        }

        /// <summary>
        /// Copies the working watermark into every control, whatever its type, so that switching
        /// type later shows the values stored for that type.
        /// </summary>
        private void FillDialog() {
            // The German display strings double as the keys that okButton_Click compares against.
            // Renaming one here needs the same change there.
            comboBoxText.Items.Clear();
            comboBoxText.Items.Add("Entwurf");
            comboBoxText.Items.Add("Kopie");
            comboBoxText.Items.Add("Vertraulich");
            // An unknown stored text value falls back to "Entwurf", so the combo always has a
            // selection.
            comboBoxText.SelectedItem = "Entwurf";
            if (watermark.textText == Watermark.ImageText.Draft) comboBoxText.SelectedItem = "Entwurf";
            else if (watermark.textText == Watermark.ImageText.Copy) comboBoxText.SelectedItem = "Kopie";
            else if (watermark.textText == Watermark.ImageText.Secret) comboBoxText.SelectedItem = "Vertraulich";

            // All text boxes are filled even when the type does not use them. Disabled boxes
            // therefore still show the stored values.
            textBoxFreeTextN.Text = watermark.freeTextN;
            textBoxFreeText1.Text = watermark.freeText1;

            // The image paths are shown as stored, without checking whether the files exist.
            textBoxImage1.Text = watermark.imageFile1;
            textBoxImageN.Text = watermark.imageFileN;

            // Checking the Free, Text or Custom radio raises radioButtonType_CheckedChanged, so
            // setState(true) already runs once during filling for those types. An unknown type
            // leaves None checked.
            if (watermark.type == Watermark.Type.None) {
                radioButtonTypeNone.Checked = true;
            } else if (watermark.type == Watermark.Type.FreeText)
            {
                radioButtonTypeFree.Checked = true;
            } else if (watermark.type == Watermark.Type.Text){
                radioButtonTypeText.Checked = true;
            } else if (watermark.type == Watermark.Type.Custom)
            {
                radioButtonTypeCustom.Checked = true;
            }
            // Remove is offered only when a document is attached and already contains a watermark.
            buttonRemoveWatermark.Enabled = textControl != null ? WatermarkUtils.ContainsWatermark(textControl) : false;

            // radioButtonTypeNone has no CheckedChanged handler and is checked by default. When
            // the stored type is None, no event fires during filling, so this explicit call is the
            // only one that sets up the controls.
            setState(true);
        }

        /// <summary>
        /// Images have no font, so the preview is cleared.
        /// </summary>
        private void setNoneFont()
        {
            // labelFont.Font is not reset here. A later OK on a text type would read whatever font
            // the label last held.
            labelFont.Text = "";
            labelFont.BackColor = System.Drawing.SystemColors.Control;
        }

        /// <summary>
        /// Shows the stored Text-type font in the preview label. The label is the only place the
        /// font lives until OK copies it back into the textFont fields.
        /// </summary>
        private void setTextFont(Watermark watermark)
        {
            // Colours are stored as ARGB integers; FromArgb here and ToArgb on OK round-trip the
            // value, alpha included.
            Font font = new Font(watermark.textFontName, watermark.textFontSize, watermark.textFontStyle);
            // The previous Font object on the label is replaced, not disposed.
            labelFont.Font = font;
            labelFont.ForeColor = Color.FromArgb(watermark.textFontColor);
            labelFont.BackColor = Color.White;
            // Sample text so the chosen font can be judged in the preview.
            labelFont.Text = "AbcDefGhiJklMnoPqrStuVwxYz";
        }

        /// <summary>
        /// Same as setTextFont, but it reads the free-text font fields. okButton_Click writes those
        /// fields back from the label.
        /// </summary>
        private void setFreeFont(Watermark watermark)
        {
            Font font = new Font(watermark.freeFontName, watermark.freeFontSize, watermark.freeFontStyle);
            labelFont.Font = font;
            labelFont.ForeColor = Color.FromArgb(watermark.freeFontColor);
            labelFont.BackColor = Color.White;
            labelFont.Text = "AbcDefGhiJklMnoPqrStuVwxYz";
        }

        /// <summary>
        /// Rebuilds the size items on every call, so a size chosen earlier is discarded and the
        /// stored one is selected again. Example: Fit | Center | Middle selects "Angepasst" and the
        /// centre-middle radio of the Seiten group.
        /// </summary>
        private void setPosN(Watermark.ImagePosition imagePosN)
        {
            // The three strings must match those okButton_Click checks when it maps sizes back to
            // flags.
            comboBoxSizeN.Items.Clear();
            comboBoxSizeN.Items.Add("Original");
            comboBoxSizeN.Items.Add("Angepasst");
            comboBoxSizeN.Items.Add("Gestreckt");
            // Only the size bits are kept before comparing, so the position bits don't affect the
            // match. If none of the three matches exactly, nothing is selected, and OK later
            // stores no size flag.
            if ((imagePosN & (Watermark.ImagePosition.Original | Watermark.ImagePosition.Fit | Watermark.ImagePosition.Stretch))
                == Watermark.ImagePosition.Original) comboBoxSizeN.SelectedItem = "Original";
            else if ((imagePosN & (Watermark.ImagePosition.Original | Watermark.ImagePosition.Fit | Watermark.ImagePosition.Stretch))
                == Watermark.ImagePosition.Fit) comboBoxSizeN.SelectedItem = "Angepasst";
            else if ((imagePosN & (Watermark.ImagePosition.Original | Watermark.ImagePosition.Fit | Watermark.ImagePosition.Stretch))
                == Watermark.ImagePosition.Stretch) comboBoxSizeN.SelectedItem = "Gestreckt";

            // Horizontal bits are matched first, then vertical bits within that column. If no pair
            // matches, the radio that was checked before stays checked.
            if ((imagePosN & (Watermark.ImagePosition.Left | Watermark.ImagePosition.Center | Watermark.ImagePosition.Right))
                == Watermark.ImagePosition.Left)
            {
                // Checking one radio unchecks the others in groupBox3, because radio buttons in
                // one container are mutually exclusive.
                if ((imagePosN & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Top) radioButtonPosLeftTopN.Checked = true;
                else if ((imagePosN & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Middle) radioButtonPosLeftMiddleN.Checked = true;
                else if ((imagePosN & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Bottom) radioButtonPosLeftBottomN.Checked = true;
            } else if ((imagePosN & (Watermark.ImagePosition.Left | Watermark.ImagePosition.Center | Watermark.ImagePosition.Right))
                == Watermark.ImagePosition.Center)
            {
                if ((imagePosN & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Top) radioButtonPosCenterTopN.Checked = true;
                else if ((imagePosN & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Middle) radioButtonPosCenterMiddleN.Checked = true;
                else if ((imagePosN & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Bottom) radioButtonPosCenterBottomN.Checked = true;
            } else if ((imagePosN & (Watermark.ImagePosition.Left | Watermark.ImagePosition.Center | Watermark.ImagePosition.Right))
                == Watermark.ImagePosition.Right)
            {
                if ((imagePosN & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Top) radioButtonPosRightTopN.Checked = true;
                else if ((imagePosN & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Middle) radioButtonPosRightMiddleN.Checked = true;
                else if ((imagePosN & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Bottom) radioButtonPosRightBottomN.Checked = true;
            }
        }

        /// <summary>
        /// Same masking and matching as setPosN, but for the first-page combo and radios in
        /// groupBox2. The two groups are separate containers, so their radios check independently.
        /// </summary>
        private void setPos1(Watermark.ImagePosition imagePos1)
        {
            comboBoxSize.Items.Clear();
            comboBoxSize.Items.Add("Original");
            comboBoxSize.Items.Add("Angepasst");
            comboBoxSize.Items.Add("Gestreckt");
            // Example: Original | Right | Bottom selects "Original" and the right-bottom radio of
            // the "1. Seite" group.
            if ((imagePos1 & (Watermark.ImagePosition.Original | Watermark.ImagePosition.Fit | Watermark.ImagePosition.Stretch))
                == Watermark.ImagePosition.Original) comboBoxSize.SelectedItem = "Original";
            else if ((imagePos1 & (Watermark.ImagePosition.Original | Watermark.ImagePosition.Fit | Watermark.ImagePosition.Stretch))
                == Watermark.ImagePosition.Fit) comboBoxSize.SelectedItem = "Angepasst";
            else if ((imagePos1 & (Watermark.ImagePosition.Original | Watermark.ImagePosition.Fit | Watermark.ImagePosition.Stretch))
                == Watermark.ImagePosition.Stretch) comboBoxSize.SelectedItem = "Gestreckt";
            // If the stored horizontal bits match none of Left, Center or Right, no radio is
            // touched and the left-top default from InitializeComponent may stay checked.
            if ((imagePos1 & (Watermark.ImagePosition.Left | Watermark.ImagePosition.Center | Watermark.ImagePosition.Right))
                == Watermark.ImagePosition.Left)
            {
                if ((imagePos1 & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Top) radioButtonPosLeftTop.Checked = true;
                else if ((imagePos1 & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Middle) radioButtonPosLeftMiddle.Checked = true;
                else if ((imagePos1 & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Bottom) radioButtonPosLeftBottom.Checked = true;
            }
            else if ((imagePos1 & (Watermark.ImagePosition.Left | Watermark.ImagePosition.Center | Watermark.ImagePosition.Right))
                == Watermark.ImagePosition.Center)
            {
                if ((imagePos1 & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Top) radioButtonPosCenterTop.Checked = true;
                else if ((imagePos1 & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Middle) radioButtonPosCenterMiddle.Checked = true;
                else if ((imagePos1 & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Bottom) radioButtonPosCenterBottom.Checked = true;
            }
            else if ((imagePos1 & (Watermark.ImagePosition.Left | Watermark.ImagePosition.Center | Watermark.ImagePosition.Right))
                == Watermark.ImagePosition.Right)
            {
                if ((imagePos1 & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Top) radioButtonPosRightTop.Checked = true;
                else if ((imagePos1 & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Middle) radioButtonPosRightMiddle.Checked = true;
                else if ((imagePos1 & (Watermark.ImagePosition.Top | Watermark.ImagePosition.Middle | Watermark.ImagePosition.Bottom))
                    == Watermark.ImagePosition.Bottom) radioButtonPosRightBottom.Checked = true;
            }
        }

        /// <summary>
        /// Called with true from FillDialog and the type radios, and with false from the check box.
        /// Each call recomputes every Enabled flag from the radios, the check box and the lock.
        /// </summary>
        private void setState(bool update)
        {
            // The three flags are mutually exclusive, because each compares the same editMode
            // against a different value.
            bool entwickler = dataModel.RuntimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Entwickler;
            bool verwalter = dataModel.RuntimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Systemverwalter;
            bool anwender = dataModel.RuntimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Anwender;
            // The lock depends on the stored watermark type, not on the radio selection. In
            // Entwickler mode with a stored Custom watermark, every input and the type choice are
            // disabled.
            bool verriegelt = RuntimeConfig.Instance.editMode == TextControl.TPREdit.Config.EditMode.Entwickler
                    && watermark != null && watermark.type == Watermark.Type.Custom;
            ///
            /// reentrant handling
            ///
            if (setStateActive) return;
            // Set before any control is changed. Writing checkBoxLikeN.Checked below raises
            // checkBoxLikeN_CheckedChanged, which would otherwise call back into this method
            // halfway through.
            setStateActive = true;

            // With update true, the font and positions are reloaded from the stored watermark for
            // the selected type. The check box handler passes false and only refreshes enabled
            // states, so the user's current entries stay.
            if (update)
            {
                // For None, no positions are loaded. The position controls keep their earlier
                // values and are disabled below.
                if (radioButtonTypeNone.Checked)
                {
                    setNoneFont();
                    
                } else if (radioButtonTypeFree.Checked)
                {
                    // Setting the check box raises its handler, which returns at once because of
                    // the guard. The enabled states below read the new value.
                    checkBoxLikeN.Checked = watermark.freeLikeN;
                    // Loads font and positions from the free-text fields. Values the user changed
                    // in the shared controls but did not confirm are overwritten.
                    setFreeFont(watermark);
                    setPosN(watermark.freePosN);
                    setPos1(watermark.freePos1);

                } else if (radioButtonTypeText.Checked){
                    // The Text type has no first-page settings; those controls are disabled below.
                    setTextFont(watermark);
                    // Only the other-page position is loaded. The first-page controls keep their
                    // earlier values but are disabled below.
                    setPosN(watermark.textPosN);
                    setTextFont(watermark);

                } else if (radioButtonTypeCustom.Checked){
                    // The check box is loaded before the enabled states are computed, so the
                    // first-page inputs follow the stored image1LikeN.
                    checkBoxLikeN.Checked = watermark.image1LikeN;
                    // The image type uses no font. The preview is blanked and the font button is
                    // disabled below.
                    setNoneFont();
                    setPosN(watermark.imagePosN);
                    setPos1(watermark.imagePos1);
                }
            }

            ///
            /// handling disable/enable components
            ///
            bool enabled = !verriegelt && radioButtonTypeText.Checked;
            // The preset text combo is usable only for the Text type.
            comboBoxText.Enabled = enabled;
            enabled = !verriegelt && radioButtonTypeFree.Checked;
            // The other-page free text stays editable whether or not the first page follows it.
            textBoxFreeTextN.Enabled = enabled;
            // With "Wie andere Seiten" checked, the first page follows the other pages, so its own
            // text, image and position inputs are disabled.
            textBoxFreeText1.Enabled = enabled && !checkBoxLikeN.Checked;

            enabled = !verriegelt && radioButtonTypeCustom.Checked;
            textBoxImageN.Enabled = enabled;
            // Example: Custom with the check box ticked gives an enabled other-page path and
            // picker, and a disabled first-page path and picker.
            textBoxImage1.Enabled = enabled && !checkBoxLikeN.Checked;
            buttonChooseImageN.Enabled = enabled;
            buttonChooseImage.Enabled = enabled && !checkBoxLikeN.Checked;

            // Other-page position and size apply to every type except None.
            enabled = !verriegelt && !radioButtonTypeNone.Checked;
            comboBoxSizeN.Enabled = enabled;
            radioButtonPosLeftTopN.Enabled = enabled;
            radioButtonPosLeftMiddleN.Enabled = enabled;
            radioButtonPosLeftBottomN.Enabled = enabled;
            radioButtonPosCenterTopN.Enabled = enabled;
            radioButtonPosCenterMiddleN.Enabled = enabled;
            radioButtonPosCenterBottomN.Enabled = enabled;
            radioButtonPosRightTopN.Enabled = enabled;
            radioButtonPosRightMiddleN.Enabled = enabled;
            radioButtonPosRightBottomN.Enabled = enabled;

            // With Text or None selected, the check box keeps its last value but cannot be
            // changed. That value has no effect on those types.
            checkBoxLikeN.Enabled = !verriegelt && 
                (radioButtonTypeCustom.Checked || radioButtonTypeFree.Checked);
            // First-page position and size apply only to free text and images, and only when the
            // first page has its own settings.
            enabled = !verriegelt &&  (radioButtonTypeCustom.Checked || radioButtonTypeFree.Checked) && !checkBoxLikeN.Checked;
            comboBoxSize.Enabled = enabled;
            radioButtonPosLeftTop.Enabled = enabled;
            radioButtonPosLeftMiddle.Enabled = enabled;
            radioButtonPosLeftBottom.Enabled = enabled;
            radioButtonPosCenterTop.Enabled = enabled;
            radioButtonPosCenterMiddle.Enabled = enabled;
            radioButtonPosCenterBottom.Enabled = enabled;
            radioButtonPosRightTop.Enabled = enabled;
            radioButtonPosRightMiddle.Enabled = enabled;
            radioButtonPosRightBottom.Enabled = enabled;

            // Only text-based types use a font.
            buttonFont.Enabled = !verriegelt && (radioButtonTypeText.Checked || radioButtonTypeFree.Checked);

            // OK, Cancel and the remove button are not covered by the lock, so they stay usable
            // while it applies.
            radioButtonTypeNone.Enabled = !verriegelt;
            radioButtonTypeText.Enabled = !verriegelt;
            radioButtonTypeFree.Enabled = !verriegelt;
            radioButtonTypeCustom.Enabled = !verriegelt;

            // Reset is possible for Systemverwalter only while a user watermark exists, for
            // Anwender always, and never in Entwickler mode or while locked.
            resetButton.Enabled = !verriegelt && ((verwalter && dataModel.UserReport.User.watermark != null) | anwender);
            // Cleared again so the next event can run setState.
            setStateActive = false;
        }

        /**
         * Button okButton:
         */
        private void okButton_Click(object sender, EventArgs e)
        {
            // Mode flags here come from RuntimeConfig.Instance and decide where the edited
            // watermark is stored.
            bool entwickler = RuntimeConfig.Instance.editMode == TextControl.TPREdit.Config.EditMode.Entwickler;
            bool verwalter = RuntimeConfig.Instance.editMode == TextControl.TPREdit.Config.EditMode.Systemverwalter;

            // Start from Empty, so an unselected size combo adds no size flag. Example:
            // "Gestreckt" with the left-top radio gives Stretch | Left | Top.
            Watermark.ImagePosition imagePos1 = Watermark.ImagePosition.Empty;
            // SelectedItem is null when nothing is selected; IsNullOrEmpty covers that, and
            // imagePos1 stays Empty.
            string szSize = (string)comboBoxSize.SelectedItem;
            if (!string.IsNullOrEmpty(szSize))
            {
                if (szSize.Equals("Original")) imagePos1 = Watermark.ImagePosition.Original;
                else if (szSize.Equals("Angepasst")) imagePos1 = Watermark.ImagePosition.Fit;
                else if (szSize.Equals("Gestreckt")) imagePos1 = Watermark.ImagePosition.Stretch;
            }
            // Exactly one radio of groupBox2 is normally checked, so at most one position pair is
            // ORed in. With none checked, only the size bits remain.
            if (radioButtonPosLeftTop.Checked) imagePos1 |= (Watermark.ImagePosition.Left | Watermark.ImagePosition.Top);
            else if (radioButtonPosLeftMiddle.Checked) imagePos1 |= (Watermark.ImagePosition.Left | Watermark.ImagePosition.Middle);
            else if (radioButtonPosLeftBottom.Checked) imagePos1 |= (Watermark.ImagePosition.Left | Watermark.ImagePosition.Bottom);
            else if (radioButtonPosCenterTop.Checked) imagePos1 |= (Watermark.ImagePosition.Center | Watermark.ImagePosition.Top);
            else if (radioButtonPosCenterMiddle.Checked) imagePos1 |= (Watermark.ImagePosition.Center | Watermark.ImagePosition.Middle);
            else if (radioButtonPosCenterBottom.Checked) imagePos1 |= (Watermark.ImagePosition.Center | Watermark.ImagePosition.Bottom);
            else if (radioButtonPosRightTop.Checked) imagePos1 |= (Watermark.ImagePosition.Right | Watermark.ImagePosition.Top);
            else if (radioButtonPosRightMiddle.Checked) imagePos1 |= (Watermark.ImagePosition.Right | Watermark.ImagePosition.Middle);
            else if (radioButtonPosRightBottom.Checked) imagePos1 |= (Watermark.ImagePosition.Right | Watermark.ImagePosition.Bottom);

            // Same mapping as for the first page, applied to the Seiten group. Example: "Original"
            // with the right-bottom radio gives Original | Right | Bottom.
            Watermark.ImagePosition imagePosN = Watermark.ImagePosition.Empty;
            szSize = (string)comboBoxSizeN.SelectedItem;
            if (!string.IsNullOrEmpty(szSize))
            {
                if (szSize.Equals("Original")) imagePosN = Watermark.ImagePosition.Original;
                else if (szSize.Equals("Angepasst")) imagePosN = Watermark.ImagePosition.Fit;
                else if (szSize.Equals("Gestreckt")) imagePosN = Watermark.ImagePosition.Stretch;
            }
            if (radioButtonPosLeftTopN.Checked) imagePosN |= (Watermark.ImagePosition.Left | Watermark.ImagePosition.Top);
            else if (radioButtonPosLeftMiddleN.Checked) imagePosN |= (Watermark.ImagePosition.Left | Watermark.ImagePosition.Middle);
            else if (radioButtonPosLeftBottomN.Checked) imagePosN |= (Watermark.ImagePosition.Left | Watermark.ImagePosition.Bottom);
            else if (radioButtonPosCenterTopN.Checked) imagePosN |= (Watermark.ImagePosition.Center | Watermark.ImagePosition.Top);
            else if (radioButtonPosCenterMiddleN.Checked) imagePosN |= (Watermark.ImagePosition.Center | Watermark.ImagePosition.Middle);
            else if (radioButtonPosCenterBottomN.Checked) imagePosN |= (Watermark.ImagePosition.Center | Watermark.ImagePosition.Bottom);
            else if (radioButtonPosRightTopN.Checked) imagePosN |= (Watermark.ImagePosition.Right | Watermark.ImagePosition.Top);
            else if (radioButtonPosRightMiddleN.Checked) imagePosN |= (Watermark.ImagePosition.Right | Watermark.ImagePosition.Middle);
            else if (radioButtonPosRightBottomN.Checked) imagePosN |= (Watermark.ImagePosition.Right | Watermark.ImagePosition.Bottom);

            // Only the fields of the chosen type are written; fields of the other types keep their
            // earlier values. The Text type stores no first-page position.
            if (radioButtonTypeNone.Checked)
            {
                // None writes only the type. The text, free-text and image fields keep their
                // values, so choosing that type again later shows them.
                watermark.type = Watermark.Type.None;

            } else if (radioButtonTypeText.Checked)
            {
                watermark.type = Watermark.Type.Text;
                // comboBoxText is a DropDownList and FillDialog always selects an item, so
                // SelectedItem has a value here.
                if (comboBoxText.SelectedItem.Equals("Entwurf")) watermark.textText = Watermark.ImageText.Draft;
                else if (comboBoxText.SelectedItem.Equals("Kopie")) watermark.textText = Watermark.ImageText.Copy;
                else if (comboBoxText.SelectedItem.Equals("Vertraulich")) watermark.textText = Watermark.ImageText.Secret;
                // Text stores only the other-page position; imagePos1 is computed above but not
                // used here.
                watermark.textPosN = imagePosN;
                // The font and colour come from the preview label, which is the only place the
                // font dialog's choice is kept.
                watermark.textFontName = labelFont.Font.Name;
                watermark.textFontSize = labelFont.Font.Size;
                watermark.textFontStyle = labelFont.Font.Style;
                watermark.textFontColor = labelFont.ForeColor.ToArgb();

            } else if (radioButtonTypeFree.Checked){
                // The free-text branch writes both texts and both positions, even when the check
                // box disables the first-page inputs. The stored first-page values are then the
                // ones those disabled controls showed.
                watermark.type = Watermark.Type.FreeText;
                watermark.freeText1 = textBoxFreeText1.Text;
                watermark.freeTextN = textBoxFreeTextN.Text;
                // Decides later whether the first page follows the other pages. Both sets of
                // values are kept either way.
                watermark.freeLikeN = checkBoxLikeN.Checked;
                watermark.freePos1 = imagePos1;
                watermark.freePosN = imagePosN;
                watermark.freeFontName = labelFont.Font.Name;
                watermark.freeFontSize = labelFont.Font.Size;
                watermark.freeFontStyle = labelFont.Font.Style;
                watermark.freeFontColor = labelFont.ForeColor.ToArgb();


            } else if (radioButtonTypeCustom.Checked){
                // Paths are stored as typed. Only the picker buttons check that a file exists and
                // how large the image is.
                watermark.type = Watermark.Type.Custom;
                watermark.imageFile1 = textBoxImage1.Text;
                watermark.imageFileN = textBoxImageN.Text;
                watermark.image1LikeN = checkBoxLikeN.Checked;
                watermark.imagePos1 = imagePos1;
                watermark.imagePosN = imagePosN;
            }

            // Entwickler mode stores the system watermark and Systemverwalter stores the user
            // watermark. Anwender mode changes only dataModel.Watermark.
            if (entwickler)
            {
                // The same working object is assigned here and to dataModel.Watermark just below,
                // so both references point to one instance.
                dataModel.UserReport.System.watermark = watermark;
            } else if (verwalter)
            {
                dataModel.UserReport.User.watermark = watermark;
            }
            // Assigned in every mode. This is the watermark the rest of the program and the redraw
            // below use.
            dataModel.Watermark = watermark;

            // Collects the problems reported by WatermarkUtils. Its count decides whether the
            // dialog closes.
            List<string> messages = new List<string>();

            ///
            /// aenderungen im Dokument sichtbar machen
            ///
            if (textControl != null)
            {
                // Delete before adding, so the document carries only the new watermark. Both calls
                // append their problems to messages.
                WatermarkUtils.DeleteWatermark(textControl, messages);
                // Applies the watermark just stored, so the document shows exactly what was saved.
                WatermarkUtils.AddWatermark(watermark, textControl, messages);
                // Any reported problem shows the details dialog. The watermark stays saved in the
                // model and the document keeps whatever the two calls produced.
                if (messages.Count > 0)
                {
                    // Shows a title, three fixed lines of German text and the collected messages.
                    FailureDetailsDialog infoDlg = new FailureDetailsDialog("Hinweis", new string[]{
                        "Bei der Verarbeitung sind Fehler aufgetreten.","","Bitte prüfen Sie die Log-Datei!"
                    }, messages);
                    // Centred over this dialog, which it is shown modally on top of.
                    infoDlg.StartPosition = FormStartPosition.CenterParent;
                    infoDlg.ShowDialog(this);
                }
            }
            // On errors the dialog stays open, but the model has already been changed. Without a
            // text control, messages stays empty and the dialog closes with OK.
            if (messages.Count == 0)
            {
                // Setting DialogResult on a modal form closes it and returns OK to the caller.
                DialogResult = DialogResult.OK;
            }
        }

        /**
         * Button buttonChooseImage1:
         */
        private void buttonChooseImage_Click(object sender, EventArgs e)
        {

            // Both pickers set the same filter and reset the file name, because they share one
            // OpenFileDialog.
            openFileDialog.DefaultExt = "*.bmp";
            // Cleared so the previous choice, possibly from the other picker, is not preselected.
            openFileDialog.FileName = "";
            // Two filter entries: common image formats first, then all files.
            openFileDialog.Filter = "Bilder|*.bmp;*.jpg;*.png;*.gif;*.tif|" +
                    "Alle Dateien (*.*)|*.*";

            // Cancelling the file dialog leaves the path box unchanged.
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // A non-existent file name is ignored and the text box is not changed.
                if (File.Exists(openFileDialog.FileName))
                {
                    textBoxImage1.Text = openFileDialog.FileName;
                    if (File.Exists(textBoxImage1.Text))
                    {
                        // Loading the file as a Bitmap gives its pixel size and stored resolution
                        // for the size check below.
                        Bitmap imTest = new Bitmap(textBoxImage1.Text);
                        // The image size is converted to twips (1440 per inch) and must fit in a
                        // 16-bit value. At 96 dpi, 2184 px gives 2184*1440/96 = 32760, which
                        // passes; 2185 px gives 32775, which warns. At 300 dpi, 3000 px gives
                        // 14400 and passes. The warning does not clear the chosen path.
                        if ((imTest.Width * 1440 / imTest.HorizontalResolution) > Int16.MaxValue
                            || (imTest.Height * 1440 / imTest.VerticalResolution) > Int16.MaxValue)
                        {

                            MessageBox.Show("Die Maße des Bildes passen nicht.\n\nBitte verringern Sie die Anzahl Pixel oder setzen Sie die DPI Zahl hoch.",
                                "Warnung...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }
        }

        /**
         * Button buttonChooseImageN:
         */
        private void buttonChooseImageN_Click(object sender, EventArgs e)
        {
            // Mirrors buttonChooseImage_Click, but writes to the other-page path box. It applies
            // the same twips size check and warning.
            openFileDialog.DefaultExt = "*.bmp";
            openFileDialog.FileName = "";
            openFileDialog.Filter = "Bilder|*.bmp;*.jpg;*.png;*.gif;*.tif|" +
                    "Alle Dateien (*.*)|*.*";

            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // A non-existent file name is ignored and the path box keeps its value.
                if (File.Exists(openFileDialog.FileName))
                {
                    textBoxImageN.Text = openFileDialog.FileName;
                    if (File.Exists(textBoxImageN.Text))
                    {
                        Bitmap imTest = new Bitmap(textBoxImageN.Text);
                        // Example: 1000 px wide at 72 dpi gives 1000*1440/72 = 20000 twips, within
                        // Int16.MaxValue of 32767, so no warning appears.
                        if ((imTest.Width * 1440 / imTest.HorizontalResolution) > Int16.MaxValue
                            || (imTest.Height * 1440 / imTest.VerticalResolution) > Int16.MaxValue)
                        {

                            MessageBox.Show("Die Maße des Bildes passen nicht.\n\nBitte verringern Sie die Anzahl Pixel oder setzen Sie die DPI Zahl hoch.",
                                "Warnung...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }
        }

        /**
            * Checkbox checkBoxLikeN
            * event: check property has changed
            */
        private void checkBoxLikeN_CheckedChanged(object sender, EventArgs e)
        {
            // Only the enabled states change; the entered values are kept.
            setState(false);
        }

        /**
         * Button buttonRemove:
         */
        private void buttonRemoveWatermark_Click(object sender, EventArgs e)
        {
            // This removes the watermark from the open document only; the stored watermark
            // settings stay unchanged. Without a text control, the button does nothing.
            if (textControl != null)
            {
                // A fresh list, so only problems from this removal decide whether the dialog
                // closes.
                List<string> messages = new List<string>();
                // A successful delete closes the dialog with OK. The caller sees the same result
                // as after a saved change.
                WatermarkUtils.DeleteWatermark(textControl, messages);
                // On problems the dialog stays open so the user can retry, pick another action or
                // cancel.
                if (messages.Count > 0)
                {
                    FailureDetailsDialog infoDlg = new FailureDetailsDialog("Hinweis", new string[]{
                        "Bei der Verarbeitung sind Fehler aufgetreten.","","Bitte prüfen Sie die Log-Datei!"
                    }, messages);
                    infoDlg.StartPosition = FormStartPosition.CenterParent;
                    infoDlg.ShowDialog(this);
                }
                else
                {
                    // Closes even though nothing in the model changed.
                    DialogResult = DialogResult.OK;
                }
            }
        }

        /**
         * event: check property has changed
         */
        private void radioButtonType_CheckedChanged(object sender, EventArgs e)
        {
            // Positions and font share one set of controls across types. Switching type therefore
            // reloads them from the stored watermark, and position or font edits not yet confirmed
            // with OK are lost. Text boxes are not touched.
            setState(true);
        }

        /**
         * Button resetButton:
         */
        private void resetButton_Click(object sender, EventArgs e)
        {
            // Reset reads the mode from dataModel.RuntimeConfig. setState enables the button only
            // for Systemverwalter with a user watermark, or for Anwender.
            bool entwickler = dataModel.RuntimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Entwickler;
            bool verwalter = dataModel.RuntimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Systemverwalter;
            bool anwender = dataModel.RuntimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Anwender;

            // A Systemverwalter reset drops the user watermark. In every mode, dataModel.Watermark
            // is then rebuilt: outside Entwickler mode it uses the user watermark if one exists,
            // otherwise the system watermark.
            if (verwalter) dataModel.UserReport.User.watermark = null;
            else dataModel.Watermark = null;
            // Example: Anwender with a user watermark gets that watermark back; Systemverwalter,
            // after the user watermark has just been cleared, gets the system watermark.
            dataModel.Watermark = !entwickler && dataModel.UserReport.User.watermark != null ?
                dataModel.UserReport.User.watermark : dataModel.UserReport.System.watermark;
            // Stays empty when no text control is attached, so the dialog then closes with OK.
            List<string> messages = new List<string>();
            if (textControl != null)
            {
                // Redraws with the rebuilt dataModel.Watermark, not with the dialog's working
                // copy. Unconfirmed edits in the dialog are dropped.
                WatermarkUtils.DeleteWatermark(textControl, messages);
                 // Adds whichever watermark the model now holds, system or user.
                 WatermarkUtils.AddWatermark(dataModel.Watermark, textControl, messages);
                // On problems the dialog stays open, but the reset has already been applied to the
                // model.
                if (messages.Count > 0)
                {
                    FailureDetailsDialog infoDlg = new FailureDetailsDialog("Hinweis", new string[]{
                        "Bei der Verarbeitung sind Fehler aufgetreten.","","Bitte prüfen Sie die Log-Datei!"
                    }, messages);
                    infoDlg.StartPosition = FormStartPosition.CenterParent;
                    infoDlg.ShowDialog(this);
                }
            }
            // Closes with OK only when redrawing reported no problems. Without a text control, it
            // always closes.
            if (messages.Count == 0)
            {
                DialogResult = DialogResult.OK;
            }
        }

        /**
         * Button buttonFont:
         */
        private void buttonFont_Click(object sender, EventArgs e)
        {
            // The choice goes to the preview label only. It is kept in the watermark on OK, and
            // cancelling leaves the label unchanged.
            MyFontDialog myfont = new MyFontDialog();
            // The font dialog starts from the preview label, so it shows what setState loaded or
            // what was chosen earlier in this session.
            myfont.Font = labelFont.Font;
            myfont.Color = labelFont.ForeColor;
            myfont.StartPosition = FormStartPosition.CenterParent;
            if (myfont.ShowDialog(this) == DialogResult.OK)
            {
                // Colour and font are copied together. Both are read back from the label when OK
                // is pressed.
                labelFont.ForeColor = myfont.Color;
                labelFont.Font = myfont.Font;
            }
        }

        /// <summary>
        /// Releases the components container when disposing, then lets Form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out every control and wires the event handlers. Text, Free and Custom
        /// raise radioButtonType_CheckedChanged, but None has no handler. cancelButton returns
        /// Cancel and is the form's CancelButton, so Esc closes without saving. The reset and
        /// remove buttons start disabled until FillDialog and setState enable them. Both position
        /// grids start at left-top. All combo boxes are DropDownList, so their SelectedItem can
        /// only be one of the added strings.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WatermarkDialog));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.buttonChooseImageN = new System.Windows.Forms.Button();
            this.textBoxImageN = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxFreeTextN = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxFreeText1 = new System.Windows.Forms.TextBox();
            this.radioButtonTypeFree = new System.Windows.Forms.RadioButton();
            this.comboBoxText = new System.Windows.Forms.ComboBox();
            this.buttonChooseImage = new System.Windows.Forms.Button();
            this.textBoxImage1 = new System.Windows.Forms.TextBox();
            this.radioButtonTypeCustom = new System.Windows.Forms.RadioButton();
            this.radioButtonTypeText = new System.Windows.Forms.RadioButton();
            this.radioButtonTypeNone = new System.Windows.Forms.RadioButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.panelButton = new System.Windows.Forms.Panel();
            this.resetButton = new System.Windows.Forms.Button();
            this.buttonRemoveWatermark = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.labelFont = new System.Windows.Forms.Label();
            this.buttonFont = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.comboBoxSizeN = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.radioButtonPosCenterTopN = new System.Windows.Forms.RadioButton();
            this.radioButtonPosRightBottomN = new System.Windows.Forms.RadioButton();
            this.radioButtonPosLeftTopN = new System.Windows.Forms.RadioButton();
            this.radioButtonPosCenterBottomN = new System.Windows.Forms.RadioButton();
            this.radioButtonPosRightTopN = new System.Windows.Forms.RadioButton();
            this.radioButtonPosLeftBottomN = new System.Windows.Forms.RadioButton();
            this.radioButtonPosLeftMiddleN = new System.Windows.Forms.RadioButton();
            this.radioButtonPosRightMiddleN = new System.Windows.Forms.RadioButton();
            this.radioButtonPosCenterMiddleN = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxLikeN = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.radioButtonPosCenterMiddle = new System.Windows.Forms.RadioButton();
            this.radioButtonPosLeftTop = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.radioButtonPosCenterTop = new System.Windows.Forms.RadioButton();
            this.comboBoxSize = new System.Windows.Forms.ComboBox();
            this.radioButtonPosRightTop = new System.Windows.Forms.RadioButton();
            this.radioButtonPosLeftMiddle = new System.Windows.Forms.RadioButton();
            this.radioButtonPosRightMiddle = new System.Windows.Forms.RadioButton();
            this.radioButtonPosLeftBottom = new System.Windows.Forms.RadioButton();
            this.radioButtonPosRightBottom = new System.Windows.Forms.RadioButton();
            this.radioButtonPosCenterBottom = new System.Windows.Forms.RadioButton();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.groupBox1.SuspendLayout();
            this.panelButton.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.buttonChooseImageN);
            this.groupBox1.Controls.Add(this.textBoxImageN);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.textBoxFreeTextN);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.textBoxFreeText1);
            this.groupBox1.Controls.Add(this.radioButtonTypeFree);
            this.groupBox1.Controls.Add(this.comboBoxText);
            this.groupBox1.Controls.Add(this.buttonChooseImage);
            this.groupBox1.Controls.Add(this.textBoxImage1);
            this.groupBox1.Controls.Add(this.radioButtonTypeCustom);
            this.groupBox1.Controls.Add(this.radioButtonTypeText);
            this.groupBox1.Controls.Add(this.radioButtonTypeNone);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(342, 241);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Wasserzeichen";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(26, 211);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(43, 13);
            this.label9.TabIndex = 12;
            this.label9.Text = "Seite 1:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(24, 185);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(40, 13);
            this.label10.TabIndex = 9;
            this.label10.Text = "Seiten:";
            // 
            // buttonChooseImageN
            // 
            this.buttonChooseImageN.Location = new System.Drawing.Point(300, 178);
            this.buttonChooseImageN.Name = "buttonChooseImageN";
            this.buttonChooseImageN.Size = new System.Drawing.Size(28, 25);
            this.buttonChooseImageN.TabIndex = 11;
            this.buttonChooseImageN.Text = "...";
            this.buttonChooseImageN.UseVisualStyleBackColor = true;
            this.buttonChooseImageN.Click += new System.EventHandler(this.buttonChooseImageN_Click);
            // 
            // textBoxImageN
            // 
            this.textBoxImageN.Location = new System.Drawing.Point(81, 182);
            this.textBoxImageN.Name = "textBoxImageN";
            this.textBoxImageN.Size = new System.Drawing.Size(203, 20);
            this.textBoxImageN.TabIndex = 10;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(24, 127);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "Seite 1:";
            // 
            // textBoxFreeTextN
            // 
            this.textBoxFreeTextN.Location = new System.Drawing.Point(81, 98);
            this.textBoxFreeTextN.Name = "textBoxFreeTextN";
            this.textBoxFreeTextN.Size = new System.Drawing.Size(247, 20);
            this.textBoxFreeTextN.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 101);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Seiten:";
            // 
            // textBoxFreeText1
            // 
            this.textBoxFreeText1.Location = new System.Drawing.Point(81, 124);
            this.textBoxFreeText1.Name = "textBoxFreeText1";
            this.textBoxFreeText1.Size = new System.Drawing.Size(247, 20);
            this.textBoxFreeText1.TabIndex = 8;
            // 
            // radioButtonTypeFree
            // 
            this.radioButtonTypeFree.AutoSize = true;
            this.radioButtonTypeFree.Location = new System.Drawing.Point(7, 72);
            this.radioButtonTypeFree.Name = "radioButtonTypeFree";
            this.radioButtonTypeFree.Size = new System.Drawing.Size(62, 17);
            this.radioButtonTypeFree.TabIndex = 2;
            this.radioButtonTypeFree.Text = "Freitext:";
            this.radioButtonTypeFree.UseVisualStyleBackColor = true;
            this.radioButtonTypeFree.CheckedChanged += new System.EventHandler(this.radioButtonType_CheckedChanged);
            // 
            // comboBoxText
            // 
            this.comboBoxText.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxText.FormattingEnabled = true;
            this.comboBoxText.Location = new System.Drawing.Point(81, 42);
            this.comboBoxText.Name = "comboBoxText";
            this.comboBoxText.Size = new System.Drawing.Size(247, 21);
            this.comboBoxText.TabIndex = 4;
            // 
            // buttonChooseImage
            // 
            this.buttonChooseImage.Location = new System.Drawing.Point(300, 205);
            this.buttonChooseImage.Name = "buttonChooseImage";
            this.buttonChooseImage.Size = new System.Drawing.Size(28, 25);
            this.buttonChooseImage.TabIndex = 14;
            this.buttonChooseImage.Text = "...";
            this.buttonChooseImage.UseVisualStyleBackColor = true;
            this.buttonChooseImage.Click += new System.EventHandler(this.buttonChooseImage_Click);
            // 
            // textBoxImage1
            // 
            this.textBoxImage1.Location = new System.Drawing.Point(81, 208);
            this.textBoxImage1.Name = "textBoxImage1";
            this.textBoxImage1.Size = new System.Drawing.Size(203, 20);
            this.textBoxImage1.TabIndex = 13;
            // 
            // radioButtonTypeCustom
            // 
            this.radioButtonTypeCustom.AutoSize = true;
            this.radioButtonTypeCustom.Location = new System.Drawing.Point(7, 158);
            this.radioButtonTypeCustom.Name = "radioButtonTypeCustom";
            this.radioButtonTypeCustom.Size = new System.Drawing.Size(64, 17);
            this.radioButtonTypeCustom.TabIndex = 3;
            this.radioButtonTypeCustom.Text = "Vorlage:";
            this.radioButtonTypeCustom.UseVisualStyleBackColor = true;
            this.radioButtonTypeCustom.CheckedChanged += new System.EventHandler(this.radioButtonType_CheckedChanged);
            // 
            // radioButtonTypeText
            // 
            this.radioButtonTypeText.AutoSize = true;
            this.radioButtonTypeText.Location = new System.Drawing.Point(7, 43);
            this.radioButtonTypeText.Name = "radioButtonTypeText";
            this.radioButtonTypeText.Size = new System.Drawing.Size(46, 17);
            this.radioButtonTypeText.TabIndex = 1;
            this.radioButtonTypeText.Text = "Text";
            this.radioButtonTypeText.UseVisualStyleBackColor = true;
            this.radioButtonTypeText.CheckedChanged += new System.EventHandler(this.radioButtonType_CheckedChanged);
            // 
            // radioButtonTypeNone
            // 
            this.radioButtonTypeNone.AutoSize = true;
            this.radioButtonTypeNone.Checked = true;
            this.radioButtonTypeNone.Location = new System.Drawing.Point(7, 20);
            this.radioButtonTypeNone.Name = "radioButtonTypeNone";
            this.radioButtonTypeNone.Size = new System.Drawing.Size(51, 17);
            this.radioButtonTypeNone.TabIndex = 0;
            this.radioButtonTypeNone.TabStop = true;
            this.radioButtonTypeNone.Text = "Ohne";
            this.radioButtonTypeNone.UseVisualStyleBackColor = true;
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // panelButton
            // 
            this.panelButton.Controls.Add(this.resetButton);
            this.panelButton.Controls.Add(this.buttonRemoveWatermark);
            this.panelButton.Controls.Add(this.okButton);
            this.panelButton.Controls.Add(this.cancelButton);
            this.panelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButton.Location = new System.Drawing.Point(0, 385);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(689, 31);
            this.panelButton.TabIndex = 11;
            // 
            // resetButton
            // 
            this.resetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.resetButton.Enabled = false;
            this.resetButton.Location = new System.Drawing.Point(93, 5);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(75, 23);
            this.resetButton.TabIndex = 1;
            this.resetButton.Text = "Rücksetzen";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // buttonRemoveWatermark
            // 
            this.buttonRemoveWatermark.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRemoveWatermark.Enabled = false;
            this.buttonRemoveWatermark.Location = new System.Drawing.Point(12, 5);
            this.buttonRemoveWatermark.Name = "buttonRemoveWatermark";
            this.buttonRemoveWatermark.Size = new System.Drawing.Size(75, 23);
            this.buttonRemoveWatermark.TabIndex = 0;
            this.buttonRemoveWatermark.Text = "Ausblenden";
            this.buttonRemoveWatermark.UseVisualStyleBackColor = true;
            this.buttonRemoveWatermark.Click += new System.EventHandler(this.buttonRemoveWatermark_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(520, 5);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(601, 5);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Abbrechen";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.labelFont);
            this.groupBox4.Controls.Add(this.buttonFont);
            this.groupBox4.Location = new System.Drawing.Point(360, 12);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(317, 175);
            this.groupBox4.TabIndex = 1;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Schriftart";
            // 
            // labelFont
            // 
            this.labelFont.BackColor = System.Drawing.SystemColors.Window;
            this.labelFont.Location = new System.Drawing.Point(7, 19);
            this.labelFont.Name = "labelFont";
            this.labelFont.Size = new System.Drawing.Size(266, 140);
            this.labelFont.TabIndex = 0;
            this.labelFont.Text = "Abcdefghijklmnopqrstuvwxyz";
            this.labelFont.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonFont
            // 
            this.buttonFont.Location = new System.Drawing.Point(280, 19);
            this.buttonFont.Name = "buttonFont";
            this.buttonFont.Size = new System.Drawing.Size(28, 25);
            this.buttonFont.TabIndex = 1;
            this.buttonFont.Text = "...";
            this.buttonFont.UseVisualStyleBackColor = true;
            this.buttonFont.Click += new System.EventHandler(this.buttonFont_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.comboBoxSizeN);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.radioButtonPosCenterTopN);
            this.groupBox3.Controls.Add(this.radioButtonPosRightBottomN);
            this.groupBox3.Controls.Add(this.radioButtonPosLeftTopN);
            this.groupBox3.Controls.Add(this.radioButtonPosCenterBottomN);
            this.groupBox3.Controls.Add(this.radioButtonPosRightTopN);
            this.groupBox3.Controls.Add(this.radioButtonPosLeftBottomN);
            this.groupBox3.Controls.Add(this.radioButtonPosLeftMiddleN);
            this.groupBox3.Controls.Add(this.radioButtonPosRightMiddleN);
            this.groupBox3.Controls.Add(this.radioButtonPosCenterMiddleN);
            this.groupBox3.Location = new System.Drawing.Point(360, 193);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(317, 75);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Seiten";
            // 
            // comboBoxSizeN
            // 
            this.comboBoxSizeN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSizeN.FormattingEnabled = true;
            this.comboBoxSizeN.Location = new System.Drawing.Point(203, 13);
            this.comboBoxSizeN.Name = "comboBoxSizeN";
            this.comboBoxSizeN.Size = new System.Drawing.Size(105, 21);
            this.comboBoxSizeN.TabIndex = 11;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Position:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(158, 16);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(39, 13);
            this.label7.TabIndex = 10;
            this.label7.Text = "Größe:";
            // 
            // radioButtonPosCenterTopN
            // 
            this.radioButtonPosCenterTopN.AutoSize = true;
            this.radioButtonPosCenterTopN.Location = new System.Drawing.Point(105, 16);
            this.radioButtonPosCenterTopN.Name = "radioButtonPosCenterTopN";
            this.radioButtonPosCenterTopN.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosCenterTopN.TabIndex = 2;
            this.radioButtonPosCenterTopN.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosRightBottomN
            // 
            this.radioButtonPosRightBottomN.AutoSize = true;
            this.radioButtonPosRightBottomN.Location = new System.Drawing.Point(125, 54);
            this.radioButtonPosRightBottomN.Name = "radioButtonPosRightBottomN";
            this.radioButtonPosRightBottomN.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosRightBottomN.TabIndex = 9;
            this.radioButtonPosRightBottomN.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosLeftTopN
            // 
            this.radioButtonPosLeftTopN.AutoSize = true;
            this.radioButtonPosLeftTopN.Checked = true;
            this.radioButtonPosLeftTopN.Location = new System.Drawing.Point(85, 16);
            this.radioButtonPosLeftTopN.Name = "radioButtonPosLeftTopN";
            this.radioButtonPosLeftTopN.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosLeftTopN.TabIndex = 1;
            this.radioButtonPosLeftTopN.TabStop = true;
            this.radioButtonPosLeftTopN.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosCenterBottomN
            // 
            this.radioButtonPosCenterBottomN.AutoSize = true;
            this.radioButtonPosCenterBottomN.Location = new System.Drawing.Point(105, 54);
            this.radioButtonPosCenterBottomN.Name = "radioButtonPosCenterBottomN";
            this.radioButtonPosCenterBottomN.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosCenterBottomN.TabIndex = 8;
            this.radioButtonPosCenterBottomN.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosRightTopN
            // 
            this.radioButtonPosRightTopN.AutoSize = true;
            this.radioButtonPosRightTopN.Location = new System.Drawing.Point(125, 16);
            this.radioButtonPosRightTopN.Name = "radioButtonPosRightTopN";
            this.radioButtonPosRightTopN.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosRightTopN.TabIndex = 3;
            this.radioButtonPosRightTopN.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosLeftBottomN
            // 
            this.radioButtonPosLeftBottomN.AutoSize = true;
            this.radioButtonPosLeftBottomN.Location = new System.Drawing.Point(85, 54);
            this.radioButtonPosLeftBottomN.Name = "radioButtonPosLeftBottomN";
            this.radioButtonPosLeftBottomN.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosLeftBottomN.TabIndex = 7;
            this.radioButtonPosLeftBottomN.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosLeftMiddleN
            // 
            this.radioButtonPosLeftMiddleN.AutoSize = true;
            this.radioButtonPosLeftMiddleN.Location = new System.Drawing.Point(85, 35);
            this.radioButtonPosLeftMiddleN.Name = "radioButtonPosLeftMiddleN";
            this.radioButtonPosLeftMiddleN.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosLeftMiddleN.TabIndex = 4;
            this.radioButtonPosLeftMiddleN.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosRightMiddleN
            // 
            this.radioButtonPosRightMiddleN.AutoSize = true;
            this.radioButtonPosRightMiddleN.Location = new System.Drawing.Point(125, 35);
            this.radioButtonPosRightMiddleN.Name = "radioButtonPosRightMiddleN";
            this.radioButtonPosRightMiddleN.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosRightMiddleN.TabIndex = 6;
            this.radioButtonPosRightMiddleN.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosCenterMiddleN
            // 
            this.radioButtonPosCenterMiddleN.AutoSize = true;
            this.radioButtonPosCenterMiddleN.Location = new System.Drawing.Point(105, 35);
            this.radioButtonPosCenterMiddleN.Name = "radioButtonPosCenterMiddleN";
            this.radioButtonPosCenterMiddleN.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosCenterMiddleN.TabIndex = 5;
            this.radioButtonPosCenterMiddleN.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBoxLikeN);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.radioButtonPosCenterMiddle);
            this.groupBox2.Controls.Add(this.radioButtonPosLeftTop);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.radioButtonPosCenterTop);
            this.groupBox2.Controls.Add(this.comboBoxSize);
            this.groupBox2.Controls.Add(this.radioButtonPosRightTop);
            this.groupBox2.Controls.Add(this.radioButtonPosLeftMiddle);
            this.groupBox2.Controls.Add(this.radioButtonPosRightMiddle);
            this.groupBox2.Controls.Add(this.radioButtonPosLeftBottom);
            this.groupBox2.Controls.Add(this.radioButtonPosRightBottom);
            this.groupBox2.Controls.Add(this.radioButtonPosCenterBottom);
            this.groupBox2.Location = new System.Drawing.Point(360, 274);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(317, 100);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "1. Seite";
            // 
            // checkBoxLikeN
            // 
            this.checkBoxLikeN.AutoSize = true;
            this.checkBoxLikeN.Location = new System.Drawing.Point(8, 19);
            this.checkBoxLikeN.Name = "checkBoxLikeN";
            this.checkBoxLikeN.Size = new System.Drawing.Size(114, 17);
            this.checkBoxLikeN.TabIndex = 0;
            this.checkBoxLikeN.Text = "Wie andere Seiten";
            this.checkBoxLikeN.UseVisualStyleBackColor = true;
            this.checkBoxLikeN.CheckedChanged += new System.EventHandler(this.checkBoxLikeN_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 42);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(47, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Position:";
            // 
            // radioButtonPosCenterMiddle
            // 
            this.radioButtonPosCenterMiddle.AutoSize = true;
            this.radioButtonPosCenterMiddle.Location = new System.Drawing.Point(105, 61);
            this.radioButtonPosCenterMiddle.Name = "radioButtonPosCenterMiddle";
            this.radioButtonPosCenterMiddle.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosCenterMiddle.TabIndex = 6;
            this.radioButtonPosCenterMiddle.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosLeftTop
            // 
            this.radioButtonPosLeftTop.AutoSize = true;
            this.radioButtonPosLeftTop.Checked = true;
            this.radioButtonPosLeftTop.Location = new System.Drawing.Point(85, 42);
            this.radioButtonPosLeftTop.Name = "radioButtonPosLeftTop";
            this.radioButtonPosLeftTop.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosLeftTop.TabIndex = 2;
            this.radioButtonPosLeftTop.TabStop = true;
            this.radioButtonPosLeftTop.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(158, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Größe:";
            // 
            // radioButtonPosCenterTop
            // 
            this.radioButtonPosCenterTop.AutoSize = true;
            this.radioButtonPosCenterTop.Location = new System.Drawing.Point(105, 42);
            this.radioButtonPosCenterTop.Name = "radioButtonPosCenterTop";
            this.radioButtonPosCenterTop.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosCenterTop.TabIndex = 3;
            this.radioButtonPosCenterTop.UseVisualStyleBackColor = true;
            // 
            // comboBoxSize
            // 
            this.comboBoxSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSize.FormattingEnabled = true;
            this.comboBoxSize.Location = new System.Drawing.Point(203, 39);
            this.comboBoxSize.Name = "comboBoxSize";
            this.comboBoxSize.Size = new System.Drawing.Size(105, 21);
            this.comboBoxSize.TabIndex = 12;
            // 
            // radioButtonPosRightTop
            // 
            this.radioButtonPosRightTop.AutoSize = true;
            this.radioButtonPosRightTop.Location = new System.Drawing.Point(125, 42);
            this.radioButtonPosRightTop.Name = "radioButtonPosRightTop";
            this.radioButtonPosRightTop.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosRightTop.TabIndex = 4;
            this.radioButtonPosRightTop.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosLeftMiddle
            // 
            this.radioButtonPosLeftMiddle.AutoSize = true;
            this.radioButtonPosLeftMiddle.Location = new System.Drawing.Point(85, 61);
            this.radioButtonPosLeftMiddle.Name = "radioButtonPosLeftMiddle";
            this.radioButtonPosLeftMiddle.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosLeftMiddle.TabIndex = 5;
            this.radioButtonPosLeftMiddle.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosRightMiddle
            // 
            this.radioButtonPosRightMiddle.AutoSize = true;
            this.radioButtonPosRightMiddle.Location = new System.Drawing.Point(125, 61);
            this.radioButtonPosRightMiddle.Name = "radioButtonPosRightMiddle";
            this.radioButtonPosRightMiddle.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosRightMiddle.TabIndex = 7;
            this.radioButtonPosRightMiddle.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosLeftBottom
            // 
            this.radioButtonPosLeftBottom.AutoSize = true;
            this.radioButtonPosLeftBottom.Location = new System.Drawing.Point(85, 80);
            this.radioButtonPosLeftBottom.Name = "radioButtonPosLeftBottom";
            this.radioButtonPosLeftBottom.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosLeftBottom.TabIndex = 8;
            this.radioButtonPosLeftBottom.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosRightBottom
            // 
            this.radioButtonPosRightBottom.AutoSize = true;
            this.radioButtonPosRightBottom.Location = new System.Drawing.Point(125, 80);
            this.radioButtonPosRightBottom.Name = "radioButtonPosRightBottom";
            this.radioButtonPosRightBottom.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosRightBottom.TabIndex = 10;
            this.radioButtonPosRightBottom.UseVisualStyleBackColor = true;
            // 
            // radioButtonPosCenterBottom
            // 
            this.radioButtonPosCenterBottom.AutoSize = true;
            this.radioButtonPosCenterBottom.Location = new System.Drawing.Point(105, 80);
            this.radioButtonPosCenterBottom.Name = "radioButtonPosCenterBottom";
            this.radioButtonPosCenterBottom.Size = new System.Drawing.Size(14, 13);
            this.radioButtonPosCenterBottom.TabIndex = 9;
            this.radioButtonPosCenterBottom.UseVisualStyleBackColor = true;
            // 
            // WatermarkDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(689, 416);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.panelButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WatermarkDialog";
            this.Text = "Hintergrund einrichten...";
            this.Load += new System.EventHandler(this.WatermarkDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelButton.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

    }

}
