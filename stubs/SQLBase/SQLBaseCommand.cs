// Stand-in for the database provider's SQLBaseCommand, SQLBaseParameter and
// SQLBaseParameterCollection (namespace Gupta.SQLBase.Data): written from the callers in this
// repo; not the vendor's code. The statement text is turned from the SQLBase forms the callers
// send into SQL that PostgreSQL runs, then handed on to an OdbcCommand.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace Gupta.SQLBase.Data
{
	public class SQLBaseCommand : IDisposable
	{
		private readonly OdbcCommand odbc = new OdbcCommand();
		private readonly SQLBaseConnection connection;

		public SQLBaseCommand(string commandText, SQLBaseConnection connection)
		{
			CommandText = commandText;
			this.connection = connection;
			Parameters = new SQLBaseParameterCollection(odbc.Parameters);
		}

		public string CommandText { get; set; }

		public SQLBaseTransaction Transaction { get; set; }

		/// <summary>
		/// Bound in the order added to the "?" marks of the statement; the names are not used.
		/// </summary>
		public SQLBaseParameterCollection Parameters { get; private set; }

		public int ExecuteNonQuery()
		{
			return Prepare().ExecuteNonQuery();
		}

		public SQLBaseDataReader ExecuteReader()
		{
			return new SQLBaseDataReader(Prepare().ExecuteReader());
		}

		/// <summary>
		/// The value as the server gives it (COUNT(*) comes back as long).
		/// </summary>
		public object ExecuteScalar()
		{
			return Prepare().ExecuteScalar();
		}

		public void Dispose()
		{
			odbc.Dispose();
		}

		private OdbcCommand Prepare()
		{
			odbc.Connection = connection.odbc;
			SQLBaseTransaction transaction = Transaction ?? connection.transaction;
			odbc.Transaction = transaction == null ? null : transaction.odbc;
			odbc.CommandText = Translate(CommandText);
			return odbc;
		}

		private static readonly Regex AtFunction = new Regex(@"@(?=[A-Za-z_]\w*\s*\()");
		private static readonly Regex OuterMark = new Regex(@"\(\s*\+\s*\)");
		private static readonly Regex OuterColumn = new Regex(@"([\w.]+)\s*\(\s*\+\s*\)");

		/// <summary>
		/// @LEFT/@RIGHT/@LENGTH/@IF/@ISNA( become the functions left/right/length/if/isna (the last
		/// two come from the database setup). Within each part of a UNION, the outer join
		/// "FROM a, b WHERE b.x (+) = a.y AND ..." becomes "FROM a LEFT OUTER JOIN b ON b.x = a.y
		/// WHERE ...".
		/// </summary>
		internal static string Translate(string sql)
		{
			string s = AtFunction.Replace(sql ?? "", "");
			string orderBy = "";
			List<int> order = FindTop(s, "order");
			if (order.Count > 0 && Regex.IsMatch(s.Substring(order[order.Count - 1]), @"^order\s+by\b", RegexOptions.IgnoreCase))
			{
				orderBy = " " + s.Substring(order[order.Count - 1]);
				s = s.Substring(0, order[order.Count - 1]);
			}
			if (!OuterMark.IsMatch(s))
			{
				return s + orderBy;
			}
			List<string> parts = Split(s, "union");
			for (int i = 0; i < parts.Count; i++)
			{
				if (OuterMark.IsMatch(parts[i]))
				{
					parts[i] = OuterJoin(parts[i]);
				}
			}
			return string.Join(" union ", parts) + orderBy;
		}

		/// <summary>
		/// One SELECT with a comma FROM list and AND-ed conditions, whose (+) marks all name the
		/// same optional table.
		/// </summary>
		private static string OuterJoin(string select)
		{
			int from = FindTop(select, "from")[0];
			int where = FindTop(select, "where")[0];
			List<string> tables = Split(select.Substring(from + 4, where - from - 4), ",");
			List<string> joins = new List<string>();
			List<string> rest = new List<string>();
			string optional = null;
			foreach (string condition in Split(select.Substring(where + 5), "and"))
			{
				Match m = OuterColumn.Match(condition);
				if (m.Success)
				{
					string column = m.Groups[1].Value;
					optional = column.Substring(0, column.LastIndexOf('.'));
					joins.Add(OuterMark.Replace(condition, ""));
				}
				else
				{
					rest.Add(condition);
				}
			}
			string optionalEntry = null;
			List<string> others = new List<string>();
			foreach (string table in tables)
			{
				string[] words = table.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (optionalEntry == null && words[words.Length - 1].Equals(optional, StringComparison.OrdinalIgnoreCase))
				{
					optionalEntry = table;
				}
				else
				{
					others.Add(table);
				}
			}
			string result = select.Substring(0, from) + "from " + string.Join(" cross join ", others) + " left outer join " + optionalEntry + " on " + string.Join(" and ", joins);
			if (rest.Count > 0)
			{
				result += " where " + string.Join(" and ", rest);
			}
			return result;
		}

		/// <summary>
		/// Splits at the keyword (or ",") where it stands outside brackets and quotes.
		/// </summary>
		private static List<string> Split(string s, string keyword)
		{
			List<string> parts = new List<string>();
			int start = 0;
			foreach (int at in FindTop(s, keyword))
			{
				parts.Add(s.Substring(start, at - start).Trim());
				start = at + keyword.Length;
			}
			parts.Add(s.Substring(start).Trim());
			return parts;
		}

		private static List<int> FindTop(string s, string keyword)
		{
			List<int> found = new List<int>();
			int depth = 0;
			bool quoted = false;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\'')
				{
					quoted = !quoted;
				}
				else if (quoted)
				{
				}
				else if (c == '(')
				{
					depth++;
				}
				else if (c == ')')
				{
					depth--;
				}
				else if (depth == 0 && string.Compare(s, i, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) == 0
					&& (keyword == "," || ((i == 0 || !IsWordChar(s[i - 1])) && (i + keyword.Length == s.Length || !IsWordChar(s[i + keyword.Length])))))
				{
					found.Add(i);
				}
			}
			return found;
		}

		private static bool IsWordChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}
	}

	public class SQLBaseParameter
	{
		internal readonly OdbcParameter odbc;

		/// <summary>
		/// A NUL in a text value (a file read as text, e.g. a TX4 block) is sent as U+2400, which
		/// PostgreSQL text can hold; SQLBaseDataReader turns it back.
		/// </summary>
		public SQLBaseParameter(string parameterName, object value)
		{
			odbc = new OdbcParameter(parameterName, value is string ? ((string)value).Replace('\0', '\u2400') : value);
		}

		public DbType DbType
		{
			get { return odbc.DbType; }
			set { odbc.DbType = value; }
		}
	}

	public class SQLBaseParameterCollection
	{
		private readonly OdbcParameterCollection odbc;
		private readonly List<SQLBaseParameter> list = new List<SQLBaseParameter>();

		internal SQLBaseParameterCollection(OdbcParameterCollection odbc)
		{
			this.odbc = odbc;
		}

		public SQLBaseParameter this[int index]
		{
			get { return list[index]; }
		}

		public SQLBaseParameter Add(SQLBaseParameter parameter)
		{
			odbc.Add(parameter.odbc);
			list.Add(parameter);
			return parameter;
		}
	}
}
