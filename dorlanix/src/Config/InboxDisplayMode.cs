namespace dorlanix.Config
{
    /// <summary>
    /// Which list the inbox shows.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.SerializableAttribute()]
    public enum InboxDisplayMode
    {
        None,
        Contacts,
        CallLog,
        Messages
    }

    /// <summary>
    /// How the user reaches the voicemail: a program, a number to dial or a web page.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = @"http://xml.vendor.example/endpointAPI")]
    [System.SerializableAttribute()]
    public enum MessageAccessMode
    {
        Application,
        DialNumber,
        Webpage
    }

    /// <summary>
    /// The inbox modes as the former settings file (uiconfig.xml) spells them.
    /// </summary>
    public enum OldInboxDisplayMode
    {
        NONE,
        CONTACTS,
        CALL_LOG,
        MESSAGES
    }

    /// <summary>
    /// The voicemail access modes as the former settings file (uiconfig.xml) spells them.
    /// </summary>
    public enum OldMessageAccessMode
    {
        APPLICATION,
        DIAL_NUMBER,
        WEBPAGE
    }
}
