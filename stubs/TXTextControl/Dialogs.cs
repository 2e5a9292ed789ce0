// Stand-in for the word-processing library's built-in dialogs (namespace TXTextControl): small WinForms dialogs that
// apply what is chosen to the selection. Written from the callers in this repo; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace TXTextControl
{
	/// <summary>
	/// Each dialog is built in this stub from a small Box form. It reads the current values from
	/// the Document and shows lengths in millimetres, converting with 1440/25.4 twips per
	/// millimetre (1 mm ≈ 56.7 twips). On OK it writes the values back and calls Notify. Paragraph
	/// formats go to the selection's ParagraphFormat, and table and image settings go to the
	/// objects themselves. The paragraph dialog offers only indents and page-break options. It has
	/// no alignment or line spacing, unlike TX Text Control's paragraph dialog.
	/// </summary>
	internal static class Dialogs
	{
		private const double Mm = 1440.0 / 25.4;

		/// <summary>A dialog with labelled fields in a grid and a row of buttons.</summary>
		private class Box : Form
		{
			private readonly TableLayoutPanel grid = new TableLayoutPanel();
			private readonly FlowLayoutPanel buttons = new FlowLayoutPanel();

			internal Box(string title)
			{
				Text = title;
				FormBorderStyle = FormBorderStyle.FixedDialog;
				MinimizeBox = false;
				MaximizeBox = false;
				ShowInTaskbar = false;
				StartPosition = FormStartPosition.CenterParent;
				grid.ColumnCount = 2;
				grid.AutoSize = true;
				grid.Padding = new Padding(8);
				buttons.AutoSize = true;
				buttons.FlowDirection = FlowDirection.RightToLeft;
				buttons.Padding = new Padding(8);
				Controls.Add(grid);
				Controls.Add(buttons);
			}

			protected override void OnLoad(EventArgs e)
			{
				System.Drawing.Size g = grid.GetPreferredSize(System.Drawing.Size.Empty);
				System.Drawing.Size b = buttons.GetPreferredSize(System.Drawing.Size.Empty);
				int width = Math.Max(g.Width, b.Width);
				grid.SetBounds(0, 0, width, g.Height);
				buttons.SetBounds(0, g.Height, width, b.Height);
				ClientSize = new System.Drawing.Size(width, g.Height + b.Height);
				base.OnLoad(e);
			}

			internal T Add<T>(string label, T control) where T : Control
			{
				Label l = new Label();
				l.Text = label;
				l.AutoSize = true;
				l.Anchor = AnchorStyles.Left;
				grid.Controls.Add(l);
				if (control is TextBox || control is NumericUpDown)
					control.Width = 220;
				grid.Controls.Add(control);
				return control;
			}

			internal Button Button(string text, DialogResult result, EventHandler click)
			{
				Button b = new Button();
				b.Text = text;
				b.AutoSize = true;
				b.DialogResult = result;
				if (click != null)
					b.Click += click;
				buttons.Controls.Add(b);
				if (result == DialogResult.OK)
					AcceptButton = b;
				if (result == DialogResult.Cancel)
					CancelButton = b;
				return b;
			}

			internal void OkCancel()
			{
				Button("Abbrechen", DialogResult.Cancel, null);
				Button("OK", DialogResult.OK, null);
			}
		}

		private static NumericUpDown Number(double value, double min, double max, int decimals)
		{
			NumericUpDown n = new NumericUpDown();
			n.DecimalPlaces = decimals;
			n.Minimum = (decimal)min;
			n.Maximum = (decimal)max;
			n.Value = (decimal)Math.Max(min, Math.Min(max, value));
			return n;
		}

		private static TextBox TextBox(string text)
		{
			TextBox t = new TextBox();
			t.Text = text;
			return t;
		}

		private static CheckBox Check(bool value)
		{
			CheckBox c = new CheckBox();
			c.Checked = value;
			c.AutoSize = true;
			return c;
		}

		private static double ToMm(int twips)
		{
			return Math.Round(twips / Mm, 1);
		}

		private static int ToTwips(decimal mm)
		{
			return (int)Math.Round((double)mm * Mm);
		}

		/// <summary>Numbers in millimetres separated by ';' (a trailing R marks a right tab).</summary>
		private static List<KeyValuePair<int, bool>> ParseList(string text)
		{
			List<KeyValuePair<int, bool>> l = new List<KeyValuePair<int, bool>>();
			foreach (string part in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string p = part.Trim();
				bool right = p.EndsWith("R", StringComparison.OrdinalIgnoreCase);
				double mm;
				if (double.TryParse(p.TrimEnd('R', 'r').Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out mm) && mm > 0)
					l.Add(new KeyValuePair<int, bool>((int)Math.Round(mm * Mm), right));
			}
			return l;
		}

		internal static bool AskTableSize(ref int rows, ref int cols)
		{
			using (Box b = new Box("Tabelle einfügen"))
			{
				NumericUpDown r = b.Add("Zeilen:", Number(rows, 1, 100, 0));
				NumericUpDown c = b.Add("Spalten:", Number(cols, 1, 20, 0));
				b.OkCancel();
				if (b.ShowDialog() != DialogResult.OK)
					return false;
				rows = (int)r.Value;
				cols = (int)c.Value;
				return true;
			}
		}

		internal static DialogResult Paragraph(Control owner, Document d)
		{
			ParagraphFormat current = d.ParaAt(d.SelStart);
			using (Box b = new Box("Absatz"))
			{
				NumericUpDown left = b.Add("Einzug links (mm):", Number(ToMm(current.left), -100, 500, 1));
				NumericUpDown right = b.Add("Einzug rechts (mm):", Number(ToMm(current.right), -100, 500, 1));
				NumericUpDown hanging = b.Add("Hängender Einzug (mm):", Number(ToMm(current.hanging), -100, 500, 1));
				CheckBox pageBreak = b.Add("Seitenumbruch oberhalb", Check(current.pageBreakBefore));
				CheckBox keepLines = b.Add("Diesen Absatz nicht trennen", Check(current.keepLines));
				CheckBox keepNext = b.Add("Nicht vom nächsten Absatz trennen", Check(current.keepNext));
				b.OkCancel();
				DialogResult result = b.ShowDialog(owner.FindForm());
				if (result == DialogResult.OK)
				{
					ParagraphFormat p = d.Sel.ParagraphFormat;
					p.LeftIndent = ToTwips(left.Value);
					p.RightIndent = ToTwips(right.Value);
					p.HangingIndent = ToTwips(hanging.Value);
					p.PageBreakBefore = pageBreak.Checked;
					p.KeepLinesTogether = keepLines.Checked;
					p.KeepWithNext = keepNext.Checked;
					d.Notify(true);
				}
				return result;
			}
		}

		internal static DialogResult Tabs(Control owner, Document d)
		{
			ParagraphFormat current = d.ParaAt(d.SelStart);
			List<string> parts = new List<string>();
			for (int i = 0; i < current.tabs.Length; i++)
				if (current.tabs[i] > 0)
					parts.Add(ToMm(current.tabs[i]).ToString(CultureInfo.InvariantCulture) + (current.TabTypeAt(i) == TabType.RightTab ? "R" : ""));
			using (Box b = new Box("Tabulatoren"))
			{
				TextBox tabs = b.Add("Tabstopps (mm, ';' getrennt, R = rechtsbündig):", TextBox(string.Join("; ", parts)));
				b.OkCancel();
				DialogResult result = b.ShowDialog(owner.FindForm());
				if (result == DialogResult.OK)
				{
					List<KeyValuePair<int, bool>> l = ParseList(tabs.Text);
					l.Sort((x, y) => x.Key.CompareTo(y.Key));
					ParagraphFormat p = d.Sel.ParagraphFormat;
					p.TabPositions = l.ConvertAll(x => x.Key).ToArray();
					p.TabTypes = l.ConvertAll(x => x.Value ? TabType.RightTab : TabType.LeftTab).ToArray();
					d.Notify(true);
				}
				return result;
			}
		}

		internal static DialogResult TableFormat(Control owner, Document d)
		{
			Table t = d.TableAt(d.SelStart);
			if (t == null)
				return DialogResult.Cancel;
			using (Box b = new Box("Tabelle"))
			{
				TextBox widths = b.Add("Spaltenbreiten (mm, ';' getrennt):", TextBox(string.Join("; ", t.W.ConvertAll(w => ToMm(w).ToString(CultureInfo.InvariantCulture)))));
				NumericUpDown indent = b.Add("Einzug links (mm):", Number(ToMm(t.Pos.Count > 0 ? t.Pos[0] : 0), -100, 500, 1));
				b.OkCancel();
				DialogResult result = b.ShowDialog(owner.FindForm());
				if (result == DialogResult.OK)
				{
					List<KeyValuePair<int, bool>> l = ParseList(widths.Text);
					int x = ToTwips(indent.Value);
					for (int c = 0; c < t.ColCount; c++)
					{
						if (c < l.Count)
							t.W[c] = l[c].Key;
						t.Pos[c] = x;
						x += t.W[c];
					}
					d.Notify(true);
				}
				return result;
			}
		}

		internal static DialogResult ImageAttributes(Control owner, Document d)
		{
			Image image = null;
			foreach (Image i in d.All<Image>())
				if (image == null || i.Sp.S >= d.SelStart && i.Sp.S <= d.Caret)
					image = i;
			if (image == null)
			{
				MessageBox.Show(owner.FindForm(), "Es ist kein Bild vorhanden.", "Bild", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return DialogResult.Cancel;
			}
			using (Box b = new Box("Bild"))
			{
				TextBox name = b.Add("Name:", TextBox(image.Name));
				NumericUpDown hs = b.Add("Breite (%):", Number(image.HorizontalScaling, 1, 1000, 0));
				NumericUpDown vs = b.Add("Höhe (%):", Number(image.VerticalScaling, 1, 1000, 0));
				NumericUpDown x = b.Add("Position X (mm):", Number(ToMm(image.Location.X), -1000, 1000, 1));
				NumericUpDown y = b.Add("Position Y (mm):", Number(ToMm(image.Location.Y), -1000, 1000, 1));
				b.OkCancel();
				DialogResult result = b.ShowDialog(owner.FindForm());
				if (result == DialogResult.OK)
				{
					image.Name = name.Text;
					image.HorizontalScaling = (int)hs.Value;
					image.VerticalScaling = (int)vs.Value;
					image.Location = new System.Drawing.Point(ToTwips(x.Value), ToTwips(y.Value));
					d.Notify(false);
				}
				return result;
			}
		}

		internal static void Symbol(Control owner, Document d)
		{
			const string symbols = "€£¥©®™§¶°±×÷¹²³¼½¾µ•·–—…‰‹›«»„“”‚‘’←↑→↓↔⇒≈≠≤≥∞√∑∏∆Ωαβγδπσ✓✗☐☑★☆♦♣♥♠";
			using (Box b = new Box("Symbol einfügen"))
			{
				FlowLayoutPanel panel = new FlowLayoutPanel();
				panel.Width = 12 * 34;
				panel.Height = (symbols.Length / 12 + 1) * 34;
				foreach (char c in symbols)
				{
					Button s = new Button();
					s.Text = c.ToString();
					s.Width = 30;
					s.Height = 30;
					s.Click += (o, e) =>
					{
						d.ReplaceSel(((Button)o).Text);
						b.DialogResult = DialogResult.OK;
					};
					panel.Controls.Add(s);
				}
				b.Add("", panel);
				b.Button("Schließen", DialogResult.Cancel, null);
				b.ShowDialog(owner.FindForm());
			}
		}

		internal static void Find(Control owner, Document d, bool replace)
		{
			using (Box b = new Box(replace ? "Ersetzen" : "Suchen"))
			{
				TextBox what = b.Add("Suchen nach:", TextBox(d.Ext(d.SelStart, d.SelLength)));
				TextBox with = replace ? b.Add("Ersetzen durch:", TextBox("")) : null;
				CheckBox matchCase = b.Add("Groß-/Kleinschreibung beachten", Check(false));
				b.Button("Schließen", DialogResult.Cancel, null);
				if (replace)
				{
					b.Button("Alle ersetzen", DialogResult.None, (o, e) =>
					{
						int n = d.ReplaceAll(what.Text, with.Text, matchCase.Checked);
						MessageBox.Show(b, n + " Stelle(n) ersetzt.", b.Text);
					});
					b.Button("Ersetzen", DialogResult.None, (o, e) =>
					{
						if (string.Equals(d.Ext(d.SelStart, d.SelLength), what.Text, matchCase.Checked ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
							d.ReplaceSel(with.Text);
						if (!d.Find(what.Text, matchCase.Checked, true))
							MessageBox.Show(b, "Der Suchtext wurde nicht gefunden.", b.Text);
					});
				}
				b.Button("Weitersuchen", DialogResult.None, (o, e) =>
				{
					if (!d.Find(what.Text, matchCase.Checked, true))
						MessageBox.Show(b, "Der Suchtext wurde nicht gefunden.", b.Text);
				});
				b.ShowDialog(owner.FindForm());
			}
		}
	}
}
