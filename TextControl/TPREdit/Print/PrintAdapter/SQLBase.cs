using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using TextControl.Common;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit.Print.PrintAdapter
{
    /// <summary>
    /// Hilfsklasse zum Lesen der zu druckenden Datenbankdaten
    /// </summary>
    public class SQLBase : AbstractPrintAdapter
    {

        /// <summary>
        /// Logger shared by all instances of this adapter.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(SQLBase));

        /// <summary>
        /// Opened lazily by ReadCount or Open. The transaction begun right after opening stays open
        /// until Close commits it.
        /// </summary>
        private Gupta.SQLBase.Data.SQLBaseConnection sqlconnect = null;
        private Gupta.SQLBase.Data.SQLBaseTransaction sqltransaction = null;
        private Gupta.SQLBase.Data.SQLBaseCommand command = null;
        private Gupta.SQLBase.Data.SQLBaseDataReader reader = null;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="runtimeConfig">zu verwendente Konfigurtion</param>
        /// <param name="columns">Datenspalten des Datensatzes</param>
        /// <exception cref="TPREditRuntimeException"> wird geworfen falls ein Fehler beim Lesen des TPR auftritt </exception>
        public SQLBase(RuntimeConfig runtimeConfig, List<string> columns)
        {
            LOGGER.InfoFormat("Adapter angelegt für: {0}", runtimeConfig.GetSQLBaseConnect());

            this.runtimeConfig = runtimeConfig;
            this.columns = columns;
        }

        /// <summary>
        /// Datensätze im Ergebnisset ermitteln
        /// </summary>
        /// <returns> Anzahl der gefundenen Datensätzr</returns>
        /// <exception cref="TPREditRuntimeException"> wird geworfen falls ein Fehler beim Lesen des TPR auftritt </exception>
        public override int ReadCount()
        {
            int count = 0;

            // Verbindung öffnen falls notwendig
            if(sqlconnect == null)
            {
                LOGGER.DebugFormat("SQLBase Verbindung erstellen für: {0}", runtimeConfig.GetSQLBaseConnect());

                sqlconnect = new Gupta.SQLBase.Data.SQLBaseConnection();
                sqlconnect.ConnectionString = runtimeConfig.GetSQLBaseConnect();
                sqlconnect.Open();
                // The transaction starts as soon as the connection opens and is committed only in
                // Close.
                sqltransaction = sqlconnect.BeginTransaction();

                LOGGER.DebugFormat("SQLBase Verbindung geöffnet: {0}", sqlconnect.State);
            }
            
            // wenn geöffnet dann Daten holen ansonsten Anzahl 0 zurückgeben
            if (sqlconnect.State == ConnectionState.Open)
            {
                string countQuery = BuildPrintCountSql();
                Gupta.SQLBase.Data.SQLBaseCommand sqlbCommand = sqlconnect.CreateCommand();
                sqlbCommand.CommandText = countQuery;

                // The provider may return the count as a long or decimal, so it is converted.
                count = Convert.ToInt32(sqlbCommand.ExecuteScalar());
                sqlbCommand.Dispose();
            }

            LOGGER.InfoFormat("Anzahl Zeilen gefunden: {0}", count);
            return count;
        }


        /// <summary>
        /// Hauptquery zum holen der Datensätze ausführen
        /// </summary>
        /// <exception cref="TPREditRuntimeException"> wird geworfen falls ein Fehler beim Lesen des TPR auftritt </exception>
        public override void Open()
        {
            // falls schon offene Datensätze vorhanden sind dann abräumen
            if (reader != null)
            {
                LOGGER.DebugFormat("Offenen Select verwerfen.");

                reader.Close();
                reader = null;
            }

            // das offen Statement verwerfen
            if(command != null)
            {
                LOGGER.DebugFormat("Offenes Statement verwerfen.");

                command.Dispose();
                command = null;
            }

            // Verbindung öffnen falls notwendig
            if (sqlconnect == null)
            {
                LOGGER.DebugFormat("SQLBase Verbindung erstellen für: {0}", runtimeConfig.GetSQLBaseConnect());

                sqlconnect = new Gupta.SQLBase.Data.SQLBaseConnection(runtimeConfig.GetSQLBaseConnect());
                sqlconnect.Open();
                sqltransaction = sqlconnect.BeginTransaction();

                LOGGER.DebugFormat("SQLBase Verbindung geöffnet: {0}", sqlconnect.State);
            }
            
            // wenn geöffnet dann Daten holen
            if (sqlconnect.State == ConnectionState.Open)
            {
                string query = BuildPrintSql();

                command = sqlconnect.CreateCommand();
                command.CommandText = query;

                reader = command.ExecuteReader();
            }

            LOGGER.InfoFormat("Adapter geöffnet für: {0}", runtimeConfig.GetSQLBaseConnect());
        }


        /// <summary>
        /// Same lookup as in the ODBC adapter. It returns 0 when the field, its source or the value
        /// is missing, and a non-null value must be a boxed int.
        /// </summary>
        private int GetIntFieldValue(string name, long datenart)
        {
            int retval = 0;
            object value = null;

            Field field = runtimeConfig.config.GetField(name);
            if (field != null)
            {
                Source source = field.GetSource(datenart);
                if (source != null) {
                    value = GetFieldValue(source.column);
                }
            }
            if (value != null) {
                retval = (int)value;
            }

            return retval;
        }


        /// <summary>
        /// der nächste Datenatz
        /// </summary>
        /// <returns> true wenn es einen Datensatz gibt sonst false </returns>
        /// <exception cref="TPREditRuntimeException"> wird geworfen falls ein Fehler beim Lesen des TPR auftritt </exception>
        public override bool Read()
        {
            // Both collections are cleared first, so after the last row Read returns false with no
            // leftover values or supplements.
            this.printValues.Clear();
            this.supplements.Clear();

            if (reader != null)
            {
                if (reader.Read())
                {
                    LOGGER.DebugFormat("Datensatz lesen für: {0}", runtimeConfig.GetSQLBaseConnect());

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string fieldName = reader.GetName(i).ToLower();
                        string fieldType = reader.GetFieldType(i).FullName;

                        object value = null;
                        // Uses GetValue so that char[] columns arrive as strings and DBNull
                        // arrives as null.
                        value = GetValue(reader, i);

                        LOGGER.DebugFormat("FIELD: {0} - {1} - {2} - {3}", i, fieldName, fieldType, value);

                        printValues.Add(new PrintValue(fieldName, fieldType, value));
                    }

                    // The record type column must be present and hold an int. If it is null, the
                    // unboxing cast throws NullReferenceException.
                    int datenart = (int)GetFieldValue("i_druck_datenart");
                    if (runtimeConfig.config.supplementDatenArt.Contains(datenart))
                    {
                        // ACHTUNG einzelne Positionen können manchmal auch negative Steuerschlüsselwerte haben NICHT .fasten !!!
                        int projNummer = Math.Abs(GetIntFieldValue("SysProjNummer", datenart));

                        int lvsNummer = Math.Abs(GetIntFieldValue("SysLvsNummer", datenart));
                        int titNummer = Math.Abs(GetIntFieldValue("SysTitNummer", datenart));
                        int lpoNummer = Math.Abs(GetIntFieldValue("SysLpoNummer", datenart));

                        // Supplements are loaded only when both project and bill numbers are
                        // non-zero. Section and item may be 0.
                        if ((lvsNummer != 0) && (projNummer != 0))
                        {
                            ReadSupplements(projNummer, lvsNummer, titNummer, lpoNummer);
                        }
                    }
                }
            }

            return printValues.Count > 0;
        }


        /// <summary>
        /// holt wert mit explizitem cast da SQLBase die char[] Werte nicht mit hinzunimmt
        /// </summary>
        /// <param name="reader"> SQLBase Datareader</param>
        /// <param name="fieldIndex"> Index des zu holenden Wertes</param>
        /// <returns> Value aus der Zeile</returns>
        private object GetValue(Gupta.SQLBase.Data.SQLBaseDataReader reader, int fieldIndex)
        {
            // DBNull is mapped to null first, and char[] is converted next. For example, the char
            // array {'A','B'} becomes "AB". Every other type is returned unchanged.
            object value = reader.GetValue(fieldIndex);
            if (value is System.DBNull) value = null;
            if (value is char[]) value = new string((char[])value);
            return value;
        }


        /// <summary>
        /// die zum Projekt gehörenden Zusatzausschreibungen holen und in diese Collection schreiben
        /// </summary>
        /// <param name="projNummer"> Projektnummer </param>
        /// <param name="lvsNummer"> LV-Nummer </param>
        /// <param name="titNummer"> Tittelnummer </param>
        /// <param name="lpoNummer"> Positionsnummer </param>
        private void ReadSupplements(int projNummer, int lvsNummer, int titNummer, int lpoNummer)
        {

            // These locals shadow the fields, so the main reader stays on its current row while
            // this query runs inside the same connection and transaction.
            Gupta.SQLBase.Data.SQLBaseCommand command = null;
            Gupta.SQLBase.Data.SQLBaseDataReader reader = null;

            string query = BuildSupplementSql(projNummer, lvsNummer, titNummer, lpoNummer);

            try {
                if (sqlconnect.State == ConnectionState.Open)
                {
                    command = sqlconnect.CreateCommand();
                    command.CommandText = query;

                    reader = command.ExecuteReader();

                    while (reader.Read())
                    {
                        Supplement supplement = new Supplement();

                        // The columns are read by position: 0 name, 1 text before, 2 text, 3 text
                        // after. Unlike the ODBC adapter, NULL stays null here rather than
                        // becoming an empty string. A column that is neither text nor char[] makes
                        // the string cast throw.
                        supplement.Name = (string)GetValue(reader, 0);
                        supplement.Text = (string)GetValue(reader, 2);
                        supplement.TextBefore = (string)GetValue(reader, 1);
                        supplement.TextAfter = (string)GetValue(reader, 3);

                        supplements.Add(supplement);
                    }
                }
            }
            finally
            {
                // The finally block releases the reader and command even when the query or a read
                // throws.
                if (reader != null)
                {
                    reader.Close();
                }

                if (command != null)
                {
                    command.Dispose();
                }
            }
        }



        /// <summary>
        /// Verbindung schließen
        /// </summary>
        public override void Close()
        {
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
                reader = null;
            }

            if (command != null)
            {
                command.Dispose();
                command = null;
            }

            if(sqlconnect != null)
            {
                // The commit and close happen only when the connection is not Closed or Broken;
                // the connection is released in any case, so a later Open or ReadCount connects anew.
                if ((sqlconnect.State != System.Data.ConnectionState.Closed) && (sqlconnect.State != System.Data.ConnectionState.Broken))
                {
                    // The commit ends the transaction opened together with the connection. It must
                    // run before Close.
                    if(sqltransaction != null)
                    {
                        sqltransaction.Commit();
                        sqltransaction = null;
                    }

                    sqlconnect.Close();

                    LOGGER.InfoFormat("Adapter geschlossen für: {0}", runtimeConfig.GetSQLBaseConnect());
                }
                sqlconnect.Dispose();
                sqlconnect = null;
            }
            
        }
    }
}
