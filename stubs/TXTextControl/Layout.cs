// Stand-in for the word-processing library's page layout and printing (namespace TXTextControl): written from the
// callers in this repo; not the vendor's code.
//
// Lines, pages and places are derived from the text with a simple fixed metric: a character is about half the
// font size wide (a little less or more for narrow and wide letters), a line is 1.15 times the largest font size
// on it. A page ends at a page break (char 12), at a section break that begins a new page, before a paragraph
// with PageBreakBefore, or when the next line does not fit between the top and bottom margins. Table rows put
// their cells side by side at the column positions. All measures are twips.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace TXTextControl
{
	internal class LineInfo
	{
		internal int Start, Length, Page, Section, X, Y, H;
	}

	internal class PageInfo
	{
		internal int Number, Section, NumberInSection, Start, End;
		internal Section Sec;
	}

	/// <summary>Something to draw on a page: a piece of text in one format, or an image.</summary>
	internal class DrawItem
	{
		internal int X, Y, W, H;
		internal string Text;
		internal CharFmt F;
		internal Image Img;
	}

	internal partial class Document
	{
		internal delegate bool SizeAsker(ref int rows, ref int cols);

		/// <summary>Set by the visual control: asks for the size of a new table.</summary>
		internal SizeAsker AskTableSize;
		private int layoutStamp = -1;
		private List<LineInfo> lines;
		private List<PageInfo> pages;

		internal List<LineInfo> LayoutLines
		{
			get
			{
				EnsureLayout();
				return lines;
			}
		}

		internal List<PageInfo> LayoutPages
		{
			get
			{
				EnsureLayout();
				return pages;
			}
		}

		private void EnsureLayout()
		{
			if (lines != null && layoutStamp == Stamp)
				return;
			Layouter l = new Layouter(this);
			l.Run();
			lines = l.Lines;
			pages = l.Pages;
			layoutStamp = Stamp;
		}

		internal LineInfo LineAt(int p)
		{
			List<LineInfo> ls = LayoutLines;
			foreach (LineInfo l in ls)
				if (p < l.Start + l.Length)
					return l;
			return ls[ls.Count - 1];
		}

		internal int PageAt(int p)
		{
			return LineAt(p).Page;
		}

		/// <summary>0-based text position where a page starts.</summary>
		internal int PageStart(int page)
		{
			List<PageInfo> ps = LayoutPages;
			return page >= 1 && page <= ps.Count ? ps[page - 1].Start : Length;
		}

		internal Section SecOf(LineInfo l)
		{
			return Host ?? Secs[Math.Max(0, Math.Min(l.Section - 1, Secs.Count - 1))];
		}

		internal Point CaretLocation(int p)
		{
			p = Math.Max(0, Math.Min(p, Length));
			LineInfo l = LineAt(p);
			Section s = SecOf(l);
			int x = l.X;
			ParagraphFormat pf = ParaAt(l.Start);
			for (int i = l.Start; i < p && i < l.Start + l.Length; i++)
				x += T[i] == '\t' ? Layouter.TabWidth(x - l.X, pf) : Layouter.CharWidth(T[i], CF[i]);
			return new Point(s.ML + x, s.MT + l.Y);
		}

		#region Drawing

		/// <summary>What is drawn on a page (1-based): header, body, footer and images, in twips from the page corner.</summary>
		internal List<DrawItem> Render(int pageNo)
		{
			List<DrawItem> items = new List<DrawItem>();
			List<PageInfo> ps = LayoutPages;
			if (pageNo < 1 || pageNo > ps.Count)
				return items;
			PageInfo pg = ps[pageNo - 1];
			Section sec = pg.Sec;
			int pageNumber = sec.Restart ? 0 : pg.Number;
			HeaderFooter header = FindHF(pg, HeaderFooterType.FirstPageHeader, HeaderFooterType.Header);
			HeaderFooter footer = FindHF(pg, HeaderFooterType.FirstPageFooter, HeaderFooterType.Footer);
			if (header != null)
				header.D.RenderAll(items, sec.ML, header.Distance > 0 ? header.Distance : sec.MT / 2, pg, pageNumber);
			if (footer != null)
			{
				List<LineInfo> fl = footer.D.LayoutLines;
				LineInfo last = fl[fl.Count - 1];
				int height = last.Y + last.H;
				int distance = footer.Distance > 0 ? footer.Distance : sec.MB / 2;
				footer.D.RenderAll(items, sec.ML, sec.H - distance - height, pg, pageNumber);
			}
			foreach (LineInfo l in LayoutLines)
				if (l.Page == pageNo)
					RenderLine(items, l, SecOf(l).ML, SecOf(l).MT, pg, pageNumber);
			foreach (Image img in All<Image>())
			{
				if (img.Fixed)
				{
					int page = img.FixedPage > 0 ? img.FixedPage : PageAt(img.Sp.S);
					if (page == pageNo)
						items.Insert(0, ImageItem(img, img.Location.X, img.Location.Y));
				}
				else
				{
					LineInfo l = LineAt(img.Sp.S);
					if (l.Page != pageNo)
						continue;
					if ((img.InsertionMode & ImageInsertionMode.AsCharacter) != 0)
					{
						Point at = CaretLocation(img.Sp.S);
						items.Add(ImageItem(img, at.X, at.Y));
					}
					else
						items.Add(ImageItem(img, SecOf(l).ML + img.Location.X, SecOf(l).MT + l.Y + img.Location.Y));
				}
			}
			return items;
		}

		private HeaderFooter FindHF(PageInfo pg, HeaderFooterType first, HeaderFooterType normal)
		{
			int index = Secs.IndexOf(pg.Sec);
			if (pg.NumberInSection == 1 && pg.Sec.Get(first) != null)
				return pg.Sec.Get(first);
			for (int i = index; i >= 0; i--)
			{
				HeaderFooter h = Secs[i].Get(normal);
				if (h != null)
					return h;
			}
			return null;
		}

		/// <summary>Draws a header/footer document with its top left corner at (ox, oy).</summary>
		private void RenderAll(List<DrawItem> items, int ox, int oy, PageInfo pg, int pageNumber)
		{
			foreach (LineInfo l in LayoutLines)
				RenderLine(items, l, ox, oy, pg, pageNumber);
			foreach (Image img in All<Image>())
			{
				if (img.Fixed)
					items.Insert(0, ImageItem(img, img.Location.X, img.Location.Y));
				else
				{
					Point at = CaretLocation(img.Sp.S);
					LineInfo l = LineAt(img.Sp.S);
					if ((img.InsertionMode & ImageInsertionMode.AsCharacter) != 0)
						items.Add(ImageItem(img, ox + at.X - Host.ML, oy + l.Y));
					else
						items.Add(ImageItem(img, ox + img.Location.X, oy + l.Y + img.Location.Y));
				}
			}
		}

		private static DrawItem ImageItem(Image img, int x, int y)
		{
			DrawItem d = new DrawItem();
			d.Img = img;
			d.X = x;
			d.Y = y;
			d.W = img.Size.Width * img.HorizontalScaling / 100;
			d.H = img.Size.Height * img.VerticalScaling / 100;
			return d;
		}

		private void RenderLine(List<DrawItem> items, LineInfo l, int ox, int oy, PageInfo pg, int pageNumber)
		{
			ParagraphFormat pf = ParaAt(l.Start);
			int x = l.X;
			int end = l.Start + l.Length;
			List<PageNumberField> numbers = All<PageNumberField>();
			DrawItem run = null;
			for (int i = l.Start; i < end; i++)
			{
				char c = T[i];
				string text = c.ToString();
				foreach (PageNumberField f in numbers)
				{
					if (i >= f.Sp.S && i < f.Sp.E)
					{
						text = i == f.Sp.S ? (pageNumber > 0 ? pageNumber : f.StartNumber + pg.NumberInSection - 1).ToString() : "";
						break;
					}
				}
				if (c == '\t' || c == LB || IsTerm(c))
				{
					run = null;
					if (c == '\t')
						x += Layouter.TabWidth(x - l.X, pf);
					continue;
				}
				if (run == null || !run.F.Same(CF[i]))
				{
					run = new DrawItem();
					run.F = CF[i];
					run.X = ox + x;
					run.Y = oy + l.Y;
					run.H = l.H;
					run.Text = "";
					items.Add(run);
				}
				run.Text += text;
				foreach (char t in text)
				{
					int w = Layouter.CharWidth(t, CF[i]);
					run.W += w;
					x += w;
				}
			}
		}

		/// <summary>Draws a page onto a printer's (or any) Graphics.</summary>
		internal void Print(int page, PrintPageEventArgs e)
		{
			Graphics g = e.Graphics;
			g.PageUnit = GraphicsUnit.Point;
			try
			{
				if (e.PageSettings != null)
					g.TranslateTransform(-e.PageSettings.HardMarginX * 0.72f, -e.PageSettings.HardMarginY * 0.72f);
			}
			catch (Exception)
			{
			}
			foreach (DrawItem d in Render(page))
			{
				if (d.Img != null)
				{
					System.Drawing.Image pic = d.Img.Picture;
					if (pic != null)
						g.DrawImage(pic, d.X / 20f, d.Y / 20f, d.W / 20f, d.H / 20f);
					continue;
				}
				FontStyle style = (d.F.Bold ? FontStyle.Bold : 0) | (d.F.Italic ? FontStyle.Italic : 0)
					| (d.F.Underlined ? FontStyle.Underline : 0) | (d.F.Strike ? FontStyle.Strikeout : 0);
				if (d.F.Back.A > 0)
					using (SolidBrush back = new SolidBrush(d.F.Back))
						g.FillRectangle(back, d.X / 20f, d.Y / 20f, d.W / 20f, d.H / 20f);
				using (Font font = new Font(d.F.Font, d.F.Size / 20f, style, GraphicsUnit.Point))
				using (SolidBrush brush = new SolidBrush(d.F.Fore.A > 0 ? d.F.Fore : Color.Black))
					g.DrawString(d.Text, font, brush, d.X / 20f, d.Y / 20f, StringFormat.GenericTypographic);
			}
		}

		#endregion
	}

	/// <summary>Breaks a document into lines and pages.</summary>
	internal class Layouter
	{
		internal const int DefaultTab = 709;
		internal readonly List<LineInfo> Lines = new List<LineInfo>();
		internal readonly List<PageInfo> Pages = new List<PageInfo>();
		private readonly Document d;
		private readonly bool flow;
		private readonly List<Table> outer = new List<Table>();
		private int y, secIndex;
		private bool needPage = true;

		internal Layouter(Document d)
		{
			this.d = d;
			flow = d.Host == null;
			foreach (Table t in d.All<Table>())
				if (d.NestedLevel(t) == 1)
					outer.Add(t);
		}

		private Section Sec { get { return d.Host ?? d.Secs[Math.Min(secIndex, d.Secs.Count - 1)]; } }

		/// <summary>
		/// Only the character, the size and bold count here; the font name and italic are ignored,
		/// whereas the library measures text with the real font, so line breaks and page counts can
		/// differ from it.
		/// </summary>
		internal static int CharWidth(char c, CharFmt f)
		{
			double k;
			if (c == ' ')
				k = 0.28;
			else if ("iljI.,;:'!|()[]ftr".IndexOf(c) >= 0)
				k = 0.3;
			else if ("mwMW@".IndexOf(c) >= 0)
				k = 0.85;
			else if (char.IsDigit(c))
				k = 0.556;
			else if (char.IsUpper(c))
				k = 0.67;
			else
				k = 0.5;
			if (f.Bold)
				k *= 1.07;
			return (int)(f.Size * k);
		}

		internal static int TabWidth(int x, ParagraphFormat pf)
		{
			foreach (int t in pf.tabs)
				if (t > x)
					return t - x;
			return (x / DefaultTab + 1) * DefaultTab - x;
		}

		private static int LineHeight(CharFmt f)
		{
			return Math.Max(100, f.Size * 115 / 100);
		}

		private void NewPage()
		{
			needPage = true;
			y = 0;
		}

		private void Place(LineInfo l)
		{
			if (needPage || Pages.Count == 0)
			{
				needPage = false;
				PageInfo p = new PageInfo();
				p.Number = Pages.Count + 1;
				p.Section = secIndex + 1;
				p.Sec = Sec;
				p.Start = l.Start;
				PageInfo prev = Pages.Count > 0 ? Pages[Pages.Count - 1] : null;
				p.NumberInSection = prev != null && prev.Section == p.Section ? prev.NumberInSection + 1 : 1;
				Pages.Add(p);
			}
			PageInfo page = Pages[Pages.Count - 1];
			l.Page = page.Number;
			l.Section = secIndex + 1;
			l.Y = y;
			y += l.H;
			page.End = Math.Max(page.End, l.Start + l.Length);
			Lines.Add(l);
		}

		internal void Run()
		{
			int p = 0, n = d.Length;
			while (p < n)
			{
				Table t = outer.Find(o => o.Sp.S == p);
				if (t != null && t.Sp.L > 0)
				{
					LayoutTable(t);
					p = t.Sp.E;
					continue;
				}
				int e = d.ParaEnd(p);
				foreach (Table o in outer)
					if (o.Sp.S > p && o.Sp.S < e)
						e = o.Sp.S;
				LayoutPara(p, e, 0, Sec.BodyWidth, flow);
				char c = d.T[e - 1];
				if (c == Document.PB && flow)
					NewPage();
				else if (c == Document.SB && flow)
				{
					secIndex++;
					if (Sec.Kind == SectionBreakKind.BeginAtNewPage)
						NewPage();
				}
				p = e;
			}
			if (n == 0 || Document.IsTerm(d.T[n - 1]))
				LayoutPara(n, n, 0, Sec.BodyWidth, flow);
			foreach (PageInfo pg in Pages)
			{
				pg.Start = int.MaxValue;
				pg.End = 0;
			}
			foreach (LineInfo l in Lines)
			{
				PageInfo pg = Pages[l.Page - 1];
				pg.Start = Math.Min(pg.Start, l.Start);
				pg.End = Math.Max(pg.End, l.Start + l.Length);
			}
		}

		private void LayoutTable(Table t)
		{
			List<int> ends = d.CellEnds(t);
			int cols = Math.Max(1, t.ColCount);
			int rows = (ends.Count + cols - 1) / cols;
			for (int r = 0; r < rows; r++)
			{
				for (int attempt = 0; attempt < 2; attempt++)
				{
					int mark = Lines.Count;
					int pagesBefore = Pages.Count;
					bool pending = needPage;
					int top = y, bottom = y;
					for (int c = 0; c < cols && r * cols + c < ends.Count; c++)
					{
						int index = r * cols + c;
						int cs = index == 0 ? t.Sp.S : ends[index - 1] + 1;
						int ce = ends[index] + 1;
						int x = c < t.Pos.Count ? t.Pos[c] : c * 2000;
						int w = c < t.W.Count ? t.W[c] : 2000;
						y = top;
						for (int p = cs; p < ce; )
						{
							int e = Math.Min(d.ParaEnd(p), ce);
							LayoutPara(p, e, x, w, false);
							p = e;
						}
						bottom = Math.Max(bottom, y);
					}
					y = bottom;
					if (!flow || attempt > 0 || top == 0 || bottom <= Sec.BodyHeight)
						break;
					Lines.RemoveRange(mark, Lines.Count - mark);
					Pages.RemoveRange(pagesBefore, Pages.Count - pagesBefore);
					needPage = pending;
					NewPage();
				}
			}
		}

		private void LayoutPara(int s, int e, int x0, int width, bool breaks)
		{
			ParagraphFormat pf;
			if (e > s && Document.IsTerm(d.T[e - 1]))
				pf = d.PF[e - 1] ?? d.LastPF;
			else
				pf = e == d.Length ? d.LastPF : new ParagraphFormat();
			if (breaks && pf.pageBreakBefore && y > 0)
				NewPage();
			int left = x0 + pf.left;
			int avail = Math.Max(300, width - pf.left - pf.right);
			List<LineInfo> made = new List<LineInfo>();
			int ls = s;
			do
			{
				int w = 0, brk = -1, j = ls;
				int indent = made.Count > 0 ? pf.hanging : 0;
				for (; j < e; j++)
				{
					char c = d.T[j];
					if (c == Document.LB || Document.IsTerm(c))
					{
						j++;
						break;
					}
					int cw = c == '\t' ? TabWidth(w + indent, pf) : CharWidth(c, d.CF[j]);
					if (w + cw > avail - indent && j > ls)
					{
						if (brk > ls)
							j = brk;
						break;
					}
					w += cw;
					if (c == ' ' || c == '\t' || c == '-')
						brk = j + 1;
				}
				LineInfo l = new LineInfo();
				l.Start = ls;
				l.Length = j - ls;
				l.X = left + indent;
				l.H = LineHeight(ls < d.Length ? d.CF[ls] : d.FmtAt(ls));
				for (int i = ls; i < j; i++)
					l.H = Math.Max(l.H, LineHeight(d.CF[i]));
				made.Add(l);
				ls = j;
			}
			while (ls < e);
			if (breaks && pf.keepLines && y > 0)
			{
				int height = 0;
				foreach (LineInfo l in made)
					height += l.H;
				if (y + height > Sec.BodyHeight && height <= Sec.BodyHeight)
					NewPage();
			}
			foreach (LineInfo l in made)
			{
				if (breaks && y > 0 && y + l.H > Sec.BodyHeight)
					NewPage();
				Place(l);
			}
		}
	}
}
