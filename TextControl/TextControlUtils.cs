/*
 * Static helpers around TX Text Control that move documents between controls and byte arrays or
 * files, choosing the file format from the extension. They also fit page size and margins from an
 * Xml.Page, apply an Xml.Font to a selection, swap "!TBMLOGO" image placeholders for a scaled logo
 * bitmap, and re-anchor page-fixed images. Most methods report failures by logging and appending
 * to an errors list, then return false or null instead of throwing. The load methods for ".tx4"
 * files get bytes from TX4.GetContent and then call AdjustPage with the page it filled. The static
 * ensureTXbyRTF flag is shared by every caller in the process and decides whether TX content is
 * round-tripped through RTF.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using TextControl.Xml;
using TXTextControl;

namespace TextControl
{

	/// <summary>
	/// Abstract with only static members, so it is used through the class name and never
	/// instantiated.
	/// </summary>
	public abstract class TextControlUtils
	{

		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(TextControlUtils));

		/// <summary>
		/// Process-wide switch over ensureTXbyRTF; changing it affects every later call from any
		/// caller.
		/// </summary>
		public static bool EnsureTXbyRTF
		{
			get
			{
				return ensureTXbyRTF;
			}
			set
			{
				ensureTXbyRTF = value;
			}
		}
		/// <summary>
		/// Defaults to true. It is read only by LoadSelectionFromFile for TextControl and by
		/// LoadFromFile. When true, ".tx" and ".tx4" content is saved to an RTF string and loaded
		/// again from it before it reaches the target.
		/// </summary>
		private static bool ensureTXbyRTF = true;

		//
		//
		// Methoden zum Fehlerhafte Laden des Textcontrols abfangen
		//
		//

		public static void SetData(string controlName, ServerTextControl textControl, byte[] data, List<string> errors)
		{
			// With a non-null errors list, a failure is logged and recorded, and the control is
			// left in whatever state Load reached. With a null list the exception is rethrown.
			try
			{
				// A null or zero-length array clears the control instead of calling Load.
				if (data != null && data.Length > 0)
				{
					LoadSettings settings = new LoadSettings();
					// Automatic lets the control work out the application field format from the
					// data rather than forcing one.
					settings.ApplicationFieldFormat = ApplicationFieldFormat.Automatic;
					textControl.Load(data, BinaryStreamType.InternalUnicodeFormat, settings);
				}
				else
					textControl.Text = "";
			}
			catch (Exception ex)
			{
				// The message carries the control name, the exception text and the stack trace, so
				// the entry in errors can be traced without the log.
				String msg = controlName + ": Fehler beim Laden des Dokuments!\n" + ex.Message + "\n" + ex.StackTrace.ToString();
				LOGGER.Error(msg);
				if (errors != null)
					errors.Add(msg);
				else
					throw ex;
			}
		}

		/// <summary>
		/// Selection counterpart of the method above, with the same error contract.
		/// </summary>
		public static void SetData(string controlName, Selection selection, byte[] data, List<string> errors)
		{
			try
			{
				// Here only null clears the selection; a zero-length array is still passed to
				// Load.
				if (data != null)
				{
					LoadSettings settings = new LoadSettings();
					settings.ApplicationFieldFormat = ApplicationFieldFormat.Automatic;
					selection.Load(data, BinaryStreamType.InternalUnicodeFormat, settings);
				}
				else
					selection.Text = "";
			}
			catch (Exception ex)
			{
				String msg = controlName + ": Fehler beim Laden des Dokuments!\n" + ex.Message + "\n" + ex.StackTrace.ToString();
				LOGGER.Error(msg);
				if (errors != null)
					errors.Add(msg);
				else
					throw ex;
			}
		}

		/// <summary>
		/// Returns the document in the control's internal Unicode binary format. When the save
		/// fails and errors is non-null, the result is null, so callers must check for it.
		/// </summary>
		public static byte[] GetData(string controlName, ServerTextControl textControl, List<string> errors)
		{
			byte[] data = null;
			try
			{
				SaveSettings settings = new SaveSettings();
				textControl.Save(out data, BinaryStreamType.InternalUnicodeFormat, settings);
			}
			catch (Exception ex)
			{
				String msg = controlName + ": Fehler beim Speichern des Dokuments!\n" + ex.Message + "\n" + ex.StackTrace.ToString();
				LOGGER.Error(msg);
				if (errors != null)
					errors.Add(msg);
				else
					throw ex;
			}
			return data;
		}

		/// <summary>
		/// Same as the ServerTextControl overload, for the TextControl type.
		/// </summary>
		public static byte[] GetData(string controlName, TXTextControl.TextControl textControl, List<string> errors)
		{
			byte[] data = null;
			try
			{
				SaveSettings settings = new SaveSettings();
				textControl.Save(out data, BinaryStreamType.InternalUnicodeFormat, settings);
			}
			catch (Exception ex)
			{
				String msg = controlName + ": Fehler beim Speichern des Dokuments!\n" + ex.Message + "\n" + ex.StackTrace.ToString();
				LOGGER.Error(msg);
				if (errors != null)
					errors.Add(msg);
				else
					throw ex;
			}
			return data;
		}

		/// <summary>
		/// Returns the first existing file out of three candidates, or null when none exists.
		/// Example with logoPath "C:\a\b": it tries "C:\a\b\!TBMLOGO", then "C:\a\!TBMLOGO"
		/// (through Path.GetDirectoryName), then defaultLogoName as given.
		/// </summary>
		public static string GetLogoFileName(string defaultLogoName, string logoPath)
		{
			// Versuche das Logo am Pfad mit Dateinamen !TBMLOGO zu finden.
			String logo = logoPath + (!logoPath.EndsWith("" + Path.DirectorySeparatorChar) ? "" + Path.DirectorySeparatorChar : "") + "!TBMLOGO";
			// The separator is added only when logoPath does not already end with one, so no
			// doubled separator is built.
			if (!File.Exists(logo))
			{
				LOGGER.DebugFormat("Logo nicht gefunden: {0}", logo);

				// Versuche das Logo nach oben hin im Dateisystem zu suchen.
				logo = Path.GetDirectoryName(logoPath) + Path.DirectorySeparatorChar + "!TBMLOGO";

				if (!File.Exists(logo))
				{
					LOGGER.DebugFormat("Logo nicht gefunden: {0}", logo);

					// Versuche das Standardlogo zu finden.
					logo = defaultLogoName;
					if (!File.Exists(logo))
					{
						// Only the last miss is a warning; the first two are expected fallbacks
						// and are logged at debug level.
						LOGGER.WarnFormat("Logo nicht gefunden: {0}", logo);
						logo = null;
					}
				}
			}

			return logo;
		}

		/// <summary>
		/// Does nothing when no logo file is found or the control is null. The bitmap is loaded
		/// once and reused for every placeholder. Header and footer images in each section are
		/// processed first, then the main body images.
		/// </summary>
		public static void CorrectLogo(string defaultLogoName, string logoPath, float resolution, ServerTextControl textControl)
		{
			String logo = GetLogoFileName(defaultLogoName, logoPath);
			if (logo != null && textControl != null)
			{
				Bitmap bitmap = new Bitmap(logo);
				foreach (Section s in textControl.Sections)
				{
					foreach (HeaderFooter headerFooter in s.HeadersAndFooters)
					{
						CorrectLogo(bitmap, logo, resolution, headerFooter.Images);
					}
				}
				CorrectLogo(bitmap, logo, resolution, textControl.Images);
			}
		}

		/// <summary>
		/// Placeholders are collected first and replaced in a second loop, because images are added
		/// to and removed from the same collection during replacement, which cannot happen while it
		/// is being enumerated. The name test ignores case through ToUpper.
		/// </summary>
		private static void CorrectLogo(Bitmap bitmap, String logoName, float resolution, ImageCollection images)
		{
			List<TXTextControl.Image> logoPlaceholders = new List<TXTextControl.Image>();
			foreach (TXTextControl.Image image in images)
			{
				if (image.Name.ToUpper().Equals("!TBMLOGO"))
					logoPlaceholders.Add(image);
			}
			foreach (TXTextControl.Image logoPlaceholder in logoPlaceholders)
			{
				// Placeholder size after its percentage scaling; for example, width 2000 at
				// HorizontalScaling 50 gives 1000.
				double phWidth = logoPlaceholder.Size.Width * logoPlaceholder.HorizontalScaling / 100.0;
				double phHeight = logoPlaceholder.Size.Height * logoPlaceholder.VerticalScaling / 100.0;
				// Bitmap size brought into the units compared with the placeholder: pixels divided
				// by dots per inch, times 1440. For example, 300 px at 150 dpi gives 2880.
				double bmWidth = 1440.0 * bitmap.Width / bitmap.HorizontalResolution;
				double bmHeight = 1440.0 * bitmap.Height / bitmap.VerticalResolution;

				// Each ratio is the scale that would make the bitmap fill one side: phRatio fills
				// the width and bmRatio fills the height.
				double phRatio = phWidth / bmWidth;
				double bmRatio = phHeight / bmHeight;
				double logoWidth = phWidth;
				double logoHeight = phHeight;
				// The smaller scale wins, so the logo fits inside the placeholder and keeps its
				// aspect ratio. Example: placeholder 2880 x 1440 and bitmap 2880 x 2880 give
				// phRatio 1 and bmRatio 0.5. The else branch then yields 1440 x 1440.
				if (phRatio < bmRatio)
				{
					logoHeight = bmHeight * phRatio;
				}
				else
				{
					logoWidth = bmWidth * bmRatio;
				}
				// Centers the fitted logo in the placeholder. In the example above, X grows by
				// 2880/2 - 1440/2 = 720 and Y is unchanged, because the height fills the box.
				double logoOffsetX = logoPlaceholder.Location.X + phWidth / 2.0 - logoWidth / 2.0;
				double logoOffsetY = logoPlaceholder.Location.Y + phHeight / 2.0 - logoHeight / 2.0;
				String message = "Logo-Anpassung: Platzhalter=(x={0:F0}, y={1:F0}, w={2:F0}, h={3:F0}), Bild=(x={4:F0}, y={5:F0}, w={6:F0}, h={7:F0}), DPI:{8:F0}";
				LOGGER.DebugFormat(message, logoPlaceholder.Location.X, logoPlaceholder.Location.Y, phWidth, phHeight, logoOffsetX, logoOffsetY, logoWidth, logoHeight, resolution);

				// Converts the fitted size back to pixels at the requested resolution. For
				// example, 1440 / 1440 * 300 = 300 px. Setting the bitmap DPI to the same
				// resolution keeps its displayed size equal to the fitted size.
				logoWidth = logoWidth / 1440.0 * resolution;
				logoHeight = logoHeight / 1440.0 * resolution;
				Bitmap resizedLogo = new Bitmap(bitmap, System.Convert.ToInt32(logoWidth), System.Convert.ToInt32(logoHeight));
				resizedLogo.SetResolution(resolution, resolution);
				TXTextControl.Image image2 = new TXTextControl.Image(resizedLogo);
				image2.InsertionMode = logoPlaceholder.InsertionMode;
				image2.Location = new Point((int)logoOffsetX, (int)logoOffsetY);
				image2.VerticalScaling = 100;
				image2.HorizontalScaling = 100;
				// The replacement is named with the logo file path rather than "!TBMLOGO". When
				// that path differs from "!TBMLOGO", a later call does not treat the replacement
				// as a placeholder again.
				image2.Name = logoName;
				// The new image is inserted at the placeholder's text position, shifted by one,
				// and takes its insertion mode. Only then is the placeholder removed.
				images.Add(image2, logoPlaceholder.TextPosition - 1);
				images.Remove(logoPlaceholder);
			}
		}

		/// <summary>
		/// Fills missing size and margin in the passed page object with defaults, which the caller
		/// also sees. It then applies them to the control and to Sections[1]. errors must not be
		/// null, because an overlap is always added to it.
		/// </summary>
		public static void AdjustPage(String DocumentFileName, TXTextControl.TextControl textControl, Xml.Page page, List<string> errors)
		{
			if (page.size == null)
				page.size = new Xml.Size(210, 297);
			if (page.margin == null)
				page.margin = new Xml.Margin(20, 15, 10, 15);

			// PageUnit is set before any size or margin, so those values are read as millimetres.
			textControl.PageUnit = MeasuringUnit.Millimeter;

			textControl.PageSize = new PageSize(page.size.width, page.size.height);
			textControl.Sections[1].Format.PageSize = new PageSize(page.size.width, page.size.height);


			// Margins are applied only when some width remains between them. Example: width 30
			// with left 20 and right 15 leaves -5, so both margins become 0 and an error is
			// recorded. Top and bottom are checked the same way but separately.
			if (page.size.width - page.margin.left - page.margin.right > 0)
			{
				textControl.PageMargins.Left = page.margin.left;
				textControl.PageMargins.Right = page.margin.right;
				textControl.Sections[1].Format.PageMargins.Left = page.margin.left;
				textControl.Sections[1].Format.PageMargins.Right = page.margin.right;
			}
			else
			{
				textControl.PageMargins.Left = 0;
				textControl.PageMargins.Right = 0;
				textControl.Sections[1].Format.PageMargins.Left = 0;
				textControl.Sections[1].Format.PageMargins.Right = 0;
				String msg = String.Format("Rechter und Linker Rand überlappen in {0}", DocumentFileName);
				errors.Add(msg);
				LOGGER.Error(msg);
			}
			if (page.size.height - page.margin.top - page.margin.bottom > 0)
			{
				textControl.PageMargins.Top = page.margin.top;
				textControl.PageMargins.Bottom = page.margin.bottom;
				textControl.Sections[1].Format.PageMargins.Top = page.margin.top;
				textControl.Sections[1].Format.PageMargins.Bottom = page.margin.bottom;
			}
			else
			{
				textControl.PageMargins.Top = 0;
				textControl.PageMargins.Bottom = 0;
				textControl.Sections[1].Format.PageMargins.Top = 0;
				textControl.Sections[1].Format.PageMargins.Bottom = 0;
				String msg = String.Format("Oberer und Unterer Rand überlappen in {0}", DocumentFileName);
				errors.Add(msg);
				LOGGER.Error(msg);
			}
		}

		/// <summary>
		/// Same rules as the TextControl overload, but only the control-level page size and margins
		/// are set; no section format is touched.
		/// </summary>
		public static void AdjustPage(String DocumentFileName, ServerTextControl textControl, Xml.Page page, List<string> errors)
		{
			if (page.size == null)
				page.size = new Xml.Size(210, 297);
			if (page.margin == null)
				page.margin = new Xml.Margin(20, 15, 10, 15);

			textControl.PageUnit = MeasuringUnit.Millimeter;

			textControl.PageSize = new PageSize(page.size.width, page.size.height);

			if (page.size.width - page.margin.left - page.margin.right > 0)
			{
				textControl.PageMargins.Left = page.margin.left;
				textControl.PageMargins.Right = page.margin.right;
			}
			else
			{
				textControl.PageMargins.Left = 0;
				textControl.PageMargins.Right = 0;
				String msg = String.Format("Rechter und Linker Rand überlappen in {0}", DocumentFileName);
				errors.Add(msg);
				LOGGER.Error(msg);
			}
			if (page.size.height - page.margin.top - page.margin.bottom > 0)
			{
				textControl.PageMargins.Top = page.margin.top;
				textControl.PageMargins.Bottom = page.margin.bottom;
			}
			else
			{
				textControl.PageMargins.Top = 0;
				textControl.PageMargins.Bottom = 0;
				String msg = String.Format("Oberer und Unterer Rand überlappen in {0}", DocumentFileName);
				errors.Add(msg);
				LOGGER.Error(msg);
			}
		}

		/// <summary>
		/// Copies the font settings onto the selection. Colors, size and name are changed only when
		/// given. Bold, italic, strikeout and underline are always written, so false values clear
		/// existing styling.
		/// </summary>
		public static void ApplyFont(Selection selection, Xml.Font font)
		{
			if (!String.IsNullOrEmpty(font.backgroundColor))
			{
				int color = 0;
				// A color string that parses as hex is used as a packed ARGB value; for example,
				// "FFFF0000" becomes alpha 255, red 255. Anything else is looked up as a color
				// name such as "Red".
				if (Int32.TryParse(font.backgroundColor, NumberStyles.HexNumber, null, out color))
					selection.TextBackColor = System.Drawing.Color.FromArgb(color);
				else
					selection.TextBackColor = System.Drawing.Color.FromName(font.backgroundColor);
			}
			if (!String.IsNullOrEmpty(font.color))
			{
				int color = 0;
				if (Int32.TryParse(font.color, NumberStyles.HexNumber, null, out color))
					selection.ForeColor = System.Drawing.Color.FromArgb(color);
				else
					selection.ForeColor = System.Drawing.Color.FromName(font.color);
			}
			if (font.fontSize > 0)
				selection.FontSize = 20 * font.fontSize;
			if (!String.IsNullOrEmpty(font.fontName))
				selection.FontName = font.fontName;
			selection.Bold = font.bold;
			selection.Italic = font.italic;
			selection.Strikeout = font.strikeout;
			selection.Underline = (font.underline ? FontUnderlineStyle.ContinuousUnderline : FontUnderlineStyle.ContinuousNonUnderline);
		}

		//
		//
		// Methoden zum Speichern der Datei.
		//
		//

		public static bool SaveToFile(TXTextControl.TextControl textControl, String DocumentFileName, List<string> errors, List<string> hints)
		{
			// Returns true when nothing had to be done, including a null or empty file name.
			// Returns false on an unknown extension or on any exception, which is logged and added
			// to errors.
			bool ret = true;
			try
			{
				if (DocumentFileName != null && !"".Equals(DocumentFileName))
				{
					// A control without text produces a zero-length file instead of a formatted
					// save: an existing file is truncated and a missing one is created.
					if (textControl.Text.Length > 0)
					{
						{
							SaveSettings settings = new SaveSettings();
							// The extension is compared in lower case, so ".RTF" and ".rtf" choose
							// the same format.
							String extension = Path.GetExtension(DocumentFileName).ToLower();
							switch (extension)
							{
								case ".rtf":
									textControl.Save(DocumentFileName, StreamType.RichTextFormat, settings);
									break;
								case ".doc":
									textControl.Save(DocumentFileName, StreamType.MSWord, settings);
									break;
								case ".docx":
									textControl.Save(DocumentFileName, StreamType.WordprocessingML, settings);
									break;
								case ".txt":
									textControl.Save(DocumentFileName, StreamType.PlainText, settings);
									break;
								case ".htm":
								case ".html":
									textControl.Save(DocumentFileName, StreamType.HTMLFormat, settings);
									break;
								case ".pdf":
									textControl.Save(DocumentFileName, StreamType.AdobePDF, settings);
									break;
								case ".tx":
									textControl.Save(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
									break;
								default:
									{
										// Unknown extensions write nothing and return false,
										// unlike the ServerTextControl overload, which falls back
										// to text.
										String msg = String.Format("Unbekanntes Dateiformat ({1}): {0}", DocumentFileName, extension);
										LOGGER.Error(msg);
										errors.Add(msg);
										ret = false;
									}
									break;
							}
						}
					}
					else
					{
						if (File.Exists(DocumentFileName))
						{
							FileStream fs = new FileStream(DocumentFileName, FileMode.Truncate);
							fs.Close();
						}
						else
						{
							FileStream fs = new FileStream(DocumentFileName, FileMode.Create);
							fs.Close();
						}
					}
				}
			}
			catch (Exception ex)
			{
				String msg = String.Format("Fehler beim Speichern des Dokuments: {0}\n{1}", DocumentFileName, ex.Message);
				LOGGER.Error(msg, ex);
				errors.Add(msg);
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Like the TextControl overload, but a control that holds only images also counts as
		/// non-empty. There is no ".txt" case: every unlisted extension, ".txt" included, goes to
		/// the text branch with the given code page.
		/// </summary>
		public static bool SaveToFile(ServerTextControl textControl, String DocumentFileName, int encoding, List<string> errors, List<string> hints)
		{
			bool ret = true;
			try
			{
				if (DocumentFileName != null && !"".Equals(DocumentFileName))
				{
					if ((textControl.Text.Length > 0) || (textControl.Images.Count > 0))
					{
						{
							SaveSettings settings = new SaveSettings();
							String extension = Path.GetExtension(DocumentFileName).ToLower();
							switch (extension)
							{
								case ".rtf":
									textControl.Save(DocumentFileName, StreamType.RichTextFormat, settings);
									break;
								case ".doc":
									textControl.Save(DocumentFileName, StreamType.MSWord, settings);
									break;
								case ".docx":
									textControl.Save(DocumentFileName, StreamType.WordprocessingML, settings);
									break;
								case ".htm":
								case ".html":
									textControl.Save(DocumentFileName, StreamType.HTMLFormat, settings);
									break;
								case ".pdf":
									textControl.Save(DocumentFileName, StreamType.AdobePDF, settings);
									break;
								case ".tx":
									textControl.Save(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
									break;
								default:
									{
										// Encoding.GetEncoding takes encoding as a code page
										// number. The file is overwritten (append false) with the
										// control's Text in that encoding.
										Encoding enc = Encoding.GetEncoding(encoding);
										string data = "";
										textControl.Save(out data, StringStreamType.PlainTextUnicode, settings);
										LOGGER.DebugFormat("Datei mit Encoding {1}[{2}] schreiben: {0}", DocumentFileName, enc.EncodingName, enc.CodePage);
										StreamWriter sw = new StreamWriter(DocumentFileName, false, enc);
										sw.Write(textControl.Text);
										sw.Close();
									}
									break;
							}
						}
					}
					else
					{
						// Same empty-document handling as the other overload: the target ends up
						// as a zero-length file.
						if (File.Exists(DocumentFileName))
						{
							FileStream fs = new FileStream(DocumentFileName, FileMode.Truncate);
							fs.Close();
						}
						else
						{
							FileStream fs = new FileStream(DocumentFileName, FileMode.Create);
							fs.Close();
						}
					}
				}
			}
			catch (Exception ex)
			{
				String msg = String.Format("Fehler beim Speichern des Dokuments: {0}\n{1}", DocumentFileName, ex.Message);
				LOGGER.Error(msg, ex);
				errors.Add(msg);
				ret = false;
			}
			return ret;
		}

		//
		//
		// Methoden zum Laden der Datei.
		//
		//

		public static bool LoadSelectionFromFile(TXTextControl.TextControl textControl, String DocumentFileName, List<string> errors, List<string> hints)
		{
			// Loads the file into the current selection of an interactive TextControl. An empty
			// file name or an empty file loads nothing and returns true. A missing file or any
			// exception returns false with an entry in errors.
			bool ret = true;
			LoadSettings settings = new LoadSettings();
			settings.ApplicationFieldFormat = ApplicationFieldFormat.Automatic;
			try
			{
				if (DocumentFileName != "")
				{
					if (File.Exists(DocumentFileName))
					{
						// Laden
						FileInfo fInfo = new FileInfo(DocumentFileName);
						if (fInfo.Length > 0)
						{
							String extension = Path.GetExtension(DocumentFileName).ToLower();
							switch (Path.GetExtension(DocumentFileName).ToLower())
							{
								case ".rtf":
									textControl.Selection.Load(DocumentFileName, StreamType.RichTextFormat, settings);
									break;
								case ".doc":
									textControl.Selection.Load(DocumentFileName, StreamType.MSWord, settings);
									break;
								case ".docx":
									textControl.Selection.Load(DocumentFileName, StreamType.WordprocessingML, settings);
									break;
								case ".txt":
									textControl.Selection.Load(DocumentFileName, StreamType.PlainText, settings);
									break;
								case ".htm":
								case ".html":
									textControl.Selection.Load(DocumentFileName, StreamType.HTMLFormat, settings);
									break;
								case ".pdf":
									textControl.Selection.Load(DocumentFileName, StreamType.AdobePDF, settings);
									break;
								case ".tx":
									// When the flag is set, the file is read by a temporary
									// ServerTextControl, which needs Create before use and is
									// disposed afterwards. Its RTF output is what reaches the
									// selection.
									if (ensureTXbyRTF)
									{
										ServerTextControl stc = new ServerTextControl();
										stc.Create();
										{
											string data = null;
											stc.Load(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
											stc.Save(out data, StringStreamType.RichTextFormat);
											textControl.Selection.Load(data, StringStreamType.RichTextFormat, settings);
										}
										stc.Dispose();
									}
									else
									{
										textControl.Selection.Load(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
									}
									break;
								case ".tx4":
									LOGGER.DebugFormat("Datei im TX4 Format laden: {0}", DocumentFileName);
									{
										// A fresh page object is passed to TX4.GetContent, and
										// AdjustPage then applies whatever page settings it left
										// there to the control.
										var page = new Xml.Page();
										byte[] data = TX4.GetContent(page, DocumentFileName, errors);
										if (data != null)
										{
											if (ensureTXbyRTF)
											{
												ServerTextControl stc = new ServerTextControl();
												stc.Create();
												{
													string data2 = null;
													stc.Load(data, BinaryStreamType.InternalUnicodeFormat, settings);
													stc.Save(out data2, StringStreamType.RichTextFormat);
													textControl.Selection.Load(data2, StringStreamType.RichTextFormat, settings);
												}
												stc.Dispose();
											}
											else
											{
												textControl.Selection.Load(data, BinaryStreamType.InternalUnicodeFormat, settings);
											}
											AdjustPage(DocumentFileName, textControl, page, errors);
										}
										else
										{
											// A null result from TX4.GetContent turns into a false
											// return without any entry being added here.
											ret = false;
										}
									}
									break;
								default:
									// Any unlisted extension is loaded as plain text.
									LOGGER.DebugFormat("Datei im TXT Format laden: {0}", DocumentFileName);
									textControl.Selection.Load(DocumentFileName, StreamType.PlainText, settings);
									break;
							}
						}
					}
					else
					{
						String msg = String.Format("Datei wurde nicht gefunden: {0}", DocumentFileName);
						LOGGER.Error(msg);
						errors.Add(msg);
						ret = false;
					}
				}
			}
			catch (Exception ex)
			{
				String msg = String.Format("Fehler beim Laden der Datei: {0}\n{1}", DocumentFileName, ex.Message);
				LOGGER.Error(msg, ex);
				errors.Add(msg);
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Replaces the whole ServerTextControl content. page must be non-null on the ".tx4" and
		/// text paths, because AdjustPage reads it. An empty file only gets the font applied. The
		/// background is set to white at the end, whether or not the load succeeded.
		/// </summary>
		public static bool LoadFromFile(ServerTextControl textControl, String DocumentFileName, int encoding, Xml.Page page, Xml.Font font, List<string> errors, List<string> hints)
		{
			bool ret = true;
			LoadSettings settings = new LoadSettings();
			settings.ApplicationFieldFormat = ApplicationFieldFormat.Automatic;
			try
			{
				if (DocumentFileName != "")
				{
					if (File.Exists(DocumentFileName))
					{
						// Laden
						FileInfo fInfo = new FileInfo(DocumentFileName);
						if (fInfo.Length > 0)
						{
							String extension = Path.GetExtension(DocumentFileName).ToLower();
							switch (Path.GetExtension(DocumentFileName).ToLower())
							{
								case ".rtf":
									LOGGER.DebugFormat("Datei im RTF Format laden: {0}", DocumentFileName);
									// A failed RTF load is not reported as an error. The file is
									// reread as plain text in the system default code page, which
									// overrides the encoding argument, and a hint records the
									// conversion.
									try
									{
										textControl.Load(DocumentFileName, StreamType.RichTextFormat, settings);
									}
									catch (Exception ex)
									{
										LOGGER.Error("Fehler beim Laden einer RTF Datei", ex);
										LOGGER.WarnFormat("Datei alternativ im TXT Format laden: {0}", DocumentFileName);
										if (font != null)
										{
											ApplyFont(textControl.Selection, font);
										}
										encoding = System.Text.Encoding.Default.CodePage;
										Encoding enc = System.Text.Encoding.GetEncoding(encoding);
										LOGGER.DebugFormat("Datei mit Encoding {1}[{2}] laden: {0}", DocumentFileName, enc.EncodingName, enc.CodePage);
										// The false argument stops the reader from choosing the
										// encoding from a byte order mark, so the chosen code page
										// is always used.
										StreamReader sr = new StreamReader(DocumentFileName, enc, false);
										String str = sr.ReadToEnd();
										sr.Close();
										textControl.Text = str;
										hints.Add("Datei automatisch konvertiert.");
									}
									break;
								case ".doc":
									LOGGER.DebugFormat("Datei im DOC Format laden: {0}", DocumentFileName);
									textControl.Load(DocumentFileName, StreamType.MSWord, settings);
									break;
								case ".docx":
									LOGGER.DebugFormat("Datei im DOCX Format laden: {0}", DocumentFileName);
									textControl.Load(DocumentFileName, StreamType.WordprocessingML, settings);
									break;
								case ".htm":
								case ".html":
									LOGGER.DebugFormat("Datei im HTML Format laden: {0}", DocumentFileName);
									textControl.Load(DocumentFileName, StreamType.HTMLFormat, settings);
									break;
								case ".pdf":
									LOGGER.DebugFormat("Datei im PDF Format laden: {0}", DocumentFileName);
									textControl.Load(DocumentFileName, StreamType.AdobePDF, settings);
									break;
								case ".tx":
									LOGGER.DebugFormat("Datei im TX Format laden: {0}", DocumentFileName);
									textControl.Load(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
									// Saves the freshly loaded content to an RTF string and loads
									// it back into the same control, so no temporary control is
									// needed.
									if (ensureTXbyRTF)
									{
										{
											string data = null;
											textControl.Save(out data, StringStreamType.RichTextFormat);
											textControl.Load(data, StringStreamType.RichTextFormat, settings);
										}
									}
									break;
								case ".tx4":
									LOGGER.DebugFormat("Datei im TX4 Format laden: {0}", DocumentFileName);
									{
										byte[] data = TX4.GetContent(page, DocumentFileName, errors);
										if (data != null)
										{
											textControl.Load(data, BinaryStreamType.InternalUnicodeFormat, settings);
											if (ensureTXbyRTF)
											{
												{
													string data2 = null;
													textControl.Save(out data2, StringStreamType.RichTextFormat);
													textControl.Load(data2, StringStreamType.RichTextFormat, settings);
												}
											}
											AdjustPage(DocumentFileName, textControl, page, errors);
										}
										else
										{
											ret = false;
										}
									}
									break;
								default:
									{
										// The font is applied to the selection before the text is
										// assigned.
										if (font != null)
											ApplyFont(textControl.Selection, font);
										// An encoding of 0 means the system default code page; any
										// other value is used as a code page number.
										if (encoding == 0)
										{
											encoding = System.Text.Encoding.Default.CodePage;
										}
										Encoding enc = System.Text.Encoding.GetEncoding(encoding);
										LOGGER.DebugFormat("Datei mit Encoding {1}[{2}] laden: {0}", DocumentFileName, enc.EncodingName, enc.CodePage);
										StreamReader sr = new StreamReader(DocumentFileName, enc, false);
										String str = sr.ReadToEnd();
										sr.Close();
										textControl.Text = str;
										AdjustPage(DocumentFileName, textControl, page, errors);
									}
									break;
							}
						}
						else
						{
							if (font != null)
								ApplyFont(textControl.Selection, font);
						}
					}
					else
					{
						String msg = String.Format("Datei wurde nicht gefunden: {0}", DocumentFileName);
						LOGGER.Error(msg);
						errors.Add(msg);
						ret = false;
					}
				}
			}
			catch (Exception ex)
			{
				String msg = String.Format("Fehler beim Laden der Datei: {0}\n{1}", DocumentFileName, ex.Message);
				LOGGER.Error(msg, ex);
				errors.Add(msg);
				ret = false;
			}
			textControl.BackColor = System.Drawing.Color.White;
			return ret;
		}

		/// <summary>
		/// Same flow as LoadFromFile, but content goes into the selection. The ".tx" and ".tx4"
		/// data are loaded directly, because ensureTXbyRTF is not read here. Any unlisted extension
		/// is read as text with the given or default code page, followed by AdjustPage.
		/// </summary>
		public static bool LoadSelectionFromFile(ServerTextControl textControl, String DocumentFileName, int encoding, Xml.Page page, Xml.Font font, List<string> errors, List<string> hints)
		{
			bool ret = true;
			LoadSettings settings = new LoadSettings();
			settings.ApplicationFieldFormat = ApplicationFieldFormat.Automatic;
			try
			{
				if (DocumentFileName != "")
				{
					if (File.Exists(DocumentFileName))
					{
						// Laden
						FileInfo fInfo = new FileInfo(DocumentFileName);
						if (fInfo.Length > 0)
						{
							String extension = Path.GetExtension(DocumentFileName).ToLower();
							switch (Path.GetExtension(DocumentFileName).ToLower())
							{
								case ".rtf":
									LOGGER.DebugFormat("Datei im RTF Format laden: {0}", DocumentFileName);
									try
									{
										textControl.Selection.Load(DocumentFileName, StreamType.RichTextFormat, settings);
									}
									catch (Exception ex)
									{
										LOGGER.Error("Fehler beim Laden einer RTF Datei", ex);
										LOGGER.WarnFormat("Datei alternativ im TXT Format laden: {0}", DocumentFileName);
										if (font != null)
										{
											ApplyFont(textControl.Selection, font);
										}
										// Same fallback as in LoadFromFile: the failed RTF file is
										// reread as default-code-page text into the selection, and
										// a hint is added.
										encoding = System.Text.Encoding.Default.CodePage;
										Encoding enc = System.Text.Encoding.GetEncoding(encoding);
										LOGGER.DebugFormat("Datei mit Encoding {1}[{2}] laden: {0}", DocumentFileName, enc.EncodingName, enc.CodePage);
										StreamReader sr = new StreamReader(DocumentFileName, enc, false);
										String str = sr.ReadToEnd();
										sr.Close();
										textControl.Selection.Text = str;
										hints.Add("Datei automatisch konvertiert.");
									}
									break;
								case ".doc":
									LOGGER.DebugFormat("Datei im DOC Format laden: {0}", DocumentFileName);
									textControl.Selection.Load(DocumentFileName, StreamType.MSWord, settings);
									break;
								case ".docx":
									LOGGER.DebugFormat("Datei im DOCX Format laden: {0}", DocumentFileName);
									textControl.Selection.Load(DocumentFileName, StreamType.WordprocessingML, settings);
									break;
								case ".htm":
								case ".html":
									LOGGER.DebugFormat("Datei im HTML Format laden: {0}", DocumentFileName);
									textControl.Selection.Load(DocumentFileName, StreamType.HTMLFormat, settings);
									break;
								case ".pdf":
									LOGGER.DebugFormat("Datei im PDF Format laden: {0}", DocumentFileName);
									textControl.Selection.Load(DocumentFileName, StreamType.AdobePDF, settings);
									break;
								case ".tx":
									LOGGER.DebugFormat("Datei im TX Format laden: {0}", DocumentFileName);
									textControl.Selection.Load(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
									break;
								case ".tx4":
									LOGGER.DebugFormat("Datei im TX4 Format laden: {0}", DocumentFileName);
									{
										byte[] data = TX4.GetContent(page, DocumentFileName, errors);
										if (data != null)
										{
											textControl.Selection.Load(data, BinaryStreamType.InternalUnicodeFormat, settings);
											AdjustPage(DocumentFileName, textControl, page, errors);
										}
										else
										{
											ret = false;
										}
									}
									break;
								default:
									{
										if (font != null)
											ApplyFont(textControl.Selection, font);
										if (encoding == 0)
										{
											encoding = System.Text.Encoding.Default.CodePage;
										}
										Encoding enc = System.Text.Encoding.GetEncoding(encoding);
										LOGGER.DebugFormat("Datei mit Encoding {1}[{2}] laden: {0}", DocumentFileName, enc.EncodingName, enc.CodePage);
										StreamReader sr = new StreamReader(DocumentFileName, enc, false);
										String str = sr.ReadToEnd();
										sr.Close();
										textControl.Selection.Text = str;
										AdjustPage(DocumentFileName, textControl, page, errors);
									}
									break;
							}
						}
						else
						{
							if (font != null)
								ApplyFont(textControl.Selection, font);
						}
					}
					else
					{
						String msg = String.Format("Datei wurde nicht gefunden: {0}", DocumentFileName);
						LOGGER.Error(msg);
						errors.Add(msg);
						ret = false;
					}
				}
			}
			catch (Exception ex)
			{
				String msg = String.Format("Fehler beim Laden der Datei: {0}\n{1}", DocumentFileName, ex.Message);
				LOGGER.Error(msg, ex);
				errors.Add(msg);
				ret = false;
			}
			textControl.BackColor = System.Drawing.Color.White;
			return ret;
		}

		/// <summary>
		/// Turns every image whose insertion mode contains FixedOnPage into a MoveWithText image.
		/// Other mode flags are kept. The location is shifted by the left and top page margins of
		/// the section from Sections.GetItem().
		/// </summary>
		public static void ConvertFixedOnPageImages(ServerTextControl textControl, Xml.Page page, List<string> errors)
		{
			foreach (TXTextControl.Image image in textControl.Images)
			{
				if ((image.InsertionMode & ImageInsertionMode.FixedOnPage) == ImageInsertionMode.FixedOnPage)
				{
					LOGGER.ErrorFormat("Bild: POS={0},{1} INS={2} TP={3}", image.Location.X, image.Location.Y, image.InsertionMode, image.TextPosition);

					// Factor that scales the margin values before they are subtracted from the
					// image location.
					double convF = 56.69291338582677;
					// The location is captured before the mode changes, and the new location is
					// computed from this copy.
					Point position = image.Location;
					double pageMarginLeft = textControl.Sections.GetItem().Format.PageMargins.Left;
					double pageMarginTop = textControl.Sections.GetItem().Format.PageMargins.Top;
					// The caret is moved to the first text position before the image is re-anchored.
					InputPosition old = new InputPosition(1);
					textControl.InputPosition = old;
					image.InsertionMode = (image.InsertionMode & ~ImageInsertionMode.FixedOnPage) | ImageInsertionMode.MoveWithText;

					// Margins are multiplied by convF and truncated to int. Example: left 20 and
					// top 15 give 1133 and 850, so (5000, 3000) becomes (3867, 2150).
					image.Location = new Point(position.X - (int)(pageMarginLeft * convF), position.Y - (int)(pageMarginTop * convF));
				}
			}
		}

	}
}
