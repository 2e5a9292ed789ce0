/*
 * Serves one print record at a time as a list of named, typed values plus a list of supplements,
 * and builds the SQL that reads print rows and supplements from the database. Subclasses implement
 * Open, Read, ReadCount and Close, and each Read is expected to refill printValues and
 * supplements, so the field accessors here always see the current record. The SQL builders read
 * runtimeConfig, and BuildPrintSql also reads columns; both start as null here and must be set
 * before those builders run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TextControl.Common;
using TextControl.TPREdit.Config;
using log4net;

#pragma warning disable 1591

namespace TextControl.TPREdit.Print.PrintAdapter { 
    public abstract class AbstractPrintAdapter : IPrintAdapter {
		
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(AbstractPrintAdapter));

		/// <summary>
		/// Holds the current record's fields in order. A field index is a position in this list, so
		/// it is only valid until the next Read refills the list.
		/// </summary>
		public List<PrintValue> printValues = new List<PrintValue>();
		public List<Supplement> supplements = new List<Supplement>();

        protected RuntimeConfig runtimeConfig = null;
        protected List<string> columns = null;

        protected AbstractPrintAdapter() {
        }

        public abstract void Close();

        public abstract void Open();

        public int GetFieldCount() {
            return printValues.Count;
        }	
         
        /// <summary>
        /// An index outside the list throws ArgumentOutOfRangeException from the list indexer; only
        /// the name lookup reports a miss with -1.
        /// </summary>
        public string GetFieldName(int fieldIndex) {
			return printValues[fieldIndex].Name;
		}

        public object GetFieldValue(int fieldIndex) {
			return printValues[fieldIndex].Value;
		}

        public string GetFieldType(int fieldIndex) {
			return printValues[fieldIndex].Type;
		}

        /// <summary>
        /// Linear, case-sensitive search in which the first match wins when names repeat. Returns
        /// -1 when nothing matches, and a null fieldName throws because Equals is called on it.
        /// </summary>
        public int GetFieldIndex(string fieldName) {
			int index = -1;
			for (int i = 0; i < printValues.Count; i++) {
				if (fieldName.Equals(printValues[i].Name)) {
					index = i;
					break;
				}
			}
			return index;
		}

        /// <summary>
        /// Returns null both for a missing name and for a field whose value is null; use
        /// GetFieldIndex to tell these apart.
        /// </summary>
        public object GetFieldValue(string fieldName) {
			object value = null;
			int index = GetFieldIndex(fieldName);
			if (index >= 0) {
				value = GetFieldValue(index);
			}
			return value;
		}

        /// <summary>
        /// Returns the live list rather than a copy, so its contents change when the next Read
        /// clears and refills it.
        /// </summary>
        public List<Supplement> GetSupplements() {
            return this.supplements;
        }

        public abstract bool Read();
        public abstract int ReadCount();

        /// <summary>
        /// Placeholder {0} takes the table suffix and {1} the pid. For example, pid 42 gives
        /// "te_druck42" in dynamic mode and "te_druck" in static mode. Rows with a negative
        /// i_druck_lfd are excluded, matching BuildPrintSql.
        /// </summary>
        protected String BuildPrintCountSql() {
			bool dynamicTable = false;
			int pid = runtimeConfig.pid;
      StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append("SELECT COUNT(*)");
			sqlBuilder.Append(" FROM te_druck{0}");
			// No ORDER BY: a count has no rows to order, and servers that follow the SQL standard
			// refuse one on a column that is not aggregated.
			sqlBuilder.Append(" WHERE i_druck_pid = {1} AND i_druck_lfd >= 0");
			String sql = sqlBuilder.ToString();
			// Welche Tabelle verwenden: statisch TE_DRUCK oder dynamisch TE_DRUCK_<pid>
			switch (runtimeConfig.config.tableMode) {
				case TableMode.Dynamic:
					dynamicTable = true;
					break;
				case TableMode.Static:
					dynamicTable = false;
					break;
				case TableMode.Command:
					dynamicTable = runtimeConfig.commandLine.dynamicTable;
					break;
			}
			sql = string.Format(sql, dynamicTable ? pid.ToString() : "", pid.ToString());
			LOGGER.DebugFormat("SQLSelect: {0}", sql);

			return sql;
		}	

    /// <summary>
    /// With a column list, i_druck_datenart always comes first, and any copy of it in the list is
    /// skipped case-insensitively. The other columns are appended in list order. For example,
    /// ["a","I_DRUCK_DATENART","b"] gives "SELECT i_druck_datenart, a, b". A null or empty list
    /// selects every column.
    /// </summary>
    protected String BuildPrintSql() {
			bool dynamicTable = false;
			int pid = runtimeConfig.pid;
			// sql für Ausgabe erstellen (ggf. nur gewünschte Spalten)
      StringBuilder sqlBuilder = new StringBuilder();
			if (columns != null && columns.Count > 0) {
				sqlBuilder.Append("SELECT i_druck_datenart");
				foreach(string column in columns) {
					if (!column.ToLower().Equals("i_druck_datenart")) {
						sqlBuilder.Append(", ");
						sqlBuilder.Append(column);
					}
				}
			} else {
				sqlBuilder.Append("SELECT *");
			}
			sqlBuilder.Append(" FROM te_druck{0}");
			sqlBuilder.Append(" WHERE i_druck_pid = {1} AND i_druck_lfd >= 0");
			// Ordering by i_druck_lfd delivers the rows in their sequence order.
			sqlBuilder.Append(" ORDER BY i_druck_lfd");
			String sql = sqlBuilder.ToString();
			// Welche Tabelle verwenden: statisch TE_DRUCK oder dynamisch TE_DRUCK_<pid>
			switch (runtimeConfig.config.tableMode) {
				case TableMode.Dynamic:
					dynamicTable = true;
					break;
				case TableMode.Static:
					dynamicTable = false;
					break;
				case TableMode.Command:
					dynamicTable = runtimeConfig.commandLine.dynamicTable;
					break;
			}
			sql = String.Format(sql, dynamicTable ? pid.ToString() : "", pid.ToString());
			LOGGER.DebugFormat("SQLSelect: {0}", sql);

			return sql;
		}

    /// <summary>
    /// Fills the four key values into the WHERE clause in order. For example, (1,2,3,4) yields
    /// "k_i_proj_nummer = 1 AND k_i_lvs_nummer = 2 AND k_i_tit_nummer = 3 AND k_i_lpo_nummer = 4".
    /// </summary>
    protected static String BuildSupplementSql(int projNummer, int lvsNummer, int titNummer, int lpoNummer) {
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append("SELECT c_terg_kenn, c_terg_vor, l_terg_haupt, c_terg_nach");
			sqlBuilder.Append(" FROM pe_terg");
			sqlBuilder.Append(" WHERE k_i_proj_nummer = {0}");
			sqlBuilder.Append(" AND k_i_lvs_nummer = {1}");
			sqlBuilder.Append(" AND k_i_tit_nummer = {2}");
			sqlBuilder.Append(" AND k_i_lpo_nummer = {3}");
			String sql = sqlBuilder.ToString();
			sql = String.Format(sql, projNummer, lvsNummer, titNummer, lpoNummer);
			LOGGER.DebugFormat("SQLSelect: {0}", sql);
			return sql;
		}
	}
}
