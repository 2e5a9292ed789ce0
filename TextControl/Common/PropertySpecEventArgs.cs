/*
 * Event data that pairs a PropertySpec with a value. The property is fixed when the object is
 * built, while the value can be replaced afterwards through the Value setter.
 */
using System;

namespace TextControl.Common
{
    /// <summary>
    /// Die Spezifikation der zu vermerkenden Eigenschaften
    /// </summary>
    public class PropertySpecEventArgs : EventArgs
    {
        private PropertySpec property;
        private object val;
        /// <summary>
        /// No argument is checked, so both the property and the value may be null.
        /// </summary>
        public PropertySpecEventArgs(PropertySpec property, object val)
        {
            this.property = property;
            this.val = val;
        }
        /// <summary>
        /// Property
        /// </summary>
        public PropertySpec Property
        {
            get
            {
                return property;
            }
        }
        /// <summary>
        /// Wert
        /// </summary>
        public object Value
        {
            get
            {
                return val;
            }
            set
            {
                val = value;
            }
        }
    }
}
