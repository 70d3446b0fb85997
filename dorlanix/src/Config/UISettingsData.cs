/*
 * Holds the administrator's settings-dialog policy with a permissive default: every tab is shown
 * and telephony settings are enabled until Load copies values from a GeneralUISettings object.
 * Load overwrites a field only when its Specified flag is set, so defaults survive gaps in the
 * file and repeated calls layer on each other. Callers read the result through the read-only
 * properties, two of which ignore the file and return fixed values. GetDebugString renders the
 * current state as indented name[value] lines for logging.
 */
using System;

namespace dorlanix.Config
{
    /// <summary>
    /// How the administrator lets a group of settings be used.
    /// </summary>
    public enum EnableOrDisableProperty
    {
        /// <summary>
        /// These members carry the implicit values 0, 1 and 2, which is what the int properties of
        /// the class report; reordering them would change the meaning of a number already read from
        /// the file.
        /// </summary>
        EnableProperty,
        DisableProperty,
        HideProperty
    }

    /// <summary>
    /// The administrator's user-interface policy (the UISettings section of customize.xml): which
    /// settings tabs are shown and whether the telephony settings may be changed.
    /// </summary>
    public class UISettingsData
    {
        #region Public Properties

        /// <summary>
        /// One of the <see cref="EnableOrDisableProperty"/> values.
        /// </summary>
        public int EnableTelephonySettings
        {
            // Returns the number as the file gave it; 2, for example, means HideProperty.
            get { return enableTelephonySettings; }
        }

        /// <summary>
        /// The policy file has no entry for the instant-messaging settings, so they are always
        /// enabled.
        /// </summary>
        public int EnableIMSettings
        {
            // Cast to int so it matches the type of EnableTelephonySettings; it evaluates to 0.
            get { return (int)EnableOrDisableProperty.EnableProperty; }
        }

        /// <summary>
        /// The policy file has no entry for the advanced audio tab, so it is always shown.
        /// </summary>
        public bool ShowAdvancedAudioTab
        {
            // Constant true, so hiding the advanced audio tab cannot be requested through this
            // class.
            get { return true; }
        }

        /// <summary>
        /// Each Show...Tab property below just returns its backing field, which starts true and
        /// changes only in Load.
        /// </summary>
        public bool ShowLoginTab
        {
            get { return showLoginTab; }
        }

        public bool ShowMessagingTab
        {
            get { return showMessagingTab; }
        }

        public bool ShowConferenceTab
        {
            get { return showConferenceTab; }
        }

        public bool ShowMobileTab
        {
            get { return showMobileTab; }
        }

        public bool ShowIMSettingsTab
        {
            get { return showIMSettingsTab; }
        }

        public bool ShowIMPreferencesTab
        {
            get { return showIMPreferencesTab; }
        }

        public bool ShowPresenceACLTab
        {
            get { return showPresenceACLTab; }
        }

        public bool ShowSecurityTab
        {
            get { return showSecurityTab; }
        }

        public bool ShowOutgoingCallsTab
        {
            get { return showOutgoingCallsTab; }
        }

        public bool ShowPhoneNumbersTab
        {
            get { return showPhoneNumbersTab; }
        }

        public bool ShowVideoTab
        {
            get { return showVideoTab; }
        }

        public bool ShowPublicDirectoryTab
        {
            get { return showPublicDirectoryTab; }
        }

        public bool ShowPreferencesTab
        {
            get { return showPreferencesTab; }
        }

        public bool ShowDesktopIntegrationTab
        {
            get { return showDesktopIntegrationTab; }
        }

        public bool ShowNetworkTab
        {
            get { return showNetworkTab; }
        }

        public bool ShowAdvancedTab
        {
            get { return showAdvancedTab; }
        }

        /// <summary>
        /// Not a tab flag, but handled the same way: true until a loaded file says otherwise.
        /// </summary>
        public bool ShowEncryptionErrorMsg
        {
            get { return showEncryptionErrorMsg; }
        }

        public bool ShowTeamCallCallerInfo
        {
            get { return showTeamCallCallerInfo; }
        }

        #endregion

        #region private members
        /// <summary>
        /// Starts at EnableProperty (0), so telephony settings stay editable when nothing is loaded
        /// or the file has no such entry.
        /// </summary>
        private int enableTelephonySettings = (int)EnableOrDisableProperty.EnableProperty;
        /// <summary>
        /// All visibility flags default to true, so a missing or partial policy shows everything
        /// rather than hiding tabs.
        /// </summary>
        private bool showLoginTab = true;
        private bool showMessagingTab = true;
        private bool showConferenceTab = true;
        private bool showMobileTab = true;
        private bool showIMSettingsTab = true;
        private bool showIMPreferencesTab = true;
        private bool showPresenceACLTab = true;
        private bool showSecurityTab = true;
        private bool showOutgoingCallsTab = true;
        private bool showPhoneNumbersTab = true;
        private bool showVideoTab = true;
        private bool showPublicDirectoryTab = true;
        private bool showPreferencesTab = true;
        private bool showDesktopIntegrationTab = true;
        private bool showNetworkTab = true;
        private bool showAdvancedTab = true;
        private bool showEncryptionErrorMsg = true;
        private bool showTeamCallCallerInfo = true;
        #endregion

