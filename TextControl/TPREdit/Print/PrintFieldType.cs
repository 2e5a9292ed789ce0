namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Felder für den Ausdruck, angeordnet nach Typen
    /// </summary>
	public enum PrintFieldType
    { 
        /// <summary>
        /// Groups print fields by their origin; appending keeps existing numeric values unchanged.
        /// </summary>
        Report,
        Config,
        RelationControl,
        Internal,
    }
}
