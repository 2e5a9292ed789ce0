/*
 * Copies report files between the SQLBase table IE_FILE and the local file system, and reads
 * report lists from the tables ie_rpt and ie_urpt. Each public method opens its own connection
 * from runtimeConfig.GetSQLBaseConnect(), runs SQL with positional ? markers, and closes the
 * connection in its finally block, so calls need no order and share no state but the logger. The
 * load methods write each fetched row to disk and then set the file's last-write time to the
 * stored change date. The save and remove methods run inside a transaction that is committed on
 * success and rolled back on error. Every failure is logged and rethrown to the caller.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Gupta.SQLBase.Data;
using log4net;
using TextControl.External;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.External;
namespace TextControl.TPREdit.External
{
	/// <summary>
	/// SQLBase implementation of the Database base class, which also supplies USER_EXTENSION for
	/// user-level file names.
	/// </summary>
	internal class SQLBaseDatabase : Database
	{
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(SQLBaseDatabase));
		/// <summary>
		/// RLV aus Datenbank einlesen
		/// </summary>
		/// <param name="runtimeConfig">Laufzeitkonfiguration</param>
		/// <param name="directory">Zielverzeichnis</param>
		/// <param name="userReportName">Name des RLV</param>
		/// <returns>Name der Hauptdatei</returns>
		public override string LoadRlvDatabase(RuntimeConfig runtimeConfig, string directory, string userReportName, string systemReportName)
		{
			// rlvfile stays null unless a row of type ".RLV" with i_file_system = 1 is read, so
			// callers get null when the system RLV is missing.
			SQLBaseConnection con = null;
			string rlvfile = null;
			try
			{
				LOGGER.InfoFormat("Start Einlesen RLV aus Datenbank: {0}", userReportName);
				// Ausgabeverzeichnis erstellen
				string subdir = directory + Path.DirectorySeparatorChar + userReportName;
				DirectoryInfo subdirInfo = new DirectoryInfo(subdir);
				// The subdirectory is deleted recursively and recreated, so files left from an
				// earlier load of the same report cannot mix with the new ones.
				if (subdirInfo.Exists)
				{
					Directory.Delete(subdir, true);
				}
				Directory.CreateDirectory(subdir);
				// Datenbankverbindung herstellen
				con = new SQLBaseConnection(runtimeConfig.GetSQLBaseConnect());
				LOGGER.DebugFormat("Anmelden an Datenbank: {0}", con.ConnectionString);
				con.Open();
				StringBuilder sb = new StringBuilder();
				// The first ? matches system rows of systemReportName and the second matches user
				// rows of userReportName; the parameters are added below in that same order.
				sb.Append("select c_file_name, i_file_system, i_file_len, c_file_typ, d_file_aenddat, l_file_inhalt from ie_file ");
				sb.Append(" where ( c_file_gruppe = ?");
				sb.Append(" and i_file_system = 1 ) ");
				sb.Append(" or ( c_file_gruppe = ?");
				sb.Append(" and i_file_system = 0 ) ");
				SQLBaseCommand cmd = con.CreateCommand();
				cmd.CommandText = sb.ToString();
				cmd.Parameters.Add(new SQLBaseParameter("@SYSTEM_GRUPPE", systemReportName));
				cmd.Parameters.Add(new SQLBaseParameter("@USER_GRUPPE", userReportName));
				SQLBaseDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					string name = reader.GetString(0);
					int system = reader.GetInt16(1);
					string typ = reader.GetString(3);
					DateTime aenderung = reader.GetDateTime(4);
					string path = null;
					// The comparison is case-sensitive. The system RLV goes into directory itself,
					// named after the user report: directory "C:\r" and userReportName "ABC" give
					// "C:\r\ABC.RLV". All other rows go into the subdirectory, and user rows
					// (system 0) get USER_EXTENSION after their stored name.
					if (typ.Equals(".RLV") && system == 1)
					{
						// Prima! Das ist der RLV
						path = directory + Path.DirectorySeparatorChar + userReportName + ".RLV";
						rlvfile = path;
					}
					else
					{
						path = subdir + Path.DirectorySeparatorChar + name + (system == 1 ? "" : USER_EXTENSION);
					}
					// The buffer is sized by i_file_len, and GetBytes copies that many bytes from
					// l_file_inhalt; BinaryWriter.Write(byte[]) writes them unchanged, so the
					// encoding passed here does not alter the content.
					byte[] data = new byte[reader.GetInt32(2)];
					reader.GetBytes(5, 0, data, 0, data.Length);
					// FileMode.Create truncates a file of the same name, so a repeated name in the
					// result set leaves only the last row's content.
					FileStream stream = new FileStream(path, FileMode.Create);
					BinaryWriter writer = new BinaryWriter(stream, Encoding.GetEncoding(Global.ENCODING));
					writer.Write(data);
					writer.Close();
					stream.Close();
					// Änderungsdatum überschreiben
					FileInfo file = new FileInfo(path);
					if (file.Exists)
					{
						try
						{
							file.IsReadOnly = false; // schreibgeschützt überwinden
							// The stored change date replaces the write time just produced by
							// writing the file. Only IOException is caught here; any other
							// exception ends the whole load through the outer catch.
							file.LastWriteTime = aenderung;
							LOGGER.DebugFormat("Datei erstellt: {0} ({1})", path, aenderung);
						}
						catch (IOException e)
						{
							LOGGER.Error(string.Format("Fehler beim Setzen des Änderungsdatums {0} für Datei {1}", aenderung, path), e);
						}
					}
					else
					{
						// Reached only if the file is not found right after it was written; the
						// date is then not set.
						LOGGER.DebugFormat("Datei erstellt: {0}", path);
					}
				}
				reader.Close();
			}
			catch (Exception e)
			{
				// The failure is logged with the report name and rethrown, after the finally block
				// has closed the connection.
				LOGGER.Error(string.Format("Lesen der RLV '{0}' aus der Datenbank gescheitert", userReportName), e);
				throw e;
			}
			finally
			{
				// Errors while closing are only logged, so they cannot replace the exception or
				// return value of the main block.
				try
				{
					if (con != null)
					{
						con.Close();
						con.Dispose();
					}
				}
				catch (Exception e)
				{
					LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
				}
			}
			// Only reached on success; returns the path of the system RLV, or null when no such
			// row was found.
			LOGGER.InfoFormat("Ende Einlesen RLV aus Datenbank: {0}", userReportName);
			return rlvfile;
		}
		/// <summary>
		/// RTX aus Datenbank einlesen
		/// </summary>
		/// <param name="runtimeConfig">Laufzeitkonfiguration</param>
		/// <param name="directory">Zielverzeichnis</param>
		/// <param name="reportName">Name des RTX ohne Suffix und Extension</param>
		public override void LoadRtxDatabase(RuntimeConfig runtimeConfig, string directory, string reportName)
		{
			// Loads all .RTX rows of one file group into directory, system and user rows alike,
			// because the query has no i_file_system filter.
			SQLBaseConnection conn = null;
			try
			{
				LOGGER.InfoFormat("Start Einlesen RTX aus Datenbank: {0}", reportName);
				// Ausgabeverzeichnis erstellen
				Directory.CreateDirectory(directory);
				// RTX Dateien löschen
				string rtxPath = directory + Path.DirectorySeparatorChar + reportName + ".rtx";
				// Both the system and the user RTX file are removed before loading, so a variant
				// that no longer exists in the database does not survive on disk; File.Delete does
				// nothing when the file is absent.
				string rtxUserPath = directory + Path.DirectorySeparatorChar + reportName + Database.USER_EXTENSION + ".rtx";
				File.Delete(rtxPath);
				File.Delete(rtxUserPath);
				// Datenbankverbindung herstellen
				conn = new SQLBaseConnection(runtimeConfig.GetSQLBaseConnect());
				LOGGER.DebugFormat("Anmelden an Datenbank: {0}", conn.ConnectionString);
				conn.Open();
				SQLBaseCommand cmd = conn.CreateCommand();
				cmd.CommandText = "SELECT C_FILE_NAME, I_FILE_SYSTEM, I_FILE_LEN, C_FILE_TYP, D_FILE_AENDDAT, L_FILE_INHALT FROM IE_FILE WHERE C_FILE_GRUPPE = ? AND C_FILE_TYP = '.RTX'";
				cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_GRUPPE", reportName));
				SQLBaseDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					string name = reader.GetString(0);
					int system = reader.GetInt16(1);
					string typ = reader.GetString(3);
					DateTime aenderung = reader.GetDateTime(4);
					// The stored C_FILE_NAME is used unchanged as the file name, so whatever
					// USER_EXTENSION a user row carries must already be part of that name.
					string path = directory + Path.DirectorySeparatorChar + name;
					object value = reader.GetValue(5);
					// The content column is expected to arrive as char[]; it is written as UTF-8
					// text, unlike LoadRlvDatabase, which writes raw bytes.
					string rtxContent = new string((char[])value);
					// FileShare.ReadWrite lets other handles keep the file open for reading or
					// writing while it is rewritten.
					FileStream stream = new FileStream(path, System.IO.FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
					StreamWriter writer = new StreamWriter(stream, Encoding.UTF8);
					writer.Write(rtxContent);
					writer.Close();
					stream.Close();
					// Änderungsdatum überschreiben
					FileInfo file = new FileInfo(path);
					if (file.Exists)
					{
						try
						{
							file.IsReadOnly = false; // schreibgeschützt überwinden
							file.LastWriteTime = aenderung;
							LOGGER.DebugFormat("Datei aus Datenbank erstellt: {0} ({1})", path, aenderung);
						}
						catch (IOException e)
						{
							LOGGER.Error(string.Format("Fehler beim Setzen des Änderungsdatums {0} für Datei {1}", aenderung, path), e);
						}
					}
					else
					{
						LOGGER.DebugFormat("Datei aus Datenbank erstellt: {0}", path);
					}
				}
				reader.Close();
				// This end message is logged only when every row was written.
				LOGGER.InfoFormat("Ende Einlesen RTX aus Datenbank: {0}", reportName);
			}
			catch (Exception e)
			{
				LOGGER.Error(string.Format("Lesen der RTX '{0}' aus der Datenbank gescheitert", reportName), e);
				throw e;
			}
			finally
			{
				try
				{
					if (conn != null)
					{
						conn.Close();
						conn.Dispose();
					}
				}
				catch (Exception ex)
				{
					LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", ex);
				}
			}
		}
		/// <summary>
		/// RTX aus Datenbank löschen
		/// </summary>
		/// <param name="runtimeConfig">Laufzeitkonfiguration</param>
		/// <param name="reportName">Name des RTX ohne Extension</param>
		public override void RemoveRtxDatabase(RuntimeConfig runtimeConfig, string reportName)
		{
			// The connection is built outside the try block, so an error from the constructor
			// reaches the caller without this method's log entry.
			SQLBaseConnection conn = new SQLBaseConnection(runtimeConfig.GetSQLBaseConnect());
			LOGGER.DebugFormat("Anmelden an Datenbank: {0}", conn.ConnectionString);
			SQLBaseTransaction trans = null;
			try
			{
				conn.Open();
				trans = conn.BeginTransaction();
				SQLBaseCommand cmd = conn.CreateCommand();
				// Removes every .RTX row of the group, system and user; zero matching rows is not
				// treated as an error.
				cmd.CommandText = "DELETE FROM IE_FILE WHERE C_FILE_GRUPPE = ? AND C_FILE_TYP = '.RTX'";
				cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_GRUPPE", reportName));
				cmd.Transaction = trans;
				cmd.ExecuteNonQuery();
				cmd.Dispose();
				trans.Commit();
				LOGGER.InfoFormat("RTX aus Datenbank gelöscht: {0}", reportName);
			}
			catch (Exception e)
			{
				try
				{
					// Any exception from Rollback is swallowed, including the one raised when Open
					// failed and trans is still null, so the original error is what gets rethrown.
					trans.Rollback();
				}
				catch
				{
				}
				LOGGER.Error(string.Format("Löschen der RTX Dateien in der Datenbank gescheitert für '{0}'", reportName), e);
				throw e;
			}
			finally
			{
				try
				{
					if (conn != null)
					{
						// This method only closes the connection and does not call Dispose, unlike
						// the load methods.
						conn.Close();
					}
				}
				catch (Exception e)
				{
					LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
				}
			}
		}
		/// <summary>
		/// Reportdaten ermitteln.
		/// </summary>
		/// <param name="runtimeConfig">Laufzeitkonfiguration</param>
		/// <param name="typ">Typ des Systemreports (muss mit entsprechendem Suffix enden, z.B. _r.rlv). Leerstring oder <code>null</code> für alle.</param>
		/// <param name="fileTyp">Typ der zu einem Systemreport vorhandenen Datei. Leerstring oder <code>null</code> für keine Prüfung.</param>
		/// <returns>Datatable mit den Reportinformationen, enthält Fields <c>Druck</c>, <c>Systemdruck</c> und <c>Beschreibung</c>.</returns>
		public override DataTable LoadReportData(RuntimeConfig runtimeConfig, string typ, string fileTyp)
		{
			// Builds a union of two selects over ie_rpt (kind 'L') and ie_urpt; the optional
			// filters add ? markers and their parameters in the same order, so the two stay
			// aligned whichever filters are set.
			SQLBaseConnection con = null;
			try
			{
				// Datenbankverbindung herstellen
				con = new SQLBaseConnection(runtimeConfig.GetSQLBaseConnect());
				LOGGER.DebugFormat("Anmelden an Datenbank: {0}", con.ConnectionString);
				con.Open();
				// Abpfragen der Daten von Datenbank
				SQLBaseCommand cmd = con.CreateCommand();
				StringBuilder sb = new StringBuilder();
				// 1. ie_urpt-Varianten
				sb.Append("  select ie_rpt.c_rpt_filename, ");
				sb.Append("\t       ie_urpt.c_urpt_filename, ");
				sb.Append("\t     @IF( @ISNA( ie_urpt.c_urpt_bezeich ), ie_rpt.c_rpt_bezeich, ie_urpt.c_urpt_bezeich) ");
				sb.Append("    from ie_rpt, ie_urpt ");
				sb.Append("   where ie_urpt.i_rpt_nummer = ie_rpt.k_i_rpt_nummer ");
				sb.Append("     and ie_rpt.c_rpt_kz = 'L' ");
				sb.Append("     and ie_rpt.c_rpt_filename <> ie_urpt.c_urpt_filename ");
				if (!string.IsNullOrEmpty(typ))
				{
					// Only the length of typ is written into the SQL text, its value is bound: typ
					// "_r.rlv" gives @RIGHT( ie_urpt.c_urpt_filename, 6) = ?.
					sb.Append("     and @RIGHT( ie_urpt.c_urpt_filename, " + typ.Length + ") = ?");
					cmd.Parameters.Add(new SQLBaseParameter("@TYP1", typ));
				}
				if (!string.IsNullOrEmpty(fileTyp))
				{
					// A file group is the report file name without its last 4 characters, e.g.
					// "ABC.RLV" gives "ABC"; this part accepts a matching file under either the
					// system or the user group.
					sb.Append("\t   and exists ( select c_file_name ");
					sb.Append("\t                  from ie_file ");
					sb.Append("\t\t\t  \t   where ( c_file_gruppe =  @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) ");
					sb.Append("\t\t\t\t          or c_file_gruppe =  @LEFT( ie_urpt.c_urpt_filename, @LENGTH( ie_urpt.c_urpt_filename ) - 4 ) ) ");
					sb.Append("\t\t\t\t       and c_file_typ = ? ) ");
					cmd.Parameters.Add(new SQLBaseParameter("@FILE_TYP1", fileTyp));
				}
				// UNION also removes duplicate rows between the two parts.
				sb.Append("union ");
				// 2. normale RLV
				sb.Append("  select ie_rpt.c_rpt_filename, ");
				sb.Append("         ie_rpt.c_rpt_filename, ");
				sb.Append("         @IF( @ISNA( ie_urpt.c_urpt_bezeich ), ie_rpt.c_rpt_bezeich, ie_urpt.c_urpt_bezeich) ");
				sb.Append("    from ie_rpt, ie_urpt ");
				// The (+) outer joins keep system reports that have no ie_urpt row; a user row is
				// joined only when its file name equals the system file name, so its description
				// can override the system one.
				sb.Append("   where ie_urpt.i_rpt_nummer (+) = ie_rpt.k_i_rpt_nummer ");
				sb.Append("     and ie_urpt.c_urpt_filename (+) = ie_rpt.c_rpt_filename ");
				sb.Append("     and ie_rpt.c_rpt_kz = 'L' ");
				if (!string.IsNullOrEmpty(typ))
				{
					sb.Append("     and @RIGHT( ie_rpt.c_rpt_filename, " + typ.Length + ") = ?");
					cmd.Parameters.Add(new SQLBaseParameter("@TYP2", typ));
				}
				if (!string.IsNullOrEmpty(fileTyp))
				{
					sb.Append("\t   and exists ( select c_file_name ");
					sb.Append("\t                  from ie_file ");
					// Second part checks only the system group, because here both returned names
					// are the system file name.
					sb.Append("\t\t\t  \t   where c_file_gruppe =  @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) ");
					sb.Append("\t\t\t\t       and c_file_typ = ? ) ");
					cmd.Parameters.Add(new SQLBaseParameter("@FILE_TYP2", fileTyp));
				}
				// Sorted by system file name, then by user file name.
				sb.Append("order by 1, 2");
				cmd.CommandText = sb.ToString();
				LOGGER.DebugFormat("SQL zum Ermitteln der Reports: {0}", cmd.CommandText);
				SQLBaseDataReader reader = cmd.ExecuteReader();
				int count = 0;
				DataTable dt = new DataTable("Berichte");
				dt.Columns.Add("Druck", typeof(string));
				dt.Columns.Add("Beschreibung", typeof(string));
				dt.Columns.Add("Systemdruck", typeof(string));
				while (reader.Read())
				{
					// Column 0 is the system file name and column 1 the user file name, which
					// equal each other for plain reports from the second part.
					string systemDruck = reader.GetString(0);
					string druck = reader.GetString(1);
					string description = reader.GetString(2);
					DataRow row = dt.NewRow();
					row["Druck"] = druck;
					row["Systemdruck"] = systemDruck;
					row["Beschreibung"] = description;
					dt.Rows.Add(row);
					count++;
				}
				LOGGER.DebugFormat("Anzahl Reports: {0}", count);
				reader.Close();
				// The DataTable holds copies of the values, so it stays usable after the finally
				// block closes the connection.
				return dt;
			}
			catch (Exception e)
			{
				LOGGER.Error("Lesen der Reportdaten aus der Datenbank gescheitert", e);
				throw e;
			}
			finally
			{
				try
				{
					if (con != null)
					{
						con.Close();
						con.Dispose();
					}
				}
				catch (Exception e)
				{
					LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
				}
			}
		}
		/// <summary>
		/// Systemreport mit anderen Dateien ermitteln.
		/// </summary>
		/// <param name="runtimeConfig">Laufzeitkonfiguration</param>
		/// <param name="userReportName">Name des Untergeordneten Reports ohne Pfad und Endung.</param>
		/// <returns>Name des Systemreport ohne Endung. <code>null</code>, wenn nicht gefunden.</returns>
		public override string GetSystemReportName(RuntimeConfig runtimeConfig, string userReportName)
		{
			// Returns the system report name, without its 4-character extension, for a user report
			// name that is given without extension.
			SQLBaseConnection con = null;
			try
			{
				// Datenbankverbindung herstellen
				con = new SQLBaseConnection(runtimeConfig.GetSQLBaseConnect());
				LOGGER.DebugFormat("Anmelden an Datenbank: {0}", con.ConnectionString);
				con.Open();
				// Abpfragen der Daten von Datenbank
				StringBuilder sb = new StringBuilder();
				// 1. ie_urpt-Varianten
				sb.Append("  select @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) ");
				sb.Append("    from ie_rpt, ie_urpt ");
				sb.Append("   where ie_urpt.i_rpt_nummer = ie_rpt.k_i_rpt_nummer ");
				sb.Append("     and ie_rpt.c_rpt_kz = 'L' ");
				sb.Append("     and ie_rpt.c_rpt_filename <> ie_urpt.c_urpt_filename ");
				sb.Append("     and @LEFT( ie_urpt.c_urpt_filename, @LENGTH( ie_urpt.c_urpt_filename ) - 4 ) = ?");
				sb.Append("union ");
				// 2. normale RLV
				sb.Append("  select @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) ");
				sb.Append("    from ie_rpt, ie_urpt ");
				sb.Append("   where ie_urpt.i_rpt_nummer (+) = ie_rpt.k_i_rpt_nummer ");
				sb.Append("     and ie_urpt.c_urpt_filename (+) = ie_rpt.c_rpt_filename ");
				sb.Append("     and ie_rpt.c_rpt_kz = 'L' ");
				sb.Append("     and @LEFT( ie_rpt.c_rpt_filename, @LENGTH( ie_rpt.c_rpt_filename ) - 4 ) = ?");
				SQLBaseCommand cmd = con.CreateCommand();
				cmd.CommandText = sb.ToString();
				cmd.Parameters.Add(new SQLBaseParameter("@USER_REPORT1", userReportName));
				cmd.Parameters.Add(new SQLBaseParameter("@USER_REPORT2", userReportName));
				LOGGER.DebugFormat("SQL zum Ermitteln des Systemreports: {0}", cmd.CommandText);
				SQLBaseDataReader reader = cmd.ExecuteReader();
				string result = null;
				// Only the first row is taken; since UNION collapses duplicates, a second row
				// means two different system reports match and is thrown as an error.
				if (reader.Read())
				{
					result = reader.GetString(0);
				}
				if (reader.Read())
				{
					// Wenn hier noch ein Result gefunden wird: Fehler!
					throw new Exception(string.Format("Mehrere Ergebnisse beim Ermitteln des Systemreports für Userreport {0}!", userReportName));
				}
				LOGGER.DebugFormat("Systemreport für Userreport '{0}': {1}", userReportName, result);
				reader.Close();
				// null when neither part matched.
				return result;
			}
			catch (Exception e)
			{
				LOGGER.Error("Lesen der Reportdaten aus der Datenbank gescheitert", e);
				throw e;
			}
			finally
			{
				try
				{
					if (con != null)
					{
						con.Close();
						con.Dispose();
					}
				}
				catch (Exception e)
				{
					LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
				}
			}
		}
		/// <summary>
		/// Datei in die Datenbank kopieren.
		/// </summary>
		/// <param name="runtimeConfig">Laufzeitkonfiguration</param>
		/// <param name="fileGroup">Name der Filegruppe = Dateiname ohne Suffix und Endung</param>
		/// <param name="filePath">Pfad der Datei</param>
		/// <param name="system"><c>0</c> für User, <c>1</c> für System</param>
		public override void SaveFileToDB(RuntimeConfig runtimeConfig, string fileGroup, string filePath, int system)
		{
			SQLBaseConnection con = null;
			LOGGER.InfoFormat("Datei {0} in DB speichern (Gruppe={1}, System={2})", filePath, fileGroup, system);
			// Name and extension are upper-cased, so the lookups below compare upper-case values:
			// "C:\d\abc.rtx" gives "ABC.RTX" and ".RTX". A path without an extension yields ".".
			string fileName = Path.GetFileName(filePath).ToUpper();
			string extension = Path.GetExtension(filePath).ToUpper();
			if (!extension.StartsWith("."))
			{
				extension = "." + extension;
			}
			// The current time is used only when the file's last-write time cannot be read.
			DateTime dat = System.DateTime.Now;
			// The whole file is read as text before any connection is opened; a missing or
			// unreadable file throws here, outside the try block, without this method's log entry.
			string fileContent = File.ReadAllText(filePath, Encoding.GetEncoding(Global.ENCODING));
			SQLBaseTransaction trans = null;
			FileInfo file = new FileInfo(filePath); // zuerst lesen, da danach der Stream gesperrt ist!
			if (file.Exists)
			{
				try
				{
					dat = file.LastWriteTime;
				}
				catch (IOException e)
				{
					dat = System.DateTime.Now;
					LOGGER.Error(string.Format("Fehler beim Lesen des Änderungsdatums für Datei {0}", filePath), e);
				}
			}
			try
			{
				// Datenbankverbindung herstellen
				con = new SQLBaseConnection(runtimeConfig.GetSQLBaseConnect());
				LOGGER.DebugFormat("Anmelden an Datenbank: {0}", con.ConnectionString);
				con.Open();
				trans = con.BeginTransaction();
				// An existing row is identified by group, name and system flag; the file type is
				// not part of this key.
				string sql = "SELECT K_I_FILE_NUMMER, C_FILE_GRUPPE, C_FILE_NAME, C_FILE_DIR, C_FILE_TYP, L_FILE_INHALT, I_FILE_LEN, I_FILE_SYSTEM, D_FILE_AENDDAT FROM IE_FILE WHERE C_FILE_GRUPPE = ? AND C_FILE_NAME = ? AND I_FILE_SYSTEM = ?";
				SQLBaseCommand cmd = new SQLBaseCommand(sql, con);
				cmd.Transaction = trans;
				cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_GRUPPE", fileGroup));
				cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_NAME", fileName));
				cmd.Parameters.Add(new SQLBaseParameter("@I_FILE_SYSTEM", system));
				int id = 0;
				SQLBaseDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					// Datei bereits vorhanden
					id = (int)dr["K_I_FILE_NUMMER"];
					dr.Close();
					cmd.Dispose();
					// Update File
					sql = "UPDATE IE_FILE SET L_FILE_INHALT = ?, I_FILE_LEN = ?, D_FILE_AENDDAT = ? WHERE K_I_FILE_NUMMER = ?";
					cmd = new SQLBaseCommand(sql, con);
					cmd.Transaction = trans;
					cmd.Parameters.Add(new SQLBaseParameter("@L_FILE_INHALT", fileContent));
					// The content parameter is typed as String explicitly.
					cmd.Parameters[0].DbType = DbType.String;
					// The stored length is the character count of the text, not its byte count in
					// Global.ENCODING.
					cmd.Parameters.Add(new SQLBaseParameter("@I_FILE_LEN", fileContent.Length));
					cmd.Parameters.Add(new SQLBaseParameter("@D_FILE_AENDDAT", dat));
					cmd.Parameters.Add(new SQLBaseParameter("@K_I_FILE_NUMMER", id));
					// Exactly one row must change, otherwise the exception rolls the transaction
					// back.
					if (cmd.ExecuteNonQuery() != 1)
					{
						throw new Exception("Ungültige Anzahl betroffener Zeilen");
					}
					LOGGER.DebugFormat("Datei aktualisiert mit ID = {0}", id);
					cmd.Dispose();
				}
				else
				{
					dr.Close();
					cmd.Dispose();
					// neue ID ermitteln
					sql = "SELECT MAX(K_I_FILE_NUMMER) AS K_I_FILE_NUMMER FROM IE_FILE";
					cmd = new SQLBaseCommand(sql, con);
					cmd.Transaction = trans;
					dr = cmd.ExecuteReader();
					if (dr.Read())
					{
						// MAX of an empty table is NULL: the first file gets 1.
						id = (dr["K_I_FILE_NUMMER"] as int? ?? 0) + 1;
						dr.Close();
						cmd.Dispose();
						// Insert File
						sql = "INSERT INTO IE_FILE ( K_I_FILE_NUMMER, C_FILE_GRUPPE, C_FILE_NAME, C_FILE_DIR, C_FILE_TYP, I_FILE_SYSTEM, L_FILE_INHALT, I_FILE_LEN, D_FILE_AENDDAT) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";
						cmd = new SQLBaseCommand(sql, con);
						cmd.Transaction = trans;
						cmd.Parameters.Add(new SQLBaseParameter("@K_I_FILE_NUMMER", id));
						cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_GRUPPE", fileGroup));
						cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_NAME", fileName));
						// Every inserted row gets this fixed directory value.
						cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_DIR", @"\TEAMBAU\DRUCK"));
						cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_TYP", extension));
						cmd.Parameters.Add(new SQLBaseParameter("@I_FILE_SYSTEM", system));
						cmd.Parameters.Add(new SQLBaseParameter("@L_FILE_INHALT", fileContent));
						// Index 6 is the content parameter, the seventh one added, matching
						// L_FILE_INHALT in the column list.
						cmd.Parameters[6].DbType = DbType.String;
						cmd.Parameters.Add(new SQLBaseParameter("@I_FILE_LEN", fileContent.Length));
						cmd.Parameters.Add(new SQLBaseParameter("@D_FILE_AENDDAT", dat));
						if (cmd.ExecuteNonQuery() != 1)
						{
							throw new Exception("Ungültige Anzahl betroffener Zeilen");
						}
						LOGGER.DebugFormat("Datei eingefügt mit ID = {0}", id);
						cmd.Dispose();
					}
					else
					{
						throw new Exception("Ungültige ID");
					}
				}
				// Committed only after the update or insert has changed exactly one row.
				trans.Commit();
			}
			catch (Exception e)
			{
				try
				{
					// Rollback errors, also with no transaction begun, are swallowed so the
					// original exception is rethrown.
					trans.Rollback();
				}
				catch
				{
				}
				LOGGER.Error(string.Format("Speichern der Datei in der Datenbank gescheitert für '{0}'", fileGroup), e);
				throw e;
			}
			finally
			{
				try
				{
					if (con != null)
					{
						con.Close();
					}
				}
				catch (Exception e)
				{
					LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
				}
			}
		}
		/// <summary>
		/// Datei aus der Datenbank löschen.
		/// </summary>
		/// <param name="runtimeConfig">Laufzeitkonfiguration</param>
		/// <param name="fileGroup">Name der Filegruppe = Dateiname ohne Suffix und Endung</param>
		/// <param name="filePath">Pfad der Datei</param>
		/// <param name="system"><c>0</c> für User, <c>1</c> für System</param>
		public override void RemoveFileFromDB(RuntimeConfig runtimeConfig, string fileGroup, string filePath, int system)
		{
			// Deletes the row keyed by group, upper-cased name, system flag and file type; when no
			// row matches, nothing is deleted and the empty transaction is committed without
			// error.
			SQLBaseConnection con = null;
			LOGGER.InfoFormat("Datei {0} in DB speichern (Gruppe={1}, System={2})", filePath, fileGroup, system);
			string fileName = Path.GetFileName(filePath).ToUpper();
			string extension = Path.GetExtension(filePath).ToUpper();
			if (!extension.StartsWith("."))
			{
				extension = "." + extension;
			}
			SQLBaseTransaction trans = null;
			try
			{
				// Datenbankverbindung herstellen
				con = new SQLBaseConnection(runtimeConfig.GetSQLBaseConnect());
				LOGGER.DebugFormat("Anmelden an Datenbank: {0}", con.ConnectionString);
				con.Open();
				trans = con.BeginTransaction();
				string sql = "SELECT K_I_FILE_NUMMER, C_FILE_GRUPPE, C_FILE_NAME, C_FILE_DIR, C_FILE_TYP, L_FILE_INHALT, I_FILE_LEN, I_FILE_SYSTEM, D_FILE_AENDDAT FROM IE_FILE WHERE C_FILE_GRUPPE = ? AND C_FILE_NAME = ? AND I_FILE_SYSTEM = ? AND C_FILE_TYP = ?";
				SQLBaseCommand cmd = new SQLBaseCommand(sql, con);
				cmd.Transaction = trans;
				cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_GRUPPE", fileGroup));
				cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_NAME", fileName));
				cmd.Parameters.Add(new SQLBaseParameter("@I_FILE_SYSTEM", system));
				cmd.Parameters.Add(new SQLBaseParameter("@C_FILE_TYP", extension));
				int id = 0;
				SQLBaseDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					// Datei vorhanden -> löschen
					id = (int)dr["K_I_FILE_NUMMER"];
					dr.Close();
					cmd.Dispose();
					// Delete File
					sql = "DELETE FROM IE_FILE WHERE K_I_FILE_NUMMER = ?";
					cmd = new SQLBaseCommand(sql, con);
					cmd.Transaction = trans;
					cmd.Parameters.Add(new SQLBaseParameter("@K_I_FILE_NUMMER", id));
					// The delete by key must remove exactly one row, otherwise the transaction is
					// rolled back through the catch block.
					if (cmd.ExecuteNonQuery() != 1)
					{
						throw new Exception("Ungültige Anzahl betroffener Zeilen");
					}
					LOGGER.DebugFormat("Datei gelöscht mit ID = {0}", id);
					cmd.Dispose();
				}
				trans.Commit();
			}
			catch (Exception e)
			{
				try
				{
					// As in SaveFileToDB, a failing or impossible rollback is ignored so the
					// original exception reaches the caller.
					trans.Rollback();
				}
				catch
				{
				}
				LOGGER.Error("Speichern der Datei in der Datenbank gescheitert", e);
				throw e;
			}
			finally
			{
				try
				{
					if (con != null)
					{
						con.Close();
					}
				}
				catch (Exception e)
				{
					LOGGER.Error("Fehler beim Schliessen der Datenbankverbindung", e);
				}
			}
		}
	}
}
