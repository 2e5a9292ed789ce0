namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Procides constant values as bits to control the print options.
    /// </summary>
    public abstract class OptionBit
    {
        /// <summary>
        /// with first short text
        /// </summary>
        public const uint mitKurztext1   = (uint)0x00000020;
        /// <summary>
        /// with second short text
        /// </summary>
        public const uint mitKurztext    = (uint)0x00000040;
        /// <summary>
        /// with long texts
        /// </summary>
        public const uint mitLangtext    = (uint)0x00000080;
        /// <summary>
        /// with additional page for position extras
        /// </summary>
        public const uint mitMarkPosSeite = (uint)0x00010000;
        /// <summary>
        /// with page change for suffix
        /// </summary>
        public const uint mitUmschaltungNachwort = (uint)0x00100000;
        /// <summary>
        /// with page change for second suffix
        /// </summary>
        public const uint mitUmschaltungNachwort2 = (uint)0x00200000;

        // zusätzlich category bits
        /// <summary>
        /// option bit 8th rotation category
        /// </summary>
        public const uint mitOpt8         = (uint)0x10000000;
        /// <summary>
        /// option bit 9th rotation category
        /// </summary>
        public const uint mitOpt9         = (uint)0x20000000;
        /// <summary>
        /// option bit 10th rotation category
        /// </summary>
        public const uint mitOpt10        = (uint)0x40000000;
        /// <summary>
        /// option bit 11th rotation category
        /// </summary>
        public const uint mitOpt11        = (uint)0x80000000;
        /// <summary>
        /// all 4 rotation categories
        /// </summary>
        public const uint mitOptAlle      = (uint)0xf0000000;
        /// <summary>
        /// right byte adjustment
        /// </summary>
        public const int rechtsOptAlle = 28;

        /// <summary>
        /// with eventual position (field value default!), optbltxt
        /// </summary>
        public const uint mitEvPos       = (uint)0x00000100;
        /// <summary>
        /// title end with pagebreak
        /// </summary>
        public const uint mitTitSeite    = (uint)0x00000200; // SeitenumbruchNachTitelende
        /// <summary>
        /// title beginning with pagebreak
        /// </summary>
        public const uint mitVorwSeite   = (uint)0x00000400; // SeitenumbruchVorForewordende
        /// <summary>
        /// subtitle workcount with pagebreak
        /// </summary>
        public const uint mitSumTitSeite = (uint)0x00000800; // SeitenumbruchNachZwischenSumme
        /// <summary>
        /// uptitle workcount with pagebreak
        /// </summary>
        public const uint mitSumEndSeite = (uint)0x00001000; // SeitenumbruchNachGesamtSumme
        /// <summary>
        /// one page per suffix
        /// </summary>
        public const uint mitNachwSeite  = (uint)0x00002000; // SeitenumbruchNachNachwort1
        /// <summary>
        /// one page per extula
        /// </summary>
        public const uint mitZulagenSeite= (uint)0x00004000; // SeitenumbruchNachZulagen
        /// <summary>
        /// one page per billlist
        /// </summary>
        public const uint mitRechListSeite=(uint)0x00008000; // SeitenumbruchNachRechnungsListe

        /// <summary>
        /// run position times one
        /// </summary>
        public const uint mitPosZusammen = (uint)0x00020000;
        /// <summary>
        /// suppress zero quantities
        /// </summary>
        public const uint mitLeerMengenUnterdrueckung = (uint)0x00080000;

        /// <summary>
        /// with foreword (field value default!), optbltx1
        /// </summary>
        public const uint mitVorwSeite0     = (uint)mitEvPos; // 0x00000100;
        /// <summary>
        /// with own blank page for foreword (field value default!), optbltx1
        /// </summary>
        public const uint mitVorwSeite1     = (uint)mitTitSeite; // 0x00000200;
        /// <summary>
        /// without suffix (no field value default), optbltx1
        /// </summary>
        public const uint mitNachwSeite0    = (uint)mitVorwSeite; // 0x00000400;
        /// <summary>
        /// with own blank page for suffix (field value default!), optbltx1
        /// </summary>
        public const uint mitNachwSeite1    = (uint)mitSumTitSeite; // 0x00000800;
        /// <summary>
        /// position only before research (field value default!), optbltx1
        /// </summary>
        public const uint mitPosSeiteVor0   = (uint)mitSumEndSeite; // 0x00001000;
        /// <summary>
        /// with own blank page for position only before the extra page (field value default!), optbltx1
        /// </summary>
        public const uint mitPosSeiteVor1   = (uint)mitNachwSeite; // 0x00002000;
        /// <summary>
        /// position only after research, optbltx1
        /// </summary>
        public const uint mitPosSeiteNach0  = (uint)mitZulagenSeite; // 0x00004000;
        /// <summary>
        /// with own blank page for position only after the standard (field value default!), optbltx1
        /// </summary>
        public const uint mitPosSeiteNach1  = (uint)mitRechListSeite; // 0x00008000;
        /// <summary>
        /// position separate (field value default!), optbltx1
        /// </summary>
        public const uint mitPosZusammen0   = (uint)mitPosZusammen; // 0x00020000;
        /// <summary>
        /// position together, optbltx1
        /// </summary>
        public const uint mitPosZusammen1   = (uint)0x00040000;

        /// <summary>
        /// labor costs (field value default!), optbltyp
        /// </summary>
        public const uint mitLohnkosten  = (uint)0x00000001;
        /// <summary>
        /// material costs (field value default!), optbltyp
        /// </summary>
        public const uint mitMatkosten   = (uint)0x00000002;
        /// <summary>
        /// in calculation instead of suffix with center text, in the construction assembly invoice balance and equipment costs, optbltyp
        /// </summary>
        public const uint mitVobNachwort = (uint)0x00000004;
        /// <summary>
        /// remaining costs, optbltyp
        /// </summary>
        public const uint mitRestkosten  = (uint)0x00000010;

        /// <summary>
        /// quantity according to LV (nominal quantity), optbltmg
        /// </summary>
        public const uint mitAusfLV      = (uint)0x00000001;
        /// <summary>
        /// target quantity according to should-mass, optbltmg
        /// </summary>
        public const uint mitSollmenge   = (uint)0x00000002;
        /// <summary>
        /// wage ep instead of prices, optbltpr
        /// </summary>
        public const uint mitLohnEp      = (uint)0x00000004;
        /// <summary>
        /// prices instead of wage ep, optbltpr
        /// </summary>
        public const uint mitPreisen     = (uint)0x00000008;

        /// <summary>
        /// summary para column, optbltl
        /// </summary>
        public const uint mitSummen      = (uint)0x00040000;

        /// <summary>
        /// all cost options (OptionBits), optbltyp
        /// </summary>
        public const uint optKostenAlle     = (uint)0x0000001f;
        
        /// <summary>
        /// summary column always wegzu - field value right
        /// </summary>
        public const uint optSummen         = (uint)0x00000020;
        /// <summary>
        /// suppress zero quantities - field value false
        /// </summary>
        public const uint optLeerMengenUnterdrueckung = (uint)0x00000040;
        /// <summary>
        /// 0 dynamic not required options
        /// </summary>
        public const uint optLeerOpt8bis11  = (uint)0x00000780;
        /// <summary>
        /// dynamic adjustment of optLeerOpt0 to LeerOptBit
        /// </summary>
        public const int linksLeerOpt8bis11 = (int)7;
    }
}
