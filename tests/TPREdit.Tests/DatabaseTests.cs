/*
 * Integration tests drive the report editor's data model, print adapters and main form against a
 * live ODBC data source named tpredit. Each test seeds its rows with Execute before it runs and
 * deletes them again, mostly in a finally block. Runtime builds a RuntimeConfig the way startup
 * does, and its flag decides whether sql.ini is set and so which database provider is used.
 * ControlRow and SaveRlvSet seed the control row and the file store that the code under test
 * reads. Theories run a scenario once per provider, and most tests use their own pid or report
 * number so that their rows stay apart.
 */
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TextControl.TPREdit;
using Xunit;

namespace TextControl.Tests
{
	/// <summary>
	/// Against the local server of stubs/postgres (start.sh must have run): database and ODBC data
	/// source "tpredit". Each test loads its own rows and removes them again.
	/// </summary>
	public class DatabaseTests
	{
		/// <summary>
		/// Each call opens its own connection, so no statement depends on another's connection
		/// state.
		/// </summary>
		private static void Execute(string sql, params object[] values)
		{
			using (OdbcConnection connection = new OdbcConnection("DSN=tpredit"))
			{
				connection.Open();
				OdbcCommand command = new OdbcCommand(sql, connection);
				foreach (object value in values)
				{
					// ODBC parameters are positional: each "?" takes the next value in argument
					// order and the empty name is ignored. A null is turned into DBNull.Value
					// because a parameter whose Value is null is not sent as SQL NULL.
					command.Parameters.Add(new OdbcParameter("", value ?? System.DBNull.Value));
				}
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// As the program starts: configuration, then the command line; with the sql.ini of
		/// stubs/postgres the SQLBase provider is used, without it ODBC.
		/// </summary>
		private static RuntimeConfig Runtime(bool sqlBase, params string[] args)
		{
			// Starts from the configuration shared with ModelTests, then layers the provider
			// choice and the command line on top.
			RuntimeConfig runtimeConfig = ModelTests.Runtime(TPREdit.Config.EditMode.Unbekannt);
			// The sql.ini path is built from the examples folder, so it works wherever the test
			// output is placed.
			runtimeConfig.sqlini = sqlBase ? Path.Combine(ModelTests.ExampleDir, "../stubs/postgres/sql.ini") : null;
			// Read must come before ProcessCommandLine, since ProcessCommandLine works from the
			// command line stored on the same runtimeConfig.
			runtimeConfig.commandLine.Read(args);
			Start.ProcessCommandLine(runtimeConfig);
			return runtimeConfig;
		}

		/// <summary>
		/// The control row (data kind 0) for the example report BEISPIEL, with the internal fields
		/// the print reads.
		/// </summary>
		private static void ControlRow(string table, int pid)
		{
			// The six "?" markers take the six values in order: pid, "BEISPIEL.RTX",
			// "EUR,€,T€,Euro,0", "", "Eventualposition" and "Los". All other columns are literals,
			// with i_druck_lfd fixed at 1.
			Execute("INSERT INTO " + table + " (i_druck_pid, i_druck_lfd, i_druck_datenart, sysreportfile, syspagestart, syspageend, syspageoffset, sysdruckart, sysdruckopt, syswaebasis, syswaezweit, syswaefaktor, syswaeopt, syseventual, systitelebene1)"
				+ " VALUES (?, 1, 0, ?, 0, 0, 0, 1, 0, ?, ?, 1, 0, ?, ?)", pid, "BEISPIEL.RTX", "EUR,€,T€,Euro,0", "", "Eventualposition", "Los");
		}

		/// <summary>
		/// Stores the RLV set of RlvTests.RlvSet (TEST.RLV and the files of its folder TEST) in the file store.
		/// </summary>
		private static void SaveRlvSet(RuntimeConfig runtimeConfig, string rlv)
		{
			TPREdit.External.Database database = TPREdit.External.Database.GetDatabase(runtimeConfig);
			// The RLV file goes into group "TEST" first, followed by the files of its sibling
			// folder.
			database.SaveFileToDB(runtimeConfig, "TEST", rlv, 1);
			// Directory.GetFiles is not recursive, so files in subfolders of TEST are not stored.
			foreach (string file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(rlv), "TEST")))
			{
				database.SaveFileToDB(runtimeConfig, "TEST", file, 1);
			}
		}

