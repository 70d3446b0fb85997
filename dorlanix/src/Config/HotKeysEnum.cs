namespace dorlanix.Config
{
    /// <summary>
    /// The actions a hot key can start; stored with each key in the user's settings.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.SerializableAttribute()]
    public enum HotKeysEnum
    {
        CallAnswer,
        CallEnd,
        ApplicationShowHide,
        CallFromClipboard
    }
}
