/*
 * Holds a shared static encoding name for the External namespace.
 */
namespace TextControl.External
{
    class Global
    {

        public static readonly string ENCODING = "Windows-1252";
    }
}