        /// <summary>
        /// Takes each value the file specifies; a missing section or value keeps the current one.
        /// </summary>
        public void Load(GeneralUISettings settings)
        {
            // A null argument is ignored, leaving every field as it was.
            if (settings != null)
            {
                // Each value is copied only when its Specified flag is true; otherwise the field
                // keeps its default or an earlier Load's value, so an omitted setting never resets
                // a field to false or 0.
                if (settings.EnableTelephonySettingsSpecified)
                    enableTelephonySettings = settings.EnableTelephonySettings;
                // Example: a file that sets only ShowLoginTab to false hides the login tab and
                // leaves the other eighteen fields untouched.
                if (settings.ShowLoginTabSpecified)
                    showLoginTab = settings.ShowLoginTab;
                if (settings.ShowMessagingTabSpecified)
                    showMessagingTab = settings.ShowMessagingTab;
                if (settings.ShowConferenceTabSpecified)
                    showConferenceTab = settings.ShowConferenceTab;
                if (settings.ShowMobileTabSpecified)
                    showMobileTab = settings.ShowMobileTab;
                if (settings.ShowIMSettingsTabSpecified)
                    showIMSettingsTab = settings.ShowIMSettingsTab;
                if (settings.ShowIMPreferencesTabSpecified)
                    showIMPreferencesTab = settings.ShowIMPreferencesTab;
                if (settings.ShowPresenceACLTabSpecified)
                    showPresenceACLTab = settings.ShowPresenceACLTab;
                if (settings.ShowSecurityTabSpecified)
                    showSecurityTab = settings.ShowSecurityTab;
                if (settings.ShowOutgoingCallsTabSpecified)
                    showOutgoingCallsTab = settings.ShowOutgoingCallsTab;
                if (settings.ShowPhoneNumbersTabSpecified)
                    showPhoneNumbersTab = settings.ShowPhoneNumbersTab;
                if (settings.ShowVideoTabSpecified)
                    showVideoTab = settings.ShowVideoTab;
                if (settings.ShowPublicDirectoryTabSpecified)
                    showPublicDirectoryTab = settings.ShowPublicDirectoryTab;
                if (settings.ShowPreferencesTabSpecified)
                    showPreferencesTab = settings.ShowPreferencesTab;
                if (settings.ShowDesktopIntegrationTabSpecified)
                    showDesktopIntegrationTab = settings.ShowDesktopIntegrationTab;
                if (settings.ShowNetworkTabSpecified)
                    showNetworkTab = settings.ShowNetworkTab;
                if (settings.ShowAdvancedTabSpecified)
                    showAdvancedTab = settings.ShowAdvancedTab;
                if (settings.ShowEncryptionErrorMsgSpecified)
                    showEncryptionErrorMsg = settings.ShowEncryptionErrorMsg;
                // A second Load call applies on top of the first: a value set by the first file
                // stays unless the second file specifies that setting too.
                if (settings.ShowTeamCallCallerInfoSpecified)
                    showTeamCallCallerInfo = settings.ShowTeamCallCallerInfo;
            }
        }

        /// <summary>
        /// Builds a log block: a header line with the class name, then one line per setting in the
        /// form newline, tab, three spaces, Name[value].
        /// </summary>
        public string GetDebugString()
        {
            string str = string.Empty;
            // Each line starts with the newline, so the block begins on a fresh line after
            // whatever text precedes it and has no trailing newline.
            str += String.Format("{0}\t{1}", Environment.NewLine, "UISettingsData");
            // The telephony value prints as its number, e.g. [2] for HideProperty, not as the
            // member name.
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableTelephonySettings", this.EnableTelephonySettings.ToString());
            // Booleans print as True or False, e.g. ShowLoginTab[False] after a file hides the
            // login tab.
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowLoginTab", this.ShowLoginTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowMessagingTab", this.ShowMessagingTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowConferenceTab", this.ShowConferenceTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowMobileTab", this.ShowMobileTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowIMSettingsTab", this.ShowIMSettingsTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowIMPreferencesTab", this.ShowIMPreferencesTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowPresenceACLTab", this.ShowPresenceACLTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowSecurityTab", this.ShowSecurityTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowOutgoingCallsTab", this.ShowOutgoingCallsTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowPhoneNumbersTab", this.ShowPhoneNumbersTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowVideoTab", this.ShowVideoTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowPublicDirectoryTab", this.ShowPublicDirectoryTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowPreferencesTab", this.ShowPreferencesTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowDesktopIntegrationTab", this.ShowDesktopIntegrationTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowNetworkTab", this.ShowNetworkTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowAdvancedTab", this.ShowAdvancedTab.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowEncryptionErrorMsg", this.ShowEncryptionErrorMsg.ToString());
            str += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ShowTeamCallCallerInfo", this.ShowTeamCallCallerInfo.ToString());
            // The two fixed properties, EnableIMSettings and ShowAdvancedAudioTab, are not part of
            // the dump; only the nineteen file-driven values appear.
            return str;
        }
    }
}
