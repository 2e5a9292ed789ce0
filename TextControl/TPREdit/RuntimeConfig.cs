using System;
using System.Text;
using TextControl.TPREdit.Config;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Process-wide settings of one run, filled by Start from the configuration file, the
	/// command line and the sql.ini. Plain fields, because Start passes paperSource and
	/// paperSourceN as out arguments.
	/// </summary>
	public class RuntimeConfig
	{
		public static readonly RuntimeConfig Instance = new RuntimeConfig();

		/// <summary>
		/// Set from the configuration file in Start; null until then.
		/// </summary>
		public Config.Config config;
		public CommandLine commandLine = new CommandLine();
		public TextControl.Xml.LocalSettings localSettings;

		public EditMode editMode;
		public bool readOnly;

		/// <summary>
		/// Database name (/DB:), and server name and host of the matching serverpath line of the
		/// sql.ini.
		/// </summary>
		public string database;
		public string databaseHost;
		public string databaseServername;
		public string sqlini;

		public string printerName;
		/// <summary>
		/// Paper source of the first page and of the following pages, -1 for none.
		/// </summary>
		public int paperSource = -1;
		public int paperSourceN = -1;

		public int pid;
		public string outputPath;
		public string currentDataDocument;
		public IntPtr hwndParent;

		/// <summary>
		/// VorschauAutomatisch of the StartKonfiguration.
		/// </summary>
		public bool viewPreviewAuto
		{
			get { return config != null && config.startConfig != null && config.startConfig.viewPreviewAuto; }
		}

		/// <summary>
		/// TextbausteinAnzeigenFuerGesamt of the StartKonfiguration.
		/// </summary>
		public bool overallViewDesignVisible
		{
			get { return config != null && config.startConfig != null && config.startConfig.overallViewDesignVisible; }
		}

		/// <summary>
		/// ODBC connection string: the database name is the data source name, e.g. "DSN=CRGUP;".
		/// Server name and host follow when the sql.ini gave them.
		/// </summary>
		public string GetOdbcConnect()
		{
			return "DSN=" + database + ";" + GetServerPart();
		}

		/// <summary>
		/// Connection string of the native SQLBase provider, e.g. "DataSource=CRGUP;" plus server
		/// name and host from the sql.ini.
		/// </summary>
		public string GetSQLBaseConnect()
		{
			return "DataSource=" + database + ";" + GetServerPart();
		}

		private string GetServerPart()
		{
			StringBuilder sb = new StringBuilder();
			if (!string.IsNullOrEmpty(databaseServername))
			{
				sb.Append("ServerName=").Append(databaseServername).Append(";");
			}
			if (!string.IsNullOrEmpty(databaseHost))
			{
				sb.Append("Host=").Append(databaseHost).Append(";");
			}
			return sb.ToString();
		}
	}
}
