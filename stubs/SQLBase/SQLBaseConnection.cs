// Stand-in for the database provider's SQLBaseConnection and SQLBaseTransaction (namespace
// Gupta.SQLBase.Data): written from the callers in this repo; not the vendor's code. It hands on
// to System.Data.Odbc, so the database is reached through an ODBC data source.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;

namespace Gupta.SQLBase.Data
{
	/// <summary>
	/// Connection to the database named by the connect string "DataSource=NAME;..." (as built by
	/// RuntimeConfig.GetSQLBaseConnect). NAME is used as the ODBC data source name; UserId and
	/// Password are passed on, ServerName and Host are ignored (the data source says where the
	/// server is).
	/// </summary>
	public class SQLBaseConnection : IDisposable
	{
		internal readonly OdbcConnection odbc = new OdbcConnection();
		/// <summary>
		/// Open transaction; commands without their own Transaction run in it.
		/// </summary>
		internal SQLBaseTransaction transaction;

		public SQLBaseConnection()
		{
		}

		public SQLBaseConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public string ConnectionString { get; set; }

		public ConnectionState State
		{
			get { return odbc.State; }
		}

		public void Open()
		{
			DbConnectionStringBuilder given = new DbConnectionStringBuilder();
			given.ConnectionString = ConnectionString ?? "";
			OdbcConnectionStringBuilder target = new OdbcConnectionStringBuilder();
			foreach (string key in given.Keys)
			{
				string value = Convert.ToString(given[key]);
				switch (key.Replace(" ", "").ToLowerInvariant())
				{
					case "datasource":
						target.Dsn = value;
						break;
					case "userid":
						target["UID"] = value;
						break;
					case "password":
						target["PWD"] = value;
						break;
				}
			}
			odbc.ConnectionString = target.ConnectionString;
			odbc.Open();
		}

		public void Close()
		{
			transaction = null;
			odbc.Close();
		}

		public SQLBaseTransaction BeginTransaction()
		{
			transaction = new SQLBaseTransaction(this, odbc.BeginTransaction());
			return transaction;
		}

		public SQLBaseCommand CreateCommand()
		{
			return new SQLBaseCommand(null, this);
		}

		public void Dispose()
		{
			transaction = null;
			odbc.Dispose();
		}
	}

	public class SQLBaseTransaction
	{
		private readonly SQLBaseConnection connection;
		internal readonly OdbcTransaction odbc;

		internal SQLBaseTransaction(SQLBaseConnection connection, OdbcTransaction odbc)
		{
			this.connection = connection;
			this.odbc = odbc;
		}

		public void Commit()
		{
			odbc.Commit();
			End();
		}

		public void Rollback()
		{
			odbc.Rollback();
			End();
		}

		private void End()
		{
			if (connection.transaction == this)
			{
				connection.transaction = null;
			}
		}
	}
}
