namespace dorlanix.Config {
    using System.Xml.Serialization;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xml.galdevia.com/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://xml.galdevia.com/endpointAPI", IsNullable=false)]
    public class CallLog {
        private bool showCallNameAndNumberDefaultField;
        private bool showCallNameAndNumberDefaultFieldSpecified;
        
        /// <remarks/>
        public bool ShowCallNameAndNumberDefault {
            get {
                return this.showCallNameAndNumberDefaultField;
            }
            set {
                this.showCallNameAndNumberDefaultField = value;
            }
        }
        
        /// <remarks/>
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
