using System;
using System.Linq;
using log4net;
using log4net.Repository.Hierarchy;
using log4net.Appender;
using System.Windows.Forms;
using System.IO;
using log4net.Core;
using log4net.Config;
using System.Xml;
using log4net.Layout.Pattern;
using log4net.Util;
using log4net.Layout;

namespace TextControl.Common
{
    /// <summary>
    /// Hilfsfunktionen für die Konfiguration und den Umgang mit Logdateien.
    /// </summary>
    public class LogUtils
    {
        /// <summary>
        /// Liefert den Pfad der logging-Datei des Moduls. Modul und Benennung der logging-Datei ist fest verdrahtet.
        /// </summary>
        /// <returns>logging-Dateiname mit Pfad, null wenn nicht bekannt.</returns>
        public static string GetLogFileName()
        {
            // The appender is found by the convention "<module name>-Log"; the result is null if
            // no RollingFileAppender has that name.
            string logFile = null;
            string moduleName = Utils.GetModuleName();
            String appenderName = moduleName + "-Log";

            // Konfiguration von Loggin-Dateiname
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();

            // Previously stored appender for the Log
            foreach (IAppender logAppender in hierarchy.GetAppenders())
            {
                if (logAppender is RollingFileAppender && string.Equals(logAppender.Name, appenderName))
                {
                    RollingFileAppender rollingFileAppender = (RollingFileAppender)logAppender;
                    logFile = rollingFileAppender.File;
                    break;
                }
            }

            return logFile;
        }

        /// <summary>
        /// Benennt eine vorhandene Logdatei um. Bisher verwendeter File-Appender wird dazu geschlossen.
        /// </summary>
        /// <returns>Name der umbenannten Datei.</returns>
        public static string BackupLogFile()
        {
            // Closes the module's file appender and renames its file. The appender stays closed,
            // so nothing more goes to that file until logging is configured again.
            string logFile = null;
            string moduleName = Utils.GetModuleName();
            String appenderName = moduleName + "-Log";

            // Konfiguration von Loggin-Dateiname
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();

            // Lookup the configured file name
            foreach (IAppender logAppender in hierarchy.GetAppenders())
            {
                if (logAppender is RollingFileAppender && string.Equals(logAppender.Name, appenderName))
                {
                    RollingFileAppender rollingFileAppender = (RollingFileAppender)logAppender;

                    logFile = rollingFileAppender.File;

                    // Close the log
                    rollingFileAppender.Close();

                    // Suffix is the time of day only, e.g. "app.log-142305". Two backups in the
                    // same second, or at the same time on another day, collide and File.Move
                    // throws.
                    String newFileName = logFile + "-" + DateTime.Now.ToString("HHmmss");

                    File.Move(logFile, newFileName);

                    break;
                }
            }

            // Returns the original path, not the new name, or null if no appender matched.
            return logFile;
        }

