/*
 * Edits the field options of one print field on private copies and writes them back only when the
 * user confirms. The constructor copies printField.fieldOptions into options, fixes the offered
 * list and applies read-only mode. FillList then rebuilds the ListView and the add combo from
 * options. ShowSelected loads the selected copy into the parameter box, and typing writes straight
 * into that copy. Add and Remove change options and call FillList again. OK runs Check on every
 * copy and stops at the first error. Only when all copies pass does it store the list, refresh the
 * print field and mark the model dirty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TextControl.Common;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog for the field options of a report field. The options are shown with their
	/// description from the configuration (Feldoptionen); options can be added from the option list
	/// of the edit mode (Experte for Entwickler, Normal otherwise; all options if that list is not
	/// configured, which the serializer reads as empty), removed and given a parameter. The dialog
	/// works on a copy. OK stores the options where RebuildFields takes them from: in Entwickler
	/// mode in the system report's field, otherwise in the user report's copy of the field (dropped
	/// again when its options equal the system's, as the import does), and updates the print field
	/// and the dirty flag.
	/// </summary>
	public class FieldOptionDialog : Form
	{
		private DataModel dataModel;
		private PrintField printField;
		private bool readOnly;
		private Config.Config config;
		/// <summary>
		/// These are the working copies. Each ListView item's Tag points at one of them, so edits
		/// through the list change these objects directly.
		/// </summary>
		private List<FieldOption> options = new List<FieldOption>();
		/// <summary>
		/// This list sets the order of the entries in the add combo.
		/// </summary>
		private List<FieldOptionName> offered = new List<FieldOptionName>();

		private Label labelField;
		private ListView listView;
		private Panel editPanel;
		private Label labelParameter;
		private TextBox textBoxParameter;
		private TextBox textBoxDescription;
		private ComboBox comboBoxOption;
		private Button buttonAdd;
		private Button buttonRemove;
		private Panel buttonPanel;
		private Button okButton;
		private Button cancelButton;

		public FieldOptionDialog(DataModel dataModel, PrintField printField, bool readOnly)
		{
			this.dataModel = dataModel;
			this.printField = printField;
			this.readOnly = readOnly;
			this.config = dataModel.RuntimeConfig.config;
			InitializeComponent();

			this.labelField.Text = string.Format("Feld: {0} ({1})", printField.name, printField.format);
			if (printField.fieldOptions != null)
			{
				foreach (FieldOption fieldOption in printField.fieldOptions)
				{
					// A copy is made so that Cancel leaves the field's own option objects
					// untouched.
					FieldOption copy = new FieldOption();
					copy.name = fieldOption.name;
					copy.parameter = fieldOption.parameter;
					options.Add(copy);
				}
			}

			List<FieldOptionName> list = dataModel.RuntimeConfig.editMode == EditMode.Entwickler ? config.expertOptions : config.normalOptions;
			// The cast gives both branches a common type. Enum.GetValues returns a
			// FieldOptionName[] as Array, which implements that interface.
			offered.AddRange(list != null && list.Count > 0 ? list : (IEnumerable<FieldOptionName>)Enum.GetValues(typeof(FieldOptionName)));

			textBoxParameter.ReadOnly = readOnly;
			comboBoxOption.Enabled = !readOnly;
			buttonAdd.Enabled = !readOnly;
			buttonRemove.Enabled = !readOnly;
			okButton.Visible = !readOnly;
			// In read-only mode OK is hidden and the cancel button closes the dialog.
			cancelButton.Text = readOnly ? "Schliessen" : "Abbrechen";
			FillList(null);
		}

		private string GetCaption(FieldOptionName name)
		{
			FieldOptionDescription description = config.GetFieldOptionDescription(name);
			return description != null ? description.name : "";
		}

		/// <summary>
		/// Fills the option list, selects the given option and offers the options the field does
		/// not carry yet: an option counts once per field (PrintField.GetFieldOption takes the first).
		/// </summary>
		private void FillList(FieldOption selected)
		{
			listView.BeginUpdate();
			listView.Items.Clear();
			foreach (FieldOption fieldOption in options)
			{
				// The sub-items follow the columns Option, Bezeichnung and Parameter. The
				// parameter edit updates index 2.
				ListViewItem item = new ListViewItem(fieldOption.name.ToString());
				item.SubItems.Add(GetCaption(fieldOption.name));
				item.SubItems.Add(fieldOption.parameter);
				item.Tag = fieldOption;
				item.Selected = fieldOption == selected;
				listView.Items.Add(item);
			}
			listView.EndUpdate();

			comboBoxOption.Items.Clear();
			foreach (FieldOptionName name in offered)
			{
				if (!options.Exists(o => o.name == name))
				{
					// The entry reads "name - caption". buttonAdd_Click parses everything before
					// the first space back into the enum, so this format must keep the name first
					// and followed by a space. For option N the entry starts "N - " even when the
					// caption is empty.
					comboBoxOption.Items.Add(name + " - " + GetCaption(name));
				}
			}
			if (comboBoxOption.Items.Count > 0)
			{
				// Preselecting the first entry means Add always finds a selected item whenever it
				// is enabled.
				comboBoxOption.SelectedIndex = 0;
			}
			// Add is switched off once every offered option is on the field.
			buttonAdd.Enabled = !readOnly && comboBoxOption.Items.Count > 0;
			ShowSelected();
		}

		private FieldOption GetSelected()
		{
			return listView.SelectedItems.Count > 0 ? (FieldOption)listView.SelectedItems[0].Tag : null;
		}

		private void ShowSelected()
		{
			FieldOption fieldOption = GetSelected();
			FieldOptionDescription description = fieldOption != null ? config.GetFieldOptionDescription(fieldOption.name) : null;
			// The handler is unhooked while the box is loaded, so showing an option is not taken
			// as an edit of it.
			textBoxParameter.TextChanged -= textBoxParameter_TextChanged;
			textBoxParameter.Text = fieldOption != null ? fieldOption.parameter : "";
			// A maxLen of 0 or less puts no limit from the description; 32767 is the TextBox
			// default.
			textBoxParameter.MaxLength = description != null && description.maxLen > 0 ? description.maxLen : 32767;
			textBoxParameter.TextChanged += textBoxParameter_TextChanged;
			textBoxParameter.Enabled = fieldOption != null;
			textBoxDescription.Text = description != null ? description.description : "";
			buttonRemove.Enabled = !readOnly && fieldOption != null;
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			ShowSelected();
		}

		private void textBoxParameter_TextChanged(object sender, EventArgs e)
		{
			FieldOption fieldOption = GetSelected();
			if (fieldOption != null)
			{
				// An empty parameter is stored as none, like options without parameter.
				fieldOption.parameter = textBoxParameter.Text.Length > 0 ? textBoxParameter.Text : null;
				// The list row is updated directly so that the list need not be rebuilt, which
				// would lose the selection.
				listView.SelectedItems[0].SubItems[2].Text = fieldOption.parameter;
			}
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			string text = (string)comboBoxOption.SelectedItem;
			FieldOption fieldOption = new FieldOption();
			// For the entry "S - …" the text up to the first space is "S", which Enum.Parse turns
			// into FieldOptionName.S.
			fieldOption.name = (FieldOptionName)Enum.Parse(typeof(FieldOptionName), text.Substring(0, text.IndexOf(' ')));
			options.Add(fieldOption);
			// The new option is selected, and FillList drops it from the combo.
			FillList(fieldOption);
			textBoxParameter.Select();
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			options.Remove(GetSelected());
			FillList(null);
		}

		/// <summary>
		/// Returns an error text, or null if the parameter fits the description (Benoetigt, Format).
		/// N, S and O are read as whole numbers by PrintField.PrepareFieldOptions.
		/// </summary>
		private string Check(FieldOption fieldOption)
		{
			FieldOptionDescription description = config.GetFieldOptionDescription(fieldOption.name);
			string parameter = fieldOption.parameter;
			int intValue;
			double doubleValue;
			// N, S, O and any option described as Ganzzahl are treated as integers. For N, a
			// parameter of "3.5" fails at int.TryParse, and no parameter at all fails as missing.
			// A Zahl parameter is parsed with the current culture, so its decimal separator
			// applies.
			bool integer = fieldOption.name == FieldOptionName.N || fieldOption.name == FieldOptionName.S || fieldOption.name == FieldOptionName.O
				|| (description != null && description.format == FieldFormat.Ganzzahl);
			if (parameter == null)
			{
				return (integer || (description != null && description.required)) ? "benötigt einen Parameter." : null;
			}
			if (integer && !int.TryParse(parameter, out intValue))
			{
				return "benötigt eine ganze Zahl als Parameter.";
			}
			if (description != null && description.format == FieldFormat.Zahl && !double.TryParse(parameter, NumberStyles.Float, CultureInfo.CurrentCulture, out doubleValue))
			{
				return "benötigt eine Zahl als Parameter.";
			}
			return null;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			foreach (FieldOption fieldOption in options)
			{
				string error = Check(fieldOption);
				if (error != null)
				{
					// This gives, for example, "Die Option N benötigt eine ganze Zahl als
					// Parameter.". Returning here leaves every store untouched.
					MessageBox.Show(string.Format("Die Option {0} {1}", fieldOption.name, error), "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}

			// The print field's source is taken to be the field of the system report.
			Field systemField = (Field)printField.source;
			List<FieldOption> stored = options;
			if (dataModel.RuntimeConfig.editMode == EditMode.Entwickler)
			{
				systemField.fieldOptions = options;
			}
			else
			{
				Report user = dataModel.UserReport.User;
				Field userField = user.GetField(systemField.name);
				// If the user's options match the system's, no user copy is kept and the print
				// field shows the system list.
				if (FieldOption.CheckEqual(options, systemField.fieldOptions))
				{
					stored = systemField.fieldOptions;
					if (userField != null)
					{
						// A user field exists, so its category is looked up to remove it. A
						// category left with no fields is dropped too.
						FieldCategory userCategory = user.GetFieldCategoryByField(systemField.name);
						userCategory.fields.Remove(userField);
						if (userCategory.fields.Count == 0)
						{
							user.fieldCategories.Remove(userCategory);
						}
					}
				}
				else
				{
					if (userField == null)
					{
						// The user copy sits in a category named like the system one.
						string categoryName = dataModel.UserReport.System.GetFieldCategoryByField(systemField.name).name;
						FieldCategory userCategory = user.GetFieldCategory(categoryName);
						if (userCategory == null)
						{
							userCategory = new FieldCategory();
							userCategory.name = categoryName;
							user.fieldCategories.Add(userCategory);
						}
						// The clone carries the system field's other settings into the user copy;
						// only its options are replaced below.
						userField = Utils.Clone<Field>(systemField);
						userCategory.fields.Add(userField);
					}
					userField.fieldOptions = options;
				}
			}
			// stored is the system list when the user copy was dropped, otherwise the working
			// list.
			printField.Update(stored);
			dataModel.SetDirty();
			this.DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void InitializeComponent()
		{
			this.labelField = new Label();
			this.listView = new ListView();
			this.editPanel = new Panel();
			this.labelParameter = new Label();
			this.textBoxParameter = new TextBox();
			this.textBoxDescription = new TextBox();
			this.comboBoxOption = new ComboBox();
			this.buttonAdd = new Button();
			this.buttonRemove = new Button();
			this.buttonPanel = new Panel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.editPanel.SuspendLayout();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();

			this.labelField.Dock = DockStyle.Top;
			this.labelField.Name = "labelField";
			this.labelField.Padding = new Padding(10, 8, 10, 0);
			this.labelField.Size = new Size(484, 28);

			this.listView.Columns.Add("Option", 60);
			this.listView.Columns.Add("Bezeichnung", 300);
			this.listView.Columns.Add("Parameter", 100);
			this.listView.Dock = DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.TabIndex = 0;
			this.listView.View = View.Details;
			this.listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);

			this.labelParameter.AutoSize = true;
			this.labelParameter.Location = new Point(13, 11);
			this.labelParameter.Text = "Parameter:";
			this.textBoxParameter.Location = new Point(85, 8);
			this.textBoxParameter.Name = "textBoxParameter";
			this.textBoxParameter.Size = new Size(140, 20);
			this.textBoxParameter.TabIndex = 1;
			this.textBoxParameter.TextChanged += new EventHandler(this.textBoxParameter_TextChanged);
			this.buttonRemove.Location = new Point(397, 6);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new Size(75, 23);
			this.buttonRemove.TabIndex = 2;
			this.buttonRemove.Text = "Entfernen";
			this.buttonRemove.UseVisualStyleBackColor = true;
			this.buttonRemove.Click += new EventHandler(this.buttonRemove_Click);
			this.textBoxDescription.BackColor = SystemColors.Window;
			this.textBoxDescription.Location = new Point(13, 36);
			this.textBoxDescription.Multiline = true;
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.ReadOnly = true;
			this.textBoxDescription.ScrollBars = ScrollBars.Vertical;
			this.textBoxDescription.Size = new Size(459, 60);
			this.textBoxDescription.TabStop = false;
			this.comboBoxOption.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxOption.Location = new Point(13, 104);
			this.comboBoxOption.Name = "comboBoxOption";
			this.comboBoxOption.Size = new Size(378, 21);
			this.comboBoxOption.TabIndex = 3;
			this.buttonAdd.Location = new Point(397, 103);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new Size(75, 23);
			this.buttonAdd.TabIndex = 4;
			this.buttonAdd.Text = "Hinzufügen";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
			this.editPanel.Controls.Add(this.labelParameter);
			this.editPanel.Controls.Add(this.textBoxParameter);
			this.editPanel.Controls.Add(this.buttonRemove);
			this.editPanel.Controls.Add(this.textBoxDescription);
			this.editPanel.Controls.Add(this.comboBoxOption);
			this.editPanel.Controls.Add(this.buttonAdd);
			this.editPanel.Dock = DockStyle.Bottom;
			this.editPanel.Name = "editPanel";
			this.editPanel.Size = new Size(484, 134);

			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Controls.Add(this.cancelButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new Size(484, 31);
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Location = new Point(320, 5);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 5;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(401, 5);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Abbrechen";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(484, 401);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.labelField);
			this.Controls.Add(this.editPanel);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FieldOptionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Feldoptionen";
			this.editPanel.ResumeLayout(false);
			this.editPanel.PerformLayout();
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