		[Theory]
		[InlineData(true, "Static", 9101)]
		[InlineData(false, "Command", 9103)]
		public void PreviewMergesThePidRowsOfTheDatabase(bool sqlBase, string tableMode, int pid)
		{
			// Command with /DYNDBTABELLE reads the table of the pid.
			string table = tableMode == "Static" ? "te_druck" : "te_druck" + pid;
			// The pid table is created in both modes so that the DROP in finally always finds it.
			// In Static mode it simply stays empty.
			Execute("CREATE TABLE IF NOT EXISTS te_druck" + pid + " (LIKE te_druck INCLUDING ALL)");
			// Clears rows left by a run that stopped before its finally block.
			Execute("DELETE FROM " + table + " WHERE i_druck_pid = ?", pid);
			ControlRow(table, pid);
			// Data kind 1000 row carrying the customer name that the preview must show.
			Execute("INSERT INTO " + table + " (i_druck_pid, i_druck_lfd, i_druck_datenart, c_druck_1) VALUES (?, 2, 1000, ?)", pid, "Müller GmbH");
			string position = "INSERT INTO " + table + " (i_druck_pid, i_druck_lfd, i_druck_datenart, c_druck_2, n_druck_1, syslpoart, sysnichtleeroptionen, syspositionsteuerung) VALUES (?, ?, 4000, ?, ?, ?, 0, 0)";
			Execute(position, pid, 3, "Schrauben", 12.5m, "N");
			// A second position row with sequence -1; the assertion further down expects it to be
			// left out of the preview.
			Execute(position, pid, -1, "Ausgeblendet", 1m, "N");
			try
			{
				// /DYNDBTABELLE is passed in both cases; the TableMode set next decides which
				// table is actually read.
				RuntimeConfig runtimeConfig = Runtime(sqlBase, "/DB:tpredit", "/PID:" + pid, "/DYNDBTABELLE");
				// The InlineData string names the TableMode member it selects.
				runtimeConfig.config.tableMode = (TPREdit.Config.TableMode)System.Enum.Parse(typeof(TPREdit.Config.TableMode), tableMode);
				DataModel dataModel = new DataModel(runtimeConfig);
				dataModel.CurrentDocument = ModelTests.CopyExample("db-vorschau");
				dataModel.Process(DataModel.LOAD | DataModel.PREVIEW);

				Assert.Empty(dataModel.Errors);
				string preview = Encoding.UTF8.GetString(dataModel.PreviewData);
				Assert.Contains("Müller GmbH", preview);
				Assert.Contains("Schrauben", preview);
				Assert.DoesNotContain("Ausgeblendet", preview);
			}
			finally
			{
				// In Command mode the rows live in the pid table and this delete finds nothing;
				// the DROP that follows removes them.
				Execute("DELETE FROM te_druck WHERE i_druck_pid = ?", pid);
				Execute("DROP TABLE te_druck" + pid);
			}
		}

