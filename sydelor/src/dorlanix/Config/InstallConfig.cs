using System.Xml.Serialization;

namespace dorlanix.Config
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
    public class InstallConfig {
        
        private int signalProtocolField;
        
        private bool signalProtocolFieldSpecified;
        
        private bool enableVideoField;
        
        private bool enableVideoFieldSpecified;
        
        private bool enableOneXPortalField;
        
        private bool enableOneXPortalFieldSpecified;
        
        private bool enableCCEIntegrationField;
        
        private bool enableCCEIntegrationFieldSpecified;
        
        private bool isUpgradeField;
        
        private bool isUpgradeFieldSpecified;
        
        private bool citrixModeField;
        
        private bool citrixModeFieldSpecified;
        
        private string cultureNameField;
        
        private bool enablePrivateCallsField;
        
        private bool enablePrivateCallsFieldSpecified;
        
        private int dscpForVideoField;
        
        private bool dscpForVideoFieldSpecified;
        
        private bool enablePresenceForSearchResultField;
        
        private bool enablePresenceForSearchResultFieldSpecified;
        
        private bool auraOnlyEnvironmentField;
        
        private bool auraOnlyEnvironmentFieldSpecified;
        
        private string attributeNameField;
        
        private bool bypassSetupWizardField;
        
        private bool bypassSetupWizardFieldSpecified;
        
        private bool enableFileTransferField;
        
        private bool enableFileTransferFieldSpecified;
        
        private bool enableOutlookNameLookupField;
        
        private bool enableOutlookNameLookupFieldSpecified;
        
        private CheckingType enableRevocationCheckingField;
        
        private bool enableRevocationCheckingFieldSpecified;
        
        private int outlookMinDigitMatchField;
        
        private bool outlookMinDigitMatchFieldSpecified;
        
        private int maxTrustCertsField;
        
        private bool maxTrustCertsFieldSpecified;
        
        private string smsGatewayField;
        
        private string smsPrefixField;

        private string faxGatewayField;

        private string faxPrefixField;

        private bool enableOutlookPresenceForNonFavField;

        private bool enableOutlookPresenceForNonFavFieldSpecified;

        private bool enableHostnameValidationField;

        private bool enableHostnameValidationFieldSpecified;

        public int SignalProtocol {
            get {
                return this.signalProtocolField;
            }
            set {
                this.signalProtocolField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SignalProtocolSpecified {
            get {
                return this.signalProtocolFieldSpecified;
            }
            set {
                this.signalProtocolFieldSpecified = value;
            }
        }
        
        public bool EnableVideo {
            get {
                return this.enableVideoField;
            }
            set {
                this.enableVideoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableVideoSpecified {
            get {
                return this.enableVideoFieldSpecified;
            }
            set {
                this.enableVideoFieldSpecified = value;
            }
        }
        
        public bool EnableOneXPortal {
            get {
                return this.enableOneXPortalField;
            }
            set {
                this.enableOneXPortalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableOneXPortalSpecified {
            get {
                return this.enableOneXPortalFieldSpecified;
            }
            set {
                this.enableOneXPortalFieldSpecified = value;
            }
        }
        
        public bool EnableCCEIntegration {
            get {
                return this.enableCCEIntegrationField;
            }
            set {
                this.enableCCEIntegrationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableCCEIntegrationSpecified {
            get {
                return this.enableCCEIntegrationFieldSpecified;
            }
            set {
                this.enableCCEIntegrationFieldSpecified = value;
            }
        }
        
        public bool IsUpgrade {
            get {
                return this.isUpgradeField;
            }
            set {
                this.isUpgradeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsUpgradeSpecified {
            get {
                return this.isUpgradeFieldSpecified;
            }
            set {
                this.isUpgradeFieldSpecified = value;
            }
        }
        
        public bool CitrixMode {
            get {
                return this.citrixModeField;
            }
            set {
                this.citrixModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CitrixModeSpecified {
            get {
                return this.citrixModeFieldSpecified;
            }
            set {
                this.citrixModeFieldSpecified = value;
            }
        }
        
        public string CultureName {
            get {
                return this.cultureNameField;
            }
            set {
                this.cultureNameField = value;
            }
        }
        
        public bool EnablePrivateCalls {
            get {
                return this.enablePrivateCallsField;
            }
            set {
                this.enablePrivateCallsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnablePrivateCallsSpecified {
            get {
                return this.enablePrivateCallsFieldSpecified;
            }
            set {
                this.enablePrivateCallsFieldSpecified = value;
            }
        }
        
        public int DscpForVideo {
            get {
                return this.dscpForVideoField;
            }
            set {
                this.dscpForVideoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DscpForVideoSpecified {
            get {
                return this.dscpForVideoFieldSpecified;
            }
            set {
                this.dscpForVideoFieldSpecified = value;
            }
        }
        
        public bool EnablePresenceForSearchResult {
            get {
                return this.enablePresenceForSearchResultField;
            }
            set {
                this.enablePresenceForSearchResultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnablePresenceForSearchResultSpecified {
            get {
                return this.enablePresenceForSearchResultFieldSpecified;
            }
            set {
                this.enablePresenceForSearchResultFieldSpecified = value;
            }
        }
        
        public bool AuraOnlyEnvironment {
            get {
                return this.auraOnlyEnvironmentField;
            }
            set {
                this.auraOnlyEnvironmentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AuraOnlyEnvironmentSpecified {
            get {
                return this.auraOnlyEnvironmentFieldSpecified;
            }
            set {
                this.auraOnlyEnvironmentFieldSpecified = value;
            }
        }
        
        public string AttributeName {
            get {
                return this.attributeNameField;
            }
            set {
                this.attributeNameField = value;
            }
        }
        
        public bool BypassSetupWizard {
            get {
                return this.bypassSetupWizardField;
            }
            set {
                this.bypassSetupWizardField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BypassSetupWizardSpecified {
            get {
                return this.bypassSetupWizardFieldSpecified;
            }
            set {
                this.bypassSetupWizardFieldSpecified = value;
            }
        }
        
        public bool EnableFileTransfer {
            get {
                return this.enableFileTransferField;
            }
            set {
                this.enableFileTransferField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableFileTransferSpecified {
            get {
                return this.enableFileTransferFieldSpecified;
            }
            set {
                this.enableFileTransferFieldSpecified = value;
            }
        }
        
        public bool EnableOutlookNameLookup {
            get {
                return this.enableOutlookNameLookupField;
            }
            set {
                this.enableOutlookNameLookupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableOutlookNameLookupSpecified {
            get {
                return this.enableOutlookNameLookupFieldSpecified;
            }
            set {
                this.enableOutlookNameLookupFieldSpecified = value;
            }
        }
        
        public CheckingType EnableRevocationChecking {
            get {
                return this.enableRevocationCheckingField;
            }
            set {
                this.enableRevocationCheckingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableRevocationCheckingSpecified {
            get {
                return this.enableRevocationCheckingFieldSpecified;
            }
            set {
                this.enableRevocationCheckingFieldSpecified = value;
            }
        }
        
        public int OutlookMinDigitMatch {
            get {
                return this.outlookMinDigitMatchField;
            }
            set {
                this.outlookMinDigitMatchField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OutlookMinDigitMatchSpecified {
            get {
                return this.outlookMinDigitMatchFieldSpecified;
            }
            set {
                this.outlookMinDigitMatchFieldSpecified = value;
            }
        }
        
        public int MaxTrustCerts {
            get {
                return this.maxTrustCertsField;
            }
            set {
                this.maxTrustCertsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxTrustCertsSpecified {
            get {
                return this.maxTrustCertsFieldSpecified;
            }
            set {
                this.maxTrustCertsFieldSpecified = value;
            }
        }
        
        public string SmsGateway {
            get {
                return this.smsGatewayField;
            }
            set {
                this.smsGatewayField = value;
            }
        }
        
        public string SmsPrefix {
            get {
                return this.smsPrefixField;
            }
            set {
                this.smsPrefixField = value;
            }
        }

        public string FaxGateway {
            get {
                return this.faxGatewayField;
            }
            set {
                this.faxGatewayField = value;
            }
        }

        public string FaxPrefix {
            get {
                return this.faxPrefixField;
            }
            set {
                this.faxPrefixField = value;
            }
        }

        public bool EnableOutlookPresenceForNonFav {
            get {
                return this.enableOutlookPresenceForNonFavField;
            }
            set {
                this.enableOutlookPresenceForNonFavField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableOutlookPresenceForNonFavSpecified {
            get {
                return this.enableOutlookPresenceForNonFavFieldSpecified;
            }
            set {
                this.enableOutlookPresenceForNonFavFieldSpecified = value;
            }
        }

        public bool EnableHostnameValidation {
            get {
                return this.enableHostnameValidationField;
            }
            set {
                this.enableHostnameValidationField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableHostnameValidationSpecified {
            get {
                return this.enableHostnameValidationFieldSpecified;
            }
            set {
                this.enableHostnameValidationFieldSpecified = value;
            }
        }
    }
}
