/*
 * Declares two binary header structures laid out field by field in declaration order with no
 * padding, for marshaling to or from raw bytes.
 */
using System.Runtime.InteropServices;
using TextControl.Common;

namespace TextControl {
    /// <summary>
    /// With Pack = 1 and fifteen 2-byte fields, this layout takes exactly 30 bytes, and the field
    /// order must not change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tagFHEAD {
        public ushort wID;
        public ushort wSize;
        public ushort wVersion;
        public ushort wFlags;
        public ushort wMode;
        public ushort wZoom;
        public ushort wTAStyle;
        public short nTAWidth;
        public short nTAHeight;
        public ushort wPSize;
        public short left;
        public short top;
        public short right;
        public short bottom;
        public ushort wDevFlags;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tagFHEAD1 {
        public ushort wSize;
        public ushort wOption;
        public ushort wMaxId;
        public ushort wExtraSize;
        public char cControlDelimiter;
        public char cDataDelimiter;
        public ushort wControlFileOffset;
        public ushort wDataFileOffset;
    };
}
