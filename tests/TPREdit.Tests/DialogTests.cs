/*
 * Drives the report dialogs through their OK paths on shown, non-modal instances. It fills their
 * private controls through FormTests.Get and presses their buttons, then checks the DataModel and,
 * where a save follows, the report read back from disk. Load gives each test its own loaded model.
 * AddReportField and AddFieldOption build on it, so a test can add a report field, attach an
 * option and then preview or compare the user and system copies. The hotline test also configures
 * log4net for the process with its own file appender.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TextControl.TPREdit;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Xml;
using Xunit;

namespace TextControl.Tests
{
	/// <summary>
	/// The dialogs' OK paths, driven on shown, non-modal instances through their own controls.
	/// </summary>
	public class DialogTests
	{
		/// <summary>
		/// Finds the button by its private field name, so PerformClick runs the same Click handler
		/// a user click would.
		/// </summary>
		private static void Click(Form dialog, string button)
		{
			FormTests.Get<Button>(dialog, button).PerformClick();
		}

		/// <summary>
		/// Builds a model for the given edit mode on the copy that CopyExample makes of the named
		/// example. It then loads it through Process(LOAD), which must run before the tests read
		/// the model's controls and fields.
		/// </summary>
		private static DataModel Load(EditMode mode, string name)
		{
			DataModel dataModel = new DataModel(ModelTests.Runtime(mode));
			dataModel.CurrentDocument = ModelTests.CopyExample(name);
			dataModel.Process(DataModel.LOAD);
			return dataModel;
		}

		/// <summary>
		/// As "Bericht > Felder > Hinzufügen" with one source added through SourceDialog.
		/// </summary>
		private static void AddReportField(DataModel dataModel, string name, long datakind, string column)
		{
			// The source dialog works on dialog.ResultField, the field still being edited, so its
			// OK attaches the datakind and column. Only the report field dialog's own OK then
			// commits the field under name, with category "Test" and text format.
			using (ReportFieldDialog dialog = new ReportFieldDialog(dataModel, null, false))
			{
				dialog.Show();
				using (SourceDialog source = new SourceDialog(dialog.ResultField, null, false))
				{
					source.Show();
					FormTests.Get<TextBox>(source, "textBoxDatakind").Text = datakind.ToString();
					FormTests.Get<TextBox>(source, "textBoxColumn").Text = column;
					Click(source, "okButton");
				}
				FormTests.Get<ComboBox>(dialog, "comboBoxCategory").Text = "Test";
				FormTests.Get<TextBox>(dialog, "textBoxName").Text = name;
				FormTests.Get<ComboBox>(dialog, "comboBoxFormat").SelectedItem = FieldFormat.Text;
				Click(dialog, "okButton");
			}
		}

		private static void AddFieldOption(DataModel dataModel, string field, string option, string parameter)
		{
			using (FieldOptionDialog dialog = new FieldOptionDialog(dataModel, dataModel.FieldDictionary[field], false))
			{
				dialog.Show();
				ComboBox options = FormTests.Get<ComboBox>(dialog, "comboBoxOption");
				// Each option entry begins with its code followed by a space. The prefix includes
				// the space, so "PF" matches only entries for that exact code and not a longer
				// code that starts with it.
				options.SelectedItem = options.Items.Cast<string>().First(x => x.StartsWith(option + " "));
				Click(dialog, "buttonAdd");
				// The parameter is typed only after buttonAdd; the tests later read it back as
				// that option's parameter.
				FormTests.Get<TextBox>(dialog, "textBoxParameter").Text = parameter;
				Click(dialog, "okButton");
			}
		}

		[Fact]
		public void ReportControlsDialogRenamesAndMovesABlockAndItsContent()
		{
			DataModel dataModel = Load(EditMode.Entwickler, "bausteine");
			using (ReportControlsDialog dialog = new ReportControlsDialog(dataModel))
			{
				dialog.Show();
				DataGridView grid = FormTests.Get<DataGridView>(dialog, "dataGridView");
				// Row 1 is the block that gets renamed to "Posten" and moved up, so the order
				// becomes Posten, Vorwort and the old name "Position" no longer resolves.
				grid.CurrentCell = grid.Rows[1].Cells[0];
				FormTests.Get<TextBox>(dialog, "textBoxName").Text = "Posten";
				Click(dialog, "upButton");
				Click(dialog, "okButton");
				Assert.True(dialog.IsChanged);
			}
			Assert.Equal(new[] { "Posten", "Vorwort" }, dataModel.Controls.Select(x => x.name));
			Assert.Null(dataModel.GetControl("Position"));

			// Saving into a separate folder and loading from there shows that the new name, index
			// 0 and the block's content (still holding "Menge") were written to disk, not only
			// kept in memory.
			string target = Path.Combine(Path.GetDirectoryName(dataModel.CurrentDocument), "ziel");
			Directory.CreateDirectory(target);
			dataModel.OutputPath = target;
			dataModel.Process(DataModel.SAVE);
			DataModel reloaded = new DataModel(ModelTests.Runtime(EditMode.Entwickler));
			reloaded.CurrentDocument = Path.Combine(target, "BEISPIEL.RTX");
			reloaded.Process(DataModel.LOAD);
			Assert.Equal(0, reloaded.GetControl("Posten").index);
			Assert.Contains("Menge", Encoding.UTF8.GetString(reloaded.GetControlData("Posten")));
		}

		[Fact]
		public void ReportControlsDialogPutsTheOptionsOfAUserIntoHisCopy()
		{
			DataModel dataModel = Load(EditMode.Systemverwalter, "bausteinoptionen");
			using (ReportControlsDialog dialog = new ReportControlsDialog(dataModel))
			{
				dialog.Show();
				// In Systemverwalter mode the block's group box is disabled and only the option
				// check boxes can change. Option 0 ends up as pagebreakBefore in the user's copy,
				// while the system block stays without it.
				Assert.False(FormTests.Get<GroupBox>(dialog, "groupBoxControl").Enabled);
				FormTests.Get<CheckBox[]>(dialog, "checkBoxOptions")[0].Checked = true;
				Click(dialog, "okButton");
			}
			Assert.False(dataModel.GetControl("Vorwort").controlOptions.pagebreakBefore);
			Assert.True(dataModel.UserReport.User.GetControl("Vorwort").controlOptions.pagebreakBefore);
		}

		[Fact]
		public void AddFieldDialogOffersTheFieldsOfTheDatakind()
		{
			DataModel dataModel = Load(EditMode.Entwickler, "feld");
			// The dialog lists only the fields of datakind 4000. The asserts expect "Menge" and
			// "Seite" among the rows and "Kunde" not.
			using (AddFieldDialog dialog = new AddFieldDialog(dataModel.FieldDictionary, 4000))
			{
				dialog.Show();
				DataGridView grid = FormTests.Get<DataGridView>(dialog, "dataGridView");
				string[] names = grid.Rows.Cast<DataGridViewRow>().Select(x => (string)x.Cells[0].Value).ToArray();
				Assert.Contains("Menge", names);
				Assert.Contains("Seite", names);
				Assert.DoesNotContain("Kunde", names);

				// Selecting the row before OK is what decides PrintField.
				grid.Rows[Array.IndexOf(names, "Menge")].Selected = true;
				Click(dialog, "okButton");
				Assert.Equal("Menge", dialog.PrintField.name);
			}
		}

		[Fact]
		public void AReportFieldWithAnOptionReachesThePreview()
		{
			DataModel dataModel = Load(EditMode.Entwickler, "feldoption");
			AddReportField(dataModel, "Anrede", 1000, "c_druck_1");
			// RebuildFields is called so that FieldDictionary holds "Anrede" as a report field,
			// which AddFieldOption then looks up by name.
			dataModel.RebuildFields();
			Assert.Equal(PrintFieldType.Report, dataModel.FieldDictionary["Anrede"].type);

			AddFieldOption(dataModel, "Anrede", "PF", "Firma %s!");
			// Vorwort is replaced by a text holding the Anrede field. With the PF option "Firma
			// %s!" and the example data file beside the report, the preview is expected to put the
			// column value in place of %s.
			dataModel.UpdateControl("Vorwort", Encoding.UTF8.GetBytes("<txdoc><text>Hallo <field name=\"Anrede\">{Anrede}</field>\n</text></txdoc>"));
			dataModel.RuntimeConfig.currentDataDocument = Path.Combine(Path.GetDirectoryName(dataModel.CurrentDocument), "BEISPIEL+BEISPIEL.RTX-DAT");
			dataModel.Process(DataModel.PREVIEW);
			Assert.Empty(dataModel.Errors);
			Assert.Contains("Hallo Firma Müller", Encoding.UTF8.GetString(dataModel.PreviewData));
		}

		[Fact]
		public void FieldOptionsOfAUserGoIntoHisCopyUntilTheyEqualTheSystems()
		{
			DataModel dataModel = Load(EditMode.Entwickler, "benutzeroption");
			AddReportField(dataModel, "Anrede", 1000, "c_druck_1");
			dataModel.RebuildFields();
			// The mode is switched only after the field exists, so the option added next counts as
			// a user change. It goes into UserReport.User, and the system field keeps no options.
			dataModel.RuntimeConfig.editMode = EditMode.Systemverwalter;

			AddFieldOption(dataModel, "Anrede", "PF", "%s");
			Assert.Empty(dataModel.UserReport.System.GetField("Anrede").fieldOptions);
			Assert.Equal("%s", dataModel.UserReport.User.GetField("Anrede").fieldOptions[0].parameter);

			// Removing the only option makes the user's field equal the system's again. After OK
			// the user copy of the field is gone, and so are the user's field categories.
			using (FieldOptionDialog dialog = new FieldOptionDialog(dataModel, dataModel.FieldDictionary["Anrede"], false))
			{
				dialog.Show();
				FormTests.Get<ListView>(dialog, "listView").Items[0].Selected = true;
				Click(dialog, "buttonRemove");
				Click(dialog, "okButton");
			}
			Assert.Null(dataModel.UserReport.User.GetField("Anrede"));
			Assert.Empty(dataModel.UserReport.User.fieldCategories);
		}

		[Fact]
		public void HotlineExportZipsTheLogAndTheReport()
		{
			// The appender gets the name "TPREdit-Log" and the file hotline.log, and the zip is
			// later checked for an entry with that file name.
			string log = BasicsTests.TempFile("hotline.log", "");
			log4net.Appender.RollingFileAppender appender = new log4net.Appender.RollingFileAppender();
			appender.Name = "TPREdit-Log";
			appender.File = log;
			appender.Layout = new log4net.Layout.SimpleLayout();
			appender.ActivateOptions();
			// BasicConfigurator.Configure adds this appender to log4net's root logger for the
			// whole process, so it stays active beyond this test.
			log4net.Config.BasicConfigurator.Configure(appender);

			DataModel dataModel = Load(EditMode.Entwickler, "hotline");
			string zip = Path.Combine(Path.GetDirectoryName(dataModel.CurrentDocument), "hotline.zip");
			string folder = Path.Combine(Path.GetDirectoryName(dataModel.CurrentDocument), "ex");
			Directory.CreateDirectory(folder);
			using (ProtocolDialog dialog = new ProtocolDialog(dataModel.RuntimeConfig, dataModel))
			{
				dialog.Show();
				// what "Erzeugen" sets after its file dialog
				typeof(ProtocolDialog).GetField("fileName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, zip);
				typeof(ProtocolDialog).GetField("outputPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, folder);
				// The flags combine DATAEXPORT and EXPORT. The zip is expected to hold
				// BEISPIEL.RTX next to the log.
				typeof(ProtocolDialog).GetField("flags", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, DataModel.DATAEXPORT | DataModel.EXPORT);
				dataModel.OutputPath = folder;
				dataModel.ExportPath = Path.Combine(folder, "BEISPIEL+BEISPIEL.RTX-DAT");
				typeof(ProtocolDialog).GetMethod("backgroundWorker_DoWork", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(dialog, new object[] { null, new System.ComponentModel.DoWorkEventArgs(null) });
			}
			// the entry names stand in plain text in the zip's headers
			string content = Encoding.ASCII.GetString(System.IO.File.ReadAllBytes(zip));
			Assert.StartsWith("PK", content);
			Assert.Contains("hotline.log", content);
			Assert.Contains("BEISPIEL.RTX", content);
			// The export folder is expected to be removed once its content has gone into the zip.
			Assert.False(Directory.Exists(folder));
		}
	}
}
