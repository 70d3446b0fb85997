using System.Collections.Generic;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;

namespace dorlanix.Log
{
    /// <summary>
    /// Logger for the UI component. LoggerInstance is the shared instance, with UI as its default
    /// category.
    /// </summary>
    public class DorlaNixLogger : MelvaTo.Logger<etDorlaNixLogCat>
    {
        /// <summary>
        /// This name selects which entry ProcessLogSettings applies.
        /// </summary>
        public static string ComponentUi = DiagnosticsLogManager.ComponentNames.Dorlanix;
        public static readonly DorlaNixLogger LoggerInstance =
            new DorlaNixLogger(etDorlaNixLogCat.UI);

        public DorlaNixLogger(etDorlaNixLogCat eDefaultLogCategory)
            : base(eDefaultLogCategory)
        {}
        /// <summary>
        /// Gets the static configuration from the logger.
        /// </summary>
        /// <returns>The logger settings. Its fields are filled in with current logger's settings.</returns>
        public LoggerSettings GetLogSettings()
        {
            // The level is converted between MelvaTo.LEVEL and LogLevel.TYPE by member name.
            // Both enums must use the same names, or Enum.Parse throws ArgumentException.
            LoggerSettings loggerSettings = new LoggerSettings();
            // Get the component name
            
            loggerSettings.componentName = ComponentUi;
            
            // Get the available log categories
            
            loggerSettings.availableLogCategories = new string[AvailableLogCategories.Count];
            for (int i = 0; i < AvailableLogCategories.Count; i++)
            {
                // Categories are stored as enum names, so they parse back in ProcessLogSettings.
                loggerSettings.availableLogCategories[i] = (AvailableLogCategories[i]).ToString();
            }
            //get the selected log categories
            
            loggerSettings.selectedLogCategories = new string[SelectedLogCategories.Count];
            for (int i = 0; i < SelectedLogCategories.Count; i++)
            {
                loggerSettings.selectedLogCategories[i] = (SelectedLogCategories[i]).ToString();
            }
            // Get the log level

            loggerSettings.selectedLogLevel = (LogLevel.TYPE)System.Enum.Parse(typeof(LogLevel.TYPE), (LogFileInstance.LogLevel).ToString());
            return loggerSettings;
        }

        /// <summary>
        /// Process a new LoggerSettigns.
        /// </summary>
        /// <param name="Pointer to the Logger settings structure."></param>
        public void ProcessLogSettings(LoggerSettings[] loggerSettings)
        {
            // Only the first entry whose component name matches is applied; all later entries are
            // skipped.
            foreach (LoggerSettings loggerSetting in loggerSettings)
            {
                if (loggerSetting.componentName.Equals(DorlaNixLogger.ComponentUi))
                {
                    // Apply the new log level. The engine's NONE (diagnostic logging off) has no
                    // level of its own in the log file: it keeps the errors only, which are
                    // written whatever categories are selected.
                    string levelName = loggerSetting.selectedLogLevel == LogLevel.TYPE.NONE ? MelvaTo.LEVEL.ERROR.ToString() : loggerSetting.selectedLogLevel.ToString();
                    DorlaNixLogger.LogFileInstance.LogLevel = (MelvaTo.LEVEL)System.Enum.Parse(typeof(MelvaTo.LEVEL), levelName);
                    // The level is also saved to the diagnostics config as its enum name.
                    DiagnosticsData diag = UserConfigManager.Diagnostics;
                    diag.LogLevel = levelName;

                    // Apply the new connectedLogCategories
                    List<etDorlaNixLogCat> categories = new List<etDorlaNixLogCat>();
                    List<string> selectedCategories = new List<string>();

                    if (loggerSetting.selectedLogCategories != null)
                    {
                        foreach (string strLogCat in loggerSetting.selectedLogCategories)
                        {
                            // Enum.Parse is case-sensitive and throws on an unknown name. If it
                            // throws, the new level is already applied, but the categories and the
                            // saved category string are left unchanged.
                            categories.Add((etDorlaNixLogCat)System.Enum.Parse(typeof(etDorlaNixLogCat), strLogCat));
                            selectedCategories.Add(strLogCat);
                        }
                        DorlaNixLogger.SelectedLogCategories = categories;
                    }
                    else
                    {
                        // A null list clears the active categories, and the saved string becomes
                        // empty.
                        DorlaNixLogger.SelectedLogCategories.Clear();
                    }
                    // Saved as a comma-separated list of names, e.g. two names A and B become
                    // "A,B".
                    diag.SelectedCategories = string.Join(",", selectedCategories.ToArray());

                    break;
                }
            }
        }
    }
}
