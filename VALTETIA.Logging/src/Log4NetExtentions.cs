/*
 * Adds Trace-level logging to log4net ILog loggers as extension methods. The one-argument overload
 * forwards with a null exception.
 */
using System;
using System.Reflection;
using log4net;
using log4net.Core;

namespace VALTETIA.Logging
{
    public static class Log4NetExtentions
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void Trace(this ILog log, string message, Exception exception)
        {
            // Passing this class as the stack boundary type makes log4net report the code that
            // called Trace as the log location.
            log.Logger.Log(MethodBase.GetCurrentMethod().DeclaringType, Level.Trace, message, exception);
        }

        public static void Trace(this ILog log, string message)
        {
            Trace(log, message, null);
        }
    }
}
