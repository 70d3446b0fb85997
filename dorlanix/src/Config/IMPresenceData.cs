/*
 * Holds instant-messaging presence settings with built-in defaults and overlays values from an
 * IMPresenceSettings object onto them. Load copies only the fields whose matching Specified flag
 * is set, so unspecified entries keep their prior values. GetDebugString then renders every
 * current value as indented lines.
 */
using System;
using System.Xml.Serialization;

namespace dorlanix.Config
{
    public class IMPresenceData
    {
        //Private Fields
        private Boolean? enableUserIdleTimer = null;
        /// <summary>
        /// The default of 10 stays in effect unless Load receives settings whose
        /// UserIdleTimeoutSpecified is true.
        /// </summary>
        private Int32 userIdleTimeout = 10;

        private Boolean? dndSacLink = null;
        private Boolean? allowDndSacLinkChange = null;

        /// <summary>
        /// The default of 8 is replaced only when AdhocPollingTimeoutSpecified is true.
        /// </summary>
        private Int32 adhocPollingTimeout = 8;

        public Boolean? EnableUserIdleTimer
        {
            get
            {
                return this.enableUserIdleTimer;
            }
        }

        public Int32 UserIdleTimeout
        {
            get
            {
                return this.userIdleTimeout;
            }
        }

        public Boolean? DNDSACLink
        {
            get
            {
                return this.dndSacLink;
            }
        }

        public Boolean? AllowDNDSACLinkChange
        {
            get
            {
                return this.allowDndSacLinkChange;
            }
        }

        public Int32 AdhocPollingTimeout
        {
            get
            {
                return this.adhocPollingTimeout;
            }
        }

        /// <summary>
        /// A null argument leaves all fields unchanged. Repeated calls accumulate, with each later
        /// specified value overwriting the earlier one.
        /// </summary>
        public void Load(IMPresenceSettings impresence)
        {
            if (null != impresence)
            {
                // Each Specified check guards its copy, so an absent source value does not reset
                // the default; for example, userIdleTimeout stays 10.
                if (impresence.EnableUserIdleTimerSpecified)
                {
                    this.enableUserIdleTimer = impresence.EnableUserIdleTimer;
                }

                if (impresence.UserIdleTimeoutSpecified)
                {
                    this.userIdleTimeout = impresence.UserIdleTimeout;
                }

                if (impresence.DNDSACLinkSpecified)
                {
                    this.dndSacLink = impresence.DNDSACLink;
                }

                if (impresence.AllowDNDSACLinkChangeSpecified)
                {
                    this.allowDndSacLinkChange = impresence.AllowDNDSACLinkChange;
                }

                if (impresence.AdhocPollingTimeoutSpecified)
                {
                    this.adhocPollingTimeout = impresence.AdhocPollingTimeout;
                }
            }
        }

        public string GetDebugString()
        {
            String debug = String.Empty;

            debug += String.Format("{0}\t{1}", Environment.NewLine, "IMPresenceData");

            // A nullable value's ToString returns an empty string when it is unset, so an unset
            // value prints as EnableUserIdleTimer[].
            debug += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableUserIdleTimer", this.EnableUserIdleTimer.ToString());

            debug += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "UserIdleTimeout", this.UserIdleTimeout.ToString());

            debug += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "DNDSACLink", this.DNDSACLink.ToString());

            debug += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AllowDNDSACLinkChange", this.AllowDNDSACLinkChange.ToString());

            debug += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AdhocPollingTimeout", this.AdhocPollingTimeout.ToString());

            return debug;
        }
    }
}
