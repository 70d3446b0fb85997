namespace dorlanix.Config
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xml.galdevia.com/endpointAPI")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum CheckingType
    {

        Off,

        [System.Xml.Serialization.XmlEnumAttribute("Best-Effort")]
        BestEffort,

        Mandatory,
    }
}
