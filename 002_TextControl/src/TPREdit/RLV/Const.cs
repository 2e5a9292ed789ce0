// Stand-in for the missing project class TextControl.TPREdit.RLV.Const: written from the callers in this repo.
using DatenArt = TextControl.TPREdit.Print.DatenArt;

namespace TextControl.TPREdit.RLV
{
	/// <summary>
	/// Tables of the RLV import, one row per data kind (Art): the kind number (Arten), the name of
	/// its entry in the [RLV] section (RlvEntries, "DA" and the four-digit kind, e.g. "DA4000"),
	/// the data ID that each print table column carries for that kind (ColVerweis) and the default
	/// page break options of its block.
	/// The data ID of a FELDER.COL field is kind * 100 + column number (1-based), e.g. 400003 is
	/// column 3 (c_druck_3) of the positions (4000).
	/// </summary>
	public static class Const
	{
		public static readonly long[] Arten = new long[]
		{
			DatenArt.Steuer, DatenArt.Global, DatenArt.Kunden, DatenArt.Mandant,
			DatenArt.Global1, DatenArt.Global2, DatenArt.Global3, DatenArt.Global4, DatenArt.Global5, DatenArt.Global6, DatenArt.Global7,
			DatenArt.Vorwort, DatenArt.Vorwort1, DatenArt.Vorwort2,
			DatenArt.TitelH, DatenArt.Pos, DatenArt.TitelF,
			DatenArt.STitelH, DatenArt.STitel, DatenArt.STitelF, DatenArt.SLosF,
			DatenArt.SSchlussH, DatenArt.SSchluss, DatenArt.SSchlussF, DatenArt.SBruttoF,
			DatenArt.Nachwort, DatenArt.Nachwort2, DatenArt.Nachwort3,
			DatenArt.ZulagenH, DatenArt.Zulagen, DatenArt.ZulagenF,
			DatenArt.RSchluss, DatenArt.RListeH, DatenArt.RListe, DatenArt.RListeF,
			DatenArt.Gezahlt, DatenArt.GezahltF, DatenArt.Lohnsumme
		};

		/// <summary>
		/// Columns of the print table te_druck.
		/// </summary>
		public static readonly string[] SelectColumn = new string[]
		{
			"c_druck_1", "c_druck_2", "c_druck_3", "c_druck_4", "c_druck_5", "c_druck_6",
			"c_druck_7", "c_druck_8", "c_druck_9", "c_druck_10", "c_druck_11", "c_druck_12",
			"i_druck_1", "i_druck_2", "i_druck_3", "i_druck_4",
			"d_druck_1", "d_druck_2", "l_druck_1", "l_druck_2"
		};

		public static readonly string[] RlvEntries = Names();

		public static readonly int[][] ColVerweis = References();

		/// <summary>
		/// Universal reports have the same columns.
		/// </summary>
		public static readonly int[][] ColVerweisUni = ColVerweis;

		public static readonly bool[] VorherSeitenwechsel = Flags();
		public static readonly bool[] NachherSeitenwechsel = Flags(DatenArt.Vorwort);
		public static readonly bool[] Zusammenhalten = Flags(DatenArt.Pos);

		private static string[] Names()
		{
			string[] names = new string[Arten.Length];
			for (int row = 0; row < Arten.Length; row++)
			{
				names[row] = string.Format("DA{0:0000}", Arten[row]);
			}
			return names;
		}

		private static int[][] References()
		{
			int[][] references = new int[Arten.Length][];
			for (int row = 0; row < Arten.Length; row++)
			{
				references[row] = new int[SelectColumn.Length];
				for (int col = 0; col < SelectColumn.Length; col++)
				{
					references[row][col] = (int)Arten[row] * 100 + col + 1;
				}
			}
			return references;
		}

		private static bool[] Flags(params long[] kinds)
		{
			bool[] flags = new bool[Arten.Length];
			for (int row = 0; row < Arten.Length; row++)
			{
				flags[row] = System.Array.IndexOf(kinds, Arten[row]) >= 0;
			}
			return flags;
		}
	}
}