		/// <summary>
		/// A print adapter whose connect failed (no such data source) connects anew after Close.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void PrintAdapterConnectsAnewAfterAFailedConnectAndClose(bool sqlBase)
		{
			Execute("DELETE FROM te_druck WHERE i_druck_pid = ?", 9104);
			ControlRow("te_druck", 9104);
			try
			{
				// "fehlt" names a data source that does not exist, so the first ReadCount is
				// expected to throw.
				RuntimeConfig runtimeConfig = Runtime(sqlBase, "/DB:fehlt", "/PID:9104");
				runtimeConfig.config.tableMode = TPREdit.Config.TableMode.Static;
				TPREdit.Print.IPrintAdapter adapter = sqlBase ? (TPREdit.Print.IPrintAdapter)new TPREdit.Print.PrintAdapter.SQLBase(runtimeConfig, null) : new TPREdit.Print.PrintAdapter.Odbc(runtimeConfig, null);
				Assert.ThrowsAny<System.Exception>(() => adapter.ReadCount());
				adapter.Close();
				// The database name changes only after construction and Close, so the test expects
				// the adapter to read it again when it reconnects.
				runtimeConfig.database = "tpredit";
				// 1 is the single control row seeded for pid 9104.
				Assert.Equal(1, adapter.ReadCount());
				adapter.Close();
			}
			finally
			{
				Execute("DELETE FROM te_druck WHERE i_druck_pid = ?", 9104);
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ReportSavedInTheDatabaseOpensFromItAndIsDeleted(bool sqlBase)
		{
			// There is no finally here: group BEISPIEL is cleared up front, and RemoveRtxDatabase
			// below is the only cleanup, which a failed assert skips.
			Execute("DELETE FROM ie_file WHERE c_file_gruppe = ?", "BEISPIEL");
			RuntimeConfig runtimeConfig = Runtime(sqlBase, "/DB:tpredit");
			DataModel dataModel = new DataModel(runtimeConfig);
			dataModel.CurrentDocument = ModelTests.CopyExample("db-bericht");
			dataModel.Process(DataModel.LOAD);
			// The umlaut in the replaced text checks that the encoding survives the trip through
			// the database.
			dataModel.UpdateControl("Position", Encoding.UTF8.GetBytes("<txdoc><text>In der Datenbank: Größe</text></txdoc>"));
			// As Erweitert > Datenbank > Speichern, then Öffnen and Löschen with the report chosen.
			dataModel.OutputPath = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(dataModel.CurrentDocument), "druckdb")).FullName + Path.DirectorySeparatorChar;
			dataModel.Process(DataModel.SAVE | DataModel.IMPORTDB);
			Assert.Empty(dataModel.Errors);

			DataModel opened = new DataModel(runtimeConfig);
			opened.OutputPath = Path.Combine(Path.GetDirectoryName(dataModel.CurrentDocument), "geoeffnet");
			// A bare file name together with LOAD_DB means the report can only come from the
			// database.
			opened.CurrentDocument = "BEISPIEL.RTX";
			opened.Process(DataModel.LOAD_DB | DataModel.LOAD);
			Assert.Empty(opened.Errors);
			Assert.Contains("In der Datenbank: Größe", Encoding.UTF8.GetString(opened.GetControlData("Position")));
			// Vorwort was not edited, so its text must come from the saved report as well.
			Assert.Contains("Kunde", Encoding.UTF8.GetString(opened.GetControlData("Vorwort")));

			TPREdit.External.Database.GetDatabase(runtimeConfig).RemoveRtxDatabase(runtimeConfig, "BEISPIEL");
			// Removes the copy that loading placed in the output folder, so the next load depends
			// on the database alone. With the report now gone from the database, that load must
			// fail.
			Directory.Delete(Path.Combine(opened.OutputPath, "druckdb"), true);
			opened.Process(DataModel.LOAD_DB | DataModel.LOAD);
			Assert.Contains("Notwendiger Systemreport nicht vorhanden", opened.Errors[0]);
		}

