/*
 * Turns call, video, conference and instant-message requests into a galdevia-flare URI and hands
 * it to another client process through a named pipe. Each public action rejects blank input,
 * normalizes targets with FormatUri (and passcodes or extensions with their own character
 * filters), fills UriFormat and passes the text to MakeRequest. MakeRequest writes to the first
 * open pipe from the candidate list that the constructor builds. Both a missing pipe and a failed
 * write reach callers as OperationNotAvailableException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Security.Cryptography;
using System.Linq;
using System.Resources;
using Galdevia.Collaboration.Framework;
using VALTETIA.Common;
using log4net;

namespace Galdevia.Collaboration.ServiceProvider.UriHandler
{
    /// <summary>
    /// Exported under five contracts, so MEF can supply this one class to consumers of any of these
    /// provider interfaces.
    /// </summary>
    [Export(typeof(ICollaborationServiceProvider))]
    [Export(typeof(IVideoCallProvider))]
    [Export(typeof(ICallProvider))]
    [Export(typeof(IConferenceCallProvider))]
    [Export(typeof(IInstantMessageProvider))]
    [ServiceProvider(ProviderName = "UriHandler")]
    public class UriHandlerProvider : ICollaborationServiceProvider, ICallProvider, IVideoCallProvider, IInstantMessageProvider, IConferenceCallProvider
    {
        /// <summary>
        /// A link has the form "galdevia-flare:verb?target", e.g. MakeCall("(555) 123-4567") sends
        /// "galdevia-flare:call?tel:5551234567".
        /// </summary>
        private const string Protocol = "galdevia-flare";
        private const string UriFormat = "galdevia-flare:{0}?{1}";
        private const string ConferenceUriFormat = "{0},{1}";
        private const string ParticipantSeparator = ",";

        /// <summary>
        /// Candidate pipe names in probe order, filled once by the constructor and read by
        /// FindPipeName.
        /// </summary>
        private List<string> supportedPipeNames;

        public UriHandlerProvider()
        {
            // Must run before any request, since FindPipeName iterates this list.
            PopulateSupportURIHandlers();
        }

        public void Initialize()
        {
        }

        public void Shutdown()
        {
        }
        public void MakeCall(string number)
        {
            // Whitespace-only input is rejected with ArgumentNullException, not just null, and the
            // other public actions follow the same rule.
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException("number");
            }
            MakeRequest(string.Format(UriFormat, UriVerb.call.ToString(), FormatUri(number)));
        }

        public void MakeVideoCall(string uri)
        {
            if (String.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentNullException("uri");
            }
            MakeRequest(string.Format(UriFormat, UriVerb.video.ToString(), FormatUri(uri)));
        }

        public void SendInstantMessage(List<string> participants, string message)
        {
            if (participants == null || participants.Count == 0 || participants.Exists(s => string.IsNullOrWhiteSpace(s)))
            {
                throw new ArgumentNullException("participants");
            }

            // Each participant is normalized on its own and the results are joined with commas, so
            // two numbers give a target such as tel:5551234567,tel:5559876543.
            MakeRequest(string.Format(UriFormat, UriVerb.message.ToString(), string.Join(ParticipantSeparator, participants.ConvertAll<string>(s => FormatUri(s)))));
        }

        public void MakeConferenceCall(string number, string passcode)
        {
            if (String.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException("number");
            }
            if (String.IsNullOrWhiteSpace(passcode))
            {
                throw new ArgumentNullException("passcode");
            }
            // The normalized number and filtered passcode are joined by a comma, e.g. "5551234567"
            // with "123 456#" gives galdevia-flare:call?tel:5551234567,123456#.
            MakeRequest(string.Format(UriFormat, UriVerb.call.ToString(), string.Format(ConferenceUriFormat, FormatUri(number), FormatPasscode(passcode))));
        }

		public void MakeCallWithExtension(string number, string ext)
        {
            if (String.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException("number");
            }
            if (String.IsNullOrWhiteSpace(ext))
            {
                throw new ArgumentNullException("ext");
            }
            // Same shape as a conference call, but the suffix keeps only digits and *, so an
            // extension of "x 42" is sent as ",42".
            MakeRequest(string.Format(UriFormat, UriVerb.call.ToString(), string.Format(ConferenceUriFormat, FormatUri(number), FormatExtension(ext))));
        }

        internal void MakeRequest(string targetUrl)
        {
            // The pipes are probed on every request, so a client that starts or stops between
            // requests is picked up.
            string pipeName = FindPipeName();

            if (string.IsNullOrEmpty(pipeName))
            {
                logger.Error(string.Format("No named pipe to connect to other UC Client instance"));
                throw new OperationNotAvailableException();
            }

            logger.Debug(string.Format("Invoking {0} via the Named Pipe {1}", targetUrl, pipeName));
            try
            {
                // Any exception from the write is logged with its message and replaced by
                // OperationNotAvailableException, so callers handle one failure type.
                PipeIO.Write(pipeName, targetUrl);
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("Error invoking {0} via the Named Pipe {1}, \nError Mesage [{2}]", targetUrl, pipeName, ex.Message), ex);
                throw new OperationNotAvailableException();
            }
        }

        private void PopulateSupportURIHandlers()
        {
            supportedPipeNames = new List<string>();
            // The per-user name is tried first, then the two shared names, because FindPipeName
            // keeps list order.
            supportedPipeNames.Add(string.Format("{0}.{1}", "galdevia.urlhandler", Environment.UserName));
            supportedPipeNames.Add("urlhandler");
            supportedPipeNames.Add("galdevia.urlhandler");
            
        }
        /// <summary>
        /// Returns the first name that PipeIO reports as open, or an empty string when none is,
        /// which MakeRequest treats as unavailable.
        /// </summary>
        private string FindPipeName()
        {
            foreach (string pipeName in supportedPipeNames)
            {
                bool isPipeOpen = PipeIO.IsPipeOpen(pipeName);
                if (isPipeOpen)
                {
                    return pipeName;
                }
            }
            return string.Empty;
        }

        private string FormatUri(string uri)
        {
            string target = uri;

            // Blank input is returned unchanged.
            if (!string.IsNullOrWhiteSpace(uri))
            {
                // A value containing @ is a SIP address and gets sip: only if it lacks it;
                // otherwise, if a conference-call token appears after the first character, tel: is
                // prepended and nothing is filtered, so the dial sequence survives.
                if (uri.Contains("@"))
                {
                    if (!uri.StartsWith("sip:"))
                    {
                        target = "sip:" + uri;
                    }
                }
                else if (uri.LastIndexOfAny(PhoneUtilities.ConfCallTokens) > 0)
                {
                    //DTMFs for external conference which includes comma
                    target = "tel:" + uri;
                }
                else
                {
                    // Plain numbers keep only digits and +, but a leading PhoneUtilities.Hash
                    // value is kept at the front ahead of that filtered text.
                    string hashString = PhoneUtilities.Hash.ToString();
                    if (uri.StartsWith(hashString))
                    {
                        target = "tel:" + hashString + System.Text.RegularExpressions.Regex.Replace(uri, @"[^\d+]", String.Empty);
                    }
                    else
                    {
                        target = "tel:" + System.Text.RegularExpressions.Regex.Replace(uri, @"[^\d+]", String.Empty);
                    }
                }
            }
            return target;
        }

        private string FormatPasscode(string passcode)
        {
            // Keeps digits, *, # and commas, e.g. "123 456#" becomes "123456#".
            return System.Text.RegularExpressions.Regex.Replace(passcode, @"[^\d*,#]", string.Empty);
        }
        private string FormatExtension(string extension)
        {
            return System.Text.RegularExpressions.Regex.Replace(extension, @"[^\d*]", string.Empty);
        }

        /// <summary>
        /// One shared logger named after this class.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Member names go into the URI verbatim through ToString, so renaming one changes the text
    /// sent over the pipe.
    /// </summary>
    [Serializable]
    public enum UriVerb
    {
        call,
        video,
        message
    }
}
