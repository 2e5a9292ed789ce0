/*
 * Reads a TX4 document file, fills a page's size and margins from its header, and returns the
 * document bytes with the header blocks cut off. GetContent maps the fixed header from the start
 * of the file and converts page size and margins from twips to millimeters. It then walks past the
 * fixed header, the optional device block and, in the extended format, the extra header to find
 * where the content starts. The page size comes from a paper-size code, looked up through two
 * parallel tables, with orientation taken from flag bits. If the cut fails, the whole file is
 * returned and an error message goes into the caller's list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TextControl.Ini;
using TextControl.Xml;
using TextControl.Common;
using log4net;

namespace TextControl
{
    /// <summary>
    /// File header of a TX4 document. If wDevFlags is 3, a TP20 data block
    /// follows the header; its size is stored in its first two bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct tagFHEAD
    {
        /// <summary>
        /// Format marker that GetContent compares with two values to choose the simple or the
        /// extended layout.
        /// </summary>
        public UInt16 wID;
        public ushort wVers;          // 1
        public ushort cfl;            // 1
        public ushort pflags;
        /// <summary>
        /// Paper-size code; GetPageIndex and GetPageOrientation decode it with the SIZEMASK bits.
        /// </summary>
        public ushort wPSize;
        public ushort left;           // 0
        public ushort right;          // 0
        public ushort top;            // 0
        public ushort bottom;         // 0
        public ushort firstyoffset;   // 0
        public ushort font_ls;        // 0
        public ushort nleading;       // 0
        public ushort pages;          // 0
        public ushort ccfl;           // 0
        public ushort chdr;           // 0
        public ushort clabel;         // 0
        public ushort clcf;           // 0
        /// <summary>
        /// Header length in bytes, which is where GetContent starts the content offset.
        /// </summary>
        public ushort wSize;
        public ushort wDevFlags;      // 3 of 4 (tab settings are following)
        public ushort wDevSize;       // Size of the TP20-data block
    }

    /// <summary>
    /// Extra header of a TX4 document in the extended format.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct tagFHEAD1
    {
        public ushort wFirstTabstop;  // Index of first tab-position in document
        public ushort wSpecialTab;    // Index of special tab-symbol in chart
        public ushort wCursorDir;     // 0 means false, 1 means true
        public ushort wZoomType;      // Type of zoom
        public ushort wZoomFactor;    // Factor of zoom

        /// <summary>
        /// Added to wExtraSize to step past this header and the block that follows it.
        /// </summary>
        public ushort wSize;
        public ushort wExtraSize;  // has a size of wFONTHEADER
    }


    class TX4
    {

        /// <summary>
        /// Low 10 bits hold the paper code when the DMPAPER bit is set; for example 0x8009 has that
        /// bit set and a code of 9.
        /// </summary>
        public const Int32 SIZEMASK_FORMAT = 1023; // 10 Bits for the page size
        public const Int32 SIZEMASK_ORIENT = 1 << 14; // Bit for the orientation mask
        public const Int32 SIZEMASK_DMPAPER = 1 << 15; // Bit to see if it's a printer format

        // Breit x Hoehe in Twips
        public const Int32 DINA4_X = 11906;
        public const Int32 DINA4_Y = 16837;

        public const Int32 DINA5_X = 8418;
        public const Int32 DINA5_Y = 11906;

        public const Int32 B5_X = 9978;
        public const Int32 B5_Y = 14174;

        public const Int32 USLET_X = 12240;
        public const Int32 USLET_Y = 15840;

        public const Int32 USLONG_X = 12240;
        public const Int32 USLONG_Y = 20160;

        /// <summary>
        /// Logger for format detection and for header-cutting errors.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(TX4));

        /// <summary>
        /// page may be null to skip the page setup. Messages are added to errors, which must be
        /// non-null when a cut fails on a non-empty file. The whole file is read into memory.
        /// </summary>
        public static byte[] GetContent(Page page, string contentFileName, List<string> errors) {
            byte[] data = System.IO.File.ReadAllBytes(contentFileName);

            tagFHEAD fileHeader = Utils.ReadFromByte<tagFHEAD>(data);

            if (page != null) {
                // 1440 twips per inch divided by 25.4 mm per inch; DINA4_X of 11906 twips divided
                // by this gives 210.0 mm.
                double twipsPerMillimeter = 56.69291338582677;
                // Passing true lets a landscape code swap width and height.
                page.size = GetPageHeightWidth(fileHeader.wPSize, true);
                page.size.width = Math.Round(page.size.width / twipsPerMillimeter, 1);
                page.size.height = Math.Round(page.size.height / twipsPerMillimeter, 1);

                page.margin = new Margin();
                page.margin.left = Math.Round(fileHeader.left / twipsPerMillimeter, 1);
                page.margin.top = Math.Round(fileHeader.top / twipsPerMillimeter, 1);
                page.margin.right = Math.Round(fileHeader.right / twipsPerMillimeter, 1);
                page.margin.bottom = Math.Round(fileHeader.bottom / twipsPerMillimeter, 1);

                page.headerFooterDistance = new HeaderFooterDistance();
                // The header has no separate fields for these distances, so they are set to the
                // top and bottom margins.
                page.headerFooterDistance.firstPageHeaderDistance = page.margin.top;
                page.headerFooterDistance.firstPageFooterDistance = page.margin.bottom;
                page.headerFooterDistance.headerDistance = page.margin.top;
                page.headerFooterDistance.footerDistance = page.margin.bottom;
            }

            bool mode = false;
            // An unknown marker only logs a warning and is then handled with the simple layout,
            // because mode stays false.
            if (fileHeader.wID == 29182) {
                LOGGER.DebugFormat("TX4 im einfachen Format: {0}", contentFileName);
            } else if (fileHeader.wID == 26476) {
                LOGGER.DebugFormat("TX4 im erweiterten Format: {0}", contentFileName);
                mode = true;
            } else {
                LOGGER.WarnFormat("TX4 im unbekannten Format: {0}", contentFileName);
            }

            // The content offset starts right after the fixed header.
            int index = fileHeader.wSize;
            if (fileHeader.wDevFlags == 3) {
                // The block length is read from the block's own first two bytes, and 2 more are
                // added for that length field: with wSize 40 and a length of 100, the offset
                // becomes 142.
                int devSize = BitConverter.ToUInt16(data, index);
                index = index + devSize + 2;
            }

            if (mode) {
                // In the extended format, the extra header sits right after the device block, or
                // right after the fixed header when there is no device block.
                tagFHEAD1 extraHeader = Utils.ReadFromByte<tagFHEAD1>(data, index);
                index = index + extraHeader.wSize + extraHeader.wExtraSize;
            }

            try {
            	// An offset past the end of the file makes the target array size negative, so
            	// GetAfter throws and the catch below handles it.
            	return GetAfter(index, data);
            } catch (Exception e) {
                LOGGER.DebugFormat("Fehler beim Entfernen des TX4-Headers: {0}", e.Message);
               // An empty file adds no error entry and is simply returned.
               if (data != null && data.Length > 0) {
                    string error = string.Format("TX4 Header in Datei {0} nicht gefunden", contentFileName);
                    errors.Add(error);
                    LOGGER.Error(error);
                }
            }
            // Fallback: the unmodified bytes, header included.
            return data;
        }

        /// <summary>
        /// Runs parallel to glptPageSize: entry i is the DMPAPER code for size i. The lookup stops
        /// at the first match, so code 9 always resolves to index 0.
        /// </summary>
        public static readonly int[] glnDmPageSize = new int[]{
            9,      /* DMPAPER_A4; */
            11,     /* DMPAPER_A5; */
            13,     /* DMPAPER_B5; */
            1,      /* DMPAPER_LETTER; */
            5,      /* DMPAPER_LEGAL; */
            9,      /* DMPAPER_A4; */
      };
        public static readonly Size[] glptPageSize = new Size[]{
                /* DINA4 */     new Size(DINA4_X, DINA4_Y),
                /* DINA5 */     new Size(DINA5_X, DINA5_Y),
                /* B5 */        new Size(B5_X, B5_Y),

                /* LETTER */    new Size(USLET_X, USLET_Y),      /* 12240 x 15840 */
                /* LONG */      new Size(USLONG_X, USLONG_Y),     /* 12240 x 20160 */
                /* DINA4 */     new Size(DINA4_X, DINA4_Y)
        };

        /// <summary>
        /// With the DMPAPER bit set, the low 10 bits are a code searched in glnDmPageSize; 0x8001
        /// gives code 1 and index 3, which is LETTER. Without that bit, psize is itself the table
        /// index, so 4 gives LONG. Anything unmatched or out of range, such as 7, falls back to
        /// index 0.
        /// </summary>
        private static int GetPageIndex(uint psize) {
            // Check if it's a printer format
            if ((psize & SIZEMASK_DMPAPER) != 0)
            {
                int DMPAPER_PSIZE = (int)(psize & (SIZEMASK_FORMAT));
                for (int i=0; i < glptPageSize.Length; i++)
                {
                    if (glnDmPageSize[i] == DMPAPER_PSIZE)
                    {
                        return i;
                    }
                }
            }
            else if (psize < glptPageSize.Length) {
                return (int)psize;
            }
            return 0;
        }

        private static bool GetPageOrientation (uint psize) {
            // Landscape only when both the DMPAPER bit and the orientation bit are set; a plain
            // index with bit 14 set is not landscape and falls back to index 0.
            return (psize & (SIZEMASK_DMPAPER | SIZEMASK_ORIENT)) == (SIZEMASK_DMPAPER | SIZEMASK_ORIENT);
        }

        private static Size GetPageHeightWidth(uint psize, bool orient)
        {
            Size size = new Size();
            int index = GetPageIndex(psize);

            // Width and height are swapped only when the caller allows orientation and the code
            // marks landscape.
            if (orient && GetPageOrientation (psize))
            {
                size.width = glptPageSize[index].height;
                size.height = glptPageSize[index].width;
            }
            else
            {
                size.width = glptPageSize[index].width;
                size.height = glptPageSize[index].height;
            }
            return size;
        }

        /// <summary>
        /// Copies everything from index to the end of source into a new array; an index equal to
        /// the length gives an empty array.
        /// </summary>
        private static byte[] GetAfter(int index, byte[] source) {
            byte[] target = new byte[source.Length - index];
            Array.Copy(source, index, target, 0, target.Length);
            return target;
        }

    }
}
