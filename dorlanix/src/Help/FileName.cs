/*
 * Supplies the pieces for finding localized HTML help pages: one relative folder per language, and
 * a table from window IDs to topic file names. Every folder constant ends in a backslash, so
 * appending a topic name gives a full relative path; for example, FRENCH followed by the entry for
 * ID.Window_Dialpad gives help\fra\Dialpad.html. Each listed ID maps to one file, but some IDs
 * share a file: Window_GeneralSettings and Window_GeneralSettings_Telephony both lead to
 * FieldDescriptionTelephonyScreen.html, and Window_CallLog_Details reuses CallLogDialogBox.html.
 * An ID missing from the table has no entry, so reading it through the indexer throws
 * KeyNotFoundException, while TryGetValue returns false. The table is filled by the static field
 * initializer before the class is first used, and it stores only file names, so the same topic
 * name is reused under every language folder.
 */
namespace dorlanix.Help
{
	using System.Collections.Generic;

    /// <summary>
    /// File name of help
    /// </summary>
    internal static class FileName
    {
        /// <summary>
        /// These paths are relative, with no drive or leading separator, so they resolve against
        /// whatever base directory the caller joins them to; the doubled backslashes are C#
        /// escapes, so the stored value is help\enu\. Each language listed here therefore needs its
        /// own folder holding the same set of topic file names that TopicFileName lists. A language
        /// added here without that folder would yield paths that name no existing file.
        /// </summary>
        public const string ENGLISH = "help\\enu\\";
        public const string CHINESE = "help\\chn\\";
        public const string DUTCH = "help\\nld\\";
        public const string FRENCH = "help\\fra\\";
        public const string GERMAN = "help\\deu\\";
        public const string ITALIAN = "help\\ita\\";
        public const string JAPANESE = "help\\jpn\\";
        public const string KOREAN = "help\\kor\\";
        public const string PORTUGUESE = "help\\ptb\\";
        public const string RUSSIAN = "help\\rus\\";
        public const string SPANISH = "help\\eso\\";

        /// <summary>
        /// Topic file name
        /// </summary>
        public static Dictionary<ID,string> TopicFileName = new Dictionary<ID, string> 
        { 
            { ID.Window_LaunchPad, "Introduction.html" }, 
            { ID.Window_Login, "LoginDialogBox.html" }, 
            { ID.Window_Login_Welcome, "WelcomeDialogBox.html" }, 
            { ID.Window_PhoneNumber_List, "PhoneNumberListDialogBox.html" }, 
            { ID.Window_PhoneNumber_Add, "AddPhoneDialogBox.html" }, 
            { ID.Window_PhoneNumber_Edit, "EditPhoneDialogBox.html" },
            { ID.Window_LaunchPad_Contacts, "Contacts.html" }, 
            { ID.Window_LaunchPad_CallLog, "CallLogDialogBox.html" }, 
            { ID.Window_LaunchPad_Messages, "Messages.html" }, 
            { ID.Window_GeneralSettings, "FieldDescriptionTelephonyScreen.html" }, 
            { ID.Window_GeneralSettings_Telephony, "FieldDescriptionTelephonyScreen.html" },
            { ID.Window_GeneralSettings_Audio, "FieldDescriptionsAudioScreen.html" },
            { ID.Window_GeneralSettings_Audio_Advanced, "FieldDescriptionsAudioAdvancedScreen.html" },
            { ID.Window_GeneralSettings_DialingRules, "FieldDescriptionsDialingRulesScreen.html" },
            { ID.Window_GeneralSettings_Login, "FieldDescriptionsLoginScreen.html" },
            { ID.Window_GeneralSettings_PublicDirectory, "FieldDescriptionsPublicDirectoryScreen.html" },
            { ID.Window_GeneralSettings_Preferences, "FieldDescriptionsPreferencesScreen.html" },
            { ID.Window_GeneralSettings_Messaging, "FieldDescriptionsMessagingScreen.html" },
            { ID.Window_GeneralSettings_Conference, "FieldDescriptionsConferenceScreen.html" },
            { ID.Window_GeneralSettings_Mobile, "FieldDescriptionsMobileAccountScreen.html" },
            { ID.Window_GeneralSettings_Network, "FieldDescriptionsNetworkScreen.html" },
            { ID.Window_GeneralSettings_Security, "FieldDescriptionsSecurityScreen.html" },
            { ID.Window_GeneralSettings_PersonalCall, "FieldDescriptionsPersonalCallScreen.html" },
            { ID.Window_GeneralSettings_Advanced, "FieldDescriptionsAdvancedScreen.html" },
            { ID.Window_GeneralSettings_IMandPresence, "FieldDescriptionsIMAndPresenceScreen.html" },
            { ID.Window_GeneralSettings_IMandPresence_Preferences_Tab, "ImAndPresencePreferencesDialogBox.html"},
            { ID.Window_GeneralSettings_CallHandling, "FieldDescriptionsCallHandlingScreen.html" },
            { ID.Window_Dialpad,"Dialpad.html" }, 
            { ID.Window_Video, "VideoWindow.html" }, 
            { ID.Window_VideoSettings, "FieldDescriptionsVideoScreen.html" }, 
            { ID.Window_VideoSettings_General, "VideoGeneralDialogBox.html" }, 
            { ID.Window_GeneralSettings_Outgoing_Calls, "FieldDescriptionsOutgoingCallsScreen.html" }, 
            { ID.Window_GeneralSettings_Phone_Numbers, "FieldDescriptionsPhoneNumbersScreen.html" }, 
            { ID.Window_Advanced_Search, "AdvancedSearchDialogBox.html" }, 
            { ID.Window_Field_Organizer, "FieldOrganizerDialogBox.html" }, 
            { ID.Window_VideoSettings_Advanced, "VideoAdvancedDialogBox.html" }, 
            { ID.Window_VideoSettings_Administration, "VideoAdministrationDialogBox.html" }, 
            { ID.Window_VideoStatistics, "VideoStatisticsWindow.html" }, 
            { ID.Window_VideoStatistics_Statistics, "VideoStatisticsWindow.html" }, 
            { ID.Window_VideoStatistics_Capabilities, "VideoStatisticsCapabilitiesWindow.html" }, 
            { ID.Window_VideoStatistics_Signaling, "VideoStatisticsSignallingWindow.html" }, 
            { ID.Window_Contact_Details, "ContactDetailsDialogBox.html" }, 
            { ID.Window_CallLog_Details, "CallLogDialogBox.html" }, 
            { ID.Window_Message_Details, "MessageDetailsDialogBox.html" }, 
            { ID.Window_Transfer, "TransferringACall.html" }, 
            { ID.Window_Conference, "ConferenceDialogBox.html" }, 
            { ID.Window_DialConfirmation, "CallConfirmationDialogBox.html" }, 
            { ID.Window_BridgeConference, "BridgeConferenceWindow.html" }, 
            { ID.Window_LogOptions_Detail, "SettingLogOptions.html" }, 
            { ID.Window_AudioStatistics, "AudioStatisticsFieldDescriptions.html" },
            { ID.Window_DiagnosticLogging, "DiagnosticLoggingDialogBox.html" },
            { ID.Window_GeneralSettings_IM_Presence_Access_Control, "ImAndPresenceAccessControl.html" },
            { ID.Window_GeneralSettings_Hot_Keys, "FieldDescriptionsHotKeysScreen.html"},
            { ID.Window_Offline_Call_Journaling, "FieldDescriptionsOfflineCallJournalingScreen.html"},
            { ID.Window_Desktop_Integration,"FieldDescriptionDesktopIntegrationScreen.html"}
        };
    }
}
