/*
 * Writes the logger name without its first dot-separated segment.
 */
using System.IO;
using log4net.Core;
using log4net.Layout.Pattern;

namespace TextControl.Common
{
    public class LoggerPatternConverter : PatternLayoutConverter
    {
        protected override void Convert(TextWriter textWriter, LoggingEvent loggingEvent)
        {
            // TextControl.Ini.File becomes Ini.File; a name without a dot gives IndexOf -1, so the
            // whole name is kept.
            string loggerName = loggingEvent.LoggerName.Substring(loggingEvent.LoggerName.IndexOf(".") + 1);
            textWriter.Write(loggerName);
        }
    }
}
