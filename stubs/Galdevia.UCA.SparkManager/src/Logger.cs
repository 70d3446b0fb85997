// Stand-in for the telephony engine's logger (Galdevia.UCA.Logger): the engine API writes its log
// with the same file logger the client uses (MelvaTo), under its own level names.
using System;
using System.Collections.Generic;
using Galdevia.UCA.SparkManager;

namespace Galdevia.UCA.Logger
{
    public enum LEVEL
    {
        EMERGENCY = 0,
        ALERT = 1,
        CRITICAL = 2,
        ERROR = 3,
        WARNING = 4,
        NOTICE = 5,
        DEBUG = 6,
        DEBUGH = 7
    }

    public class SparkAPILogger<T> : MelvaTo.Logger<T>
    {
        public SparkAPILogger(T defaultCategory)
            : base(defaultCategory)
        {
        }
    }
}

namespace Galdevia.UCA.SparkManager
{
    public enum etSparkManagerLogCat
    {
        GENERAL,
        MESSAGES,
        CONFIGURATION
    }

    /// <summary>
    /// The engine API's own logger. Its settings change when the client asks the engine for new
    /// log settings; LoggingSettingsUpdatedEvent then tells the client, which saves them.
    /// </summary>
    public class APILogger : Galdevia.UCA.Logger.SparkAPILogger<etSparkManagerLogCat>
    {
        public const string ComponentName = "Galdevia.UCA.SparkManager";

        public delegate void LoggingSettingUpdated(Galdevia.UCA.Logger.LEVEL level, string[] categories);

        public static readonly APILogger LoggerInstance = new APILogger();

        public event LoggingSettingUpdated LoggingSettingsUpdatedEvent;

        private APILogger()
            : base(etSparkManagerLogCat.GENERAL)
        {
        }

        public LoggerSettings GetLogSettings()
        {
            return new LoggerSettings
            {
                componentName = ComponentName,
                availableLogCategories = AvailableLogCategories.ConvertAll(c => c.ToString()).ToArray(),
                selectedLogCategories = SelectedLogCategories.ConvertAll(c => c.ToString()).ToArray(),
                selectedLogLevel = (LogLevel.TYPE)Enum.Parse(typeof(LogLevel.TYPE), LogFileInstance.LogLevel.ToString())
            };
        }

        /// <summary>
        /// Applies the entry for this component, if any; NONE turns every level below ERROR off.
        /// </summary>
        public void ProcessLogSettings(LoggerSettings[] loggerSettings)
        {
            foreach (LoggerSettings settings in loggerSettings)
            {
                if (settings.componentName != ComponentName)
                {
                    continue;
                }
                string levelName = settings.selectedLogLevel == LogLevel.TYPE.NONE ? "ERROR" : settings.selectedLogLevel.ToString();
                Galdevia.UCA.Logger.LEVEL level = (Galdevia.UCA.Logger.LEVEL)Enum.Parse(typeof(Galdevia.UCA.Logger.LEVEL), levelName);
                LogFileInstance.LogLevel = (MelvaTo.LEVEL)level;
                List<etSparkManagerLogCat> categories = new List<etSparkManagerLogCat>();
                foreach (string category in settings.selectedLogCategories ?? new string[0])
                {
                    categories.Add((etSparkManagerLogCat)Enum.Parse(typeof(etSparkManagerLogCat), category));
                }
                SelectedLogCategories = categories;
                LoggingSettingsUpdatedEvent?.Invoke(level, settings.selectedLogCategories ?? new string[0]);
                return;
            }
        }
    }
}
