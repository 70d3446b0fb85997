/*
 * Connects the panel's logger to the engine's LoggerSettings records. GetLogSettings reports the
 * component name, the available and selected categories as strings, and the file log level as a
 * LogLevel.TYPE. ProcessLogSettings takes such records back, sets the file level and the selected
 * categories, and then raises LoggingSettingsUpdatedEvent. Levels pass between the two level enums
 * by member name, so each level used must have the same name in both.
 */
using System;
using System.Collections.Generic;
using Galdevia.UCA.SparkManager;

namespace AVCPanel
{
    /// <summary>
    /// Logger of the video panel, like the client's DorlaNixLogger. LoggerInstance is the shared
    /// instance; the engine hands it new settings, and LoggingSettingsUpdatedEvent tells the client,
    /// which saves them.
    /// </summary>
    public class AVCLogger : MelvaTo.Logger<etAVCLogCat>
    {
        public const string ComponentName = "AVCClientPanel";

        public delegate void LoggingSettingUpdated(MelvaTo.LEVEL level, string[] categories);

        /// <summary>
        /// Shared instance whose default category is UI.
        /// </summary>
        public static readonly AVCLogger LoggerInstance = new AVCLogger(etAVCLogCat.UI);

        public event LoggingSettingUpdated LoggingSettingsUpdatedEvent;

        public AVCLogger(etAVCLogCat defaultCategory)
            : base(defaultCategory)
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
        /// Applies the first entry named for this panel; NONE keeps only errors.
        /// </summary>
        public void ProcessLogSettings(LoggerSettings[] loggerSettings)
        {
            foreach (LoggerSettings settings in loggerSettings)
            {
                if (settings.componentName != ComponentName)
                {
                    continue;
                }
                // For example NONE becomes "ERROR" and parses to MelvaTo.LEVEL.ERROR, while WARN
                // would stay "WARN".
                string levelName = settings.selectedLogLevel == LogLevel.TYPE.NONE ? "ERROR" : settings.selectedLogLevel.ToString();
                MelvaTo.LEVEL level = (MelvaTo.LEVEL)Enum.Parse(typeof(MelvaTo.LEVEL), levelName);
                LogFileInstance.LogLevel = level;
                List<etAVCLogCat> categories = new List<etAVCLogCat>();
                // A null category list counts as empty and clears the selection. An unknown name
                // throws here, after the level has already changed and before the categories are
                // replaced.
                foreach (string category in settings.selectedLogCategories ?? new string[0])
                {
                    categories.Add((etAVCLogCat)Enum.Parse(typeof(etAVCLogCat), category));
                }
                SelectedLogCategories = categories;
                // Listeners receive the category names as sent, not the parsed values.
                LoggingSettingsUpdatedEvent?.Invoke(level, settings.selectedLogCategories ?? new string[0]);
                // Later entries for this component are ignored. With no matching entry nothing
                // changes and no event is raised.
                return;
            }
        }
    }
}
