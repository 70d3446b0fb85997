namespace dorlanix.Config {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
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
}
