namespace dorlanix.Config {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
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
}
