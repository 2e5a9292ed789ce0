/*
 * Exercises the report model: the file name rules of UserReport, reading the command line and
 * sql.ini, choosing the database class, and saving and reloading reports through DataModel. The
 * helpers ExampleDir, Runtime and CopyExample are shared with the other test classes. Runtime
 * loads TPREdit.xml from the build output. CopyExample gives each caller its own fresh copy of the
 * example folder, so saves never touch the originals. The DataModel cases follow the order LOAD,
 * edit, SAVE, then a second DataModel LOAD to check what reached the disk.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using TextControl.Common;
using TextControl.TPREdit;
using TextControl.TPREdit.Xml;
using Xunit;

namespace TextControl.Tests
{
	public class ModelTests
	{
		internal static string ExampleDir
		{
			// Climbs five folders from the build output to the repository's examples folder, so it
			// depends on how deep the output folder lies.
			get { return Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../../../examples")); }
		}

		internal static RuntimeConfig Runtime(TPREdit.Config.EditMode mode)
		{
			RuntimeConfig runtimeConfig = new RuntimeConfig();
			// The configuration is read anew on each call, so a caller may change the returned
			// object without affecting other tests.
			runtimeConfig.config = XmlFactory.LoadFromFile<TPREdit.Config.Config>(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TPREdit.xml"));
			runtimeConfig.editMode = mode;
			return runtimeConfig;
		}

		internal static string CopyExample(string name)
		{
			string dir = Path.Combine(Path.GetTempPath(), "tpredit-tests", name);
			// Deleting first makes repeated runs start from an unmodified copy; File.Copy without
			// overwrite would throw on leftover files.
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
			Directory.CreateDirectory(dir);
			foreach (string file in Directory.GetFiles(ExampleDir))
			{
				System.IO.File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			}
			// Only the report path is returned; the data file BEISPIEL+BEISPIEL.RTX-DAT lies
			// beside it in the same folder.
			return Path.Combine(dir, "BEISPIEL.RTX");
		}

		[Fact]
		public void UserReportNamesFollowTheSeparator()
		{
			// The part before '+' is the system report name, the part after it the user name.
			Assert.Equal("ANG", UserReport.GetSystemReportName(@"C:\Berichte\ANG+MUELLER.RTX"));
			Assert.Equal("MUELLER", UserReport.GetUserReportName("/berichte/ANG+MUELLER.RTX"));
			// Without a '+' the user name falls back to the system name.
			Assert.Equal("ANG", UserReport.GetUserReportName("ANG.RTX"));

			UserReport userReport = new UserReport();
			userReport.SystemName = "ANG";
			userReport.UserName = "MUELLER";
			Assert.Equal("ANG.RTX", userReport.SystemFileName);
			Assert.Equal("ANG+MUELLER.RTX", userReport.UserFileName);
			// Once a user name is set, the report no longer counts as a system report.
			Assert.False(userReport.SystemReport);
			Assert.True(userReport.User.IsEmpty());
		}

		[Fact]
		public void ProcessCommandLineTakesTheSqlIniLineOfTheDatabase()
		{
			// Three serverpath lines: one naming the database tpredit, with a wildcard '*' line
			// before it and another after it.
			string sqlini = BasicsTests.TempFile("sql.ini", "[win32client]\nserverpath=srvalle/hostalle/*,\nserverpath=srv1/host1/tpredit,\nserverpath=srvspaet/hostspaet/*,\n");
			RuntimeConfig runtimeConfig = Runtime(TPREdit.Config.EditMode.Unbekannt);
			runtimeConfig.commandLine.Read(new string[] { "/DB:TPREDIT", "/INI:" + sqlini, "/MODE:sys" });
			Start.ProcessCommandLine(runtimeConfig);

			Assert.Equal(sqlini, runtimeConfig.sqlini);
			// The explicit entry wins over the earlier wildcard, although /DB: is given in upper
			// case.
			Assert.Equal("srv1", runtimeConfig.databaseServername);
			Assert.Equal("host1", runtimeConfig.databaseHost);
			Assert.Equal(TPREdit.Config.EditMode.Systemverwalter, runtimeConfig.editMode);

			// No /INI: is passed this time, yet the sql.ini path from the first Read is still
			// used. An unknown database takes the last wildcard line, srvspaet, and an empty
			// /MODE: gives Anwender.
			runtimeConfig.commandLine.Read(new string[] { "/DB:andere", "/MODE:" });
			Start.ProcessCommandLine(runtimeConfig);
			Assert.Equal("srvspaet", runtimeConfig.databaseServername);
			Assert.Equal(TPREdit.Config.EditMode.Anwender, runtimeConfig.editMode);
		}

		[Fact]
		public void GetDatabaseTakesSqlBaseOnlyWithSqlIni()
		{
			RuntimeConfig runtimeConfig = new RuntimeConfig();
			// Without a sql.ini path ODBC is used; a set path selects SQLBase.
			Assert.IsType<TPREdit.External.OdbcDatabase>(TPREdit.External.Database.GetDatabase(runtimeConfig));
			runtimeConfig.sqlini = "sql.ini";
			Assert.IsType<TPREdit.External.SQLBaseDatabase>(TPREdit.External.Database.GetDatabase(runtimeConfig));
		}

		[Fact]
		public void DataModelSavesAnEditedBlockAndLoadsItBack()
		{
			string document = CopyExample("speichern");
			DataModel dataModel = new DataModel(Runtime(TPREdit.Config.EditMode.Entwickler));
			dataModel.CurrentDocument = document;
			dataModel.Process(DataModel.LOAD);
			Assert.Empty(dataModel.Errors);
			// The example report holds two blocks, Vorwort and Position.
			Assert.Equal(2, dataModel.UserReport.System.controls.Count);

			dataModel.UpdateControl("Position", Encoding.UTF8.GetBytes("<txdoc><text>Geaendert <field name=\"Menge\">{Menge}</field>\n</text></txdoc>"));
			string target = Path.Combine(Path.GetDirectoryName(document), "ziel");
			Directory.CreateDirectory(target);
			// Saving into another folder leaves the copied original as it was, so the reload below
			// reads what SAVE wrote under the same file name.
			dataModel.OutputPath = target;
			dataModel.Process(DataModel.SAVE);
			Assert.Empty(dataModel.Errors);

			DataModel reloaded = new DataModel(Runtime(TPREdit.Config.EditMode.Entwickler));
			reloaded.CurrentDocument = Path.Combine(target, "BEISPIEL.RTX");
			reloaded.Process(DataModel.LOAD);
			Assert.Contains("Geaendert", Encoding.UTF8.GetString(reloaded.GetControlData("Position")));
			// Vorwort was not edited and must come through the save unchanged.
			Assert.Contains("Kunde", Encoding.UTF8.GetString(reloaded.GetControlData("Vorwort")));
		}

		[Fact]
		public void BelowEntwicklerTextAndPageEditsAreSavedIntoTheUserFile()
		{
			string document = CopyExample("benutzerdatei");
			string system = System.IO.File.ReadAllText(document);
			// Systemverwalter ranks below Entwickler, so its edits go to the user file instead of
			// the system report.
			DataModel dataModel = new DataModel(Runtime(TPREdit.Config.EditMode.Systemverwalter));
			dataModel.CurrentDocument = document;
			dataModel.Process(DataModel.LOAD);
			// The page format dialog is driven through its own controls; clicking OK stores the 30
			// mm top margin in the data model.
			using (PageFormatDialog dialog = new PageFormatDialog(dataModel.RuntimeConfig, dataModel))
			{
				dialog.Show();
				FormTests.Get<NumericUpDown>(dialog, "marginTop").Value = 30;
				FormTests.Get<Button>(dialog, "okButton").PerformClick();
			}
			dataModel.UpdateControl("Position", Encoding.UTF8.GetBytes("<txdoc><text>Geaendert\n</text></txdoc>"));
			dataModel.Process(DataModel.SAVE);
			Assert.Empty(dataModel.Errors);
			// The system report text must be identical after SAVE.
			Assert.Equal(system, System.IO.File.ReadAllText(document));

			DataModel reloaded = new DataModel(Runtime(TPREdit.Config.EditMode.Systemverwalter));
			reloaded.CurrentDocument = document;
			reloaded.Process(DataModel.LOAD);
			// Reloading the same system path also reads the user file, whose format carries the
			// new margin.
			Assert.Equal(30, reloaded.UserReport.User.format.page.margin.top);
			Assert.Contains("Geaendert", Encoding.UTF8.GetString(reloaded.GetControlData("Position")));
			Assert.Contains("Kunde", Encoding.UTF8.GetString(reloaded.GetControlData("Vorwort")));
		}
	}
}
