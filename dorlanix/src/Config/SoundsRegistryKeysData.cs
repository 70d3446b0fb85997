namespace dorlanix.Config{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xml.galdevia.com/endpointAPI")]
    public class SoundsRegistryKeysData
    {
        private System.Collections.Generic.List<SoundsRegistryKeys> registryKeysField;

        public System.Collections.Generic.List<SoundsRegistryKeys> RegistryKeys
        {
            get
            {
                return this.registryKeysField;
            }
            set
            {
                this.registryKeysField = value;
            }
        }
    }
}
