using TX = TXTextControl;

namespace TextControl.TPREdit.Print
{
    // Verweis auf ein TextField im Template,
    // das in der Design-Zeile liegt
    internal class FieldList
    {
        public TX.TextField textField;
        public int designLine;  // in Design-Zeile
        public int realStart;   // in Template-Zeile
        public bool removed = false;

        /// <summary>
        /// realStart is left at 0 and removed at false until the print code sets them.
        /// </summary>
        public FieldList(TX.TextField textField, int designLine)
        {
            this.textField = textField;
            this.designLine = designLine;
        }
    }
}
