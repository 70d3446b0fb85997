using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Galdevia.Collaboration.ApplicationConfiguration
{
    /// <summary>
    /// The application settings, read from ApplicationConfiguration.xml and handed to clients by the
    /// collaboration service.
    /// </summary>
    [DataContract]
    public class Configuration
    {
        /// <summary>
        /// Port of the local collaboration service, as text.
        /// </summary>
        [DataMember]
        public string ServicePort { get; set; }

        /// <summary>
        /// Whether the service registers itself as the IM provider; null when not configured.
        /// </summary>
        [DataMember]
        public bool? EnableCustomIMProviders { get; set; }

        [DataMember]
        public SmartTagSettings SmartTag { get; set; }

        [DataMember]
        public ConferenceSettings Conference { get; set; }
    }

    /// <summary>
    /// The custom number rules used when recognising numbers in documents.
    /// </summary>
    [DataContract]
    public class SmartTagSettings
    {
        [DataMember]
        public List<Pattern> Patterns { get; set; }

        [DataMember]
        public List<Range> Ranges { get; set; }
    }

    /// <summary>
    /// Conference settings.
    /// </summary>
    [DataContract]
    public class ConferenceSettings
    {
        /// <summary>
        /// Words that introduce a conference passcode, separated by "|".
        /// </summary>
        [DataMember]
        public string PasscodeTokens { get; set; }
    }

    /// <summary>
    /// A custom number rule: text matching Expression (a regular expression) is a number. When
    /// Format is set, the number to call is the match's Result(Format), e.g. "+44207$1".
    /// </summary>
    [DataContract]
    public class Pattern
    {
        [DataMember]
        public string Expression { get; set; }

        [DataMember]
        public string Format { get; set; }
    }

    /// <summary>
    /// A block of short numbers, e.g. extensions 2000 to 2999: a number of Start's length between
    /// Start and End is recognised and called as written.
    /// </summary>
    [DataContract]
    public class Range
    {
        [DataMember]
        public string Start { get; set; }

        [DataMember]
        public string End { get; set; }
    }
}
