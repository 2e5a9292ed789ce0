/*
 * Moves documents between TXTextControl editors and byte arrays or files, sets their page layout
 * and fonts, and adjusts logo and anchored images. All byte-array helpers use the library's
 * internal Unicode format, so GetData output can be passed back to SetData; the file loaders and
 * savers pick a stream type from the file extension. Both file loaders read .tx4 files through
 * TX4.GetContent and then pass the Page they handed to it on to AdjustPage, and LoadFromFile calls
 * ApplyFont before it sets plain text. The public CorrectLogo finds a logo file and hands the
 * bitmap to a private overload that rescales and centres it over each placeholder image. Failures
 * are logged through the one static logger and usually appended to a caller's errors list; the
 * byte-array helpers rethrow when that list is null.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using TextControl.Xml;
using TXTextControl;
using Image = TXTextControl.Image;
using Page = TextControl.Xml.Page;

namespace TextControl
{
    /// <summary>
    /// Declared abstract and holding only static members, so it is used through the type name and
    /// never instantiated; the logger below is its only state.
    /// </summary>
    public abstract class TextControlUtils
    {
        /// <summary>
        /// Single logger shared by every method. Load and save failures are written here at error
        /// level in addition to any errors list, and the logo lookup steps are logged at debug or
        /// warn level.
        /// </summary>
        private static readonly ILog LOGGER = log4net.LogManager.GetLogger(typeof(TextControlUtils));

        /// <summary>
        /// Replaces the whole document of a ServerTextControl with a byte array. A null or
        /// zero-length array clears the text instead of calling Load. On failure the message, with
        /// control name and stack trace, is logged. It is appended to errors when that list is
        /// given; otherwise the exception is thrown again to the caller.
        /// </summary>
        public static void SetData(string controlName, ServerTextControl textControl, byte[] data, List<string> errors)
        {
            try
            {
                if (data != null && data.Length > 0)
                {
                    LoadSettings settings = new LoadSettings();
                    // The three field formats are combined as flags so that fields written in any
                    // of these styles are recognized on load; the file loaders below use the same
                    // combination.
                    settings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord | ApplicationFieldFormat.HighEdit | ApplicationFieldFormat.MSWordTXFormFields;
                    textControl.Load(data, BinaryStreamType.InternalUnicodeFormat, settings);
                }
                else
                {
                    textControl.Text = "";
                }
            }
            catch (Exception e)
            {
                string msg = controlName + ": Fehler beim Laden des Dokuments!\n" + e.Message + "\n" + e.StackTrace.ToString();
                LOGGER.Error(msg);
                if (errors != null) 
                {
                    errors.Add(msg);
                }
                else
                {
                    // With no errors list to collect into, the failure propagates, so callers
                    // passing null must handle the exception themselves.
                    throw e;
                }
            }
        }

        /// <summary>
        /// Same contract as the ServerTextControl overload, but loads into the given selection
        /// rather than the whole document. Only null clears the selection text. A zero-length array
        /// is passed on to Load, and whatever Load does with it, including throwing, goes through
        /// the same error handling.
        /// </summary>
        public static void SetData(string controlName, Selection selection, byte[] data, List<string> errors)
        {
            try
            {
                if (data != null)
                {
                    LoadSettings settings = new LoadSettings();
                    settings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord | ApplicationFieldFormat.HighEdit | ApplicationFieldFormat.MSWordTXFormFields;
                    selection.Load(data, BinaryStreamType.InternalUnicodeFormat, settings);
                }
                else
                {
                    selection.Text = "";
                }
            }
            catch (Exception e)
            {
                string msg = controlName + ": Fehler beim Laden des Dokuments!\n" + e.Message + "\n" + e.StackTrace.ToString();
                LOGGER.Error(msg);
                if (errors != null)
                {
                    errors.Add(msg);
                }
                else
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Serializes the whole document of a ServerTextControl into a new byte array in the same
        /// format SetData reads. If saving fails and errors is non-null, the message is appended
        /// and null is returned, so callers that collect errors must check for null.
        /// </summary>
        public static byte[] GetData(string controlName, ServerTextControl textControl, List<string> errors)
        {
            byte[] data = null;
            try
            {
                SaveSettings settings = new SaveSettings();
                textControl.Save(out data, BinaryStreamType.InternalUnicodeFormat, settings);
            }
            catch (Exception e)
            {
                string msg = controlName + ": Fehler beim Speichern des Dokuments!\n" + e.Message + "\n" + e.StackTrace.ToString();
                LOGGER.Error(msg);
                if (errors != null)
                {
                    errors.Add(msg);
                }
                else
                {
                    throw e;
                }
            }
            return data;
        }

        /// <summary>
        /// Same as the overload above, for the windowed TextControl; returns null after a failure
        /// that was recorded in errors.
        /// </summary>
        public static byte[] GetData(string controlName, TXTextControl.TextControl textControl, List<string> errors)
        {
            byte[] data = null;
            try
            {
                SaveSettings settings = new SaveSettings();
                textControl.Save(out data, BinaryStreamType.InternalUnicodeFormat, settings);
            }
            catch (Exception e)
            {
                string msg = controlName + ": Fehler beim Speichern des Dokuments!\n" + e.Message + "\n" + e.StackTrace.ToString();
                LOGGER.Error(msg);
                if (errors != null)
                {
                    errors.Add(msg);
                }
                else
                {
                    throw e;
                }
            }
            return data;
        }

        /// <summary>
        /// Finds a logo file and swaps it into every placeholder image, first in each section's
        /// headers and footers, then in the main text. Candidates are tried in order: the
        /// placeholder name inside logoPath, then inside logoPath's parent directory, then
        /// defaultLogoName. Example: logoPath C:\logos\client gives C:\logos\client\!TBMLOGO, then
        /// C:\logos\!TBMLOGO. If no candidate exists, a warning is logged and the document is left
        /// unchanged; a null textControl also leaves it unchanged after the lookup.
        /// </summary>
        public static void CorrectLogo(string defaultLogoName, string logoPath, ServerTextControl textControl)
        {
            Bitmap bitmap = null;
            // The separator is appended only when logoPath lacks a trailing one, so
            // C:\logos\client and C:\logos\client\ yield the same file name.
            string logoName = logoPath + (logoPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? "" : Path.DirectorySeparatorChar.ToString()) + "!TBMLOGO";
            if (File.Exists(logoName))
            {
                bitmap = new Bitmap(logoName);
            }
            else
            {
                LOGGER.DebugFormat("Logo nicht gefunden: {0}", logoName);
                // Path.GetDirectoryName strips the last path element. When logoPath ends with a
                // separator, it only removes that separator, so this second candidate is the same
                // file as the first.
                logoName = Path.GetDirectoryName(logoPath) + Path.DirectorySeparatorChar + "!TBMLOGO";
                if (File.Exists(logoName))
                {
                    bitmap = new Bitmap(logoName);
                }
                else
                {
                    LOGGER.DebugFormat("Logo nicht gefunden: {0}", logoName);
                    // logoName keeps whichever candidate was found and is passed on below as the
                    // image file name, so the swapped images point at that exact path.
                    logoName = defaultLogoName;
                    if (File.Exists(logoName))
                    {
                        bitmap = new Bitmap(logoName);
                    }
                    else
                    {
                        LOGGER.WarnFormat("Logo nicht gefunden: {0}", logoName);
                    }
                }
            }
            if (bitmap != null && textControl != null)
            {
                // Images in headers and footers are reached through each section's
                // HeadersAndFooters; textControl.Images is handled after the loop.
                foreach (Section section in textControl.Sections)
                {
                    foreach (HeaderFooter header in section.HeadersAndFooters)
                    {
                        CorrectLogo(bitmap, logoName, header.Images);
                    }
                }
                CorrectLogo(bitmap, logoName, textControl.Images);
            }
        }

        /// <summary>
        /// Alternative replacement that inserts a new image from the file path in bitmap for each
        /// image whose name contains the placeholder text. That is a case-sensitive substring
        /// match, unlike the exact, case-insensitive match in CorrectLogo. Each new image is sized
        /// and centred over its placeholder, and then the placeholders are removed. Matches are
        /// first copied to a list so the image collection isn't changed while it is being
        /// enumerated; removal runs only after all new images have been added.
        /// </summary>
        private static void CorrectLogoNeu(string bitmap, string logoName, ImageCollection images)
        {
            List<Image> logos = new List<Image>();
            foreach (Image i in images)
            {
                if (i.Name.Contains("!TBMLOGO"))
                {
                    logos.Add(i);
                }
            }
            foreach (Image l in logos)
            {
                Image bild = new Image(bitmap, 1);
                ImageInsertionMode modus = ImageInsertionMode.DisplaceText | ImageInsertionMode.MoveWithText | ImageInsertionMode.Clipped;
                l.Moveable = true;
                l.InsertionMode = modus;
                l.SaveMode = ImageSaveMode.SaveAsData;
                // The new image is added at the placeholder's top-left corner. Its name, centred
                // location and scaling are set afterwards, using its native Size in the
                // calculation below.
                images.Add(bild, new Point(l.Location.X, l.Location.Y), modus);

                double breite = 1d * l.Size.Width * l.HorizontalScaling / 100;
                double hoehe = 1d * l.Size.Height * l.VerticalScaling / 100;
                double soll_scale_x = 100d * breite / bild.Size.Width;
                double soll_scale_y = 100d * hoehe / bild.Size.Height;
                // Same fit-inside computation as CorrectLogo, but based on the new image's Size
                // rather than on the bitmap's pixels and resolution. soll_scale keeps the fraction
                // for positioning, while scale is truncated for the scaling properties.
                double soll_scale = Math.Min(soll_scale_x, soll_scale_y);
                int scale = (int)Math.Truncate(Math.Min(soll_scale_x, soll_scale_y));

                double real_size_x = l.Location.X + (breite / 2d - ((double)bild.Size.Width * soll_scale / 200d));
                double real_size_y = l.Location.Y + (hoehe / 2d - ((double)bild.Size.Height * soll_scale / 200d));

                bild.Name = "!TBMLOGO";
                bild.Location = new Point((int)real_size_x, (int)real_size_y);
                bild.VerticalScaling = scale;
                bild.HorizontalScaling = scale;
            }
            foreach (Image l in logos)
            {
                images.Remove(l);
            }
        }

        /// <summary>
        /// Turns each image whose name equals the placeholder, ignoring case, into the logo. It
        /// keeps the bitmap's aspect ratio, scales it to the largest size that fits the
        /// placeholder's displayed box, centres it there and points the image at logoName. The
        /// scaling is then checked against what the control reports back and adjusted in two
        /// correction passes below.
        /// </summary>
        private static void CorrectLogo(System.Drawing.Bitmap bitmap, string logoName, ImageCollection images)
        {
            foreach (Image image in images)
            {
                if (image.Name.ToUpper().Equals("!TBMLOGO"))
                {
                    // The displayed placeholder size is the stored size times its percent scaling;
                    // a 2880 by 1440 image at 50 percent shows as 1440 by 720.
                    double placeholderWidth = 1d * image.Size.Width * image.HorizontalScaling / 100;
                    double placeholderHeigth = 1d * image.Size.Height * image.VerticalScaling / 100;
                    // Pixels divided by dots per inch, times 1440, gives the bitmap's natural size
                    // in twips (1440 per inch); 300 pixels at 150 dpi is 2880.
                    double bitmapWidth = 1440d * bitmap.Width / bitmap.HorizontalResolution;
                    double bitmapHeigth = 1440d * bitmap.Height / bitmap.VerticalResolution;

                    double scaleX = placeholderWidth * 100d / bitmapWidth;
                    double scaleY = placeholderHeigth * 100d / bitmapHeigth;

                    LOGGER.DebugFormat("Angepassung: Platzhalter=({0}, {1}), Bild=({2}, {3}), Scale=({4}, {5})", placeholderWidth, placeholderHeigth, bitmapWidth, bitmapHeigth, scaleX, scaleY);

                    // Taking the smaller factor makes the logo fit inside the placeholder on both
                    // axes. Example: a placeholder of 2880 by 1440 and a bitmap of 2880 by 2880
                    // give scaleX 100 and scaleY 50, so 50 is used and the logo shows at 1440 by
                    // 1440.
                    double scale = Math.Min(scaleX, scaleY);
                    int scaleInt = (int)Math.Truncate(Math.Min(scaleX, scaleY));

                    // Half of the free space is added on each axis to centre the logo; dividing by
                    // 200 applies percent (100) and half (2) together. Continuing the example:
                    // posX = X + 1440 - 720 = X + 720, and posY = Y + 720 - 720 = Y.
                    double posX = image.Location.X + (placeholderWidth / 2d - ((double)bitmapWidth * scale / 200d));
                    double posY = image.Location.Y + (placeholderHeigth / 2d - ((double)bitmapHeigth * scale / 200d));

                    LOGGER.DebugFormat("Alte Position: {0}, {1}; Neue Position: {2}, {3}", image.Location.X, image.Location.Y, posX, posY);
                    
                    image.Location = new Point((int)posX, (int)posY);
                    image.VerticalScaling = scaleInt; 
                    image.HorizontalScaling = scaleInt;
                    // Setting FileName after the location and scaling replaces the picture shown
                    // by this image with the found logo file.
                    image.FileName = logoName;

                    // The scaling is read back. If it is more than 5 percent from the target, it
                    // is moved toward the target in steps of 100 until it is within 100, and then
                    // set to the target itself. Example: a read-back of 1000 with target 50 steps
                    // through 900, 800 and so on down to 100, and is then set to 50. The vertical
                    // axis below follows the same steps.
                    int korrektur = 100;
                    int diff = Math.Abs(image.HorizontalScaling - scaleInt);
                    if (diff > 5)
                    {
                        LOGGER.DebugFormat("X-Bug: {0}, {1}, {2}", diff, image.HorizontalScaling, scaleInt);
                        int hilf = (image.HorizontalScaling > scaleInt) ? -korrektur : +korrektur;
                        while (Math.Abs(image.HorizontalScaling - scaleInt) > korrektur)
                        {
                            LOGGER.DebugFormat("Schrittweise Annäherung: {0}", image.HorizontalScaling + hilf);
                            image.HorizontalScaling = image.HorizontalScaling + hilf;
                        }
                        image.HorizontalScaling = scaleInt;
                    }
                    diff = Math.Abs(image.VerticalScaling - scaleInt);
                    if (diff > 5)
                    {
                        LOGGER.DebugFormat("Y-Bug: {0}, {1}, {2}", diff, image.VerticalScaling, scaleInt);
                        int hilf = (image.VerticalScaling > scaleInt) ? -korrektur : +korrektur;
                        while (Math.Abs(image.VerticalScaling - scaleInt) > korrektur)
                        {
                            LOGGER.DebugFormat("Schrittweise Annäherung: {0}", image.VerticalScaling + hilf);
                            image.VerticalScaling = image.VerticalScaling + hilf;
                        }
                        image.VerticalScaling = scaleInt;
                    }

                    LOGGER.DebugFormat("Bildverweis austauschen: {0}; Position: {1}, {2}; Größe: {3}, {4}; Skalierung: {5}, {6}", image.FileName, image.Location.X, image.Location.Y, image.Size.Width, image.Size.Height, image.HorizontalScaling, image.VerticalScaling);

                    // Dividing by the chosen scale and multiplying by 100 gives the size the
                    // placeholder box represents at 100 percent. On the axis that limited the fit,
                    // this equals the bitmap's natural size.
                    placeholderWidth = placeholderWidth / scale * 100;
                    placeholderHeigth = placeholderHeigth / scale * 100;

                    // Compares the size the control now reports for the image with that expected
                    // size as a relative gap: 0 means they agree, and 1 means the reported size is
                    // twice the expected one.
                    double correction_x = ((double)image.Size.Width / placeholderWidth) - 1;
                    double correction_y = ((double)image.Size.Height / placeholderHeigth) - 1;
                    double correction = Math.Max(Math.Abs(correction_x), Math.Abs(correction_y));
                    // Only a gap larger than 20 percent on either axis triggers a rescale, and the
                    // axis with the larger gap decides. Example: scaleInt 50 and a reported width
                    // twice the expected one give corr 1, so both scalings become 25.
                    if (correction > .2)
                    {
                        double corr = (Math.Abs(correction_x) > Math.Abs(correction_y)) ? correction_x : correction_y;
                        // corr is the relative gap, so 1 + corr is the ratio. This divides the
                        // scaling by that ratio and truncates the result to whole percent.
                        scaleInt = (int)((double)scaleInt / (1 + corr));
                        image.HorizontalScaling = scaleInt;
                        image.VerticalScaling = scaleInt;
                        LOGGER.DebugFormat("Bild neu skalieren: {0}; Korrektur: {1}; Soll-Skalierung: {2}; Bild-Skalierung: {3}, {4}", image.FileName, corr, scaleInt, image.HorizontalScaling, image.VerticalScaling);
                    }
                }
            }
        }

        /// <summary>
        /// Applies page size and margins from a Page, in millimetres, to the windowed TextControl,
        /// both at document level and on the section with index 1. A null size becomes 210 by 297
        /// and a null margin gets fixed default values; these defaults are written back into page.
        /// errors must be non-null whenever a margin pair does not fit.
        /// </summary>
        public static void AdjustPage(string DocumentFileName, TXTextControl.TextControl textControl, Page page, List<string> errors)
        {
            if (page.size == null)
            {
                page.size = new TextControl.Xml.Size(210, 297);
            }
            if (page.margin == null)
            {
                page.margin = new TextControl.Xml.Margin(20, 15, 10, 15);
            }
            // All margins are zeroed before the size is set, so when a margin pair is rejected
            // below, that axis keeps zero margins rather than its previous values.
            textControl.PageMargins.Left = 0;
            textControl.PageMargins.Right = 0;
            textControl.PageMargins.Top = 0;
            textControl.PageMargins.Bottom = 0;
            textControl.Sections[1].Format.PageMargins.Left = 0;
            textControl.Sections[1].Format.PageMargins.Right = 0;
            textControl.Sections[1].Format.PageMargins.Top = 0;
            textControl.Sections[1].Format.PageMargins.Bottom = 0;

            // PageUnit is set before PageSize and the margins so that the Page values are taken as
            // millimetres.
            textControl.PageUnit = MeasuringUnit.Millimeter;
            textControl.PageSize = new PageSize(page.size.width, page.size.height);
            textControl.Sections[1].Format.PageSize = new PageSize(page.size.width, page.size.height);
            // Margins are applied only if they leave a positive width. For a width of 210, left 20
            // and right 15 leave 175 and are applied, while 110 and 100 leave 0 and are reported
            // as an error instead.
            if (page.size.width - page.margin.left - page.margin.right > 0)
            {
                textControl.PageMargins.Left = page.margin.left;
                textControl.PageMargins.Right = page.margin.right;
                textControl.Sections[1].Format.PageMargins.Left = page.margin.left;
                textControl.Sections[1].Format.PageMargins.Right = page.margin.right;
            }
            else
            {
                string msg = string.Format("Rechter und Linker Rand überlappen in {0}", DocumentFileName);
                errors.Add(msg);
                LOGGER.Error(msg);
            }
            // Same check for the height: top and bottom together must stay below the page height,
            // so for 297 their sum must be less than 297.
            if (page.size.height - page.margin.top - page.margin.bottom > 0)
            {
                textControl.PageMargins.Top = page.margin.top;
                textControl.PageMargins.Bottom = page.margin.bottom;
                textControl.Sections[1].Format.PageMargins.Top = page.margin.top;
                textControl.Sections[1].Format.PageMargins.Bottom = page.margin.bottom;
            }
            else
            {
                string msg = string.Format("Oberer und Unterer Rand überlappen in {0}", DocumentFileName);
                errors.Add(msg);
                LOGGER.Error(msg);
            }
        }

        /// <summary>
        /// Same as the overload above, for a ServerTextControl, except that only the document-level
        /// size and margins are set and no section format is touched; the defaults, zeroing and
        /// overlap checks are identical.
        /// </summary>
        public static void AdjustPage(string DocumentFileName, ServerTextControl textControl, Page page, List<string> errors)
        {
            if (page.size == null)
            {
                page.size = new TextControl.Xml.Size(210, 297);
            }
            if (page.margin == null)
            {
                page.margin = new TextControl.Xml.Margin(20, 15, 10, 15);
            }
            textControl.PageMargins.Left = 0;
            textControl.PageMargins.Right = 0;
            textControl.PageMargins.Top = 0;
            textControl.PageMargins.Bottom = 0;

            textControl.PageUnit = MeasuringUnit.Millimeter;
            textControl.PageSize = new PageSize(page.size.width, page.size.height);
            if (page.size.width - page.margin.left - page.margin.right > 0)
            {
                textControl.PageMargins.Left = page.margin.left;
                textControl.PageMargins.Right = page.margin.right;
            }
            else
            {
                string msg = string.Format("Rechter und Linker Rand überlappen in {0}", DocumentFileName);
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
                string msg = string.Format("Oberer und Unterer Rand überlappen in {0}", DocumentFileName);
                errors.Add(msg);
                LOGGER.Error(msg);
            }
        }

        /// <summary>
        /// Copies font settings onto a selection. Colors, size and name change only when given (a
        /// non-empty name or a positive size). Bold, italic and strikeout are always overwritten,
        /// and underline is always turned off.
        /// </summary>
        public static void ApplyFont(Selection selection, TextControl.Xml.Font font)
        {
            if (!string.IsNullOrEmpty(font.backgroundColor))
            {
                // Color.FromName resolves predefined color names; any other name yields a color
                // whose ARGB components are all zero.
                selection.TextBackColor = Color.FromName(font.backgroundColor);
            }
            if (!string.IsNullOrEmpty(font.color))
            {
                selection.ForeColor = Color.FromName(font.color);
            }
            if (font.fontSize > 0)
            {
                // The stored size is multiplied by 20 before it is set, so a size of 12 becomes
                // 240.
                selection.FontSize = 20 * font.fontSize;
            }
            if (!string.IsNullOrEmpty(font.fontName))
            {
                selection.FontName = font.fontName;
            }
            selection.Bold = font.bold;
            selection.Italic = font.italic;
            selection.Strikeout = font.strikeout;
            selection.Underline = FontUnderlineStyle.None;
        }

        /// <summary>
        /// Saves the whole windowed document to a file, choosing the format from the extension
        /// compared in lower case. A null or empty file name does nothing and returns true. An
        /// empty document skips format selection and leaves a zero-length file. An unknown
        /// extension, or any exception while saving, adds a message to errors and returns false, so
        /// errors must be non-null.
        /// </summary>
        public static bool SaveToFile(TXTextControl.TextControl textControl, string DocumentFileName, List<string> errors, List<string> hints)
        {
            bool result = true;
            try
            {
                if (DocumentFileName != null && "" != DocumentFileName)
                {
                    if(textControl.Text.Length > 0)
                    {
                        SaveSettings settings = new SaveSettings();
                        string ext = Path.GetExtension(DocumentFileName).ToLower();
                        switch (ext)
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
                            case ".xml":
                                textControl.Save(DocumentFileName, StreamType.XMLFormat, settings);
                                break;
                            // .tx files use the same internal Unicode format as GetData and
                            // SetData, written to a file instead of a byte array.
                            case ".tx":
                                textControl.Save(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
                                break;
                            // Unlike the ServerTextControl overload, an unknown extension is
                            // reported as an error and nothing is written.
                            default:
                                string msg = string.Format("Unbekanntes Dateiformat ({1}): {0}", DocumentFileName, ext);
                                LOGGER.Error(msg);
                                errors.Add(msg);
                                result = false;
                                break;
                        }
                    }
                    else
                    {
                        // FileMode.Truncate opens only an existing file, so a missing file is
                        // created with FileMode.Create instead; both paths end with an empty file
                        // of that name.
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
                // The log entry receives the full exception, while the errors list receives only
                // the file name and message.
                string msg = string.Format("Fehler beim Speichern des Dokuments: {0}\n{1}", DocumentFileName, ex.Message);
                LOGGER.Error(msg, ex);
                errors.Add(msg);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same rules as the windowed overload, with one difference: an unknown or missing
        /// extension is saved as plain text instead of being reported, so this overload returns
        /// false only when an exception occurs.
        /// </summary>
        public static bool SaveToFile(ServerTextControl textControl, string DocumentFileName, List<string> errors, List<string> hints)
        {
            bool result = true;
            try
            {
                if (DocumentFileName != null && "" != DocumentFileName)
                {
                    if(textControl.Text.Length > 0)
                    {
                        SaveSettings settings = new SaveSettings();
                        string ext = Path.GetExtension(DocumentFileName).ToLower();
                        switch (ext)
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
                            case ".xml":
                                textControl.Save(DocumentFileName, StreamType.XMLFormat, settings);
                                break;
                            case ".tx":
                                textControl.Save(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
                                break;
                            default:
                                // Files with any extension not listed above, including files with
                                // no extension, are written as plain text.
                                textControl.Save(DocumentFileName, StreamType.PlainText, settings);
                                break;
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
                string msg = string.Format("Fehler beim Speichern des Dokuments: {0}\n{1}", DocumentFileName, ex.Message);
                LOGGER.Error(msg, ex);
                errors.Add(msg);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Loads a file into the windowed control's current selection, choosing the format from the
        /// lower-cased extension; any extension not listed, including none, is read as plain text.
        /// A zero-length file loads nothing and still returns true. A missing file, or any
        /// exception while loading, adds a message to errors and returns false.
        /// </summary>
        public static bool LoadSelectionFromFile(TXTextControl.TextControl textControl, string DocumentFileName, List<string> errors, List<string> hints)
        {
            bool result = true;
            LoadSettings settings = new LoadSettings();
            settings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord | ApplicationFieldFormat.HighEdit | ApplicationFieldFormat.MSWordTXFormFields;

            try
            {
                // Only the empty string is excluded here. A null name continues to File.Exists,
                // which returns false for null, so it is reported as not found.
                if(DocumentFileName != "")
                {
                    if(File.Exists(DocumentFileName))
                    {
                        FileInfo fileInfo = new FileInfo(DocumentFileName);
                        if (fileInfo.Length > 0)
                        {
                            string ext = Path.GetExtension(DocumentFileName).ToLower();
                            switch (ext)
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
                                case ".xml":
                                    textControl.Selection.Load(DocumentFileName, StreamType.XMLFormat, settings);
                                    break;
                                case ".tx":
                                    textControl.Selection.Load(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
                                    break;
                                case ".tx4":
                                    LOGGER.DebugFormat("Datei im TX4 Format laden: {0}", DocumentFileName);
                                    // The Page starts empty and is passed to TX4.GetContent
                                    // together with the file path. After the content is in the
                                    // selection, AdjustPage applies whatever size and margins the
                                    // Page holds and substitutes defaults for null ones.
                                    Page textSizeSettings = new Page();
                                    byte[] dataTX4 = TX4.GetContent(textSizeSettings, DocumentFileName, errors);
                                    textControl.Selection.Load(dataTX4, BinaryStreamType.InternalUnicodeFormat, settings);
                                    AdjustPage(DocumentFileName, textControl, textSizeSettings, errors);
                                    break;
                                default:
                                    LOGGER.DebugFormat("Datei im TXT Format laden: {0}", DocumentFileName);
                                    textControl.Selection.Load(DocumentFileName, StreamType.PlainText, settings);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        string msg = string.Format("Datei wurde nicht gefunden: {0}", DocumentFileName);
                        LOGGER.Error(msg);
                        errors.Add(msg);
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("Fehler beim Laden der Datei: {0}\n{1}", DocumentFileName, ex.Message);
                LOGGER.Error(msg, ex);
                errors.Add(msg);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Loads a file as the whole document of a ServerTextControl, choosing the format from the
        /// lower-cased extension. Extensions without their own case, including .txt and none, are
        /// read as text with the given code page. A zero-length file loads nothing, but the font is
        /// still applied when given. A missing file or an exception adds to errors and returns
        /// false. font may be null; errors, and hints in the RTF fallback, are used without null
        /// checks.
        /// </summary>
        public static bool LoadFromFile(ServerTextControl textControl, string DocumentFileName, int encoding, TextControl.Xml.Font font, List<string> errors, List<string> hints)
        {
            bool result = true;
            LoadSettings settings = new LoadSettings();
            settings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord | ApplicationFieldFormat.HighEdit | ApplicationFieldFormat.MSWordTXFormFields;

            try
            {
                if (DocumentFileName != "")
                {
                    if (File.Exists(DocumentFileName))
                    {
                        FileInfo fileInfo = new FileInfo(DocumentFileName);
                        if (fileInfo.Length > 0)
                        {
                            string ext = Path.GetExtension(DocumentFileName).ToLower();
                            switch (ext)
                            {
                                case ".rtf":
                                    LOGGER.DebugFormat("Datei im RTF Format laden: {0}", DocumentFileName);
                                    {
                                        // If the RTF loader throws, the file is read again as
                                        // plain text so its content still appears. This fallback
                                        // overwrites encoding with the system default code page
                                        // even when one was passed, applies the font to the
                                        // selection first and records a hint that the file was
                                        // converted. An exception inside the fallback reaches the
                                        // outer handler.
                                        try
                                        {
                                            textControl.Load(DocumentFileName, StreamType.RichTextFormat, settings);
                                        }
                                        catch(Exception rtfe)
                                        {
                                            LOGGER.Error("Fehler beim Laden einer RTF Datei", rtfe);
                                            LOGGER.WarnFormat("Datei alternativ im TXT Format laden: {0}", DocumentFileName);
                                            if (font != null)
                                            {
                                                ApplyFont(textControl.Selection, font);
                                            }
                                            encoding = System.Text.Encoding.Default.CodePage;
                                            Encoding rtfEnc = System.Text.Encoding.GetEncoding(encoding);
                                            LOGGER.DebugFormat("Datei mit Encoding {1}[{2}] laden: {0}", DocumentFileName, rtfEnc.EncodingName, rtfEnc.CodePage);
                                            StreamReader rtfFile = new StreamReader(DocumentFileName, rtfEnc, false);
                                            string rtfContent = rtfFile.ReadToEnd();
                                            rtfFile.Close();
                                            textControl.Text = rtfContent;
                                            hints.Add("Datei automatisch konvertiert.");
                                        }
                                        break;
                                    }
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
                                case ".xml":
                                    LOGGER.DebugFormat("Datei im XML Format laden: {0}", DocumentFileName);
                                    textControl.Load(DocumentFileName, StreamType.XMLFormat, settings);
                                    break;
                                case ".tx":
                                    LOGGER.DebugFormat("Datei im TX Format laden: {0}", DocumentFileName);
                                    textControl.Load(DocumentFileName, StreamType.InternalUnicodeFormat, settings);
                                    break;
                                // As in LoadSelectionFromFile, but the content replaces the whole
                                // document, and the ServerTextControl overload of AdjustPage sets
                                // only document-level page settings.
                                case ".tx4":
                                    LOGGER.DebugFormat("Datei im TX4 Format laden: {0}", DocumentFileName);
                                    Page page = new Page();
                                    byte[] dataTX4 = TX4.GetContent(page, DocumentFileName, errors);
                                    textControl.Load(dataTX4, BinaryStreamType.InternalUnicodeFormat, settings);
                                    AdjustPage(DocumentFileName, textControl, page, errors);
                                    break;
                                default:
                                    if (font != null)
                                    {
                                        ApplyFont(textControl.Selection, font);
                                    }
                                    // A code page of 0 means the default from Encoding.Default;
                                    // for example, 65001 reads the file as UTF-8. An unknown code
                                    // page makes GetEncoding throw, which ends in the outer catch
                                    // with result false.
                                    if (encoding == 0)
                                    {
                                        encoding = System.Text.Encoding.Default.CodePage;
                                    }
                                    Encoding enc = System.Text.Encoding.GetEncoding(encoding);
                                    LOGGER.DebugFormat("Datei mit Encoding {1}[{2}] laden: {0}", DocumentFileName, enc.EncodingName, enc.CodePage);
                                    // Passing false means a byte order mark is not used to switch
                                    // to another encoding; the chosen code page decodes the file.
                                    StreamReader file = new StreamReader(DocumentFileName, enc, false);
                                    string fileContent = file.ReadToEnd();
                                    file.Close();
                                    textControl.Text = fileContent;
                                    break;
                            }
                        }
                        else if (font != null)
                        {
                            ApplyFont(textControl.Selection, font);
                        }
                    }
                    else
                    {
                        string msg = string.Format("Datei wurde nicht gefunden: {0}", DocumentFileName);
                        LOGGER.Error(msg);
                        errors.Add(msg);
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("Fehler beim Laden der Datei: {0}\n{1}", DocumentFileName, ex.Message);
                LOGGER.Error(msg, ex);
                errors.Add(msg);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Changes each image in the main image collection that is anchored with FixedOnPage to
        /// MoveWithText and recomputes its location against a reference point in the text. As a
        /// side effect, the control's input position is moved to text position 1.
        /// </summary>
        public static void ConvertFixedOnPageImages(ServerTextControl textControl, Page page, List<string> errors)
        {
            foreach (Image image in textControl.Images)
            {
                if ((image.InsertionMode & ImageInsertionMode.FixedOnPage) == ImageInsertionMode.FixedOnPage)
                {
                    // Logs the image's original location, insertion mode and text position before
                    // they are changed.
                    LOGGER.Error(string.Format("Bild: POS={0},{1} INS={2} TP={3}", image.Location.X, image.Location.Y, image.InsertionMode, image.TextPosition));
                    Point imageLocation = image.Location;
                    // The left margin comes from the section returned by Sections.GetItem() and is
                    // read before the input position is moved.
                    double realLeftMargin = textControl.Sections.GetItem().Format.PageMargins.Left;
                    // The input position is set to text position 1, and the location read from
                    // this InputPosition object serves as the reference point.
                    InputPosition pos = new InputPosition(1);
                    textControl.InputPosition = pos;
                    Point p = pos.Location;
                    // Clears only the FixedOnPage bit and adds MoveWithText, so any other flags,
                    // such as DisplaceText, are kept.
                    image.InsertionMode = (image.InsertionMode & ~ImageInsertionMode.FixedOnPage) | ImageInsertionMode.MoveWithText;
                    // The new x is the old x plus the reference x minus twice the left margin, and
                    // the new y is the old y plus the reference y. Example: old (3000, 2000),
                    // margin 1134 and reference (1134, 1500) give x = 3000 - 1134 + 0 = 1866 and y
                    // = 3500.
                    int x = imageLocation.X - (int)realLeftMargin + (p.X - (int)realLeftMargin);
                    int y = imageLocation.Y + p.Y;
                    image.Location = new Point(x, y);
                }
            }
        }
    }
}
