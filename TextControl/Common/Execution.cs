/*
 * Exposes a static log4net logger keyed to the Execution type, looked up from LogManager on every
 * read.
 */
namespace TextControl.Common
{
    using log4net;


    public abstract class Execution
    {
        /// <summary>
        /// Logger for executions
        /// </summary>
        public static ILog LOGGER
        {
            get { return LogManager.GetLogger(typeof(Execution)); }
        }
    }
}
