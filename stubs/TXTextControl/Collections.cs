// Stand-in for the word-processing library's collections (namespace TXTextControl): written from the callers in this
// repo; not the vendor's code. Each collection is a view on a document; enumerations run over a snapshot, so the
// callers may change the document while they enumerate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace TXTextControl
{
	public class TextFieldCollection : IEnumerable
	{
		private readonly Document d;

		internal TextFieldCollection(Document d)
		{
			this.d = d;
		}

		public int Count { get { return d.All<TextField>().Count; } }

		/// <summary>Inserts the field with its text at the input position.</summary>
		public bool Add(TextField textField)
		{
			string text = textField.PlainText;
			int a = d.SelStart;
			d.Delete(a, d.SelLength);
			d.RawInsert(a, text, null, null, null);
			textField.Sp.S = a;
			textField.Sp.L = text.Length;
			d.AddSpan(textField.Sp);
			d.SetSel(a + text.Length, 0);
			// This stub never returns false; the library's Add returns false when the field could
			// not be added.
			return true;
		}

		/// <summary>Removes the field and its text.</summary>
		public bool Remove(TextField textField)
		{
			return Remove(textField, false);
		}

		public bool Remove(TextField textField, bool keepText)
		{
			if (textField.Sp.Doc != d)
				return false;
			textField.Keep();
			d.RemoveSpan(textField.Sp, keepText);
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			return d.All<TextField>().GetEnumerator();
		}
	}

	public class ApplicationFieldCollection : IEnumerable
	{
		private readonly Document d;

		internal ApplicationFieldCollection(Document d)
		{
			this.d = d;
		}

		public int Count { get { return d.All<ApplicationField>().Count; } }

		public bool Remove(ApplicationField applicationField, bool keepText)
		{
			if (applicationField.Sp.Doc != d)
				return false;
			d.RemoveSpan(applicationField.Sp, keepText);
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			return d.All<ApplicationField>().GetEnumerator();
		}
	}

	public class PageNumberFieldCollection : IEnumerable
	{
		private readonly Document d;

		internal PageNumberFieldCollection(Document d)
		{
			this.d = d;
		}

		public int Count { get { return d.All<PageNumberField>().Count; } }

		/// <summary>Inserts the page number field at the input position.</summary>
		public bool Add(PageNumberField pageNumberField)
		{
			// The stub writes StartNumber as the field's text, whatever page the field lands on;
			// in the library the field shows the number of the page it is on.
			string text = pageNumberField.StartNumber.ToString();
			int a = d.SelStart;
			d.Delete(a, d.SelLength);
			d.RawInsert(a, text, null, null, null);
			pageNumberField.Sp.S = a;
			pageNumberField.Sp.L = text.Length;
			d.AddSpan(pageNumberField.Sp);
			d.SetSel(a + text.Length, 0);
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			return d.All<PageNumberField>().GetEnumerator();
		}
	}

	public class ImageCollection : IEnumerable
	{
		private readonly Document d;

		internal ImageCollection(Document d)
		{
			this.d = d;
		}

		public int Count { get { return d.All<Image>().Count; } }

		/// <summary>Adds the image at a 0-based text position.</summary>
		public bool Add(Image image, int textPosition)
		{
			image.Sp.S = Math.Max(0, Math.Min(textPosition, d.Length));
			image.Sp.L = 0;
			d.AddSpan(image.Sp);
			return true;
		}

		/// <summary>Adds the image at the input position with a location in twips.</summary>
		public bool Add(Image image, Point location, ImageInsertionMode insertionMode)
		{
			image.InsertionMode = insertionMode;
			image.Location = location;
			if ((insertionMode & ImageInsertionMode.FixedOnPage) != 0)
				image.FixedPage = d.PageAt(d.Caret);
			return Add(image, d.Caret);
		}

		/// <summary>Adds the image to a page at a location in twips from the page's top left corner.</summary>
		public bool Add(Image image, int page, Point location, ImageInsertionMode insertionMode)
		{
			image.InsertionMode = insertionMode;
			image.Location = location;
			image.FixedPage = page;
			return Add(image, d.PageStart(page));
		}

		public bool Remove(Image image)
		{
			if (image.Sp.Doc != d)
				return false;
			d.RemoveSpan(image.Sp, true);
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			return d.All<Image>().GetEnumerator();
		}
	}

	public class LineCollection : IEnumerable
	{
		private readonly Document d;

		internal LineCollection(Document d)
		{
			this.d = d;
		}

		public int Count { get { return d.LayoutLines.Count; } }

		/// <summary>Line by 1-based number; null when there is none.</summary>
		public Line this[int number]
		{
			get
			{
				List<LineInfo> lines = d.LayoutLines;
				return number >= 1 && number <= lines.Count ? new Line(d, lines[number - 1], number) : null;
			}
		}

		/// <summary>The line holding a 0-based text position (the last line for positions past the end).</summary>
		public Line GetItem(int textPosition)
		{
			List<LineInfo> lines = d.LayoutLines;
			for (int i = 0; i < lines.Count; i++)
				if (textPosition < lines[i].Start + lines[i].Length)
					return new Line(d, lines[i], i + 1);
			return new Line(d, lines[lines.Count - 1], lines.Count);
		}

		public IEnumerator GetEnumerator()
		{
			List<LineInfo> lines = d.LayoutLines;
			List<Line> l = new List<Line>();
			for (int i = 0; i < lines.Count; i++)
				l.Add(new Line(d, lines[i], i + 1));
			return l.GetEnumerator();
		}
	}

	public class PageCollection : IEnumerable
	{
		private readonly Document d;

		internal PageCollection(Document d)
		{
			this.d = d;
		}

		public int Count { get { return d.LayoutPages.Count; } }

		/// <summary>Page by 1-based number; null when there is none.</summary>
		public Page this[int number]
		{
			get
			{
				List<PageInfo> pages = d.LayoutPages;
				return number >= 1 && number <= pages.Count ? new Page(pages[number - 1]) : null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			List<Page> l = new List<Page>();
			foreach (PageInfo p in d.LayoutPages)
				l.Add(new Page(p));
			return l.GetEnumerator();
		}
	}

	public class ParagraphCollection : IEnumerable
	{
		private readonly Document d;

		internal ParagraphCollection(Document d)
		{
			this.d = d;
		}

		private List<Paragraph> List()
		{
			List<Paragraph> l = new List<Paragraph>();
			int p = 0;
			while (p < d.Length)
			{
				int e = d.ParaEnd(p);
				l.Add(new Paragraph(d, p, e));
				p = e;
			}
			if (d.Length == 0 || Document.IsTerm(d.T[d.Length - 1]))
				l.Add(new Paragraph(d, d.Length, d.Length));
			return l;
		}

		public int Count { get { return List().Count; } }

		/// <summary>The paragraph holding a 0-based text position.</summary>
		public Paragraph GetItem(int textPosition)
		{
			int s = d.ParaStart(Math.Max(0, Math.Min(textPosition, d.Length)));
			return new Paragraph(d, s, d.ParaEnd(s));
		}

		public ParagraphEnumerator GetEnumerator()
		{
			return new ParagraphEnumerator(List());
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public class ParagraphEnumerator : IEnumerator
		{
			private readonly List<Paragraph> list;
			private int index = -1;

			internal ParagraphEnumerator(List<Paragraph> list)
			{
				this.list = list;
			}

			public object Current { get { return list[index]; } }

			public bool MoveNext()
			{
				index++;
				return index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}
		}
	}

	public class SectionCollection : IEnumerable
	{
		private readonly Document d;

		internal SectionCollection(Document d)
		{
			this.d = d;
		}

		public int Count { get { return d.Secs.Count; } }

		/// <summary>Section by 1-based number.</summary>
		public Section this[int number] { get { return d.Secs[Math.Max(0, Math.Min(number - 1, d.Secs.Count - 1))]; } }

		/// <summary>Inserts a section break at the input position.</summary>
		public bool Add(SectionBreakKind sectionBreakKind)
		{
			d.AddSection(sectionBreakKind, d.Caret);
			return true;
		}

		public bool Add(SectionBreakKind sectionBreakKind, int textPosition)
		{
			d.AddSection(sectionBreakKind, textPosition);
			return true;
		}

		/// <summary>The section at the input position.</summary>
		public Section GetItem()
		{
			return d.Secs[d.SectionIndexAt(d.SelStart)];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Section>(d.Secs).GetEnumerator();
		}
	}

	public class HeaderFooterCollection : IEnumerable
	{
		private readonly Section s;

		internal HeaderFooterCollection(Section s)
		{
			this.s = s;
		}

		public bool Add(HeaderFooterType type)
		{
			foreach (HeaderFooterType t in new[] { HeaderFooterType.Header, HeaderFooterType.FirstPageHeader, HeaderFooterType.Footer, HeaderFooterType.FirstPageFooter })
				if ((type & t) != 0 && s.Get(t) == null)
					s.HF.Add(new HeaderFooter(s, t));
			s.Doc.Notify(false);
			return true;
		}

		/// <summary>The header or footer of that type, or null.</summary>
		public HeaderFooter GetItem(HeaderFooterType type)
		{
			return s.Get(type);
		}

		public bool Remove(HeaderFooterType type)
		{
			int n = s.HF.RemoveAll(h => (h.Type & type) != 0);
			s.Doc.Notify(false);
			return n > 0;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<HeaderFooter>(s.HF).GetEnumerator();
		}
	}

	public class TableCollection : IEnumerable
	{
		private readonly Document d;

		internal TableCollection(Document d)
		{
			this.d = d;
		}

		/// <summary>Inserts a table at the input position (the visual control asks for its size).</summary>
		public bool Add()
		{
			int rows = 2, cols = 2;
			if (d.AskTableSize != null && !d.AskTableSize(ref rows, ref cols))
				return false;
			d.AddTable(rows, cols);
			return true;
		}

		/// <summary>Removes the table at the input position.</summary>
		public bool Remove()
		{
			Table t = GetItem();
			if (t == null)
				return false;
			d.RawDelete(t.Sp.S, t.Sp.L);
			return true;
		}

		/// <summary>The table at the input position, or null.</summary>
		public Table GetItem()
		{
			return d.TableAt(d.SelStart);
		}

		public IEnumerator GetEnumerator()
		{
			return d.All<Table>().GetEnumerator();
		}
	}

	public class TableCellCollection
	{
		private readonly Table t;

		internal TableCellCollection(Table t)
		{
			this.t = t;
		}

		/// <summary>The cell at the input position.</summary>
		public TableCell GetItem()
		{
			return new TableCell(t, t.CurrentCell());
		}
	}

	public class TableRowCollection
	{
		private readonly Table t;

		internal TableRowCollection(Table t)
		{
			this.t = t;
		}

		/// <summary>Row by 1-based number.</summary>
		public TableRow GetItem(int row)
		{
			return new TableRow(t, Math.Max(0, Math.Min(row - 1, t.RowCount - 1)));
		}

		public bool Add(TableAddPosition position, int count)
		{
			int r = t.CurrentCell() / t.ColCount;
			int at = position == TableAddPosition.Before ? t.RowStart(r) : t.Ends[(r + 1) * t.ColCount - 1] + 1;
			t.Sp.Doc.InsertInTable(t, at, new string(Document.CE, count * t.ColCount));
			t.RowCount += count;
			return true;
		}

		/// <summary>Removes the rows the selection touches.</summary>
		public bool Remove()
		{
			Document d = t.Sp.Doc;
			int r1 = t.CellAt(d.SelStart) / t.ColCount;
			int r2 = t.CellAt(Math.Max(d.SelStart, d.SelStart + d.SelLength - 1)) / t.ColCount;
			if (r1 == 0 && r2 >= t.RowCount - 1)
			{
				d.RawDelete(t.Sp.S, t.Sp.L);
				return true;
			}
			int s = t.RowStart(r1);
			int e = t.Ends[Math.Min(t.Ends.Count - 1, (r2 + 1) * t.ColCount - 1)] + 1;
			d.RawDelete(s, e - s);
			t.RowCount -= r2 - r1 + 1;
			return true;
		}
	}

	public class TableColumnCollection : IEnumerable
	{
		private readonly Table t;

		internal TableColumnCollection(Table t)
		{
			this.t = t;
		}

		public bool Add(TableAddPosition position)
		{
			int c = t.CurrentCell() % t.ColCount;
			Document d = t.Sp.Doc;
			int caret = d.SelStart;
			for (int r = t.RowCount - 1; r >= 0; r--)
			{
				int index = r * t.ColCount + c;
				int at = position == TableAddPosition.Before ? t.CellStart(index) : t.Ends[index] + 1;
				d.InsertInTable(t, at, Document.CE.ToString());
				// the input position stays in its cell
				if (at <= caret)
					d.SelStart++;
			}
			int nc = position == TableAddPosition.Before ? c : c + 1;
			int width = t.W[c];
			t.W.Insert(nc, width);
			t.Pos.Insert(nc, nc < t.Pos.Count ? t.Pos[nc] : t.Pos[c] + t.W[c]);
			for (int i = nc + 1; i < t.Pos.Count; i++)
				t.Pos[i] += width;
			t.ColCount++;
			d.Notify(true);
			return true;
		}

		/// <summary>Column by 1-based number.</summary>
		public TableColumn GetItem(int column)
		{
			return new TableColumn(t, Math.Max(0, Math.Min(column - 1, t.ColCount - 1)));
		}

		/// <summary>Removes the column at the input position.</summary>
		public bool Remove()
		{
			Document d = t.Sp.Doc;
			int c = t.CurrentCell() % t.ColCount;
			if (t.ColCount == 1)
			{
				d.RawDelete(t.Sp.S, t.Sp.L);
				return true;
			}
			int caret = d.SelStart;
			for (int r = t.RowCount - 1; r >= 0; r--)
			{
				int index = r * t.ColCount + c;
				int s = t.CellStart(index), e = t.Ends[index] + 1;
				d.RawDelete(s, e - s);
				// the input position keeps its place in the remaining text
				if (s < caret)
					d.SelStart -= Math.Min(caret, e) - s;
			}
			d.SelLength = 0;
			int width = t.W[c];
			t.W.RemoveAt(c);
			t.Pos.RemoveAt(c);
			for (int i = c; i < t.Pos.Count; i++)
				t.Pos[i] -= width;
			t.ColCount--;
			d.Notify(true);
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			List<TableColumn> l = new List<TableColumn>();
			for (int c = 0; c < t.ColCount; c++)
				l.Add(new TableColumn(t, c));
			return l.GetEnumerator();
		}
	}

	public class TextPartCollection
	{
		private readonly Document d;

		internal TextPartCollection(Document d)
		{
			this.d = d;
		}

		public IFormattedText GetMainText()
		{
			return d;
		}
	}
}
