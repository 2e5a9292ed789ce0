// Stand-in for the word-processing library's file filters (namespace TXTextControl): written from the callers in this
// repo; not the vendor's code.
//
// InternalUnicodeFormat: see InternalFormat.cs. RichTextFormat: see Rtf.cs. PlainText: the text (ANSI when saved to
// a file). HTMLFormat: paragraphs with their fonts; reading keeps the text. AdobePDF: a PDF 1.4 file written by hand
// (catalog, pages, one page and content stream per page, Helvetica fonts, JPEG images, xref, trailer) with the laid
// out text and images of every page; reading takes the text back out of the content streams. WordprocessingML: a
// minimal .docx package (content types, relationships, word/document.xml with paragraphs, runs, tabs, breaks and the
// page setup). MSWord: written as RTF, which Word opens as a .doc; a true binary .doc would be far bigger. A binary
// .doc that is not RTF is read by picking out its runs of text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace TXTextControl
{
	/// <summary>
	/// Converts between the shared Document model and file bytes or strings, choosing the reader or
	/// writer from the stream type; the internal format and RTF are handed to InternalFormat and
	/// Rtf, and MSWord is handled like RTF unless a loaded file lacks the RTF header. The .docx,
	/// PDF, HTML, binary .doc and plain-text readers all end in Plain, so they return only text,
	/// tabs and breaks, with default formats and HasPageSetup false. The HTML and .docx writers
	/// walk the text paragraph by paragraph through PlainParaEnd, so a cell end inside a table row
	/// stays in its paragraph and is written as a tab.
	/// </summary>
	internal static class Formats
	{
		private static readonly CultureInfo IC = CultureInfo.InvariantCulture;

		internal static Encoding Ansi
		{
			get
			{
				try
				{
					return Encoding.GetEncoding(1252);
				}
				catch (Exception)
				{
					return Encoding.GetEncoding("iso-8859-1");
				}
			}
		}

		#region Dispatch

		internal static Document LoadInternal(byte[] data)
		{
			return InternalFormat.Load(data);
		}

		internal static byte[] SaveInternal(Document d, SaveSettings settings)
		{
			return InternalFormat.Save(d, settings);
		}

		internal static Document LoadFile(string path, StreamType type)
		{
			byte[] data = File.ReadAllBytes(path);
			switch (type)
			{
				case StreamType.InternalUnicodeFormat:
					return InternalFormat.Load(data);
				case StreamType.RichTextFormat:
					return Rtf.Read(Ansi.GetString(data));
				case StreamType.MSWord:
					return IsRtf(data) ? Rtf.Read(Ansi.GetString(data)) : LoadDoc(data);
				case StreamType.WordprocessingML:
					return LoadDocx(data);
				case StreamType.AdobePDF:
					return LoadPdf(data);
				case StreamType.HTMLFormat:
					return LoadHtml(Decode(data));
				default:
					return Plain(Decode(data));
			}
		}

		internal static void SaveFile(Document d, string path, StreamType type, SaveSettings settings)
		{
			byte[] data;
			switch (type)
			{
				case StreamType.InternalUnicodeFormat:
					data = InternalFormat.Save(d, settings);
					break;
				case StreamType.RichTextFormat:
				case StreamType.MSWord:
					data = Ansi.GetBytes(Rtf.Write(d));
					break;
				case StreamType.WordprocessingML:
					data = SaveDocx(d);
					break;
				case StreamType.AdobePDF:
					data = SavePdf(d);
					break;
				case StreamType.HTMLFormat:
					data = new UTF8Encoding(false).GetBytes(SaveHtml(d));
					break;
				default:
					data = Ansi.GetBytes(d.Ext(0, d.Length));
					break;
			}
			File.WriteAllBytes(path, data);
		}

		internal static Document LoadString(string text, StringStreamType type)
		{
			return type == StringStreamType.RichTextFormat ? Rtf.Read(text) : Plain(text);
		}

		internal static string SaveString(Document d, StringStreamType type)
		{
			return type == StringStreamType.RichTextFormat ? Rtf.Write(d) : d.Ext(0, d.Length);
		}

		private static bool IsRtf(byte[] data)
		{
			return data.Length > 5 && Encoding.ASCII.GetString(data, 0, 5) == "{\\rtf";
		}

		/// <summary>UTF-8 when the bytes are valid UTF-8 (or carry a BOM), otherwise ANSI.</summary>
		internal static string Decode(byte[] data)
		{
			if (data.Length >= 2 && (data[0] == 0xFF && data[1] == 0xFE || data[0] == 0xFE && data[1] == 0xFF))
				return new StreamReader(new MemoryStream(data), true).ReadToEnd();
			try
			{
				string s = new UTF8Encoding(false, true).GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
			catch (ArgumentException)
			{
				return Ansi.GetString(data);
			}
		}

		/// <summary>A document holding plain text (control characters other than tab, line feed and form feed dropped).</summary>
		internal static Document Plain(string text)
		{
			Document d = new Document();
			d.HasPageSetup = false;
			CharFmt f = new CharFmt();
			foreach (char c in Document.ToInternal(text))
			{
				if (c < ' ' && c != '\t' && c != '\n' && c != '\f' && c != '\v')
					continue;
				d.T.Append(c);
				d.CF.Add(f);
				d.PF.Add(Document.IsTerm(c) ? new ParagraphFormat() : null);
			}
			return d;
		}

		#endregion

		/// <summary>End of a paragraph for the plain exports: cell ends inside a table row do not end it.</summary>
		private static int PlainParaEnd(Document d, int p)
		{
			for (int i = p; i < d.Length; i++)
				if (Document.IsTerm(d.T[i]) && (d.T[i] != Document.CE || d.IsRowEnd(i)))
					return i + 1;
			return d.Length;
		}

		#region HTML

		private static string Css(CharFmt f)
		{
			StringBuilder s = new StringBuilder();
			s.AppendFormat(IC, "font-family:'{0}';font-size:{1}pt", f.Font, f.Size / 20.0);
			if (f.Bold)
				s.Append(";font-weight:bold");
			if (f.Italic)
				s.Append(";font-style:italic");
			if (f.Underlined || f.Strike)
				s.Append(";text-decoration:").Append(f.Underlined ? "underline " : "").Append(f.Strike ? "line-through" : "");
			if (f.Fore.ToArgb() != System.Drawing.Color.Black.ToArgb())
				s.AppendFormat(";color:#{0:X6}", f.Fore.ToArgb() & 0xFFFFFF);
			if (f.Back.A > 0)
				s.AppendFormat(";background-color:#{0:X6}", f.Back.ToArgb() & 0xFFFFFF);
			return s.ToString();
		}

		/// <summary>
		/// Only paragraph indents, page breaks and character formats are written: table cells come
		/// out as tab-separated text and images are left out, unlike the library's HTML export,
		/// which writes tables and images.
		/// </summary>
		internal static string SaveHtml(Document d)
		{
			StringBuilder h = new StringBuilder("<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"><title></title></head>\n<body>\n");
			bool newPage = false;
			int p = 0;
			do
			{
				int e = PlainParaEnd(d, p);
				ParagraphFormat pf = d.ParaAt(p);
				h.AppendFormat(IC, "<p style=\"margin:0;white-space:pre-wrap;margin-left:{0}pt;margin-right:{1}pt{2}\">",
					pf.left / 20, pf.right / 20, newPage || pf.pageBreakBefore ? ";page-break-before:always" : "");
				newPage = false;
				CharFmt open = null;
				bool empty = true;
				for (int i = p; i < e; i++)
				{
					char c = d.T[i];
					if (Document.IsTerm(c))
					{
						newPage = c == Document.PB;
						if (c == Document.CE && !d.IsRowEnd(i))
						{
							h.Append("&#9;");
							continue;
						}
						break;
					}
					if (open == null || !open.Same(d.CF[i]))
					{
						if (open != null)
							h.Append("</span>");
						open = d.CF[i];
						h.Append("<span style=\"").Append(Css(open)).Append("\">");
					}
					h.Append(c == Document.LB ? "<br>" : c == '\t' ? "&#9;" : WebUtility.HtmlEncode(c.ToString()));
					empty = false;
				}
				if (open != null)
					h.Append("</span>");
				h.Append(empty ? "&nbsp;" : "").Append("</p>\n");
				p = e;
			}
			while (p < d.Length);
			return h.Append("</body>\n</html>\n").ToString();
		}

		internal static Document LoadHtml(string html)
		{
			RegexOptions o = RegexOptions.IgnoreCase | RegexOptions.Singleline;
			string s = Regex.Replace(html, "<(head|script|style)\\b.*?</\\1\\s*>", "", o);
			s = Regex.Replace(s, "<!--.*?-->", "", o);
			s = Regex.Replace(s, "\\s+", " ");
			s = Regex.Replace(s, "<[^>]*page-break-before\\s*:\\s*always[^>]*>", m => "\u0002" + m.Value, o);
			s = Regex.Replace(s, "<br\\s*/?>", "\u0001", o);
			s = Regex.Replace(s, "</(p|div|h[1-6]|li|tr|table|pre|blockquote)\\s*>", "\u0001", o);
			s = Regex.Replace(s, "</t[dh]\\s*>", "\u0003", o);
			s = Regex.Replace(s, "<[^>]*>", "");
			s = WebUtility.HtmlDecode(s).Replace('\u00A0', ' ');
			s = Regex.Replace(s, " *\u0001 *", "\n").Replace('\u0003', '\t').Replace("\u0002", "\f");
			s = s.Trim(' ').TrimEnd('\n');
			return Plain(s.Replace("\f\n", "\f").Replace("\n\f", "\f"));
		}

		#endregion

		#region PDF

		private static string PdfText(string s)
		{
			StringBuilder b = new StringBuilder();
			foreach (char c in s)
			{
				if (c == '\\' || c == '(' || c == ')')
					b.Append('\\').Append(c);
				else if (c >= ' ' && c < 127)
					b.Append(c);
				else if (c == '\u20AC')
					b.Append("\\200");
				else if (c >= '\u00A0' && c <= '\u00FF')
					b.Append('\\').Append(Convert.ToString(c, 8));
				else
					b.Append('?');
			}
			return b.ToString();
		}

		internal static byte[] SavePdf(Document d)
		{
			List<PageInfo> pages = d.LayoutPages;
			List<string> objects = new List<string>();
			objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
			StringBuilder kids = new StringBuilder();
			for (int i = 0; i < pages.Count; i++)
				kids.AppendFormat("{0} 0 R ", 7 + 2 * i);
			objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
			foreach (string font in new[] { "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique" })
				objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /" + font + " /Encoding /WinAnsiEncoding >>");
			List<string> images = new List<string>();
			foreach (PageInfo pg in pages)
			{
				double w = pg.Sec.W / 20.0, h = pg.Sec.H / 20.0;
				StringBuilder c = new StringBuilder(), xo = new StringBuilder();
				foreach (DrawItem item in d.Render(pg.Number))
				{
					// images (watermark, logo) as JPEG XObjects, placed at their laid out size
					string image = item.Img != null ? PdfImage(item.Img) : null;
					if (image != null)
					{
						images.Add(image);
						xo.AppendFormat("/Im{0} {1} 0 R ", images.Count, 6 + 2 * pages.Count + images.Count);
						c.AppendFormat(IC, "q {0:0.##} 0 0 {1:0.##} {2:0.##} {3:0.##} cm /Im{4} Do Q\n", item.W / 20.0, item.H / 20.0, item.X / 20.0, h - (item.Y + item.H) / 20.0, images.Count);
					}
					if (item.Img != null || item.Text.Length == 0)
						continue;
					// Every run is set in one of the four standard Helvetica faces, whatever its
					// font name, and underline, strike and background are dropped; PdfText turns
					// characters outside the Windows-1252 range into '?'. The library's PDF export
					// keeps the document's own fonts and formatting.
					int font = 1 + (item.F.Bold ? 1 : 0) + (item.F.Italic ? 2 : 0);
					System.Drawing.Color col = item.F.Fore.A > 0 ? item.F.Fore : System.Drawing.Color.Black;
					double size = item.F.Size / 20.0;
					c.AppendFormat(IC, "BT /F{0} {1:0.##} Tf {2:0.###} {3:0.###} {4:0.###} rg {5:0.##} {6:0.##} Td ({7}) Tj ET\n",
						font, size, col.R / 255.0, col.G / 255.0, col.B / 255.0, item.X / 20.0, h - item.Y / 20.0 - size * 0.9, PdfText(item.Text));
				}
				objects.Add(string.Format(IC, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 3 0 R /F2 4 0 R /F3 5 0 R /F4 6 0 R >> /XObject << {3}>> >> /Contents {2} 0 R >>",
					w, h, objects.Count + 2, xo));
				string content = c.ToString();
				objects.Add("<< /Length " + Ansi.GetByteCount(content) + " >>\nstream\n" + content + "endstream");
			}
			objects.AddRange(images);
			MemoryStream ms = new MemoryStream();
			Action<string> put = s =>
			{
				byte[] b = Ansi.GetBytes(s);
				ms.Write(b, 0, b.Length);
			};
			put("%PDF-1.4\n%\u00E2\u00E3\u00CF\u00D3\n");
			List<long> offsets = new List<long>();
			for (int i = 0; i < objects.Count; i++)
			{
				offsets.Add(ms.Position);
				put((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
			}
			long xref = ms.Position;
			StringBuilder x = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
			foreach (long off in offsets)
				x.Append(off.ToString("D10")).Append(" 00000 n \n");
			x.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			put(x.ToString());
			return ms.ToArray();
		}

		/// <summary>The image as a JPEG stream object (hex coded, so the file stays text), null if it has no picture.</summary>
		private static string PdfImage(Image img)
		{
			try
			{
				using (System.Drawing.Image p = System.Drawing.Image.FromStream(new MemoryStream(img.Bytes())))
				using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(p.Width, p.Height))
				{
					using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
					{
						g.Clear(System.Drawing.Color.White);
						g.DrawImage(p, 0, 0, p.Width, p.Height);
					}
					MemoryStream ms = new MemoryStream();
					b.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
					string hex = BitConverter.ToString(ms.ToArray()).Replace("-", "") + ">";
					return string.Format(IC, "<< /Type /XObject /Subtype /Image /Width {0} /Height {1} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter [/ASCIIHexDecode /DCTDecode] /Length {2} >>\nstream\n{3}\nendstream",
						b.Width, b.Height, hex.Length, hex);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		internal static Document LoadPdf(byte[] data)
		{
			string s = Ansi.GetString(data);
			StringBuilder text = new StringBuilder();
			int pos = 0;
			while (true)
			{
				int st = s.IndexOf("stream", pos, StringComparison.Ordinal);
				if (st < 0)
					break;
				if (st >= 3 && s.Substring(st - 3, 3) == "end")
				{
					pos = st + 6;
					continue;
				}
				int dictStart = s.LastIndexOf("obj", st, StringComparison.Ordinal);
				bool flate = dictStart >= 0 && s.IndexOf("FlateDecode", dictStart, st - dictStart, StringComparison.Ordinal) >= 0;
				int begin = st + 6;
				if (begin < s.Length && s[begin] == '\r')
					begin++;
				if (begin < s.Length && s[begin] == '\n')
					begin++;
				int end = s.IndexOf("endstream", begin, StringComparison.Ordinal);
				if (end < 0)
					break;
				pos = end + 9;
				string content;
				try
				{
					if (flate)
					{
						MemoryStream raw = new MemoryStream(data, begin + 2, Math.Max(0, end - begin - 2));
						using (DeflateStream z = new DeflateStream(raw, CompressionMode.Decompress))
						using (MemoryStream o = new MemoryStream())
						{
							z.CopyTo(o);
							content = Ansi.GetString(o.ToArray());
						}
					}
					else
						content = s.Substring(begin, end - begin);
				}
				catch (Exception)
				{
					continue;
				}
				if (content.IndexOf("BT", StringComparison.Ordinal) < 0)
					continue;
				if (text.Length > 0)
					text.Append('\f');
				PdfContentText(content, text);
			}
			return Plain(text.ToString());
		}

		/// <summary>Appends the strings shown by Tj/TJ/'/" to text; a new line when the text moves down.</summary>
		private static void PdfContentText(string c, StringBuilder text)
		{
			List<string> operands = new List<string>();
			double lastY = double.NaN;
			bool lineHasText = false;
			int i = 0;
			while (i < c.Length)
			{
				char ch = c[i];
				if (ch == '(')
				{
					StringBuilder str = new StringBuilder();
					int depth = 1;
					i++;
					while (i < c.Length && depth > 0)
					{
						ch = c[i++];
						if (ch == '\\' && i < c.Length)
						{
							char e = c[i++];
							if (e >= '0' && e <= '7')
							{
								int len = 1;
								while (len < 3 && i < c.Length && c[i] >= '0' && c[i] <= '7')
								{
									i++;
									len++;
								}
								str.Append((char)Convert.ToInt32(c.Substring(i - len, len), 8));
							}
							else
								str.Append(e == 'n' ? '\n' : e == 'r' ? '\r' : e == 't' ? '\t' : e);
						}
						else if (ch == '(')
						{
							depth++;
							str.Append(ch);
						}
						else if (ch == ')')
						{
							if (--depth > 0)
								str.Append(ch);
						}
						else
							str.Append(ch);
					}
					operands.Add("(" + str);
					continue;
				}
				if (char.IsWhiteSpace(ch) || ch == '[' || ch == ']')
				{
					i++;
					continue;
				}
				int start = i;
				while (i < c.Length && !char.IsWhiteSpace(c[i]) && c[i] != '(' && c[i] != '[' && c[i] != ']' && c[i] != '/' || i == start)
					i++;
				string token = c.Substring(start, i - start);
				double y;
				if (token == "Td" || token == "TD" || token == "Tm")
				{
					if (operands.Count > 0 && double.TryParse(operands[operands.Count - 1], NumberStyles.Float, IC, out y))
					{
						if (lineHasText && !double.IsNaN(lastY) && Math.Abs(y - lastY) > 0.5)
						{
							text.Append('\n');
							lineHasText = false;
						}
						lastY = y;
					}
				}
				else if (token == "T*" || token == "'" || token == "\"")
				{
					if (lineHasText)
						text.Append('\n');
					lineHasText = false;
				}
				if (token == "Tj" || token == "TJ" || token == "'" || token == "\"")
				{
					foreach (string o in operands)
						if (o.StartsWith("(", StringComparison.Ordinal))
						{
							text.Append(o.Substring(1));
							lineHasText = true;
						}
				}
				if (char.IsLetter(token[0]) || token == "'" || token == "\"" || token == "T*")
					operands.Clear();
				else
					operands.Add(token);
			}
		}

		#endregion

		#region Word

		private const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

		internal static byte[] SaveDocx(Document d)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				Entry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
				Entry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
				StringWriter sw = new StringWriter();
				XmlWriterSettings xs = new XmlWriterSettings();
				xs.OmitXmlDeclaration = true;
				using (XmlWriter w = XmlWriter.Create(sw, xs))
				{
					w.WriteStartElement("w", "document", W);
					w.WriteStartElement("w", "body", W);
					int p = 0;
					do
					{
						int e = PlainParaEnd(d, p);
						ParagraphFormat pf = d.ParaAt(p);
						w.WriteStartElement("w", "p", W);
						if (pf.left != 0 || pf.right != 0 || pf.pageBreakBefore)
						{
							w.WriteStartElement("w", "pPr", W);
							if (pf.pageBreakBefore)
								w.WriteElementString("w", "pageBreakBefore", W, "");
							w.WriteStartElement("w", "ind", W);
							w.WriteAttributeString("w", "left", W, pf.left.ToString(IC));
							w.WriteAttributeString("w", "right", W, pf.right.ToString(IC));
							w.WriteEndElement();
							w.WriteEndElement();
						}
						for (int i = p; i < e; i++)
						{
							char c = d.T[i];
							if (Document.IsTerm(c) && c != Document.PB && !(c == Document.CE && !d.IsRowEnd(i)))
								break;
							CharFmt f = d.CF[i];
							w.WriteStartElement("w", "r", W);
							w.WriteStartElement("w", "rPr", W);
							w.WriteStartElement("w", "rFonts", W);
							w.WriteAttributeString("w", "ascii", W, f.Font);
							w.WriteAttributeString("w", "hAnsi", W, f.Font);
							w.WriteEndElement();
							if (f.Bold)
								w.WriteElementString("w", "b", W, "");
							if (f.Italic)
								w.WriteElementString("w", "i", W, "");
							if (f.Strike)
								w.WriteElementString("w", "strike", W, "");
							if (f.Underlined)
							{
								w.WriteStartElement("w", "u", W);
								w.WriteAttributeString("w", "val", W, "single");
								w.WriteEndElement();
							}
							w.WriteStartElement("w", "sz", W);
							w.WriteAttributeString("w", "val", W, (f.Size / 10).ToString(IC));
							w.WriteEndElement();
							w.WriteEndElement();
							if (c == '\t' || c == Document.CE)
								w.WriteElementString("w", "tab", W, "");
							else if (c == Document.LB || c == Document.PB)
							{
								w.WriteStartElement("w", "br", W);
								if (c == Document.PB)
									w.WriteAttributeString("w", "type", W, "page");
								w.WriteEndElement();
							}
							else
							{
								int j = i;
								while (j + 1 < e && d.CF[j + 1] == f && d.T[j + 1] >= ' ')
									j++;
								w.WriteStartElement("w", "t", W);
								w.WriteAttributeString("xml", "space", null, "preserve");
								w.WriteString(d.T.ToString(i, j - i + 1));
								w.WriteEndElement();
								i = j;
							}
							w.WriteEndElement();
						}
						w.WriteEndElement();
						p = e;
					}
					while (p < d.Length);
					Section s = d.Secs[0];
					w.WriteStartElement("w", "sectPr", W);
					w.WriteStartElement("w", "pgSz", W);
					w.WriteAttributeString("w", "w", W, s.W.ToString(IC));
					w.WriteAttributeString("w", "h", W, s.H.ToString(IC));
					w.WriteEndElement();
					w.WriteStartElement("w", "pgMar", W);
					// Only the first section's page size and margins are written, and the header,
					// footer and gutter values are fixed, whereas the library writes the settings
					// of every section.
					foreach (KeyValuePair<string, int> m in new[] { new KeyValuePair<string, int>("top", s.MT), new KeyValuePair<string, int>("right", s.MR), new KeyValuePair<string, int>("bottom", s.MB), new KeyValuePair<string, int>("left", s.ML), new KeyValuePair<string, int>("header", 567), new KeyValuePair<string, int>("footer", 567), new KeyValuePair<string, int>("gutter", 0) })
						w.WriteAttributeString("w", m.Key, W, m.Value.ToString(IC));
					w.WriteEndElement();
					w.WriteEndElement();
					w.WriteEndElement();
					w.WriteEndElement();
				}
				Entry(zip, "word/document.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n" + sw);
			}
			return ms.ToArray();
		}

		private static void Entry(ZipArchive zip, string name, string content)
		{
			using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
				w.Write(content);
		}

		/// <summary>
		/// Only the text, tabs and breaks of word/document.xml are read back. Formatting, tables,
		/// images, headers, footers and page setup are lost, which the library's .docx import
		/// keeps.
		/// </summary>
		internal static Document LoadDocx(byte[] data)
		{
			using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
			{
				ZipArchiveEntry entry = zip.GetEntry("word/document.xml");
				XmlDocument x = new XmlDocument();
				x.PreserveWhitespace = true;
				using (Stream s = entry.Open())
					x.Load(s);
				StringBuilder text = new StringBuilder();
				DocxText(x.DocumentElement, text);
				string t = text.ToString();
				return Plain(t.EndsWith("\n", StringComparison.Ordinal) ? t.Substring(0, t.Length - 1) : t);
			}
		}

		private static void DocxText(XmlNode node, StringBuilder text)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NamespaceURI != W)
					continue;
				switch (child.LocalName)
				{
					case "t":
						text.Append(child.InnerText);
						break;
					case "tab":
						text.Append('\t');
						break;
					case "br":
					case "cr":
						XmlElement e = (XmlElement)child;
						text.Append(e.GetAttribute("type", W) == "page" ? '\f' : '\v');
						break;
					case "p":
						DocxText(child, text);
						if (text.Length == 0 || text[text.Length - 1] != '\f')
							text.Append('\n');
						break;
					case "instrText":
					case "delText":
						break;
					default:
						DocxText(child, text);
						break;
				}
			}
		}

		/// <summary>Reads the text of a binary Word file by picking out its runs of UTF-16 or 8-bit text.</summary>
		internal static Document LoadDoc(byte[] data)
		{
			StringBuilder wide = new StringBuilder(), narrow = new StringBuilder(), run = new StringBuilder();
			Func<char, bool> texty = c => c >= ' ' && c != '\u007F' || c == '\r' || c == '\t' || c == '\f';
			for (int i = 0; i + 1 < data.Length; i += 2)
			{
				char c = (char)(data[i] | data[i + 1] << 8);
				if (texty(c) && c < '\uD800')
					run.Append(c);
				else
				{
					if (run.Length >= 6)
						wide.Append(run).Append('\r');
					run.Clear();
				}
			}
			run.Clear();
			foreach (byte b in data)
			{
				char c = (char)b;
				if (texty(c) && b < 0x80 || b >= 0xC0)
					run.Append(Ansi.GetString(new[] { b }));
				else
				{
					if (run.Length >= 20)
						narrow.Append(run).Append('\r');
					run.Clear();
				}
			}
			string text = (wide.Length >= narrow.Length ? wide : narrow).ToString().TrimEnd('\r');
			return Plain(text.Replace('\r', '\n'));
		}

		#endregion
	}
}
