/*
 * Tests the shared building blocks the editor relies on: reading ini files strictly and
 * tolerantly, writing and reading a page format through XmlFactory, XmlFactory's error for a
 * missing file, and setting the log level. TempFile writes each input into one common temp folder,
 * and the dialog tests also use it for a log file.
 */
using System.IO;
using System.Text;
using TextControl.Common;
using Xunit;

namespace TextControl.Tests
{
	public class BasicsTests
	{
		/// <summary>
		/// Writes content under name into a shared "tpredit-tests" folder in the temp path,
		/// creating the folder when needed, and returns the full path. A second call with the same
		/// name overwrites the earlier file.
		/// </summary>
		internal static string TempFile(string name, string content)
		{
			string dir = Path.Combine(Path.GetTempPath(), "tpredit-tests");
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			System.IO.File.WriteAllText(path, content, Encoding.Default);
			return path;
		}

		[Fact]
		public void IniFileReadsSectionsAndValues()
		{
			// The input has a whole-line comment, a trailing "# ..." comment after a value, a
			// blank line and spaces around "=". The asserts expect the trailing comment to be cut
			// off and both the name and the value to be trimmed.
			string path = TempFile("basics.ini", "# Kommentar\n[RLV]\nMAP=1;2;3 # Version\n\n[Editor]\nName = Wert\n");
			Ini.File file = new Ini.File(path);
			file.Read();

			Assert.Equal(2, file.Sections.Count);
			Assert.Equal("1;2;3", file.GetSection("RLV").GetValue("MAP").value);
			Assert.Equal("Wert", file.GetSection("Editor").GetValue("Name").value);
			// An unknown section name gives null, not an exception.
			Assert.Null(file.GetSection("Fehlt"));
		}

		[Fact]
		public void IniFileExactThrowsWhereTolerantCollects()
		{
			string path = TempFile("broken.ini", "[A]\na=b=c\n[B] Text\nx=1\n");
			Ini.File file = new Ini.File(path);

			Assert.Throws<System.ArgumentException>(() => file.Read());
			file.ReadTolerant();
			Assert.Equal(2, file.Errors.Count);
			Assert.Contains("Zeile 2", file.Errors[0]);
			Assert.Equal("1", file.GetSection("B").GetValue("x").value);
		}

		[Fact]
		public void XmlFactoryWritesAndReadsFormat()
		{
			Xml.Format format = new Xml.Format();
			// The margins are 20, 15, 10, 25 and the read-back bottom margin is 25, so the last
			// Margin argument is the bottom one. A null headerFooterDistance is expected to stay
			// null after the round trip.
			format.page = new Xml.Page(new Xml.Size(210, 297), new Xml.Margin(20, 15, 10, 25), null);
			string path = Path.Combine(Path.GetTempPath(), "tpredit-tests", "format.xml");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			XmlFactory.WriteToFile(format, path);

			Xml.Format read = XmlFactory.LoadFromFile<Xml.Format>(path);
			Assert.Contains("<Seite>", System.IO.File.ReadAllText(path));
			Assert.Equal(297, read.page.size.height);
			Assert.Equal(25, read.page.margin.bottom);
			Assert.Null(read.page.headerFooterDistance);
		}

		[Fact]
		public void XmlFactoryReportsMissingFile()
		{
			// Assert.Throws matches the exact type, so the missing file must surface as a plain
			// System.Exception with the fixed message prefix, not as a derived exception.
			System.Exception ex = Assert.Throws<System.Exception>(() => XmlFactory.LoadFromFile<Xml.Format>("/nicht/da.xml"));
			Assert.StartsWith("Fehler beim Lesen der Datei", ex.Message);
		}

		[Fact]
		public void LogLevelChangesOnlyForKnownNames()
		{
			LogUtils.SetLogLevel("DEBUG");
			Assert.Equal(log4net.Core.Level.Debug, LogUtils.GetLogLevel());
			// An unknown level name keeps the level set before it.
			LogUtils.SetLogLevel("GIBTESNICHT");
			Assert.Equal(log4net.Core.Level.Debug, LogUtils.GetLogLevel());
			LogUtils.SetLogLevel(log4net.Core.Level.Warn);
			Assert.Equal(log4net.Core.Level.Warn, LogUtils.GetLogLevel());
		}
	}
}
