namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Verhalten von Feldern in Abhängigkeit ihrer Formatierung, des Inhaltes sowie
    /// des TPRE-Bearbeitungsmodis
    /// </summary>
	public enum FieldModeType
	{
		/// <summary>
		/// Decides how a field is rendered, from full value replacement to line removal.
		/// </summary>
		eFieldFull,                             // Ersetzung des Wertes
        eFieldEmpty,                            // Schreibe Leerzeichen
		eFieldEmptyBGV,                         // Schreibe ___, Feld Bold
		eFieldEmptyBGN,                         // Schreibe ___, Feld not Bold
		eFieldLineDelete,                       // Lösche Zeilen ohne Wert
		eFieldNoDelete                          // Ausdruck ohne Feld
	}
}
