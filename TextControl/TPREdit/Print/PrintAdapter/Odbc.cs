using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using TextControl.Common;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit.Print.PrintAdapter
{
    /// <summary>
    /// Hilfsklasse zum Lesen der zu druckenden Datenbankdaten
    /// </summary>
    public class Odbc : AbstractPrintAdapter
    {

        /// <summary>
        /// Logger shared by all instances of this adapter.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(Odbc));


        /// <summary>
        /// Opened lazily by whichever of ReadCount or Open runs first, then reused by both and by
        /// ReadSupplements. Only Close releases it.
        /// </summary>
        private OdbcConnection odbc = null;
        /// <summary>
        /// Command and reader of the main print query. They live from Open until the next Open or
        /// Close, so Read can step through the rows.
        /// </summary>
        private OdbcCommand command = null;
        private OdbcDataReader reader = null;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="runtimeConfig">zu verwendente Konfigurtion</param>
        /// <param name="columns">Datenspalten des Datensatzes</param>
        /// <exception cref="TPREditRuntimeException"> wird geworfen falls ein Fehler beim Lesen des TPR auftritt </exception>
        public Odbc(RuntimeConfig runtimeConfig, List<string> columns)
        {
            LOGGER.InfoFormat("Adapter angelegt für: {0}", runtimeConfig.GetOdbcConnect());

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
            if (odbc == null)
            {
                LOGGER.DebugFormat("ODBC Verbindung erstellen für: {0}", runtimeConfig.GetOdbcConnect());

                odbc = new OdbcConnection(runtimeConfig.GetOdbcConnect());
                odbc.Open();

                LOGGER.DebugFormat("ODBC Verbindung geöffnet: {0}", odbc.State);
            }
            
            // wenn geöffnet dann Daten holen ansonsten Anzahl 0 zurückgeben
            if (odbc.State == ConnectionState.Open)
            {
                string countQuery = BuildPrintCountSql();
                OdbcCommand odbcCommand = odbc.CreateCommand();
                odbcCommand.CommandText = countQuery;

                // The driver may return the count as a long or decimal, so it is converted.
                count = Convert.ToInt32(odbcCommand.ExecuteScalar());
                // Only this short-lived count command is disposed here. The main command and
                // reader are not touched.
                odbcCommand.Dispose();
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
            if (command != null)
            {
                LOGGER.DebugFormat("Offenes Statement verwerfen.");

                command.Dispose();
                command = null;
            }

            // Verbindung öffnen falls notwendig
            if (odbc == null)
            {
                LOGGER.DebugFormat("ODBC Verbindung erstellen für: {0}", runtimeConfig.GetOdbcConnect());

                odbc = new OdbcConnection(runtimeConfig.GetOdbcConnect());
                odbc.Open();

                LOGGER.DebugFormat("ODBC Verbindung geöffnet: {0}", odbc.State);
            }
            
            // wenn geöffnet dann Daten holen
            if (odbc.State == ConnectionState.Open)
            {
                string query = BuildPrintSql();

                command = odbc.CreateCommand();
                command.CommandText = query;

                reader = command.ExecuteReader();
            }

            LOGGER.InfoFormat("Adapter geöffnet für: {0}", runtimeConfig.GetOdbcConnect());
        }


        /// <summary>
        /// Looks up the configured source column of a logical field for this record type and reads
        /// it from the current row. It returns 0 when the field, its source or the value is
        /// missing. A non-null value must be a boxed int, otherwise the cast throws.
        /// </summary>
        private int GetIntFieldValue(string name, long datenart)
        {
            int retval = 0;
            object value = null;

            Field field = runtimeConfig.config.GetField(name);
            if (field != null)
            {
                Source source = field.GetSource(datenart);
                if (source != null)
                {
                    value = GetFieldValue(source.column);
                }
            }
            if (value != null)
            {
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
                    LOGGER.DebugFormat("Datensatz lesen für: {0}", runtimeConfig.GetOdbcConnect());

                    // Column names are lower-cased so that later lookups by name do not depend on
                    // how the driver cases them.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string fieldName = reader.GetName(i).ToLower();
                        string fieldType = reader.GetFieldType(i).FullName;

                        object value = null;
                        value = reader.GetValue(i);
                        // DBNull becomes null, so consumers only need to check for null.
                        if (value is System.DBNull) value = null;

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

            // True only if the row delivered at least one column.
            return printValues.Count > 0;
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

            // These locals shadow the fields, so the main reader stays positioned on the current
            // row while this second query runs on the same connection.
            OdbcCommand command = null;
            OdbcDataReader reader = null;

            string query = BuildSupplementSql(projNummer, lvsNummer, titNummer, lpoNummer);

            try {
                if (odbc.State == ConnectionState.Open)
                {
                    command = odbc.CreateCommand();
                    command.CommandText = query;

                    reader = command.ExecuteReader();

                    while (reader.Read())
                    {
                        Supplement supplement = new Supplement();

                        // The columns are read by position: 0 name, 1 text before, 2 text, 3 text
                        // after. NULL becomes an empty string.
                        supplement.Name = reader.IsDBNull(0) ? "" : reader.GetString(0);
                        supplement.Text = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        supplement.TextBefore = reader.IsDBNull(1) ? "" : reader.GetString(1);
                        supplement.TextAfter = reader.IsDBNull(3) ? "" : reader.GetString(3);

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

            if (odbc != null)
            {
                // A connection that is already Closed or Broken is not closed again, but it is
                // released too, so a later Open or ReadCount connects anew.
                if ((odbc.State != System.Data.ConnectionState.Closed) && (odbc.State != System.Data.ConnectionState.Broken))
                {
                    odbc.Close();

                    LOGGER.InfoFormat("Adapter geschlossen für: {0}", runtimeConfig.GetOdbcConnect());
                }
                odbc.Dispose();
                odbc = null;
            }

        }

    }
}
