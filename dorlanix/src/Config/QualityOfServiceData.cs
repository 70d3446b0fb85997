namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QualityOfServiceData {
        private int userSpecifiedDSCPValueForAudioField;
        private int userSpecifiedLayer2PriorityValueForAudioField;
        
        public QualityOfServiceData() {
            this.userSpecifiedDSCPValueForAudioField = 46;
            this.userSpecifiedLayer2PriorityValueForAudioField = 6;
        }

        public int UserSpecifiedDSCPValueForAudio {
            get {
                return this.userSpecifiedDSCPValueForAudioField;
            }
            set {
                this.userSpecifiedDSCPValueForAudioField = value;
            }
        }

        public int UserSpecifiedLayer2PriorityValueForAudio {
            get {
                return this.userSpecifiedLayer2PriorityValueForAudioField;
            }
            set {
                this.userSpecifiedLayer2PriorityValueForAudioField = value;
            }
        }
    }
}
