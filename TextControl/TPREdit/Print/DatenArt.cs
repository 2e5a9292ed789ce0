namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Provides constant values to describe the data types (data sections).
    /// </summary>
	public abstract class DatenArt
	{
		/// <summary>
		///  control with import datatype 0 (global - general information)
		/// </summary>
        public const int Steuer = 0;
		/// <summary>
		///  storage area import datatype 1 (global - General Information)
		/// </summary>
        public const int Global = 1;
		/// <summary>
		///  storage area import datatype 10x00 (additional joint - general information)
		/// </summary>
        public const int Global1 = 4;
        /// <summary>
		///  storage area import datatype 10x10 (additional user supplies - general information)
		/// </summary>
        public const int Global2 = 5;
        /// <summary>
		///  storage area import datatype 10x20 (additional client data - general information)
		/// </summary>
        public const int Global3 = 6;
        /// <summary>
		///  storage area import datatype 10x30 (additional project data - general information)
		/// </summary>
        public const int Global4 = 7;
        /// <summary>
		///  storage area import datatype 10x40 (additional tender data - general information)
		/// </summary>
        public const int Global5 = 8;
        /// <summary>
		///  storage area import datatype 10x50 (additional lv entry data - general information)
		/// </summary>
        public const int Global6 = 9;
        /// <summary>
		///  storage area import datatype 10x60 (additional passage data - general information)
		/// </summary>
        public const int Global7 = 10;

		/// <summary>
		/// data 
		/// </summary>
	    public const int Kunden = 2;
		/// <summary>
		/// data
		/// </summary>
	    public const int Mandant = 3;

		/// <summary>
		///  foreword import data type 10100 (forewords)
		/// </summary>
        public const int Vorwort = 1000;
		/// <summary>
		///  title header text import data type 10301 (title headings)
		/// </summary>
        public const int TitelH = 3000;
		/// <summary>
		///  position import data type 10400 (positions)
		/// </summary>
        public const int Pos = 4000;
		/// <summary>
		///  title footer import data type 10501 (titelens)
		/// </summary>
        public const int TitelF = 5000;
		/// <summary>
		///  subtitle header text import data type 10601 (subtitle headings)
		/// </summary>
        public const int STitelH = 6000;
		/// <summary>
		///  subtitle entry import data type 10801 (subtitle entry)
		/// </summary>
        public const int STitel = 7000;
		/// <summary>
		///  subtitle footer text import data type 11001 (subtitle ends)
		/// </summary>
        public const int STitelF = 8000;
		/// <summary>
		///  subtitle of total contract from lv footer import data type
		/// </summary>
        public const int SLosF = 8001;
		/// <summary>
		///  final statement import data type 11201 (end of settlement)
		/// </summary>
        public const int SSchlussH = 10000;
		/// <summary>
		///  edit script key factor import data type 11301
		/// </summary>
        public const int SSchluss = 11000;
		/// <summary>
		///  end summary import data type 11402 (settlement ends)
		/// </summary>
        public const int SSchlussF = 12000;
		/// <summary>
		///  statement of account of the amounts and amounts of a title that are important for the account calculation import data type
		/// </summary>
        public const int SBruttoF = 12001;
		/// <summary>
		///  naming text import data type 11501 (suffix text)
		/// </summary>
        public const int Nachwort = 13000;
        /// <summary>
        ///  second suffix text import data type 11502
        /// </summary>
        public const int Nachwort2 = 13001;
        /// <summary>
        /// These type codes are used as keys into the control dictionary, so every value must stay
        /// distinct. SetDialogParameter sets no page break for this code, only for Nachwort and
        /// Nachwort2.
        /// </summary>
        public const int Nachwort3 = 13002;
		/// <summary>
		///  additional service listing header import data type
		/// </summary>
        public const int ZulagenH = 14000;
		/// <summary>
		///  entry additional service listing import data type
		/// </summary>
        public const int Zulagen = 15000;
		/// <summary>
		///  additional service listing footer import data type
		/// </summary>
        public const int ZulagenF = 16000;
		/// <summary>
		///  invoice footer import data type
		/// </summary>
        public const int RSchluss = 17000;
		/// <summary>
		///  invoice list header import data type
		/// </summary>
        public const int RListeH = 18000;
		/// <summary>
		///  entry in the invoice list import data type
		/// </summary>
        public const int RListe = 19000;
		/// <summary>
		///  bill of lading footer import data type
		/// </summary>
        public const int RListeF = 20000;
		/// <summary>
		///  paid import data type
		/// </summary>
        public const int Gezahlt = 21000;
		/// <summary>
		///  paid summary import data type
		/// </summary>
        public const int GezahltF = 22000;
		/// <summary>
		///  paid import data type
		/// </summary>
        public const int Lohnsumme = 23000;
        /// <summary>
        /// second forewort for variant specification
        /// </summary>
        public const int Vorwort1 = 2001;
        /// <summary>
        /// Vorwort1 and Vorwort2 (2001, 2002) sit outside the thousand steps of the other section
        /// codes but must still not collide with them. SetDialogParameter handles page breaks only
        /// for Vorwort (1000), so these two keep whatever break settings their controls already
        /// have.
        /// </summary>
        public const int Vorwort2 = 2002;
	}
}
