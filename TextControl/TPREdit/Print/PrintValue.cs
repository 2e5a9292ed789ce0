namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Value class to hold the desctiption of Fields.
    /// </summary>
    public class PrintValue
    {
        /// <summary>
        /// name of the field
        /// </summary>
        private string name;
        /// <summary>
        /// type of the field
        /// </summary>
        private string type;
        /// <summary>
        /// value of the field
        /// </summary>
        private object value;

        /// <summary>
        /// Constructor of the PrintValue.
        /// </summary>
        /// <param name="name">the name of the field</param>
        /// <param name="type">the type of the field</param>
        /// <param name="value">the value of the field</param>
        public PrintValue(string name, string type, object value)
        {
            // Stores the arguments as given, with no checks, so any of them may be null.
            this.name = name;
            this.type = type;
            this.value = value;
        }

        /// <summary>
        /// gets or sets the name of the field.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// gets or sets type of the field.
        /// </summary>
        public string Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// gets or sets value of the field.
        /// </summary>
        public object Value
        {
            get
            {
                return this.value;
            }

            set
            {
                // Here value is the setter argument; the field is reached through this.value.
                this.value = value;
            }
        }
    }
}
