// Stand-in for the word-processing library's document engine (namespace TXTextControl): written from the callers in this repo; not the vendor's code.
//
// One plain document model shared by ServerTextControl, TextControl and every header/footer.
// The text is one string. Structure characters take one text position each:
//   '\n' paragraph end, '\v' line break, '\f' page break (char 12, also ends the paragraph),
//   '\u001D' section break (ends the paragraph and the section), '\u0007' table cell end.
// Callers see paragraph and section ends as "\r\n" and cell ends as "\t" (or "\r\n" at a row end).
// Every character has a character format; every paragraph end holds the paragraph's format.
// Text fields, application fields, page number fields, tables and images are spans over the text
// that move with inserts and deletes. Positions inside are 0-based; the public Start values of
// lines, paragraphs, pages, sections, fields and cells are 1-based, Selection.Start is 0-based.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace TXTextControl
{
	internal class CharFmt
	{
		internal string Font = "Arial";
		internal int Size = 200;
		internal bool Bold, Italic, Strike;
		internal FontUnderlineStyle Underline;
		internal Color Fore = Color.Black, Back = Color.Empty;

		internal CharFmt Clone()
		{
			return (CharFmt)MemberwiseClone();
		}

		internal bool Same(CharFmt o)
		{
			return o != null && Font == o.Font && Size == o.Size && Bold == o.Bold && Italic == o.Italic && Strike == o.Strike
				&& Underline == o.Underline && Fore.ToArgb() == o.Fore.ToArgb() && Back.ToArgb() == o.Back.ToArgb();
		}

		internal bool Underlined { get { return Underline == FontUnderlineStyle.ContinuousUnderline; } }
	}

	/// <summary>A range of the text that belongs to a field, table or image.</summary>
	internal class Span
	{
		internal int S, L;
		internal readonly object Owner;
		internal Document Doc;

		internal Span(object owner)
		{
			Owner = owner;
		}

		internal int E { get { return S + L; } }
	}

	internal partial class Document : IFormattedText
	{
		internal const char PAR = '\n', LB = '\v', PB = '\f', SB = '\u001D', CE = '\u0007';

		/// <summary>Raised by every change anywhere; layouts are cached against it.</summary>
		internal static int Stamp;

		internal readonly StringBuilder T = new StringBuilder();
		internal readonly List<CharFmt> CF = new List<CharFmt>();
		internal readonly List<ParagraphFormat> PF = new List<ParagraphFormat>();
		internal ParagraphFormat LastPF = new ParagraphFormat();
		internal readonly List<Section> Secs = new List<Section>();
		internal readonly List<Span> Spans = new List<Span>();
		internal int SelStart, SelLength;
		/// <summary>One character was selected at the end: the document's closing paragraph end.</summary>
		internal bool SelPastEnd;
		internal CharFmt InputFmt = new CharFmt();
		internal int InputFmtPos = -1;
		internal MeasuringUnit Unit = MeasuringUnit.Millimeter;
		/// <summary>For a header/footer: the section it belongs to.</summary>
		internal Section Host;
		internal Color BackColor = Color.White;
		/// <summary>Called after a change made through the API (true when the text changed).</summary>
		internal Action<bool> Changed;
		internal readonly Selection Sel;
		/// <summary>False for documents read from formats without page size and margins.</summary>
		internal bool HasPageSetup = true;
		/// <summary>Counts whole-document loads (the visual control starts its undo history anew).</summary>
		internal int LoadCount;
		private int rowEndStamp = -1;
		private HashSet<int> rowEnds;

		internal Document()
		{
			Secs.Add(new Section(this));
			Sel = new Selection(this);
		}

		internal static bool IsTerm(char c)
		{
			return c == PAR || c == PB || c == SB || c == CE;
		}

		internal int Length { get { return T.Length; } }

		internal void Notify(bool text)
		{
			if (text)
				SelPastEnd = false;
			Stamp++;
			if (Changed != null)
				Changed(text);
		}

		public ApplicationFieldCollection ApplicationFields { get { return new ApplicationFieldCollection(this); } }

		#region Spans

		internal List<X> All<X>() where X : class
		{
			List<Span> spans = new List<Span>(Spans);
			spans.Sort((a, b) => a.S != b.S ? a.S.CompareTo(b.S) : b.L.CompareTo(a.L));
			List<X> result = new List<X>();
			foreach (Span s in spans)
				if (s.Owner is X)
					result.Add((X)s.Owner);
			return result;
		}

		internal void AddSpan(Span s)
		{
			s.Doc = this;
			Spans.Add(s);
			Notify(true);
		}

		internal void RemoveSpan(Span s, bool keepText)
		{
			if (!Spans.Contains(s))
				return;
			if (keepText)
			{
				Spans.Remove(s);
				s.Doc = null;
				Notify(true);
			}
			else
			{
				Spans.Remove(s);
				RawDelete(s.S, s.L);
				s.Doc = null;
			}
		}

		/// <summary>Replaces the text of a span (field text) keeping the span around the new text.</summary>
		internal void SetSpanText(Span s, string text)
		{
			text = ToInternal(text);
			int a = s.S;
			CharFmt f = s.L > 0 ? CF[a] : FmtAt(a);
			Spans.Remove(s);
			RawDelete(a, s.L);
			RawInsert(a, text, Repeat(f, text.Length), null, null);
			s.S = a;
			s.L = text.Length;
			Spans.Add(s);
			Notify(true);
		}

		#endregion

		#region Text primitives

		internal static string ToInternal(string s)
		{
			return s == null ? "" : s.Replace("\r\n", "\n").Replace('\r', '\n');
		}

		/// <summary>Text as callers see it: paragraph and section ends as "\r\n", cell ends as tab or "\r\n".</summary>
		internal string Ext(int a, int n)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = a; i < a + n && i < T.Length; i++)
			{
				char c = T[i];
				if (c == PAR || c == SB)
					sb.Append("\r\n");
				else if (c == CE)
					sb.Append(IsRowEnd(i) ? "\r\n" : "\t");
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		internal static List<X> Repeat<X>(X x, int n)
		{
			List<X> l = new List<X>(n);
			for (int i = 0; i < n; i++)
				l.Add(x);
			return l;
		}

		internal int CountSB(int end)
		{
			int k = 0;
			for (int i = 0; i < end && i < T.Length; i++)
				if (T[i] == SB)
					k++;
			return k;
		}

		/// <summary>Format new text at p takes on.</summary>
		internal CharFmt FmtAt(int p)
		{
			if (InputFmtPos == p && InputFmtPos >= 0)
				return InputFmt;
			if (p > 0 && p <= CF.Count)
				return CF[p - 1];
			if (CF.Count > 0)
				return CF[0];
			return InputFmt;
		}

		internal int ParaStart(int p)
		{
			int i = Math.Min(p, T.Length) - 1;
			while (i >= 0 && !IsTerm(T[i]))
				i--;
			return i + 1;
		}

		/// <summary>Index after the paragraph end at or after p (or the text length).</summary>
		internal int ParaEnd(int p)
		{
			int i = p;
			while (i < T.Length && !IsTerm(T[i]))
				i++;
			return i < T.Length ? i + 1 : T.Length;
		}

		internal ParagraphFormat ParaAt(int p)
		{
			int e = ParaEnd(p);
			if (e > 0 && e - 1 >= p && IsTerm(T[e - 1]))
				return PF[e - 1];
			return LastPF;
		}

		internal void RawInsert(int a, string s, List<CharFmt> cf, List<ParagraphFormat> pf, List<Section> secs)
		{
			int n = s.Length;
			if (n == 0)
				return;
			a = Math.Max(0, Math.Min(a, T.Length));
			if (cf == null)
				cf = Repeat(FmtAt(a), n);
			if (pf == null)
			{
				ParagraphFormat cur = ParaAt(a);
				pf = new List<ParagraphFormat>(n);
				foreach (char c in s)
					pf.Add(IsTerm(c) ? cur.Clone() : null);
			}
			int sbIndex = CountSB(a);
			int newSecs = 0;
			foreach (char c in s)
				if (c == SB)
					newSecs++;
			T.Insert(a, s);
			CF.InsertRange(a, cf);
			PF.InsertRange(a, pf);
			if (newSecs > 0)
			{
				List<Section> add = new List<Section>();
				for (int i = 0; i < newSecs; i++)
					add.Add(secs != null && i < secs.Count ? secs[i] : Secs[sbIndex].Clone(false));
				foreach (Section sec in add)
					sec.Doc = this;
				Secs.InsertRange(sbIndex + 1, add);
			}
			foreach (Span sp in Spans)
			{
				bool table = sp.Owner is Table && sp.L > 0;
				if (sp.S > a || sp.S == a && !table)
					sp.S += n;
				else if (a < sp.E)
					sp.L += n;
			}
			if (InputFmtPos >= a)
				InputFmtPos = -1;
			Notify(true);
		}

		internal void RawDelete(int a, int n)
		{
			if (a < 0)
			{
				n += a;
				a = 0;
			}
			n = Math.Min(n, T.Length - a);
			if (n <= 0)
				return;
			int b = a + n;
			int sbIndex = CountSB(a);
			int removedSecs = 0;
			for (int i = a; i < b; i++)
				if (T[i] == SB)
					removedSecs++;
			if (removedSecs > 0)
				Secs.RemoveRange(sbIndex + 1, removedSecs);
			T.Remove(a, n);
			CF.RemoveRange(a, n);
			PF.RemoveRange(a, n);
			for (int i = Spans.Count - 1; i >= 0; i--)
			{
				Span sp = Spans[i];
				if (sp.L == 0)
				{
					if (sp.S >= b)
						sp.S -= n;
					else if (sp.S > a)
						Detach(i);
				}
				else if (sp.E <= a)
				{
				}
				else if (sp.S >= b)
					sp.S -= n;
				else if (sp.S >= a && sp.E <= b)
					Detach(i);
				else
				{
					int ns = Math.Min(sp.S, a);
					int ne = sp.E > b ? sp.E - n : a;
					sp.S = ns;
					sp.L = ne - ns;
				}
			}
			SelStart = Math.Min(SelStart, T.Length);
			SelLength = Math.Min(SelLength, T.Length - SelStart);
			InputFmtPos = -1;
			Notify(true);
		}

		private void Detach(int i)
		{
			Spans[i].Doc = null;
			Spans.RemoveAt(i);
		}

		/// <summary>Deletes text; cell ends of tables that are not deleted as a whole stay.</summary>
		internal void Delete(int a, int n)
		{
			n = Math.Min(n, T.Length - a);
			if (n <= 0)
				return;
			int b = a + n;
			List<int> keep = new List<int>();
			foreach (Table t in All<Table>())
			{
				if (t.Sp.S >= a && t.Sp.E <= b)
					continue;
				foreach (int ce in CellEnds(t))
					if (ce >= a && ce < b)
						keep.Add(ce);
			}
			if (keep.Count == 0)
			{
				RawDelete(a, n);
				return;
			}
			keep.Sort();
			int end = b;
			for (int i = keep.Count - 1; i >= 0; i--)
			{
				RawDelete(keep[i] + 1, end - keep[i] - 1);
				end = keep[i];
			}
			RawDelete(a, end - a);
		}

		internal void InsertPlain(int a, string s)
		{
			s = ToInternal(s);
			RawInsert(a, s, Repeat(FmtAt(a), s.Length), null, null);
		}

		#endregion

		#region Selection

		internal void SetSel(int start, int length)
		{
			SelPastEnd = start >= T.Length && length > 0;
			SelStart = Math.Max(0, Math.Min(start, T.Length));
			SelLength = Math.Max(0, Math.Min(length, T.Length - SelStart));
			if (Changed != null)
				Changed(false);
		}

		/// <summary>The input position: the end of the selection.</summary>
		internal int Caret { get { return SelStart + SelLength; } }

		internal void ReplaceSel(string text)
		{
			int a = SelStart;
			CharFmt f = SelLength > 0 ? CF[a] : FmtAt(a);
			Delete(a, SelLength);
			text = ToInternal(text);
			RawInsert(a, text, Repeat(f, text.Length), null, null);
			SelStart = a + text.Length;
			SelLength = 0;
			Notify(true);
		}

		internal CharFmt SelFmt
		{
			get { return SelLength > 0 ? CF[SelStart] : FmtAt(SelStart); }
		}

		internal void ApplyFmt(Action<CharFmt> change)
		{
			if (SelLength > 0)
			{
				Dictionary<CharFmt, CharFmt> map = new Dictionary<CharFmt, CharFmt>();
				for (int i = SelStart; i < SelStart + SelLength; i++)
				{
					CharFmt f;
					if (!map.TryGetValue(CF[i], out f))
					{
						f = CF[i].Clone();
						change(f);
						map[CF[i]] = f;
					}
					CF[i] = f;
				}
			}
			else
			{
				CharFmt f = FmtAt(SelStart).Clone();
				change(f);
				InputFmt = f;
				InputFmtPos = SelStart;
			}
			Notify(true);
		}

		/// <summary>Paragraph formats of all paragraphs the selection touches.</summary>
		internal List<ParagraphFormat> SelParas()
		{
			List<ParagraphFormat> l = new List<ParagraphFormat>();
			int p = ParaStart(SelStart);
			int end = SelStart + SelLength;
			while (true)
			{
				l.Add(ParaAt(p));
				int e = ParaEnd(p);
				if (e >= T.Length || e >= end || e == p)
				{
					if (e == T.Length && T.Length > 0 && IsTerm(T[T.Length - 1]) && end >= T.Length && !l.Contains(LastPF))
						l.Add(LastPF);
					break;
				}
				p = e;
			}
			return l;
		}

		#endregion

		#region Whole documents and fragments

		/// <summary>Takes over everything of a loaded document.</summary>
		internal void LoadAll(Document f)
		{
			LoadCount++;
			if (!f.HasPageSetup)
			{
				Section own = Secs[0], to = f.Secs[0];
				to.W = own.W;
				to.H = own.H;
				to.ML = own.ML;
				to.MR = own.MR;
				to.MT = own.MT;
				to.MB = own.MB;
			}
			T.Clear();
			T.Append(f.T.ToString());
			CF.Clear();
			CF.AddRange(f.CF);
			PF.Clear();
			PF.AddRange(f.PF);
			LastPF = f.LastPF;
			Secs.Clear();
			foreach (Section s in f.Secs)
			{
				s.Doc = this;
				Secs.Add(s);
			}
			Spans.Clear();
			foreach (Span s in f.Spans)
			{
				s.Doc = this;
				Spans.Add(s);
			}
			SelStart = 0;
			SelLength = 0;
			InputFmtPos = -1;
			Notify(true);
		}

		/// <summary>Inserts a loaded document at a; its first section joins the section there.</summary>
		internal void InsertDoc(int a, Document f)
		{
			a = Math.Max(0, Math.Min(a, T.Length));
			List<Section> secs = f.Secs.GetRange(1, f.Secs.Count - 1);
			RawInsert(a, f.T.ToString(), f.CF, f.PF, secs);
			if (a == T.Length - f.T.Length)
				LastPF = f.LastPF;
			foreach (Span s in f.Spans)
			{
				s.S += a;
				s.Doc = this;
				Spans.Add(s);
			}
			SelStart = a + f.T.Length;
			SelLength = 0;
			Notify(true);
		}

		/// <summary>Loads a document over the selection (the whole document, with its sections and headers and
		/// footers, when all is selected, an empty document too).</summary>
		internal void LoadSel(Document f)
		{
			if (SelStart == 0 && SelLength >= T.Length && Host == null)
			{
				LoadAll(f);
				SetSel(T.Length, 0);
				return;
			}
			int a = SelStart;
			Delete(a, SelLength);
			InsertDoc(a, f);
		}

		/// <summary>A copy of a part of the text with its formats, sections, fields, tables and images.</summary>
		internal Document Extract(int a, int n)
		{
			a = Math.Max(0, Math.Min(a, T.Length));
			n = Math.Max(0, Math.Min(n, T.Length - a));
			int b = a + n;
			Document f = new Document();
			f.Unit = Unit;
			f.Secs.Clear();
			int sbIndex = CountSB(a);
			f.Secs.Add(Secs[Math.Min(sbIndex, Secs.Count - 1)].Clone(true));
			f.Secs[0].Doc = f;
			StringBuilder text = new StringBuilder(T.ToString(a, n));
			f.CF.AddRange(CF.GetRange(a, n));
			for (int i = a; i < b; i++)
			{
				f.PF.Add(PF[i] != null ? PF[i].Clone() : null);
				if (T[i] == SB)
				{
					sbIndex++;
					Section s = Secs[Math.Min(sbIndex, Secs.Count - 1)].Clone(true);
					s.Doc = f;
					f.Secs.Add(s);
				}
			}
			f.LastPF = ParaAt(Math.Max(a, b - 1)).Clone();
			List<int> ownCells = new List<int>();
			foreach (Span s in Spans)
			{
				bool inside = s.L == 0 ? (s.S >= a && (s.S < b || b == T.Length)) : (s.S >= a && s.E <= b);
				if (!inside)
					continue;
				Span c = CloneOwner(s);
				c.S = s.S - a;
				c.L = s.L;
				c.Doc = f;
				f.Spans.Add(c);
				if (s.Owner is Table)
					ownCells.AddRange(CellEnds((Table)s.Owner));
			}
			for (int i = 0; i < text.Length; i++)
				if (text[i] == CE && !ownCells.Contains(i + a))
					text[i] = '\t';
			f.T.Append(text.ToString());
			return f;
		}

		private static Span CloneOwner(Span s)
		{
			if (s.Owner is TextField)
				return ((TextField)s.Owner).Copy().Sp;
			if (s.Owner is ApplicationField)
				return ((ApplicationField)s.Owner).Copy().Sp;
			if (s.Owner is PageNumberField)
				return ((PageNumberField)s.Owner).Copy().Sp;
			if (s.Owner is Table)
				return ((Table)s.Owner).Copy().Sp;
			return ((Image)s.Owner).Copy().Sp;
		}

		internal Document Copy()
		{
			Document d = Extract(0, T.Length);
			d.LastPF = LastPF.Clone();
			return d;
		}

		#endregion

		#region Sections

		internal int SectionIndexAt(int p)
		{
			return Math.Min(CountSB(Math.Min(p, T.Length)), Secs.Count - 1);
		}

		/// <summary>0-based start and end (after the section break) of section i.</summary>
		internal void SectionRange(int index, out int start, out int end)
		{
			start = 0;
			end = T.Length;
			int k = 0;
			for (int i = 0; i < T.Length; i++)
			{
				if (T[i] != SB)
					continue;
				if (k == index - 1)
					start = i + 1;
				if (k == index)
				{
					end = i + 1;
					break;
				}
				k++;
			}
		}

		internal void AddSection(SectionBreakKind kind, int p)
		{
			p = Math.Max(0, Math.Min(p, T.Length));
			Section s = Secs[SectionIndexAt(p)].Clone(false);
			s.Kind = kind;
			RawInsert(p, SB.ToString(), Repeat(FmtAt(p), 1), null, new List<Section> { s });
			SelStart = p + 1;
			SelLength = 0;
			Notify(true);
		}

		#endregion

		#region Tables

		/// <summary>Positions of the cell ends of a table, row by row (cells of nested tables left out).</summary>
		internal List<int> CellEnds(Table t)
		{
			List<Span> inner = new List<Span>();
			foreach (Span s in Spans)
				if (s != t.Sp && s.Owner is Table && s.S >= t.Sp.S && s.E <= t.Sp.E && (s.S > t.Sp.S || s.L < t.Sp.L))
					inner.Add(s);
			List<int> ends = new List<int>();
			for (int i = t.Sp.S; i < t.Sp.E && i < T.Length; i++)
			{
				if (T[i] != CE)
					continue;
				bool nested = false;
				foreach (Span s in inner)
					if (i >= s.S && i < s.E)
						nested = true;
				if (!nested)
					ends.Add(i);
			}
			return ends;
		}

		internal bool IsRowEnd(int i)
		{
			if (rowEnds == null || rowEndStamp != Stamp)
			{
				rowEnds = new HashSet<int>();
				foreach (Table t in All<Table>())
				{
					List<int> ends = CellEnds(t);
					for (int k = 0; k < ends.Count; k++)
						if ((k + 1) % Math.Max(1, t.ColCount) == 0)
							rowEnds.Add(ends[k]);
				}
				rowEndStamp = Stamp;
			}
			return rowEnds.Contains(i);
		}

		/// <summary>The innermost table at position p, or null.</summary>
		internal Table TableAt(int p)
		{
			Table best = null;
			foreach (Table t in All<Table>())
				if (p >= t.Sp.S && p < t.Sp.E && (best == null || t.Sp.S >= best.Sp.S))
					best = t;
			return best;
		}

		internal int NestedLevel(Table t)
		{
			int level = 1;
			foreach (Table o in All<Table>())
				if (o != t && t.Sp.S >= o.Sp.S && t.Sp.E <= o.Sp.E && (t.Sp.S > o.Sp.S || t.Sp.L < o.Sp.L))
					level++;
			return level;
		}

		internal int NewTableId()
		{
			int id = 10;
			foreach (Table t in All<Table>())
				id = Math.Max(id, t.ID + 1);
			return id;
		}

		/// <summary>Inserts structure characters inside a table and keeps the table around them.</summary>
		internal void InsertInTable(Table t, int at, string s)
		{
			int start = t.Sp.S, length = t.Sp.L;
			RawInsert(at, s, null, null, null);
			t.Sp.S = start;
			t.Sp.L = length + s.Length;
		}

		/// <summary>Adds an empty table with rows x cols cells at the input position.</summary>
		internal Table AddTable(int rows, int cols)
		{
			int p = Caret;
			if (p > 0 && !IsTerm(T[p - 1]))
			{
				RawInsert(p, PAR.ToString(), null, null, null);
				p++;
			}
			Table t = new Table();
			t.ID = NewTableId();
			t.RowCount = rows;
			t.ColCount = cols;
			Section sec = Secs[SectionIndexAt(p)];
			int w = Math.Max(500, (sec.W - sec.ML - sec.MR) / cols);
			t.W = new List<int>();
			t.Pos = new List<int>();
			for (int c = 0; c < cols; c++)
			{
				t.W.Add(w);
				t.Pos.Add(c * w);
			}
			RawInsert(p, new string(CE, rows * cols), null, null, null);
			t.Sp.S = p;
			t.Sp.L = rows * cols;
			AddSpan(t.Sp);
			SelStart = p;
			SelLength = 0;
			Notify(true);
			return t;
		}

		#endregion

		#region Find

		internal bool Find(string what, bool matchCase, bool select)
		{
			if (string.IsNullOrEmpty(what))
				return false;
			string text = T.ToString();
			StringComparison cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			int from = Math.Min(Caret, text.Length);
			int i = text.IndexOf(what, from, cmp);
			if (i < 0)
				i = text.IndexOf(what, 0, cmp);
			if (i < 0)
				return false;
			if (select)
				SetSel(i, what.Length);
			return true;
		}

		internal int ReplaceAll(string what, string with, bool matchCase)
		{
			if (string.IsNullOrEmpty(what))
				return 0;
			StringComparison cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			int count = 0, p = 0, i;
			while (p <= T.Length && (i = T.ToString().IndexOf(what, p, cmp)) >= 0)
			{
				SetSel(i, what.Length);
				ReplaceSel(with);
				p = SelStart;
				count++;
			}
			return count;
		}

		#endregion
	}
}
