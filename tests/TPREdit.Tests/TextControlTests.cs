/*
 * Checks the text helpers: the command-line parser, saving and loading through TextControlUtils
 * chosen by file extension, and reading the 40-byte header of TX4 files. Block builds a
 * ServerTextControl from the internal markup. The round-trip and export cases then write that
 * control to disk and read it back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TextControl.TPREdit;
using TXTextControl;
using Xunit;

namespace TextControl.Tests
{
	public class TextControlTests
	{
		internal static ServerTextControl Block(string text)
		{
			ServerTextControl tx = new ServerTextControl();
			tx.Create();
			TextControlUtils.SetData("Test", tx, Encoding.UTF8.GetBytes("<txdoc><text>" + text + "</text></txdoc>"), new List<string>());
			return tx;
		}

		[Fact]
		public void CommandLineReadsExportSwitchesAndTheLastWins()
		{
			CommandLine commandLine = new CommandLine();
			// Switch names match regardless of case, and a later export switch replaces an earlier
			// one. The valueless /DOC leaves PDF in place, /END:1 turns on batch mode, and the
			// bare argument becomes the document.
			commandLine.Read(new string[] { "/DOCX:a.docx", "/pdf:b.pdf", "/END:1", "/INI:sql.ini", "/DOC", "Bericht.RTX" });

			Assert.Equal(StreamType.AdobePDF, commandLine.exporttype);
			Assert.Equal("b.pdf", commandLine.exportfile);
			Assert.True(commandLine.batch);
			Assert.Equal("sql.ini", commandLine.sqlini);
			Assert.Equal("Bericht.RTX", commandLine.document);

			// A second Read updates the same object, and /TX4 selects the internal Unicode format.
			commandLine.Read(new string[] { "/TX4:c.tx" });
			Assert.Equal(StreamType.InternalUnicodeFormat, commandLine.exporttype);
		}

		[Theory]
		[InlineData(".tx")]
		[InlineData(".rtf")]
		public void FileRoundTripKeepsFieldTableAndPageBreak(string extension)
		{
			string path = Path.Combine(Path.GetTempPath(), "tpredit-tests", "rundreise" + extension);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			List<string> errors = new List<string>();
			ServerTextControl tx = Block("Kunde: <field name=\"Kunde\">{Kunde}</field>\n<table rows=\"1\" cols=\"2\">A<ce/>B<ce/></table>Ende<pb/>Seite zwei\n");
			// 1252 is the code page for the save; one list receives both kinds of messages.
			Assert.True(TextControlUtils.SaveToFile(tx, path, 1252, errors, errors));

			ServerTextControl read = new ServerTextControl();
			read.Create();
			Assert.True(TextControlUtils.LoadFromFile(read, path, 0, null, null, errors, errors));
			Assert.Empty(errors);
			Assert.Contains("Seite zwei", read.Text);
			// The field, the table and the page break must survive each format.
			Assert.Equal(1, read.TextFields.Count);
			Assert.Single(read.Tables.Cast<Table>());
			Assert.Equal(2, read.Pages);
		}

		[Fact]
		public void PlainTextAndPdfAreChosenByExtension()
		{
			string dir = Path.Combine(Path.GetTempPath(), "tpredit-tests");
			Directory.CreateDirectory(dir);
			List<string> errors = new List<string>();
			ServerTextControl tx = Block("Erste Seite<pb/>Zweite Seite\n");

			Assert.True(TextControlUtils.SaveToFile(tx, Path.Combine(dir, "text.txt"), 1252, errors, errors));
			Assert.StartsWith("Erste Seite", System.IO.File.ReadAllText(Path.Combine(dir, "text.txt"), Encoding.GetEncoding(1252)));
			Assert.True(TextControlUtils.SaveToFile(tx, Path.Combine(dir, "text.pdf"), 1252, errors, errors));
			string pdf = System.IO.File.ReadAllText(Path.Combine(dir, "text.pdf"), Encoding.GetEncoding(1252));
			// The .pdf extension alone selects PDF output.
			Assert.StartsWith("%PDF", pdf);
			Assert.Contains("Zweite Seite", pdf);
			Assert.Empty(errors);
		}

		/// <summary>
		/// Builds the 40-byte header from 20 words. Only the first word 29182, the page size, the
		/// four margins and the header size at word 17 are set; the rest stay zero.
		/// </summary>
		private static byte[] Tx4Header(ushort size, ushort pageSize, ushort left, ushort right, ushort top, ushort bottom)
		{
			ushort[] header = new ushort[20];
			header[0] = 29182;
			header[4] = pageSize;
			header[5] = left;
			header[6] = right;
			header[7] = top;
			header[8] = bottom;
			header[17] = size;
			byte[] bytes = new byte[40];
			// BlockCopy copies the words in the machine's byte order.
			System.Buffer.BlockCopy(header, 0, bytes, 0, 40);
			return bytes;
		}

		[Fact]
		public void Tx4ContentIsLoadedWithThePageOfItsHeader()
		{
			string path = Path.Combine(Path.GetTempPath(), "tpredit-tests", "block.tx4");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// A header size of 40 puts the text right after the header; the margins in twips are
			// 20 mm left, 10 right, 15 top and 10 bottom.
			List<byte> file = new List<byte>(Tx4Header(40, 0xC009, 1134, 567, 850, 567));
			file.AddRange(Encoding.ASCII.GetBytes("Hallo TX4"));
			System.IO.File.WriteAllBytes(path, file.ToArray());

			List<string> errors = new List<string>();
			Xml.Page page = new Xml.Page();
			ServerTextControl tx = new ServerTextControl();
			tx.Create();
			Assert.True(TextControlUtils.LoadFromFile(tx, path, 0, page, null, errors, errors));
			Assert.StartsWith("Hallo TX4", tx.Text);
			// The header's page size is read as a page 297 mm wide and 210 mm high.
			Assert.Equal(297, page.size.width);
			Assert.Equal(210, page.size.height);
			Assert.Equal(20, page.margin.left);
			Assert.Equal(15, page.margin.top);
			Assert.Empty(errors);

			// The header claims 500 bytes on a file of only 40. GetContent still returns all 40
			// bytes and reports a header error.
			System.IO.File.WriteAllBytes(path, Tx4Header(500, 0, 0, 0, 0, 0));
			byte[] whole = TX4.GetContent(null, path, errors);
			Assert.Equal(40, whole.Length);
			Assert.Contains("TX4 Header", errors[0]);
		}
	}
}
