// Stand-in for the database provider's SQLBaseDataReader (namespace Gupta.SQLBase.Data): written
// from the callers in this repo; not the vendor's code. It reads through an OdbcDataReader.
using System;
using System.Data.Odbc;
using System.Text;

namespace Gupta.SQLBase.Data
{
	/// <summary>
	/// Long text columns (PostgreSQL text) come as char[], as the callers expect of LONG VARCHAR;
	/// GetBytes gives their Windows-1252 bytes. PostgreSQL text holds no NUL, so NUL is kept there
	/// as U+2400 (see SQLBaseParameter) and turned back here.
	/// </summary>
	public class SQLBaseDataReader : IDisposable
	{
		private static readonly Encoding LongEncoding = Encoding.GetEncoding(1252);
		private readonly OdbcDataReader odbc;

		internal SQLBaseDataReader(OdbcDataReader odbc)
		{
			this.odbc = odbc;
		}

		public object this[string name]
		{
			get { return GetValue(odbc.GetOrdinal(name)); }
		}

		public int FieldCount
		{
			get { return odbc.FieldCount; }
		}

		public bool Read()
		{
			return odbc.Read();
		}

		public void Close()
		{
			odbc.Close();
		}

		public void Dispose()
		{
			odbc.Dispose();
		}

		public long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			byte[] data = LongEncoding.GetBytes(Convert.ToString(odbc.GetValue(ordinal)).Replace('\u2400', '\0'));
			if (buffer == null)
			{
				return data.Length;
			}
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			Array.Copy(data, dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public DateTime GetDateTime(int ordinal)
		{
			return odbc.GetDateTime(ordinal);
		}

		public short GetInt16(int ordinal)
		{
			return odbc.GetInt16(ordinal);
		}

		public int GetInt32(int ordinal)
		{
			return odbc.GetInt32(ordinal);
		}

		public string GetString(int ordinal)
		{
			return odbc.GetString(ordinal);
		}

		public object GetValue(int ordinal)
		{
			object value = odbc.GetValue(ordinal);
			if (IsLong(ordinal) && value is string)
			{
				return ((string)value).Replace('\u2400', '\0').ToCharArray();
			}
			return value;
		}

		public string GetName(int ordinal)
		{
			return odbc.GetName(ordinal);
		}

		public Type GetFieldType(int ordinal)
		{
			return IsLong(ordinal) ? typeof(char[]) : odbc.GetFieldType(ordinal);
		}

		public bool IsDBNull(int ordinal)
		{
			return odbc.IsDBNull(ordinal);
		}

		/// <summary>
		/// The server's type name of the column, e.g. "text" or "int4".
		/// </summary>
		public object GetDataTypeID(int ordinal)
		{
			return odbc.GetDataTypeName(ordinal);
		}

		private bool IsLong(int ordinal)
		{
			return odbc.GetDataTypeName(ordinal).Equals("text", StringComparison.OrdinalIgnoreCase);
		}
	}
}
