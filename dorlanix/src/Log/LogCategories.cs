using System;
using System.Collections.Generic;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Log
{
    /// <summary>
    /// The log categories of the client's user interface.
    /// </summary>
    public enum etDorlaNixLogCat
    {
        UI,
        INTERNALS
    }

    /// <summary>
    /// The log categories of the client's system log.
    /// </summary>
    public enum etOneXCSystemLogCat
    {
        GENERAL
    }

    /// <summary>
    /// The names under which the components of the client log; a logger setting applies to the
    /// component of its name.
    /// </summary>
    public class LogComponentNames
    {
        public string AVCClientPanel { get { return AVCPanel.AVCLogger.ComponentName; } }

        public string Dorlanix { get { return "Dorlanix"; } }

        public string SparkAudioWebRTC { get { return "SparkAudioWebRTC"; } }

        public string SparkCoreLocal { get { return "SparkCoreLocal"; } }

        public string SparkManager { get { return APILogger.ComponentName; } }

        public string SparkVideoWebRTC { get { return "SparkVideoWebRTC"; } }
    }

    /// <summary>
    /// A named set of logger settings, one for each component; exported to and read from XML.
    /// </summary>
    public class LogUseCase
    {
        public string Title { get; set; }

        public List<LoggerSettings> ComponentSettings { get; set; }
    }

    /// <summary>
    /// Equality of two items by a condition.
    /// </summary>
    public class Comparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> equals;

        public Comparer(Func<T, T, bool> equals)
        {
            this.equals = equals;
        }

        public bool Equals(T x, T y)
        {
            return equals(x, y);
        }

        /// <summary>
        /// The same for all items, so every pair is compared by the condition.
        /// </summary>
        public int GetHashCode(T obj)
        {
            return 0;
        }
    }
}
