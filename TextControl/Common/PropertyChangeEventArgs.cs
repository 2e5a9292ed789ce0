namespace TextControl.Common
{
    using System;


    /// <summary>
    /// Carries one property change to handlers. Property is fixed at construction, while NewValue,
    /// OldValue and Cancel stay writable so a handler can alter them.
    /// </summary>
    public class PropertyChangeEventArgs : EventArgs
    {
        private PropertySpec property;
        private Object newVal;
        private Object oldVal;
        private bool cancel;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="property">Name of property</param>
        /// <param name="newVal">New value</param>
        /// <param name="oldVal">Old value</param>
        public PropertyChangeEventArgs(PropertySpec property, object newVal, object oldVal)
        {
            this.property = property;
            this.newVal = newVal;
            this.oldVal = oldVal;
            // Cancel starts false; a handler sets it to request that the update is dropped.
            this.cancel = false;
        }

        /// <summary>
        /// Property
        /// </summary>
        public PropertySpec Property
        {
            get { return property; }
        }

        /// <summary>
        /// New value
        /// </summary>
        public Object NewValue
        {
            get { return newVal; }
            set { newVal = value; }
        }

        /// <summary>
        /// Old value
        /// </summary>
        public Object OldValue
        {
            get { return oldVal; }
            set { oldVal = value; }
        }

        /// <summary>
        /// Cancel update value
        /// </summary>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
    }
}
