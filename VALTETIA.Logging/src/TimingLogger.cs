/*
 * Measures how long a block of code takes, from construction until Dispose, then logs the elapsed
 * time at Info level. It is meant to be used in a using statement through Log.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using log4net;

namespace VALTETIA.Logging
{
    public class TimingLogger : IDisposable
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private Stopwatch timer;
        private string message;

        public TimingLogger(string message)
        {
            this.timer = Stopwatch.StartNew();
            this.message = message;
        }

        public void Dispose()
        {
            this.timer.Stop();
            // For example, "Load settings : 250 milliseconds". Each call to Dispose writes the
            // line again.
            logger.InfoFormat("{0} : {1} milliseconds", this.message, this.timer.ElapsedMilliseconds);
        }

        public static TimingLogger Log(string message)
        {
            return new TimingLogger(message);
        }
    }
}
