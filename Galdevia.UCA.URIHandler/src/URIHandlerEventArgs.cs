/*
 * Enumerations and event-argument classes that URIHandler raises. A link's verb is sorted into
 * URIHandlerVerbType, and a call link also gets an audio or video mode. Each request carries the
 * whole link as Context, together with the suppressPrompt flag given to URIHandler.Start. Log
 * events pair a severity with their text.
 */
using System;
using System.Collections.Generic;

namespace Galdevia.UCA.URIHandler
{
    public enum URIHandlerVerbType
    {
        /// <summary>
        /// Any verb other than call, video or message; URIHandler logs such links and raises no
        /// request.
        /// </summary>
        Unknown,
        /// <summary>
        /// Covers both the call and the video verb; CallingMode tells them apart.
        /// </summary>
        MakeCall,
        Message
    }

    public enum URIHandlerCallingMode
    {
        Audio,
        Video
    }

    public enum URIHandlerLogMessageType
    {
        Error,
        Warning
    }

    /// <summary>
    /// A call asked for by a link: the address to call, audio or video, and the whole link.
    /// </summary>
    public class URIHandlerCallEventArgs : EventArgs
    {
        public URIHandlerCallEventArgs(string uri, URIHandlerCallingMode callingMode, string context, bool suppressPrompt)
        {
            Uri = uri;
            CallingMode = callingMode;
            Context = context;
            SuppressPrompt = suppressPrompt;
        }

        /// <summary>
        /// The target with a tel:, sip: or im: prefix removed, held as a plain string, not a
        /// System.Uri.
        /// </summary>
        public string Uri { get; private set; }
        public URIHandlerCallingMode CallingMode { get; private set; }
        public string Context { get; private set; }
        public bool SuppressPrompt { get; private set; }
    }

    /// <summary>
    /// An instant-message session asked for by a link, with its participants' addresses.
    /// </summary>
    public class URIHandlerMessageEventArgs : EventArgs
    {
        public URIHandlerMessageEventArgs(List<string> participants, string context, bool suppressPrompt)
        {
            Participants = participants;
            Context = context;
            SuppressPrompt = suppressPrompt;
        }

        public List<string> Participants { get; private set; }
        public string Context { get; private set; }
        public bool SuppressPrompt { get; private set; }
    }

    public class URIHandlerLogEventArgs : EventArgs
    {
        public URIHandlerLogEventArgs(URIHandlerLogMessageType logType, string message)
        {
            LogType = logType;
            Message = message;
        }

        public URIHandlerLogMessageType LogType { get; private set; }
        public string Message { get; private set; }
    }
}
