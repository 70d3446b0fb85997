/*
 * Maps a help topic to an installed help page and opens it. Open looks the topic up in
 * FileName.TopicFileName and builds a path under the installation folder, using a language folder
 * that GetLanguageFolder picks from the current UI culture. When that file is absent, Open falls
 * back to the English folder. A failure to start the page is logged rather than thrown, so it does
 * not reach the caller.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace dorlanix.Help
{
    /// <summary>
    /// The help topics of the program's windows.
    /// </summary>
    public enum ID
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order; Open finds a page for a topic
        /// only through its entry in FileName.TopicFileName.
        /// </summary>
        Window_Advanced_Search,
        Window_AudioStatistics,
        Window_AudioTuning,
        Window_AudioTuning_BackgroundTest,
        Window_AudioTuning_Completed,
        Window_AudioTuning_PlaybackVolume,
        Window_AudioTuning_RecordVolume,
        Window_AudioTuning_SelectDevice,
        Window_BridgeConference,
        Window_CallLog_Details,
        Window_Conference,
        Window_Contact_Details,
        Window_Desktop_Integration,
        Window_DiagnosticLogging,
        Window_DialConfirmation,
        Window_Dialpad,
        Window_Field_Organizer,
        Window_GeneralSettings,
        Window_GeneralSettings_Advanced,
        Window_GeneralSettings_Audio,
        Window_GeneralSettings_Audio_Advanced,
        Window_GeneralSettings_CallHandling,
        Window_GeneralSettings_Conference,
        Window_GeneralSettings_DialingRules,
        Window_GeneralSettings_Hot_Keys,
        Window_GeneralSettings_IM_Presence_Access_Control,
        Window_GeneralSettings_IMandPresence,
        Window_GeneralSettings_IMandPresence_Preferences_Tab,
        Window_GeneralSettings_Login,
        Window_GeneralSettings_Messaging,
        Window_GeneralSettings_Mobile,
        Window_GeneralSettings_Network,
        Window_GeneralSettings_Outgoing_Calls,
        Window_GeneralSettings_PersonalCall,
        Window_GeneralSettings_Phone_Numbers,
        Window_GeneralSettings_Preferences,
        Window_GeneralSettings_PublicDirectory,
        Window_GeneralSettings_Security,
        Window_GeneralSettings_Telephony,
        Window_LaunchPad,
        Window_LaunchPad_CallLog,
        Window_LaunchPad_Contacts,
        Window_LaunchPad_Messages,
        Window_LogOptions_Detail,
        Window_Login,
        Window_Login_Welcome,
        Window_Message_Details,
        Window_Offline_Call_Journaling,
        Window_PhoneNumber_Add,
        Window_PhoneNumber_Edit,
        Window_PhoneNumber_List,
        Window_Transfer,
        Window_Video,
        Window_VideoSettings,
        Window_VideoSettings_Administration,
        Window_VideoSettings_Advanced,
        Window_VideoSettings_General,
        Window_VideoStatistics,
        Window_VideoStatistics_Capabilities,
        Window_VideoStatistics_Signaling,
        Window_VideoStatistics_Statistics
    }

    /// <summary>
    /// Opens the help page of a topic, in the language of the user interface when that help is
    /// installed, else in English.
    /// </summary>
    public static class Content
    {
        public static void Open(ID id)
        {
            string page;
            // A topic without an entry opens nothing and logs nothing; it just returns.
            if (!FileName.TopicFileName.TryGetValue(id, out page))
            {
                return;
            }

            string installPath = dorlanix.Utility.GetInstallationPath();
            // The language folder and page name are joined by plain concatenation before
            // Path.Combine adds the installation path; e.g. a de-DE culture gives installPath
            // combined with FileName.GERMAN + page.
            string path = Path.Combine(installPath, GetLanguageFolder(CultureInfo.CurrentUICulture) + page);
            // Only the localized file is checked; the English fallback is used as is, and if it is
            // missing the start below fails and is logged.
            if (!File.Exists(path))
            {
                path = Path.Combine(installPath, FileName.ENGLISH + page);
            }

            try
            {
                Process.Start(path);
            }
            catch (Exception ex)
            {
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogError("Help page {0} could not be opened: {1}", path, ex.Message);
            }
        }

        private static string GetLanguageFolder(CultureInfo culture)
        {
            // Matching uses only the two-letter language, so zh-CN and zh-TW both map to CHINESE,
            // and pt-BR and pt-PT both map to PORTUGUESE; any other language, e.g. sv, gets
            // ENGLISH.
            switch (culture.TwoLetterISOLanguageName)
            {
                case "zh": return FileName.CHINESE;
                case "nl": return FileName.DUTCH;
                case "fr": return FileName.FRENCH;
                case "de": return FileName.GERMAN;
                case "it": return FileName.ITALIAN;
                case "ja": return FileName.JAPANESE;
                case "ko": return FileName.KOREAN;
                case "pt": return FileName.PORTUGUESE;
                case "ru": return FileName.RUSSIAN;
                case "es": return FileName.SPANISH;
                default: return FileName.ENGLISH;
            }
        }
    }
}