        /// <summary>
        /// Recherchiert eine vorhandene configuration-Datei und konfiguriert die Logging-Ausgabedatei.
        /// Hierbei wird aufgrund des log4net.config der Verzeichnisname verändert in:
        /// Temp bzw. ../Temp/Logging/<modulename>
        /// </summary>
        public static void ConfigureLogFile(bool cutLogFile)
        {
            // Configuration-File suchen und laden
            String configFileName = Application.ExecutablePath;
            // The config file sits next to the executable, with the same base name and an ".xml"
            // extension.
            String configFilePath = Path.GetDirectoryName(configFileName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(configFileName) + ".xml";
            XmlDocument document = new XmlDocument();
            // No resolver, so external DTDs and entities in the config file are not fetched.
            document.XmlResolver = null;
            document.Load(configFilePath);
            // Expects the log4net section under the root "Konfiguration". If it is missing,
            // logSection is null and the lookups below throw.
            XmlNode logSection = document.SelectSingleNode("/Konfiguration/log4net");

            // Verzeichnis ermitteln (Logging-Verzeichnis ein Verzeichnis oberhalb suchen, sonst temp)
            String logPath = Path.GetFullPath(Path.GetDirectoryName(configFileName) + Path.DirectorySeparatorChar + "..\\Temp");
            // A Temp folder one level above the executable is preferred; otherwise the user's temp
            // folder is used.
            if (Directory.Exists(logPath))
            {
                logPath = logPath + Path.DirectorySeparatorChar + "Logging" + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(configFileName);
            }
            else
            {
                // GetTempPath already ends with a separator, so this path contains a doubled
                // separator.
                logPath = Path.GetTempPath() + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(configFileName); // Verzeichnis ist: %tmp%\ModulName
            }

            // Verzeichnis erstellen (existiert bereits oder wird hier (mit allen Zwischenverzeichnissen) erstellt)
            Directory.CreateDirectory(logPath);

            // Nun im Dokument den Verzeichnisanteil in den Appender-Pfaden ersetzen
            String moduleName = Utils.GetModuleName();
            String appenderName = moduleName + "-Log";
            // The "//" in the XPath searches the whole document, not just logSection.
            XmlNode logFileNameNode = logSection.SelectSingleNode("//appender[@name='" + appenderName + "']/file");
            if (logFileNameNode != null)
            {
                XmlAttribute nodeValue = logFileNameNode.Attributes["value"];
                // Prefixes the configured file name with the log folder, so the value in the
                // config must be a bare file name.
                nodeValue.Value = logPath + Path.DirectorySeparatorChar + nodeValue.Value;
            }
            if (cutLogFile)
            {
                XmlNode logAppendToFileNode = logSection.SelectSingleNode("//appender[@name='" + appenderName + "']/appendToFile");
                if (logAppendToFileNode != null)
                {
                    XmlAttribute nodeValue = logAppendToFileNode.Attributes["value"];
                    // appendToFile=false makes log4net truncate the file on start.
                    nodeValue.Value = "false";
                }
            }

            // Configuration is applied from the edited in-memory document; the file on disk stays
            // unchanged.
            XmlConfigurator.Configure((System.Xml.XmlElement)logSection);
        }

        /// <summary>
        /// Log-Level für die geladenen Konfiguration verändern.
        /// Das Logging funktioniert weitesgehend auf der Verwendung von lokalen Instanzen des Loggers, so dass
        /// eine Log-Level-Änderung nach der Instanziierung des Loggers nicht greift.
        /// </summary>
        /// <param name="levelName">Name des Log-Levels (bspw. DEBUG, ERROR, ALL, OFF).</param>
        public static void SetLogLevel(String levelName)
        {
            // Wenn kein spezielles Verhalten gefordert ist, dann nichts machen - sonst Level setzen
            if (!String.IsNullOrEmpty(levelName))
            {
                Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
                // Level names are looked up in the hierarchy's level map; an unknown name gives
                // null and leaves the level unchanged.
                Level newLevel = hierarchy.LevelMap[levelName];

                if (newLevel != null && hierarchy.Root.Level != newLevel)
                {
                    hierarchy.Root.Level = newLevel;
                    // Logged after the change, so at levels above INFO the message itself is
                    // suppressed.
                    Execution.LOGGER.InfoFormat("Log-Level gesetzt auf: {0}", newLevel);
                }
            }
        }

        /// <summary>
        /// Log-Level für die geladenen Konfiguration verändern.
        /// Das Logging funktioniert weitesgehend auf der Verwendung von lokalen Instanzen des Loggers, so dass
        /// eine Log-Level-Änderung nach der Instanziierung des Loggers nicht greift.
        /// </summary>
        /// <param name="level">Log-Level (bspw. DEBUG, ERROR, ALL, OFF).</param>
        public static void SetLogLevel(Level level)
        {
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            if (hierarchy.Root.Level != level)
            {
                hierarchy.Root.Level = level;
                Execution.LOGGER.InfoFormat("Log-Level gesetzt auf: {0}", level);
            }
        }

        /// <summary>
        /// Log-Level für die aktuelle geladenen Konfiguration.
        /// </summary>
        /// <returns>Log-Level (bspw. DEBUG, ERROR, ALL, OFF)</returns>
        public static Level GetLogLevel()
        {
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            return hierarchy.Root.Level;
        }
    }

    /// <summary>
    /// Für die Auflösung von Paketnamen bei den Log-Ausgaben (Ersatz für den %class/%C-Pattern),
    /// der kein Unterscheidung nach den Paketnamen zulässt (es wird wird der Volle Klassenname mit Paket ausgegeben).
    /// Ausgegeben wird der Loggername ohne den Anteil bis zum ersten Punkt.
    /// </summary>
    public class LoggerPatternConverter : PatternLayoutConverter
    {
        protected override void Convert(TextWriter writer, LoggingEvent loggingEvent)
        {
            // Drops everything up to the first dot: "A.B.C" becomes "B.C". With no dot, IndexOf
            // gives -1 and the whole name is kept.
            String poweredByModul = loggingEvent.LoggerName.Substring(loggingEvent.LoggerName.IndexOf(".") + 1);

            writer.Write(poweredByModul);
        }
    }
}
