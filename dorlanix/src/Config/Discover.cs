namespace dorlanix.Config {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]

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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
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
}
