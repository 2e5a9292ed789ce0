/*
 * Each block of the system report is loaded into an Entry holding the original, an edited copy and
 * a copy of the options in effect. Selecting a row fills the edit area through ShowEntry, and
 * edits flow back through Edit_Changed into that copy and the grid row. The loading flag keeps
 * these programmatic fills from being taken as edits. Add, remove and move change only the entries
 * list, with removed originals set aside. OK checks names and data kinds, then Apply writes
 * everything into the system and user reports in one pass, moving cached content and dirty marks
 * to the new names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog for the blocks of the report: add, rename, remove and order them, with data kind,
	/// type and options. Works on copies; the report is changed only by OK, and then
	/// IsChanged tells the main window to rebuild its tabs.
	/// Only Entwickler change the blocks themselves. The order and the options can be changed in
	/// every mode that may write; outside Entwickler the options go into the user report's copy of
	/// the block, as in the property grid.
	/// </summary>
	public class ReportControlsDialog : Form
	{
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(ReportControlsDialog));

		/// <summary>
		/// The option fields of ControlOptions with their texts in the property grid.
		/// </summary>
		private static readonly string[,] OPTIONS = new string[,] {
			{ "pagebreakBefore", "Seitenwechsel vor dem Textbaustein" },
			{ "pagebreakAfter", "Seitenwechsel nach dem Textbaustein" },
			{ "holdTogether", "Zeilen auf einer Seite zusammenhalten" },
			{ "longIndents", "Absatzformatierung aus Langtext übernehmen" },
			{ "longFontname", "Zeichensatz aus Langtext übernehmen" },
			{ "longFontsize", "Zeichengrösse aus Langtext übernehmen" },
			{ "noEndline", "Textbaustein ohne Endezeile" },
			{ "longWithShorttext", "Langtext mit Kurztext" }
		};

		/// <summary>
		/// One block in the list: the report's block (null for a new one) and the edited copy.
		/// </summary>
		private class Entry
		{
			public Xml.Control original;
			public Xml.Control work;
			/// <summary>
			/// Copy of the options in effect: the system block's, or outside Entwickler the user's
			/// own where present. The checkboxes edit this copy.
			/// </summary>
			public ControlOptions options;
			/// <summary>
			/// Set only when a checkbox changed; Apply uses it to decide whether and where the
			/// options are written.
			/// </summary>
			public bool optionsChanged;
		}

		private DataModel dataModel;
		private bool readOnly;
		private bool developer;
		private List<Entry> entries = new List<Entry>();
		/// <summary>
		/// Originals of deleted blocks; Apply removes them from both reports. New blocks that were
		/// deleted never get here.
		/// </summary>
		private List<Xml.Control> removed = new List<Xml.Control>();
		/// <summary>
		/// Set by every edit, add, remove or move; when false, OK skips validation and Apply.
		/// </summary>
		private bool modified = false;
		/// <summary>
		/// True while FillTable or ShowEntry set controls, so the SelectionChanged and Edit_Changed
		/// events this raises are ignored.
		/// </summary>
		private bool loading = false;
		private bool isChanged = false;

		private DataGridView dataGridView;
		private Button addButton;
		private Button removeButton;
		private Button upButton;
		private Button downButton;
		private GroupBox groupBoxControl;
		private TextBox textBoxName;
		private TextBox textBoxDescription;
		private NumericUpDown numericDatakind;
		private TextBox textBoxDatakindName;
		private ComboBox comboBoxType;
		private GroupBox groupBoxOptions;
		/// <summary>
		/// Each checkbox's Tag holds the FieldInfo of its ControlOptions field, so reading and
		/// writing go by reflection.
		/// </summary>
		private CheckBox[] checkBoxOptions;
		private Panel buttonPanel;
		private Button okButton;
		private Button cancelButton;

		public ReportControlsDialog(DataModel dataModel)
		{
			this.dataModel = dataModel;
			this.readOnly = dataModel.RuntimeConfig.readOnly;
			this.developer = dataModel.RuntimeConfig.editMode == EditMode.Entwickler;
			InitializeComponent();
		}

		/// <summary>
		/// True when OK has changed the report.
		/// </summary>
		public bool IsChanged
		{
			get { return isChanged; }
		}

		private void ReportControlsDialog_Load(object sender, EventArgs e)
		{
			// Every ControlType value is listed so SelectedItem can be set straight to a block's
			// type.
			foreach (ControlType type in Enum.GetValues(typeof(ControlType)))
			{
				comboBoxType.Items.Add(type);
			}

			foreach (Xml.Control control in dataModel.UserReport.System.controls)
			{
				Entry entry = new Entry();
				entry.original = control;
				entry.work = new Xml.Control(control);
				// Outside Entwickler the options in effect are the user's, where he has his own.
				ControlOptions options = control.controlOptions;
				// The user copy is looked up by the block's name.
				Xml.Control userControl = dataModel.UserReport.User.GetControl(control.name);
				if (!developer && userControl != null && userControl.controlOptions != null)
				{
					options = userControl.controlOptions;
				}
				// Copied so checkbox edits do not reach the report's options object before OK.
				entry.options = CopyOptions(options);
				entries.Add(entry);
			}

			addButton.Enabled = developer && !readOnly;
			okButton.Visible = !readOnly;
			// In read-only mode OK is hidden and the cancel button only closes.
			cancelButton.Text = readOnly ? "Schliessen" : "Abbrechen";
			// With no blocks nothing gets selected, and ShowEntry clears and disables the edit
			// area.
			FillTable(0);
		}

		/// <summary>
		/// Copies only the fields named in OPTIONS. A null source gives a new ControlOptions with
		/// its own defaults.
		/// </summary>
		private static ControlOptions CopyOptions(ControlOptions source)
		{
			ControlOptions result = new ControlOptions();
			if (source != null)
			{
				for (int i = 0; i < OPTIONS.GetLength(0); i++)
				{
					FieldInfo field = typeof(ControlOptions).GetField(OPTIONS[i, 0]);
					field.SetValue(result, field.GetValue(source));
				}
			}
			return result;
		}

		private Entry Current()
		{
			// Null when no row is current or the row index lies outside the list.
			return dataGridView.CurrentRow != null && dataGridView.CurrentRow.Index < entries.Count ? entries[dataGridView.CurrentRow.Index] : null;
		}

		/// <summary>
		/// Lists the blocks in their order and selects the row at index.
		/// </summary>
		private void FillTable(int index)
		{
			// Rows.Clear and setting CurrentCell both raise SelectionChanged, which must not run
			// ShowEntry halfway.
			loading = true;
			dataGridView.Rows.Clear();
			for (int i = 0; i < entries.Count; i++)
			{
				Xml.Control work = entries[i].work;
				// The Nr column is the 1-based position, e.g. the third entry shows 3.
				dataGridView.Rows.Add(i + 1, work.name, work.description, work.datakind, work.type);
			}
			// An index of -1 (after the last block is removed) selects nothing explicitly.
			if (index >= 0 && index < entries.Count)
			{
				dataGridView.CurrentCell = dataGridView.Rows[index].Cells[0];
			}
			loading = false;
			ShowEntry();
		}

		private void ShowEntry()
		{
			Entry entry = Current();
			bool selected = entry != null;
			// Only Entwickler with write rights may change name, description, data kind or type,
			// or remove a block.
			bool structure = selected && developer && !readOnly;
			loading = true;
			textBoxName.Text = selected ? entry.work.name : "";
			textBoxDescription.Text = selected ? entry.work.description : "";
			// Setting Value outside Minimum..Maximum throws, so the kind is clamped; e.g. -5 shows
			// 0, and any later edit in the area writes that clamped value back.
			numericDatakind.Value = selected ? Math.Max(numericDatakind.Minimum, Math.Min(numericDatakind.Maximum, entry.work.datakind)) : 0;
			textBoxDatakindName.Text = selected ? entry.work.datakindname : "";
			comboBoxType.SelectedItem = selected ? (object)entry.work.type : null;
			for (int i = 0; i < checkBoxOptions.Length; i++)
			{
				checkBoxOptions[i].Checked = selected && (bool)((FieldInfo)checkBoxOptions[i].Tag).GetValue(entry.options);
			}
			groupBoxControl.Enabled = structure;
			removeButton.Enabled = structure;
			// Only text blocks of type Content carry options, as in the property grid.
			groupBoxOptions.Enabled = selected && !readOnly && entry.work.type == ControlType.Content;
			// Up and down stay disabled at the list ends, which MoveEntry relies on.
			upButton.Enabled = selected && !readOnly && dataGridView.CurrentRow.Index > 0;
			downButton.Enabled = selected && !readOnly && dataGridView.CurrentRow.Index < entries.Count - 1;
			loading = false;
		}

		private void dataGridView_SelectionChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				ShowEntry();
			}
		}

		/// <summary>
		/// Takes every field of the edit area into the copy of the selected block.
		/// </summary>
		private void Edit_Changed(object sender, EventArgs e)
		{
			Entry entry = Current();
			if (loading || entry == null)
			{
				return;
			}
			// All fields are taken at once, whatever control raised the event.
			entry.work.name = textBoxName.Text.Trim();
			entry.work.description = textBoxDescription.Text;
			entry.work.datakind = (long)numericDatakind.Value;
			entry.work.datakindname = textBoxDatakindName.Text;
			if (comboBoxType.SelectedItem != null)
			{
				entry.work.type = (ControlType)comboBoxType.SelectedItem;
			}
			// Options are written only when a checkbox raised the event, so optionsChanged marks
			// real option edits.
			if (sender is CheckBox)
			{
				for (int i = 0; i < checkBoxOptions.Length; i++)
				{
					((FieldInfo)checkBoxOptions[i].Tag).SetValue(entry.options, checkBoxOptions[i].Checked);
				}
				entry.optionsChanged = true;
			}
			modified = true;

			// The row is updated in place instead of calling FillTable, so selection and focus
			// stay put.
			DataGridViewRow row = dataGridView.CurrentRow;
			row.Cells[1].Value = entry.work.name;
			row.Cells[2].Value = entry.work.description;
			row.Cells[3].Value = entry.work.datakind;
			row.Cells[4].Value = entry.work.type;
			// The option group follows a type change at once.
			groupBoxOptions.Enabled = !readOnly && entry.work.type == ControlType.Content;
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			Entry entry = new Entry();
			entry.work = new Xml.Control();
			entry.work.type = ControlType.Content;
			// Starts at count + 1 and skips names in use; e.g. with three blocks and Textbaustein4
			// taken, the new one is Textbaustein5.
			int number = entries.Count + 1;
			while (entries.Exists(x => string.Equals(x.work.name, "Textbaustein" + number)))
			{
				number++;
			}
			entry.work.name = "Textbaustein" + number;
			// The same defaults as the RLV import gives a block without arguments.
			entry.options = new ControlOptions();
			entry.options.noEndline = dataModel.UserReport.System.version >= 101;
			entry.options.longWithShorttext = true;

			// A new block goes below the selected one.
			int index = dataGridView.CurrentRow != null ? dataGridView.CurrentRow.Index + 1 : entries.Count;
			entries.Insert(index, entry);
			modified = true;
			FillTable(index);
			// Focus moves to the name so it can be typed over at once.
			textBoxName.Select();
			textBoxName.SelectAll();
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			Entry entry = Current();
			if (entry == null)
			{
				MessageBox.Show("Kein Eintrag ausgewählt!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			string question = string.Format("Wollen Sie den Textbaustein {0} wirklich entfernen?", entry.work.name);
			if (MessageBox.Show(question, "Frage", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				int index = dataGridView.CurrentRow.Index;
				if (entry.original != null)
				{
					removed.Add(entry.original);
				}
				entries.Remove(entry);
				modified = true;
				// Selects the row now at the same position, or the new last one; with the list
				// empty this is -1.
				FillTable(Math.Min(index, entries.Count - 1));
			}
		}

		private void MoveEntry(int offset)
		{
			// offset is -1 or 1; this method does not check the bounds itself.
			int index = dataGridView.CurrentRow.Index;
			Entry entry = entries[index];
			entries.RemoveAt(index);
			entries.Insert(index + offset, entry);
			modified = true;
			FillTable(index + offset);
		}

		private void upButton_Click(object sender, EventArgs e)
		{
			MoveEntry(-1);
		}

		private void downButton_Click(object sender, EventArgs e)
		{
			MoveEntry(1);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Without changes OK just closes and IsChanged stays false.
			if (modified)
			{
				// Blocks are found by name (tabs, user report), and the print maps each data kind
				// above 0 to one block.
				List<string> names = new List<string>();
				Dictionary<long, string> datakinds = new Dictionary<long, string>();
				for (int i = 0; i < entries.Count; i++)
				{
					Xml.Control work = entries[i].work;
					string message = null;
					if (string.IsNullOrEmpty(work.name))
					{
						message = "Bitte geben Sie einen Namen an.";
					}
					else if (names.Contains(work.name))
					{
						message = string.Format("Der Name '{0}' ist bereits vergeben.", work.name);
					}
					else if (work.datakind > 0 && datakinds.ContainsKey(work.datakind))
					{
						message = string.Format("Die Datenart {0} ist bereits dem Textbaustein '{1}' zugeordnet.", work.datakind, datakinds[work.datakind]);
					}
					if (message != null)
					{
						// The first offending row is selected and the dialog stays open.
						dataGridView.CurrentCell = dataGridView.Rows[i].Cells[0];
						MessageBox.Show(message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					names.Add(work.name);
					if (work.datakind > 0)
					{
						datakinds.Add(work.datakind, work.name);
					}
				}
				Apply();
				isChanged = true;
			}
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Writes the list into the report: removed blocks go with their user copy, the others
		/// take the edited values and their new index, user copies follow renames and order. The
		/// data model's cache of block contents and the change marks are moved to the new names.
		/// </summary>
		private void Apply()
		{
			Report system = dataModel.UserReport.System;
			Report user = dataModel.UserReport.User;

			// The removed blocks' dirty marks are cleared together with them.
			foreach (Xml.Control control in removed)
			{
				system.controls.Remove(control);
				Xml.Control userControl = user.GetControl(control.name);
				if (userControl != null)
				{
					user.controls.Remove(userControl);
				}
				dataModel.ClearDirty(control.name);
				LOGGER.DebugFormat("Textbaustein entfernt: {0}", control.name);
			}

			// All that hangs on the old names is read before the first rename, so swapped names
			// cannot mix up.
			int count = entries.Count;
			// Example: blocks A and B swap names; reading A's user copy after B is already called
			// A would return the wrong one.
			Xml.Control[] userControls = new Xml.Control[count];
			byte[][] data = new byte[count][];
			bool[] dirty = new bool[count];
			for (int i = 0; i < count; i++)
			{
				Xml.Control original = entries[i].original;
				if (original != null)
				{
					userControls[i] = user.GetControl(original.name);
					data[i] = dataModel.GetControlData(original.name);
					dirty[i] = dataModel.ClearDirty(original.name);
				}
			}

			// The list is rebuilt in entry order, so index runs 0 to count - 1.
			system.controls.Clear();
			for (int i = 0; i < count; i++)
			{
				Entry entry = entries[i];
				// The existing object is kept so other references to it stay valid.
				Xml.Control control = entry.original != null ? entry.original : new Xml.Control();
				bool renamed = entry.original == null || !string.Equals(entry.original.name, entry.work.name);
				if (renamed)
				{
					LOGGER.DebugFormat("Textbaustein {0} -> {1}", entry.original != null ? entry.original.name : "(neu)", entry.work.name);
				}
				control.name = entry.work.name;
				control.description = entry.work.description;
				control.datakind = entry.work.datakind;
				control.datakindname = entry.work.datakindname;
				control.type = entry.work.type;
				control.index = i;
				// New blocks and Entwickler option edits go into the system block; other option
				// edits go into the user copy.
				if (entry.original == null || (developer && entry.optionsChanged))
				{
					control.controlOptions = entry.options;
				}
				else if (entry.optionsChanged)
				{
					if (userControls[i] == null)
					{
						// Created after the fields above are set, so the new user copy starts from
						// the edited values.
						userControls[i] = new Xml.Control(control);
						user.controls.Add(userControls[i]);
					}
					userControls[i].controlOptions = entry.options;
				}
				if (userControls[i] != null)
				{
					userControls[i].name = control.name;
					userControls[i].index = i;
				}
				system.controls.Add(control);

				if (renamed)
				{
					// UpdateControl files the shown content under the new name; the block keeps
					// its own data.
					byte[] controlData = control.data;
					dataModel.UpdateControl(control.name, data[i]);
					control.data = controlData;
				}
				// Dirty marks were cleared under the old name and are set again under the new one.
				if (dirty[i])
				{
					dataModel.SetDirty(control.name);
				}
			}
			user.controls.Sort(new ControlIndexCompare());
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private static Label AddLabel(System.Windows.Forms.Control parent, string text, int x, int y)
		{
			Label label = new Label();
			label.AutoSize = true;
			// Shifted 3 down so the text lines up with the input beside it.
			label.Location = new Point(x, y + 3);
			label.Text = text;
			parent.Controls.Add(label);
			return label;
		}

		private static Button AddButton(System.Windows.Forms.Control parent, string text, int x, int y, EventHandler click)
		{
			Button button = new Button();
			button.Location = new Point(x, y);
			button.Size = new Size(84, 23);
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			button.Click += click;
			parent.Controls.Add(button);
			return button;
		}

		/// <summary>
		/// Every input of the edit area and every checkbox is wired to Edit_Changed; the grid's
		/// SelectionChanged drives ShowEntry.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.dataGridView = new DataGridView();
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.AllowUserToResizeRows = false;
			this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView.Location = new Point(12, 12);
			this.dataGridView.MultiSelect = false;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.ReadOnly = true;
			this.dataGridView.RowHeadersVisible = false;
			this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView.Size = new Size(560, 200);
			this.dataGridView.TabIndex = 0;
			string[] columns = new string[] { "Nr", "Name", "Beschreibung", "Datenart", "Typ" };
			int[] weights = new int[] { 8, 25, 37, 13, 17 };
			for (int i = 0; i < columns.Length; i++)
			{
				int column = this.dataGridView.Columns.Add(columns[i], columns[i]);
				this.dataGridView.Columns[column].FillWeight = weights[i];
				this.dataGridView.Columns[column].SortMode = DataGridViewColumnSortMode.NotSortable;
			}
			this.dataGridView.SelectionChanged += new EventHandler(this.dataGridView_SelectionChanged);
			this.Controls.Add(this.dataGridView);

			this.addButton = AddButton(this, "Hinzufügen", 584, 12, new EventHandler(this.addButton_Click));
			this.removeButton = AddButton(this, "Entfernen", 584, 41, new EventHandler(this.removeButton_Click));
			this.upButton = AddButton(this, "Nach oben", 584, 82, new EventHandler(this.upButton_Click));
			this.downButton = AddButton(this, "Nach unten", 584, 111, new EventHandler(this.downButton_Click));

			this.groupBoxControl = new GroupBox();
			this.groupBoxControl.Location = new Point(12, 220);
			this.groupBoxControl.Size = new Size(300, 195);
			this.groupBoxControl.Text = "Textbaustein";
			this.Controls.Add(this.groupBoxControl);
			AddLabel(this.groupBoxControl, "Name:", 10, 22);
			AddLabel(this.groupBoxControl, "Beschreibung:", 10, 49);
			AddLabel(this.groupBoxControl, "Datenart:", 10, 76);
			AddLabel(this.groupBoxControl, "Datenart-Bez.:", 10, 103);
			AddLabel(this.groupBoxControl, "Typ:", 10, 130);
			this.textBoxName = new TextBox();
			this.textBoxName.Location = new Point(105, 22);
			this.textBoxName.Size = new Size(180, 20);
			this.textBoxDescription = new TextBox();
			this.textBoxDescription.Location = new Point(105, 49);
			this.textBoxDescription.Size = new Size(180, 20);
			this.numericDatakind = new NumericUpDown();
			this.numericDatakind.Location = new Point(105, 76);
			this.numericDatakind.Size = new Size(100, 20);
			this.numericDatakind.Maximum = 999999999;
			this.textBoxDatakindName = new TextBox();
			this.textBoxDatakindName.Location = new Point(105, 103);
			this.textBoxDatakindName.Size = new Size(180, 20);
			this.comboBoxType = new ComboBox();
			this.comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxType.Location = new Point(105, 130);
			this.comboBoxType.Size = new Size(180, 21);
			this.textBoxName.TextChanged += new EventHandler(this.Edit_Changed);
			this.textBoxDescription.TextChanged += new EventHandler(this.Edit_Changed);
			this.numericDatakind.ValueChanged += new EventHandler(this.Edit_Changed);
			this.textBoxDatakindName.TextChanged += new EventHandler(this.Edit_Changed);
			this.comboBoxType.SelectedIndexChanged += new EventHandler(this.Edit_Changed);
			this.groupBoxControl.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.textBoxName, this.textBoxDescription, this.numericDatakind, this.textBoxDatakindName, this.comboBoxType });

			this.groupBoxOptions = new GroupBox();
			this.groupBoxOptions.Location = new Point(320, 220);
			this.groupBoxOptions.Size = new Size(348, 195);
			this.groupBoxOptions.Text = "Optionen";
			this.Controls.Add(this.groupBoxOptions);
			this.checkBoxOptions = new CheckBox[OPTIONS.GetLength(0)];
			for (int i = 0; i < checkBoxOptions.Length; i++)
			{
				CheckBox checkBox = new CheckBox();
				checkBox.AutoSize = true;
				checkBox.Location = new Point(12, 20 + i * 21);
				checkBox.Text = OPTIONS[i, 1];
				checkBox.Tag = typeof(ControlOptions).GetField(OPTIONS[i, 0]);
				checkBox.UseVisualStyleBackColor = true;
				checkBox.CheckedChanged += new EventHandler(this.Edit_Changed);
				this.groupBoxOptions.Controls.Add(checkBox);
				this.checkBoxOptions[i] = checkBox;
			}

			this.buttonPanel = new Panel();
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Size = new Size(680, 31);
			this.okButton = new Button();
			this.okButton.Location = new Point(512, 5);
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton = new Button();
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(593, 5);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Abbrechen";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Controls.Add(this.cancelButton);
			this.Controls.Add(this.buttonPanel);

			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(680, 456);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReportControlsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Textbausteine";
			this.Load += new EventHandler(this.ReportControlsDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
