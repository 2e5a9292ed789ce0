/*
 * Copies report files between an ODBC file table (IE_FILE) and the local file system, and lists
 * report definitions from the report tables. Each public method opens its own connection from
 * runtimeConfig's connect string, runs its SQL, and closes the connection in a finally block. Any
 * failure is logged and rethrown. The two load methods rebuild files on disk from stored content
 * and set each file's write time to the stored change date. The methods that save or delete rows
 * work inside one transaction that is committed at the end or rolled back on error. The methods
 * share only the static logger and keep no other state, so callers may use them in any order.
 */
namespace TextControl.TPREdit.External
{
    using System;
    using System.Data;
    using System.Data.Odbc;
    using System.IO;
    using System.Text;

    using log4net;

    using TextControl.External;

    /// <summary>
    /// ODBC implementation of the Database operations; USER_EXTENSION is used unqualified and so
    /// comes from the inherited members.
    /// </summary>
    class OdbcDatabase: Database
    {
        /// <summary>
        /// Rebuilds directory/userReportName from scratch with every user row (i_file_system = 0)
        /// of group userReportName and every system row (i_file_system = 1) of group
        /// systemReportName. Returns the path of the system .RLV file, which is written next to
        /// that directory rather than inside it. Example: directory "C:\r" and user "ABC" give
        /// files in C:\r\ABC and the result C:\r\ABC.RLV. The result is null when no system .RLV
        /// row exists.
        /// </summary>
        public override string LoadRlvDatabase(RuntimeConfig runtimeConfig, string directory, string userReportName, string systemReportName)
        {
            OdbcConnection connection = null;
            // Stays null unless the loop meets a system row of type .RLV; with several such rows,
            // the last one read wins.
            string result = null;
            try
            {
                LOGGER.InfoFormat("Start Einlesen RLV aus Datenbank: {0}", userReportName);

                // Verzeichnis-Info erstellen
                string destDir = directory + Path.DirectorySeparatorChar + userReportName;
                DirectoryInfo dirinfo = new DirectoryInfo(destDir);

                // Falls vorhanden lösche das Zielverzeichnis rekursiv
                if (dirinfo.Exists)
                {
                    // The recursive delete ensures that no file from an earlier load survives next
                    // to the freshly loaded ones.
                    Directory.Delete(destDir, true);
                }

                // Erstelle das Zielverzeichnis und alle Unterverzeichnisse
                Directory.CreateDirectory(destDir);

                // The connection is opened only after the target directory is prepared, so if the
                // open fails, an empty directory is left behind.
                connection = new OdbcConnection(runtimeConfig.GetOdbcConnect());
                // The logged connection string has its password keys stripped by
                // GetLogConnectString.
                LOGGER.DebugFormat("Anmelden an Datenbank: {0}", GetLogConnectString(connection));
                connection.Open();

                // SQL Kommando zum Ermitteln aller Dateien
                StringBuilder builder = new StringBuilder();
                // The reader below reads these columns by position, 0 to 5, so their order here
                // must not change.
                builder.Append("select c_file_name, i_file_system, i_file_len, c_file_typ, d_file_aenddat, l_file_inhalt from ie_file ");
                // The first ? is the system group and the second is the user group. ODBC binds ?
                // placeholders by position, so the Add calls below must follow this order; the
                // parameter names play no part in matching.
                builder.Append(" where ( c_file_gruppe = ?");
                builder.Append(" and i_file_system = 1 ) ");
                builder.Append(" or ( c_file_gruppe = ?");
                builder.Append(" and i_file_system = 0 ) ");
                OdbcCommand command = connection.CreateCommand();
                command.CommandText = builder.ToString();
                // Null report names are bound as empty strings.
                command.Parameters.Add(new OdbcParameter("@C_FILE_GRUPPE_SYSTEM", systemReportName ?? string.Empty));
                command.Parameters.Add(new OdbcParameter("@C_FILE_GRUPPE_USER", userReportName ?? string.Empty));

                // SQL Kommando ausführen
                OdbcDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    string filename = reader.GetString(0);
                    // The column is read as a 16-bit value and widened; per the WHERE clause, 1
                    // marks a system row and 0 a user row.
                    int system = reader.GetInt16(1);
                    string filetype = reader.GetString(3);
                    DateTime aenddat = reader.GetDateTime(4);

                    string fullname = null;

                    // The type check is case-sensitive and needs the exact text ".RLV". Only a
                    // system .RLV goes outside destDir, and it is named after userReportName, not
                    // after its stored file name.
                    if (filetype.Equals(".RLV") && system == 1)
                    {
                        fullname = directory + Path.DirectorySeparatorChar + userReportName + ".RLV";
                        result = fullname;
                    }
                    else
                    {
                        // USER_EXTENSION is appended to user rows only, so a user file and a
                        // system file with the same stored name end up at different paths.
                        fullname = destDir + Path.DirectorySeparatorChar + filename + (system == 1 ? "" : USER_EXTENSION);
                    }

                    // The buffer size comes from the stored i_file_len. GetBytes copies from
                    // offset 0 of l_file_inhalt into the buffer, up to its length.
                    byte[] data = new byte[reader.GetInt32(2)];
                    reader.GetBytes(5, 0, data, 0, data.Length);

                    // Erstellen der Datei aus der Datenbank
                    FileStream fileStream = new FileStream(fullname, FileMode.Create);
                    // BinaryWriter.Write(byte[]) writes the raw bytes; the encoding only matters
                    // for string writes, so the stored bytes reach the file unchanged.
                    BinaryWriter writer = new BinaryWriter(fileStream, Encoding.GetEncoding(Global.ENCODING));
                    writer.Write(data);
                    // The writer and stream are closed before the timestamp is set, so no later
                    // flush can overwrite the write time again.
                    writer.Close();
                    fileStream.Close();

                    // Änderungsdatum setzen
                    FileInfo info = new FileInfo(fullname);
                    // The file was just created, so this is normally true. The else branch only
                    // logs without a date.
                    if (info.Exists)
                    {
                        try
                        {
                            // The read-only flag is cleared before the stored change date is
                            // applied as the last write time.
                            info.IsReadOnly = false;
                            info.LastWriteTime = aenddat;

                            LOGGER.DebugFormat("Datei erstellt: {0} ({1})", fullname, aenddat);
                        }
                        catch (IOException e)
                        {
                            // A failed timestamp is only logged; the file stays on disk and the
                            // loop goes on with the next row.
                            LOGGER.Error(string.Format("Fehler beim Setzen des Änderungsdatums {0} für Datei {1}", aenddat, fullname), e);
                        }
                    }
                    else
                    {
                        LOGGER.DebugFormat("Datei erstellt: {0}", fullname);
                    }
                }

                // DataReader schliessen
                reader.Close();
            }
            catch (Exception e)
            {
                // Files written before the error stay on disk. The exception is rethrown after
                // logging, and the finally block still closes the connection.
                LOGGER.Error(string.Format("Lesen der RLV '{0}' aus der Datenbank gescheitert", userReportName), e);
                throw e;
            }
            finally
            {
                // Datenbankverbindung schliessen
                try
                {
                    // The connection is still null when the failure happened before it was
                    // created, for example while deleting or creating the directory.
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
                catch (Exception e)
                {
                    LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
                }

            }

            // This line is reached only on success, because the catch block always rethrows.
            LOGGER.InfoFormat("Ende Einlesen RLV aus Datenbank: {0}", userReportName);

            return result;
        }