		/// <summary>
		/// Erweitert > Datenbank > Alle konvertieren: the catalogue lists the system report TEST and
		/// its user variant TEST_KUNDE (the outer join), whose files lie in the file store.
		/// </summary>
		[Fact]
		public void ConvertAllTurnsTheRlvReportsOfTheDatabaseIntoRtx()
		{
			// Runs with the SQLBase provider only.
			RuntimeConfig runtimeConfig = Runtime(true, "/DB:tpredit");
			string rlv = RlvTests.RlvSet("db-rlv", "DAVORWORT=VORWORT.TX4;Anschreiben\nDAPOS=POS.TX4;Position\n");
			Execute("DELETE FROM ie_file WHERE c_file_gruppe = ?", "TEST");
			Execute("DELETE FROM ie_rpt WHERE k_i_rpt_nummer = ?", 9301);
			Execute("DELETE FROM ie_urpt WHERE i_rpt_nummer = ?", 9301);
			// Catalogue row 9301 for TEST.RLV, together with its user variant in ie_urpt under the
			// same number, gives two reports to convert.
			Execute("INSERT INTO ie_rpt (k_i_rpt_nummer, c_rpt_filename, c_rpt_bezeich, c_rpt_kz) VALUES (?, ?, ?, ?)", 9301, "TEST.RLV", "Testbericht", "L");
			Execute("INSERT INTO ie_urpt (i_rpt_nummer, c_urpt_filename, c_urpt_bezeich) VALUES (?, ?, ?)", 9301, "TEST_KUNDE.RLV", "Kundenbericht");
			SaveRlvSet(runtimeConfig, rlv);
			string target = Path.Combine(Path.GetTempPath(), "tpredit-tests", "db-konvertiert");
			// Clears output from an earlier run so the log and TEST.RTX read below are fresh.
			if (Directory.Exists(target))
			{
				Directory.Delete(target, true);
			}
			try
			{
				DataModel dataModel = new DataModel(runtimeConfig);
				dataModel.ExportPath = target;
				// BackgroundWorker.ReportProgress throws when WorkerReportsProgress is false, so
				// the worker is set up to accept progress reports.
				dataModel.BackgroundWorker = new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true };
				dataModel.Process(DataModel.LOAD_DB | DataModel.CONVERT_ALL | DataModel.CONVERT);

				Assert.Empty(dataModel.Errors);
				// The conversion writes "#_result_.log" into the export folder, with one line per
				// report.
				string log = System.IO.File.ReadAllText(Path.Combine(target, "#_result_.log"));
				Assert.Contains("Exportieren des Berichts TEST.RLV erfolgreich.", log);
				Assert.Contains("Exportieren des Berichts TEST_KUNDE.RLV erfolgreich.", log);
				DataModel converted = new DataModel(runtimeConfig);
				converted.CurrentDocument = Path.Combine(target, "TEST.RTX");
				converted.Process(DataModel.LOAD);
				// The converted Position block is expected to contain the field placeholder
				// "{Menge}".
				Assert.Contains("{Menge}", Encoding.UTF8.GetString(converted.GetControlData("Position")));
			}
			finally
			{
				Execute("DELETE FROM ie_file WHERE c_file_gruppe = ?", "TEST");
				Execute("DELETE FROM ie_rpt WHERE k_i_rpt_nummer = ?", 9301);
				Execute("DELETE FROM ie_urpt WHERE i_rpt_nummer = ?", 9301);
			}
		}

		/// <summary>
		/// Erweitert > Datenbank > RLV importieren in the window: the report chosen from the list is read from the
		/// file store, opened with a tab per block and provided as RTX in the output folder.
		/// </summary>
		[Fact]
		public void RlvImportFromTheDatabaseListOpensTheReportInTheWindow()
		{
			string rlv = RlvTests.RlvSet("db-rlv-fenster", "DAVORWORT=VORWORT.TX4;Anschreiben\nDAPOS=POS.TX4;Position\n");
			string output = Path.Combine(Path.GetDirectoryName(rlv), "ausgabe");
			Directory.CreateDirectory(output);
			Execute("DELETE FROM ie_file WHERE c_file_gruppe = ?", "TEST");
			Execute("DELETE FROM ie_rpt WHERE k_i_rpt_nummer = ?", 9302);
			// Only ie_rpt gets a row here; the list offers TEST.RLV without a user variant.
			Execute("INSERT INTO ie_rpt (k_i_rpt_nummer, c_rpt_filename, c_rpt_bezeich, c_rpt_kz) VALUES (?, ?, ?, ?)", 9302, "TEST.RLV", "Testbericht", "L");
			try
			{
				// The callback configures the runtime for the form: database, developer mode, then
				// the output folder. It also stores the RLV set using that same configuration.
				TPREditForm form = FormTests.Open("db-rlv-beispiel", runtimeConfig =>
				{
					runtimeConfig.sqlini = Path.Combine(ModelTests.ExampleDir, "../stubs/postgres/sql.ini");
					runtimeConfig.commandLine.Read(new[] { "/DB:tpredit", "/MODE:Entwickler" });
					Start.ProcessCommandLine(runtimeConfig);
					runtimeConfig.outputPath = output;
					SaveRlvSet(runtimeConfig, rlv);
				});
				using (form)
				{
					// The first action opens the dialog from the ribbon handler; the second acts
					// on the dialog while it is shown.
					FormTests.Modal(() =>
					{
						FormTests.Call(form, "ribbonButtonDatabaseRlvImport_Click");
						FormTests.Wait(form);
					}, dialog =>
					{
						DataGridView grid = FormTests.Get<DataGridView>(dialog, "dataGridView");
						// First throws if TEST.RLV is missing from the "Druck" column, which fails
						// the test at this point.
						grid.Rows.Cast<DataGridViewRow>().First(x => "TEST.RLV".Equals(x.Cells["Druck"].Value)).Selected = true;
						FormTests.Get<Button>(dialog, "okButton").PerformClick();
					});
					DataModel dataModel = FormTests.Get<DataModel>(form, "dataModel");
					Assert.Empty(dataModel.Errors);
					Assert.Contains("Position", FormTests.Get<TabControl>(form, "tabControl").TabPages.Cast<TabPage>().Select(x => x.Text));
					// The imported report must also be written as RTX into the configured output
					// folder.
					Assert.True(System.IO.File.Exists(Path.Combine(output, "TEST.RTX")));
				}
			}
			finally
			{
				Execute("DELETE FROM ie_file WHERE c_file_gruppe = ?", "TEST");
				Execute("DELETE FROM ie_rpt WHERE k_i_rpt_nummer = ?", 9302);
			}
		}

