// Stand-in for the word-processing library's visual TextControl (namespace TXTextControl): a WinForms control that
// shows the plain document model in a RichTextBox and lets a person type, select, cut/copy/paste and undo. Written
// from the callers in this repo; not the vendor's code.
//
// The box shows the document's text one character per text position (structure characters as line ends, cell ends
// as tabs, a table row's last one as a line end). A change typed in the box is taken over into the document as the difference between the old and the new
// text; a change made through the API redraws the box. The box's key and mouse events are passed on as this
// control's own events.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TXTextControl
{
	public class TextControl : Control
	{
		internal readonly Document Doc = new Document();
		private readonly RichTextBox box = new RichTextBox();
		private string shown = "";
		private bool syncing;
		private ViewMode viewMode = ViewMode.PrintLayout;
		private int zoom = 100;
		private readonly System.Collections.Generic.Stack<Document> undo = new System.Collections.Generic.Stack<Document>();
		private readonly System.Collections.Generic.Stack<Document> redo = new System.Collections.Generic.Stack<Document>();
		/// <summary>The document as it was after the last settled change (what Undo goes back to).</summary>
		private Document current;
		private bool burst, restoring;
		private int loads;

		/// <summary>The selection or the input position changed (by the user or through the API).</summary>
		public event EventHandler InputPositionChanged;

		public TextControl()
		{
			box.Dock = DockStyle.Fill;
			box.HideSelection = false;
			box.AcceptsTab = true;
			box.DetectUrls = false;
			box.BorderStyle = BorderStyle.None;
			Controls.Add(box);
			Doc.Changed = FromDocument;
			Doc.AskTableSize = Dialogs.AskTableSize;
			box.TextChanged += (s, e) => FromBox();
			box.SelectionChanged += (s, e) =>
			{
				if (syncing)
					return;
				Doc.SelStart = Math.Min(box.SelectionStart, Doc.Length);
				Doc.SelLength = Math.Min(box.SelectionLength, Doc.Length - Doc.SelStart);
				InputPositionChanged?.Invoke(this, EventArgs.Empty);
			};
			box.HandleCreated += (s, e) => BeginInvoke((Action)Refill);
			box.KeyDown += (s, e) => OnKeyDown(e);
			box.KeyUp += (s, e) => OnKeyUp(e);
			box.KeyPress += (s, e) => OnKeyPress(e);
			box.MouseDown += (s, e) => OnMouseDown(e);
			box.MouseUp += (s, e) => OnMouseUp(e);
			box.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
			box.Click += (s, e) => OnClick(e);
			box.Enter += (s, e) => OnEnter(e);
			box.Leave += (s, e) => OnLeave(e);
		}

		#region Keeping box and document together

		/// <summary>Takes the box's selection over into the document.</summary>
		private Document Pull()
		{
			if (!syncing && box.TextLength == Doc.Length)
			{
				Doc.SelStart = Math.Min(box.SelectionStart, Doc.Length);
				Doc.SelLength = Math.Min(box.SelectionLength, Doc.Length - Doc.SelStart);
			}
			return Doc;
		}

		/// <summary>Keeps the state before a change for Undo.</summary>
		private void Remember()
		{
			if (restoring)
				return;
			undo.Push(current ?? new Document());
			redo.Clear();
		}

		private void Settle()
		{
			current = Doc.Copy();
		}

		private void Restore(System.Collections.Generic.Stack<Document> from, System.Collections.Generic.Stack<Document> to)
		{
			if (from.Count == 0)
				return;
			to.Push(Doc.Copy());
			restoring = true;
			try
			{
				Doc.LoadAll(from.Pop());
			}
			finally
			{
				restoring = false;
			}
			Settle();
		}

		private string Display()
		{
			StringBuilder b = new StringBuilder(Doc.Length);
			for (int i = 0; i < Doc.Length; i++)
			{
				char c = Doc.T[i];
				b.Append(c == Document.CE && !Doc.IsRowEnd(i) ? '\t' : Document.IsTerm(c) || c == Document.LB ? '\n' : c);
			}
			return b.ToString();
		}

		private void FromDocument(bool text)
		{
			if (syncing)
				return;
			syncing = true;
			try
			{
				if (text)
				{
					// Undo and Redo load the kept state: that is no new document
					if (restoring)
						loads = Doc.LoadCount;
					else if (loads != Doc.LoadCount || current == null || current.Length == 0 && undo.Count == 0)
					{
						loads = Doc.LoadCount;
						undo.Clear();
						redo.Clear();
						Settle();
					}
					else if (!burst)
					{
						Remember();
						burst = true;
						if (IsHandleCreated)
							BeginInvoke((Action)(() =>
							{
								burst = false;
								Settle();
							}));
						else
						{
							burst = false;
							Settle();
						}
					}
					shown = Display();
					FillBox();
				}
				box.Select(Math.Min(Doc.SelStart, box.TextLength), Math.Min(Doc.SelLength, Math.Max(0, box.TextLength - Doc.SelStart)));
			}
			finally
			{
				syncing = false;
			}
			if (text)
				OnTextChanged(EventArgs.Empty);
			else
				InputPositionChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Fills the box run by run, each run typed in with its font and colours (a highlighted field with its highlight
		/// colour). Formatting the box's text afterwards leaves stale line positions in Mono's box (lines drawn over
		/// each other), and formatting set before the box has a window is dropped when it gets one.
		/// </summary>
		private void FillBox()
		{
			box.Clear();
			Color[] back = new Color[shown.Length];
			foreach (TextField field in Doc.All<TextField>())
			{
				if (field.HighlightMode == HighlightMode.Always)
					for (int k = field.Sp.S; k < field.Sp.S + field.Sp.L && k < back.Length; k++)
						back[k] = field.HighlightColor.IsEmpty ? Color.LightGray : field.HighlightColor;
			}
			int i = 0;
			while (i < shown.Length)
			{
				int j = i + 1;
				while (j < shown.Length && Doc.CF[j] == Doc.CF[i] && back[j] == back[i])
					j++;
				CharFmt f = Doc.CF[i];
				box.Select(box.TextLength, 0);
				try
				{
					FontStyle style = (f.Bold ? FontStyle.Bold : 0) | (f.Italic ? FontStyle.Italic : 0) | (f.Underlined ? FontStyle.Underline : 0) | (f.Strike ? FontStyle.Strikeout : 0);
					box.SelectionFont = new Font(f.Font, Math.Max(1f, f.Size * zoom / 2000f), style);
					box.SelectionColor = f.Fore.A > 0 ? f.Fore : Color.Black;
					box.SelectionBackColor = !back[i].IsEmpty ? back[i] : f.Back.A > 0 ? f.Back : box.BackColor;
				}
				catch (Exception)
				{
				}
				box.SelectedText = shown.Substring(i, j - i);
				i = j;
			}
		}

		/// <summary>Fills the box again once it has a window (see FillBox).</summary>
		private void Refill()
		{
			if (syncing)
				return;
			syncing = true;
			try
			{
				FillBox();
				box.Select(Math.Min(Doc.SelStart, box.TextLength), Math.Min(Doc.SelLength, Math.Max(0, box.TextLength - Doc.SelStart)));
			}
			finally
			{
				syncing = false;
			}
		}

		private void FromBox()
		{
			if (syncing)
				return;
			string now = box.Text.Replace("\r\n", "\n").Replace('\r', '\n');
			if (now == shown)
				return;
			int p = 0;
			while (p < now.Length && p < shown.Length && now[p] == shown[p])
				p++;
			int q = 0;
			while (q < now.Length - p && q < shown.Length - p && now[now.Length - 1 - q] == shown[shown.Length - 1 - q])
				q++;
			Remember();
			syncing = true;
			try
			{
				Doc.Delete(p, shown.Length - p - q);
				Doc.InsertPlain(p, now.Substring(p, now.Length - p - q));
				Doc.SelStart = Math.Min(box.SelectionStart, Doc.Length);
				Doc.SelLength = 0;
			}
			finally
			{
				syncing = false;
			}
			shown = now;
			Settle();
			if (Display() != now)
				FromDocument(true);
			else
			{
				// Mono's box leaves parts of a changed line with tabs undrawn
				box.Invalidate();
				OnTextChanged(EventArgs.Empty);
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			box.Focus();
		}

		#endregion

		#region Document

		public void Save(string path, StreamType streamType, SaveSettings saveSettings)
		{
			Formats.SaveFile(Doc, path, streamType, saveSettings);
		}

		public void Save(out byte[] data, BinaryStreamType binaryStreamType, SaveSettings saveSettings)
		{
			data = Formats.SaveInternal(Doc, saveSettings);
		}

		public Selection Selection { get { return Pull().Sel; } }

		public void SelectAll()
		{
			Doc.SetSel(0, Doc.Length);
		}

		public InputPosition InputPosition { get { return InputPosition.Get(Pull()); } }
		public TextFieldCollection TextFields { get { return new TextFieldCollection(Pull()); } }
		public ImageCollection Images { get { return new ImageCollection(Pull()); } }
		public SectionCollection Sections { get { return new SectionCollection(Pull()); } }
		public TableCollection Tables { get { return new TableCollection(Pull()); } }

		public PageCollection GetPages()
		{
			return new PageCollection(Doc);
		}

		/// <summary>Sets the page size of all sections (in PageUnit).</summary>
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

		public override string Text
		{
			get { return Doc.Ext(0, Doc.Length); }
			set
			{
				Doc.SetSel(0, Doc.Length);
				Doc.ReplaceSel(value ?? "");
			}
		}

		#endregion

		#region Editing

		public bool CanCopy { get { return box.SelectionLength > 0; } }

		public bool CanPaste
		{
			get
			{
				try
				{
					return Clipboard.ContainsText();
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public bool CanUndo { get { return undo.Count > 0; } }
		public bool CanRedo { get { return redo.Count > 0; } }
		/// <summary>Whether control characters are to be shown (kept as a setting).</summary>
		public bool ControlChars { get; set; }
		public ViewMode ViewMode { get { return viewMode; } set { viewMode = value; } }

		/// <summary>Zoom in percent.</summary>
		public int ZoomFactor
		{
			get { return zoom; }
			set
			{
				// Mono's box does not draw its own zoom; the runs are filled in again in zoomed fonts
				zoom = Math.Max(10, Math.Min(400, value));
				Refill();
			}
		}

		public void Copy()
		{
			box.Copy();
		}

		public void Cut()
		{
			box.Cut();
		}

		public void Paste()
		{
			if (CanPaste)
				box.SelectedText = Clipboard.GetText();
		}

		public void Undo()
		{
			Restore(undo, redo);
		}

		public void Redo()
		{
			Restore(redo, undo);
		}

		#endregion

		#region Dialogs

		public void Find()
		{
			Dialogs.Find(this, Pull(), false);
		}

		public void Replace()
		{
			Dialogs.Find(this, Pull(), true);
		}

		public DialogResult FontDialog()
		{
			using (System.Windows.Forms.FontDialog dialog = new System.Windows.Forms.FontDialog())
			{
				CharFmt f = Pull().SelFmt;
				dialog.ShowColor = true;
				dialog.Color = f.Fore.A > 0 ? f.Fore : Color.Black;
				try
				{
					FontStyle style = (f.Bold ? FontStyle.Bold : 0) | (f.Italic ? FontStyle.Italic : 0) | (f.Underlined ? FontStyle.Underline : 0) | (f.Strike ? FontStyle.Strikeout : 0);
					dialog.Font = new Font(f.Font, f.Size / 20f, style);
				}
				catch (Exception)
				{
				}
				DialogResult result = dialog.ShowDialog(FindForm());
				if (result == DialogResult.OK)
				{
					Font font = dialog.Font;
					Color color = dialog.Color;
					Doc.ApplyFmt(c =>
					{
						c.Font = font.Name;
						c.Size = (int)Math.Round(font.SizeInPoints * 20);
						c.Bold = font.Bold;
						c.Italic = font.Italic;
						c.Underline = font.Underline ? FontUnderlineStyle.ContinuousUnderline : FontUnderlineStyle.None;
						c.Strike = font.Strikeout;
						c.Fore = color;
					});
				}
				return result;
			}
		}

		public DialogResult ParagraphFormatDialog()
		{
			return Dialogs.Paragraph(this, Pull());
		}

		public DialogResult TabDialog()
		{
			return Dialogs.Tabs(this, Pull());
		}

		public DialogResult TableFormatDialog()
		{
			return Dialogs.TableFormat(this, Pull());
		}

		public DialogResult ImageAttributesDialog()
		{
			return Dialogs.ImageAttributes(this, Pull());
		}

		public void AddSymbolDialog()
		{
			Dialogs.Symbol(this, Pull());
		}

		#endregion
	}
}
