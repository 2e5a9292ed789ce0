// Stand-in for the word-processing library's document objects (namespace TXTextControl): Selection, InputPosition,
// fields, images, lines, pages, paragraphs, sections, headers/footers and tables. Written from the callers in this
// repo; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace TXTextControl
{
	/// <summary>The document's main text as a text part.</summary>
	public interface IFormattedText
	{
		ApplicationFieldCollection ApplicationFields { get; }
	}

	/// <summary>The selected part of a document (Start 0-based); with Length 0 it is the input position.</summary>
	public class Selection
	{
		private readonly Document d;

		internal Selection(Document d)
		{
			this.d = d;
		}

		public int Start { get { return d.SelStart; } set { d.SetSel(value, d.SelLength); } }
		public int Length { get { return d.SelLength; } set { d.SetSel(d.SelStart, value); } }
		/// <summary>The selected text; a selection of the closing paragraph end at the document's end reads "\r\n".</summary>
		public string Text
		{
			get { return d.SelPastEnd && d.SelLength == 0 && d.SelStart == d.Length ? "\r\n" : d.Ext(d.SelStart, d.SelLength); }
			set { d.ReplaceSel(value); }
		}
		public bool Bold { get { return d.SelFmt.Bold; } set { d.ApplyFmt(f => f.Bold = value); } }
		public bool Italic { get { return d.SelFmt.Italic; } set { d.ApplyFmt(f => f.Italic = value); } }
		public bool Strikeout { get { return d.SelFmt.Strike; } set { d.ApplyFmt(f => f.Strike = value); } }
		public FontUnderlineStyle Underline { get { return d.SelFmt.Underline; } set { d.ApplyFmt(f => f.Underline = value); } }
		public string FontName { get { return d.SelFmt.Font; } set { d.ApplyFmt(f => f.Font = value); } }
		/// <summary>Font size in twips (20 per point).</summary>
		public int FontSize { get { return d.SelFmt.Size; } set { d.ApplyFmt(f => f.Size = Math.Max(20, value)); } }
		public Color ForeColor { get { return d.SelFmt.Fore; } set { d.ApplyFmt(f => f.Fore = value); } }
		public Color TextBackColor { get { return d.SelFmt.Back; } set { d.ApplyFmt(f => f.Back = value); } }
		public ParagraphFormat ParagraphFormat { get { return ParagraphFormat.Over(d.SelParas()); } }

		public void Load(string path, StreamType streamType, LoadSettings loadSettings)
		{
			d.LoadSel(Formats.LoadFile(path, streamType));
		}

		/// <summary>
		/// The binaryStreamType argument is ignored in this stub, and the bytes are always read as
		/// this stub's internal format. The library reads the format that is named, such as a Word
		/// document or its own internal format.
		/// </summary>
		public void Load(byte[] data, BinaryStreamType binaryStreamType, LoadSettings loadSettings)
		{
			d.LoadSel(Formats.LoadInternal(data));
		}

		public void Load(string text, StringStreamType stringStreamType, LoadSettings loadSettings)
		{
			d.LoadSel(Formats.LoadString(text, stringStreamType));
		}

		public void Save(string path, StreamType streamType, SaveSettings saveSettings)
		{
			Formats.SaveFile(d.Extract(d.SelStart, d.SelLength), path, streamType, saveSettings);
		}

		/// <summary>
		/// The binaryStreamType argument is ignored in this stub, and the selection is always
		/// written in this stub's internal format. The library writes the format that is named.
		/// </summary>
		public void Save(out byte[] data, BinaryStreamType binaryStreamType, SaveSettings saveSettings)
		{
			data = Formats.SaveInternal(d.Extract(d.SelStart, d.SelLength), saveSettings);
		}
	}

	public class InputPosition
	{
		public InputPosition(int textPosition)
		{
			TextPosition = textPosition;
		}

		/// <summary>
		/// The textFieldPosition argument is ignored in this stub, so the position is set only from
		/// textPosition. In the library, this argument decides whether the input position goes
		/// inside or outside a text field that begins or ends at that place.
		/// </summary>
		public InputPosition(int textPosition, TextFieldPosition textFieldPosition) : this(textPosition)
		{
		}

		public int TextPosition { get; private set; }
		/// <summary>Number of the section at the position.</summary>
		public int Section { get; private set; }
		/// <summary>Place of the position on its page, in twips from the page's top left corner.</summary>
		public Point Location { get; private set; }

		internal static void Set(Document d, InputPosition value)
		{
			d.SetSel(value.TextPosition, 0);
			value.TextPosition = d.SelStart;
			value.Fill(d);
		}

		internal static InputPosition Get(Document d)
		{
			InputPosition ip = new InputPosition(d.Caret);
			ip.Fill(d);
			return ip;
		}

		private void Fill(Document d)
		{
			Section = d.SectionIndexAt(TextPosition) + 1;
			Location = d.CaretLocation(TextPosition);
		}
	}

	public class TextField
	{
		internal readonly Span Sp;
		private string name = "", text = "";

		public TextField()
		{
			Sp = new Span(this);
			Editable = true;
			Deleteable = true;
		}

		public string Name { get { return name; } set { name = value ?? ""; } }

		public string Text
		{
			get { return Sp.Doc != null ? Sp.Doc.Ext(Sp.S, Sp.L) : text; }
			set
			{
				if (Sp.Doc != null)
					Sp.Doc.SetSpanText(Sp, value);
				else
					text = Document.ToInternal(value);
			}
		}

		/// <summary>1-based position of the first character; -1 when the field is in no document.</summary>
		public int Start { get { return Sp.Doc != null ? Sp.S + 1 : -1; } }
		public int Length { get { return Sp.Doc != null ? Sp.L : text.Length; } }
		public bool Deleteable { get; set; }
		public bool Editable { get; set; }
		public bool DoubledInputPosition { get; set; }
		/// <summary>
		/// This stub only stores the highlight color and mode, and page drawing never shades the
		/// field with them. In the library, they control how the field is highlighted on screen.
		/// </summary>
		public Color HighlightColor { get; set; }
		public HighlightMode HighlightMode { get; set; }

		internal string PlainText { get { return Sp.Doc != null ? Sp.Doc.T.ToString(Sp.S, Sp.L) : text; } }

		internal void Keep()
		{
			text = PlainText;
		}

		internal TextField Copy()
		{
			TextField f = new TextField();
			f.name = name;
			f.text = PlainText;
			f.Deleteable = Deleteable;
			f.Editable = Editable;
			f.DoubledInputPosition = DoubledInputPosition;
			f.HighlightColor = HighlightColor;
			f.HighlightMode = HighlightMode;
			return f;
		}
	}

	/// <summary>A field of another word processor (e.g. a MERGEFIELD read from RTF): its field type, parameters and shown text.</summary>
	public class ApplicationField
	{
		internal readonly Span Sp;
		private string text = "";

		public ApplicationField()
		{
			Sp = new Span(this);
			TypeName = "";
			Parameters = new string[0];
		}

		/// <summary>First word of the field instruction, e.g. MERGEFIELD.</summary>
		public string TypeName { get; set; }
		/// <summary>The other words of the field instruction (quotes removed).</summary>
		public string[] Parameters { get; set; }

		public string Text
		{
			get { return Sp.Doc != null ? Sp.Doc.Ext(Sp.S, Sp.L) : text; }
			set
			{
				if (Sp.Doc != null)
					Sp.Doc.SetSpanText(Sp, value);
				else
					text = Document.ToInternal(value);
			}
		}

		internal ApplicationField Copy()
		{
			ApplicationField f = new ApplicationField();
			f.TypeName = TypeName;
			f.Parameters = (string[])Parameters.Clone();
			return f;
		}
	}

	/// <summary>A field showing the page number; its text holds the start number and is replaced when pages are drawn.</summary>
	public class PageNumberField
	{
		internal readonly Span Sp;

		/// <summary>
		/// This stub does not keep numberFormat, so the page number is always drawn as Arabic
		/// digits, and Copy passes ArabicNumbers. The library shows the number in the given format,
		/// such as Roman numerals or letters.
		/// </summary>
		public PageNumberField(int startNumber, NumberFormat numberFormat)
		{
			Sp = new Span(this);
			StartNumber = startNumber;
		}

		public int StartNumber { get; set; }
		public bool Editable { get; set; }
		public bool DoubledInputPosition { get; set; }

		internal PageNumberField Copy()
		{
			PageNumberField f = new PageNumberField(StartNumber, NumberFormat.ArabicNumbers);
			f.Editable = Editable;
			f.DoubledInputPosition = DoubledInputPosition;
			return f;
		}
	}

	/// <summary>An image with its place: anchored at a text position, or on a page (FixedOnPage). Sizes and locations in twips.</summary>
	public class Image
	{
		internal Span Sp;
		internal byte[] Data;
		private System.Drawing.Image picture;
		private bool triedPicture;
		internal Size NaturalSize;
		/// <summary>Page of an image fixed on a page (0: the page of its text position).</summary>
		internal int FixedPage;

		private Image()
		{
			Sp = new Span(this);
			Name = "";
			FileName = "";
			HorizontalScaling = 100;
			VerticalScaling = 100;
			InsertionMode = ImageInsertionMode.AsCharacter;
		}

		public Image(Stream stream) : this()
		{
			MemoryStream ms = new MemoryStream();
			stream.CopyTo(ms);
			Data = ms.ToArray();
			Measure();
		}

		/// <summary>
		/// This stub ignores filterIndex: it reads the file's raw bytes and decodes them with
		/// System.Drawing. The library uses the index to pick the import filter for the image.
		/// </summary>
		public Image(string fileName, int filterIndex) : this()
		{
			FileName = fileName ?? "";
			Data = File.ReadAllBytes(fileName);
			Measure();
		}

		public Image(System.Drawing.Image image) : this()
		{
			picture = image;
			triedPicture = true;
			Measure();
		}

		internal Image(byte[] data, string fileName, Size size) : this()
		{
			Data = data;
			FileName = fileName ?? "";
			NaturalSize = size;
			if (size.Width <= 0 || size.Height <= 0)
				Measure();
		}

		public string Name { get; set; }
		public string FileName { get; internal set; }
		public int HorizontalScaling { get; set; }
		public int VerticalScaling { get; set; }
		public ImageInsertionMode InsertionMode { get; set; }
		public Point Location { get; set; }
		public bool Moveable { get; set; }
		public bool Sizeable { get; set; }
		public ImageSaveMode SaveMode { get; set; }
		/// <summary>Size of the image itself (without scaling) in twips.</summary>
		public Size Size { get { return NaturalSize; } }
		/// <summary>1-based text position the image is anchored at.</summary>
		public int TextPosition { get { return Sp.S + 1; } }

		internal bool Fixed { get { return (InsertionMode & ImageInsertionMode.FixedOnPage) != 0; } }

		internal System.Drawing.Image Picture
		{
			get
			{
				if (!triedPicture)
				{
					triedPicture = true;
					try
					{
						if (Data != null)
							picture = System.Drawing.Image.FromStream(new MemoryStream(Data));
					}
					catch (Exception)
					{
						picture = null;
					}
				}
				return picture;
			}
		}

		private void Measure()
		{
			System.Drawing.Image p = Picture;
			NaturalSize = new Size(1440, 1440);
			if (p == null)
				return;
			try
			{
				float dx = p.HorizontalResolution > 0 ? p.HorizontalResolution : 96;
				float dy = p.VerticalResolution > 0 ? p.VerticalResolution : 96;
				NaturalSize = new Size(Math.Max(1, (int)(p.Width * 1440.0 / dx)), Math.Max(1, (int)(p.Height * 1440.0 / dy)));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>The image's bytes: those it was made from, or the picture as PNG.</summary>
		internal byte[] Bytes()
		{
			if (Data != null)
				return Data;
			try
			{
				MemoryStream ms = new MemoryStream();
				System.Drawing.Image p = picture;
				if (p is System.Drawing.Imaging.Metafile || p == null)
				{
					Bitmap b = new Bitmap(Math.Max(1, NaturalSize.Width / 15), Math.Max(1, NaturalSize.Height / 15));
					using (Graphics g = Graphics.FromImage(b))
						if (p != null)
							g.DrawImage(p, 0, 0, b.Width, b.Height);
					p = b;
				}
				p.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				Data = ms.ToArray();
			}
			catch (Exception)
			{
				Data = new byte[0];
			}
			return Data;
		}

		internal Image Copy()
		{
			Image i = (Image)MemberwiseClone();
			i.Sp = new Span(i);
			return i;
		}
	}

	public class Line
	{
		private readonly Document d;
		private readonly LineInfo li;
		private readonly int number;

		internal Line(Document d, LineInfo li, int number)
		{
			this.d = d;
			this.li = li;
			this.number = number;
		}

		public int Start { get { return li.Start + 1; } }
		public int Length { get { return li.Length; } }
		public int Number { get { return number; } }
		public int Page { get { return li.Page; } }
		public string Text { get { return d.Ext(li.Start, li.Length); } }
	}

	public class Page
	{
		private readonly PageInfo p;

		internal Page(PageInfo p)
		{
			this.p = p;
		}

		public int Number { get { return p.Number; } }
		public int NumberInSection { get { return p.NumberInSection; } }
		public int Section { get { return p.Section; } }
		public int Start { get { return p.Start + 1; } }
		public int Length { get { return p.End - p.Start; } }
		/// <summary>The page's size in twips.</summary>
		public Rectangle Bounds { get { return new Rectangle(0, 0, p.Sec.W, p.Sec.H); } }
	}

	public class Paragraph
	{
		private readonly Document d;
		private readonly int start, end;

		internal Paragraph(Document d, int start, int end)
		{
			this.d = d;
			this.start = start;
			this.end = end;
		}

		public int Start { get { return start + 1; } }
		public int Length { get { return end - start; } }
		public ParagraphFormat Format { get { return d.ParaAt(start); } }
	}

	/// <summary>Format of a paragraph (indents and tab positions in twips); taken from a selection it sets all paragraphs there.</summary>
	public class ParagraphFormat
	{
		internal int left, right, hanging;
		internal bool pageBreakBefore, keepLines, keepNext;
		internal int[] tabs = new int[0];
		internal TabType[] tabTypes = new TabType[0];
		private List<ParagraphFormat> targets;

		internal ParagraphFormat()
		{
		}

		internal static ParagraphFormat Over(List<ParagraphFormat> l)
		{
			ParagraphFormat p = l[0].Clone();
			p.targets = l;
			return p;
		}

		private void Each(Action<ParagraphFormat> set)
		{
			set(this);
			if (targets != null)
				foreach (ParagraphFormat t in targets)
					set(t);
			Document.Stamp++;
		}

		public int LeftIndent { get { return left; } set { Each(p => p.left = value); } }
		public int RightIndent { get { return right; } set { Each(p => p.right = value); } }
		public int HangingIndent { get { return hanging; } set { Each(p => p.hanging = value); } }
		public bool PageBreakBefore { get { return pageBreakBefore; } set { Each(p => p.pageBreakBefore = value); } }
		public bool KeepLinesTogether { get { return keepLines; } set { Each(p => p.keepLines = value); } }
		public bool KeepWithNext { get { return keepNext; } set { Each(p => p.keepNext = value); } }
		public int[] TabPositions { get { return (int[])tabs.Clone(); } set { Each(p => p.tabs = (int[])(value ?? new int[0]).Clone()); } }
		public TabType[] TabTypes { get { return (TabType[])tabTypes.Clone(); } set { Each(p => p.tabTypes = (TabType[])(value ?? new TabType[0]).Clone()); } }

		internal TabType TabTypeAt(int i)
		{
			return i < tabTypes.Length ? tabTypes[i] : TabType.LeftTab;
		}

		internal ParagraphFormat Clone()
		{
			ParagraphFormat p = (ParagraphFormat)MemberwiseClone();
			p.targets = null;
			return p;
		}

		internal bool IsDefault
		{
			get { return left == 0 && right == 0 && hanging == 0 && !pageBreakBefore && !keepLines && !keepNext && tabs.Length == 0; }
		}
	}

	public class Section
	{
		internal Document Doc;
		internal SectionBreakKind Kind = SectionBreakKind.BeginAtNewPage;
		internal bool Restart;
		internal int W = 11906, H = 16838, ML = 1417, MR = 1417, MT = 1417, MB = 1417;
		internal readonly List<HeaderFooter> HF = new List<HeaderFooter>();

		internal Section(Document doc)
		{
			Doc = doc;
		}

		public int Number { get { return Doc.Secs.IndexOf(this) + 1; } }

		public int Start
		{
			get
			{
				int s, e;
				Doc.SectionRange(Number - 1, out s, out e);
				return s + 1;
			}
		}

		/// <summary>
		/// The characters of the section without its last one and without its section break: the overall view takes
		/// a block's text as the Length - (heading line) + 1 characters after the heading line.
		/// </summary>
		public int Length
		{
			get
			{
				int s, e;
				Doc.SectionRange(Number - 1, out s, out e);
				return Math.Max(0, e - s - (e > s && Doc.T[e - 1] == Document.SB ? 2 : 1));
			}
		}

		public SectionFormat Format { get { return new SectionFormat(this); } }
		public HeaderFooterCollection HeadersAndFooters { get { return new HeaderFooterCollection(this); } }

		internal int BodyWidth { get { return Math.Max(500, W - ML - MR); } }
		internal int BodyHeight { get { return Math.Max(500, H - MT - MB); } }

		internal HeaderFooter Get(HeaderFooterType type)
		{
			foreach (HeaderFooter h in HF)
				if (h.Type == type)
					return h;
			return null;
		}

		internal Section Clone(bool withHeaders)
		{
			Section s = new Section(Doc);
			s.Kind = Kind;
			s.Restart = Restart;
			s.W = W;
			s.H = H;
			s.ML = ML;
			s.MR = MR;
			s.MT = MT;
			s.MB = MB;
			if (withHeaders)
				foreach (HeaderFooter h in HF)
					s.HF.Add(h.Copy(s));
			return s;
		}
	}

	public class SectionFormat
	{
		private readonly Section s;

		internal SectionFormat(Section s)
		{
			this.s = s;
		}

		public SectionBreakKind BreakKind { get { return s.Kind; } set { s.Kind = value; s.Doc.Notify(false); } }
		public bool RestartPageNumbering { get { return s.Restart; } set { s.Restart = value; s.Doc.Notify(false); } }

		public PageSize PageSize
		{
			get { return new PageSize(Units.FromTwips(s.W, s.Doc.Unit), Units.FromTwips(s.H, s.Doc.Unit)); }
			set
			{
				s.W = Units.ToTwips(value.Width, s.Doc.Unit);
				s.H = Units.ToTwips(value.Height, s.Doc.Unit);
				s.Doc.Notify(false);
			}
		}

		public PageMargins PageMargins { get { return new PageMargins(s.Doc, s); } }
	}

	/// <summary>A header or footer of a section: a small document of its own.</summary>
	public class HeaderFooter
	{
		internal Section Sec;
		internal readonly HeaderFooterType Type;
		internal Document D;

		internal HeaderFooter(Section sec, HeaderFooterType type)
		{
			Sec = sec;
			Type = type;
			D = new Document();
			D.Host = sec;
			Distance = 567;
			ConnectedToPrevious = true;
		}

		/// <summary>
		/// Activate has an empty body in this stub, unlike the library, where it makes the header
		/// or footer the part of the control that takes keyboard input.
		/// </summary>
		public void Activate()
		{
		}

		/// <summary>
		/// Deactivate has an empty body in this stub, unlike the library, where it ends editing of
		/// the header or footer and returns input to the main text.
		/// </summary>
		public void Deactivate()
		{
		}

		public bool ConnectedToPrevious { get; set; }
		/// <summary>Distance from the page edge in twips.</summary>
		public int Distance { get; set; }
		public ImageCollection Images { get { return new ImageCollection(D); } }
		public PageNumberFieldCollection PageNumberFields { get { return new PageNumberFieldCollection(D); } }
		public ParagraphCollection Paragraphs { get { return new ParagraphCollection(D); } }
		public Selection Selection { get { return D.Sel; } }
		public TextFieldCollection TextFields { get { return new TextFieldCollection(D); } }

		internal HeaderFooter Copy(Section sec)
		{
			HeaderFooter h = new HeaderFooter(sec, Type);
			h.D = D.Copy();
			h.D.Host = sec;
			h.Distance = Distance;
			h.ConnectedToPrevious = ConnectedToPrevious;
			return h;
		}
	}

	/// <summary>A table: RowCount x ColCount cells, each cell's text ending with a cell end character.</summary>
	public class Table
	{
		internal readonly Span Sp;
		internal int RowCount, ColCount;
		internal List<int> W = new List<int>(), Pos = new List<int>();

		internal Table()
		{
			Sp = new Span(this);
		}

		private Document D { get { return Sp.Doc; } }

		public int ID { get; set; }
		public int NestedLevel { get { return D.NestedLevel(this); } }
		public TableCellCollection Cells { get { return new TableCellCollection(this); } }
		public TableColumnCollection Columns { get { return new TableColumnCollection(this); } }
		public TableRowCollection Rows { get { return new TableRowCollection(this); } }
		public bool CanSplit { get { return CurrentCell() >= ColCount; } }

		/// <summary>Splits the table above (Before) or below (After) the current row, with an empty paragraph between.</summary>
		public bool Split(TableAddPosition position)
		{
			int row = CurrentCell() / ColCount + (position == TableAddPosition.After ? 1 : 0);
			if (row <= 0 || row >= RowCount)
				return false;
			int at = RowStart(row);
			int end = Sp.E;
			D.RawInsert(at, Document.PAR.ToString(), null, null, null);
			Table t = Copy();
			t.ID = D.NewTableId();
			t.RowCount = RowCount - row;
			t.Sp.S = at + 1;
			t.Sp.L = end + 1 - (at + 1);
			RowCount = row;
			Sp.L = at - Sp.S;
			D.AddSpan(t.Sp);
			return true;
		}

		internal List<int> Ends { get { return D.CellEnds(this); } }

		/// <summary>Index of the cell at the selection start (row-major).</summary>
		internal int CurrentCell()
		{
			return CellAt(D.SelStart);
		}

		internal int CellAt(int p)
		{
			List<int> ends = Ends;
			for (int i = 0; i < ends.Count; i++)
				if (p <= ends[i])
					return i;
			return Math.Max(0, ends.Count - 1);
		}

		internal int CellStart(int index)
		{
			return index <= 0 ? Sp.S : Ends[index - 1] + 1;
		}

		internal int RowStart(int row)
		{
			return CellStart(row * ColCount);
		}

		internal Table Copy()
		{
			Table t = new Table();
			t.ID = ID;
			t.RowCount = RowCount;
			t.ColCount = ColCount;
			t.W = new List<int>(W);
			t.Pos = new List<int>(Pos);
			return t;
		}
	}

	public class TableCell
	{
		private readonly Table t;
		private readonly int index;

		internal TableCell(Table t, int index)
		{
			this.t = t;
			this.index = index;
		}

		public int Row { get { return index / t.ColCount + 1; } }
		public int Column { get { return index % t.ColCount + 1; } }
		public int Start { get { return t.CellStart(index) + 1; } }
		public int Length { get { return t.Ends[index] + 1 - t.CellStart(index); } }
	}

	public class TableRow
	{
		private readonly Table t;
		private readonly int row;

		internal TableRow(Table t, int row)
		{
			this.t = t;
			this.row = row;
		}

		public void Select()
		{
			int s = t.RowStart(row);
			int e = t.Ends[Math.Min(t.Ends.Count - 1, (row + 1) * t.ColCount - 1)] + 1;
			t.Sp.Doc.SetSel(s, e - s);
		}
	}

	public class TableColumn
	{
		private readonly Table t;
		private readonly int c;

		internal TableColumn(Table t, int c)
		{
			this.t = t;
			this.c = c;
		}

		/// <summary>Left edge in twips from the text's left edge.</summary>
		public int Position { get { return t.Pos[c]; } set { t.Pos[c] = value; Document.Stamp++; } }
		public int Width { get { return t.W[c]; } set { t.W[c] = Math.Max(50, value); Document.Stamp++; } }
	}
}
