namespace TextControl.TPREdit.Config
{
    /// <summary>
    /// Berichts-Tabellenverhalten
    /// </summary>
    public enum TableMode
    {
        /// <summary>
        /// Member order matters if these values are persisted as integers; insert new modes at the
        /// end.
        /// </summary>
        Dynamic,    // Tabellen werden in Abhängigkeit der Datenlänge erweitert/ verkleinert
        Static,     // Tabellen haben eine fest definierte Länge
        Command     // Tabellen sind Befehlszeilen, die beim ausgeben ev. ausgeblendet werden
    }
}
