/*
 * Holds one parsed INI section as a name plus its entries in order; GetValue scans the list from
 * the start and returns the first entry whose name matches exactly, case included, or null when no
 * entry matches.
 */
using System.Collections.Generic;

namespace TextControl.Ini
{
    public class Value
    {
        public string name;
        public string value;
    }

    public class Section
    {
        public string name;
        public List<Value> values = new List<Value>();

        public Value GetValue(string name)
        {
            Value foundValue = null;
            foreach (Value value in values)
            {
                if (value.name.Equals(name))
                {
                    foundValue = value;
                    break;
                }
            }
            return foundValue;
        }
    }
}
