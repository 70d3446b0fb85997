namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AudioData {
        private int maxAGCComfortLevelField;
        private int minAGCComfortLevelField;
        private int agcTargetSignalLevelField;
        private bool muteRingingField;
        private bool alwaysUseLWMValueField;
        
        public AudioData() {
            this.maxAGCComfortLevelField = 28000;
            this.minAGCComfortLevelField = 4000;
            this.agcTargetSignalLevelField = 5600;
            this.muteRingingField = false;
            this.alwaysUseLWMValueField = false;
        }
        
        public int MaxAGCComfortLevel {
            get {
                return this.maxAGCComfortLevelField;
            }
            set {
                this.maxAGCComfortLevelField = value;
            }
        }
        
        public int MinAGCComfortLevel {
            get {
                return this.minAGCComfortLevelField;
            }
            set {
                this.minAGCComfortLevelField = value;
            }
        }
        
        public int AgcTargetSignalLevel {
            get {
                return this.agcTargetSignalLevelField;
            }
            set {
                this.agcTargetSignalLevelField = value;
            }
        }
        
        public bool MuteRinging {
            get {
                return this.muteRingingField;
            }
            set {
                this.muteRingingField = value;
            }
        }
        
        public bool AlwaysUseLWMValue {
            get {
                return this.alwaysUseLWMValueField;
            }
            set {
                this.alwaysUseLWMValueField = value;
            }
        }
    }
}
