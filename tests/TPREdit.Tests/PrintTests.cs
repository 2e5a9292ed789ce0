/*
 * Merges a copy of the example report with its data file and checks the preview, field formatting,
 * the choice of rows, page cutting and PDF export. Each case first patches the data file as text
 * through string replacements. It then runs DataModel.Process with LOAD plus the step flags. The
 * result is read either from DataModel properties or by loading PreviewData or the exported PDF
 * into a ServerTextControl.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TextControl.TPREdit;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Xml;
using TXTextControl;
using Xunit;

namespace TextControl.Tests
{
	/// <summary>
	/// Merging the example report with a data file (.RTX-DAT) through DataModel.Process, as the
	/// buttons Erstellen and PDF of the window do.
	/// </summary>
	public class PrintTests
	{
		/// <summary>
		/// Loads a copy of the example report and runs the steps with its data file
		/// BEISPIEL+BEISPIEL.RTX-DAT, in which each replace[i] is replaced by replace[i + 1];
		/// copies as given by /PRINT:.
		/// </summary>
		private static DataModel Process(string name, int flags, int copies, params string[] replace)
		{
			string document = ModelTests.CopyExample(name);
			string exampleData = Path.Combine(Path.GetDirectoryName(document), "BEISPIEL+BEISPIEL.RTX-DAT");
			string data = System.IO.File.ReadAllText(exampleData, Encoding.UTF8);
			// Pairs are applied in order, so a later pair sees the result of earlier ones; an odd
			// last element is ignored, and each Replace changes every occurrence.
			for (int i = 0; i + 1 < replace.Length; i += 2)
			{
				data = data.Replace(replace[i], replace[i + 1]);
			}
			System.IO.File.WriteAllText(exampleData, data, Encoding.UTF8);

			RuntimeConfig runtimeConfig = ModelTests.Runtime(TPREdit.Config.EditMode.Entwickler);
			// Fresh local settings keep stored user choices from changing the print.
			runtimeConfig.localSettings = new Xml.LocalSettings();
			runtimeConfig.currentDataDocument = exampleData;
			// Zero copies means preview only; the PDF case passes 2 to get an extra marked copy.
			runtimeConfig.commandLine.print = copies;
			DataModel dataModel = new DataModel(runtimeConfig);
			dataModel.CurrentDocument = document;
			dataModel.ExportType = StreamType.AdobePDF;
			dataModel.ExportPath = Path.Combine(Path.GetDirectoryName(document), "angebot.pdf");
			// LOAD is always combined with the caller's flags, so the report is loaded before the
			// merge.
			dataModel.Process(DataModel.LOAD | flags);
			return dataModel;
		}

		/// <summary>
		/// Loads PreviewData into a new text control so that its plain text and page count can be
		/// inspected.
		/// </summary>
		private static ServerTextControl Preview(DataModel dataModel)
		{
			ServerTextControl textControl = new ServerTextControl();
			textControl.Create();
			TextControlUtils.SetData("Vorschau", textControl, dataModel.PreviewData, null);
			return textControl;
		}

		[Fact]
		public void PreviewFillsEachBlockWithTheValuesOfItsRow()
		{
			DataModel dataModel = Process("druck-vorschau", DataModel.PREVIEW, 0);

			Assert.Empty(dataModel.Errors);
			string text = Preview(dataModel).Text;
			int vorwort = text.IndexOf("Sehr geehrte Damen und Herren der Firma Müller & Söhne GmbH,");
			int position1 = text.IndexOf("12 Stück Schrauben M8");
			int position2 = text.IndexOf("25 Stück Kabel in Metern");
			// Checks order as well as presence: the greeting first, then both positions in row
			// order.
			Assert.True(vorwort >= 0 && position1 > vorwort && position2 > position1, text);
			// No '{' left means every placeholder was filled.
			Assert.DoesNotContain("{", text);
			// Each usage pairs a block with the data set that filled it; the numbers are rows of
			// the data file.
			Assert.Equal(new[] { "Vorwort:2", "Position:3", "Position:4" }, dataModel.ControlUsages.Select(u => u.control.name + ":" + u.dataset));
		}

		[Fact]
		public void NumberFieldsTakeWholeNumbersAndPrintDurationsInDaysHoursAndMinutes()
		{
			Field field = new Field();
			field.format = FieldFormat.Zahl;
			PrintField number = new PrintField(field);
			// as an integer column of the database gives it
			number.value = 3;
			PrintField duration = new PrintField(field);
			FieldOption durationOption = new FieldOption();
			durationOption.name = FieldOptionName.ZT;
			// The ZT option makes the value print as a duration given in days.
			duration.Update(new List<FieldOption> { durationOption });
			// 12 hours and 15 minutes in days, as a numeric column gives it
			duration.value = 0.5104166666666666666666666667m;
			string[] texts = new string[2];

			// Modal runs the action, closes any dialog it opens and returns those dialogs; an
			// empty result means formatting raised no message.
			Assert.Empty(FormTests.Modal(() =>
			{
				texts[0] = number.GetValue(new Parameters());
				texts[1] = duration.GetValue(new Parameters());
			}, dialog => dialog.Close()));
			// 0.5104166… days times 24 is 12.25 hours, printed as 12h 15min; the integer 3 prints
			// without decimals.
			Assert.Equal(new[] { "3", "12h 15min" }, texts);
		}

		[Fact]
		public void RowsWithoutBlockAreSkippedAndDataOfAnotherReportIsRefused()
		{
			// A row of data kind 5000, which no block of the example uses, inserted just before
			// the closing tag.
			string row = "<Zeile><Spalte Name=\"i_druck_datenart\" Typ=\"System.Int32\">5000</Spalte><Spalte Name=\"c_druck_1\" Typ=\"System.String\">Titelsumme</Spalte></Zeile></Daten>";
			DataModel dataModel = Process("druck-ohne-block", DataModel.PREVIEW, 0, "</Daten>", row);
			Assert.Empty(dataModel.Errors);
			Assert.DoesNotContain("Titelsumme", Preview(dataModel).Text);
			// Still three usages, the same as without the extra row: the row was skipped without
			// an error.
			Assert.Equal(3, dataModel.ControlUsages.Count);

			// Renaming the report named in the data file makes the data belong to another report.
			dataModel = Process("druck-fremd", DataModel.PREVIEW, 0, "BEISPIEL.RTX]]", "ANDERER.RTX]]");
			// On that mismatch no preview is built, and the message names both reports.
			Assert.Null(dataModel.PreviewData);
			Assert.Contains("Datenbestand (ANDERER) und geladener Report (BEISPIEL) passen nicht zueinander!", dataModel.Errors);
		}

		[Fact]
		public void SysPageStartAndEndCutThePreview()
		{
			StringBuilder rows = new StringBuilder();
			for (int i = 1; i <= 120; i++)
			{
				rows.AppendFormat("<Zeile><Spalte Name=\"i_druck_datenart\" Typ=\"System.Int32\">4000</Spalte><Spalte Name=\"sysnichtleeroptionen\" Typ=\"System.Int32\">0</Spalte>"
					+ "<Spalte Name=\"syspositionsteuerung\" Typ=\"System.Int32\">0</Spalte><Spalte Name=\"n_druck_1\" Typ=\"System.Decimal\">{0}</Spalte>"
					+ "<Spalte Name=\"c_druck_2\" Typ=\"System.String\">Artikel {0}</Spalte></Zeile>", i);
			}
			// 120 position rows go before the row with index 3, enough to spread the positions
			// over several pages; syspagestart and syspageend are set to 2 and 3.
			DataModel dataModel = Process("druck-seiten", DataModel.PREVIEW, 0, "<Zeile Index=\"3\">", rows + "<Zeile Index=\"3\">",
				"\"syspagestart\" Typ=\"System.Int32\">0", "\"syspagestart\" Typ=\"System.Int32\">2",
				"\"syspageend\" Typ=\"System.Int32\">0", "\"syspageend\" Typ=\"System.Int32\">3");

			Assert.Empty(dataModel.Errors);
			Assert.Equal(2, dataModel.PrintParameters.PageFrom);
			Assert.Equal(3, dataModel.PrintParameters.PageTo);
			ServerTextControl preview = Preview(dataModel);
			// Only pages 2 and 3 remain: the greeting on page 1 and the rows after page 3 are cut
			// away, while row 60 falls in the kept range.
			Assert.Equal(2, preview.Pages);
			Assert.Contains("60 Stück Artikel 60", preview.Text);
			Assert.DoesNotContain("Sehr geehrte", preview.Text);
			Assert.DoesNotContain("Artikel 120", preview.Text);
			Assert.DoesNotContain("Schrauben", preview.Text);
		}

		[Fact]
		public void PdfExportWritesThePreviewAndForCopiesAMarkedCopy()
		{
			DataModel dataModel = Process("druck-pdf", DataModel.PREVIEW | DataModel.FILEEXPORT, 2);

			Assert.Empty(dataModel.Errors);
			// The copy's path is the export path with -Kopie inserted before .pdf.
			string copyPath = dataModel.ExportPath.Replace(".pdf", "-Kopie.pdf");
			foreach (string path in new[] { dataModel.ExportPath, copyPath })
			{
				ServerTextControl textControl = new ServerTextControl();
				textControl.Create();
				textControl.Load(path, StreamType.AdobePDF, new LoadSettings());
				Assert.Contains("12 Stück Schrauben M8", textControl.Text);
				Assert.Contains("25 Stück Kabel in Metern", textControl.Text);
			}
			// Code page 1252 maps every byte to a character, so the raw PDF can be searched as
			// text.
			string pdf = System.IO.File.ReadAllText(dataModel.ExportPath, Encoding.GetEncoding(1252));
			string copy = System.IO.File.ReadAllText(copyPath, Encoding.GetEncoding(1252));
			// the copy watermark "Kopie" is an image of the copy only
			Assert.DoesNotContain("/Subtype /Image", pdf);
			Assert.Contains("/Subtype /Image", copy);
		}
	}
}
