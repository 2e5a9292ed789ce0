namespace TextControl.TPREdit.Config
{
    /// <summary>
    /// TPREdit Startmodi
    /// </summary>
    public enum StartMode
    {
        /// <summary>
        /// Values are fixed so a mode stored or passed as a number keeps its meaning.
        /// </summary>
        Preview = 0,
        Edit = 1,
        Print = 2
    }
}
