namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class MessagingData {
        private MessageAccessMode messageAccessModeField;
        private bool enableMessageAccessField;
        private string messageAccessNumberField;
        private string messageAccessApplicationField;
        private string messageAccessWebPageField;

        public MessagingData() {
            this.messageAccessModeField = MessageAccessMode.DialNumber;
            this.enableMessageAccessField = false;
            this.messageAccessNumberField = "";
            this.messageAccessApplicationField = "";
            this.messageAccessWebPageField = "";
        }
        
        public MessageAccessMode MessageAccessMode {
            get {
                return this.messageAccessModeField;
            }
            set {
                this.messageAccessModeField = value;
            }
        }
        
        public bool EnableMessageAccess {
            get {
                return this.enableMessageAccessField;
            }
            set {
                this.enableMessageAccessField = value;
            }
        }
        
        public string MessageAccessNumber {
            get {
                return this.messageAccessNumberField;
            }
            set {
                this.messageAccessNumberField = value;
            }
        }
        
        public string MessageAccessApplication {
            get {
                return this.messageAccessApplicationField;
            }
            set {
                this.messageAccessApplicationField = value;
            }
        }
        
        public string MessageAccessWebPage {
            get {
                return this.messageAccessWebPageField;
            }
            set {
                this.messageAccessWebPageField = value;
            }
        }
    }
}
