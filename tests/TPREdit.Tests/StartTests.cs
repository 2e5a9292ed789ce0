/*
 * Runs the whole editor window with start switches and waits for it to close itself. The cases
 * check batch PDF export, direct printing of a cut page range and conversion of RLV reports in a
 * folder. Run works on the shared RuntimeConfig.Instance: before the start it replaces the
 * configuration, local settings and command line, and afterwards it restores the command line,
 * edit mode and paper source.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TextControl.TPREdit;
using TextControl.TPREdit.Config;
using TXTextControl;
using Xunit;

namespace TextControl.Tests
{
	/// <summary>
	/// The start switches of batch export, print on start and conversion, through Start and the window's start.
	/// </summary>
	public class StartTests
	{
		/// <summary>
		/// Starts the editor as Start does: the switches go into the command line of RuntimeConfig.Instance and
		/// through Start.ProcessCommandLine, then the window is shown until it closes by itself (at most 60 s).
		/// Returns whether it closed; the command line and mode of the instance are reset afterwards.
		/// </summary>
		private static bool Run(out DataModel dataModel, params string[] args)
		{
			// Set before the window is built, so anything that finds its data folder through
			// XDG_DATA_HOME uses the temp test folder.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "tpredit-tests", "appdata"));
			RuntimeConfig runtimeConfig = RuntimeConfig.Instance;
			// The mode is saved because ProcessCommandLine can change it.
			EditMode mode = runtimeConfig.editMode;
			runtimeConfig.config = ModelTests.Runtime(EditMode.Unbekannt).config;
			runtimeConfig.localSettings = new Xml.LocalSettings();
			runtimeConfig.commandLine = new CommandLine();
			try
			{
				runtimeConfig.commandLine.Read(args);
				Start.ProcessCommandLine(runtimeConfig);
				TPREditForm form = new TPREditForm(runtimeConfig);
				// The form's dataModel field is read by name so that the outcome can still be
				// checked after the window is gone.
				dataModel = FormTests.Get<DataModel>(form, "dataModel");
				form.Show();
				DateTime end = DateTime.Now.AddSeconds(60);
				// DoEvents lets the window run its start actions; /END:1 makes it close itself.
				// After 60 s the loop gives up, and Run returns false.
				while (!form.IsDisposed && DateTime.Now < end)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(20);
				}
				bool closed = form.IsDisposed;
				// Dispose on an already closed form does nothing further and frees the window
				// after a timeout.
				form.Dispose();
				return closed;
			}
			finally
			{
				runtimeConfig.commandLine = new CommandLine();
				runtimeConfig.editMode = mode;
				// Both paper source values go back to -1, undoing any choice made by the switches.
				runtimeConfig.paperSource = runtimeConfig.paperSourceN = -1;
			}
		}

		[Fact]
		public void PdfSwitchExportsTheMergedReportAndQuits()
		{
			string document = ModelTests.CopyExample("start-pdf");
			string pdf = Path.Combine(Path.GetDirectoryName(document), "bericht.pdf");
			DataModel dataModel;
			bool closed = Run(out dataModel, "/FILE:" + document, "/DATA:" + Path.Combine(Path.GetDirectoryName(document), "BEISPIEL+BEISPIEL.RTX-DAT"), "/PDF:" + pdf, "/END:1");

			Assert.True(closed);
			Assert.Empty(dataModel.Errors);
			ServerTextControl textControl = new ServerTextControl();
			textControl.Create();
			textControl.Load(pdf, StreamType.AdobePDF, new LoadSettings());
			Assert.Contains("Sehr geehrte Damen und Herren der Firma Müller & Söhne GmbH,", textControl.Text);
			Assert.Contains("25 Stück Kabel in Metern", textControl.Text);
		}

		[Fact]
		public void DirectPrintsTheCopiesOfTheSwitchesAndTheWholeCutRange()
		{
			string document = ModelTests.CopyExample("start-direkt");
			string data = Path.Combine(Path.GetDirectoryName(document), "BEISPIEL+BEISPIEL.RTX-DAT");
			StringBuilder rows = new StringBuilder();
			for (int i = 1; i <= 120; i++)
			{
				rows.AppendFormat("<Zeile><Spalte Name=\"i_druck_datenart\" Typ=\"System.Int32\">4000</Spalte><Spalte Name=\"syslpoart\" Typ=\"System.String\">N</Spalte><Spalte Name=\"sysnichtleeroptionen\" Typ=\"System.Int32\">0</Spalte>"
					+ "<Spalte Name=\"syspositionsteuerung\" Typ=\"System.Int32\">0</Spalte><Spalte Name=\"n_druck_1\" Typ=\"System.Decimal\">{0}</Spalte>"
					+ "<Spalte Name=\"c_druck_2\" Typ=\"System.String\">Artikel {0}</Spalte></Zeile>", i);
			}
			System.IO.File.WriteAllText(data, System.IO.File.ReadAllText(data, Encoding.UTF8).Replace("<Zeile Index=\"3\">", rows + "<Zeile Index=\"3\">"), Encoding.UTF8);
			DataModel dataModel;
			// /PDEV: gives the printer name before the first comma; /PAGEFROM: and /PAGETO: cut
			// pages 2 to 3.
			bool closed = Run(out dataModel, "/FILE:" + document, "/DATA:" + data, "/DIRECT", "/PRINT:2", "/PDEV:PDF,winspool,Ne00:", "/PAGEFROM:2", "/PAGETO:3", "/END:1");

			Assert.True(closed);
			Assert.Empty(dataModel.Errors);
			// the preview holds pages 2 and 3 only, and both are printed
			Assert.Equal(2, dataModel.PrintParameters.PageFrom);
			Assert.Equal("PDF", dataModel.PrinterSettings.PrinterName);
			Assert.Equal(2, dataModel.PrinterSettings.Copies);
			// The preview holds only the cut pages, so printing runs from its page 1 to 2, which
			// are pages 2 and 3 of the whole report.
			Assert.Equal(1, dataModel.PrinterSettings.FromPage);
			Assert.Equal(2, dataModel.PrinterSettings.ToPage);
		}

		[Fact]
		public void ConvSwitchConvertsTheRlvReportsOfTheFolderAndQuits()
		{
			string dir = Path.GetDirectoryName(RlvTests.RlvSet("start-conv", "DAVORWORT=VORWORT.TX4;Anschreiben\nDAPOS=POS.TX4;Position\n"));
			DataModel dataModel;
			// /CONV: takes a folder and converts the RLV report in it; the results go to TEST.RTX
			// and the log #_result_.log.
			bool closed = Run(out dataModel, "/CONV:" + dir, "/END:1");

			Assert.True(closed);
			Assert.Contains("<Textbaustein Name=\"Vorwort\"", System.IO.File.ReadAllText(Path.Combine(dir, "TEST.RTX"), Encoding.Default));
			Assert.Contains("TEST.RLV erfolgreich", System.IO.File.ReadAllText(Path.Combine(dir, "#_result_.log")));
		}
	}
}
