namespace dorlanix.Config{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public class ApplicationData {
        private System.Boolean bypassPortLogicField = false;
        private System.Boolean bypassRecoveryField = false;
        private System.String cultureNameField = "";
        private System.String lastTuningWizardVersionRunField = "0";
        private System.Boolean autoLoginField = false;
        private System.Boolean showDTMFField = false;
        private int statsUpdateFreqField = 5000;
        private string autoDiscoverDateTimeField = "1970-12-31T23:59:59";
        private int timeOutDeviceChangeNotificationField = 10;
        private int timeOutNewDeviceNotificationField = 60;
        private int timeOutSmallSizedNotificationField = 60;
        private int signalProtocolField = 2;
        private System.Boolean runWizardField = true;
        private System.Boolean runOneXCESWizardField = true;
        private SearchField[] fieldOrganizerListField;

        private int cESLoginTimeoutField = 30;
        
        public ApplicationData() {
        }

        public bool BypassPortLogic
        {
            get
            {
                return this.bypassPortLogicField;
            }
            set
            {
                this.bypassPortLogicField = value;
            }
        }
        
        public bool BypassRecovery {
            get {
                return this.bypassRecoveryField;
            }
            set {
                this.bypassRecoveryField = value;
            }
        }
        
        public string CultureName
        {
            get {
                return this.cultureNameField;
            }
            set {
                this.cultureNameField = value;
            }
        }
        
        public string LastTuningWizardVersionRun
        {
            get {
                return this.lastTuningWizardVersionRunField;
            }
            set {
                this.lastTuningWizardVersionRunField = value;
            }
        }
        
        public bool AutoLogin
        {
            get {
                return this.autoLoginField;
            }
            set {
                this.autoLoginField = value;
            }
        }

        public bool ShowDTMF
        {
            get
            {
                return this.showDTMFField;
            }
            set
            {
                this.showDTMFField = value;
            }
        }
        
        public int StatsUpdateFreq
        {
            get
            {
                return this.statsUpdateFreqField;
            }
            set
            {
                this.statsUpdateFreqField = value;
            }
        }
        
        public string AutoDiscoverDateTime
        {
            get
            {
                return this.autoDiscoverDateTimeField;
            }
            set
            {
                this.autoDiscoverDateTimeField = value;
            }
        }
        
        public int TimeOutDeviceChangeNotification
        {
            get
            {
                return this.timeOutDeviceChangeNotificationField;
            }
            set
            {
                this.timeOutDeviceChangeNotificationField = value;
            }
        }
        
        public int TimeOutNewDeviceNotification
        {
            get
            {
                return this.timeOutNewDeviceNotificationField;
            }
            set
            {
                this.timeOutNewDeviceNotificationField = value;
            }
        }
        
        public int TimeOutSmallSizedNotification
        {
            get
            {
                return this.timeOutSmallSizedNotificationField;
            }
            set
            {
                this.timeOutSmallSizedNotificationField = value;
            }
        }
        
        public int SignalProtocol {
            get {
                return this.signalProtocolField;
            }
            set {
                this.signalProtocolField = value;
            }
        }
        
        public bool RunWizard {
            get {
                return this.runWizardField;
            }
            set {
                this.runWizardField = value;
            }
        }
        
        public bool RunOneXCESWizard {
            get {
                return this.runOneXCESWizardField;
            }
            set {
                this.runOneXCESWizardField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("field", IsNullable=false)]
        public SearchField[] fieldOrganizerList {
            get {
                return this.fieldOrganizerListField;
            }
            set {
                this.fieldOrganizerListField = value;
            }
        }

        public int CESLoginTimeout

        {
            get
            {
                return this.cESLoginTimeoutField;
            }
            set
            {
                this.cESLoginTimeoutField = value;
            }
        }
    }
}
