namespace dorlanix.Config {
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace=@"http://xml.vendor.example/endpointAPI", IsNullable=true)]
    public partial class HotKeysData {
        private HotKey[] keySetField;
        public HotKey[] KeySet {
            get {
                return this.keySetField;
            }
            set {
                this.keySetField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = @"http://xml.vendor.example/endpointAPI", IsNullable = true)]
    public partial class HotKey {
        private HotKeysEnum typeField;
        private int keyField;
        private int modifiersField;
        private bool isGlobalField;
        private string resourceKeyField;
        public HotKeysEnum Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        public int Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        public int Modifiers {
            get {
                return this.modifiersField;
            }
            set {
                this.modifiersField = value;
            }
        }
        public bool IsGlobal {
            get {
                return this.isGlobalField;
            }
            set {
                this.isGlobalField = value;
            }
        }
        public string ResourceKey {
            get {
                return this.resourceKeyField;
            }
            set {
                this.resourceKeyField = value;
            }
        }
    }
}
