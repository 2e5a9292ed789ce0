/*
 * Covers importing RLV reports. A set made of an .RLV index, field files and TX4 block files is
 * written to a temp folder and read through DataModel or Import.ReadRlv. The resulting blocks,
 * fields, page format and error messages are then checked. RlvSet is also used by StartTests for
 * the /CONV: switch. One case replaces the import section of TPREdit.xml with its own rename
 * rules.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TextControl.TPREdit;
using TextControl.TPREdit.RLV;
using TextControl.TPREdit.Xml;
using Xunit;

namespace TextControl.Tests
{
	public class RlvTests
	{
		/// <summary>
		/// Writes TEST.RLV and its folder TEST: the field files and the blocks KOPF (with a logo),
		/// VORWORT and POS as TX4 files (40-byte header: wID 29182, wPSize DMPAPER A5, margins
		/// 20/10/30/15 mm in twips, wSize 40) holding the stand-in's internal format.
		/// </summary>
		internal static string RlvSet(string name, string blocks)
		{
			// Deleting first gives every run an empty folder.
			string dir = Path.Combine(Path.GetTempPath(), "tpredit-tests", name);
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
			string content = Path.Combine(dir, "TEST");
			Directory.CreateDirectory(content);
			// The KOPF entry is always written; the caller's block lines follow it in the [RLV]
			// section.
			System.IO.File.WriteAllText(Path.Combine(dir, "TEST.RLV"), "[RLV]\nMAP=101;0;1\nFCOL=FELDER.COL\nDAKOPF1=KOPF.TX4;Kopf\n" + blocks, Encoding.Default);
			// Kunde and Menge are ordinary field entries; the entry named -Alt is expected to be
			// left out by the import.
			System.IO.File.WriteAllText(Path.Combine(content, "FELDER.COL"), "[Kopf]\nKunde=100001;Text;Name des Kunden\n[Position]\nMenge=400008;Zahl&UB\n-Alt=400009;Text\n", Encoding.Default);
			// FELDERU.COL carries user-level options for the Position fields, here LO.
			System.IO.File.WriteAllText(Path.Combine(content, "FELDERU.COL"), "[Position]\nMenge=;Zahl&LO\n", Encoding.Default);
			Tx4(Path.Combine(content, "KOPF.TX4"), "Kopf<image file=\"C:\\LOGO\\!TbmLogo.bmp\" w=\"2000\" h=\"1000\"/>");
			Tx4(Path.Combine(content, "VORWORT.TX4"), "Sehr geehrter <field>{Kunde}</field> \t");
			Tx4(Path.Combine(content, "POS.TX4"), "<field>{Menge}</field>");
			return Path.Combine(dir, "TEST.RLV");
		}

		private static void Tx4(string path, string text)
		{
			byte[] data = new byte[40];
			// The page size word is 11 with the high bit set. The margins 1134, 567, 1701 and 850
			// twips are 20, 10, 30 and 15 mm at about 56.7 twips per mm.
			ushort[] header = { 29182, 1, 1, 0, 0x8000 | 11, 1134, 567, 1701, 850 };
			for (int i = 0; i < header.Length; i++)
			{
				System.BitConverter.GetBytes(header[i]).CopyTo(data, i * 2);
			}
			// Byte 34 is the low byte of word 17, the header size; 40 means the content starts
			// right after the header.
			data[34] = 40;
			using (FileStream stream = System.IO.File.Create(path))
			{
				stream.Write(data, 0, 40);
				// The block content after the header is the internal markup in UTF-8.
				byte[] content = Encoding.UTF8.GetBytes("<txdoc><text>" + text + "</text></txdoc>");
				stream.Write(content, 0, content.Length);
			}
		}

		private static string Text(Control control)
		{
			return Encoding.UTF8.GetString(control.data);
		}

		[Fact]
		public void ImportOpensTheRlvSetAndSavesItAsRtx()
		{
			string rlv = RlvSet("rlv", "DAVORWORT=VORWORT.TX4;Anschreiben;1;0\nDAPOS=POS.TX4;Position\n");
			string dir = Path.GetDirectoryName(rlv);
			// The current directory is switched to the set's folder for the load so that this
			// TPREdit.ini is found; finally restores it even if the load throws.
			System.IO.File.WriteAllText(Path.Combine(dir, "TPREdit.ini"), "[Editor]\nLongFontnames=1\n");
			string cwd = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(dir);
			DataModel dataModel = new DataModel(ModelTests.Runtime(TPREdit.Config.EditMode.Entwickler));
			dataModel.CurrentDocument = rlv;
			try
			{
				dataModel.Process(DataModel.LOAD);
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
			}

			Report report = dataModel.UserReport.System;
			// The import yields the names Kopf, Vorwort and Position in that order, with the KOPF
			// block as a first-page header.
			Assert.Equal(new[] { "Kopf", "Vorwort", "Position" }, report.controls.ConvertAll(c => c.name));
			Assert.Equal(ControlType.FirstPageHeader, report.controls[0].type);
			// The logo is referred to by its file name in upper case, without folder or extension.
			Assert.Contains("name=\"!TBMLOGO\"", Text(report.controls[0]));
			Control vorwort = report.controls[1];
			Assert.Equal(1000, vorwort.datakind);
			// The field is named after its placeholder, and the trailing space and tab are gone.
			Assert.Contains("<field name=\"Kunde\">{Kunde}</field></text>", Text(vorwort));
			// ';1;0' after the label gives a page break before the block but not after;
			// LongFontnames=1 gives the long font name option.
			Assert.True(vorwort.controlOptions.pagebreakBefore && !vorwort.controlOptions.pagebreakAfter && vorwort.controlOptions.longFontname);
			Assert.Equal("DAPOS", report.controls[2].datakindname);
			// The TX4 header yields an A5 page and the 30 mm top margin.
			Assert.Equal(148.5, report.format.page.size.width);
			Assert.Equal(210, report.format.page.size.height);
			Assert.Equal(30, report.format.page.margin.top);

			Assert.Equal("c_druck_1", report.GetField("Kunde").sources[0].column);
			Field menge = report.GetField("Menge");
			// 'Zahl&UB' in FELDER.COL yields the number format plus the carry flag.
			Assert.True(menge.format == FieldFormat.Zahl && menge.carry);
			Assert.Equal("n_druck_1", menge.sources[0].column);
			Assert.Null(report.GetField("-Alt"));
			// The user field file ends up as options of the user report's field category.
			Assert.Equal(FieldOptionName.LO, dataModel.UserReport.User.GetFieldCategory("Position").fields[0].fieldOptions[0].name);

			// SAVE writes TEST.RTX next to TEST.RLV, and the reload reads it from there.
			dataModel.OutputPath = dir;
			dataModel.Process(DataModel.SAVE);
			Assert.Empty(dataModel.Errors);
			DataModel reloaded = new DataModel(ModelTests.Runtime(TPREdit.Config.EditMode.Entwickler));
			reloaded.CurrentDocument = Path.Combine(dir, "TEST.RTX");
			reloaded.Process(DataModel.LOAD);
			Assert.Empty(reloaded.Errors);
			Assert.Equal(3, reloaded.UserReport.System.controls.Count);
			Assert.Contains("Sehr geehrter", Encoding.UTF8.GetString(reloaded.GetControlData("Vorwort")));
		}

		[Fact]
		public void RenameRulesOfTheImportConfigurationNameAndOrderTheBlocks()
		{
			string rlv = RlvSet("umbenennen", "DAVORWORT=VORWORT.TX4;Anschreiben\nDAPOS=POS.TX4;Position\n");
			// Replaces everything from <ImportKonfiguration> to the closing </Konfiguration> with
			// three rename rules; the greedy match also drops any sections in between.
			string config = Regex.Replace(System.IO.File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TPREdit.xml"), Encoding.Default), "<ImportKonfiguration>[\\s\\S]*</Konfiguration>",
				"<ImportKonfiguration><Umbenennungen><Eintrag Muster=\"pos\" Ersatz=\"Falsch\" Schreibweise=\"true\" />"
				+ "<Eintrag Muster=\"POS\" Ersatz=\"Position\" Schreibweise=\"true\" /><Eintrag Muster=\"^vor\" Ersatz=\"Anschreiben\" RegulaererAusdruck=\"true\" />"
				+ "</Umbenennungen></ImportKonfiguration></Konfiguration>");
			RuntimeConfig runtimeConfig = new RuntimeConfig();
			runtimeConfig.config = Common.XmlFactory.LoadFromFile<TPREdit.Config.Config>(BasicsTests.TempFile("import.xml", config));
			Import import = new Import();
			UserReport userReport = import.ReadRlv(runtimeConfig, rlv);

			// The lower-case 'pos' rule with Schreibweise set does not match POS, so the next rule
			// names it Position; '^vor' matches VORWORT as a regular expression. KOPF matches no
			// rule, keeps its name, comes last and is reported.
			Assert.Equal(new[] { "Position", "Anschreiben", "KOPF" }, userReport.System.controls.ConvertAll(c => c.name));
			Assert.Contains(import.ImportErrors, e => e.Contains("'KOPF' existiert keine Umbennenungsmaske"));
			Assert.DoesNotContain(import.ImportErrors, e => e.Contains("'VORWORT'") || e.Contains("'POS'"));
		}

		[Fact]
		public void MissingBlockFileIsReportedAndTheBlockStaysEmpty()
		{
			string rlv = RlvSet("fehlt", "DANACHWORT=NACHWORT.TX4;Nachwort\n");
			Import import = new Import();
			UserReport userReport = import.ReadRlv(ModelTests.Runtime(TPREdit.Config.EditMode.Entwickler), rlv);

			Assert.Contains(import.ImportErrors, e => e.Contains("NACHWORT.TX4' für Textbaustein 'Nachwort' nicht gefunden"));
			// The block is still created, with datakind 13000 and no text taken from the missing
			// file.
			Assert.Equal(13000, userReport.System.GetControl("Nachwort").datakind);
			Assert.DoesNotContain("Nachwort", Text(userReport.System.GetControl("Nachwort")));
		}
	}
}
