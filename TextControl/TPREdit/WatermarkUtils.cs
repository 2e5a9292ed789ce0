/*
 * Builds watermark images from Watermark settings, places one behind the text of each
 * TXTextControl page, and can find or remove them again. The ServerTextControl and TextControl
 * overloads only fetch the pages and image collection and forward to the collection-based
 * versions. AddWatermark first resolves one image for page 1 and one for later pages, either text
 * rendered by CreateMetafile or bitmaps loaded from files. It then adds a copy to each page,
 * scaled and offset according to its ImagePosition flags. Every added image carries
 * NAME_WATERMARK, the only thing ContainsWatermark and DeleteWatermark match on. Missing image
 * files are logged and appended to the caller's errors list.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using TextControl.TPREdit.Xml;
using TXTextControl;
using static TextControl.TPREdit.Xml.Watermark;
using Image = TXTextControl.Image;

namespace TextControl.TPREdit {
    class WatermarkUtils {

        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(WatermarkUtils));

        /// <summary>
        /// Marks every image AddWatermark inserts; ContainsWatermark and DeleteWatermark recognise
        /// watermarks only by this name, so images added under any other name are not found by
        /// them.
        /// </summary>
        public const string NAME_WATERMARK = "__WASSERZEICHEN__";
        public const string RESOURCE_COPY = "TextControl.TPREdit.Kopie.emf";
        public const string RESOURCE_DRAFT = "TextControl.TPREdit.Entwurf.emf";
        public const string RESOURCE_SECRET = "TextControl.TPREdit.Vertraulich.emf";

        /// <summary>
        /// Rotation in degrees passed to CreateMetafile for every generated text watermark; GDI+
        /// turns positive angles clockwise on screen, so 315 tilts the text 45 degrees
        /// counter-clockwise.
        /// </summary>
        public const float FREETEXT_ROTATION = 315.0f;

        /// <summary>
        /// Watermarks the whole document, starting at page 1 of the server control's pages and
        /// images.
        /// </summary>
        public static void AddWatermark(Watermark watermark, ServerTextControl textControl, List<string> errors) {
            PageCollection pages = textControl.GetPages();
            ImageCollection images = textControl.Images;
            AddWatermark(watermark, pages, 1, images, errors);
        }

        public static void AddWatermark(Watermark watermark, TXTextControl.TextControl textControl, List<string> errors) {
            PageCollection pages = textControl.GetPages();
            ImageCollection images = textControl.Images;
            AddWatermark(watermark, pages, 1, images, errors);
        }

        /// <summary>
        /// Adds the watermark to each page numbered startPage or higher and leaves earlier pages
        /// alone. Existing watermark images are not removed, so calling it twice stacks two per
        /// page unless DeleteWatermark runs first.
        /// </summary>
        public static void AddWatermark(Watermark watermark, PageCollection pages, int startPage, ImageCollection images, List<string> errors) {

            // A null watermark or type None adds nothing and writes nothing to errors.
            if (watermark != null && watermark.type != Watermark.Type.None) {

                // image1 is drawn on page 1 and imageN on every later page. A null leaves those
                // pages without a watermark.
                System.Drawing.Image image1 = null;
                System.Drawing.Image imageN = null;

                // Default placement, top-left at original size, kept when a branch sets no
                // position of its own.
                ImagePosition imagePos1 = ImagePosition.Left | ImagePosition.Top | ImagePosition.Original;
                ImagePosition imagePosN = ImagePosition.Left | ImagePosition.Top | ImagePosition.Original;

                // Text type: a fixed word chosen by textText is rendered once, and the same image
                // object serves every page, with textPosN used for page 1 as well. Any other
                // textText value leaves both images null, so no page gets a watermark.
                if (watermark.type == Watermark.Type.Text) {
                    if (watermark.textText == ImageText.Draft) {
                        imageN = CreateMetafile("Entwurf", watermark.textFontName, watermark.textFontSize, watermark.textFontStyle, Color.FromArgb(watermark.textFontColor), FREETEXT_ROTATION, errors);
                        image1 = imageN;
                    } else if (watermark.textText == ImageText.Copy) {
                        imageN = CreateMetafile("Kopie", watermark.textFontName, watermark.textFontSize, watermark.textFontStyle, Color.FromArgb(watermark.textFontColor), FREETEXT_ROTATION, errors);
                        image1 = imageN;
                    } else if (watermark.textText == ImageText.Secret) {
                        imageN = CreateMetafile("Vertraulich", watermark.textFontName, watermark.textFontSize, watermark.textFontStyle, Color.FromArgb(watermark.textFontColor), FREETEXT_ROTATION, errors);
                        image1 = imageN;
                    }
                    imagePos1 = watermark.textPosN;
                    imagePosN = watermark.textPosN;
                } else if (watermark.type == Watermark.Type.FreeText) {
                    // A null or empty later-page text leaves imageN null, so pages after the first
                    // get nothing.
                    if (watermark.freeTextN != null && watermark.freeTextN.Length > 0) {
                        imageN = CreateMetafile(watermark.freeTextN, watermark.freeFontName, watermark.freeFontSize, watermark.freeFontStyle, Color.FromArgb(watermark.freeFontColor), FREETEXT_ROTATION, errors);
                        imagePosN = watermark.freePosN;
                    }
                    // When the first page follows the later pages, image1 shares imageN and its
                    // placement, even if imageN stayed null.
                    if (watermark.freeLikeN) {
                        image1 = imageN;
                        imagePos1 = watermark.freePosN;
                    } else {
                        // A separate first-page text still uses the later-page font settings and
                        // rotation; only its text and position differ.
                        if (watermark.freeText1 != null && watermark.freeText1.Length > 0) {
                            image1 = CreateMetafile(watermark.freeText1, watermark.freeFontName, watermark.freeFontSize, watermark.freeFontStyle, Color.FromArgb(watermark.freeFontColor), FREETEXT_ROTATION, errors);
                            imagePos1 = watermark.freePos1;
                        }
                    }
                } else if (watermark.type == Watermark.Type.Custom) {
                    // Custom type: image files are loaded as bitmaps. A path that does not exist
                    // is logged and reported in errors, and the pages it was meant for stay
                    // without a watermark while the others are still processed.
                    if (watermark.imageFileN != null && watermark.imageFileN.Length > 0) {
                        if (File.Exists(watermark.imageFileN)) {
                            imageN = new Bitmap(watermark.imageFileN);
                            imagePosN = watermark.imagePosN;
                        } else {
                            LOGGER.ErrorFormat("Hintergrund-Bild '{0}' nicht gefunden", watermark.imageFileN);
                            errors.Add(string.Format("Hintergrund-Bild '{0}' nicht gefunden", watermark.imageFileN));
                        }
                    }
                    if (!watermark.image1LikeN) {
                        if (watermark.imageFile1 != null && watermark.imageFile1.Length > 0) {
                            if (File.Exists(watermark.imageFile1)) {
                                image1 = new Bitmap(watermark.imageFile1);
                                imagePos1 = watermark.imagePos1;
                            } else {
                                LOGGER.ErrorFormat("Hintergrund-Bild '{0}' nicht gefunden", watermark.imageFile1);
                                errors.Add(string.Format("Hintergrund-Bild '{0}' nicht gefunden", watermark.imageFile1));
                            }
                        }
                    } else {
                        // Sharing also copies the later-page position, replacing imagePos1's
                        // default even when imageN is null.
                        image1 = imageN;
                        imagePos1 = watermark.imagePosN;
                    }
                }

                Image imagewater = null;
                // Page 1 gets image1 and every other page gets imageN; when startPage is above 1,
                // image1 is never used.
                foreach (Page pageobject in pages) {
                    if (pageobject.Number >= startPage) {
                        imagewater = null;
                        ImagePosition imagePos = ImagePosition.Left | ImagePosition.Top | ImagePosition.Original;
                        if (pageobject.Number == 1) {
                            if (image1 != null) {
                                // A new TXTextControl image per page, each wrapping the same
                                // System.Drawing.Image.
                                imagewater = new Image(image1);
                                imagePos = imagePos1;
                            }
                        } else {
                            if (imageN != null) {
                                imagewater = new Image(imageN);
                                imagePos = imagePosN;
                            }
                        }
                        if (imagewater != null) {
                            // The name lets ContainsWatermark and DeleteWatermark find it, and the
                            // two flags stop the user from resizing or dragging it.
                            imagewater.Name = NAME_WATERMARK;
                            imagewater.Sizeable = false;
                            imagewater.Moveable = false;
                            Point p0 = new Point(0, 0);
                            // Inserted at the page origin, behind the text and fixed to this page.
                            // The offsets computed below are added to the Location the control
                            // reports after this insertion.
                            images.Add(imagewater, pageobject.Number, p0, ImageInsertionMode.BelowTheText | ImageInsertionMode.FixedOnPage);
                            // Effective size is the natural size times the control's current
                            // percent scaling.
                            double imageWidth = imagewater.Size.Width * imagewater.HorizontalScaling / 100.0;
                            double imageHeight = imagewater.Size.Height * imagewater.VerticalScaling / 100.0;
                            double pageWidth = pageobject.Bounds.Width;
                            double pageHeight = pageobject.Bounds.Height;
                            int deltaX = 0;
                            int deltaY = 0;
                            double horizontalScaling = 100.0;
                            double verticalScaling = 100.0;
                            // Only the size bits are compared, so Stretch matches only when it is
                            // the sole one of Original, Fit and Stretch; Original or any mix keeps
                            // 100 percent. Stretch scales each axis to the page on its own.
                            // Example: a page of 800 by 1100 and an image of 400 by 500 give 200
                            // and 220 percent.
                            if ((imagePos & (ImagePosition.Original | ImagePosition.Fit | ImagePosition.Stretch)) == ImagePosition.Stretch) {
                                deltaX = 0;
                                deltaY = 0;
                                horizontalScaling = pageWidth * 100.0 / imageWidth;
                                verticalScaling = pageHeight * 100.0 / imageHeight;
                            } else if ((imagePos & (ImagePosition.Original | ImagePosition.Fit | ImagePosition.Stretch)) == ImagePosition.Fit) {
                                deltaX = 0;
                                deltaY = 0;
                                horizontalScaling = pageWidth * 100.0 / imageWidth;
                                verticalScaling = pageHeight * 100.0 / imageHeight;
                                verticalScaling = Math.Min(horizontalScaling, verticalScaling);
                                horizontalScaling = Math.Min(horizontalScaling, verticalScaling);
                            }
                            // The scaled size feeds the alignment offsets below.
                            imageWidth = imageWidth * horizontalScaling / 100.0;
                            imageHeight = imageHeight * verticalScaling / 100.0;
                            // Horizontal offset from the alignment bits; in the example Center
                            // gives 800/2 - 800/2 = 0 and Right gives 800 - 800 = 0. Casting to
                            // int drops fractions, and an image wider than the page yields a
                            // negative offset.
                            if ((imagePos & (ImagePosition.Left | ImagePosition.Center | ImagePosition.Right)) == ImagePosition.Left) {
                                deltaX = 0;
                            } else if ((imagePos & (ImagePosition.Left | ImagePosition.Center | ImagePosition.Right)) == ImagePosition.Center) {
                                deltaX = (int)(pageWidth / 2.0 - imageWidth / 2.0);
                            } else if ((imagePos & (ImagePosition.Left | ImagePosition.Center | ImagePosition.Right)) == ImagePosition.Right) {
                                deltaX = (int)(pageWidth - imageWidth);
                            }
                            // Vertical offset works the same way: in the example Middle gives
                            // 1100/2 - 1000/2 = 50 and Bottom gives 1100 - 1000 = 100.
                            if ((imagePos & (ImagePosition.Top | ImagePosition.Middle | ImagePosition.Bottom)) == ImagePosition.Top) {
                                deltaY = 0;
                            } else if ((imagePos & (ImagePosition.Top | ImagePosition.Middle | ImagePosition.Bottom)) == ImagePosition.Middle) {
                                deltaY = (int)(pageHeight / 2.0 - imageHeight / 2.0);
                            } else if ((imagePos & (ImagePosition.Top | ImagePosition.Middle | ImagePosition.Bottom)) == ImagePosition.Bottom) {
                                deltaY = (int)(pageHeight - imageHeight);
                            }
                            // The offsets are added to the inserted location rather than replacing
                            // it; when both are zero the location is left as it is.
                            if (deltaX != 0 || deltaY != 0) {
                                LOGGER.DebugFormat("Seite: {0}, Location: {1}/{2}", pageobject.Number, imagewater.Location.X, imagewater.Location.Y);
                                imagewater.Location = new Point(imagewater.Location.X + deltaX, imagewater.Location.Y + deltaY);
                            }
                            // Scaling is applied after the move and rounded to a whole percent, so
                            // 199.6 becomes 200.
                            imagewater.HorizontalScaling = (int)Math.Round(horizontalScaling);
                            imagewater.VerticalScaling = (int)Math.Round(verticalScaling);
                            LOGGER.DebugFormat("Seite: {4}, Bild: {0}/{1}, Seite: {2}/{3}", imageWidth, imageHeight, pageWidth, pageHeight, pageobject.Number);
                        }
                    }
                }

            }

        }

        public static void DeleteWatermark(ServerTextControl textControl, List<string> errors) {
            ImageCollection images = textControl.Images;
            DeleteWatermark(images, errors);
        }

        public static void DeleteWatermark(TXTextControl.TextControl textControl, List<string> errors) {
            ImageCollection images = textControl.Images;
            DeleteWatermark(images, errors);
        }

        /// <summary>
        /// Removes every image carrying the watermark name, whatever page it sits on, and leaves
        /// all other images untouched; errors is not written to.
        /// </summary>
        public static void DeleteWatermark(ImageCollection images, List<string> errors) {
            // Matches are collected first and removed in a second loop, so the collection is not
            // changed while it is being enumerated.
            List<Image> toRemove = new List<Image>();
            foreach (Image image in images) {
                if (NAME_WATERMARK.Equals(image.Name)) {
                    toRemove.Add(image);
                }
            }
            foreach (Image image in toRemove) {
                images.Remove(image);
            }
        }

        public static bool ContainsWatermark(ServerTextControl textControl) {
            ImageCollection images = textControl.Images;
            return ContainsWatermark(images);
        }

        public static bool ContainsWatermark(TXTextControl.TextControl textControl) {
            ImageCollection images = textControl.Images;
            return ContainsWatermark(images);
        }

        /// <summary>
        /// Returns true as soon as one image carries the watermark name; an empty collection gives
        /// false.
        /// </summary>
        public static bool ContainsWatermark(ImageCollection images) {
            bool found = false;
            foreach (Image image in images) {
                if (NAME_WATERMARK.Equals(image.Name)) {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Draws the text rotated and centred on a white, rotated-bounds-sized image. A null
        /// text is drawn as an empty string.
        /// </summary>
        public static System.Drawing.Image CreateMetafile(String text, String fontname, float fontsize, FontStyle fontstyle, Color fontColor, float rotation, List<string> errors) {
            LOGGER.InfoFormat("Font erzeugen: {0}, {1}, {2}, {3}", fontname, fontsize, fontstyle, fontColor);
            Font font = new Font(fontname, fontsize, fontstyle);
            if (font == null) {
                bool isAvailable = false;
                foreach (FontFamily family in FontFamily.Families) {
                    if (family.Name.Equals(fontname)) {
                        isAvailable = true;
                    }
                }
                if (isAvailable) {
                    LOGGER.ErrorFormat("Font konnte nicht erzeugt werden: {0}, {1}, {2}, {3}", fontname, fontsize, fontstyle, fontColor);
                    errors.Add(string.Format("Font konnte nicht erzeugt werden: {0}, {1}, {2}, {3}", fontname, fontsize, fontstyle, fontColor));
                } else {
                    LOGGER.ErrorFormat("Font konnte nicht erzeugt werden: {0}, {1}, {2}, {3}\nFont nicht installiert.", fontname, fontsize, fontstyle, fontColor);
                    errors.Add(string.Format("Font konnte nicht erzeugt werden: {0}, {1}, {2}, {3}\nFont nicht installiert.", fontname, fontsize, fontstyle, fontColor));
                }
            }
            if (text == null) {
                LOGGER.DebugFormat("Wasserzeichen ohne Text aufgerufen.");
                text = "";
            }
            Brush fontBrush = new SolidBrush(fontColor);
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Near;

            // Bounds are measured from the rotated glyph outlines at 96 dpi, then grown by the
            // font size on every side as a margin. Example: bounds of 300 by 200 with a 40-point
            // font become 380 by 280, and the bitmap is 380 by 280 pixels after rounding up.
            RectangleF r = GetRotatedTextBounds(text, font, stringFormat, rotation, 96);
            r.Inflate(font.Size, font.Size);

            // A bitmap, since Mono's GDI+ does not record what is drawn into a metafile.
            Bitmap image = new Bitmap((int)Math.Ceiling(r.Width), (int)Math.Ceiling(r.Height));

            using (Graphics graphics = Graphics.FromImage(image)) {
                // The background is filled with white.
                graphics.Clear(Color.White);
                graphics.PageUnit = GraphicsUnit.Display;

                // The rotation pivots on the bitmap centre, and the unrotated text is centred on
                // that same point, so after rotating it stays centred in the padded area.
                float originX = r.Width / 2;
                float originY = r.Height / 2;

                GraphicsState transState = graphics.Save();
                Matrix m = new Matrix();
                m.RotateAt(rotation, new PointF(originX, originY), MatrixOrder.Append);
                graphics.Transform = m;
                // MeasureString gives the unrotated layout size, which is what centring on the
                // pivot needs.
                SizeF textSize = graphics.MeasureString(text, font);
                graphics.DrawString(text, font, fontBrush, r.Width / 2 - textSize.Width / 2, r.Height / 2 - textSize.Height / 2, stringFormat);
                graphics.Restore(transState);
            }
            return image;
        }

        /// <summary>
        /// Returns the box around the text outlines after rotating them about the origin. The box
        /// may have negative X or Y, and CreateMetafile uses only its width and height.
        /// </summary>
        public static RectangleF GetRotatedTextBounds(String text, Font font, StringFormat format, float rotation, float dpiY) {
            GraphicsPath path = new GraphicsPath();
            // Converts the point size to pixels at dpiY; for example, 36 points at 96 dpi gives an
            // em size of 48.
            float emSize = dpiY * font.Size / 72;
            path.AddString(text, font.FontFamily, (int)font.Style, emSize, new PointF(0, 0), format);
            Matrix txm = new Matrix();
            txm.Rotate(rotation, MatrixOrder.Append);
            path.Transform(txm);
            return path.GetBounds();
        }

        /// <summary>
        /// Creates a metafile whose reference device is the graphics of a 16 by 16 bitmap and whose
        /// frame is width by height pixels. A non-empty filename backs it with that file; otherwise
        /// it is kept in memory.
        /// </summary>
        private static Metafile MakeMetafile(float width, float height, String filename) {
            using (Bitmap b = new Bitmap(16, 16)) {
                using (Graphics g = Graphics.FromImage(b)) {
                    var rectf = new RectangleF(0, 0, width, height);
                    Metafile metafile;
                    if (filename != null && filename.Length > 0) {
                        metafile = new Metafile(filename, g.GetHdc(), rectf, MetafileFrameUnit.Pixel);
                    } else {
                        metafile = new Metafile(g.GetHdc(), rectf, MetafileFrameUnit.Pixel);
                    }
                    // The device context taken for the constructor is released before the graphics
                    // and the bitmap are disposed.
                    g.ReleaseHdc();
                    return metafile;
                }
            }
        }
    }
}
