/*
 * Finds and controls the log4net rolling-file appender of the running module, which is looked up
 * in the default repository by the name Utils.GetModuleName() plus "-Log". ConfigureLogFile has to
 * run first. It loads the log4net section from the XML file beside the executable, points that
 * appender's file into a per-executable log directory, and configures log4net from the edited
 * section. GetLogFileName and BackupLogFile then find the same appender by that name. The
 * SetLogLevel overloads and GetLogLevel read or change only the root logger's level.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using TextControl.Common;

namespace TextControl.Common
{
    public class LogUtils
    {
        /// <summary> 
        /// Ermittelt den Namen der Log-Ausgabe-Datei.
        /// @return Name der Log-Ausgabe-Datei oder null, wenn die Ausgabe in die Datei aktuell nicht konfiguriert ist.
        /// </summary>
        public static String GetLogFileName()
        {
            string logFileName = null;
            string modul = Utils.GetModuleName();
            string logName = modul + "-Log";

            Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
            foreach (IAppender appender in hierarchy.GetAppenders())
            {
                // Both the type and the exact, case-sensitive name must match, so for a module
                // name of Editor the appender must be called Editor-Log; with no match the result
                // stays null.
                if (appender is RollingFileAppender && string.Equals(appender.Name, logName))
                {
                    RollingFileAppender rollingFileAppender = (RollingFileAppender)appender;
                    logFileName = rollingFileAppender.File;
                    break;
                }
            }
            return logFileName;
        }

        /// <summary> 
        /// Erstellt eine Sicherungs-Kopie der Log-Datei.
        /// @return Name der Log-Ausgabe-Datei oder null, wenn die Ausgabe in die Datei aktuell nicht konfiguriert ist.
        /// </summary>
        public static String BackupLogFile()
        {
            string logFileName = null;
            string modul = Utils.GetModuleName();
            string logName = modul + "-Log";

            Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
            foreach (IAppender appender in hierarchy.GetAppenders())
            {
                if (appender is RollingFileAppender && string.Equals(appender.Name, logName))
                {
                    RollingFileAppender rollingFileAppender = (RollingFileAppender)appender;
                    logFileName = rollingFileAppender.File;
                    // The appender is closed before the move so that its file is no longer held
                    // open, and it is not reopened here.
                    rollingFileAppender.Close();
                    // A file app.log moved at 14:05:09 becomes app.log-140509, and the returned
                    // value is still the original name.
                    string backupLogName = logFileName + "-" + DateTime.Now.ToString("HHmmss");
                    File.Move(logFileName, backupLogName);
                    break;
                }
            }
            return logFileName;
        }

        public static void ConfigureLogFile(bool cutLogFile)
        {
            string exeName = Application.ExecutablePath;
            string exeDir = Path.GetDirectoryName(exeName);

            // The configuration sits next to the executable with the same base name, so
            // C:\App\bin\Tool.exe reads C:\App\bin\Tool.xml; Load throws when it is missing.
            string xmlFile = exeDir + System.IO.Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(exeName) + ".xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFile);

            // The document must contain a log4net element under the Konfiguration root, otherwise
            // the later SelectSingleNode call on this null node fails.
            XmlNode log4netNode = doc.SelectSingleNode("/Konfiguration/log4net");

            // Verzeichnis für die Log- und Temporären DAten ermitteln
            String tempDir = Path.GetFullPath(Path.GetDirectoryName(exeName) + System.IO.Path.DirectorySeparatorChar + "..\\Temp");
            // For C:\App\bin\Tool.exe, an existing C:\App\Temp gives C:\App\Temp\Logging\Tool;
            // otherwise the directory is the user temp path plus Tool.
            if (Directory.Exists(tempDir))
            {
                tempDir = tempDir + System.IO.Path.DirectorySeparatorChar + 
                    "Logging" + System.IO.Path.DirectorySeparatorChar +
                    Path.GetFileNameWithoutExtension(exeName);
            }
            else
            {
                tempDir = Path.GetTempPath() + System.IO.Path.DirectorySeparatorChar + 
                    Path.GetFileNameWithoutExtension(exeName);
            }

            Directory.CreateDirectory(tempDir);

            string modul = Utils.GetModuleName();
            string logName = modul + "-Log";

            // The XPath starts with //, so it searches the whole document for the appender, not
            // only the part below the log4net node.
            XmlNode logFileNode = log4netNode.SelectSingleNode("//appender[@name='" + logName + "']/file");

            if (logFileNode != null)
            {
                XmlAttribute logFileValue = logFileNode.Attributes["value"];
                // Prefixes the configured file name with the log directory, so tool.log becomes
                // the log directory plus tool.log; only the loaded document changes.
                logFileValue.Value = tempDir + System.IO.Path.DirectorySeparatorChar + logFileValue.Value;
            }

            if (cutLogFile)
            {
                XmlNode logFileAppendNode = log4netNode.SelectSingleNode("//appender[@name='" + logName + "']/appendToFile");
                if (logFileAppendNode != null)
                {
                    XmlAttribute logFileAppendValue = logFileAppendNode.Attributes["value"];
                    // With appendToFile set to false, the appender starts a new file instead of
                    // appending to the existing one.
                    logFileAppendValue.Value = "false";
                }
            }

            // Configures log4net from the edited in-memory element, so the file on disk keeps its
            // original values.
            log4net.Config.XmlConfigurator.Configure((XmlElement)log4netNode);
        }

        public static void SetLogLevel(String levelName)
        {
            if (!String.IsNullOrEmpty(levelName))
            {
                Hierarchy repository = (Hierarchy)log4net.LogManager.GetRepository();
                // When the lookup for the name yields null, the level is left unchanged and
                // nothing is logged.
                Level level = repository.LevelMap[levelName];
                if (level != null && repository.Root.Level != level)
                {
                    repository.Root.Level = level;
                    Execution.LOGGER.InfoFormat("Log-Level gesetzt auf: {0}", level);
                }
            }
        }

        public static void SetLogLevel(log4net.Core.Level level)
        {
            Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
            if (hierarchy.Root.Level != level)
            {
                hierarchy.Root.Level = level;
                Execution.LOGGER.InfoFormat("Log-Level gesetzt auf: {0}", level);
            }
        }

        public static log4net.Core.Level GetLogLevel()
        {
            Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
            return hierarchy.Root.Level;
        }

    }
}
