namespace TextControl.TPREdit.Config
{
    /// <summary>
    /// TPREdit Bearbeitungsmodi
    /// </summary>
    public enum EditMode
    {
        /// <summary>
        /// Explicit values make these modes stable as stored integers; -1 marks an unresolved mode.
        /// </summary>
        Unbekannt = -1,
        Anwender = 0,                       // Bearbeiten von Werten
        Systemverwalter = 1,                // Bearbeiten von Text
        Entwickler = 2                      // Definieren von Berichten
	}
}
