using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Class to Manage a template controls usage to stay informed about the print progress.
    /// </summary>
    public class ControlUsage
    {
        /// <summary>
        /// the refferenced control
        /// </summary>
        public Control control;

        /// <summary>
        /// the page number when last time used
        /// </summary>
        public int page;

        /// <summary>
        /// the line number when last time used
        /// </summary>
        public int line;

        /// <summary>
        /// the datarow number when last time used
        /// </summary>
        public int dataset;

        /// <summary>
        /// comment
        /// </summary>
        public string comment;

        /// <summary>
        /// constructor with initializer
        /// </summary>
        public ControlUsage(Control control, int page, int line, int dataset, string comment)
        {
            // The references are stored as given, so changes to the control are seen through this
            // record. Each use overwrites page, line and dataset.
            this.control = control;
            this.page = page;
            this.line = line;
            this.dataset = dataset;
            this.comment = comment;
        }
    }
}
