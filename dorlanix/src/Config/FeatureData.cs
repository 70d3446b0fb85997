namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class FeatureData {
        private int portalLogoffDelayField;
        private int contactLookupDelayField;
        private bool enableWipeToDialField;
        private bool enableCCEIntegrationField;
        private bool suppressPromptingForURIMakeCallField;

        public FeatureData() {
            this.portalLogoffDelayField = 0;
            this.contactLookupDelayField = 500;
            this.enableWipeToDialField = true;
            this.enableCCEIntegrationField = true;
            this.suppressPromptingForURIMakeCallField = false;
        }

        public int PortalLogoffDelay {
            get {
                return this.portalLogoffDelayField;
            }
            set {
                this.portalLogoffDelayField = value;
            }
        }
        
        public int ContactLookupDelay {
            get {
                return this.contactLookupDelayField;
            }
            set {
                this.contactLookupDelayField = value;
            }
        }
        
        public bool EnableWipeToDial {
            get {
                return this.enableWipeToDialField;
            }
            set {
                this.enableWipeToDialField = value;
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

        public bool SuppressPromptingForURIMakeCall {
            get {
                return this.suppressPromptingForURIMakeCallField;
            }
            set {
                this.suppressPromptingForURIMakeCallField = value;
            }
        }
    }
}
