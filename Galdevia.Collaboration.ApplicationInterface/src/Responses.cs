using System.Collections.Generic;
using System.Runtime.Serialization;
using Galdevia.Collaboration.ApplicationConfiguration;

namespace Galdevia.Collaboration.ApplicationInterface
{
    /// <summary>
    /// Outcome of a request to the collaboration service. Failure is the default, so a response
    /// that was never filled in does not read as a success.
    /// </summary>
    public enum ResponseCode
    {
        Failure = 0,
        Success = 1
    }

    /// <summary>
    /// State of a browser settings panel; Pending while it is still open.
    /// </summary>
    public enum BrowserSettingsPanelStatus
    {
        Pending = 0,
        HasCompleted,
        HasDismissed
    }

    /// <summary>
    /// Answer to Configuration: the application settings.
    /// </summary>
    [DataContract]
    public class ConfigurationResponse
    {
        [DataMember]
        public Configuration ApplicationConfiguration { get; set; }
    }

    /// <summary>
    /// Answer to UrlData: how numbers are to be marked on a web page.
    /// </summary>
    [DataContract]
    public class UrlDataResponse
    {
        /// <summary>
        /// Two-letter ISO code of the page's default country.
        /// </summary>
        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public List<Range> Ranges { get; set; }

        [DataMember]
        public List<Pattern> Patterns { get; set; }

        [DataMember]
        public string PasscodeTokens { get; set; }

        /// <summary>
        /// Time allowed for parsing the page, in milliseconds.
        /// </summary>
        [DataMember]
        public int ParserTimeout { get; set; }

        /// <summary>
        /// Whether numbers on the page must not be marked.
        /// </summary>
        [DataMember]
        public bool Blocked { get; set; }
    }

    /// <summary>
    /// Answer to GetBrowserSettingsPanelStatus.
    /// </summary>
    [DataContract]
    public class SettingsPanelResponse
    {
        [DataMember]
        public BrowserSettingsPanelStatus Result { get; set; }
    }

    /// <summary>
    /// Answer to ServerInfo; Success while the service runs.
    /// </summary>
    [DataContract]
    public class ServerResponse
    {
        [DataMember]
        public ResponseCode Status { get; set; }
    }

    /// <summary>
    /// Answer to GetContactData: the directory numbers of a contact.
    /// </summary>
    [DataContract]
    public class ContactResponse
    {
        [DataMember]
        public ResponseCode Status { get; set; }

        [DataMember]
        public List<string> BusinessNumbers { get; set; }

        [DataMember]
        public List<string> MobileNumbers { get; set; }
    }

    /// <summary>
    /// Answer to ResourceRoots: the roots under which GetResource serves files.
    /// </summary>
    [DataContract]
    public class ResourceRootsResponse
    {
        [DataMember]
        public List<string> Roots { get; set; }
    }
}
