// Stand-in for the word-processing library's RTF filter (namespace TXTextControl): written from the callers in this
// repo; not the vendor's code.
//
// Writes plain RTF 1.x: font and colour tables, page size and margins per section (\sect), headers and footers,
// paragraphs (\par) with indents, tabs and keep/page-break flags, page breaks (\page), line breaks, character formats,
// tables (\trowd \cellx \intbl \cell \row), images as \pict (PNG/JPEG/EMF) and fields as \field groups:
// text fields as {\field{\*\fldinst TXFIELD "name" e1 d1 p0 h0 c0}{\fldrslt text}}, page numbers as PAGE fields and
// application fields with their own instruction (e.g. MERGEFIELD). Image names and places go into the ignorable
// destination {\*\tximage name|file|mode|x|y|page|savemode}. Reads that subset back and the text, paragraphs,
// tables, fields and pictures of other RTF; other destinations are skipped.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace TXTextControl
{
	internal static class Rtf
	{
		private static readonly CultureInfo IC = CultureInfo.InvariantCulture;

		#region Writing

		private class Tables
		{
			internal List<string> Fonts = new List<string>();
			internal List<Color> Colors = new List<Color>();

			internal int Font(string name)
			{
				int i = Fonts.IndexOf(name);
				if (i < 0)
				{
					Fonts.Add(name);
					i = Fonts.Count - 1;
				}
				return i;
			}

			internal int Color(Color c)
			{
				for (int i = 0; i < Colors.Count; i++)
					if (Colors[i].ToArgb() == c.ToArgb())
						return i + 1;
				Colors.Add(c);
				return Colors.Count;
			}
		}

		internal static string Write(Document d)
		{
			Tables t = new Tables();
			t.Font("Arial");
			StringBuilder body = new StringBuilder();
			Section first = d.Secs[0];
			body.AppendFormat(IC, "\\paperw{0}\\paperh{1}\\margl{2}\\margr{3}\\margt{4}\\margb{5}\n", first.W, first.H, first.ML, first.MR, first.MT, first.MB);
			SectionProps(body, first, t);
			Body(body, d, t);
			StringBuilder o = new StringBuilder("{\\rtf1\\ansi\\ansicpg1252\\deff0\\uc1\n{\\fonttbl");
			for (int i = 0; i < t.Fonts.Count; i++)
				o.AppendFormat(IC, "{{\\f{0}\\fnil {1};}}", i, Escape(t.Fonts[i]));
			o.Append("}\n{\\colortbl;");
			foreach (Color c in t.Colors)
				o.AppendFormat(IC, "\\red{0}\\green{1}\\blue{2};", c.R, c.G, c.B);
			o.Append("}\n").Append(body).Append("}\n");
			return o.ToString();
		}

		private static string Escape(string s)
		{
			StringBuilder b = new StringBuilder();
			foreach (char c in s ?? "")
			{
				if (c == '\\' || c == '{' || c == '}')
					b.Append('\\').Append(c);
				else if (c > 127)
					b.Append("\\u").Append(((int)(short)c).ToString(IC)).Append('?');
				else if (c < ' ')
					b.Append(' ');
				else
					b.Append(c);
			}
			return b.ToString();
		}

		private static void SectionProps(StringBuilder o, Section s, Tables t)
		{
			HeaderFooter header = s.Get(HeaderFooterType.Header) ?? s.Get(HeaderFooterType.FirstPageHeader);
			HeaderFooter footer = s.Get(HeaderFooterType.Footer) ?? s.Get(HeaderFooterType.FirstPageFooter);
			o.AppendFormat(IC, "\\sectd{0}\\pgwsxn{1}\\pghsxn{2}\\marglsxn{3}\\margrsxn{4}\\margtsxn{5}\\margbsxn{6}",
				s.Kind == SectionBreakKind.BeginAtNewLine ? "\\sbknone" : "\\sbkpage", s.W, s.H, s.ML, s.MR, s.MT, s.MB);
			if (header != null)
				o.Append("\\headery").Append(header.Distance);
			if (footer != null)
				o.Append("\\footery").Append(footer.Distance);
			if (s.Get(HeaderFooterType.FirstPageHeader) != null || s.Get(HeaderFooterType.FirstPageFooter) != null)
				o.Append("\\titlepg");
			if (s.Restart)
				o.Append("\\pgnrestart");
			o.Append('\n');
			foreach (HeaderFooter h in s.HF)
			{
				string word = h.Type == HeaderFooterType.Header ? "header" : h.Type == HeaderFooterType.Footer ? "footer" : h.Type == HeaderFooterType.FirstPageHeader ? "headerf" : "footerf";
				o.Append("{\\").Append(word).Append(' ');
				Body(o, h.D, t);
				o.Append("}\n");
			}
		}

		private static string CharProps(CharFmt f, Tables t)
		{
			StringBuilder o = new StringBuilder();
			o.AppendFormat(IC, "\\plain\\f{0}\\fs{1}", t.Font(f.Font), f.Size / 10);
			if (f.Bold)
				o.Append("\\b");
			if (f.Italic)
				o.Append("\\i");
			if (f.Underlined)
				o.Append("\\ul");
			if (f.Strike)
				o.Append("\\strike");
			if (f.Fore.A > 0 && f.Fore.ToArgb() != Color.Black.ToArgb())
				o.Append("\\cf").Append(t.Color(f.Fore));
			if (f.Back.A > 0)
				o.Append("\\chcbpat").Append(t.Color(f.Back));
			return o.Append(' ').ToString();
		}

		private static string ParaProps(ParagraphFormat p)
		{
			StringBuilder o = new StringBuilder("\\pard");
			if (p.left != 0 || p.hanging != 0)
				o.Append("\\li").Append(p.left + p.hanging);
			if (p.hanging != 0)
				o.Append("\\fi").Append(-p.hanging);
			if (p.right != 0)
				o.Append("\\ri").Append(p.right);
			if (p.pageBreakBefore)
				o.Append("\\pagebb");
			if (p.keepLines)
				o.Append("\\keep");
			if (p.keepNext)
				o.Append("\\keepn");
			for (int i = 0; i < p.tabs.Length; i++)
				if (p.tabs[i] > 0)
					o.Append(p.TabTypeAt(i) == TabType.RightTab ? "\\tqr" : "").Append("\\tx").Append(p.tabs[i]);
			return o.ToString();
		}

		private static void Body(StringBuilder o, Document d, Tables t)
		{
			int n = d.Length;
			List<Span> spans = d.All<object>().ConvertAll(x => x is TextField ? ((TextField)x).Sp : x is ApplicationField ? ((ApplicationField)x).Sp
				: x is PageNumberField ? ((PageNumberField)x).Sp : x is Image ? ((Image)x).Sp : ((Table)x).Sp);
			Dictionary<int, Table> rowStarts = new Dictionary<int, Table>();
			Dictionary<int, bool> cells = new Dictionary<int, bool>();
			List<Table> tables = new List<Table>();
			foreach (Span s in spans)
			{
				Table tb = s.Owner as Table;
				if (tb == null || d.NestedLevel(tb) != 1)
					continue;
				tables.Add(tb);
				List<int> ends = d.CellEnds(tb);
				for (int i = 0; i < ends.Count; i++)
				{
					cells[ends[i]] = (i + 1) % tb.ColCount == 0 || i == ends.Count - 1;
					if (i % tb.ColCount == 0)
						rowStarts[i == 0 ? tb.Sp.S : ends[i - 1] + 1] = tb;
				}
			}
			Stack<int> open = new Stack<int>();
			CharFmt cur = null;
			bool paraStart = true;
			int k = 0;
			for (int i = 0; i <= n; i++)
			{
				while (open.Count > 0 && open.Peek() <= i)
				{
					o.Append("}}");
					open.Pop();
					cur = null;
				}
				if (i < n && paraStart)
				{
					Table tb;
					if (rowStarts.TryGetValue(i, out tb))
					{
						o.Append("\\trowd");
						for (int c = 0; c < tb.ColCount; c++)
							o.Append("\\cellx").Append(tb.Pos[c] + tb.W[c]);
						o.Append('\n');
					}
					o.Append(ParaProps(d.ParaAt(i)));
					if (tables.Exists(x => i >= x.Sp.S && i < x.Sp.E))
						o.Append("\\intbl");
					o.Append(' ');
					paraStart = false;
				}
				while (k < spans.Count && spans[k].S <= i)
				{
					Span sp = spans[k++];
					if (sp.Owner is Image)
						Picture(o, (Image)sp.Owner);
					else if (!(sp.Owner is Table))
					{
						o.Append("{\\field{\\*\\fldinst ").Append(Escape(Instruction(sp.Owner))).Append("}{\\fldrslt ");
						cur = null;
						int end = Math.Min(sp.E, open.Count > 0 ? open.Peek() : n);
						if (end <= i)
							o.Append("}}");
						else
							open.Push(end);
					}
				}
				if (i == n)
					break;
				char ch = d.T[i];
				if (cur == null || !cur.Same(d.CF[i]))
				{
					cur = d.CF[i];
					o.Append(CharProps(cur, t));
				}
				bool rowEnd;
				if (ch == Document.PAR)
					o.Append("\\par\n");
				else if (ch == Document.PB)
					o.Append("\\page\n");
				else if (ch == Document.SB)
				{
					o.Append("\\sect\n");
					SectionProps(o, d.Secs[Math.Min(d.CountSB(i + 1), d.Secs.Count - 1)], t);
				}
				else if (ch == Document.CE)
					o.Append(cells.TryGetValue(i, out rowEnd) ? (rowEnd ? "\\cell\\row\n" : "\\cell ") : "\\tab ");
				else if (ch == Document.LB)
					o.Append("\\line ");
				else if (ch == '\t')
					o.Append("\\tab ");
				else
					o.Append(Escape(ch.ToString()));
				paraStart = Document.IsTerm(ch);
			}
			while (open.Count > 0)
			{
				open.Pop();
				o.Append("}}");
			}
		}

		private static string Quote(string s)
		{
			return s.Length == 0 || s.IndexOf(' ') >= 0 ? "\"" + s + "\"" : s;
		}

		private static string Instruction(object owner)
		{
			if (owner is PageNumberField)
				return "PAGE";
			ApplicationField a = owner as ApplicationField;
			if (a != null)
			{
				StringBuilder b = new StringBuilder(a.TypeName);
				foreach (string p in a.Parameters)
					b.Append(' ').Append(Quote(p));
				return b.ToString();
			}
			TextField f = (TextField)owner;
			return string.Format(IC, "TXFIELD \"{0}\" e{1} d{2} p{3} h{4} c{5}", f.Name, f.Editable ? 1 : 0, f.Deleteable ? 1 : 0,
				f.DoubledInputPosition ? 1 : 0, f.HighlightMode == HighlightMode.Always ? 1 : 0, f.HighlightColor.IsEmpty ? 0 : f.HighlightColor.ToArgb());
		}

		private static void Picture(StringBuilder o, Image img)
		{
			o.Append("{\\*\\tximage ").Append(Escape(string.Join("|", img.Name, img.FileName, (int)img.InsertionMode, img.Location.X, img.Location.Y, img.FixedPage, (int)img.SaveMode))).Append('}');
			byte[] b = img.Bytes();
			string kind = Kind(b);
			if (kind == null && img.Picture != null)
			{
				try
				{
					MemoryStream ms = new MemoryStream();
					img.Picture.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
					b = ms.ToArray();
					kind = "pngblip";
				}
				catch (Exception)
				{
				}
			}
			if (kind == null)
				return;
			o.AppendFormat(IC, "{{\\pict\\{0}\\picw{1}\\pich{2}\\picwgoal{1}\\pichgoal{2}\\picscalex{3}\\picscaley{4}\n",
				kind, img.Size.Width, img.Size.Height, img.HorizontalScaling, img.VerticalScaling);
			for (int i = 0; i < b.Length; i++)
			{
				o.Append(b[i].ToString("x2"));
				if (i % 64 == 63)
					o.Append('\n');
			}
			o.Append("}");
		}

		private static string Kind(byte[] b)
		{
			if (b.Length > 4 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				return "pngblip";
			if (b.Length > 2 && b[0] == 0xFF && b[1] == 0xD8)
				return "jpegblip";
			if (b.Length > 44 && b[0] == 1 && b[40] == ' ' && b[41] == 'E' && b[42] == 'M' && b[43] == 'F')
				return "emfblip";
			return null;
		}

		#endregion

		#region Reading

		internal static Document Read(string rtf)
		{
			if (rtf == null || !rtf.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal))
				throw new FormatException("Die Daten sind kein RTF-Dokument.");
			return new Reader(rtf).Run();
		}

		/// <summary>A document being filled (the main text or a header/footer) with its table under construction.</summary>
		private class Target
		{
			internal Document D;
			internal int TableStart = -1, LastCell = -1, Rows, CellsInRow, MaxCols;
			internal List<int> Cellx = new List<int>(), RowCellx = new List<int>();
			internal string ImageInfo;
		}

		private class FieldCtx
		{
			internal StringBuilder Instr = new StringBuilder();
			internal int Start = -1;
			internal Target T;
		}

		private class State
		{
			internal CharFmt F;
			internal ParagraphFormat P;
			internal bool InTbl;
			internal int Uc = 1;
			internal string Dest;
			internal Target T;
			internal FieldCtx Field;
			internal bool OwnsField;
			internal bool RightTab;

			internal State Copy()
			{
				State s = (State)MemberwiseClone();
				s.OwnsField = false;
				return s;
			}
		}

		private class Reader
		{
			private static readonly HashSet<string> Skip = new HashSet<string>
			{
				"info", "stylesheet", "listtable", "listoverridetable", "revtbl", "rsidtbl", "generator", "filetbl", "pgdsctbl",
				"object", "nonshppict", "footnote", "annotation", "xe", "tc", "themedata", "colorschememapping", "latentstyles",
				"datastore", "xmlnstbl", "mmathPr", "shp", "pntext", "pntxta", "pntxtb", "listtext", "fldtype", "atnid", "atnauthor"
			};

			private readonly string s;
			private int i, skipChars;
			private readonly Stack<State> stack = new Stack<State>();
			private State st = new State();
			private readonly Target main = new Target();
			private readonly Dictionary<int, string> fonts = new Dictionary<int, string>();
			private readonly List<Color> colors = new List<Color>();
			private readonly Dictionary<Section, int[]> distances = new Dictionary<Section, int[]>();
			private int fontNumber, red, green, blue, deff;
			private readonly StringBuilder buffer = new StringBuilder();
			private readonly List<byte> pict = new List<byte>();
			private int picw, pich, picx = 100, picy = 100;

			internal Reader(string s)
			{
				this.s = s;
				main.D = new Document();
				st.F = new CharFmt();
				st.P = new ParagraphFormat();
				st.T = main;
			}

			private Section CurrentSection { get { return main.D.Secs[main.D.Secs.Count - 1]; } }

			internal Document Run()
			{
				while (i < s.Length)
				{
					char c = s[i++];
					if (c == '{')
					{
						skipChars = 0;
						stack.Push(st);
						st = st.Copy();
						if (st.Dest == "fonttbl")
							buffer.Clear();
					}
					else if (c == '}')
					{
						skipChars = 0;
						Pop();
						if (stack.Count == 0)
							break;
					}
					else if (c == '\\')
						ControlWord();
					else if (c == '\r' || c == '\n')
					{
					}
					else
						Text(c);
				}
				while (stack.Count > 0)
					Pop();
				CloseTable(main);
				Document d = main.D;
				d.LastPF = st.P.Clone();
				foreach (KeyValuePair<Section, int[]> kv in distances)
					foreach (HeaderFooter h in kv.Key.HF)
					{
						int v = (h.Type & (HeaderFooterType.Header | HeaderFooterType.FirstPageHeader)) != 0 ? kv.Value[0] : kv.Value[1];
						if (v > 0)
							h.Distance = v;
					}
				return d;
			}

			private void Pop()
			{
				State inner = st;
				st = stack.Count > 0 ? stack.Pop() : st;
				if (inner.Dest == "pict")
					AddPicture(inner.T);
				else if (inner.Dest == "tximage")
					inner.T.ImageInfo = buffer.ToString();
				if (inner.OwnsField)
					FinishField(inner.Field);
				if (inner.T != st.T)
					CloseTable(inner.T);
			}

			private void ControlWord()
			{
				if (i >= s.Length)
					return;
				char c = s[i];
				if (!char.IsLetter(c))
				{
					i++;
					switch (c)
					{
						case '\'':
							int code = Convert.ToInt32(s.Substring(i, 2), 16);
							i += 2;
							Text(Formats.Ansi.GetString(new[] { (byte)code })[0]);
							break;
						case '*':
							Star();
							break;
						case '~':
							Text('\u00A0');
							break;
						case '_':
							Text('-');
							break;
						case '-':
							break;
						case '\r':
						case '\n':
							Emit(Document.PAR);
							break;
						default:
							Text(c);
							break;
					}
					return;
				}
				int start = i;
				while (i < s.Length && char.IsLetter(s[i]))
					i++;
				string word = s.Substring(start, i - start);
				int numStart = i;
				if (i < s.Length && (s[i] == '-' || char.IsDigit(s[i])))
				{
					i++;
					while (i < s.Length && char.IsDigit(s[i]))
						i++;
				}
				bool hasNum = i > numStart;
				int num = hasNum ? int.Parse(s.Substring(numStart, i - numStart), IC) : 1;
				if (i < s.Length && s[i] == ' ')
					i++;
				Word(word, num, hasNum);
			}

			private void Star()
			{
				int save = i;
				string word = "";
				if (i < s.Length && s[i] == '\\')
				{
					int start = ++i;
					while (i < s.Length && char.IsLetter(s[i]))
						i++;
					word = s.Substring(start, i - start);
				}
				i = save;
				if (word == "fldinst" || word == "shppict" || word == "tximage")
					return;
				SkipGroup();
			}

			private void SkipGroup()
			{
				int depth = 1;
				while (i < s.Length && depth > 0)
				{
					char c = s[i++];
					if (c == '\\')
						i++;
					else if (c == '{')
						depth++;
					else if (c == '}')
						depth--;
				}
				st = stack.Count > 0 ? stack.Pop() : st;
			}

			private void Word(string w, int n, bool hasNum)
			{
				if (Skip.Contains(w))
				{
					SkipGroup();
					return;
				}
				if (st.Dest == "pict")
				{
					switch (w)
					{
						case "picwgoal":
							picw = n;
							break;
						case "pichgoal":
							pich = n;
							break;
						case "picscalex":
							picx = n;
							break;
						case "picscaley":
							picy = n;
							break;
						case "bin":
							for (int k = 0; k < n && i < s.Length; k++)
								pict.Add((byte)s[i++]);
							break;
					}
					return;
				}
				switch (w)
				{
					case "fonttbl":
					case "colortbl":
					case "fldinst":
					case "tximage":
						st.Dest = w;
						buffer.Clear();
						red = green = blue = -1;
						break;
					case "pict":
						st.Dest = "pict";
						pict.Clear();
						picw = pich = 0;
						picx = picy = 100;
						break;
					case "field":
						st.Field = new FieldCtx();
						st.Field.T = st.T;
						st.OwnsField = true;
						break;
					case "fldrslt":
						if (st.Field != null)
							st.Field.Start = st.T.D.Length;
						break;
					case "header":
					case "headerr":
					case "headerl":
						HeaderTarget(HeaderFooterType.Header);
						break;
					case "footer":
					case "footerr":
					case "footerl":
						HeaderTarget(HeaderFooterType.Footer);
						break;
					case "headerf":
						HeaderTarget(HeaderFooterType.FirstPageHeader);
						break;
					case "footerf":
						HeaderTarget(HeaderFooterType.FirstPageFooter);
						break;
					case "deff":
						deff = n;
						break;
					case "f":
						if (st.Dest == "fonttbl")
							fontNumber = n;
						else
							Fmt(f => f.Font = fonts.ContainsKey(n) ? fonts[n] : f.Font);
						break;
					case "red":
						red = n;
						break;
					case "green":
						green = n;
						break;
					case "blue":
						blue = n;
						break;
					case "par":
						Emit(Document.PAR);
						break;
					case "line":
						Emit(Document.LB);
						break;
					case "tab":
						Emit('\t');
						break;
					case "page":
						Emit(Document.PB);
						break;
					case "sect":
						Emit(Document.SB);
						break;
					case "cell":
					case "nestcell":
						Emit(Document.CE);
						break;
					case "row":
						if (st.T.TableStart >= 0)
						{
							st.T.Rows++;
							st.T.MaxCols = Math.Max(st.T.MaxCols, st.T.CellsInRow);
							st.T.CellsInRow = 0;
							st.T.RowCellx = new List<int>(st.T.Cellx);
						}
						break;
					case "trowd":
						st.T.Cellx.Clear();
						break;
					case "cellx":
						st.T.Cellx.Add(n);
						break;
					case "intbl":
						st.InTbl = true;
						break;
					case "pard":
						st.P = new ParagraphFormat();
						st.InTbl = false;
						break;
					case "plain":
						st.F = new CharFmt();
						if (fonts.ContainsKey(deff))
							st.F.Font = fonts[deff];
						break;
					case "b":
						Fmt(f => f.Bold = n != 0);
						break;
					case "i":
						Fmt(f => f.Italic = n != 0);
						break;
					case "strike":
						Fmt(f => f.Strike = n != 0);
						break;
					case "ul":
						Fmt(f => f.Underline = n != 0 ? FontUnderlineStyle.ContinuousUnderline : FontUnderlineStyle.None);
						break;
					case "ulnone":
						Fmt(f => f.Underline = FontUnderlineStyle.None);
						break;
					case "fs":
						Fmt(f => f.Size = Math.Max(20, n * 10));
						break;
					case "cf":
						Fmt(f => f.Fore = n > 0 && n < colors.Count && !colors[n].IsEmpty ? colors[n] : Color.Black);
						break;
					case "highlight":
					case "cb":
					case "chcbpat":
						Fmt(f => f.Back = n > 0 && n < colors.Count ? colors[n] : Color.Empty);
						break;
					case "li":
						st.P = st.P.Clone();
						st.P.left = n - st.P.hanging;
						break;
					case "fi":
						st.P = st.P.Clone();
						st.P.left += st.P.hanging;
						st.P.hanging = -n;
						st.P.left -= st.P.hanging;
						break;
					case "ri":
						st.P = st.P.Clone();
						st.P.right = n;
						break;
					case "tqr":
						st.RightTab = true;
						break;
					case "tx":
						st.P = st.P.Clone();
						List<int> tabs = new List<int>(st.P.tabs) { n };
						List<TabType> types = new List<TabType>(st.P.tabTypes);
						while (types.Count < tabs.Count - 1)
							types.Add(TabType.LeftTab);
						types.Add(st.RightTab ? TabType.RightTab : TabType.LeftTab);
						st.P.tabs = tabs.ToArray();
						st.P.tabTypes = types.ToArray();
						st.RightTab = false;
						break;
					case "pagebb":
						st.P = st.P.Clone();
						st.P.pageBreakBefore = true;
						break;
					case "keep":
						st.P = st.P.Clone();
						st.P.keepLines = true;
						break;
					case "keepn":
						st.P = st.P.Clone();
						st.P.keepNext = true;
						break;
					case "paperw":
					case "pgwsxn":
						CurrentSection.W = n;
						break;
					case "paperh":
					case "pghsxn":
						CurrentSection.H = n;
						break;
					case "margl":
					case "marglsxn":
						CurrentSection.ML = n;
						break;
					case "margr":
					case "margrsxn":
						CurrentSection.MR = n;
						break;
					case "margt":
					case "margtsxn":
						CurrentSection.MT = n;
						break;
					case "margb":
					case "margbsxn":
						CurrentSection.MB = n;
						break;
					case "sbknone":
					case "sbkcol":
						CurrentSection.Kind = SectionBreakKind.BeginAtNewLine;
						break;
					case "sbkpage":
					case "sbkodd":
					case "sbkeven":
						CurrentSection.Kind = SectionBreakKind.BeginAtNewPage;
						break;
					case "pgnrestart":
						CurrentSection.Restart = true;
						break;
					case "headery":
					case "footery":
						if (!distances.ContainsKey(CurrentSection))
							distances[CurrentSection] = new int[2];
						distances[CurrentSection][w == "headery" ? 0 : 1] = n;
						break;
					case "u":
						Text((char)(n < 0 ? n + 65536 : n));
						skipChars = st.Uc;
						break;
					case "uc":
						st.Uc = n;
						break;
					case "emdash":
						Text('\u2014');
						break;
					case "endash":
						Text('\u2013');
						break;
					case "bullet":
						Text('\u2022');
						break;
					case "lquote":
						Text('\u2018');
						break;
					case "rquote":
						Text('\u2019');
						break;
					case "ldblquote":
						Text('\u201C');
						break;
					case "rdblquote":
						Text('\u201D');
						break;
					case "emspace":
					case "enspace":
						Text(' ');
						break;
				}
			}

			private void Fmt(Action<CharFmt> change)
			{
				st.F = st.F.Clone();
				change(st.F);
			}

			private void HeaderTarget(HeaderFooterType type)
			{
				Section sec = CurrentSection;
				sec.HF.RemoveAll(h => h.Type == type);
				HeaderFooter hf = new HeaderFooter(sec, type);
				sec.HF.Add(hf);
				Target t = new Target();
				t.D = hf.D;
				st.T = t;
				st.P = new ParagraphFormat();
				st.InTbl = false;
			}

			private void Text(char c)
			{
				if (skipChars > 0)
				{
					skipChars--;
					return;
				}
				switch (st.Dest)
				{
					case "fonttbl":
						if (c == ';')
						{
							fonts[fontNumber] = buffer.ToString().Trim();
							buffer.Clear();
						}
						else
							buffer.Append(c);
						return;
					case "colortbl":
						if (c == ';')
						{
							colors.Add(red >= 0 || green >= 0 || blue >= 0 ? Color.FromArgb(Math.Max(0, red), Math.Max(0, green), Math.Max(0, blue)) : Color.Empty);
							red = green = blue = -1;
						}
						return;
					case "fldinst":
						if (st.Field != null)
							st.Field.Instr.Append(c);
						return;
					case "tximage":
						buffer.Append(c);
						return;
					case "pict":
						if (Uri.IsHexDigit(c))
						{
							int v = Convert.ToInt32(c.ToString(), 16);
							if (picHalf < 0)
								picHalf = v;
							else
							{
								pict.Add((byte)(picHalf << 4 | v));
								picHalf = -1;
							}
						}
						return;
				}
				Emit(c);
			}

			private int picHalf = -1;

			private void Emit(char c)
			{
				if (st.Dest == "fonttbl" || st.Dest == "colortbl" || st.Dest == "fldinst" || st.Dest == "pict" || st.Dest == "tximage")
					return;
				Target t = st.T;
				Document d = t.D;
				if (st.InTbl && t.TableStart < 0)
					t.TableStart = d.Length;
				else if (!st.InTbl && t.TableStart >= 0)
					CloseTable(t);
				d.T.Append(c);
				d.CF.Add(st.F);
				d.PF.Add(Document.IsTerm(c) ? st.P.Clone() : null);
				if (c == Document.SB && t == main)
					d.Secs.Add(CurrentSection.Clone(false));
				if (c == Document.CE && t.TableStart >= 0)
				{
					t.LastCell = d.Length - 1;
					t.CellsInRow++;
				}
			}

			private void CloseTable(Target t)
			{
				if (t.TableStart < 0)
					return;
				if (t.CellsInRow > 0)
				{
					t.Rows++;
					t.MaxCols = Math.Max(t.MaxCols, t.CellsInRow);
					t.RowCellx = new List<int>(t.Cellx);
				}
				if (t.LastCell >= t.TableStart && t.MaxCols > 0)
				{
					Table tb = new Table();
					tb.ID = 10 + t.D.All<Table>().Count;
					tb.ColCount = t.MaxCols;
					tb.RowCount = t.Rows;
					int x = 0;
					for (int c = 0; c < tb.ColCount; c++)
					{
						int right = c < t.RowCellx.Count ? t.RowCellx[c] : x + 2000;
						tb.Pos.Add(x);
						tb.W.Add(Math.Max(100, right - x));
						x = right;
					}
					tb.Sp.S = t.TableStart;
					tb.Sp.L = t.LastCell + 1 - t.TableStart;
					tb.Sp.Doc = t.D;
					t.D.Spans.Add(tb.Sp);
				}
				t.TableStart = -1;
				t.LastCell = -1;
				t.Rows = t.CellsInRow = t.MaxCols = 0;
			}

			private void AddPicture(Target t)
			{
				picHalf = -1;
				Image img = new Image(pict.ToArray(), "", new Size(picw, pich));
				img.HorizontalScaling = picx;
				img.VerticalScaling = picy;
				if (t.ImageInfo != null)
				{
					string[] p = t.ImageInfo.Split('|');
					int v;
					if (p.Length >= 7)
					{
						img.Name = p[0];
						img.FileName = p[1];
						img.InsertionMode = (ImageInsertionMode)(int.TryParse(p[2], out v) ? v : 1);
						img.Location = new Point(int.TryParse(p[3], out v) ? v : 0, int.TryParse(p[4], out v) ? v : 0);
						img.FixedPage = int.TryParse(p[5], out v) ? v : 0;
						img.SaveMode = (ImageSaveMode)(int.TryParse(p[6], out v) ? v : 0);
					}
					t.ImageInfo = null;
				}
				img.Sp.S = t.D.Length;
				img.Sp.Doc = t.D;
				t.D.Spans.Add(img.Sp);
			}

			private void FinishField(FieldCtx ctx)
			{
				Document d = ctx.T.D;
				int end = d.Length;
				int start = ctx.Start >= 0 ? Math.Min(ctx.Start, end) : end;
				List<string> words = Words(ctx.Instr.ToString());
				if (words.Count == 0)
					return;
				Span sp;
				if (words[0] == "TXFIELD")
				{
					TextField f = new TextField();
					f.Name = words.Count > 1 ? words[1] : "";
					foreach (string flag in words.GetRange(Math.Min(2, words.Count), Math.Max(0, words.Count - 2)))
					{
						if (flag.Length < 2)
							continue;
						int v;
						int.TryParse(flag.Substring(1), NumberStyles.Integer, IC, out v);
						switch (flag[0])
						{
							case 'e':
								f.Editable = v != 0;
								break;
							case 'd':
								f.Deleteable = v != 0;
								break;
							case 'p':
								f.DoubledInputPosition = v != 0;
								break;
							case 'h':
								f.HighlightMode = v != 0 ? HighlightMode.Always : HighlightMode.Never;
								break;
							case 'c':
								f.HighlightColor = v != 0 ? Color.FromArgb(v) : Color.Empty;
								break;
						}
					}
					sp = f.Sp;
				}
				else if (words[0].ToUpperInvariant() == "PAGE")
				{
					int number;
					sp = new PageNumberField(int.TryParse(d.T.ToString(start, end - start).Trim(), out number) ? number : 1, NumberFormat.ArabicNumbers).Sp;
				}
				else
				{
					ApplicationField a = new ApplicationField();
					a.TypeName = words[0];
					a.Parameters = words.GetRange(1, words.Count - 1).ToArray();
					sp = a.Sp;
				}
				sp.S = start;
				sp.L = end - start;
				sp.Doc = d;
				d.Spans.Add(sp);
			}

			private static List<string> Words(string instr)
			{
				List<string> words = new List<string>();
				StringBuilder w = new StringBuilder();
				bool quoted = false, any = false;
				foreach (char c in instr + " ")
				{
					if (c == '"')
					{
						quoted = !quoted;
						any = true;
					}
					else if (char.IsWhiteSpace(c) && !quoted)
					{
						if (w.Length > 0 || any)
							words.Add(w.ToString());
						w.Clear();
						any = false;
					}
					else
						w.Append(c);
				}
				return words;
			}
		}

		#endregion
	}
}
