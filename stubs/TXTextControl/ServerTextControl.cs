// Stand-in for the word-processing library's ServerTextControl (namespace TXTextControl): a non-visual document
// engine on the plain document model. Written from the callers in this repo; not the vendor's code.
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace TXTextControl
{
	public class ServerTextControl : IDisposable
	{
		internal readonly Document Doc = new Document();

		public bool Create()
		{
			return true;
		}

		public void Dispose()
		{
		}

		public VersionInfo GetVersionInfo()
		{
			return new VersionInfo();
		}

		public void Load(string path, StreamType streamType, LoadSettings loadSettings)
		{
			Doc.LoadAll(Formats.LoadFile(path, streamType));
		}

		public void Load(byte[] data, BinaryStreamType binaryStreamType, LoadSettings loadSettings)
		{
			Doc.LoadAll(Formats.LoadInternal(data));
		}

		public void Load(string text, StringStreamType stringStreamType)
		{
			Doc.LoadAll(Formats.LoadString(text, stringStreamType));
		}

		public void Load(string text, StringStreamType stringStreamType, LoadSettings loadSettings)
		{
			Load(text, stringStreamType);
		}

		public void Save(string path, StreamType streamType, SaveSettings saveSettings)
		{
			Formats.SaveFile(Doc, path, streamType, saveSettings);
		}

		public void Save(out byte[] data, BinaryStreamType binaryStreamType, SaveSettings saveSettings)
		{
			data = Formats.SaveInternal(Doc, saveSettings);
		}

		public void Save(out string text, StringStreamType stringStreamType)
		{
			text = Formats.SaveString(Doc, stringStreamType);
		}

		public void Save(out string text, StringStreamType stringStreamType, SaveSettings saveSettings)
		{
			text = Formats.SaveString(Doc, stringStreamType);
		}

		public Selection Selection { get { return Doc.Sel; } }

		public void Select(int start, int length)
		{
			Doc.SetSel(start, length);
		}

		public void SelectAll()
		{
			Doc.SetSel(0, Doc.Length);
		}

		public InputPosition InputPosition
		{
			get { return InputPosition.Get(Doc); }
			set { InputPosition.Set(Doc, value); }
		}

		public TextFieldCollection TextFields { get { return new TextFieldCollection(Doc); } }
		public ImageCollection Images { get { return new ImageCollection(Doc); } }
		public LineCollection Lines { get { return new LineCollection(Doc); } }
		public SectionCollection Sections { get { return new SectionCollection(Doc); } }
		public ParagraphCollection Paragraphs { get { return new ParagraphCollection(Doc); } }
		public TableCollection Tables { get { return new TableCollection(Doc); } }
		public TextPartCollection TextParts { get { return new TextPartCollection(Doc); } }
		/// <summary>Number of pages.</summary>
		public int Pages { get { return Doc.LayoutPages.Count; } }

		public PageCollection GetPages()
		{
			return new PageCollection(Doc);
		}

		/// <summary>Page size of the first section; setting it sets all sections.</summary>
		public PageSize PageSize
		{
			get { return new SectionFormat(Doc.Secs[0]).PageSize; }
			set
			{
				foreach (Section s in Doc.Secs)
					new SectionFormat(s).PageSize = value;
			}
		}

		public PageMargins PageMargins { get { return new PageMargins(Doc, null); } }
		public MeasuringUnit PageUnit { get { return Doc.Unit; } set { Doc.Unit = value; } }
		/// <summary>Format of the paragraphs at the selection.</summary>
		public ParagraphFormat ParagraphFormat { get { return Doc.Sel.ParagraphFormat; } }

		/// <summary>Draws a page (1-based) onto the Graphics of the print event.</summary>
		public void Print(int page, PrintPageEventArgs e)
		{
			Doc.Print(page, e);
		}

		/// <summary>The text; paragraph ends read as "\r\n". Setting it replaces everything with plain text.</summary>
		public string Text
		{
			get { return Doc.Ext(0, Doc.Length); }
			set
			{
				Doc.SetSel(0, Doc.Length);
				Doc.ReplaceSel(value ?? "");
			}
		}

		public Color BackColor { get { return Doc.BackColor; } set { Doc.BackColor = value; } }
	}
}
