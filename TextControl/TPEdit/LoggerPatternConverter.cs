/*
 * Log pattern converter that writes the logger name without its first dot-separated part.
 */
using System;
using log4net.Layout.Pattern;
using System.IO;
using log4net.Core;

namespace TextControl.TPEdit
{
    public class LoggerPatternConverter : PatternLayoutConverter
    {
        protected override void Convert(TextWriter writer, LoggingEvent loggingEvent)
        {
            // "A.B.C" becomes "B.C". With no dot, IndexOf gives -1, so the whole name is kept.
            string loggerName = loggingEvent.LoggerName.Substring(loggingEvent.LoggerName.IndexOf(".") + 1);

            writer.Write(loggerName);
        }
    }
}
