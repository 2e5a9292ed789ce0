/*
 * Prints a ServerTextControl document page by page through the PrintDocument events of
 * System.Drawing.Printing. The constructor records the duplex mode, the orientation (landscape
 * when the page is wider than high) and the original left and right margins. Print normalises the
 * page range, attaches QueryPageSettings to choose the paper tray and PrintPage to mirror margins
 * and render each page, then runs the print job. The page field is the shared cursor: Print sets
 * it, PrintPage advances it, and QueryPageSettings reads it. Progress reporting and cancellation
 * default to implementations that do nothing.
 */
using System;
using System.Drawing.Printing;
using TXTextControl;
using log4net;
using TextControl.TPREdit.Config;

#pragma warning disable 1591

namespace TextControl.TPREdit.Print {
	internal class Printing {
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(Printing));

		private ServerTextControl textControl;
		private PrinterSettings printerSettings;
		private Duplex duplex;
		private int page = 1;
		private bool landscape = false;
		private double marginLeft = 0;
		private double marginRight = 0;

		private IStatusAdapter statusAdapter = null;
		private ICancellation cancellation = null;

		public Printing(ServerTextControl textControl, PrinterSettings printerSettings) {
			this.textControl = textControl;
			this.printerSettings = printerSettings;
			this.duplex = printerSettings.Duplex;
			this.landscape = this.textControl.PageSize.Height < this.textControl.PageSize.Width;
			// PrintPage rewrites the control's margins for each page, so the originals are kept
			// here to swap between.
			this.marginLeft = textControl.PageMargins.Left;
			this.marginRight = textControl.PageMargins.Right;
			this.cancellation = new NoCancellation ();
			this.statusAdapter = new NoStatusAdapter ();
		}
		public IStatusAdapter StatusAdapter {
			get {
				return statusAdapter;
			}
			set {
				this.statusAdapter = value;
			}
		}
		public ICancellation Cancellation {
			get {
				return cancellation;
			}
			set {
				this.cancellation = value;
			}
		}
		/// <summary>
		/// Modifies the caller's PrinterSettings. A FromPage of 0 or less becomes 1, and a ToPage
		/// of 0 or beyond the page count becomes the last page; for a 10-page document, 0..0
		/// becomes 1..10. A range with FromPage after ToPage, such as 5..3, prints nothing.
		/// </summary>
		public void Print() {
			if (printerSettings.FromPage <= 0) printerSettings.FromPage = 1;
			if (printerSettings.ToPage == 0 || printerSettings.ToPage > textControl.Pages) printerSettings.ToPage = textControl.Pages;
			this.page = printerSettings.FromPage;
			if (printerSettings.FromPage <= printerSettings.ToPage) { 		
				PrintDocument printDocument = new PrintDocument();
				printDocument.PrinterSettings = printerSettings;
				// Shares the printer's default page settings, so setting Landscape here also
				// changes printerSettings.DefaultPageSettings.
				printDocument.DefaultPageSettings = printerSettings.DefaultPageSettings;
				printDocument.DefaultPageSettings.Landscape = landscape;
				PrintPageEventHandler printPageEventHandler = new PrintPageEventHandler(PrintPage);
				QueryPageSettingsEventHandler queryPageSettingsEventHandler = new QueryPageSettingsEventHandler(QueryPageSettings);
				printDocument.PrintPage += printPageEventHandler;
				printDocument.QueryPageSettings += queryPageSettingsEventHandler;
				LOGGER.DebugFormat("Drucke Seite {1} bis {2} auf {0}", printerSettings.PrinterName, printerSettings.FromPage, printerSettings.ToPage);
				printDocument.Print ();
				printDocument.PrintPage -= printPageEventHandler;
				printDocument.QueryPageSettings -= queryPageSettingsEventHandler;
			}
		}
		/// <summary>
		/// Runs before each page, with page holding the page about to print. Index 0 is the first
		/// printed page, not necessarily document page 1, and it takes the first-page tray; later
		/// pages take the other tray. With no matching tray, the settings are left unchanged.
		/// Progress uses integer percent: for pages 3..6, page 4 gives 2*100/4 = 50.
		/// </summary>
		private void QueryPageSettings(object sender, QueryPageSettingsEventArgs args) {
			try {
				int index = page - printerSettings.FromPage;
				if (index == 0) {
					// 1. Seite
					PaperSource pSource = GetPaperSource(printerSettings, RuntimeConfig.Instance.paperSource);
					if (pSource != null) {
						args.PageSettings.PaperSource = pSource;
						args.PageSettings.PrinterSettings.Duplex = this.duplex;
						LOGGER.DebugFormat("Drucken Seite {0}, Schacht: {1} ({2}), Duplex: {3}", page, pSource.SourceName, pSource.RawKind, args.PageSettings.PrinterSettings.Duplex.ToString());
					}
				} else {
					// alle weitere Seiten
					PaperSource pSource = GetPaperSource(printerSettings, RuntimeConfig.Instance.paperSourceN);
					if (pSource != null) {
						args.PageSettings.PaperSource = pSource;
						args.PageSettings.PrinterSettings.Duplex = this.duplex;
						LOGGER.DebugFormat("Drucken Seite {0}, Schacht: {1} ({2}), Duplex: {3}", page, pSource.SourceName, pSource.RawKind, args.PageSettings.PrinterSettings.Duplex.ToString());
					}
				}
				statusAdapter.printProgress((index + 1) * 100 / (printerSettings.ToPage - printerSettings.FromPage + 1), "Drucken Seite " + (index + 1).ToString());
			} catch (Exception ex) {
				throw ex;
			}
		}
		/// <summary>
		/// In duplex, odd indexes relative to FromPage swap left and right margins, and even
		/// indexes restore them. With margins 20/10, index 1 prints with left 10 and right 20.
		/// Printing continues only while no cancellation is pending and the next page is within
		/// both ToPage and the document.
		/// </summary>
		private void PrintPage(object sender, PrintPageEventArgs args) {
			try {
				int index = page - printerSettings.FromPage;
				// Bemerkung: eigentlich soll der RAND umgedreht werden, logisch gesehen müßte der INNEN
				// umgedreht werden - beim gesamten Dokument geht das gleichz. auf und außen, deshalb 
				// nur innen umdrehen
				if (printerSettings.Duplex != Duplex.Simplex) {
					textControl.PageMargins.Left = index % 2 == 1 ? marginRight : marginLeft;
					textControl.PageMargins.Right = index % 2 == 1 ? marginLeft : marginRight;
				}
				LOGGER.DebugFormat("Seite {0} drucken ({1}/{2})", page, textControl.PageMargins.Left, textControl.PageMargins.Right);
				args.PageSettings.Landscape = landscape;
				textControl.Print (page, args);
				page++;
				// falls weitere Seiten folgen, diese drucken
				args.HasMorePages = !this.cancellation.IsCancellationPending() && (page <= printerSettings.ToPage && page <= textControl.Pages);
			} catch (Exception ex) {
				throw ex;
			}
		}
		/// <summary>
		/// A negative source returns null without a warning. Otherwise the first tray whose RawKind
		/// equals source is returned, and an unknown value logs a warning and returns null.
		/// </summary>
		public static PaperSource GetPaperSource(PrinterSettings printerSettings, int source) {
			PaperSource paperSource = null;
			if (source >= 0) {
				foreach (PaperSource pSource in printerSettings.PaperSources) {
					if (pSource.RawKind == source) {
						paperSource = pSource;
						break;
					}
				}
				if (paperSource == null) {
					LOGGER.WarnFormat("Unbekannter Schacht {0} für Drucker {1}", source, printerSettings.PrinterName);
				}
			}
			return paperSource;
		}
	}
}
