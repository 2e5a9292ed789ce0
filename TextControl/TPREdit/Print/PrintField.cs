/*
 * Turns one report or configuration field's raw value into the text that gets printed, driven by
 * the field's options and the run-wide Parameters. PrepareFieldOptions reads the option list into
 * precision, width, an empty-option bit mask and currency flags. It must run, directly or through
 * Update, before GetValue, because neither constructor calls it. GetValue formats the value by
 * field format, then applies blanking, digit grouping, replacement fills, padding, currency tags,
 * a printf-style template and an appendix in a fixed order. Besides returning the text, it stores
 * it in text and sets empty, feldleer and LoeschTrigger for the caller.
 */
using log4net;
using System;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;
using TextControl.TPREdit.Xml;
using TextControl.TPREdit.Config;

namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Each instance carries mutable per-field state: the caller sets value, and every successful
    /// GetValue call overwrites text, empty, feldleer and LoeschTrigger, so these reflect only the
    /// latest call.
    /// </summary>
    public class PrintField
    {
        /// <summary>
        /// Shared logger for conversion warnings, invalid title levels, failed formatting and
        /// mismatches in the typed readers.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(PrintField));
        /// Feldoptionen
        public List<FieldOption> fieldOptions;
        /// Feldtyp
        public PrintFieldType type = PrintFieldType.Internal;
        /// Intern
        public bool intern = false;
        /// Feldname
        public string name = null;
        /// Feldbezeichnung
        public string description = null;
        /// Feldformat
        public FieldFormat format = FieldFormat.Unbekannt;
        /// Zugrundeliegender Zwischentext oder Configfeld
        public Object source = null;
        /// Feld wurde zumindest einmal ausgedruckt
        public bool delayed = false;
        /// Nachkommastellne bei numerischen Feldern
        private int precision;
        /// Feldbreite
        private int width;
        /// Bitliste für Leeroptionen
        private uint leerOptBits;
        /// Währungsfeld
        private bool waehrung;
        /// Zweitwährungsfeld
        private bool zweitwaehrung;
        /// Tausenderwährung
        private bool tausenderwaehrung;
        /// Wert für Drucken
        public object value = null;
        /// Wert für Drucken als formatierter String
        public string text = null;
        /// Name des Stammfeldes. Solche in Journalen können nur einmal gedruckt werden!
        public string masterFieldName = null;
        /// Feld ist ein mitwandernde Feld
        public bool carry = false;

        /// Eine Ausnahme wurde im Leeroptionsfeld gesetzt
        public bool empty = false;

        /// Feld oder Zeile ist komplett leer
        /// Feld privat exportiert für Zugriffszwecke.
        /// Ist im Verlauf in einem RFDats-Kontext leer, wird aber in einem folgenden wieder gefüllt, damit verschwindet
        /// das Textelement zunächst und taucht dann an anderer Stelle wieder auf. Evt.noch zu ändern in 'Ganzes Feld ist
        /// leer' bzw. 'Zeile ist leer.  Problem ist, dass normale Felder an der Stelle des LO-Felds im Dokument auch leer
        /// sein kann, dann soll aber die relative Position des LO-Felds erhalten bleiben.
        public bool feldleer = false;

        /// Signalisiert Entfernung des Textelements bei Absatzserien
        public bool LoeschTrigger = false;

        /// <summary>
        /// Builds a report field; the option list is the same List object as field.fieldOptions, so
        /// changes to one show in the other. PrepareFieldOptions is not called here, so precision,
        /// width and the empty-option bits stay zero until Update or PrepareFieldOptions runs.
        /// </summary>
        public PrintField(Field field)
        {
            this.type = PrintFieldType.Report;
            this.name = field.name;
            this.intern = field.intern;
            this.format = field.format;
            this.carry = field.carry;
            this.masterFieldName = field.masterFieldName;
            this.fieldOptions = field.fieldOptions;
            this.description = field.description;
            this.source = field;
        }

        /// <summary>
        /// Builds a configuration field that is always formatted as an integer, is never internal
        /// and starts with an empty option list, so GetFieldOption finds nothing until Update
        /// supplies options.
        /// </summary>
        public PrintField(RelationField field)
        {
            this.type = PrintFieldType.Config;
            this.name = field.name;
            this.intern = false;
            this.format = FieldFormat.Ganzzahl;
            this.fieldOptions = new List<FieldOption>();
            this.description = field.description;
            this.source = field;
        }
        /// <summary>
        /// True when a master field name is set; GetValue uses this to mark an empty result as
        /// feldleer.
        /// </summary>
        public bool IsSlave
        {
            get
            {
                return !String.IsNullOrEmpty(masterFieldName);
            }
        }
        /// <summary>
        /// Returns the first option with the given name, or null when none matches; later
        /// duplicates are ignored. fieldOptions must not be null here, since foreach over a null
        /// list throws.
        /// </summary>
        public FieldOption GetFieldOption(FieldOptionName name)
        {
            FieldOption result = null;

            foreach (FieldOption fo in fieldOptions)
            {
                if (fo.name == name)
                {
                    result = fo;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Replaces the option list and parses it at once, so the new options take effect for the
        /// next GetValue.
        /// </summary>
        public void Update(List<FieldOption> fieldOptions)
        {
            this.fieldOptions = fieldOptions;
            PrepareFieldOptions();
        }
        /// <summary>
        /// Nothing here resets earlier values: precision and width keep their last value when their
        /// option is missing, and bits and currency flags are only ever set, so a second call with
        /// a shorter list keeps what the first call turned on. A null list leaves everything
        /// unchanged.
        /// </summary>
        public void PrepareFieldOptions()
        {
            if (this.fieldOptions != null)
            {
                int tmpInt;	// Hilfsvariable für Optionsparameter
                /* Achtung: Wenn die alten captions verändert werden sollen, muss dazu auch in Xml\Xml.cs die Liste in 
                 * Xml.FieldOptionDictionaryCaptions.Item() ergänzt werden.
                 */
                foreach (FieldOption fo in this.fieldOptions)
                {
                    switch (fo.name)
                    {
                        case FieldOptionName.N:
                            // N sets the decimal count; values from -10 to 10 are kept and
                            // anything else becomes 0, so 12 gives 0. A negative count means
                            // optional digits in GetValue. A parameter int.Parse cannot read
                            // throws and ends the loop.
                            tmpInt = int.Parse(fo.parameter);
                            this.precision = (tmpInt < 11 && tmpInt > -11) ? tmpInt : 0;
                            break;

                        case FieldOptionName.S:
                            tmpInt = int.Parse(fo.parameter); // Als int um negative Werte zuzulassen
                            // Width keeps only the magnitude, so a parameter of -12 yields 12.
                            this.width = Math.Abs(tmpInt);
                            break;

                        case FieldOptionName.LP:
                            // LP and LM set fixed bits of the empty-option mask, values 8 and 64,
                            // the same bits that O with parameters 4 and 7 would set.
                            this.leerOptBits |= 8; 			// Bit 3
                            break;

                        case FieldOptionName.LM:
                            this.leerOptBits |= 64; 			// Bit 7
                            break;

                        case FieldOptionName.O:
                            tmpInt = int.Parse(fo.parameter);
                            // O numbers bits from 1, so parameter n sets bit value 2^(n-1): 1
                            // gives 1 and 32 gives the top bit; numbers outside 1..32 are ignored.
                            if (tmpInt >= 1 && tmpInt <= 32)
                            {
                                this.leerOptBits |= 1u << (tmpInt - 1);
                            }
                            break;

                        case FieldOptionName.WB:
                            // WB marks a primary-currency field and WZ a second-currency field; TB
                            // and TZ do the same and also select the thousand-unit currency tag in
                            // FormatWaehrung.
                            this.waehrung = true;
                            break;

                        case FieldOptionName.WZ:
                            this.zweitwaehrung = true;
                            break;

                        case FieldOptionName.TB:
                            this.waehrung = true;
                            this.tausenderwaehrung = true;
                            break;

                        case FieldOptionName.TZ:
                            this.zweitwaehrung = true;
                            this.tausenderwaehrung = true;
                            break;

                        default:
                            break;
                    }
                }
            }
        }
        /// Berechne den formatierten Text für Druck.  
        /// Eingabe von Feldparameter aus Options (masterOptions), In parameters ist die Belegung der Prpgrammoptionen
        /// enthalten. Führt zu Ausgabe des formatierten Strings in txt und zum Setzen verschiedener interner Parameter.
        /// <returns>Formatierter String</returns>
        public string GetValue(Parameters parameters)
        {
            // result carries the text through every stage; the local empty shadows the field
            // this.empty, which is assigned from it only at the end.
            string result = "";
            bool empty = false;		// Creturmt, wenn result = "", aber KEINE EMT-Ausnahme im Feld eingetragen ist
            bool emptyas = false;	// Creturmt, wenn Wert belegt, wenn aber Ausnahme in lVBits dazu führt, aß kein Wert dargestellt wird
            // lohn records that any of LL, BL, LB or BB is present, and ersatz that one of them
            // actually replaced the text; together they decide LoeschTrigger at the end.
            bool lohn = false;
            bool ersatz = false;
            FieldOption fo = null;

            // Einlesen des Feldwerts
            try
            {
                // Stage one turns value into text by format; any exception here or in later stages
                // lands in the catch at the end.
                switch (this.format)
                {
                    case FieldFormat.Zahl:
                        // Z, ZS or ZT switch a non-string number to duration output instead of
                        // plain decimals.
                        bool tdura = (GetFieldOption(FieldOptionName.Z) != null || GetFieldOption(FieldOptionName.ZS) != null)
                            || GetFieldOption(FieldOptionName.ZT) != null;
                        double dVal = 0;
                        // A double or decimal is used directly; any other type, null included,
                        // throws so that the catch below handles it, and for null that catch
                        // yields 0, so a missing number prints as zero.
                        if (!(this.value is string))
                        {
                            try
                            {
                                if (this.value is double)
                                {
                                    dVal = (double)(this.value != null ? this.value : 0.0);
                                }
                                else if (this.value is decimal)
                                {
                                    dVal = this.value != null ? (double)(decimal)this.value : 0.0;
                                }
                                else
                                {
                                    throw new InvalidCastException("Unbkannter Datentyp");
                                }
                            }
                            catch (InvalidCastException)
                            {
                                LOGGER.WarnFormat("Implizite Feldkonvertierung für Feld '{0}': {1}", this.name, this.value);
                                // Only a boxed int survives this fallback; a long or any other
                                // type makes the unboxing throw again, and that exception reaches
                                // the outer handler.
                                dVal = this.value != null ? (int)this.value : 0;
                            }
                            // Conversion by dWaeFaktor: with option bit 1024 set, a
                            // second-currency field is multiplied when bit 256 is set and a
                            // primary field when it is clear; with 1024 clear, the mirrored cases
                            // are divided. Example: a WB field with 1024 set, 256 clear and factor
                            // 2 turns 5 into 10.
                            if ((parameters.lWaeOptionen & 1024) != 0)
                            {
                                if ((this.zweitwaehrung && ((parameters.lWaeOptionen & 256) != 0)) ||
                                        (this.waehrung && ((parameters.lWaeOptionen & 256) == 0)))
                                {
                                    dVal *= parameters.dWaeFaktor;
                                }
                            }
                            else
                            {
                                if ((this.zweitwaehrung && ((parameters.lWaeOptionen & 256) == 0)) ||
                                    (this.waehrung && ((parameters.lWaeOptionen & 256) != 0)))
                                {
                                    dVal /= parameters.dWaeFaktor;
                                }
                            }

                            if (tdura)
                            {
                                result = GetTimeDurationValue(dVal);
                            }
                            else
                            {
                                // Builds a custom format from precision: 2 gives "{0:0.00}", so
                                // 3.14159 prints 3.14; -2 gives "{0:0.##}", so 3.1 prints 3.1 with
                                // trailing zeros dropped. Output uses the current culture's
                                // decimal separator.
                                var fmt = new StringBuilder();
                                var c = this.precision < 0 ? '#' : '0';
                                fmt.Append("{0:0.");
                                for (int i = 0; i < Math.Abs(this.precision); i++)
                                {
                                    fmt.Append(c);
                                }
                                fmt.Append("}");
                                result = string.Format(fmt.ToString(), dVal);
                            }
                            // Emptiness is judged on the converted number, so a value of exactly
                            // zero counts as empty even though it prints as digits.
                            empty = (dVal == 0.0);

                        }
                        else
                        {
                            // String values skip currency conversion and duration output. A dot is
                            // turned into the culture's decimal separator so Double.Parse reads
                            // it: in a comma culture with precision 2, "3.5" becomes "3,5", then
                            // 3.5, then "3,50". An empty or non-numeric string makes Double.Parse
                            // throw.
                            result = (string)(this.value != null ? this.value : "0");
                            result = result.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                            dVal = Double.Parse(result);
                            result = dVal.ToString("F" + Math.Abs(this.precision).ToString());
                            empty = (dVal == 0.0);
                        }
                        break;

                    case FieldFormat.Ganzzahl:
                    case FieldFormat.Titelebene:
                        int iVal = 0;
                        if (!(this.value is string))
                        {
                            // Non-string values must be a boxed int, and null becomes 0; the
                            // fallback truncates a boxed double, so 2.7 gives 2, and any other
                            // type throws into the outer handler.
                            try
                            {
                                iVal = (int)(this.value != null ? this.value : 0);
                            }
                            catch (InvalidCastException)
                            {
                                LOGGER.WarnFormat("Implizite Feldkonvertierung für Feld '{0}': {1}", this.name, this.value);
                                iVal = (int)(double)this.value;
                            }
                            empty = (iVal == 0);
                            result = iVal.ToString();
                        }
                        else
                        {
                            result = (string)(this.value != null ? this.value : "0");
                            // For string values only "" and "0" count as empty; "00" or " " do
                            // not.
                            empty = (result.Length == 0) || "0".Equals(result);
                        }
                        if (this.format == FieldFormat.Titelebene)
                        {
                            // A title level must be a single character; its character code minus
                            // that of '1' indexes titelEbenen, so "3" selects entry 2. "0", longer
                            // text or an index past the array throws, ending in the outer handler.
                            int index = (result.Length == 1) ? (((int)result[0]) - 48 - 1) : (-1);
                            if (index < 0 || index >= parameters.titelEbenen.Length)
                            {
                                LOGGER.ErrorFormat("Ungültige Titelebene: {0} = {1}", name, index);
                                throw new ArgumentOutOfRangeException(name, index, string.Format("Ungültige Titelebene: {0} = {1}", name, this.value));
                            }
                            result = parameters.titelEbenen[index];
                        }
                        break;

                    case FieldFormat.Datum:
                        /* Wir nehmen hier an, dass der Datenbankserver in der Lage ist, Datumsangaben ins Ausgabeformat
                         * zu konvertieren.
                         */
                        if (this.value != null && this.value is DateTime)
                        {
                            // A DateTime is first written as year.month.day so both sources share
                            // one layout for the rearrangement below.
                            result = ((DateTime)this.value).ToString("yyyy.MM.dd");
                        }
                        else
                        {
                            // Any other non-null type makes this cast throw into the outer
                            // handler.
                            result = (string)(this.value != null ? this.value : "");
                        }
                        // The text must follow the year.month.day positions: characters 0 to 3
                        // year, 5 and 6 month, 8 and 9 day. Anything shorter than 10 characters
                        // prints the FORMAT_FEHLER marker instead and does not count as empty.
                        if (result.Length == 0)
                        {
                            empty = true;
                        }
                        else if (result.Length < 10)
                        {
                            result = ">>> FORMAT_FEHLER <<<";
                        }
                        else {
                            StringBuilder datBuf = new StringBuilder();

                            datBuf.Append(result[8]);
                            datBuf.Append(result[9]);
                            datBuf.Append('.');
                            datBuf.Append(result[5]);
                            datBuf.Append(result[6]);
                            datBuf.Append('.');
                            // Width 8 selects a two-digit year, giving day.month.yy; any other
                            // width keeps all four digits.
                            if (this.width != 8)
                            {
                                datBuf.Append(result[0]);
                                datBuf.Append(result[1]);
                            }
                            datBuf.Append(result[2]);
                            datBuf.Append(result[3]);
                            result = datBuf.ToString();
                        }
                        break;

                    default:
                        // Other formats print the value's ToString; null prints as empty.
                        result = this.value != null ? this.value.ToString() : "";
                        empty = String.IsNullOrEmpty(result);
                        break;

                }

                // Leeroptionen auf dem Prüfstand

                emptyas = false;
                // Stage two, empty options. emptyas was just reset, so this test depends only on
                // the field having any empty-option bits.
                if (!emptyas && this.leerOptBits != 0)
                {
                    uint lvCarry = 0;

                    // A carry field uses an all-ones mask in place of the dynamic bits, so for it
                    // only the static LeerOptBits matter. Example: field bits 8, LeerOptBits 8 and
                    // LeerOptBitsDyn 0 blank a carry field but not a normal one.
                    if (this.carry)
                    {
                        lvCarry = ~lvCarry;
                    }
                    if ((this.leerOptBits & parameters.LeerOptBits & (parameters.LeerOptBitsDyn | lvCarry)) != 0)
                    {
                        result = "";
                        empty = true;
                        emptyas = true;

                        // LO fills the blanked field with its replacement character and keeps
                        // emptyas true, so later stages leave it alone. BO fills with PF reserve
                        // but clears emptyas, so currency, PF and A still apply.
                        fo = GetFieldOption(FieldOptionName.LO);
                        if (fo != null)
                        {
                            char FsFeld = string.IsNullOrEmpty(fo.parameter) ? ' ' : fo.parameter[0];
                            result = SetErsatz(256, FsFeld, false, false);
                            empty = false;
                        }
                        else
                        {
                            fo = GetFieldOption(FieldOptionName.BO);
                            if (fo != null)
                            {
                                char FsFeld = (string.IsNullOrEmpty(fo.parameter)) ? ' ' : fo.parameter[0];
                                result = SetErsatz(256, FsFeld, false, true);
                                empty = false;
                                emptyas = false;
                            }
                        }
                    }
                }
                // LH and LU blank the field in main and sub positions respectively, unless the
                // empty options already settled it.
                if (!emptyas && ((parameters.isHauptPosition && GetFieldOption(FieldOptionName.LH) != null)
                                 || (parameters.isUnterPosition && GetFieldOption(FieldOptionName.LU) != null)))
                {
                    result = "";
                    empty = true;
                    emptyas = true;
                }
                // Second-currency fields skip this whole block unless option bit 512 is set.
                if ((!this.zweitwaehrung ||
                     (parameters.lWaeOptionen & 512) != 0))
                {
                    if (!emptyas && !empty)
                    {	// TP, auch wenn Field LL oder Field BL
                        // TP takes precedence over HL; both act only on a non-empty result that no
                        // earlier stage settled.
                        if (GetFieldOption(FieldOptionName.TP) != null)
                            result = InsertTP(result);
                        else
                        if (GetFieldOption(FieldOptionName.HL) != null)
                            result = InsertHL(result);
                    }
                    // LE replaces an empty field in an evaluation position with the run's
                    // EmptyString; the field stays empty only if that string is empty.
                    if (!emptyas & empty && parameters.isEvPosition && GetFieldOption(FieldOptionName.LE) != null)
                    {	// Auch Evaluations Text, auch wenn Field LL oder Field BL
                        result = parameters.EmptyString;
                        empty = (string.IsNullOrEmpty(result));
                        emptyas = true;
                    }
                    // LL, BL, LB and BB each mark a lohn field when present, whether or not they
                    // replace anything. Each replacement sets empty to false, so at most one
                    // fires, checked in the order LL, BL, LB, BB. LL and BL need withLohn and give
                    // a slashed fill; LB and BB need withBlankett plus a position or a non-carry
                    // field. BL and BB reserve PF room and leave emptyas false so later stages may
                    // still decorate them.
                    if ((fo = GetFieldOption(FieldOptionName.LL)) != null)
                    {   // nur separates Statement, wigen TP und HL, LHK etc oben
                        lohn = true;
                        if (!emptyas & empty && parameters.withLohn)
                        {
                            char BsFeld = (string.IsNullOrEmpty(fo.parameter)) ? ' ' : fo.parameter[0];
                            result = SetErsatz(256, BsFeld, true, false);
                            empty = false;
                            emptyas = true;
                            ersatz = true;
                        }
                    }
                    if ((fo = GetFieldOption(FieldOptionName.BL)) != null)
                    {
                        lohn = true;
                        if (!emptyas & empty && parameters.withLohn)
                        {
                            char BsFeld = (string.IsNullOrEmpty(fo.parameter)) ? ' ' : fo.parameter[0];
                            result = SetErsatz(256, BsFeld, true, true);
                            empty = false;
                            ersatz = true;
                        }
                    }
                    if ((fo = GetFieldOption(FieldOptionName.LB)) != null)
                    {
                        lohn = true;
                        if (!emptyas & empty && parameters.withBlankett &&
                            (parameters.isPosition || !carry))
                        {
                            char BsFeld = (string.IsNullOrEmpty(fo.parameter)) ? ' ' : fo.parameter[0];
                            result = SetErsatz(256, BsFeld, false, false);
                            empty = false;
                            emptyas = true;
                            ersatz = true;
                        }
                    }
                    if ((fo = GetFieldOption(FieldOptionName.BB)) != null)
                    {
                        lohn = true;
                        if (!emptyas & empty && parameters.withBlankett &&
                            (parameters.isPosition || !carry))
                        {
                            char BsFeld = (string.IsNullOrEmpty(fo.parameter)) ? ' ' : fo.parameter[0];
                            result = SetErsatz(256, BsFeld, false, true);
                            empty = false;
                            ersatz = true;
                        }
                    }

                    // Kurztext mode 0 blanks K1 fields and any mode except 2 blanks K2 fields;
                    // this runs after the replacements and clears them too, though ersatz stays
                    // set.
                    if ((parameters.gKurztextMode == 0 && GetFieldOption(FieldOptionName.K1) != null)
                                 || (parameters.gKurztextMode != 2 && GetFieldOption(FieldOptionName.K2) != null))
                    {
                        result = "";
                        empty = true;
                        emptyas = true;
                    }
                }

                // L0 is looked up before L and its parameter wins. The fill is width copies of the
                // parameter's first character; the field still counts as empty when width is 0 or
                // the parameter is a single space or missing. Example: width 5 and parameter "-"
                // give "-----", not empty.
                if (!emptyas & empty && ((fo = GetFieldOption(FieldOptionName.L0)) != null || (fo = GetFieldOption(FieldOptionName.L)) != null))
                {
                    int size = this.width;
                    string FsFeld = (string.IsNullOrEmpty(fo.parameter)) ? " " : fo.parameter;
                    result = ("".PadRight(size, FsFeld[0]));
                    empty = ((size == 0) || (" ".Equals(FsFeld)));
                    emptyas = true;
                }
                // Currency tagging runs only on text no earlier stage settled; FormatWaehrung may
                // return "" for a second-currency field, which then counts as empty.
                if (!emptyas && (waehrung || zweitwaehrung))
                {
                    result = FormatWaehrung(result, parameters);
                    empty = (string.IsNullOrEmpty(result));
                }

                if (!emptyas && (fo = GetFieldOption(FieldOptionName.PF)) != null)
                {
                    // PF is a template: "DM" becomes the run's sWaehrung, "%%" becomes "%", then
                    // "%s" takes the current text. Example: "%s%%" with text "5" gives "5%".
                    // Because "%%" is resolved first, "%%s" also ends up filled. Whitespace-only
                    // output counts as empty.
                    string fmt = fo.parameter;
                    if (!string.IsNullOrEmpty(fmt))
                    {
                        fmt = fmt.Replace("DM", parameters.sWaehrung); // Ersetze Währungskuerzel
                        fmt = fmt.Replace("%%", "%");                  // Escaped % irgendwo im String, z.B. Rabatt
                        result = fmt.Replace("%s", result);            // Setze in den nachgeesetzen String Feldinhalt ein
                        empty = string.IsNullOrEmpty(result) || string.IsNullOrEmpty(result.Trim());
                    }
                    else
                    {
                        LOGGER.WarnFormat("Feld '{0}' enhält printf-Option ohne Parametertext - Ignoriert!", this.name);
                    }
                }

                // A appends its parameter and makes the field non-empty; an empty parameter
                // changes nothing.
                if (!emptyas && (fo = GetFieldOption(FieldOptionName.A)) != null)
                {
                    if (!string.IsNullOrEmpty(fo.parameter))
                    {
                        result = result + fo.parameter;
                        empty = false;
                    }
                }

                // An empty field stays empty unless LV or LN is present and the text is non-empty;
                // for example an L0 fill of spaces with LV ends up not empty.
                if (empty)
                {
                    empty = !(this.GetFieldOption(FieldOptionName.LV) != null || this.GetFieldOption(FieldOptionName.LN) != null)
                            || String.IsNullOrEmpty(result);
                }
                // LoeschTrigger tells the caller to remove the text element: for lohn fields only
                // when a replacement was made, otherwise whenever the field ended empty.
                LoeschTrigger = false;
                if (lohn)
                {
                    LoeschTrigger = ersatz;
                }
                else
                {
                    LoeschTrigger = empty;
                }

                // feldleer marks a truly empty result, but only for L0 fields and slave fields;
                // any other field gets false.
                if (String.IsNullOrEmpty(result) && ((this.GetFieldOption(FieldOptionName.L0) != null) || this.IsSlave))
                    feldleer = true;
                else feldleer = false;
                // Empty text is returned and stored as a single space, so text is never null or
                // empty after a successful call.
                if (String.IsNullOrEmpty(result))
                {
                    result = " ";
                }
                // V keeps the field from being flagged empty even when the local result is empty.
                if (empty && (this.GetFieldOption(FieldOptionName.V) == null))
                    this.empty = true;
                else
                    this.empty = false;
                this.text = result;

            }
            catch (Exception ex)
            {
                // The option list is logged only when it has entries, and the user is then asked
                // whether to continue; the dialog blocks until answered, so this needs a thread
                // that can show UI. Yes stores a failure marker in text and clears empty but
                // returns whatever result held when the exception struck, and LoeschTrigger and
                // feldleer may keep values from an earlier call. No rethrows.
                var sb = new StringBuilder();
                if (fieldOptions != null && fieldOptions.Count > 0)
                {
                    bool first = true;
                    sb.Append("Formatoptionen: ");
                    foreach (FieldOption opt in fieldOptions)
                    {
                        if (first)
                            first = false;
                        else
                            sb.Append(", ");
                        sb.Append(opt.name);
                        if (!string.IsNullOrEmpty(opt.parameter))
                        {
                            sb.Append(": ");
                            sb.Append(opt.parameter);
                        }
                    }
                    LOGGER.Error(string.Format("GetValue() für Feld '{0}' im Format '{1}' gescheitert ({2})", name, format, sb.ToString()), ex);
        }

                if (MessageBox.Show("Feldgenerierung gescheitert. Dennoch fortsetzen?", "Fehler",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                {
                    text = "!!!FAILED!!!";
                    this.empty = false;
                }
                else
                {
                    throw ex;
                }
            }
            return result;
        }

        /// Erstelle Ersatzstring für Lohnstriche, LOwas etc. unter Berücksichtigung von evtl.
        /// vorgegebenem Printf-Parameter im Option PF
        /// <param name="sizeValue">Prüfwert für einzutragenen Maximalwert (MaxFelddarstellung)</param>
        /// <param name="ersatz">Statt normalem Feldinhalt einzutragendes Zeichen</param>
        /// <param name="mitStrich">Bei ineiander geschachtelten Feldern, z.B. TARBZAE wird '/' gesetztzt</param>
        /// <param name="mitPrintfReserve">Wenn in der result wegen PF-Option eine Reserve berücksichtigt werden soll</param>
        /// <returns>Der errechnete Ersatz-Ausgabe-String</returns>
        string SetErsatz(int sizeValue, char ersatz, bool mitStrich, bool mitPrintfReserve)
        {
            // Builds the replacement fill: width copies of the given character, optionally
            // shortened by PF room and optionally widened to half again plus one with a slash at
            // the old midpoint, capped below sizeValue. Example: width 10 with a slash gives 16
            // characters with '/' at index 5.
            string FsBuf;	// Temporäre result
            int iSize = this.width;	// Die normale Feldbreite
            int iResSize = 0;	// Reserve für evtl. Printf-Parameter im PF-Option
            int iHalb = 0;		// Die Hälfte der Feldbreite

            // Diese Regel gilt bislang nur nur für Lohnstriche; halte dies aber generell vor, damit
            // bei LOWas oder LO0s auch Ersatz angezbeigt werden kann wenn in den Feldoptions das
            // Feld okay sein muss
            if (mitPrintfReserve)
            {
                // With reserve, the PF parameter length minus 2 is taken off the width, floored at
                // 0: width 10 and PF "%s EUR", 6 characters, leave 6.
                var foF = this.GetFieldOption(FieldOptionName.PF);	// Gibt es Ersatzausgabetext? Die Länge bringe evtl in die Instalation einer neuen Feldbreite
                if (foF != null)
                {	// Einige optioins wie Absatz L und evtl auch L0 dürfte hierbei nachteilig sein! Müßte ggf,
                    iResSize = foF.parameter.Length - 2;	// dann noch ausprogrammiert werden; Das muss bedacht werden,
                    if (iResSize < 0) iResSize = 0;		// dass ein +4 bei der Indizierung zu beachten ist
                    iSize -= iResSize;					// nehme an, dass die 100%%-Optionen verbraten werden, quasi um ein s zu sparen
                }
            }
            // A reserve larger than the width would leave a negative length, which PadRight
            // rejects, so it is clamped to 0.
            if (iSize < 0) iSize = 0;

            if (mitStrich)
            {
                // Politaktik bei mehreren ineinander geschachtelten Feldern.  Breite etwas auf
                // Breite = Breite*3/2 + 1 da die Wrapping-Reserve entfällt.  Entweder kann man die Minen so
                // anpassen, dass Feldbreite 1 da ist, oder ich mache die Absätze ganz kurz, dass es auf einem passt
                if ((iSize + iSize / 2 + 1 >= sizeValue))
                {
                    // When the widened fill would reach sizeValue, the base width is cut to two
                    // thirds of sizeValue minus 2; with 256 that is 168, which widens to 253.
                    iSize = (sizeValue - 2) / 3 * 2;	// Maximal 2/3 gibt es auf einem; konkret waren aber 47 erlaubt statt 60, ist aber nicht unendlich wohl nicht immer gleich
                }
                iHalb = iSize / 2;
                // The midpoint is taken before widening, so the slash sits at the old half-width,
                // left of centre. Width 0 widens to one character, which becomes just "/".
                iSize += iSize / 2 + 1;
            }

            // Final cap keeps the fill shorter than sizeValue, at most 255 with the 256 that
            // GetValue passes.
            if (iSize >= sizeValue)
                iSize = sizeValue - 1;
            FsBuf = "".PadRight(iSize, ersatz);
            if (mitStrich)
            {
                char[] cbuf = FsBuf.ToCharArray();
                cbuf[iHalb] = '/';
                FsBuf = new string(cbuf);
            }
            return FsBuf;
        }

        /// Bereite einen String für Zeitdauer-Anzeige auf 
        /// <param name="dTemp">Die Zeitdauer in Tagen, nach der Währungsumrechnung</param>
        /// <returns>Der errechnete Ausgabe-String</returns>
        string GetTimeDurationValue(double dTemp)
        {
            // The whole part of the number gives days and the fraction is split into hours,
            // minutes and rounded seconds. precision, capped at 4 in magnitude, sets the smallest
            // unit: 1 days, 2 hours, 3 minutes, 4 seconds. At 0 output ends at the first unit
            // after which all remaining units are zero, so exactly one day gives "1Tg 0h".
            // Non-zero precision pads hours with a space and minutes and seconds with a zero.
            double dVal;
            long lDays, lHours;
            int iMins, iSecs;

            int prec = Math.Min(Math.Abs(this.precision), 4);
            bool keinTg = false;
            bool neg = dTemp < 0;
            bool first = true;
            bool groupHours = prec > 0;
            // Spezialbehandlung Z+>
            if (GetFieldOption(FieldOptionName.ZS) != null)
            {
                // ZS folds days into hours and turns day precision into hour precision, so 1.5
                // days at precision 2 print as "36h".
                keinTg = true;
                prec = prec == 1 ? 2 : prec;
            }
            if (neg)
            {
                // The magnitude is split and "-" is prefixed, so -0.5 days at precision 2 give
                // "-12h".
                dTemp = -dTemp;
            }
            lDays = (long)Math.Floor(dTemp);

            dVal = dTemp - lDays;
            dVal = dVal * 24;
            lHours = (long)Math.Floor(dVal);
            dVal = (dVal - lHours) * 60;
            iMins = (int)Math.Floor(dVal);
            dVal = (dVal - iMins) * 60;
            iSecs = (int)Math.Round(dVal);
            // Rounding seconds can reach 60, so carries ripple up through minutes, hours and days.
            if (iSecs == 60)
            {
                iSecs = 0; iMins++;
            }
            if (iMins == 60)
            {
                iMins = 0; lHours++;
            }
            if (lHours == 24)
            {
                lHours = 0; lDays++;
            }

            StringBuilder sb = new StringBuilder();
            if (neg)
            {
                sb.Append("-");
            }
            if (keinTg)
            {	// Tage werden dann zu Stunden
                lHours += 24 * lDays;
                lDays = 0;
            }
            else
            {
                // Days print when non-zero or at precision 1, where 12 or more hours round up: 1.6
                // days make 14 hours and so "2Tg", returned at once.
                if (lDays != 0 || prec == 1)
                {
                    if (prec == 1 && lHours >= 12)
                        ++lDays;		// Stundengenaugkeit
                    sb.Append(lDays);
                    sb.Append("Tg");
                    first = false;
                    if (prec == 1) return sb.ToString();
                }
            }
            // Hours print when non-zero, after an earlier unit (except at precision 0), at
            // precision 2, or at precision 0 when minutes and seconds are zero. At precision 2, 30
            // or more minutes round the hour up and output ends here: 1.75 days give "1Tg 18h".
            if (lHours != 0 || !(first || prec == 0) || prec == 2 || (prec == 0 && iMins == 0 && iSecs == 0))
            {
                if (prec == 2 && iMins >= 30)
                    ++lHours;		// Minutengenauigkeit
                if (!first)
                {
                    sb.Append(" ");
                }
                if (lHours < 10 && groupHours)
                {
                    sb.Append(" ");
                }
                sb.Append(lHours);
                sb.Append("h");
                first = false;
                if (prec == 2 || (prec == 0 && iMins == 0 && iSecs == 0)) return sb.ToString();
            }
            // Minutes follow the same rules one level down, rounding up on 30 seconds at precision
            // 3.
            if (iMins != 0 || !(first || prec == 0) || prec == 3 || (prec == 0 && iSecs == 0))
            {
                if (prec == 3 && iSecs >= 30)
                    ++iMins;
                if (!first)
                {
                    sb.Append(" ");
                }
                if (iMins < 10 && groupHours)
                {
                    sb.Append('0');
                }
                sb.Append(iMins);
                sb.Append("min");
                first = false;
                if (prec == 3 || (prec == 0 && iSecs == 0)) return sb.ToString();
            }
            // Seconds are reached only at precision 4, or at precision 0 with non-zero seconds; at
            // precision 4, five seconds alone print as "05sec".
            if (!first)
            {
                sb.Append(" ");
            }
            if (iSecs < 10 && groupHours)
            {
                sb.Append('0');
            }
            sb.Append(iSecs);
            sb.Append("sec");
            return sb.ToString();
        }

        /// Füge nach je 3 Ziffern ein Tousendertrennzeichen ein
        /// <param name="text">Der Eingabe-String</param>
        /// <returns>Der übergebene String, evtl. mit eingesetztem Tausendertrennzeichen</returns>
        string InsertTP(String text)
        {
            // Inserts the culture's group separator before every fourth digit counted leftwards
            // from the decimal separator, or from the end when there is none. Walking right to
            // left keeps the indices to the left valid after each insertion, and the walk stops at
            // the first non-digit, so a sign or prefix is left alone. With comma decimals and dot
            // grouping, "1234567,89" becomes "1.234.567,89".
            string numDecSep = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            int index = text.IndexOf(numDecSep);
            if (index < 0) index = text.Length;
            --index;

            int number = 0;
            while (index >= 0 && (text[index] >= '0' && text[index] <= '9'))
            {
                ++number;
                if (number == 4)
                {
                    text = text.Substring(0, index + 1) + NumberFormatInfo.CurrentInfo.NumberGroupSeparator + text.Substring(index + 1);
                    number = 1;
                }
                --index;
            }
            return text;
        }

        /// Füge nach je 2 Ziffern ein Leerzeichen ein
        /// <param name="text">Der Eingabe-String</param>
        /// <returns>Der übergebene String, evtl. mit eingesetzterm Leerzeichen</returns>
        string InsertHL(String text)
        {
            // The same right-to-left walk starts at the very end and inserts a space after every
            // two digits: "123456" becomes "12 34 56". Any non-digit, a decimal separator
            // included, ends the walk, so only the trailing run of digits is grouped.
            int index;
            index = index = text.Length;
            --index;

            int number;
            number = 0;
            while (index >= 0 && (text[index] >= '0' && text[index] <= '9'))
            {
                ++number;
                if (number == 3)
                {
                    text = text.Substring(0, index + 1) + " " + text.Substring(index + 1);
                    number = 1;
                }
                --index;
            }
            return text;
        }

        /// Füge Währungskennung in Abhängigkeit von Feld- und Programmwährung an die richtige Stelle ein
        /// <param name="text">Der Eingabe-String ohne Währungszeichen</param>
        /// <param name="parameters">Referenz des Druckparametersobjekts, u.a. mit Währungskennung</param>
        /// <returns>Der übergebene String mit eingesetzterm Währungszeichen</returns>
        string FormatWaehrung(String text, Parameters parameters)
        {
            // Empty text is returned unchanged, and a second-currency field is suppressed entirely
            // unless option bit 512 is set.
            if (!String.IsNullOrEmpty(text))
            {
                if (zweitwaehrung && ((parameters.lWaeOptionen & 512) == 0))
                {
                    return "";
                }
                string sZweitwaehrungKennung;
                string sTausenderKennung;
                bool bVor;
                // The primary tags and position apply to a primary field with bit 256 clear or a
                // second-currency field with it set; otherwise the second set applies. TB or TZ
                // swap in the thousand-unit tag from the chosen set, and bVor decides between
                // prefix and suffix.
                if ((waehrung && ((parameters.lWaeOptionen & 256) == 0)) ||
                    (zweitwaehrung && ((parameters.lWaeOptionen & 256) != 0)))
                {
                    bVor = parameters.bWaeVor;
                    sZweitwaehrungKennung = parameters.sWaeKuerzel;
                    sTausenderKennung = parameters.sTWaeKuerzel;
                }
                else
                {
                    bVor = parameters.bZWaeVor;
                    sZweitwaehrungKennung = parameters.sZWaeKuerzel;
                    sTausenderKennung = parameters.sZTWaeKuerzel;
                }
                if (tausenderwaehrung)
                {
                    sZweitwaehrungKennung = sTausenderKennung;
                }
                if (bVor)
                {
                    text = sZweitwaehrungKennung + text;
                }
                else
                {
                    text = text + sZweitwaehrungKennung;
                }
            }
            return text;
        }
        public string GetStringValue() 
        { 
            // Returns value only when it is a string; null gives null, and any other type is
            // logged and also gives null.
            string result = null;
            if (this.value != null)
            {
                if (this.value is string)
                {
                    result = (string)(this.value);
                }
                else
                {
                    LOGGER.ErrorFormat("Feld {0} enthält keinen String-Wert", this.name);
                }
            }
            return result;
        }
        public long GetLongValue() 
        { 
            // Accepts long, int or decimal, the decimal truncated toward zero; null or any other
            // type gives 0, the latter with a log entry.
            long result = 0;
            if (this.value != null)
            {
                if (this.value is long)
                {
                    result = (long)(this.value);
                }
                else if (this.value is int)
                {
                    result = (int)(this.value);
                }
                else if (this.value is decimal)
                {
                    result = (long)(decimal)this.value;
                }
                else
                {
                    LOGGER.ErrorFormat("Feld {0} enthält keinen Long-Wert", this.name);
                }
            }
            return result;
        }
        public double GetDoubleValue() 
        { 
            // Accepts double, float or decimal; null or any other type, int included, gives 0, the
            // latter logged.
            double result = 0;
            if (this.value != null)
            {
                if (this.value is double)
                {
                    result = (double)(this.value);
                }
                else if (this.value is float)
                {
                    result = (float)(this.value);
                }
                else if (this.value is decimal)
                {
                    result = (double)(decimal)this.value;
                }
                else
                {
                    LOGGER.ErrorFormat("Feld {0} enthält keinen Long-Wert", this.name);
                }
            }
            return result;
        }

    }

}
