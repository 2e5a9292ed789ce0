/*
 * Runs the start-up sequence as a chain of guarded stages: each stage runs only while the local
 * flag ok is still true, and a failing stage shows a message box and clears the flag so every
 * later stage is skipped. The stages run in this order: check that the configuration file exists,
 * load local settings and set up logging, parse the XML configuration and seed fonts, check the
 * runtime version, process the command line, then call execute, which logs the TX version and runs
 * TPREditForm as the message loop. ProcessCommandLine copies command-line values into the shared
 * RuntimeConfig, and when an sql.ini path is set, ReadSqlIni looks up the server name and host for
 * the selected database. Unhandled exceptions on the UI thread or in the AppDomain are logged and
 * shown in a dialog, and the process then ends with exit code -1.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TextControl.Common;
using TextControl.TPREdit.Config;
using TextControl.Xml;
using TXTextControl;

namespace TextControl.TPREdit
{
    class Start
    {

        /// <summary>
        /// Fetches the logger from LogManager on every access, keyed by the Program type rather
        /// than Start, so messages from this class appear under Program's logger name.
        /// </summary>
        public static ILog LOGGER
        {
            get
            {
                return LogManager.GetLogger(typeof(Program));
            }
        }

        public void start(string[] args)
        {
            bool ok = true;

            // The handlers are registered before any other step so that exceptions from
            // configuration loading or from the form reach the dialogs below; CatchException makes
            // Windows Forms raise ThreadException for UI-thread exceptions, and this mode must be
            // set before any window is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);


            // This one RuntimeConfig object is filled by each later stage and is finally handed to
            // TPREditForm through execute.
            RuntimeConfig runtimeConfig = RuntimeConfig.Instance;

            // Ausfuehrungsumgebung vorbereiten
            Application.EnableVisualStyles();
            // Like the visual-styles call, this must happen before the first window is created,
            // which is why it runs ahead of every message box below.
            Application.SetCompatibleTextRenderingDefault(false);
            String executablePath = Application.ExecutablePath;
            String directory = Path.GetDirectoryName(executablePath);
            // The configuration file sits next to the executable and shares its base name, e.g.
            // dir\TPREdit.exe gives dir\TPREdit.xml.
            String configPath = directory + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(executablePath) + ".xml";

            // Überprüfe das Vorhandensein der Konfigurationsdatei.
            // Es macht keinen Sinn, weiter zu machen, wenn die XML Datei fehlt.
            if (ok)
            {
                // Only existence is checked here; parsing happens in a later stage, after logging
                // is configured, so a malformed file produces a different message.
                if (!File.Exists(configPath))
                {
                    string msg = String.Format("Fehler beim Lesen der Konfiguration:\n\nDatei fehlt: {0}", configPath);
                    MessageBox.Show(msg, "Start", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ok = false;
                }
            }


            // verarbeite die Konfiguration des eigentliche Laufes
            if (ok)
            {
                try
                {
                    // Local settings are loaded before logging is configured because the log level
                    // applied below is read from them as the System.LogLevel parameter.
                    runtimeConfig.localSettings = LocalSettings.Load("TPREdit");
                    LogUtils.ConfigureLogFile(false);
                    // Logging aktivieren    
                    FileInfo fileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    // The assembly file's last write time, formatted with the general short
                    // pattern "g", is logged as the build time next to the assembly version.
                    string date = fileInfo.LastWriteTime.ToString("g");


                    string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    Execution.LOGGER.InfoFormat("Version {0} Erstellt {1}", version, date);
                    Execution.LOGGER.InfoFormat(".NET {0} installiert", Environment.Version.ToString());
                    // The arguments are rejoined by the local ToString helper, which wraps
                    // whitespace-containing arguments in quotes so their boundaries stay visible
                    // in the log.
                    Execution.LOGGER.InfoFormat("Start: {0} {1}", Path.GetFileName(Application.ExecutablePath), ToString(args, 0, args.Length));
                    // The level from the settings is applied only after the start lines above are
                    // written, so those lines are filtered by whatever level was in effect before
                    // this call.
                    LogUtils.SetLogLevel(runtimeConfig.localSettings.GetParameter("System.LogLevel"));

                    LOGGER.DebugFormat("Geladene Konfiguration: {0}", configPath);
                }
                catch (Exception ex)
                {
                    // Any failure in loading settings or setting up logging aborts the start,
                    // including the configuration parsing that follows.
                    string msg = String.Format("Fehler beim Lesen der Logging-Konfiguration:\n\n{0}", ex.Message);
                    MessageBox.Show(msg, "Start", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ok = false;
                }
            }


            // Überprüfe & lade die Konfiguration des eigentliche Laufes
            if (ok)
            {
                try
                {
                    // The sql.ini path from the configuration becomes the default here;
                    // ProcessCommandLine replaces it when the command line supplies one.
                    runtimeConfig.config = XmlFactory.LoadFromFile<Config.Config>(configPath);
                    runtimeConfig.sqlini = runtimeConfig.config.sqlini;
                    // A font missing from the local settings is seeded field by field from the
                    // configuration's font into a new Font object, so local settings never share
                    // the configuration's instance; a font already present locally is left
                    // unchanged.
                    if (runtimeConfig.localSettings.fixedFont == null)
                    {
                        runtimeConfig.localSettings.fixedFont = new TextControl.Xml.Font();
                        runtimeConfig.localSettings.fixedFont.fontName = runtimeConfig.config.fixedFont.fontName;
                        runtimeConfig.localSettings.fixedFont.fontSize = runtimeConfig.config.fixedFont.fontSize;
                        runtimeConfig.localSettings.fixedFont.bold = runtimeConfig.config.fixedFont.bold;
                        runtimeConfig.localSettings.fixedFont.italic = runtimeConfig.config.fixedFont.italic;
                        runtimeConfig.localSettings.fixedFont.strikeout = runtimeConfig.config.fixedFont.strikeout;
                        runtimeConfig.localSettings.fixedFont.underline = runtimeConfig.config.fixedFont.underline;
                        runtimeConfig.localSettings.fixedFont.backgroundColor = runtimeConfig.config.fixedFont.backgroundColor;
                        runtimeConfig.localSettings.fixedFont.color = runtimeConfig.config.fixedFont.color;
                    }
                    // Same seeding rule as for the fixed font, applied to the default font.
                    if (runtimeConfig.localSettings.defaultFont == null)
                    {
                        runtimeConfig.localSettings.defaultFont = new TextControl.Xml.Font();
                        runtimeConfig.localSettings.defaultFont.fontName = runtimeConfig.config.defaultFont.fontName;
                        runtimeConfig.localSettings.defaultFont.fontSize = runtimeConfig.config.defaultFont.fontSize;
                        runtimeConfig.localSettings.defaultFont.bold = runtimeConfig.config.defaultFont.bold;
                        runtimeConfig.localSettings.defaultFont.italic = runtimeConfig.config.defaultFont.italic;
                        runtimeConfig.localSettings.defaultFont.strikeout = runtimeConfig.config.defaultFont.strikeout;
                        runtimeConfig.localSettings.defaultFont.underline = runtimeConfig.config.defaultFont.underline;
                        runtimeConfig.localSettings.defaultFont.backgroundColor = runtimeConfig.config.defaultFont.backgroundColor;
                        runtimeConfig.localSettings.defaultFont.color = runtimeConfig.config.defaultFont.color;
                    }
                }
                catch (Exception ex)
                {
                    string msg = String.Format("Fehler beim Lesen der Konfiguration:\n\n{0}", ex.Message);
                    MessageBox.Show(msg, "Start", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ok = false;
                }
            }


            // Überprüfe die Voraussetzungen der Windows-Plattform
            if (ok)
            {
                // ".NET Framework 4.0."
                int major = 4;
                int minor = 0;
                int build = 30319;
                int revision = 17001;

                // Es wird auch stillschweigend vorausgesetzt, dass das Zielframework installiert ist!

                Version version = Environment.Version;
                // The nested comparison accepts any runtime at or above
                // major.minor.build.revision, checking one field at a time and going deeper only
                // on equality: 4.0.30319.1 fails at the revision step, while 4.0.30320.0 passes
                // because a higher build skips the revision test.
                if (version.Major < major)
                {
                    ok = false;
                }
                else if (version.Major == major)
                {
                    if (version.Minor < minor)
                    {
                        ok = false;
                    }
                    else if (version.Minor == minor)
                    {
                        if (version.Build < build)
                        {
                            ok = false;
                        }
                        else if (version.Build == build)
                        {
                            if (version.Revision < revision)
                            {
                                ok = false;
                            }
                        }
                    }
                }
                if (!ok)
                {
                    // The message names both the installed and the required version; ok stays
                    // false, so the command line is not processed and the form never opens.
                    string msg = String.Format("Die aktuell installierte Version {0} der .Net Runtime entspricht nicht den Anforderungen!\n\nBitte installieren Sie eine Runtime mit mindestens der Version {1}.{2}.{3}.{4}!\n\nDer Start wird abgebrochen!", version.ToString(), major, minor, build, revision);
                    MessageBox.Show(msg, "Start", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }



            // Kommandozeile verarbeiten
            // der verarbeitete Inhalt hat allerdings Anforderungen die getestet werden müssen
            // deshalb hier in der Methode kein OK.
            if (ok)
            {
                try
                {
                    // Read parses the raw arguments into runtimeConfig.commandLine and
                    // ProcessCommandLine copies them into the runtime fields; an exception from
                    // either, including one from reading sql.ini, ends the start here.
                    runtimeConfig.commandLine.Read(args);
                    ProcessCommandLine(runtimeConfig);
                }
                catch (Exception ex)
                {
                    string msg = String.Format("Fehler beim Lesen der Kommandozeile:\n\n{0}", ex.Message);
                    MessageBox.Show(msg, "Start", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ok = false;
                }
            }




            // starte den eigentlichen Lauf
            if (ok)
            {
                // execute blocks in Application.Run until the main form closes, so start returns
                // only at the end of the editing session.
                ok = execute(runtimeConfig);
            }
        }

        // Methode für späteren Zugriff auf .dll
        private static void loadAssembly(String executablePath, String moduleName)
        {
            try
            {
                // Loads the module by absolute path from the given directory; any load failure is
                // rethrown as an Exception naming the module, with the original as inner
                // exception.
                Assembly TXWinForms = Assembly.LoadFile(executablePath + Path.DirectorySeparatorChar + moduleName);
            }
            catch (Exception ex)
            {
                throw new Exception("DLL " + moduleName + " konnte nicht geladen werden", ex);
            }
        }

        // startet die eigentliche Verarbeitung.
        private static bool execute(RuntimeConfig runtimeConfig)
        {
            bool ok = true;

            // gebe die TX-Version im Log aus.
            // achtung: erstellt eine temporäre Instanz des ServerTextControl.
            if (ok)
            {
                ServerTextControl serverTextControl = new ServerTextControl();
                serverTextControl.Create();
                VersionInfo versionInfo = serverTextControl.GetVersionInfo();
                // The version is logged in the form "major, minor, service pack - level"; the
                // temporary control is disposed before the editing form is built.
                string vi = string.Format("{0}, {1}, {2} - {3}", versionInfo.Major, versionInfo.Minor, versionInfo.ServicePack, versionInfo.Level);
                serverTextControl.Dispose();

                string msg = string.Format("TX-Version: {0}", vi);
                Execution.LOGGER.InfoFormat(msg);
            }


            // starte die eigentliche Verarbeitung.
            if (ok)
            {
                TPREditForm tprEditFormFormular = new TPREditForm(runtimeConfig);
                // Application.Run shows the form and runs the message loop on this thread until
                // the form is closed.
                Application.Run(tprEditFormFormular);
            }
            return true;
        }

        private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Raised for exceptions that nothing else caught; the exception is logged with its stack,
        /// shown with message and stack trace in a FailureDetailsDialog, and then the process exits
        /// with code -1.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            LOGGER.Error(string.Format("Unerwarteter Fehler bei der Verarbeitung: {0}", ex.Message), ex);

            string msg = string.Format("Unerwarteter Fehler bei der Verarbeitung!\n{0}\n{1}", ex.Message, ex.StackTrace.ToString());
            List<string> details = new List<string>();
            details.Add(msg);
            FailureDetailsDialog failureDetailsDialog = new FailureDetailsDialog("Hinweis (Ausnahme)", new string[] { "Bei der Verarbeitung sind Fehler aufgetreten.", "", "Bitte prüfen Sie die Log-Datei!" }, details);
            failureDetailsDialog.StartPosition = FormStartPosition.CenterParent;
            failureDetailsDialog.ShowDialog();
            Environment.Exit(-1);
        }

        /// <summary>
        /// Receives UI-thread exceptions because CatchException mode was set in start; handling
        /// matches the AppDomain handler except for the dialog title, and Environment.Exit(-1) ends
        /// the process instead of resuming the message loop.
        /// </summary>
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Exception ex = e.Exception;
            LOGGER.Error(string.Format("Unerwarteter Fehler bei der Verarbeitung: {0}", ex.Message), ex);

            string msg = string.Format("Unerwarteter Fehler bei der Verarbeitung!\n{0}\n{1}", ex.Message, ex.StackTrace.ToString());
            List<string> details = new List<string>();
            details.Add(msg);
            FailureDetailsDialog failureDetailsDialog = new FailureDetailsDialog("Hinweis (Thread)", new string[] { "Bei der Verarbeitung sind Fehler aufgetreten.", "", "Bitte prüfen Sie die Log-Datei!" }, details);
            failureDetailsDialog.StartPosition = FormStartPosition.CenterParent;
            failureDetailsDialog.ShowDialog();
            Environment.Exit(-1);
        }

        // versuche eine falsche Assembly zu finden.
        private static Assembly AssemblyLoadError(Object sender, ResolveEventArgs args)
        {
            // Matches the ResolveEventHandler signature: it reports the requested assembly name in
            // a message box and returns null, which leaves the resolution unresolved.
            string msg = string.Format("Fehler beim Laden des Assemlies: " + args.Name);
            MessageBox.Show(msg);
            return null;
        }

        // von args.ToString(...)
        private static string ToString(string[] args, int start, int end)
        {
            // Joins args[start] through args[end - 1] with single spaces, putting double quotes
            // around each argument for which Utils.containsWhiteSpace is true; an empty range,
            // such as start 0 and end 0, yields an empty string.
            StringBuilder sb = new StringBuilder();
            for (int i = start; i < end; i++)
            {
                if (i > start)
                    sb.Append(" ");
                if (Utils.containsWhiteSpace(args[i]))
                {
                    sb.Append("\"");
                    sb.Append(args[i]);
                    sb.Append("\"");
                }
                else
                {
                    sb.Append(args[i]);
                }
            }
            return sb.ToString();
        }

        public static void ProcessCommandLine(RuntimeConfig runtimeConfig)
        {
            // Kommandozeile prozessieren
            CommandLine commandLine = runtimeConfig.commandLine;

            // Database, sql.ini and pid override the current values only when given; an empty
            // string or a negative pid leaves what is already set.
            if (!string.IsNullOrEmpty(commandLine.database))
            {
                runtimeConfig.database = commandLine.database;
            }
            if (!string.IsNullOrEmpty(commandLine.sqlini))
            {
                runtimeConfig.sqlini = commandLine.sqlini;
            }
            if (commandLine.pid >= 0)
            {
                runtimeConfig.pid = commandLine.pid;
            }


            // paperSource ist immer ein Integerwert (enum) oder -1 als Defaultwert
            runtimeConfig.paperSource = -1;
            // Both paper sources are reset to -1 on every call and replaced only by text that
            // parses as Int32; an argument such as "abc" leaves -1, because a failed TryParse
            // writes 0, which is then overwritten.
            if (!string.IsNullOrEmpty(commandLine.paperSource))
            {
                if (!Int32.TryParse(commandLine.paperSource, out runtimeConfig.paperSource))
                    runtimeConfig.paperSource = -1;
            }
            runtimeConfig.paperSourceN = -1;
            if (!string.IsNullOrEmpty(commandLine.paperSourceN))
            {
                if (!Int32.TryParse(commandLine.paperSourceN, out runtimeConfig.paperSourceN))
                    runtimeConfig.paperSourceN = -1;
            }

            // printerDevice
            if (!string.IsNullOrEmpty(commandLine.printerDevice))
            {
                // normalerweise (jedenfalls in deutschen Systemen): din-rechnung, 54176, LPT1:
                String[] split = commandLine.printerDevice.Split(',');
                // Only the text before the first comma is used as the printer name; a value
                // without a comma is taken whole.
                runtimeConfig.printerName = split[0];
            }
            else if (string.IsNullOrEmpty(runtimeConfig.printerName))
            {
                // example default printer
                PrintDocument printerDocument = new PrintDocument();
                // When neither the command line nor an earlier value names a printer, a new
                // PrintDocument supplies the name of the system default printer.
                runtimeConfig.printerName = printerDocument.PrinterSettings.PrinterName;
            }



            // dataDocument
            if (!string.IsNullOrEmpty(commandLine.dataDocument))
            {
                runtimeConfig.currentDataDocument = commandLine.dataDocument;
            }


            if (!string.IsNullOrEmpty(commandLine.document))
            {
                // im abgelegten document ist ein Pfad enthalten
                String documentPath = Path.GetDirectoryName(commandLine.document);
            }


            // The output path falls back to the user's temp directory when the configuration
            // leaves it empty.
            runtimeConfig.outputPath = String.IsNullOrEmpty(runtimeConfig.config.outputPath) ? Path.GetTempPath() : runtimeConfig.config.outputPath;

            runtimeConfig.readOnly = commandLine.readOnly;
            // A positive notify value is kept as the parent window handle, and an unknown mode
            // then defaults to Anwender rather than the configured default mode.
            if (commandLine.notify > 0)
            {
                runtimeConfig.editMode = commandLine.mode == Config.EditMode.Unbekannt ? Config.EditMode.Anwender : commandLine.mode;
                // The notify number itself becomes the handle value of the parent window.
                runtimeConfig.hwndParent = new IntPtr(commandLine.notify);
            }
            else
            {
                // Without a parent window, an unknown mode falls back to the configured
                // defaultEditMode; in both branches a known mode from the command line wins.
                runtimeConfig.editMode = commandLine.mode == Config.EditMode.Unbekannt ? runtimeConfig.config.defaultEditMode : commandLine.mode;
            }

            // sql.ini prozessieren
            // für den NT-Cient und den Datenbankservernamen wird die sql.ini benutzt.
            if (!string.IsNullOrEmpty(runtimeConfig.sqlini))
            {
                // This runs after database has been taken from the command line, because
                // ReadSqlIni matches sql.ini entries against runtimeConfig.database.
                ReadSqlIni(runtimeConfig);
            }
        }

        private static bool ReadSqlIni(RuntimeConfig runtimeConfig)
        {
            bool found = false;
            // Both fields are cleared first, so they stay null when no serverpath line matches.
            runtimeConfig.databaseServername = null;
            runtimeConfig.databaseHost = null;
            try
            {
                String sqlini = runtimeConfig.sqlini;
                if (!Path.IsPathRooted(sqlini))
                {
                    String executablePath = Application.ExecutablePath;
                    String directory = Path.GetDirectoryName(executablePath);
                    // A relative sql.ini path is resolved against the executable's directory, not
                    // the current working directory.
                    sqlini = directory + Path.DirectorySeparatorChar + sqlini;
                }

                // Datei ist _innerhalb eines_ Leseschritts vollständig verfügbar
                string text = File.ReadAllText(sqlini);
                // prozessiere die einzelnen Zeilen
                string[] lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string line in lines)
                {
                    if (line.StartsWith("serverpath", System.StringComparison.OrdinalIgnoreCase))
                    {
                        // serverpath=<servername>/<host>/<datenbank>,
                        String[] split = line.ToLower().Split(new char[] { '/', '=', ',' });
                        if (split.Length >= 4)
                        {
                            split[3] = split[3].Trim();
                            // Leading and trailing spaces are trimmed from the database name
                            // before it is compared case-insensitively with
                            // runtimeConfig.database; an exact match wins and stops the scan.
                            if (split[3].Equals(runtimeConfig.database, StringComparison.OrdinalIgnoreCase))
                            {
                                // passende Datenbank gefunden -> Servernamen & Host verwenden
                                runtimeConfig.databaseServername = split[1];
                                runtimeConfig.databaseHost = split[2];
                                found = true;
                                break;
                            }
                            else
                            {
                                // A "*" entry is taken as a fallback without stopping the scan, so
                                // a later exact match overrides it and a later "*" replaces an
                                // earlier one.
                                if (split[3].Equals("*"))
                                {
                                    // Defaultfall
                                    runtimeConfig.databaseServername = split[1];
                                    runtimeConfig.databaseHost = split[2];
                                    found = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // True when either an exact match or a "*" entry supplied server name and host.
            return found;
        }
    }
}
