using System;

namespace TextControl.TPREdit.Xml
{
    /// <summary>
    /// Serialized with report files; keep member names and order stable.
    /// </summary>
    [Serializable]
    public enum FieldFormat
	{
		Unbekannt,
		Text,
		Langtext,                           // Druckt mehrzeiligen Text als einen Abschnitt. Nur letzte Zeile ist Fußgesteuert
        Zahl,
        Ganzzahl,
        Datum,
        Titelebene,
        ExternesBild
	}
}