		/// <summary>
		/// Erweitert > Datendatei > Speichern: the rows of the pid with the supplements of the
		/// position from pe_terg; the data file then serves the preview as it stands.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void DataFileHoldsThePidRowsWithTheirSupplements(bool sqlBase)
		{
			Execute("DELETE FROM te_druck WHERE i_druck_pid = ?", 9102);
			Execute("DELETE FROM pe_terg WHERE k_i_proj_nummer = ?", 9102);
			ControlRow("te_druck", 9102);
			// Position row for pid 9102. Its project number 9102 and the numbers 1, 2 and -3 are
			// the keys, and l_druck_1 holds a CRLF line break.
			Execute("INSERT INTO te_druck (i_druck_pid, i_druck_lfd, i_druck_datenart, c_druck_2, n_druck_1, syslpoart, sysnichtleeroptionen, syspositionsteuerung, sysprojnummer, syslvsnummer, systitnummer, syslponummer, l_druck_1)"
				+ " VALUES (?, 2, 4000, ?, ?, ?, 0, 0, ?, 1, 2, -3, ?)", 9102, "Kabel", 25m, "N", 9102, "Zeile 1\r\nZeile 2");
			// Supplement TA01 for project 9102 has the text pieces "vor ", "Kupfer" and " nach".
			Execute("INSERT INTO pe_terg VALUES (?, 1, 2, 3, ?, ?, ?, ?)", 9102, "TA01", "vor ", "Kupfer", " nach");
			// The data file sits next to the copied example under the name BEISPIEL.RTX-DAT.
			string dataFile = Path.Combine(Path.GetDirectoryName(ModelTests.CopyExample("db-datendatei")), "BEISPIEL.RTX-DAT");
			try
			{
				RuntimeConfig runtimeConfig = Runtime(sqlBase, "/DB:tpredit", "/PID:9102");
				DataModel dataModel = new DataModel(runtimeConfig);
				dataModel.ExportPath = dataFile;
				dataModel.Process(DataModel.DATAEXPORT);
				Assert.Empty(dataModel.Errors);

				string data = System.IO.File.ReadAllText(dataFile);
				Assert.Contains("<Ergaenzung Name=\"TA01\">", data);
				Assert.Contains("<![CDATA[Kupfer]]>", data);
				// The multi-line l_druck_1 is expected to be stored Base64-encoded, with its type
				// marked.
				Assert.Contains("Name=\"l_druck_1\" Typ=\"System.String:Base64\"", data);
				// With currentDataDocument set, the preview is expected to take its rows from the
				// data file.
				runtimeConfig.currentDataDocument = dataFile;
				dataModel.CurrentDocument = Path.ChangeExtension(dataFile, ".RTX");
				dataModel.Process(DataModel.LOAD | DataModel.PREVIEW);
				Assert.Empty(dataModel.Errors);
				// Expects 25 from n_druck_1 and "Kabel" from c_druck_2 in the rendered preview.
				Assert.Contains("25 Stück Kabel", Encoding.UTF8.GetString(dataModel.PreviewData));
			}
			finally
			{
				Execute("DELETE FROM te_druck WHERE i_druck_pid = ?", 9102);
				Execute("DELETE FROM pe_terg WHERE k_i_proj_nummer = ?", 9102);
			}
		}
	}
}
