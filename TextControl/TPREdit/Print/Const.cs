namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Provides constant strings for access to internal fields.
    /// </summary>
    public abstract class Const
    {
        /// <summary>
        /// internal field to print the page number (English)
        /// </summary>
        public const string PAGE_FIELD_EN = "Page";
        /// <summary>
        /// internal field to print the page number (German)
        /// </summary>
        public const string PAGE_FIELD_DE = "Seite";

        /// <summary>
        ///  internal field to print the current date (English)
        /// </summary>
        public const string DATE_FIELD_EN = "Date";
        /// <summary>
        ///  internal field to print the current date (German)
        /// </summary>
        public const string DATE_FIELD_DE = "AktDatum";

        /// <summary>
        /// internal field to print the number of copy (English)
        /// </summary>
        public const string COPY_FIELD_EN = "Copy";
        /// <summary>
        /// internal field to print the number of copy (German)
        /// </summary>
        public const string COPY_FIELD_DE = "Kopie";

        /// <summary>
        /// all internal fields for page number, date and copy number
        /// </summary>
        public static readonly string[] INTERNAL_FIELDS = new string[] { PAGE_FIELD_DE, PAGE_FIELD_EN, DATE_FIELD_DE, DATE_FIELD_EN, COPY_FIELD_DE, COPY_FIELD_EN };

        /// <summary>
        /// string to verify format errors
        /// </summary>
        public const string FORMAT_FEHLER = ">>> FORMAT_FEHLER <<<";

        /// <summary>
        /// internal field to print the short text
        /// </summary>
        public const string SHORTTEXT_FIELD = "SysKurztext";

        /// <summary>
        /// maximum fields for short text, control concatenation name + number
        /// </summary>
        public const int MAX_SHORTTEXT_FIELD = 10;

        /// <summary>
        /// internal field to print the title level
        /// </summary>
        public const string TITELEBENE_FIELD = "SysTitelebene";
        /// <summary>
        /// internal field for backward compatibility to print the fix title level
        /// </summary>
        public static readonly string[] ALT_TITELEBENE_FIELD = new string[] {"Los", "Titel", "Untertitel"};

        /// <summary>
        /// maximum fields for title level, control concatenation name + number
        /// </summary>
        public const int MAX_TITELEBENE_FIELD = 6;

        /// <summary>
        /// internal field for the name of the report file to choose
        /// </summary>
        public const string REPORT_FILE_FIELD = "SysReportFile";

        /// <summary>
        /// internal field for the name of the position type
        /// </summary>
        public const string LPO_ART_FIELD = "SysLpoArt";

        /// <summary>
        /// internal field for the tendering number
        /// </summary>
        public const string LVS_NUMMER_FIELD = "SysLvsNummer";

        /// <summary>
        /// internal field for the project number
        /// </summary>
        public const string PROJ_NUMMER_FIELD = "SysProjNummer";

        /// <summary>
        /// internal field for the title number
        /// </summary>
        public const string TIT_NUMMER_FIELD = "SysTitNummer";
        /// <summary>
        /// internal field for the position number
        /// </summary>
        public const string LPO_NUMMER_FIELD = "SysLpoNummer";

        /// <summary>
        /// internal field for not empty options
        /// </summary>
        public const string NICHT_LEER_OPT_FIELD = "SysNichtLeerOptionen";

        /// <summary>
        /// internal field for print mode
        /// </summary>
        public const string DRUCK_ART_FIELD = "SysDruckArt";

        /// <summary>
        /// internal field for print options
        /// </summary>
        public const string DRUCK_OPT_FIELD = "SysDruckOpt";

        /// <summary>
        /// internal field for choosing the base currency
        /// </summary>
        public const string WAE_BASIS_FIELD = "SysWaeBasis";

        /// <summary>
        /// internal field for choosing the second currency
        /// </summary>
        public const string WAE_ZWEIT_FIELD = "SysWaeZweit";

        /// <summary>
        /// internal field for the factor to apply from base currency to second
        /// </summary>
        public const string WAE_FAKTOR_FIELD = "SysWaeFaktor";

        /// <summary>
        /// internal field for the currency print options
        /// </summary>
        public const string WAE_OPT_FIELD = "SysWaeOpt";

        /// <summary>
        /// beginning page in number or tag
        /// </summary>
        public const string PAGE_START_FIELD = "SysPageStart";
        /// <summary>
        /// ending page in number or tag
        /// </summary>
        public const string PAGE_END_FIELD = "SysPageEnd";
        /// <summary>
        /// page offset in number or tag
        /// </summary>
        public const string PAGE_OFFSET_FIELD = "SysPageOffset";

        /// <summary>
        /// first option text (alternative: rotationoption)
        /// </summary>
        public const string EVENTUAL_FIELD = "SysEventual";

        /// <summary>
        /// internal field for titel steuerung
        /// </summary>
        public const string TITEL_STEUERUNG_FIELD = "SysTitelSteuerung";

        /// <summary>
        /// internal field for position steuerung
        /// </summary>
        public const string POSITION_STEUERUNG_FIELD = "SysPositionSteuerung";

        /// <summary>
        /// internal field for variante rechnung
        /// </summary>
        public const string RECHNUNGS_VARIANTE_FIELD = "SysRechnungsVariante";

        /// <summary>
        /// formatation string for date-fields
        /// </summary>
        public const string DATE_FORMAT = "yyyy.MM.dd";

        /// <summary>
        /// 2nd currency is base print unit
        /// </summary>
        public const uint WAEOPT_ZweitWaehrung = (uint)OptionBit.mitEvPos;
        
        /// <summary>
        /// print values in both currencies
        /// </summary>
        public const uint WAEOPT_BeideWaehrungen = (uint)0x00000200;
        
        /// <summary>
        /// print volume column with both currencies
        /// </summary>
        public const uint WAEOPT_DatenInZweitWaehrungen = (uint)0x00000400;

        /// <summary>
        /// subtitle sort descending
        /// </summary>
        public const uint TITEL_ABSTEIGEND = (uint)0x00000002;
        
        /// <summary>
        /// extra position of tender
        /// </summary>
        public const uint POS_MARKEXTRASEITE = 1;
    }
}
