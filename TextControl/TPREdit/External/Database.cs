using System.Data;

namespace TextControl.TPREdit.External
{
	/// <summary>
	/// Store of report files in the business database (table IE_FILE). SQLBaseDatabase talks to
	/// SQLBase natively, OdbcDatabase goes through ODBC.
	/// </summary>
	public abstract class Database
	{
		/// <summary>
		/// Appended to the file name of a user file, so that it can lie beside the system file of
		/// the same name.
		/// </summary>
		public const string USER_EXTENSION = ".USR";

		/// <summary>
		/// SQLBase when a sql.ini is configured, ODBC otherwise (the same rule as the print
		/// adapters).
		/// </summary>
		public static Database GetDatabase(RuntimeConfig runtimeConfig)
		{
			if (!string.IsNullOrEmpty(runtimeConfig.sqlini))
			{
				return new SQLBaseDatabase();
			}
			return new OdbcDatabase();
		}

		/// <summary>
		/// Writes the files of an RLV report below directory and returns the path of the main file.
		/// </summary>
		public abstract string LoadRlvDatabase(RuntimeConfig runtimeConfig, string directory, string userReportName, string systemReportName);

		/// <summary>
		/// Writes the RTX files of a report into directory.
		/// </summary>
		public abstract void LoadRtxDatabase(RuntimeConfig runtimeConfig, string directory, string reportName);

		public abstract void RemoveRtxDatabase(RuntimeConfig runtimeConfig, string reportName);

		/// <summary>
		/// Lists the stored reports, filtered by file type.
		/// </summary>
		public abstract DataTable LoadReportData(RuntimeConfig runtimeConfig, string typ, string fileTyp);

		public abstract string GetSystemReportName(RuntimeConfig runtimeConfig, string userReportName);

		/// <summary>
		/// Stores a file in the group fileGroup; system is 1 for a system file and 0 for a user file.
		/// </summary>
		public abstract void SaveFileToDB(RuntimeConfig runtimeConfig, string fileGroup, string filePath, int system);

		public abstract void RemoveFileFromDB(RuntimeConfig runtimeConfig, string fileGroup, string filePath, int system);
	}
}
