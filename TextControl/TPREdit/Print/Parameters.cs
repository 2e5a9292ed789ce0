using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Manage the various parameters need for print.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Parameter")]
    public class Parameters
    {
        /// <summary>
        /// The logger is shared by all instances. Missing fields and the LoadToken results are
        /// written to it.
        /// </summary>
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(typeof(Parameters));
        /// <summary>
        /// Flag with beglaubigungs block
        /// </summary>
        [XmlElement]
        public bool withBlankett = false;
        /// <summary>
        /// Flag with salary total
        /// </summary>
        [XmlElement]
        public bool withLohn = false;
        /// <summary>
        /// Flag if position footer is printed
        /// </summary>
        [XmlElement]
        public bool isPosition = false;
        /// <summary>
        /// Flag if extra position header is printed
        /// </summary>
        [XmlElement]
        public bool isEvPosition = false;
        /// <summary>
        /// Flag if header position is printed
        /// </summary>
        [XmlElement]
        public bool isHauptPosition = false;
        /// <summary>
        /// Flag if sub position is printed
        /// </summary>
        [XmlElement]
        public bool isUnterPosition = false;
        /// <summary>
        /// not empty options bits
        /// </summary>
        [XmlElement]
        public uint LeerOptBits = 0;
        /// <summary>
        /// dynamic not empty options bits (from title and positions)
        /// </summary>
        [XmlElement]
        public uint LeerOptBitsDyn = 0;
        /// <summary>
        /// Flag for print single text options
        /// </summary>
        [XmlElement]
        public bool Langfassung;
        /// <summary>
        /// Flag for print single title options
        /// </summary>
        [XmlElement]
        public bool Kurzfassung1;
        /// <summary>
        /// Flag for print subtitle (second) and title options
        /// </summary>
        [XmlElement]
        public bool Kurzfassung;
        /// <summary>
        /// Flag for print single title options
        /// </summary>
        [XmlElement]
        public bool LangfassungTitel;
        /// <summary>
        /// Flag for print additional suffix page
        /// </summary>
        [XmlElement]
        public bool UmschaltungNachwort;
        /// <summary>
        /// Flag for print second suffix page
        /// </summary>
        [XmlElement]
        public bool UmschaltungNachwort2;
        /// <summary>
        /// Flag for print extra position
        /// </summary>
        [XmlElement]
        public bool MarkPosExtraSeite;
        /// <summary>
        /// currency symbol or text for base currency
        /// </summary>
        [XmlElement]
        public string sWaehrung;
        /// <summary>
        /// currency symbols or text for base volume currency
        /// </summary>
        [XmlElement]
        public string sWaeKuerzel;
        /// <summary>
        /// currency symbols or text for second volume currency
        /// </summary>
        [XmlElement]
        public string sZWaeKuerzel;
        /// <summary>
        /// currency symbols or text for base total value currency
        /// </summary>
        [XmlElement]
        public string sTWaeKuerzel;
        /// <summary>
        /// currency symbols or text for second total value currency
        /// </summary>
        [XmlElement]
        public string sZTWaeKuerzel;
        /// <summary>
        /// currency mark before or after value
        /// </summary>
        [XmlElement]
        public bool bWaeVor;
        /// <summary>
        /// second currency mark before or after value
        /// </summary>
        [XmlElement]
        public bool bZWaeVor;
        /// <summary>
        /// factor between both currencies
        /// </summary>
        [XmlElement]
        public double dWaeFaktor;
        /// <summary>
        /// store of options for currency handling
        /// </summary>
        [XmlElement]
        public int lWaeOptionen;
        /// <summary>
        /// first page to print
        /// </summary>
        [XmlElement]
        public int PageFrom;
        /// <summary>
        /// last page to print
        /// </summary>
        [XmlElement]
        public int PageTo;
        /// <summary>
        /// for all report types: not printable options bits needed for position print section
        /// </summary>
        [XmlElement]
        public uint dwAbschaltPara;
        /// <summary>
        /// for all report types: not printable options bits for position print section
        /// </summary>
        [XmlElement]
        public uint dwAbschaltOpt;
        /// <summary>
        /// mode for first and second title print
        /// </summary>
        [XmlElement]
        public int gKurztextMode;
        /// <summary>
        /// report type: angebot = 0 or default, blankett or rechnung
        /// </summary>
        [XmlElement]
        public ReportType Druckart;
        /// <summary>
        /// the OptionBits themself
        /// </summary>
        [XmlElement]
        public uint OptionBits;
        /// <summary>
        /// the page offset
        /// </summary>
        [XmlElement]
        public int SeitenOffset;
        /// <summary>
        /// string for text _Lohn (with lohnsumme install on whole page by tag _Lohn)
        /// </summary>
        [XmlElement]
        public string Lohn;
        /// <summary>
        /// string for extra position marking
        /// </summary>
        [XmlElement]
        public string Eventual;
        /// <summary>
        /// string for empty marking
        /// </summary>
        [XmlElement]
        public string EmptyString;
        /// <summary>
        /// title level
        /// </summary>
        [XmlElement]
        public string[] titelEbenen = null;

        /// <summary>
        /// Looks up the field of the given name in the field dictionary, a missing field is logged and added to the print errors.
        /// </summary>
        /// <param name="fieldName">the name of the field to look up</param>
        private PrintField GetPrintField(string fieldName, Dictionary<string, PrintField> fieldDictionary, List<string> printErrors)
        {
            // Returns null for a missing field, so every caller has to fall back to a default when
            // it gets null.
            PrintField printField = null;
            if (fieldDictionary.ContainsKey(fieldName))
            {
                printField = fieldDictionary[fieldName];
            }
            else
            {
                // The message is both logged and appended to printErrors, so one missing field
                // appears in both places.
                string msg = string.Format("Internes Feld {0} nicht definiert (XML-Konfiguration)!", fieldName);
                LOGGER.Error(msg);
                printErrors.Add(msg);
            }
            return printField;
        }

        /// <summary>
        /// Reads the parameter values of the GetPara from the textdocument fields.
        /// </summary>
        public void SetParameter(ReportType reportType, Dictionary<long, Control> datakindControlDictionary, Dictionary<string, PrintField> fieldDictionary, List<string> printErrors)
        {
            PrintField printField;
            // A missing currency field gives an empty string here, and the defaults below then
            // apply.
            PrintField printFieldWaeEinheit = GetPrintField(Const.WAE_BASIS_FIELD, fieldDictionary, printErrors);
            string wae = printFieldWaeEinheit != null ? printFieldWaeEinheit.GetStringValue() : "";
            // second currency (for both options)
            PrintField printFieldZWaeEinheit = GetPrintField(Const.WAE_ZWEIT_FIELD, fieldDictionary, printErrors);
            string zwae = printFieldZWaeEinheit != null ? printFieldZWaeEinheit.GetStringValue() : "";

            // Token 1 of the comma list is the symbol. For "EUR,€,T€,x,1", token 1 is "€", token 2
            // is "T€" and token 4 is "1". Token 0 is never read.
            this.sWaehrung = LoadToken(wae, 1);
            if (string.IsNullOrEmpty(this.sWaehrung))
                this.sWaehrung = "€";

            // This is read a second time because sWaeKuerzel gets padded with a space below, while
            // sWaehrung stays unpadded.
            this.sWaeKuerzel = LoadToken(wae, 1);
            if (string.IsNullOrEmpty(this.sWaeKuerzel))
                this.sWaeKuerzel = "€";
            // The second currency has no default, so it stays empty here when its field or token
            // is missing.
            this.sZWaeKuerzel = LoadToken(zwae, 1);
            this.sTWaeKuerzel = LoadToken(wae, 2);
            if (string.IsNullOrEmpty(this.sTWaeKuerzel))
                this.sTWaeKuerzel = "T€";
            this.sZTWaeKuerzel = LoadToken(zwae, 2);
            // currency symbols on standard
            string param = LoadToken(wae, 4);
            // A currency counts as placed before the value when token 4 is present and not "0". An
            // empty or missing token means the symbol goes after the value.
            this.bWaeVor = !string.IsNullOrEmpty(param) && !"0".Equals(param);
            param = LoadToken(zwae, 4);
            this.bZWaeVor = !string.IsNullOrEmpty(param) && !"0".Equals(param);
            // The pad goes on the side that faces the number. "€" becomes "€ " when placed before
            // the value and " €" when placed after it.
            this.sWaeKuerzel = this.bWaeVor ? this.sWaeKuerzel + " " : " " + this.sWaeKuerzel;
            this.sZWaeKuerzel = this.bZWaeVor ? this.sZWaeKuerzel + " " : " " + this.sZWaeKuerzel;
            this.sTWaeKuerzel = this.bWaeVor ? this.sTWaeKuerzel + " " : " " + this.sTWaeKuerzel;
            this.sZTWaeKuerzel = this.bZWaeVor ? this.sZTWaeKuerzel + " " : " " + this.sZTWaeKuerzel;

            printField = GetPrintField(Const.WAE_FAKTOR_FIELD, fieldDictionary, printErrors);
            // A missing factor field leaves the factor at 0.0, so any conversion with it gives
            // zero.
            this.dWaeFaktor = printField != null ? printField.GetDoubleValue() : 0.0;
            // Currency Options
            printField = GetPrintField(Const.WAE_OPT_FIELD, fieldDictionary, printErrors);
            this.lWaeOptionen = printField != null ? (int)printField.GetLongValue() : 0;
            printField = GetPrintField(Const.PAGE_START_FIELD, fieldDictionary, printErrors);
            // The template value is used when it lies in 1..65535. Otherwise the command-line
            // value is used, and that is clamped to the same range. With both at 0 the first page
            // becomes 1.
            int pageNumber = printField != null ? (int)printField.GetLongValue() : 0;
            if (pageNumber <= 0 || pageNumber > 65535)
                pageNumber = RuntimeConfig.Instance.commandLine.pageFrom;
            if (pageNumber <= 0)
                pageNumber = 1;
            if (pageNumber > 65535)
                pageNumber = 65535;
            this.PageFrom = pageNumber;
            printField = GetPrintField(Const.PAGE_END_FIELD, fieldDictionary, printErrors);
            pageNumber = printField != null ? (int)printField.GetLongValue() : 0;
            // An end outside 1..65535 in both sources means no upper limit (65535).
            if (pageNumber <= 0 || pageNumber > 65535)
                pageNumber = RuntimeConfig.Instance.commandLine.pageTo;
            if (pageNumber <= 0 || pageNumber > 65535)
                pageNumber = 65535;
            this.PageTo = pageNumber;
            // An end before the start sets PageTo to 0 instead of swapping the two values.
            if (this.PageTo < this.PageFrom)
                this.PageTo = 0;
            printField = GetPrintField(Const.DRUCK_ART_FIELD, fieldDictionary, printErrors);
            long fieldValue = printField != null ? printField.GetLongValue() : 0;
            // The long value is cast to the enum without a range check. A missing field gives 0.
            this.Druckart = (ReportType)fieldValue;
            printField = GetPrintField(Const.DRUCK_OPT_FIELD, fieldDictionary, printErrors);
            fieldValue = printField != null ? printField.GetLongValue() : 0;
            this.OptionBits = (uint)fieldValue;
            printField = GetPrintField(Const.PAGE_OFFSET_FIELD, fieldDictionary, printErrors);
            fieldValue = printField != null ? printField.GetLongValue() : 0;
            this.SeitenOffset = (int)fieldValue;
            LOGGER.DebugFormat("GetPara() Druckart {0}, Bits {1}, SeitenOffset {2}", this.Druckart, this.OptionBits, this.SeitenOffset);
            // Universal reports always drop both short-text bits and force long text, whatever the
            // template says.
            if (reportType == ReportType.Universal)
            {
                this.OptionBits &= (uint)~OptionBit.mitKurztext;
                this.OptionBits &= (uint)~OptionBit.mitKurztext1;
                this.OptionBits |= (uint)OptionBit.mitLangtext;
                this.Druckart = ReportType.Universal;
            }
            else
            {
                // Zero option bits mean "not set", so the defaults are first short text, long text
                // and the eventual position.
                if (this.OptionBits == 0)
                {
                    this.OptionBits = OptionBit.mitKurztext1 | OptionBit.mitLangtext | OptionBit.mitEvPos;
                }
                if (this.Druckart == ReportType.Default)
                {
                    this.Druckart = ReportType.Angebot;   // Angebot!
                }
            }
            // nur Lohn wenn LohnGesamt return-Gesamt-Mode and Blankett
            if (this.Druckart != ReportType.Blankett || (this.OptionBits & 0x7) != OptionBit.mitVobNachwort)
            {
                // Lohn is kept only for a Blankett whose low three bits equal mitVobNachwort
                // exactly. Adding mitLohnkosten or mitMatkosten also clears it.
                this.Lohn = "";
            }
            // Markierungsoption wechseln
            printField = GetPrintField(Const.EVENTUAL_FIELD, fieldDictionary, printErrors);
            this.Eventual = printField != null ? printField.GetStringValue() : "";
            // keine EvPos
            if ((this.OptionBits & OptionBit.mitEvPos) == 0)
            {
                // The eventual-position marking text is only kept while mitEvPos is set.
                this.Eventual = "";
            }
            // Seitenversatz nicht sinnvoll
            if (this.SeitenOffset < -1000 || this.SeitenOffset > 1000)
            {
                // Offsets outside ±1000 are reset to 0, not clamped.
                this.SeitenOffset = 0;
            }

            // Abschaltbits vorbereiten
            this.dwAbschaltOpt = 0;
            if (reportType != ReportType.Universal)
            {
                // Cost columns whose bit is not set get switched off. For example, OptionBits 0x3
                // gives ~0x3 & 0x1f = 0x1c.
                this.dwAbschaltOpt = ~this.OptionBits & OptionBit.optKostenAlle;
                // bei Summen=0 Summenspalte abschalten
                if ((this.OptionBits & OptionBit.mitSummen) == 0)
                {
                    // A missing mitSummen bit turns off the summary column.
                    this.dwAbschaltOpt |= OptionBit.optSummen;
                }
                // bei Leermengenunterdrückung
                if ((this.OptionBits & OptionBit.mitLeerMengenUnterdrueckung) == OptionBit.mitLeerMengenUnterdrueckung)
                {
                    // Zero-quantity suppression is passed on as its own switch-off bit (0x40).
                    this.dwAbschaltOpt |= OptionBit.optLeerMengenUnterdrueckung;
                }
            }
            // mind. eine Option gesetzt?
            if ((this.OptionBits & OptionBit.mitOptAlle) != 0)
            {
                // Kategorieabschaltung hinzufügen
                this.dwAbschaltPara = this.OptionBits & OptionBit.mitOptAlle;
                // This moves the category bits 28..31 down to 0..3, then up by 7 to bits 7..10,
                // which is the optLeerOpt8bis11 mask. For example, mitOpt8 | mitOpt10 = 0x50000000
                // becomes 0x5, and then 0x280.
                this.dwAbschaltPara >>= OptionBit.rechtsOptAlle;
                this.dwAbschaltPara <<= OptionBit.linksLeerOpt8bis11;           // um sieben links
                // zu Abchaltoptionen hinzufügen
                this.dwAbschaltOpt |= this.dwAbschaltPara;
            }

            // fill in title levels
            this.PrepareTitelEbenen(fieldDictionary, printErrors);

            // This must run after OptionBits has its final value, because it is passed as the bit
            // source. SetStaticFormat also needs dwAbschaltOpt and Eventual to be set already.
            this.SetDialogParameter(reportType, datakindControlDictionary, OptionBits);
            this.SetStaticFormat();
        }

        public void SetDialogParameter(ReportType reportType, Dictionary<long, Control> datakindControlDictionary, uint Bits)
        {
            Control control = null;
            if (reportType == ReportType.Universal)
            {
                // In Universal mode each break is set only when both tested bits are set, and it
                // is then always true. It is never cleared here.
                if (datakindControlDictionary.TryGetValue(DatenArt.Vorwort, out control))
                {
                    if ((Bits & OptionBit.mitTitSeite) != 0)
                        if ((Bits & OptionBit.mitEvPos) != 0)
                            control.controlOptions.pagebreakAfter = (Bits & OptionBit.mitTitSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.Nachwort, out control))
                {
                    if ((Bits & OptionBit.mitSumTitSeite) != 0)
                        if ((Bits & OptionBit.mitVorwSeite) != 0)
                            control.controlOptions.pagebreakBefore = (Bits & OptionBit.mitSumTitSeite) != 0;
                }
                // The three Pos lookups target the same control. A later block can set
                // pagebreakAfter but never resets an earlier value.
                if (datakindControlDictionary.TryGetValue(DatenArt.Pos, out control))
                {
                    if ((Bits & OptionBit.mitNachwSeite) != 0)
                        if ((Bits & OptionBit.mitSumEndSeite) != 0)
                            control.controlOptions.pagebreakBefore = (Bits & OptionBit.mitNachwSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.Pos, out control))
                {
                    if ((Bits & OptionBit.mitRechListSeite) != 0)
                        if ((Bits & OptionBit.mitZulagenSeite) != 0)
                            control.controlOptions.pagebreakAfter = (Bits & OptionBit.mitRechListSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.Pos, out control))
                {
                    if ((Bits & OptionBit.mitPosZusammen1) != 0)
                        if ((Bits & OptionBit.mitPosZusammen) != 0)
                            control.controlOptions.pagebreakAfter = (Bits & OptionBit.mitPosZusammen1) != 0;
                }
            }
            else
            {
                // For the other report types every listed section is assigned, so a cleared bit
                // explicitly removes its page break.
                if (datakindControlDictionary.TryGetValue(DatenArt.TitelH, out control))
                {
                    control.controlOptions.pagebreakBefore = (Bits & OptionBit.mitTitSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.STitelH, out control))
                {
                    control.controlOptions.pagebreakBefore = (Bits & OptionBit.mitSumTitSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.SSchlussH, out control))
                {
                    control.controlOptions.pagebreakBefore = (Bits & OptionBit.mitSumEndSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.Nachwort, out control))
                {
                    control.controlOptions.pagebreakBefore = (Bits & OptionBit.mitNachwSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.Nachwort2, out control))
                {
                    control.controlOptions.pagebreakBefore = (Bits & OptionBit.mitNachwSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.ZulagenH, out control))
                {
                    control.controlOptions.pagebreakBefore = (Bits & OptionBit.mitZulagenSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.RListeH, out control))
                {
                    control.controlOptions.pagebreakBefore = (Bits & OptionBit.mitRechListSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.Vorwort, out control))
                {
                    control.controlOptions.pagebreakAfter = (Bits & OptionBit.mitVorwSeite) != 0;
                }
                if (datakindControlDictionary.TryGetValue(DatenArt.Pos, out control))
                {
                    // mitPosZusammen keeps a position together instead of causing a page break.
                    control.controlOptions.holdTogether = (Bits & OptionBit.mitPosZusammen) != 0;
                }
            }
        }

        public void SetStaticFormat()
        {
            this.Langfassung = (this.OptionBits & OptionBit.mitLangtext) != 0;
            // This is true only for Angebot, Blankett and Rechnung, so the Default and Universal
            // report types never print long title texts.
            this.LangfassungTitel =
                 this.Druckart == ReportType.Angebot
            || this.Druckart == ReportType.Blankett
            || this.Druckart == ReportType.Rechnung;
            this.Kurzfassung = (this.OptionBits & OptionBit.mitKurztext) != 0;
            this.Kurzfassung1 = (this.OptionBits & OptionBit.mitKurztext1) != 0;
            // The form block applies only to a Blankett that has neither labour nor material costs
            // selected (low two bits clear).
            this.withBlankett =
                    (this.OptionBits & 0x3) == 0
                && this.Druckart == ReportType.Blankett;
            this.withLohn = (this.OptionBits & OptionBit.mitVobNachwort) != 0 && this.withBlankett;
            // Angebot with mitVobNachwort switches the suffix on even when mitUmschaltungNachwort
            // is clear.
            this.UmschaltungNachwort = ((this.OptionBits & OptionBit.mitVobNachwort) != 0 && this.Druckart == ReportType.Angebot) || (this.OptionBits & OptionBit.mitUmschaltungNachwort) != 0;
            this.UmschaltungNachwort2 = (this.OptionBits & OptionBit.mitUmschaltungNachwort2) != 0;
            this.MarkPosExtraSeite = (this.OptionBits & OptionBit.mitMarkPosSeite) != 0;
            this.EmptyString = this.Eventual;
            // This copies the switch-off bits computed in SetParameter. Called on its own, it uses
            // whatever dwAbschaltOpt holds at that time.
            this.LeerOptBits = this.dwAbschaltOpt;
            // First short text takes precedence: 1 when it is set, 2 for only the second, 0 for
            // neither.
            this.gKurztextMode = this.Kurzfassung1 ? 1 : (this.Kurzfassung ? 2 : 0);
        }

        public void SetDynamicFormat(string lpoArt, int dynNichtLeerOptionen)
        {
            // The argument marks the options that are not empty, so it is inverted into empty
            // bits. For example, 0 gives 0xFFFFFFFF.
            LeerOptBitsDyn = (uint)~dynNichtLeerOptionen;
            this.isPosition = true;
            this.isHauptPosition = (lpoArt != null && lpoArt.Contains("H"));
            this.isUnterPosition = (lpoArt != null && lpoArt.Contains("U"));
            // Both "E" and "A" mark an eventual position. The checks are case-sensitive substring
            // tests, so one code can set several flags.
            this.isEvPosition = (lpoArt != null && (lpoArt.Contains("E") || lpoArt.Contains("A")));
        }

        public void ResetDynamicFormat()
        {
            this.isPosition = false;
            this.isHauptPosition = false;
            this.isUnterPosition = false;
            this.isEvPosition = false;
            // All bits set means every dynamic option counts as empty when no position is active.
            LeerOptBitsDyn = uint.MaxValue;
        }

        private string LoadToken(string source, int token)
        {
            string ret = "";
            if (!string.IsNullOrEmpty(source))
            {
                string[] splitter = source.Split(new char[] { ',' });
                // A token index past the end gives "", never an exception. The result is trimmed.
                if (splitter.Length > token) {
                    ret = splitter[token];
                    ret = ret.Trim();
                }
            }
            LOGGER.DebugFormat("LoadToken ({0}, {1}): {2}", source, token, ret);
            return ret;
        }

        private void PrepareTitelEbenen(Dictionary<string, PrintField> fieldDictionary, List<string> printErrors)
        {
            PrintField printField = null;
            bool found = false;
            // The array always has six entries. A missing field leaves null in its slot.
            titelEbenen = new string[Const.MAX_TITELEBENE_FIELD];
            GetPrintField(Const.WAE_BASIS_FIELD, fieldDictionary, printErrors);
            for (int i = 1; i <= Const.MAX_TITELEBENE_FIELD; ++i)
            {
                // SysTitelEbene . i
                titelEbenen[i - 1] = (printField = GetPrintField(Const.TITELEBENE_FIELD + i.ToString(), fieldDictionary, printErrors)) != null ? printField.GetStringValue() : null;
                // Levels count as found if any one field holds text. Only if all six are empty do
                // the three legacy fields replace them.
                found = found || !string.IsNullOrEmpty(titelEbenen[i - 1]);
            }
            if (!found)
            {
                // The fallback shrinks the array to three entries, so consumers must not assume
                // six.
                titelEbenen = new string[Const.ALT_TITELEBENE_FIELD.Length];
                for (int i = 0; i < Const.ALT_TITELEBENE_FIELD.Length; ++i)
                {
                    titelEbenen[i] = (printField = GetPrintField(Const.ALT_TITELEBENE_FIELD[i], fieldDictionary, printErrors)) != null ? printField.GetStringValue() : null;
                }
            }
        }

    }
}
