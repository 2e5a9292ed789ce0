/*
 * Turns the program's command line into settings. Read(String) splits a raw string into arguments,
 * honouring double quotes, and passes them to Read(String[]). That method appends them to text and
 * assigns each recognised switch to a public field. An argument without a leading slash is taken
 * as the document, and switches are matched by case-insensitive prefix in a fixed else-if order.
 * The fields carry XmlAttribute and DefaultValue attributes, so an instance can be written and
 * read with XmlSerializer, each attribute named after its switch. A second call keeps earlier
 * values for switches it does not repeat and extends text.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using TextControl.TPREdit.Config;

namespace TextControl.TPREdit
{
    /// <summary>
    /// Marked serializable for runtime serialization; the XML form is controlled separately by the
    /// attributes on each field below.
    /// </summary>
    [Serializable()]
    public class CommandLine
    {
        /// <summary>
        /// Every recognised switch and every ignored argument is logged through this logger at
        /// debug level.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(CommandLine));


        /// <summary>
        /// Each ARG_ constant is the exact prefix Read looks for, including the trailing colon
        /// where a value follows; the value is everything after the prefix, e.g. /DB:ABC gives
        /// database = ABC.
        /// </summary>
        public static readonly String ARG_DATABASE = "/DB:";
        public static readonly String ARG_FILE = "/FILE:";
        public static readonly String ARG_DATA = "/DATA:";
        public static readonly String ARG_MODE = "/MODE:";
        public static readonly String ARG_NOTIFY = "/NOTIFY:";     // Datakind des zu sendenden Notify
        public static readonly String ARG_ID = "/ID:";             // ID des zu sendenden Notify
        public static readonly String ARG_PAGEFROM = "/PAGEFROM:"; // Druckbereich von-Seite
        public static readonly String ARG_PAGETO = "/PAGETO:";     // Druckbereich bis-Seite
        public static readonly String ARG_PDEV = "/PDEV:";         // Drucker für teamBAU auswählen
        public static readonly String ARG_PID = "/PID:";           // PID von teamBAU Remote-Client
        public static readonly String ARG_PRINT = "/PRINT:";       // Anzahl Ausdrucke
        /// <summary>
        /// Has no colon and is the only switch compared for equality, so /RO matches but /ROX or
        /// /RO:1 fall through to the ignore branch.
        /// </summary>
        public static readonly String ARG_READONLY = "/RO";        // Öffnen als ReadOnly 
        public static readonly String ARG_BIN1 = "/BIN1:";         // PaperSources der Seite aus ANFO
        public static readonly String ARG_BINREST = "/BINREST:";   // PaperSources des Dokumentes aus ANFO
        public static readonly String ARG_PDFFILE = "/PDF:";       // erzeugt PDF-Datei, öffnet das Dokument und beendet das Programm;
        public static readonly String ARG_RTFFILE = "/RTF:";       // erzeugt RTF-Datei, öffnet das Dokument und beendet das Programm;
        public static readonly String ARG_DOCFILE = "/DOC:";       // erzeugt DOC-Datei, öffnet das Dokument und beendet das Programm;
        public static readonly String ARG_DOCXFILE = "/DOCX:";     // erzeugt DOCX-Datei, öffnet das Dokument und beendet das Programm;
        /// <summary>
        /// /TX4: and /TX: both select InternalUnicodeFormat; /TX4:x does not start with /TX:, so
        /// neither switch shadows the other.
        /// </summary>
        public static readonly String ARG_TX4FILE = "/TX4:";       // erzeugt TX4-Datei, öffnet das Dokument und beendet das Programm;
        public static readonly String ARG_TXFILE = "/TX:";         // erzeugt TX-Datei, öffnet das Dokument und beendet das Programm;
        public static readonly String ARG_END = "/END:";           // beendet das Programm nach Übergabe aller Parameter;
        public static readonly String ARG_CONVERT = "/CONV:";      // konvertiert alle RLV-Berichte eines Verzeichnisses in RTX-Dateien im selben Verzeichnis (mit #_result_.log), mit /END:1 wird das Programm danach beendet;
        /// <summary>
        /// Has no colon and is matched by prefix, so any argument beginning with /DIRECT, such as
        /// /DIRECT:0, sets direct to true; the same holds for /DYNDBTABELLE.
        /// </summary>
        public static readonly String ARG_DIRECT = "/DIRECT";      // TPR-Dateien direkt an den Drucker schicken
        public static readonly String ARG_DYNDBTABELLE = "/DYNDBTABELLE";// ermöglicht die Einmischung der dynamischen Felder teamBAU:DynTab:Spalte in jedem Dokument
        public static readonly String ARG_SQLINI = "/INI:";        // Name der sql.ini-Datei

        /// <summary>
        /// Splits a raw line into arguments and passes them to Read(String[]). A space ends an
        /// argument unless a double quote has opened a quoted run; quotes are dropped, and a
        /// doubled quote yields one literal quote. Example: /FILE:"C:\My Docs\a.tpr" /RO gives
        /// /FILE:C:\My Docs\a.tpr and /RO. Only the space character separates, so a tab stays
        /// inside an argument; a null string throws when its Length is read.
        /// </summary>
        public void Read(String commandLine)
        {
            List<String> commandLineArgs = new List<String>();

            // Kommandozeile parsen
            // - Leerzeichen sind normalerweise Trennzeichen
            // - durch doppelte Anführungszeichen kann das unterbunden werden
            StringBuilder builder = new StringBuilder();
            // True while inside a quoted run; an unclosed quote keeps the rest of the line in one
            // argument.
            bool qm = false;
            int length = commandLine.Length;
            for (int i = 0; i < length; i++)
            {
                char c = commandLine[i];
                if (c == ' ')
                {
                    // Runs of spaces outside quotes produce no empty arguments, because only a
                    // non-empty builder is flushed.
                    if (qm)
                    {
                        // Leerzeichen in doppelten Anführungszeichen
                        builder.Append(c);
                    }
                    else if (builder.Length > 0)
                    {
                        commandLineArgs.Add(builder.ToString());
                        builder = new StringBuilder();
                    }
                }
                else if (c == '"')
                {
                    // Two adjacent quotes count as an escaped quote both inside and outside a
                    // quoted run; the length check keeps a final quote from reading past the end.
                    // So "" on its own gives a one-character argument holding a quote, never an
                    // empty argument.
                    if ((commandLine.Length > i + 1) && (commandLine[i + 1] == '"'))
                    {
                        // doppelte Anführungszeichen
                        builder.Append(c);
                        // Skips the second quote of the pair so it is not read again as a toggle.
                        i++;
                    }
                    else
                    {
                        // Schalter für die Anführungszeichen
                        qm = !qm;
                    }
                }
                else
                {
                    builder.Append(c);
                }
            }
            // Flushes the last argument, which no trailing space has ended.
            if (builder.Length > 0) commandLineArgs.Add(builder.ToString());

            Read(commandLineArgs.ToArray());
        }

        /// <summary>
        /// Accumulated, re-quoted copy of all arguments passed to Read; XmlIgnore keeps it out of
        /// the serialized settings.
        /// </summary>
        [XmlIgnore()]
        public String text;

        /// <summary>
        /// Records the arguments in text, then walks them once in order and assigns each recognised
        /// switch to its field. A later argument overwrites an earlier one for the same field. A
        /// number that int.Parse or long.Parse cannot read throws out of this method: fields set by
        /// earlier arguments stay set, and the arguments after it are not processed.
        /// </summary>
        public void Read(String[] commandLineArgs)
        {
            StringBuilder sb = new StringBuilder();
            foreach (String arg in commandLineArgs)
            {
                // An argument containing a space is wrapped in quotes so the stored and logged
                // line shows where it begins and ends.
                bool sp = arg.Contains(" ");
                if (sp) sb.Append("\"");
                sb.Append(arg);
                if (sp) sb.Append("\"");
                sb.Append(" ");
            }
            // Appends to any text from an earlier call with one separating space; each part ends
            // in a trailing space, so calls with {a, b} and then {c} give "a b  c " with a double
            // space.
            text = (!String.IsNullOrEmpty(text) ? text + " " : "") + sb;

            // Logs only this call's arguments, not the accumulated text.
            LOGGER.DebugFormat("Aufruf mit Kommandozeile: {0}", sb);

            foreach (String arg in commandLineArgs)
            {
                // Any argument without a leading slash is the document; if several are given, or
                // /FILE: also appears, the last one in order wins.
                if (!arg.StartsWith("/"))
                {
                    document = arg;
                    LOGGER.DebugFormat("Starten mit Dokument: {0}", document);
                    continue;
                }

                // Prefixes are compared case-insensitively under the current thread culture, and
                // the first branch whose prefix matches takes the argument; none of the listed
                // prefixes begins with another, so no switch is captured by an earlier branch.
                if (arg.StartsWith(ARG_BIN1, true, Thread.CurrentThread.CurrentCulture))
                {
                    // The value is taken verbatim after the prefix, so a switch such as /BIN1:
                    // with nothing after it stores an empty string, not null; this holds for every
                    // string-valued switch.
                    paperSource = arg.Substring(ARG_BIN1.Length);
                    LOGGER.DebugFormat("PaperSource erkannt: {0}", paperSource);
                }
                else if (arg.StartsWith(ARG_BINREST, true, Thread.CurrentThread.CurrentCulture))
                {
                    paperSourceN = arg.Substring(ARG_BINREST.Length);
                    LOGGER.DebugFormat("PaperSourceN erkannt: {0}", paperSourceN);
                }
                else if (arg.StartsWith(ARG_CONVERT, true, Thread.CurrentThread.CurrentCulture))
                {
                    convertDirectory = arg.Substring(ARG_CONVERT.Length);
                    LOGGER.DebugFormat("ConvertDirectory erkannt: {0}", convertDirectory);
                }
                else if (arg.StartsWith(ARG_DATA, true, Thread.CurrentThread.CurrentCulture))
                {
                    dataDocument = arg.Substring(ARG_DATA.Length);
                    LOGGER.DebugFormat("Daten-Datei erkannt: {0}", dataDocument);
                }
                else if (arg.StartsWith(ARG_DATABASE, true, Thread.CurrentThread.CurrentCulture))
                {
                    database = arg.Substring(ARG_DATABASE.Length);
                    LOGGER.DebugFormat("Datenbank erkannt: {0}", database);
                }
                else if (arg.StartsWith(ARG_SQLINI, true, Thread.CurrentThread.CurrentCulture))
                {
                    sqlini = arg.Substring(ARG_SQLINI.Length);
                    LOGGER.DebugFormat("sql.ini erkannt: {0}", sqlini);
                }
                else if (arg.StartsWith(ARG_FILE, true, Thread.CurrentThread.CurrentCulture))
                {
                    document = arg.Substring(ARG_FILE.Length);
                    LOGGER.DebugFormat("Dokument erkannt: {0}", document);
                }
                else if (arg.StartsWith(ARG_MODE, true, Thread.CurrentThread.CurrentCulture))
                {
                    String p = arg.Substring(ARG_MODE.Length);
                    // Picks the first EditMode, in the order Enum.GetValues returns them, whose
                    // name starts with the given text ignoring case, so a leading abbreviation is
                    // enough. An empty value matches the first one returned; no match leaves mode
                    // unchanged.
                    foreach (EditMode m in Enum.GetValues(typeof(EditMode)))
                    {
                        if (m.ToString().StartsWith(p, true, Thread.CurrentThread.CurrentCulture))
                        {
                            mode = m;
                            LOGGER.DebugFormat("Mode erkannt: {0}", mode);
                            // Stops at the first match, so an abbreviation shared by several names
                            // selects the earliest one rather than the last.
                            break;
                        }
                    }
                }
                else if (arg.StartsWith(ARG_NOTIFY, true, Thread.CurrentThread.CurrentCulture))
                {
                    String p = arg.Substring(ARG_NOTIFY.Length);
                    // long.Parse and int.Parse throw on an empty or non-numeric value or one out
                    // of range, so /NOTIFY: without a number stops the whole parse; the same
                    // applies to /ID:, /PRINT:, /PID:, /PAGEFROM:, /PAGETO: and /END:.
                    notify = long.Parse(p);
                    LOGGER.DebugFormat("Notify erkannt: {0}", notify);
                }
                else if (arg.StartsWith(ARG_ID, true, Thread.CurrentThread.CurrentCulture))
                {
                    String p = arg.Substring(ARG_ID.Length);
                    notifyId = long.Parse(p);
                    LOGGER.DebugFormat("Notify-ID erkannt: {0}", notifyId);
                }
                else if (arg.StartsWith(ARG_PRINT, true, Thread.CurrentThread.CurrentCulture))
                {
                    String p = arg.Substring(ARG_PRINT.Length);
                    print = int.Parse(p);
                    LOGGER.DebugFormat("Print erkannt: {0}", print);
                }
                else if (arg.StartsWith(ARG_PDEV, true, Thread.CurrentThread.CurrentCulture))
                {
                    printerDevice = arg.Substring(ARG_PDEV.Length);
                    LOGGER.DebugFormat("Printer erkannt: {0}", printerDevice);
                }
                else if (arg.StartsWith(ARG_PID, true, Thread.CurrentThread.CurrentCulture))
                {
                    String p = arg.Substring(ARG_PID.Length);
                    pid = int.Parse(p);
                    LOGGER.DebugFormat("PID erkannt: {0}", pid);
                }
                else if (arg.StartsWith(ARG_PAGEFROM, true, Thread.CurrentThread.CurrentCulture))
                {
                    String p = arg.Substring(ARG_PAGEFROM.Length);
                    // Both page bounds are stored as given; nothing here checks that pageFrom is
                    // at most pageTo or that either is positive.
                    pageFrom = int.Parse(p);
                    LOGGER.DebugFormat("PageFrom erkannt: {0}", pageFrom);
                }
                else if (arg.StartsWith(ARG_PAGETO, true, Thread.CurrentThread.CurrentCulture))
                {
                    String p = arg.Substring(ARG_PAGETO.Length);
                    pageTo = int.Parse(p);
                    LOGGER.DebugFormat("PageTo erkannt: {0}", pageTo);
                }
                else if (arg.Equals(ARG_READONLY, StringComparison.CurrentCultureIgnoreCase))
                {
                    readOnly = true;
                    LOGGER.DebugFormat("ReadOnly erkannt");
                }
                else if (arg.StartsWith(ARG_PDFFILE, true, Thread.CurrentThread.CurrentCulture))
                {
                    // Each export switch sets both the stream type and the target file, so with
                    // several export switches only the last one in the list takes effect.
                    exporttype = TXTextControl.StreamType.AdobePDF;
                    exportfile = arg.Substring(ARG_PDFFILE.Length);
                    LOGGER.DebugFormat("Exportfile erkannt: {0} ({1})", exportfile, exporttype);
                }
                else if (arg.StartsWith(ARG_DOCFILE, true, Thread.CurrentThread.CurrentCulture))
                {
                    exporttype = TXTextControl.StreamType.MSWord;
                    exportfile = arg.Substring(ARG_DOCFILE.Length);
                    LOGGER.DebugFormat("Exportfile erkannt: {0} ({1})", exportfile, exporttype);
                }
                else if (arg.StartsWith(ARG_DOCXFILE, true, Thread.CurrentThread.CurrentCulture))
                {
                    exporttype = TXTextControl.StreamType.WordprocessingML;
                    exportfile = arg.Substring(ARG_DOCXFILE.Length);
                    LOGGER.DebugFormat("Exportfile erkannt: {0} ({1})", exportfile, exporttype);
                }
                else if (arg.StartsWith(ARG_RTFFILE, true, Thread.CurrentThread.CurrentCulture))
                {
                    exporttype = TXTextControl.StreamType.RichTextFormat;
                    exportfile = arg.Substring(ARG_RTFFILE.Length);
                    LOGGER.DebugFormat("Exportfile erkannt: {0} ({1})", exportfile, exporttype);
                }
                else if (arg.StartsWith(ARG_TX4FILE, true, Thread.CurrentThread.CurrentCulture))
                {
                    exporttype = TXTextControl.StreamType.InternalUnicodeFormat;
                    exportfile = arg.Substring(ARG_TX4FILE.Length);
                    LOGGER.DebugFormat("Exportfile erkannt: {0} ({1})", exportfile, exporttype);
                }
                else if (arg.StartsWith(ARG_TXFILE, true, Thread.CurrentThread.CurrentCulture))
                {
                    exporttype = TXTextControl.StreamType.InternalUnicodeFormat;
                    exportfile = arg.Substring(ARG_TXFILE.Length);
                    LOGGER.DebugFormat("Exportfile erkannt: {0} ({1})", exportfile, exporttype);
                }
                else if (arg.StartsWith(ARG_END, true, Thread.CurrentThread.CurrentCulture))
                {
                    var d = arg.Substring(ARG_END.Length);
                    // The number is only tested for being positive: /END:1 or /END:5 sets batch,
                    // /END:0 or /END:-1 clears it.
                    int b = int.Parse(d);
                    batch = b > 0;
                    LOGGER.DebugFormat("End erkannt: {0}", batch);
                }
                else if (arg.StartsWith(ARG_DIRECT, true, Thread.CurrentThread.CurrentCulture))
                {
                    direct = true;
                    LOGGER.DebugFormat("Direct erkannt: {0}", direct);
                }
                else if (arg.StartsWith(ARG_DYNDBTABELLE, true, Thread.CurrentThread.CurrentCulture))
                {
                    dynamicTable = true;
                    LOGGER.DebugFormat("DynamicTable erkannt: {0}", dynamicTable);
                }
                else
                {
                    // Unknown switches are logged and skipped, not treated as errors.
                    LOGGER.DebugFormat("Ignoriere Parameter: {0}", arg);
                }
            }
        }

        // Datenbank-Name
        [XmlAttribute(AttributeName = "DB")]
        [System.ComponentModel.DefaultValue(null)]
        public String database = null;

        // sql.ini
        [XmlAttribute(AttributeName = "SQLINI")]
        [System.ComponentModel.DefaultValue(null)]
        public String sqlini = null;

        // Dokument-Name oder GUID
        [XmlAttribute(AttributeName = "FILE")]
        [System.ComponentModel.DefaultValue(null)]
        public String document = null;

        // Daten-Dokument-Name
        [XmlAttribute(AttributeName = "DATA")]
        [System.ComponentModel.DefaultValue(null)]
        public String dataDocument = null;

        // Programm-Modus
        [XmlAttribute(AttributeName = "MODE")]
        [System.ComponentModel.DefaultValue(EditMode.Unbekannt)]
        public EditMode mode = EditMode.Unbekannt;

        // SQL-Notify
        [XmlAttribute(AttributeName = "NOTIFY")]
        [System.ComponentModel.DefaultValue(-1)]
        public long notify = -1;

        // SQL-Notify ID
        [XmlAttribute(AttributeName = "ID")]
        [System.ComponentModel.DefaultValue(0L)]
        public long notifyId = 0;

        // PID des teamBAU-Prozesses
        [XmlAttribute(AttributeName = "PID")]
        [System.ComponentModel.DefaultValue(-1)]
        public int pid = -1;

        // Print-Anzahl
        [XmlAttribute(AttributeName = "PRINT")]
        [System.ComponentModel.DefaultValue(0)]
        public int print = 0;

        // Öffnen als ReadOnly
        [XmlAttribute(AttributeName = "RO")]
        [System.ComponentModel.DefaultValue(false)]
        public bool readOnly = false;

        /// <summary>
        /// XmlSerializer omits a field whose value equals its DefaultValue, so only fields changed
        /// from their initial value appear as attributes; BIN1 and BINREST keep the /BIN1: and
        /// /BINREST: values as raw strings.
        /// </summary>
        [XmlAttribute(AttributeName = "BIN1")]
        [System.ComponentModel.DefaultValue(null)]
        public String paperSource = null;

        [XmlAttribute(AttributeName = "BINREST")]
        [System.ComponentModel.DefaultValue(null)]
        public String paperSourceN = null;

        [XmlAttribute(AttributeName = "PDEV")]
        [System.ComponentModel.DefaultValue(null)]
        public String printerDevice = null;

        /// <summary>
        /// With neither page switch given, the range runs from 0 to Int32.MaxValue.
        /// </summary>
        [XmlAttribute(AttributeName = "PAGEFROM")]
        [System.ComponentModel.DefaultValue(0)]
        public int pageFrom = 0;

        /// <summary>
        /// The default and the DefaultValue are both Int32.MaxValue, so an unset upper page is not
        /// written to XML.
        /// </summary>
        [XmlAttribute(AttributeName = "PAGETO")]
        [System.ComponentModel.DefaultValue(Int32.MaxValue)]
        public int pageTo = Int32.MaxValue;

        // Datei-Name des Export-Dokuments inkl. Pfad
        [XmlAttribute(AttributeName = "EXPORTFILE")]
        [System.ComponentModel.DefaultValue(null)]
        public String exportfile = null;

        // TXTextControl.StreamType des Export-Dokuments
        [XmlAttribute(AttributeName = "EXPORTTYPE")]
        [System.ComponentModel.DefaultValue(null)]
        public TXTextControl.StreamType exporttype = TXTextControl.StreamType.InternalUnicodeFormat;


        // beendet Programm nach Abarbeit aller Kommandozeilenparameter
        // und nach Erzeugen des Exportfiles
        [XmlAttribute(AttributeName = "END")]
        [System.ComponentModel.DefaultValue(false)]
        public bool batch = false;

        // wandelt alle RLV-Berichte des Verzeichnisses in RTX-Dateien um
        [XmlAttribute(AttributeName = "CONV")]
        [System.ComponentModel.DefaultValue(null)]
        public String convertDirectory = null;

        // TPR-Dateien direkt an den Drucker schicken
        [XmlAttribute(AttributeName = "DIRECT")]
        [System.ComponentModel.DefaultValue(false)]
        public bool direct = false;

        // ermöglicht die Einmischung der dynamischen Felder teamBAU:DynTab:Spalte in jedem Dokument
        [XmlAttribute(AttributeName = "DYNDBTABELLE")]
        [System.ComponentModel.DefaultValue(false)]
        public bool dynamicTable = false;
    }
}
