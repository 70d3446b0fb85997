using System;
using System.Xml.Serialization;

namespace dorlanix.Config
{
    /// <summary>
    /// Dialing rules is the main structure set of every dialing rules.
    /// </summary>
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://xml.galdevia.com/endpointAPI")]
    public class DialingRulesPatternType
    {
        public DialingRulesPatternType()
        {
            type = 0;
            minLength = this.maxLength = this.deleteLength = 0;
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// Gets or sets the pattern.
        /// </summary>
        public string pattern { get; set; }

        /// <summary>
        /// Gets or sets the sub string.
        /// </summary>
        public string subString { get; set; }

        /// <summary>
        /// Gets or sets the min length of the pattern.
        /// </summary>
        public int minLength { get; set; }

        /// <summary>
        /// Gets or sets the max length of the pattern.
        /// </summary>
        public int maxLength { get; set; }

        /// <summary>
        /// Gets or sets the delete length of the pattern.
        /// </summary>
        public int deleteLength { get; set; }
    }

    /// <summary>
    /// IM and presence settings of the administrative configuration.
    /// </summary>
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://xml.galdevia.com/endpointAPI")]
    public class IMPresenceSettings
    {
        /// <summary>
        /// Gets or sets whether the user idle timer is enabled.
        /// </summary>
        public bool EnableUserIdleTimer { get; set; }

        /// <summary>
        /// Gets or sets whether EnableUserIdleTimer was specified.
        /// </summary>
        [XmlIgnore]
        public bool EnableUserIdleTimerSpecified { get; set; }

        /// <summary>
        /// Gets or sets the user idle timeout.
        /// </summary>
        public int UserIdleTimeout { get; set; }

        /// <summary>
        /// Gets or sets whether UserIdleTimeout was specified.
        /// </summary>
        [XmlIgnore]
        public bool UserIdleTimeoutSpecified { get; set; }

        /// <summary>
        /// Gets or sets the DND / SAC link.
        /// </summary>
        public bool DNDSACLink { get; set; }

        /// <summary>
        /// Gets or sets whether DNDSACLink was specified.
        /// </summary>
        [XmlIgnore]
        public bool DNDSACLinkSpecified { get; set; }

        /// <summary>
        /// Gets or sets whether the user may change the DND / SAC link.
        /// </summary>
        public bool AllowDNDSACLinkChange { get; set; }

        /// <summary>
        /// Gets or sets whether AllowDNDSACLinkChange was specified.
        /// </summary>
        [XmlIgnore]
        public bool AllowDNDSACLinkChangeSpecified { get; set; }

        /// <summary>
        /// Gets or sets the adhoc polling timeout.
        /// </summary>
        public int AdhocPollingTimeout { get; set; }

        /// <summary>
        /// Gets or sets whether AdhocPollingTimeout was specified.
        /// </summary>
        [XmlIgnore]
        public bool AdhocPollingTimeoutSpecified { get; set; }
    }

    /// <summary>
    /// Directory settings of the administrative configuration.
    /// </summary>
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://xml.galdevia.com/endpointAPI")]
    public class DirectorySettings
    {
        /// <summary>
        /// Gets or sets the custom field.
        /// </summary>
        public string CustomField { get; set; }
    }
}
