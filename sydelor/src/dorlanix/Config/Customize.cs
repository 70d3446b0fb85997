namespace dorlanix.Config {
    using System.Xml.Serialization;
    
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute("FeatureButtonLabels", Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=true)]
    public partial class FeatureButtonLabels {
        
        private FeatureLabel[] featureLabelsField;
        
        public FeatureLabel[] FeatureLabels {
            get {
                return this.featureLabelsField;
            }
            set {
                this.featureLabelsField = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public partial class FeatureLabel {
        
        private string languageField;
        
        private Button[] featureLabelsForLanguageField;
        
        public string Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
        
        public Button[] FeatureLabelsForLanguage {
            get {
                return this.featureLabelsForLanguageField;
            }
            set {
                this.featureLabelsForLanguageField = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public partial class Button {
        
        private string fnuField;
        
        private string labelField;
        
        public string Fnu {
            get {
                return this.fnuField;
            }
            set {
                this.fnuField = value;
            }
        }
        
        public string Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public partial class IMPresenceSettings {
        
        private bool enableUserIdleTimerField;
        
        private bool enableUserIdleTimerFieldSpecified;
        
        private int userIdleTimeoutField;

        private bool userIdleTimeoutFieldSpecified;

        private bool dNDSACLinkField;

        private bool dNDSACLinkFieldSpecified;

        private bool allowDNDSACLinkChangeField;

        private bool allowDNDSACLinkChangeFieldSpecified;

        private int adhocPollingTimeoutField;

        private bool adhocPollingTimeoutFieldSpecified;

        public bool EnableUserIdleTimer {
            get {
                return this.enableUserIdleTimerField;
            }
            set {
                this.enableUserIdleTimerField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableUserIdleTimerSpecified {
            get {
                return this.enableUserIdleTimerFieldSpecified;
            }
            set {
                this.enableUserIdleTimerFieldSpecified = value;
            }
        }

        public int UserIdleTimeout {
            get {
                return this.userIdleTimeoutField;
            }
            set {
                this.userIdleTimeoutField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UserIdleTimeoutSpecified {
            get {
                return this.userIdleTimeoutFieldSpecified;
            }
            set {
                this.userIdleTimeoutFieldSpecified = value;
            }
        }

        public bool DNDSACLink {
            get {
                return this.dNDSACLinkField;
            }
            set {
                this.dNDSACLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DNDSACLinkSpecified {
            get {
                return this.dNDSACLinkFieldSpecified;
            }
            set {
                this.dNDSACLinkFieldSpecified = value;
            }
        }

        public bool AllowDNDSACLinkChange {
            get {
                return this.allowDNDSACLinkChangeField;
            }
            set {
                this.allowDNDSACLinkChangeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowDNDSACLinkChangeSpecified {
            get {
                return this.allowDNDSACLinkChangeFieldSpecified;
            }
            set {
                this.allowDNDSACLinkChangeFieldSpecified = value;
            }
        }

        public int AdhocPollingTimeout {
            get {
                return this.adhocPollingTimeoutField;
            }
            set {
                this.adhocPollingTimeoutField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdhocPollingTimeoutSpecified {
            get {
                return this.adhocPollingTimeoutFieldSpecified;
            }
            set {
                this.adhocPollingTimeoutFieldSpecified = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public partial class DirectorySettings {
        
        private string customFieldField;
        
        public string CustomField {
            get {
                return this.customFieldField;
            }
            set {
                this.customFieldField = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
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
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public partial class DialingSettings {
        
        private int enableDialingRulesField;

        private bool enableDialingRulesFieldSpecified;

        public int EnableDialingRules {
            get {
                return this.enableDialingRulesField;
            }
            set {
                this.enableDialingRulesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableDialingRulesSpecified {
            get {
                return this.enableDialingRulesFieldSpecified;
            }
            set {
                this.enableDialingRulesFieldSpecified = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public partial class CallLogSettings {
        
        private bool showCallNameAndNumberDefaultField;

        private bool showCallNameAndNumberDefaultFieldSpecified;

        public bool ShowCallNameAndNumberDefault {
            get {
                return this.showCallNameAndNumberDefaultField;
            }
            set {
                this.showCallNameAndNumberDefaultField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowCallNameAndNumberDefaultSpecified {
            get {
                return this.showCallNameAndNumberDefaultFieldSpecified;
            }
            set {
                this.showCallNameAndNumberDefaultFieldSpecified = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute("Discover", Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
    public partial class Discover {
        
        private bool autoRunField;
        
        private bool autoRunFieldSpecified;
        
        private string autoRunDateTimeField;
        
        private string serverField;
        
        private string serverDirectoryField;
        
        private string serverFileField;
        
        private int groupField;
        
        private bool groupFieldSpecified;
        
        public bool AutoRun {
            get {
                return this.autoRunField;
            }
            set {
                this.autoRunField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoRunSpecified {
            get {
                return this.autoRunFieldSpecified;
            }
            set {
                this.autoRunFieldSpecified = value;
            }
        }
        
        public string AutoRunDateTime {
            get {
                return this.autoRunDateTimeField;
            }
            set {
                this.autoRunDateTimeField = value;
            }
        }
        
        public string Server {
            get {
                return this.serverField;
            }
            set {
                this.serverField = value;
            }
        }
        
        public string ServerDirectory {
            get {
                return this.serverDirectoryField;
            }
            set {
                this.serverDirectoryField = value;
            }
        }
        
        public string ServerFile {
            get {
                return this.serverFileField;
            }
            set {
                this.serverFileField = value;
            }
        }
        
        public int Group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupSpecified {
            get {
                return this.groupFieldSpecified;
            }
            set {
                this.groupFieldSpecified = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute("Login", Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
    public partial class Login {
        
        private int networkRegionField;
        
        private bool networkRegionFieldSpecified;
        
        private bool rememberLoginCredentialsField;
        
        private bool rememberLoginCredentialsFieldSpecified;
        
        private bool rememberLoginPasswordField;
        
        private bool rememberLoginPasswordFieldSpecified;
        
        private bool allowAutoLoginField;
        
        private bool allowAutoLoginFieldSpecified;
        
        private bool allowSignalProtocolChangeField;
        
        private bool allowSignalProtocolChangeFieldSpecified;
        
        private bool allowMyComputerLoginField;
        
        private bool allowMyComputerLoginFieldSpecified;
        
        private bool allowDeskPhoneLoginField;
        
        private bool allowDeskPhoneLoginFieldSpecified;
        
        private bool allowOtherPhoneLoginField;
        
        private bool allowOtherPhoneLoginFieldSpecified;
        
        private bool allowLanguageChangeField;
        
        private bool allowLanguageChangeFieldSpecified;
        
        public int NetworkRegion {
            get {
                return this.networkRegionField;
            }
            set {
                this.networkRegionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NetworkRegionSpecified {
            get {
                return this.networkRegionFieldSpecified;
            }
            set {
                this.networkRegionFieldSpecified = value;
            }
        }
        
        public bool RememberLoginCredentials {
            get {
                return this.rememberLoginCredentialsField;
            }
            set {
                this.rememberLoginCredentialsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RememberLoginCredentialsSpecified {
            get {
                return this.rememberLoginCredentialsFieldSpecified;
            }
            set {
                this.rememberLoginCredentialsFieldSpecified = value;
            }
        }
        
        public bool RememberLoginPassword {
            get {
                return this.rememberLoginPasswordField;
            }
            set {
                this.rememberLoginPasswordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RememberLoginPasswordSpecified {
            get {
                return this.rememberLoginPasswordFieldSpecified;
            }
            set {
                this.rememberLoginPasswordFieldSpecified = value;
            }
        }
        
        public bool AllowAutoLogin {
            get {
                return this.allowAutoLoginField;
            }
            set {
                this.allowAutoLoginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowAutoLoginSpecified {
            get {
                return this.allowAutoLoginFieldSpecified;
            }
            set {
                this.allowAutoLoginFieldSpecified = value;
            }
        }
        
        public bool AllowSignalProtocolChange {
            get {
                return this.allowSignalProtocolChangeField;
            }
            set {
                this.allowSignalProtocolChangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowSignalProtocolChangeSpecified {
            get {
                return this.allowSignalProtocolChangeFieldSpecified;
            }
            set {
                this.allowSignalProtocolChangeFieldSpecified = value;
            }
        }
        
        public bool AllowMyComputerLogin {
            get {
                return this.allowMyComputerLoginField;
            }
            set {
                this.allowMyComputerLoginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowMyComputerLoginSpecified {
            get {
                return this.allowMyComputerLoginFieldSpecified;
            }
            set {
                this.allowMyComputerLoginFieldSpecified = value;
            }
        }
        
        public bool AllowDeskPhoneLogin {
            get {
                return this.allowDeskPhoneLoginField;
            }
            set {
                this.allowDeskPhoneLoginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowDeskPhoneLoginSpecified {
            get {
                return this.allowDeskPhoneLoginFieldSpecified;
            }
            set {
                this.allowDeskPhoneLoginFieldSpecified = value;
            }
        }
        
        public bool AllowOtherPhoneLogin {
            get {
                return this.allowOtherPhoneLoginField;
            }
            set {
                this.allowOtherPhoneLoginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowOtherPhoneLoginSpecified {
            get {
                return this.allowOtherPhoneLoginFieldSpecified;
            }
            set {
                this.allowOtherPhoneLoginFieldSpecified = value;
            }
        }
        
        public bool AllowLanguageChange {
            get {
                return this.allowLanguageChangeField;
            }
            set {
                this.allowLanguageChangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowLanguageChangeSpecified {
            get {
                return this.allowLanguageChangeFieldSpecified;
            }
            set {
                this.allowLanguageChangeFieldSpecified = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute("Customize", Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
    public partial class Customize {
        
        private CallLogSettings callLogField;

        private DialingSettings dialingField;

        private GeneralUISettings uISettingsField;

        private DirectorySettings directoryField;

        private IMPresenceSettings iMPresenceField;

        public CallLogSettings CallLog {
            get {
                return this.callLogField;
            }
            set {
                this.callLogField = value;
            }
        }

        public DialingSettings Dialing {
            get {
                return this.dialingField;
            }
            set {
                this.dialingField = value;
            }
        }

        public GeneralUISettings UISettings {
            get {
                return this.uISettingsField;
            }
            set {
                this.uISettingsField = value;
            }
        }

        public DirectorySettings Directory {
            get {
                return this.directoryField;
            }
            set {
                this.directoryField = value;
            }
        }

        public IMPresenceSettings IMPresence {
            get {
                return this.iMPresenceField;
            }
            set {
                this.iMPresenceField = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute("DialingRulesPatternList", Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
    public partial class DialingRulesPatternList {
        
        private DialingRulesPatternType[] dialingRulesPatternField;
        
        [System.Xml.Serialization.XmlElementAttribute("DialingRulesPattern")]
        public DialingRulesPatternType[] DialingRulesPattern {
            get {
                return this.dialingRulesPatternField;
            }
            set {
                this.dialingRulesPatternField = value;
            }
        }
    }
    
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public partial class DialingRulesPatternType {
        
        private int typeField;
        
        private string patternField;
        
        private string subStringField;
        
        private int minLengthField;
        
        private int maxLengthField;
        
        private int deleteLengthField;
        
        public DialingRulesPatternType() {
            this.typeField = 0;
            this.minLengthField = 0;
            this.maxLengthField = 0;
            this.deleteLengthField = 0;
        }
        
        public int type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string pattern {
            get {
                return this.patternField;
            }
            set {
                this.patternField = value;
            }
        }
        
        public string subString {
            get {
                return this.subStringField;
            }
            set {
                this.subStringField = value;
            }
        }
        
        public int minLength {
            get {
                return this.minLengthField;
            }
            set {
                this.minLengthField = value;
            }
        }
        
        public int maxLength {
            get {
                return this.maxLengthField;
            }
            set {
                this.maxLengthField = value;
            }
        }
        
        public int deleteLength {
            get {
                return this.deleteLengthField;
            }
            set {
                this.deleteLengthField = value;
            }
        }
    }
}
