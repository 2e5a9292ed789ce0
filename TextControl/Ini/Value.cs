/*
 * One name/value pair of a section; the reader trims both parts.
 */
namespace TextControl.Ini
{
    public class Value
    {
        public string name;
        public string value;
    }
}
