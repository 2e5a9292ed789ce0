/*
 * A named group of INI values, kept in file order.
 */
using System;
using System.Collections.Generic;

namespace TextControl.Ini
{
    public class Section
    {
        public string name;
        public List<Value> values = new List<Value>();

        /// <summary>
        /// Returns the first value whose name matches the argument exactly and case-sensitively, or
        /// null when there is none.
        /// </summary>
        public Value GetValue(string name)
        {
            Value value = null;

            foreach (Value current in values)
            {
                if (current.name.Equals(name))
                {
                    value = current;
                    break;
                }
            }

            return value;
        }
    }
}
