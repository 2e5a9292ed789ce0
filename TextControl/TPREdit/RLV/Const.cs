using DatenArt = TextControl.TPREdit.Print.DatenArt;

namespace TextControl.TPREdit.RLV
{
	/// <summary>
	/// Tables of the RLV import, one row per data kind: the kind number (Arten), the name of its
	/// entry in the [RLV] section (RlvEntries, "DA" and the upper-case DatenArt name, e.g. DAPOS;
	/// the header and footer entries DAKOPF1/2 and DAFUSS1/2 carry no kind), the data ID of each
	/// print table column for that kind (ColVerweis) and the default page break options of its
	/// block.
	/// The data ID of a field in the FELDER.COL file is kind * 100 + column number (1-based in
	/// SelectColumn), e.g. 400002 is c_druck_2 of the positions (4000), 100001 c_druck_1 of the
	/// Vorwort (1000).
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

		public static readonly string[] RlvEntries = new string[]
		{
			"DASTEUER", "DAGLOBAL", "DAKUNDEN", "DAMANDANT",
			"DAGLOBAL1", "DAGLOBAL2", "DAGLOBAL3", "DAGLOBAL4", "DAGLOBAL5", "DAGLOBAL6", "DAGLOBAL7",
			"DAVORWORT", "DAVORWORT1", "DAVORWORT2",
			"DATITELH", "DAPOS", "DATITELF",
			"DASTITELH", "DASTITEL", "DASTITELF", "DASLOSF",
			"DASSCHLUSSH", "DASSCHLUSS", "DASSCHLUSSF", "DASBRUTTOF",
			"DANACHWORT", "DANACHWORT2", "DANACHWORT3",
			"DAZULAGENH", "DAZULAGEN", "DAZULAGENF",
			"DARSCHLUSS", "DARLISTEH", "DARLISTE", "DARLISTEF",
			"DAGEZAHLT", "DAGEZAHLTF", "DALOHNSUMME"
		};

		/// <summary>
		/// Data columns of the print table te_druck (stubs/postgres/setup.sql).
		/// </summary>
		public static readonly string[] SelectColumn = new string[]
		{
			"c_druck_1", "c_druck_2", "c_druck_3", "i_druck_1", "i_druck_2", "i_druck_3", "i_druck_4",
			"n_druck_1", "n_druck_2", "d_druck_1", "l_druck_1"
		};

		public static readonly int[][] ColVerweis = References();

		/// <summary>
		/// Universal reports number their columns the same way.
		/// </summary>
		public static readonly int[][] ColVerweisUni = ColVerweis;

		public static readonly bool[] VorherSeitenwechsel = Flags();
		public static readonly bool[] NachherSeitenwechsel = Flags(DatenArt.Vorwort);
		public static readonly bool[] Zusammenhalten = Flags(DatenArt.Pos);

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
