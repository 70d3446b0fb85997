namespace dorlanix.Config {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public partial class GeneralUISettings {
        private int enableTelephonySettingsField;
    
        private bool enableTelephonySettingsFieldSpecified;
    
        private bool showLoginTabField;
    
        private bool showLoginTabFieldSpecified;
    
        private bool showMessagingTabField;
    
        private bool showMessagingTabFieldSpecified;

        private bool showConferenceTabField;

        private bool showConferenceTabFieldSpecified;

        private bool showMobileTabField;

        private bool showMobileTabFieldSpecified;

        private bool showIMSettingsTabField;
    
        private bool showIMSettingsTabFieldSpecified;
    
        private bool showIMPreferencesTabField;
    
        private bool showIMPreferencesTabFieldSpecified;
    
        private bool showPresenceACLTabField;
    
        private bool showPresenceACLTabFieldSpecified;
    
        private bool showSecurityTabField;
    
        private bool showSecurityTabFieldSpecified;
    
        private bool showOutgoingCallsTabField;
    
        private bool showOutgoingCallsTabFieldSpecified;
    
        private bool showPhoneNumbersTabField;
    
        private bool showPhoneNumbersTabFieldSpecified;
    
        private bool showAudioTabField;
    
        private bool showAudioTabFieldSpecified;
    
        private bool showVideoTabField;
    
        private bool showVideoTabFieldSpecified;
    
        private bool showPublicDirectoryTabField;
    
        private bool showPublicDirectoryTabFieldSpecified;
    
        private bool showPreferencesTabField;
    
        private bool showPreferencesTabFieldSpecified;
    
        private bool showDesktopIntegrationTabField;
    
        private bool showDesktopIntegrationTabFieldSpecified;

        private bool showNetworkTabField;

        private bool showNetworkTabFieldSpecified;

        private bool showAdvancedTabField;
    
        private bool showAdvancedTabFieldSpecified;
    
        private bool showEncryptionErrorMsgField;
    
        private bool showEncryptionErrorMsgFieldSpecified;
    
        private bool showTeamCallAlertField;
    
        private bool showTeamCallAlertFieldSpecified;
    
        private bool showTeamCallCallerInfoField;
    
        private bool showTeamCallCallerInfoFieldSpecified;
    
        public int EnableTelephonySettings {
            get {
                return this.enableTelephonySettingsField;
            }
            set {
                this.enableTelephonySettingsField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableTelephonySettingsSpecified {
            get {
                return this.enableTelephonySettingsFieldSpecified;
            }
            set {
                this.enableTelephonySettingsFieldSpecified = value;
            }
        }
    
        public bool ShowLoginTab {
            get {
                return this.showLoginTabField;
            }
            set {
                this.showLoginTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowLoginTabSpecified {
            get {
                return this.showLoginTabFieldSpecified;
            }
            set {
                this.showLoginTabFieldSpecified = value;
            }
        }
    
        public bool ShowMessagingTab {
            get {
                return this.showMessagingTabField;
            }
            set {
                this.showMessagingTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowMessagingTabSpecified {
            get {
                return this.showMessagingTabFieldSpecified;
            }
            set {
                this.showMessagingTabFieldSpecified = value;
            }
        }

        public bool ShowConferenceTab {
            get {
                return this.showConferenceTabField;
            }
            set {
                this.showConferenceTabField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowConferenceTabSpecified {
            get {
                return this.showConferenceTabFieldSpecified;
            }
            set {
                this.showConferenceTabFieldSpecified = value;
            }
        }

        public bool ShowMobileTab {
            get {
                return this.showMobileTabField;
            }
            set {
                this.showMobileTabField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowMobileTabSpecified {
            get {
                return this.showMobileTabFieldSpecified;
            }
            set {
                this.showMobileTabFieldSpecified = value;
            }
        }

        public bool ShowIMSettingsTab {
            get {
                return this.showIMSettingsTabField;
            }
            set {
                this.showIMSettingsTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowIMSettingsTabSpecified {
            get {
                return this.showIMSettingsTabFieldSpecified;
            }
            set {
                this.showIMSettingsTabFieldSpecified = value;
            }
        }
    
        public bool ShowIMPreferencesTab {
            get {
                return this.showIMPreferencesTabField;
            }
            set {
                this.showIMPreferencesTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowIMPreferencesTabSpecified {
            get {
                return this.showIMPreferencesTabFieldSpecified;
            }
            set {
                this.showIMPreferencesTabFieldSpecified = value;
            }
        }
    
        public bool ShowPresenceACLTab {
            get {
                return this.showPresenceACLTabField;
            }
            set {
                this.showPresenceACLTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowPresenceACLTabSpecified {
            get {
                return this.showPresenceACLTabFieldSpecified;
            }
            set {
                this.showPresenceACLTabFieldSpecified = value;
            }
        }
    
        public bool ShowSecurityTab {
            get {
                return this.showSecurityTabField;
            }
            set {
                this.showSecurityTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowSecurityTabSpecified {
            get {
                return this.showSecurityTabFieldSpecified;
            }
            set {
                this.showSecurityTabFieldSpecified = value;
            }
        }
    
        public bool ShowOutgoingCallsTab {
            get {
                return this.showOutgoingCallsTabField;
            }
            set {
                this.showOutgoingCallsTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowOutgoingCallsTabSpecified {
            get {
                return this.showOutgoingCallsTabFieldSpecified;
            }
            set {
                this.showOutgoingCallsTabFieldSpecified = value;
            }
        }
    
        public bool ShowPhoneNumbersTab {
            get {
                return this.showPhoneNumbersTabField;
            }
            set {
                this.showPhoneNumbersTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowPhoneNumbersTabSpecified {
            get {
                return this.showPhoneNumbersTabFieldSpecified;
            }
            set {
                this.showPhoneNumbersTabFieldSpecified = value;
            }
        }
    
        public bool ShowAudioTab {
            get {
                return this.showAudioTabField;
            }
            set {
                this.showAudioTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowAudioTabSpecified {
            get {
                return this.showAudioTabFieldSpecified;
            }
            set {
                this.showAudioTabFieldSpecified = value;
            }
        }
    
        public bool ShowVideoTab {
            get {
                return this.showVideoTabField;
            }
            set {
                this.showVideoTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowVideoTabSpecified {
            get {
                return this.showVideoTabFieldSpecified;
            }
            set {
                this.showVideoTabFieldSpecified = value;
            }
        }
    
        public bool ShowPublicDirectoryTab {
            get {
                return this.showPublicDirectoryTabField;
            }
            set {
                this.showPublicDirectoryTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowPublicDirectoryTabSpecified {
            get {
                return this.showPublicDirectoryTabFieldSpecified;
            }
            set {
                this.showPublicDirectoryTabFieldSpecified = value;
            }
        }
    
        public bool ShowPreferencesTab {
            get {
                return this.showPreferencesTabField;
            }
            set {
                this.showPreferencesTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowPreferencesTabSpecified {
            get {
                return this.showPreferencesTabFieldSpecified;
            }
            set {
                this.showPreferencesTabFieldSpecified = value;
            }
        }
    
        public bool ShowDesktopIntegrationTab {
            get {
                return this.showDesktopIntegrationTabField;
            }
            set {
                this.showDesktopIntegrationTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowDesktopIntegrationTabSpecified {
            get {
                return this.showDesktopIntegrationTabFieldSpecified;
            }
            set {
                this.showDesktopIntegrationTabFieldSpecified = value;
            }
        }

        public bool ShowNetworkTab {
            get {
                return this.showNetworkTabField;
            }
            set {
                this.showNetworkTabField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowNetworkTabSpecified {
            get {
                return this.showNetworkTabFieldSpecified;
            }
            set {
                this.showNetworkTabFieldSpecified = value;
            }
        }

        public bool ShowAdvancedTab {
            get {
                return this.showAdvancedTabField;
            }
            set {
                this.showAdvancedTabField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowAdvancedTabSpecified {
            get {
                return this.showAdvancedTabFieldSpecified;
            }
            set {
                this.showAdvancedTabFieldSpecified = value;
            }
        }
    
        public bool ShowEncryptionErrorMsg {
            get {
                return this.showEncryptionErrorMsgField;
            }
            set {
                this.showEncryptionErrorMsgField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowEncryptionErrorMsgSpecified {
            get {
                return this.showEncryptionErrorMsgFieldSpecified;
            }
            set {
                this.showEncryptionErrorMsgFieldSpecified = value;
            }
        }
    
        public bool ShowTeamCallAlert {
            get {
                return this.showTeamCallAlertField;
            }
            set {
                this.showTeamCallAlertField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowTeamCallAlertSpecified {
            get {
                return this.showTeamCallAlertFieldSpecified;
            }
            set {
                this.showTeamCallAlertFieldSpecified = value;
            }
        }
    
        public bool ShowTeamCallCallerInfo {
            get {
                return this.showTeamCallCallerInfoField;
            }
            set {
                this.showTeamCallCallerInfoField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowTeamCallCallerInfoSpecified {
            get {
                return this.showTeamCallCallerInfoFieldSpecified;
            }
            set {
                this.showTeamCallCallerInfoFieldSpecified = value;
            }
        }
    }
}
