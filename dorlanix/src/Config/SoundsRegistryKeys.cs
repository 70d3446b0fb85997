namespace dorlanix.Config{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xml.galdevia.com/endpointAPI")]
    public class SoundsRegistryKeys {
        private string key;
        private string soundFile;
        public SoundsRegistryKeys() {
        }

        public SoundsRegistryKeys(string key, string soundFile) {
            Key = key;
            SoundFile = soundFile;
        }

        public string Key {
            get {
                return this.key;
            }
            set {
                this.key = value;
            }
        }

        public string SoundFile {
            get {
                return this.soundFile;
            }
            set {
                this.soundFile = value;
            }
        }
    }
}
