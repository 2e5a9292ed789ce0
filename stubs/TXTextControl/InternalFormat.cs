// Stand-in for the word-processing library's internal document format (namespace TXTextControl): written from the
// callers in this repo; not the vendor's code.
//
// StreamType.InternalUnicodeFormat and BinaryStreamType.InternalUnicodeFormat are this stand-in's own plain format:
// UTF-8 XML that keeps text, formats, sections with page size/margins and headers/footers, text fields, application
// fields, page number fields, tables and images. A text block can be written by hand, e.g.
//
//   <txdoc><text>Sehr geehrte(r) <field name="NAME" editable="0">{NAME}</field>,
//   Tabelle:
//   <table rows="1" cols="2" widths="2835,2835"><field name="A">{A}</field><ce/>B<ce/></table></text></txdoc>
//
// Elements (all attributes optional; lengths are twips, font sizes twips = 20 per point):
//   <txdoc version="1">                 the document (also nested inside <header>)
//     <font id="1" name="Arial" size="200" b="1" i="1" u="1" s="1" fore="FF000000" back="FFFFFF00"/>
//                                        character format; id 0 is Arial 10 pt unless defined
//     <para id="1" left="0" right="0" hanging="0" pagebreak="1" keeplines="1" keepnext="1" tabs="567,9000R"/>
//                                        paragraph format (tab positions, R = right tab); id 0 is the plain one
//     <section break="page|line" width="11906" height="16838" left="1417" top="1417" right="1417" bottom="1417"
//              restart="1">              one per section, in order (A4 and 2.5 cm margins by default)
//       <header type="Header|Footer|FirstPageHeader|FirstPageFooter" distance="567" connected="0"><txdoc>...</txdoc></header>
//     </section>
//     <text lastpara="0">               the text; a line feed in it ends a paragraph (carriage returns are ignored)
//       <r f="1">text</r>                text in font 1 (plain text outside <r> uses font 0)
//       <p f="1"/>                       paragraph end with paragraph format 1 (a line feed uses format 0)
//       <lb/> <pb f=""/> <sb f=""/> <ce f=""/>   line break, page break, section break, table cell end
//       <field name="" editable="1" deleteable="1" doubled="0" highlight="1" hcolor="FFFFFF00">text</field>
//       <appfield type="MERGEFIELD" params="Name|\b|vor">text</appfield>
//       <pagenum start="1" editable="0" doubled="0">1</pagenum>
//       <table id="10" rows="2" cols="2" widths="2000,2000" positions="0,2000">cells, each ending with <ce/></table>
//       <image name="" file="" mode="1" x="0" y="0" page="0" w="1440" h="1440" hs="100" vs="100" moveable="0"
//              sizeable="0" savemode="0">base64 of the image file (left out when saved as file reference)</image>
//     </text>
//   </txdoc>
// Data that is not this XML is read as RTF when it starts with "{\rtf", otherwise as plain text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace TXTextControl
{
	internal static class InternalFormat
	{
		private static readonly CultureInfo IC = CultureInfo.InvariantCulture;

		#region Writing

		internal static byte[] Save(Document d, SaveSettings settings)
		{
			MemoryStream ms = new MemoryStream();
			XmlWriterSettings xs = new XmlWriterSettings();
			xs.Encoding = new UTF8Encoding(false);
			xs.CheckCharacters = false;
			using (XmlWriter w = XmlWriter.Create(ms, xs))
			{
				w.WriteStartDocument();
				WriteDoc(w, d, settings);
			}
			return ms.ToArray();
		}

		private static void Attr(XmlWriter w, string name, object value, object omit)
		{
			if (value == null || value.Equals(omit))
				return;
			w.WriteAttributeString(name, value is bool ? ((bool)value ? "1" : "0") : Convert.ToString(value, IC));
		}

		private static string Hex(Color c)
		{
			return c.ToArgb().ToString("X8");
		}

		private static void WriteDoc(XmlWriter w, Document d, SaveSettings settings)
		{
			w.WriteStartElement("txdoc");
			w.WriteAttributeString("version", "1");
			List<CharFmt> fonts = new List<CharFmt> { new CharFmt() };
			List<ParagraphFormat> paras = new List<ParagraphFormat> { new ParagraphFormat() };
			int[] fontIds = new int[d.Length];
			int[] paraIds = new int[d.Length];
			for (int i = 0; i < d.Length; i++)
			{
				fontIds[i] = FontId(fonts, d.CF[i]);
				if (d.PF[i] != null)
					paraIds[i] = ParaId(paras, d.PF[i]);
			}
			int lastPara = ParaId(paras, d.LastPF);
			for (int i = 1; i < fonts.Count; i++)
			{
				CharFmt f = fonts[i];
				w.WriteStartElement("font");
				Attr(w, "id", i, null);
				Attr(w, "name", f.Font, null);
				Attr(w, "size", f.Size, null);
				Attr(w, "b", f.Bold, false);
				Attr(w, "i", f.Italic, false);
				Attr(w, "u", f.Underlined, false);
				Attr(w, "s", f.Strike, false);
				Attr(w, "fore", Hex(f.Fore), "FF000000");
				Attr(w, "back", Hex(f.Back), "00000000");
				w.WriteEndElement();
			}
			for (int i = 1; i < paras.Count; i++)
			{
				ParagraphFormat p = paras[i];
				w.WriteStartElement("para");
				Attr(w, "id", i, null);
				Attr(w, "left", p.left, 0);
				Attr(w, "right", p.right, 0);
				Attr(w, "hanging", p.hanging, 0);
				Attr(w, "pagebreak", p.pageBreakBefore, false);
				Attr(w, "keeplines", p.keepLines, false);
				Attr(w, "keepnext", p.keepNext, false);
				StringBuilder tabs = new StringBuilder();
				for (int t = 0; t < p.tabs.Length; t++)
					tabs.Append(t > 0 ? "," : "").Append(p.tabs[t]).Append(p.TabTypeAt(t) == TabType.RightTab ? "R" : "");
				Attr(w, "tabs", tabs.ToString(), "");
				w.WriteEndElement();
			}
			if (d.Host == null)
			{
				foreach (Section s in d.Secs)
				{
					w.WriteStartElement("section");
					Attr(w, "break", s.Kind == SectionBreakKind.BeginAtNewLine ? "line" : "page", null);
					Attr(w, "width", s.W, null);
					Attr(w, "height", s.H, null);
					Attr(w, "left", s.ML, null);
					Attr(w, "top", s.MT, null);
					Attr(w, "right", s.MR, null);
					Attr(w, "bottom", s.MB, null);
					Attr(w, "restart", s.Restart, false);
					foreach (HeaderFooter h in s.HF)
					{
						w.WriteStartElement("header");
						Attr(w, "type", h.Type.ToString(), null);
						Attr(w, "distance", h.Distance, null);
						Attr(w, "connected", h.ConnectedToPrevious, true);
						WriteDoc(w, h.D, settings);
						w.WriteEndElement();
					}
					w.WriteEndElement();
				}
			}
			w.WriteStartElement("text");
			Attr(w, "lastpara", lastPara, 0);
			WriteText(w, d, settings, fontIds, paraIds);
			w.WriteEndElement();
			w.WriteEndElement();
		}

		private static int FontId(List<CharFmt> fonts, CharFmt f)
		{
			for (int i = 0; i < fonts.Count; i++)
				if (fonts[i] == f || fonts[i].Same(f))
					return i;
			fonts.Add(f);
			return fonts.Count - 1;
		}

		private static string Key(ParagraphFormat p)
		{
			return string.Join(",", p.left, p.right, p.hanging, p.pageBreakBefore, p.keepLines, p.keepNext,
				string.Join(";", p.tabs), string.Join(";", p.tabTypes));
		}

		private static int ParaId(List<ParagraphFormat> paras, ParagraphFormat p)
		{
			string k = Key(p);
			for (int i = 0; i < paras.Count; i++)
				if (Key(paras[i]) == k)
					return i;
			paras.Add(p);
			return paras.Count - 1;
		}

		private static void WriteText(XmlWriter w, Document d, SaveSettings settings, int[] fontIds, int[] paraIds)
		{
			List<Span> spans = new List<Span>(d.Spans);
			spans.Sort((a, b) => a.S != b.S ? a.S.CompareTo(b.S) : (a.Owner is Image) != (b.Owner is Image) ? (a.Owner is Image ? -1 : 1) : b.L.CompareTo(a.L));
			Stack<int> open = new Stack<int>();
			StringBuilder run = new StringBuilder();
			int runFont = 0, k = 0, n = d.Length;
			Action flush = () =>
			{
				if (run.Length == 0)
					return;
				if (runFont != 0)
				{
					w.WriteStartElement("r");
					w.WriteAttributeString("f", runFont.ToString(IC));
				}
				w.WriteString(run.ToString());
				if (runFont != 0)
					w.WriteEndElement();
				run.Clear();
			};
			for (int i = 0; i <= n; i++)
			{
				while (open.Count > 0 && open.Peek() <= i)
				{
					flush();
					w.WriteEndElement();
					open.Pop();
				}
				while (k < spans.Count && spans[k].S <= i)
				{
					Span sp = spans[k++];
					flush();
					if (sp.Owner is Image)
					{
						WriteImage(w, (Image)sp.Owner, settings);
						continue;
					}
					int end = Math.Min(sp.E, open.Count > 0 ? open.Peek() : n);
					WriteStart(w, sp.Owner);
					if (end <= i)
						w.WriteEndElement();
					else
						open.Push(end);
				}
				if (i == n)
					break;
				char c = d.T[i];
				string element = c == Document.PAR ? "p" : c == Document.PB ? "pb" : c == Document.SB ? "sb" : c == Document.CE ? "ce" : c == Document.LB ? "lb" : null;
				if (element != null)
				{
					flush();
					if (c == Document.PAR && paraIds[i] == 0)
						w.WriteString("\n");
					else
					{
						w.WriteStartElement(element);
						if (c != Document.LB && paraIds[i] != 0)
							w.WriteAttributeString("f", paraIds[i].ToString(IC));
						w.WriteEndElement();
					}
					continue;
				}
				if (fontIds[i] != runFont)
					flush();
				runFont = fontIds[i];
				run.Append(c < ' ' && c != '\t' ? ' ' : c);
			}
			flush();
			while (open.Count > 0)
			{
				w.WriteEndElement();
				open.Pop();
			}
		}

		private static void WriteStart(XmlWriter w, object owner)
		{
			if (owner is TextField)
			{
				TextField f = (TextField)owner;
				w.WriteStartElement("field");
				Attr(w, "name", f.Name, "");
				Attr(w, "editable", f.Editable, true);
				Attr(w, "deleteable", f.Deleteable, true);
				Attr(w, "doubled", f.DoubledInputPosition, false);
				Attr(w, "highlight", f.HighlightMode == HighlightMode.Always, false);
				if (!f.HighlightColor.IsEmpty)
					Attr(w, "hcolor", Hex(f.HighlightColor), null);
			}
			else if (owner is ApplicationField)
			{
				ApplicationField f = (ApplicationField)owner;
				w.WriteStartElement("appfield");
				Attr(w, "type", f.TypeName, "");
				Attr(w, "params", string.Join("|", f.Parameters), "");
			}
			else if (owner is PageNumberField)
			{
				PageNumberField f = (PageNumberField)owner;
				w.WriteStartElement("pagenum");
				Attr(w, "start", f.StartNumber, 1);
				Attr(w, "editable", f.Editable, false);
				Attr(w, "doubled", f.DoubledInputPosition, false);
			}
			else
			{
				Table t = (Table)owner;
				w.WriteStartElement("table");
				Attr(w, "id", t.ID, null);
				Attr(w, "rows", t.RowCount, null);
				Attr(w, "cols", t.ColCount, null);
				Attr(w, "widths", string.Join(",", t.W), null);
				Attr(w, "positions", string.Join(",", t.Pos), null);
			}
		}

		private static void WriteImage(XmlWriter w, Image img, SaveSettings settings)
		{
			w.WriteStartElement("image");
			Attr(w, "name", img.Name, "");
			Attr(w, "file", img.FileName, "");
			Attr(w, "mode", (int)img.InsertionMode, 1);
			Attr(w, "x", img.Location.X, 0);
			Attr(w, "y", img.Location.Y, 0);
			Attr(w, "page", img.FixedPage, 0);
			Attr(w, "w", img.Size.Width, null);
			Attr(w, "h", img.Size.Height, null);
			Attr(w, "hs", img.HorizontalScaling, 100);
			Attr(w, "vs", img.VerticalScaling, 100);
			Attr(w, "moveable", img.Moveable, false);
			Attr(w, "sizeable", img.Sizeable, false);
			Attr(w, "savemode", (int)img.SaveMode, 0);
			ImageSaveMode mode = settings != null && settings.ImageSaveMode.HasValue ? settings.ImageSaveMode.Value : img.SaveMode;
			bool reference = img.FileName.Length > 0 && File.Exists(img.FileName) && mode == ImageSaveMode.SaveAsFileReference;
			if (!reference)
				w.WriteString(Convert.ToBase64String(img.Bytes()));
			w.WriteEndElement();
		}

		#endregion

		#region Reading

		internal static Document Load(byte[] data)
		{
			if (data == null || data.Length == 0)
				return new Document();
			int i = 0;
			if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
				i = 3;
			while (i < data.Length && data[i] <= ' ')
				i++;
			if (i < data.Length && data[i] == '<')
			{
				XmlDocument x = new XmlDocument();
				x.PreserveWhitespace = true;
				x.Load(new MemoryStream(data));
				return ReadDoc(x.DocumentElement, null);
			}
			string text = Formats.Decode(data);
			if (text.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal))
				return Rtf.Read(text);
			return Formats.Plain(text);
		}

		private static string A(XmlElement e, string name, string dflt)
		{
			return e.HasAttribute(name) ? e.GetAttribute(name) : dflt;
		}

		private static int I(XmlElement e, string name, int dflt)
		{
			int v;
			return e.HasAttribute(name) && int.TryParse(e.GetAttribute(name), NumberStyles.Integer, IC, out v) ? v : dflt;
		}

		private static bool B(XmlElement e, string name, bool dflt)
		{
			return e.HasAttribute(name) ? e.GetAttribute(name) == "1" || e.GetAttribute(name) == "true" : dflt;
		}

		private static Color C(XmlElement e, string name, Color dflt)
		{
			int v;
			return e.HasAttribute(name) && int.TryParse(e.GetAttribute(name), NumberStyles.HexNumber, IC, out v) ? Color.FromArgb(v) : dflt;
		}

		private static List<int> Ints(string s)
		{
			List<int> l = new List<int>();
			foreach (string p in s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				l.Add(int.Parse(p.Trim().TrimEnd('R', 'r'), IC));
			return l;
		}

		private class Reader
		{
			internal Document D;
			internal Dictionary<string, CharFmt> Fonts = new Dictionary<string, CharFmt>();
			internal Dictionary<string, ParagraphFormat> Paras = new Dictionary<string, ParagraphFormat>();

			internal void Add(char c, CharFmt f, string para)
			{
				D.T.Append(c);
				D.CF.Add(f);
				ParagraphFormat p = null;
				if (Document.IsTerm(c))
					p = (Paras.ContainsKey(para ?? "0") ? Paras[para ?? "0"] : new ParagraphFormat()).Clone();
				D.PF.Add(p);
			}

			internal void Span(object owner, Span sp, int start)
			{
				sp.S = start;
				sp.L = D.Length - start;
				sp.Doc = D;
				D.Spans.Add(sp);
			}

			internal void Walk(XmlNode node, CharFmt f)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					if (child is XmlCharacterData && !(child is XmlComment))
					{
						foreach (char c in child.Value)
							if (c == '\n')
								Add(Document.PAR, f, "0");
							else if (c != '\r')
								Add(c < ' ' && c != '\t' ? ' ' : c, f, null);
						continue;
					}
					XmlElement e = child as XmlElement;
					if (e == null)
						continue;
					int start = D.Length;
					switch (e.Name)
					{
						case "r":
							Walk(e, Fonts.ContainsKey(A(e, "f", "0")) ? Fonts[A(e, "f", "0")] : f);
							break;
						case "p":
							Add(Document.PAR, f, A(e, "f", "0"));
							break;
						case "pb":
							Add(Document.PB, f, A(e, "f", "0"));
							break;
						case "sb":
							Add(Document.SB, f, A(e, "f", "0"));
							break;
						case "ce":
							Add(Document.CE, f, A(e, "f", "0"));
							break;
						case "lb":
							Add(Document.LB, f, null);
							break;
						case "field":
						{
							TextField t = new TextField();
							t.Name = A(e, "name", "");
							t.Editable = B(e, "editable", true);
							t.Deleteable = B(e, "deleteable", true);
							t.DoubledInputPosition = B(e, "doubled", false);
							t.HighlightMode = B(e, "highlight", false) ? HighlightMode.Always : HighlightMode.Never;
							t.HighlightColor = C(e, "hcolor", Color.Empty);
							Walk(e, f);
							Span(t, t.Sp, start);
							break;
						}
						case "appfield":
						{
							ApplicationField a = new ApplicationField();
							a.TypeName = A(e, "type", "");
							a.Parameters = A(e, "params", "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
							Walk(e, f);
							Span(a, a.Sp, start);
							break;
						}
						case "pagenum":
						{
							PageNumberField p = new PageNumberField(I(e, "start", 1), NumberFormat.ArabicNumbers);
							p.Editable = B(e, "editable", false);
							p.DoubledInputPosition = B(e, "doubled", false);
							Walk(e, f);
							Span(p, p.Sp, start);
							break;
						}
						case "table":
						{
							Table t = new Table();
							Walk(e, f);
							Span(t, t.Sp, start);
							int cells = 0;
							foreach (int ce in D.CellEnds(t))
								cells++;
							t.ColCount = Math.Max(1, I(e, "cols", 1));
							t.RowCount = I(e, "rows", (cells + t.ColCount - 1) / t.ColCount);
							t.ID = I(e, "id", 10 + D.All<Table>().Count);
							t.W = e.HasAttribute("widths") ? Ints(e.GetAttribute("widths")) : new List<int>();
							while (t.W.Count < t.ColCount)
								t.W.Add(2000);
							t.Pos = e.HasAttribute("positions") ? Ints(e.GetAttribute("positions")) : new List<int>();
							while (t.Pos.Count < t.ColCount)
								t.Pos.Add(t.Pos.Count == 0 ? 0 : t.Pos[t.Pos.Count - 1] + t.W[t.Pos.Count - 1]);
							break;
						}
						case "image":
						{
							string b64 = e.InnerText.Trim();
							string file = A(e, "file", "");
							byte[] bytes = b64.Length > 0 ? Convert.FromBase64String(b64) : (file.Length > 0 && File.Exists(file) ? File.ReadAllBytes(file) : null);
							Image img = new Image(bytes, file, new Size(I(e, "w", 0), I(e, "h", 0)));
							img.Name = A(e, "name", "");
							img.InsertionMode = (ImageInsertionMode)I(e, "mode", 1);
							img.Location = new Point(I(e, "x", 0), I(e, "y", 0));
							img.FixedPage = I(e, "page", 0);
							img.HorizontalScaling = I(e, "hs", 100);
							img.VerticalScaling = I(e, "vs", 100);
							img.Moveable = B(e, "moveable", false);
							img.Sizeable = B(e, "sizeable", false);
							img.SaveMode = (ImageSaveMode)I(e, "savemode", 0);
							Span(img, img.Sp, start);
							break;
						}
						default:
							Walk(e, f);
							break;
					}
				}
			}
		}

		private static Document ReadDoc(XmlElement root, Section host)
		{
			Reader r = new Reader();
			r.D = new Document();
			r.D.Host = host;
			r.Fonts["0"] = new CharFmt();
			r.Paras["0"] = new ParagraphFormat();
			List<Section> secs = new List<Section>();
			XmlElement text = null;
			foreach (XmlNode node in root.ChildNodes)
			{
				XmlElement e = node as XmlElement;
				if (e == null)
					continue;
				if (e.Name == "font")
				{
					CharFmt f = new CharFmt();
					f.Font = A(e, "name", "Arial");
					f.Size = I(e, "size", 200);
					f.Bold = B(e, "b", false);
					f.Italic = B(e, "i", false);
					f.Underline = B(e, "u", false) ? FontUnderlineStyle.ContinuousUnderline : FontUnderlineStyle.None;
					f.Strike = B(e, "s", false);
					f.Fore = C(e, "fore", Color.Black);
					f.Back = C(e, "back", Color.Empty);
					r.Fonts[A(e, "id", "0")] = f;
				}
				else if (e.Name == "para")
				{
					ParagraphFormat p = new ParagraphFormat();
					p.left = I(e, "left", 0);
					p.right = I(e, "right", 0);
					p.hanging = I(e, "hanging", 0);
					p.pageBreakBefore = B(e, "pagebreak", false);
					p.keepLines = B(e, "keeplines", false);
					p.keepNext = B(e, "keepnext", false);
					string[] tabs = A(e, "tabs", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					p.tabs = new int[tabs.Length];
					p.tabTypes = new TabType[tabs.Length];
					for (int i = 0; i < tabs.Length; i++)
					{
						p.tabs[i] = int.Parse(tabs[i].Trim().TrimEnd('R', 'r'), IC);
						p.tabTypes[i] = tabs[i].Trim().EndsWith("R", StringComparison.OrdinalIgnoreCase) ? TabType.RightTab : TabType.LeftTab;
					}
					r.Paras[A(e, "id", "0")] = p;
				}
				else if (e.Name == "section")
				{
					Section s = new Section(r.D);
					s.Kind = A(e, "break", "page") == "line" ? SectionBreakKind.BeginAtNewLine : SectionBreakKind.BeginAtNewPage;
					s.W = I(e, "width", s.W);
					s.H = I(e, "height", s.H);
					s.ML = I(e, "left", s.ML);
					s.MT = I(e, "top", s.MT);
					s.MR = I(e, "right", s.MR);
					s.MB = I(e, "bottom", s.MB);
					s.Restart = B(e, "restart", false);
					foreach (XmlNode hn in e.ChildNodes)
					{
						XmlElement he = hn as XmlElement;
						if (he == null || he.Name != "header")
							continue;
						HeaderFooter h = new HeaderFooter(s, (HeaderFooterType)Enum.Parse(typeof(HeaderFooterType), A(he, "type", "Header")));
						h.Distance = I(he, "distance", h.Distance);
						h.ConnectedToPrevious = B(he, "connected", true);
						foreach (XmlNode dn in he.ChildNodes)
							if (dn is XmlElement && dn.Name == "txdoc")
								h.D = ReadDoc((XmlElement)dn, s);
						s.HF.Add(h);
					}
					secs.Add(s);
				}
				else if (e.Name == "text")
					text = e;
			}
			if (text != null)
			{
				r.Walk(text, r.Fonts["0"]);
				string last = A(text, "lastpara", "0");
				r.D.LastPF = (r.Paras.ContainsKey(last) ? r.Paras[last] : new ParagraphFormat()).Clone();
			}
			int needed = r.D.CountSB(r.D.Length) + 1;
			if (secs.Count > 0)
			{
				r.D.Secs.Clear();
				r.D.Secs.AddRange(secs);
			}
			while (r.D.Secs.Count < needed)
				r.D.Secs.Add(r.D.Secs[r.D.Secs.Count - 1].Clone(false));
			if (r.D.Secs.Count > needed)
				r.D.Secs.RemoveRange(needed, r.D.Secs.Count - needed);
			return r.D;
		}

		#endregion
	}
}
