// Stand-in for the word-processing library's enums and small value types (namespace TXTextControl): written from the callers in this repo; not the vendor's code.
using System;

namespace TXTextControl
{
	/// <summary>File formats of Load/Save with a path.</summary>
	public enum StreamType
	{
		InternalUnicodeFormat,
		RichTextFormat,
		MSWord,
		WordprocessingML,
		AdobePDF,
		HTMLFormat,
		PlainText
	}

	/// <summary>Formats of Load/Save with a byte array.</summary>
	public enum BinaryStreamType
	{
		InternalUnicodeFormat
	}

	/// <summary>Formats of Load/Save with a string.</summary>
	public enum StringStreamType
	{
		RichTextFormat,
		PlainAnsiText,
		PlainTextUnicode
	}

	/// <summary>How fields of other programs are read; this stand-in reads them all alike.</summary>
	public enum ApplicationFieldFormat
	{
		Automatic,
		MSWord,
		RetainContent
	}

	/// <summary>Unit of PageSize and PageMargins; both names are used by the callers.</summary>
	public enum MeasuringUnit
	{
		Millimeter,
		Millimeters = Millimeter
	}

	public enum FontUnderlineStyle
	{
		None,
		ContinuousUnderline,
		ContinuousNonUnderline
	}

	[Flags]
	public enum HeaderFooterType
	{
		Header = 1,
		FirstPageHeader = 2,
		Footer = 4,
		FirstPageFooter = 8,
		All = 15
	}

	public enum HighlightMode
	{
		Never,
		Always
	}

	/// <summary>Placement of an image; the flags combine (e.g. MoveWithText | AboveTheText).</summary>
	[Flags]
	public enum ImageInsertionMode
	{
		AsCharacter = 0x1,
		DisplaceText = 0x2,
		MoveWithText = 0x10000,
		FixedOnPage = 0x20000,
		BelowTheText = 0x40000,
		AboveTheText = 0x80000
	}

	public enum ImageSaveMode
	{
		SaveAsData,
		SaveAsFileReference
	}

	public enum NumberFormat
	{
		ArabicNumbers
	}

	public enum SectionBreakKind
	{
		BeginAtNewPage,
		BeginAtNewLine
	}

	public enum TabType
	{
		LeftTab,
		RightTab
	}

	public enum TableAddPosition
	{
		Before,
		After
	}

	public enum TextFieldPosition
	{
		OutsideTextField
	}

	/// <summary>The callers take PrintLayout ("Seite") and PageView (preview, its check mark) as the same page view.</summary>
	public enum ViewMode
	{
		Normal,
		PrintLayout,
		PageView = PrintLayout,
		MultiPage
	}

	/// <summary>Version of this stand-in (GetVersionInfo).</summary>
	public class VersionInfo
	{
		public int Major { get { return 1; } }
		public int Minor { get { return 0; } }
		public int ServicePack { get { return 0; } }
		public int Level { get { return 0; } }
	}

	public class LoadSettings
	{
		public ApplicationFieldFormat ApplicationFieldFormat { get; set; }
	}

	public class SaveSettings
	{
		/// <summary>SaveAsFileReference keeps only the file name of images that came from a file; unset, each image's own SaveMode applies.</summary>
		public ImageSaveMode? ImageSaveMode { get; set; }
	}

	/// <summary>Page size in the control's PageUnit.</summary>
	public class PageSize
	{
		public PageSize(double width, double height)
		{
			Width = width;
			Height = height;
		}

		public double Width { get; private set; }
		public double Height { get; private set; }
	}

	/// <summary>Margins of one section (or of all sections when taken from the control), in the control's PageUnit.</summary>
	public class PageMargins
	{
		private readonly Document doc;
		private readonly Section section;

		internal PageMargins(Document doc, Section section)
		{
			this.doc = doc;
			this.section = section;
		}

		private Section First { get { return section ?? doc.Secs[0]; } }

		private void Set(Action<Section, int> set, double value)
		{
			int twips = Units.ToTwips(value, doc.Unit);
			if (section != null)
				set(section, twips);
			else
				foreach (Section s in doc.Secs)
					set(s, twips);
			doc.Notify(false);
		}

		public double Left { get { return Units.FromTwips(First.ML, doc.Unit); } set { Set((s, v) => s.ML = v, value); } }
		public double Right { get { return Units.FromTwips(First.MR, doc.Unit); } set { Set((s, v) => s.MR = v, value); } }
		public double Top { get { return Units.FromTwips(First.MT, doc.Unit); } set { Set((s, v) => s.MT = v, value); } }
		public double Bottom { get { return Units.FromTwips(First.MB, doc.Unit); } set { Set((s, v) => s.MB = v, value); } }
	}

	internal static class Units
	{
		internal const double TwipsPerMm = 1440.0 / 25.4;

		internal static int ToTwips(double value, MeasuringUnit unit)
		{
			return (int)Math.Round(value * TwipsPerMm);
		}

		internal static double FromTwips(int twips, MeasuringUnit unit)
		{
			return Math.Round(twips / TwipsPerMm, 2);
		}
	}
}
