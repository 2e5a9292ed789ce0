using System;
using System.Windows.Forms;
using log4net;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Inhalt eines Reiters des Hauptfensters: ein Textcontrol für einen Textbaustein, die Gesamtansicht
	/// oder die Vorschau. Aktionen des Benutzers werden an den IReportControlHandler weitergegeben.
	/// </summary>
	public class ReportControl : UserControl
	{
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(ReportControl));

		private TXTextControl.TextControl textControl;
		private TXTextControl.TextField currentTextField = null;
		private TXTextControl.Image selectedImage = null;
		private TXTextControl.Table selectedTable = null;
		private bool readOnly = false;
		// Set while SetData loads a document, so loading is not reported as a change.
		private bool loading = false;

		public ReportControl()
		{
			this.textControl = new TXTextControl.TextControl();
			this.textControl.Dock = DockStyle.Fill;
			this.textControl.TextChanged += new EventHandler(this.textControl_TextChanged);
			this.textControl.KeyDown += new KeyEventHandler(this.textControl_KeyDown);
			this.textControl.KeyPress += new KeyPressEventHandler(this.textControl_KeyPress);
			this.textControl.InputPositionChanged += new EventHandler(this.textControl_InputPositionChanged);
			this.textControl.MouseDoubleClick += new MouseEventHandler(this.textControl_MouseDoubleClick);
			this.Controls.Add(this.textControl);
		}

		public TXTextControl.TextControl TextControl
		{
			get { return this.textControl; }
		}

		public ReportControlType Type { get; set; }

		/// <summary>
		/// Name des Textbausteins bzw. "Gesamt" oder "Vorschau".
		/// </summary>
		public string ControlName { get; set; }

		/// <summary>
		/// Anzahl der Abschnitte der Gesamtansicht nach dem Laden (0 bei anderen Ansichten). Ändert eine
		/// Bearbeitung die Anzahl, wird sie vom Handler rückgängig gemacht.
		/// </summary>
		public int FixedSectionCount { get; private set; }

		public IReportControlHandler ReportControlHandler { get; set; }

		/// <summary>
		/// Das Bild an der Eingabeposition, sonst null.
		/// </summary>
		public TXTextControl.Image SelectedImage
		{
			get { return this.selectedImage; }
		}

		/// <summary>
		/// Liefert das Dokument im internen Format.
		/// </summary>
		public byte[] GetData()
		{
			return TextControlUtils.GetData(this.ControlName, this.textControl, null);
		}

		/// <summary>
		/// Ersetzt das Dokument durch die Daten im internen Format (null leert es).
		/// </summary>
		public void SetData(byte[] data)
		{
			this.loading = true;
			try
			{
				this.textControl.SelectAll();
				TextControlUtils.SetData(this.ControlName, this.textControl.Selection, data, null);
				this.textControl.Selection.Start = 0;
				this.textControl.Selection.Length = 0;
				this.FixedSectionCount = this.Type == ReportControlType.OverallView ? this.textControl.Sections.Count : 0;
				this.currentTextField = null;
				this.selectedImage = null;
				this.selectedTable = null;
			}
			finally
			{
				this.loading = false;
			}
			LOGGER.DebugFormat("SetData: {0}, {1} Bytes", this.ControlName, data != null ? data.Length : 0);
		}

		/// <summary>
		/// Schreibschutz: Text kann dann nur noch gelesen, markiert und kopiert werden.
		/// </summary>
		public void SetReadOnly(bool readOnly)
		{
			this.readOnly = readOnly;
		}

		/// <summary>
		/// Liefert die Nummer der Seite an der Eingabeposition (ab 1), -1 ohne Seiten.
		/// </summary>
		public int GetCurrentPage()
		{
			int position = this.textControl.InputPosition.TextPosition;
			int pageNumber = -1;
			foreach (TXTextControl.Page page in this.textControl.GetPages())
			{
				// Page.Start is 1-based, the input position 0-based; the last page also takes the end.
				if (pageNumber < 0 || position >= page.Start - 1)
				{
					pageNumber = page.Number;
				}
			}
			return pageNumber;
		}

		/// <summary>
		/// Ermittelt Textfeld, Bild und Tabelle an der Eingabeposition und meldet Änderungen an den Handler.
		/// </summary>
		private void UpdateSelection()
		{
			int start = this.textControl.Selection.Start;
			int end = start + this.textControl.Selection.Length;

			TXTextControl.TextField textField = null;
			foreach (TXTextControl.TextField field in this.textControl.TextFields)
			{
				// TextField.Start is 1-based, the selection 0-based.
				if (start >= field.Start - 1 && start < field.Start - 1 + field.Length)
				{
					textField = field;
				}
			}
			TXTextControl.Image image = null;
			foreach (TXTextControl.Image item in this.textControl.Images)
			{
				if (item.TextPosition - 1 >= start && item.TextPosition - 1 <= end)
				{
					image = item;
				}
			}
			TXTextControl.Table table = this.textControl.Tables.GetItem();

			IReportControlHandler handler = this.ReportControlHandler;
			if (textField != this.currentTextField)
			{
				TXTextControl.TextField oldTextField = this.currentTextField;
				this.currentTextField = textField;
				if (handler != null)
				{
					if (oldTextField != null)
					{
						handler.TextFieldLeft(this, oldTextField);
					}
					if (textField != null)
					{
						handler.TextFieldEntered(this, textField);
					}
					handler.TextFieldSelected(this, textField);
				}
			}
			if (image != this.selectedImage)
			{
				this.selectedImage = image;
				if (handler != null)
				{
					handler.ImageSelected(this, image);
				}
			}
			if (table != this.selectedTable)
			{
				this.selectedTable = table;
				if (handler != null)
				{
					handler.TableSelected(this, table);
				}
			}
		}

		private void PositionChanged()
		{
			UpdateSelection();
			if (this.ReportControlHandler != null)
			{
				this.ReportControlHandler.TextControlPositionChanged(this);
			}
		}

		private void textControl_TextChanged(object sender, EventArgs e)
		{
			if (this.loading)
			{
				return;
			}
			if (this.ReportControlHandler != null)
			{
				this.ReportControlHandler.TextControlChanged(this);
			}
			UpdateSelection();
		}

		private void textControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (!this.readOnly)
			{
				return;
			}
			// Read-only: only moving, selecting and copying pass.
			switch (e.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Home:
				case Keys.End:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.ShiftKey:
				case Keys.ControlKey:
				case Keys.Menu:
				case Keys.Escape:
					return;
				case Keys.C:
				case Keys.A:
				case Keys.Insert:
					if (e.Control && !e.Shift)
					{
						return;
					}
					break;
			}
			e.SuppressKeyPress = true;
		}

		private void textControl_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (this.readOnly)
			{
				e.Handled = true;
			}
		}

		private void textControl_InputPositionChanged(object sender, EventArgs e)
		{
			if (!this.loading)
			{
				PositionChanged();
			}
		}

		/// <summary>
		/// Doppelklick auf ein Textfeld bearbeitet dessen Feldoptionen, auf ein Bild öffnet die Eigenschaften.
		/// </summary>
		private void textControl_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			UpdateSelection();
			if (this.ReportControlHandler == null)
			{
				return;
			}
			if (this.currentTextField != null)
			{
				this.ReportControlHandler.EditFieldOptions(this, this.currentTextField);
			}
			else if (this.selectedImage != null)
			{
				this.ReportControlHandler.ViewProperties(this);
			}
		}
	}
}
