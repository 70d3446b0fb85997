using System;

namespace dorlanix.Info
{
    /// <summary>
    /// One message of an instant-message conversation.
    /// </summary>
    public class InstantMessage
    {
        public string Content { get; set; }

        /// <summary>
        /// The message in its formatted (XHTML) form; empty for plain text.
        /// </summary>
        public string FormattedContent { get; set; }

        public string From { get; set; }

        public bool IsDelayed { get; set; }

        /// <summary>
        /// The message reports a failure to deliver rather than text from a person.
        /// </summary>
        public bool IsError { get; set; }

        public bool IsIncoming { get; set; }

        public string SessionId { get; set; }

        public DateTime Time { get; set; }
    }
}