        /// <summary>
        /// Writes every .RTX row of group reportName into directory under its stored file name, as
        /// UTF-8 text. Directory.CreateDirectory does nothing when the directory already exists,
        /// and File.Delete does not throw for a missing file. So the steps before the query succeed
        /// on a first run too.
        /// </summary>
        public override void LoadRtxDatabase(RuntimeConfig runtimeConfig, string directory, string reportName)
        {
            OdbcConnection connection = null;
            try
            {
                LOGGER.InfoFormat("Start Einlesen RTX aus Datenbank: {0}", reportName);

                // Erstellen Verzeichnis (falls nicht vorhanden)
                Directory.CreateDirectory(directory);

                // Vorbereiten Dateinamen
                string fullname = directory + Path.DirectorySeparatorChar + reportName + ".rtx";
                // Only these two names are cleared: reportName.rtx and the user variant with
                // USER_EXTENSION before ".rtx". Other files in directory are kept, and rows are
                // written under their stored C_FILE_NAME, which can differ from both names.
                string backupname = directory + Path.DirectorySeparatorChar + reportName + USER_EXTENSION + ".rtx";

                // Vorhandene Dateien löschen
                File.Delete(fullname);
                File.Delete(backupname);

                connection = new OdbcConnection(runtimeConfig.GetOdbcConnect());
                LOGGER.DebugFormat("Anmelden an Datenbank: {0}", GetLogConnectString(connection));
                connection.Open();

                // SQL Kommando zum Ermitteln der RTX
                OdbcCommand command = connection.CreateCommand();
                // The file type filter is a fixed literal; only the group comes in as a positional
                // parameter.
                command.CommandText = "SELECT C_FILE_NAME, I_FILE_SYSTEM, I_FILE_LEN, C_FILE_TYP, D_FILE_AENDDAT, L_FILE_INHALT FROM IE_FILE WHERE C_FILE_GRUPPE = ? AND C_FILE_TYP = '.RTX'";
                command.Parameters.Add(new OdbcParameter("@C_FILE_GRUPPE", reportName ?? string.Empty));

                // SQL Kommando ausführen
                OdbcDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    string filename = reader.GetString(0);
                    int system = reader.GetInt16(1);
                    string filetype = reader.GetString(3);
                    DateTime aenddat = reader.GetDateTime(4);

                    // Zieldatei erstellen
                    string targetname = directory + Path.DirectorySeparatorChar + filename;
                    // Unlike LoadRlvDatabase, the content column is read here as a string, not as
                    // bytes.
                    string ntext = reader.GetString(5);

                    // Erstellen der Datei aus der Datenbank
                    FileStream fileStream = new FileStream(targetname, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                    // StreamWriter with Encoding.UTF8 writes the UTF-8 byte order mark before the
                    // text.
                    StreamWriter writer = new StreamWriter(fileStream, Encoding.UTF8);
                    writer.Write(ntext);
                    writer.Close(); 
                    fileStream.Close();

                    // Änderungsdatum setzen
                    FileInfo info = new FileInfo(targetname);
                    if (info.Exists)
                    {
                        try
                        {
                            info.IsReadOnly = false;
                            info.LastWriteTime = aenddat;

                            LOGGER.DebugFormat("Datei aus Datenbank erstellt: {0} ({1})", targetname, aenddat);
                        }
                        catch (IOException e)
                        {
                            LOGGER.Error(string.Format("Fehler beim Setzen des Änderungsdatums {0} für Datei {1}", aenddat, targetname), e);
                        }
                    }
                    else
                    {
                        LOGGER.DebugFormat("Datei aus Datenbank erstellt: {0}", targetname);
                    }
                }

                // DataReader schliessen
                reader.Close();

                // Unlike LoadRlvDatabase, the end message is logged inside the try block, right
                // after the last file.
                LOGGER.InfoFormat("Ende Einlesen RTX aus Datenbank: {0}", reportName);
            }
            catch (Exception e)
            {
                // Files already written stay in place. The error is logged and rethrown, and the
                // finally block closes the connection.
                LOGGER.Error(string.Format("Lesen der RTX '{0}' aus der Datenbank gescheitert", reportName), e);
                throw e;
            }
            finally
            {
                // Datenbankverbindung schliessen
                try
                {
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
                catch (Exception e)
                {
                    LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
                }

            }
        }

        /// <summary>
        /// Deletes every .RTX row of group reportName in one transaction; zero matching rows is not
        /// an error. The connection is created before the try block, so an error while building it
        /// propagates without being logged here.
        /// </summary>
        public override void RemoveRtxDatabase(RuntimeConfig runtimeConfig, string reportName)
        {
            OdbcConnection connection = new OdbcConnection(runtimeConfig.GetOdbcConnect());
            LOGGER.DebugFormat("Anmelden an Datenbank: {0}", GetLogConnectString(connection));

            OdbcTransaction transaction = null;

            try
            {
                connection.Open();
                // A local transaction is started, so the delete is either committed as a whole or
                // rolled back.
                transaction = connection.BeginTransaction();

                OdbcCommand command = connection.CreateCommand();
                command.CommandText = "DELETE FROM IE_FILE WHERE C_FILE_GRUPPE = ? AND C_FILE_TYP = '.RTX'";
                command.Parameters.Add(new OdbcParameter("@C_FILE_GRUPPE", reportName ?? string.Empty));
                // The command is given the transaction explicitly; ADO.NET does not attach it to
                // the connection's open transaction by itself.
                command.Transaction = transaction;
                command.ExecuteNonQuery();
                command.Dispose();

                transaction.Commit();

                LOGGER.InfoFormat("RTX aus Datenbank gelöscht: {0}", reportName);
            }
            catch (Exception e)
            {
                // Rollback
                try
                {
                    // If Open or BeginTransaction failed, transaction is still null. That
                    // exception, like any rollback error, is swallowed, so the original error is
                    // the one rethrown.
                    transaction.Rollback();
                }
                catch
                {
                }

                LOGGER.Error(string.Format("Löschen der RTX Dateien in der Datenbank gescheitert für '{0}'", reportName), e);
                throw e;
            }
            finally
            {
                // Datenbankverbindung schliessen
                try
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
                catch (Exception e)
                {
                    LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
                }
            }
        }

        /// <summary>
        /// Returns a DataTable "Berichte" with the columns Druck (user report file), Beschreibung
        /// and Systemdruck (system report file), built from a UNION of two queries over reports
        /// whose c_rpt_kz is 'L'. The first query lists user reports whose file name differs from
        /// their system report's. The second lists each system report with itself as Druck. UNION
        /// drops duplicate rows. Null or empty typ and fileTyp skip their filters.
        /// </summary>
        public override DataTable LoadReportData(RuntimeConfig runtimeConfig, string typ, string fileTyp)
        {
            OdbcConnection connection = null;
            try
            {
                connection = new OdbcConnection(runtimeConfig.GetOdbcConnect());
                LOGGER.DebugFormat("Anmelden an Datenbank: {0}", GetLogConnectString(connection));
                connection.Open();

                // SQL Kommando zum Ermitteln aller Reporte
                OdbcCommand command = connection.CreateCommand();
                StringBuilder builder = new StringBuilder();
                builder.Append("  select ie_rpt.c_rpt_filename, ");
                builder.Append("	       ie_urpt.c_urpt_filename, ");
                // The user description is used unless it is NA; in that case the system report's
                // description takes its place.
                builder.Append("	     @IF( @ISNA( ie_urpt.c_urpt_bezeich ), ie_rpt.c_rpt_bezeich, ie_urpt.c_urpt_bezeich) ");
                builder.Append("    from ie_rpt, ie_urpt ");
                builder.Append("   where ie_urpt.i_rpt_nummer = ie_rpt.k_i_rpt_nummer ");
                builder.Append("     and ie_rpt.c_rpt_kz = 'L' ");
                builder.Append("     and ie_rpt.c_rpt_filename <> ie_urpt.c_urpt_filename ");
                if (!String.IsNullOrEmpty(typ))
                {
                    // The typ filter keeps file names that end with typ. typ is inserted as a
                    // literal with its quotes doubled, for example A'B becomes 'A''B'.
                    builder.Append("     and @RIGHT( ie_urpt.c_urpt_filename, @LENGTH('" + EscapeSql(typ) + "')) = '" + EscapeSql(typ) + "'");
                }
                if (!String.IsNullOrEmpty(fileTyp))
                {
                    builder.Append("	   and exists ( select c_file_name ");
                    builder.Append("	                  from ie_file ");
                    // The group is the file name minus its last four characters, for example
                    // "REPORT.ABC" gives "REPORT". A row qualifies when the system group or the
                    // user group holds a file of type fileTyp.
                    builder.Append("			  	   where ( c_file_gruppe =  @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) ");
                    builder.Append("				          or c_file_gruppe =  @LEFT( ie_urpt.c_urpt_filename, @LENGTH( ie_urpt.c_urpt_filename ) - 4 ) ) ");
                    builder.Append("				       and c_file_typ = '" + EscapeSql(fileTyp) + "' ) ");
                }
                builder.Append("union ");
                builder.Append("  select ie_rpt.c_rpt_filename, ");
                builder.Append("         ie_rpt.c_rpt_filename, ");
                builder.Append("         @IF( @ISNA( ie_urpt.c_urpt_bezeich ), ie_rpt.c_rpt_bezeich, ie_urpt.c_urpt_bezeich) ");
                builder.Append("    from ie_rpt, ie_urpt ");
                // (+) marks ie_urpt as the optional side of an outer join, so a system report
                // without a user row of the same file name still appears, with null user columns.
                builder.Append("   where ie_urpt.i_rpt_nummer (+) = ie_rpt.k_i_rpt_nummer ");
                builder.Append("     and ie_urpt.c_urpt_filename (+) = ie_rpt.c_rpt_filename ");
                builder.Append("     and ie_rpt.c_rpt_kz = 'L' ");
                if (!String.IsNullOrEmpty(typ))
                {
                    builder.Append("     and @RIGHT( ie_rpt.c_rpt_filename, @LENGTH('" + EscapeSql(typ) + "')) = '" + EscapeSql(typ) + "'");
                }
                if (!String.IsNullOrEmpty(fileTyp))
                {
                    builder.Append("	   and exists ( select c_file_name ");
                    builder.Append("	                  from ie_file ");
                    // In this branch only the system report's own group is checked for a file of
                    // type fileTyp.
                    builder.Append("			  	   where c_file_gruppe =  @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) ");
                    builder.Append("				       and c_file_typ = '" + EscapeSql(fileTyp) + "' ) ");
                }
                // 1 and 2 are the column ordinals, so rows sort by system file name, then by user
                // file name.
                builder.Append("order by 1, 2");
                command.CommandText = builder.ToString();

                // The complete SQL is logged at debug level, including the inserted typ and
                // fileTyp literals.
                LOGGER.DebugFormat("SQL zum Ermitteln der Reports: {0}", command.CommandText);

                // SQL Kommando ausführen
                OdbcDataReader reader = command.ExecuteReader();
                int count = 0;

                // DataTable erstellen
                DataTable table = new DataTable("Berichte");
                // Type.GetType("System.String") gives typeof(string), so all three columns hold
                // strings.
                table.Columns.Add("Druck", System.Type.GetType("System.String"));
                table.Columns.Add("Beschreibung", System.Type.GetType("System.String"));
                table.Columns.Add("Systemdruck", System.Type.GetType("System.String"));

                // Daten aus der Datenbank lesen
                while (reader.Read())
                {
                    // The ordinals follow the select list: 0 is the system file, 1 the user file
                    // (the system file again in the second query) and 2 the description.
                    string system_druck = reader.GetString(0);
                    string user_druck = reader.GetString(1);
                    string beschreibung = reader.GetString(2);

                    DataRow row = table.NewRow();
                    row["Druck"] = user_druck;
                    row["Systemdruck"] = system_druck;
                    row["Beschreibung"] = beschreibung;
                    table.Rows.Add(row);
                    ++count;
                }

                LOGGER.DebugFormat("Anzahl Reports: {0}", count);

                // DataReader schliessen
                reader.Close();

                // The table is filled and detached from the reader, so the finally block can close
                // the connection after the return value is set.
                return table;
            }
            catch (Exception e)
            {
                LOGGER.Error("Lesen der Reportdaten aus der Datenbank gescheitert", e);
                throw e;
            }
            finally
            {
                // Datenbankverbindung schliessen
                try
                {
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
                catch (Exception e)
                {
                    LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
                }
           }
         }

        /// <summary>
        /// Maps a user report name given without its four-character suffix to the system report
        /// name, also without that suffix. The first query matches a user report whose file name,
        /// minus its suffix, equals the argument. The second matches a system report whose own name
        /// equals it. Example: if a user file "ABC.XYZ" belongs to the system file "SYS.XYZ", then
        /// "ABC" gives "SYS". Returns null when nothing matches.
        /// </summary>
        public override string GetSystemReportName(RuntimeConfig runtimeConfig, string userReportName)
        {
            OdbcConnection connection = null;
            try
            {
                connection = new OdbcConnection(runtimeConfig.GetOdbcConnect());
                LOGGER.DebugFormat("Anmelden an Datenbank: {0}", GetLogConnectString(connection));
                connection.Open();

                // SQL Kommando zum Ermitteln des Systemreports
                StringBuilder builder = new StringBuilder();
                builder.Append("  select @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) ");
                builder.Append("    from ie_rpt, ie_urpt ");
                builder.Append("   where ie_urpt.i_rpt_nummer = ie_rpt.k_i_rpt_nummer ");
                builder.Append("     and ie_rpt.c_rpt_kz = 'L' ");
                builder.Append("     and ie_rpt.c_rpt_filename <> ie_urpt.c_urpt_filename ");
                builder.Append("     and @LEFT( ie_urpt.c_urpt_filename, @LENGTH( ie_urpt.c_urpt_filename ) - 4 ) = ?");
                builder.Append("union ");
                builder.Append("  select @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) ");
                builder.Append("    from ie_rpt, ie_urpt ");
                builder.Append("   where ie_urpt.i_rpt_nummer (+) = ie_rpt.k_i_rpt_nummer ");
                builder.Append("     and ie_urpt.c_urpt_filename (+) = ie_rpt.c_rpt_filename ");
                builder.Append("     and ie_rpt.c_rpt_kz = 'L' ");
                // Through the outer join, the second query also covers system reports that have no
                // user row, so a system report name maps to itself.
                builder.Append("     and @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) = ?");

                OdbcCommand command = connection.CreateCommand();
                command.CommandText = builder.ToString();
                // Both positional parameters carry the same userReportName, one for each ? in
                // order; null is bound as an empty string.
                command.Parameters.Add(new OdbcParameter("@C_URPT_FILENAME", userReportName ?? string.Empty));
                command.Parameters.Add(new OdbcParameter("@C_RPT_FILENAME", userReportName ?? string.Empty));
                LOGGER.DebugFormat("SQL zum Ermitteln des Systemreports: {0}", command.CommandText);

                // SQL Kommando ausführen
                OdbcDataReader reader = command.ExecuteReader();

                // DataReader lesen
                string system_report = null;
                // Only the first row is taken as the result.
                if (reader.Read())
                {
                    system_report = reader.GetString(0);
                }

                // Prüfen ob es mehrere Ergebnisse gibt
                if (reader.Read())
                {
                    throw new Exception(string.Format("Mehrere Ergebnisse beim Ermitteln des Systemreports für Userreport {0}!", userReportName));
                }

                LOGGER.DebugFormat("Systemreport für Userreport '{0}': {1}", userReportName, system_report);

                // DataReader schliessen
                reader.Close();

                return system_report;
            }
            catch (Exception e)
            {
                // This message is the same one that LoadReportData logs.
                LOGGER.Error("Lesen der Reportdaten aus der Datenbank gescheitert", e);
                throw e;
            }
            finally
            {
                // Datenbankverbindung schliessen
                try
                {
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
                catch (Exception e)
                {
                    LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
                }
            }
        }

        /// <summary>
        /// Stores a local file in IE_FILE. It updates the row matching group, upper-case file name
        /// and system flag, or else inserts a new row. The whole change runs in one transaction.
        /// The content is read as text with Global.ENCODING and bound as NText, and I_FILE_LEN
        /// stores its length in characters.
        /// </summary>
        public override void SaveFileToDB(RuntimeConfig runtimeConfig, string fileGroup, string filePath, int system)
        {
            OdbcConnection connection = null;

            LOGGER.InfoFormat("Datei {0} in DB speichern (Gruppe={1}, System={2})", filePath, fileGroup, system);

            // Allgemeine Attribute ermitteln
            String fileName = Path.GetFileName(filePath).ToUpper();
            // GetExtension returns the extension with its dot, or an empty string. For a path
            // without an extension, such as "C:\x\report", the type becomes ".".
            String fileTyp = Path.GetExtension(filePath).ToUpper();
            if (!fileTyp.StartsWith("."))
            {
                fileTyp = "." + fileTyp;
            }
            // The current time is kept only when the file's write time cannot be read.
            DateTime lastModified = DateTime.Now;
            // The file is read before any database work and outside the try block. A missing or
            // unreadable file throws here with no connection opened and without this method's
            // error log.
            String content = File.ReadAllText(filePath, Encoding.GetEncoding(Global.ENCODING));

            OdbcTransaction transaction = null;

            FileInfo info = new FileInfo(filePath);
            if (info.Exists)
            {
                try
                {
                    lastModified = info.LastWriteTime;
                }
                catch (IOException e)
                {
                    lastModified = DateTime.Now;
                    LOGGER.Error(string.Format("Fehler beim Lesen des Änderungsdatums für Datei {0}", filePath), e);
                }
            }

            try
            {
                connection = new OdbcConnection(runtimeConfig.GetOdbcConnect());
                LOGGER.DebugFormat("Anmelden an Datenbank: {0}", GetLogConnectString(connection));
                connection.Open();

                // Transation starten
                transaction = connection.BeginTransaction();

                // Vorhandene Datensätze ermitteln
                string oper = "SELECT K_I_FILE_NUMMER, C_FILE_GRUPPE, C_FILE_NAME, C_FILE_DIR, C_FILE_TYP, L_FILE_INHALT, I_FILE_LEN, I_FILE_SYSTEM, D_FILE_AENDDAT FROM IE_FILE WHERE C_FILE_GRUPPE = ? AND C_FILE_NAME = ? AND I_FILE_SYSTEM = ?";
                OdbcCommand command = new OdbcCommand(oper, connection);
                command.Transaction = transaction;
                // A null group is bound as an empty string for the lookup.
                command.Parameters.Add(new OdbcParameter("@C_FILE_GRUPPE", fileGroup ?? string.Empty));
                command.Parameters.Add(new OdbcParameter("@C_FILE_NAME", fileName));
                command.Parameters.Add(new OdbcParameter("@I_FILE_SYSTEM", system));
                int fileId = 0;
                OdbcDataReader reader = command.ExecuteReader(); 
                if (reader.Read())
                {
                    // The cast unboxes the key and works only when the driver returns it as a
                    // 32-bit integer.
                    fileId = (int)reader["K_I_FILE_NUMMER"];

                    // The reader and command are released before the same connection runs the
                    // UPDATE.
                    reader.Close(); 
                    command.Dispose();  
                    
                    oper = "UPDATE IE_FILE SET L_FILE_INHALT = ?, I_FILE_LEN = ?, D_FILE_AENDDAT = ? WHERE K_I_FILE_NUMMER = ?";
                    command = new OdbcCommand(oper, connection);
                    command.Transaction = transaction;
                    command.Parameters.Add(new OdbcParameter("@L_FILE_INHALT", content));
                    // Index 0 is the content parameter just added; NText binds it as long Unicode
                    // text.
                    command.Parameters[0].OdbcType = OdbcType.NText;
                    command.Parameters.Add(new OdbcParameter("@I_FILE_LEN", content.Length));
                    command.Parameters.Add(new OdbcParameter("@D_FILE_AENDDAT", lastModified));
                    command.Parameters.Add(new OdbcParameter("@K_I_FILE_NUMMER", fileId));
                    // Exactly one row must change. Any other count throws, and the catch block
                    // rolls the transaction back.
                    if (command.ExecuteNonQuery() != 1)
                    {
                        throw new Exception("Ungültige Anzahl betroffener Zeilen");
                    }
                    LOGGER.DebugFormat("Datei aktualisiert mit ID = {0}", fileId);

                    command.Dispose();  
                }
                else
                {
                    reader.Close(); 
                    command.Dispose();  
                    
                    // Maximale ID ermitteln
                    oper = "SELECT MAX(K_I_FILE_NUMMER) AS K_I_FILE_NUMMER FROM IE_FILE";
                    command = new OdbcCommand(oper, connection);
                    command.Transaction = transaction;
                    reader = command.ExecuteReader();
                    // An aggregate without GROUP BY returns one row even on an empty table, so
                    // Read normally succeeds.
                    if (reader.Read())
                    {
                        // The new key is the current maximum plus 1, read inside the same
                        // transaction as the insert. For example, a maximum of 41 gives 42; the
                        // NULL maximum of an empty table gives 1.
                        fileId = (reader["K_I_FILE_NUMMER"] as int? ?? 0) + 1;

                        reader.Close();                    
                        command.Dispose();  
                    
                        oper = "INSERT INTO IE_FILE ( K_I_FILE_NUMMER, C_FILE_GRUPPE, C_FILE_NAME, C_FILE_DIR, C_FILE_TYP, I_FILE_SYSTEM, L_FILE_INHALT, I_FILE_LEN, D_FILE_AENDDAT) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";

                        command = new OdbcCommand(oper, connection);
                        command.Transaction = transaction;

                        command.Parameters.Add(new OdbcParameter("@K_I_FILE_NUMMER", fileId));
                        command.Parameters.Add(new OdbcParameter("@C_FILE_GRUPPE", fileGroup));
                        command.Parameters.Add(new OdbcParameter("@C_FILE_NAME", fileName));
                        // Every inserted row gets this fixed directory value; it does not come
                        // from filePath.
                        command.Parameters.Add(new OdbcParameter("@C_FILE_DIR", "\\RENMENIX\\DRUCK")); 
                        command.Parameters.Add(new OdbcParameter("@C_FILE_TYP", fileTyp));
                        command.Parameters.Add(new OdbcParameter("@I_FILE_SYSTEM", system)); 
                        command.Parameters.Add(new OdbcParameter("@L_FILE_INHALT", content));
                        // Index 6 is @L_FILE_INHALT, the seventh parameter added, which is set to
                        // NText as in the update.
                        command.Parameters[6].OdbcType = OdbcType.NText;
                        // The length counts the characters of the decoded text, not the bytes of
                        // the file.
                        command.Parameters.Add(new OdbcParameter("@I_FILE_LEN", content.Length));
                        command.Parameters.Add(new OdbcParameter("@D_FILE_AENDDAT", lastModified));
                        if (command.ExecuteNonQuery() != 1)
                        {
                            throw new Exception("Ungültige Anzahl betroffener Zeilen");
                        }
                        LOGGER.DebugFormat("Datei eingefügt mit ID = {0}", fileId);

                        command.Dispose();                    
                    }
                    else
                    {
                        throw new Exception("Ungültige ID");
                    }
                }

                // Commit
                transaction.Commit();
            }
            catch (Exception e)
            {
                // Rollback
                try
                {
                    // A null transaction after a failed Open throws here too, and that is
                    // swallowed, so the original exception is rethrown.
                    transaction.Rollback();
                }
                catch
                {
                }

                LOGGER.Error(string.Format("Speichern der Datei in der Datenbank gescheitert für '{0}'", fileGroup), e);
                throw e;
            }
            finally
            {
                // Datenbankverbindung schliessen
                try
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
                catch (Exception e)
                {
                    LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
                }
            }
        }

        /// <summary>
        /// Deletes the single row matching group, upper-case file name, system flag and file type,
        /// all inside one transaction. If no row matches, nothing is deleted and the empty
        /// transaction is committed. The name and type are normalized as in SaveFileToDB, for
        /// example "x.rtx" gives "X.RTX" and ".RTX".
        /// </summary>
        public override void RemoveFileFromDB(RuntimeConfig runtimeConfig, string fileGroup, string filePath, int system)
        {
            OdbcConnection connection = null;

            LOGGER.InfoFormat("Datei {0} in DB speichern (Gruppe={1}, System={2})", filePath, fileGroup, system);

            // Allgemeine Attribute ermitteln
            String fileName = Path.GetFileName(filePath).ToUpper();
            String fileTyp = Path.GetExtension(filePath).ToUpper();
            if (!fileTyp.StartsWith("."))
            {
                fileTyp = "." + fileTyp;
            }

            OdbcTransaction transaction = null;

            try
            {
                connection = new OdbcConnection(runtimeConfig.GetOdbcConnect());
                LOGGER.DebugFormat("Anmelden an Datenbank: {0}", GetLogConnectString(connection));
                connection.Open();

                // Transation starten
                transaction = connection.BeginTransaction();

                // Vorhandene Datensätze ermitteln
                string oper = "SELECT K_I_FILE_NUMMER, C_FILE_GRUPPE, C_FILE_NAME, C_FILE_DIR, C_FILE_TYP, L_FILE_INHALT, I_FILE_LEN, I_FILE_SYSTEM, D_FILE_AENDDAT FROM IE_FILE WHERE C_FILE_GRUPPE = ? AND C_FILE_NAME = ? AND I_FILE_SYSTEM = ? AND C_FILE_TYP = ?";
                OdbcCommand command = new OdbcCommand(oper, connection);
                command.Transaction = transaction;
                command.Parameters.Add(new OdbcParameter("@C_FILE_GRUPPE", fileGroup ?? string.Empty));
                command.Parameters.Add(new OdbcParameter("@C_FILE_NAME", fileName));
                command.Parameters.Add(new OdbcParameter("@I_FILE_SYSTEM", system));
                command.Parameters.Add(new OdbcParameter("@C_FILE_TYP", fileTyp));
                int fileId = 0;
                OdbcDataReader reader = command.ExecuteReader(); 
                if (reader.Read())
                {
                    // The key found is reused so the DELETE removes exactly this row.
                    fileId = (int)reader["K_I_FILE_NUMMER"];

                    reader.Close(); 
                    command.Dispose(); 

                    // Mit DELETE statt UPDATE damit im TPRS der Wert = NULL behandelt wird 
                    oper = "DELETE FROM IE_FILE WHERE K_I_FILE_NUMMER = ?";
                    command = new OdbcCommand(oper, connection);
                    command.Transaction = transaction;
                    command.Parameters.Add(new OdbcParameter("@K_I_FILE_NUMMER", fileId));
                    // Exactly one deleted row is expected; any other count throws and rolls back.
                    if (command.ExecuteNonQuery() != 1)
                    {
                        throw new Exception("Ungültige Anzahl betroffener Zeilen");
                    }
                    LOGGER.DebugFormat("Datei gelöscht mit ID = {0}", fileId);
                    command.Dispose();  
                }

                // Commit
                transaction.Commit();
            }
            catch (Exception e)
            {
                // Rollback
                try
                {
                    // As in SaveFileToDB, a null transaction or a failing rollback is swallowed
                    // and the first error is rethrown.
                    transaction.Rollback();
                }
                catch
                {
                }

                LOGGER.Error("Speichern der Datei in der Datenbank gescheitert", e);
                throw e;
            }
            finally
            {
                // Datenbankverbindung schliessen
                try
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
                catch (Exception e)
                {
                    LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
                }
            }
        }

        // Verbindungszeichenfolge ohne Passwort für das Logging
        private static string GetLogConnectString(OdbcConnection connection)
        {
            // The builder parses the connection string into key/value pairs. Its key lookup
            // ignores case, and Remove on an absent key just returns false. Example:
            // "DSN=x;UID=u;PWD=p" keeps DSN and UID and drops PWD.
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder(connection.ConnectionString);
            builder.Remove("PWD");
            builder.Remove("Password");
            return builder.ConnectionString;
        }

        // Hochkommas für SQL-Literale verdoppeln
        private static string EscapeSql(string value)
        {
            // Null gives an empty literal body. For example, A'B becomes A''B. Only LoadReportData
            // uses this, for values it writes straight into its SQL.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// One static logger, named after this class, is shared by all methods and instances.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(OdbcDatabase));
    }
}
