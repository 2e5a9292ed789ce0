using System.IO;

namespace TextControl.TPREdit.Xml
{
	/// <summary>
	/// The pair that is opened and edited: the system report and the user report made from it.
	/// The system report is the file "SYS.RTX", the user report "SYS+USER.RTX" beside it
	/// (FILENAME_SEPARATOR between the names). A file name without the separator names a system
	/// report; its user report is then "SYS+SYS.RTX".
	/// </summary>
	public class UserReport
	{
		/// <summary>
		/// Joins system and user report name in file names. "+" cannot occur in the old 8.3 report
		/// names.
		/// </summary>
		public const string FILENAME_SEPARATOR = "+";

		private string systemName;

		/// <summary>
		/// Both reports start empty.
		/// </summary>
		public Report System { get; set; } = new Report();
		public Report User { get; set; } = new Report();

		public string UserName { get; set; }

		/// <summary>
		/// Setting the name also records it as the system report of the current user report, so a
		/// report opened without user file passes the check that both belong together.
		/// </summary>
		public string SystemName
		{
			get { return systemName; }
			set
			{
				systemName = value;
				User.systemName = value;
			}
		}

		public string SystemFileName
		{
			get { return SystemName + ".RTX"; }
		}

		public string UserFileName
		{
			get { return SystemName + FILENAME_SEPARATOR + UserName + ".RTX"; }
		}

		/// <summary>
		/// True if the opened report is a system report itself (user name equals system name).
		/// </summary>
		public bool SystemReport
		{
			get { return string.Equals(SystemName, UserName); }
		}

		/// <summary>
		/// The field of this name in the user report, or null.
		/// </summary>
		public Field GetField(string name)
		{
			return User.GetField(name);
		}

		/// <summary>
		/// "dir\SYS+USER.RTX" gives "SYS"; a name without separator is returned whole.
		/// </summary>
		public static string GetSystemReportName(string documentFileName)
		{
			string name = Path.GetFileNameWithoutExtension(documentFileName);
			int index = name.IndexOf(FILENAME_SEPARATOR);
			return index >= 0 ? name.Substring(0, index) : name;
		}

		/// <summary>
		/// "dir\SYS+USER.RTX" gives "USER"; a name without separator is returned whole.
		/// </summary>
		public static string GetUserReportName(string documentFileName)
		{
			string name = Path.GetFileNameWithoutExtension(documentFileName);
			int index = name.IndexOf(FILENAME_SEPARATOR);
			return index >= 0 ? name.Substring(index + FILENAME_SEPARATOR.Length) : name;
		}
	}
}
