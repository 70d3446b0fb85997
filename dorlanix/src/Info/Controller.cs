namespace dorlanix.Info
{
    using System;
    using System.Collections.Generic;
    /// <summary>
    /// Provide the ability to format controller values communicated within the
    /// application environment (SIP CTI Service).
    /// </summary>
    public class Controller
    {
        /// <summary>
        /// Protocol to transport a SIP call.
        /// </summary>
        public enum TransportType
        {
            /// <summary>
            /// None given;  use default protocol (TLS).
            /// </summary>
            None,

            /// <summary>
            /// Call using the transport layer security protocol.
            /// </summary>
            Tls,

            /// <summary>
            /// Call using the transport control protocol.
            /// </summary>
            Tcp,

            /// <summary>
            /// Call using the user datagram protocol.
            /// </summary>
            Udp
        }

        /// <summary>
        /// Contains the TLS transport type string value.
        /// </summary>
        private const string tls = "transport=tls";

        /// <summary>
        /// Contains the TCP transport type string value.
        /// </summary>
        private const string tcp = "transport=tcp";

        /// <summary>
        /// Contains the UDP transport type string value.
        /// </summary>
        private const string udp = "transport=udp";

        /// <summary>
        /// Contains the address portion of the controller value.
        /// </summary>
        private string address = string.Empty;

        /// <summary>
        /// Transport protocol setting applied to the controller value.
        /// </summary>
        private TransportType transport;

        /// <summary>
        /// Contains th port portion of the controller value.
        /// </summary>
        private string port = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Controller" /> class.
        /// </summary>
        public Controller()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Controller" /> class.
        /// Constructor of Controller class.
        /// </summary>
        /// <param name="value"> Controller of the string type.</param>
        public Controller(string value)
        {
            // controller: <host>[:<port>][;transport=(tls|tcp|udp)]
            if (value.Contains(";"))
            {
                // Only the first ';' splits, so everything after it is treated as the transport
                // token, e.g. "h:5061;transport=tcp;x" yields "transport=tcp;x" and falls back to
                // TLS.
                int pos = value.IndexOf(";");
                // The transport is parsed before the port so that a ':' inside the parameter part
                // never gets taken as the port separator.
                this.transport = Controller.GetTransportType(value.Substring(pos + 1));
                value = value.Remove(pos);
            }

            // After the ';' part is removed, the first ':' splits host from port, so an IPv6
            // literal would be cut at its first colon.
            if (value.Contains(":"))
            {
                int pos = value.IndexOf(":");
                // The port is kept as raw text with no numeric check, and an empty string after
                // the ':' counts as no port.
                this.port = value.Substring(pos + 1);
                value = value.Remove(pos);
            }

            this.address = value;
        }

        /// <summary>
        /// Gets the Controller's value.
        /// </summary>
        public string Value
        {
            get
            {
                string result = this.address;
                if (!string.IsNullOrEmpty(this.port))
                {
                    result += string.Format(":" + "{0}", this.Port);
                }

                // A None transport is left out of the value, while any parsed transport is written
                // back out, including the TLS fallback.
                if (this.transport != TransportType.None)
                {
                    result += string.Format(";" + "{0}", this.TransportTypeString);
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the routable network address of the SIP CTI Service.
        /// </summary>
        public string Address
        {
            get
            {
                return this.address;
            }

            set
            {
                this.address = value;
            }
        }

        /// <summary>
        /// Gets or sets the protocol to use when sending messages to the SIP CTI
        /// Service.
        /// </summary>
        public TransportType Transport
        {
            get
            {
                return this.transport;
            }

            set
            {
                this.transport = value;
            }
        }

        /// <summary>
        /// Gets or sets the socket port to use when sending messages to
        /// the SIP CTI Service.
        /// </summary>
        public string Port
        {
            get
            {
                return this.port;
            }

            set
            {
                this.port = value;
            }
        }

        /// <summary>
        /// Gets the string for the transport type.
        /// </summary>
        private string TransportTypeString
        {
            get
            {
                switch (this.transport)
                {
                    case TransportType.Tls:
                    return Controller.tls;
                    case TransportType.Tcp:
                    return Controller.tcp;
                    case TransportType.Udp:
                    return Controller.udp;
                    // No enum value reaches this branch except None, which Value never asks for,
                    // so TLS stands in.
                    default:
                    return Controller.tls;
                }
            }
        }

        /// <summary>
        /// Returns the transport type from the specified transport type string.
        /// </summary>
        /// <param name="transport">The transport type string to be converted.</param>
        /// <returns>The transport type.</returns>
        private static TransportType GetTransportType(string transport)
        {
            // The match is exact and case-sensitive, so "transport=TCP" or surrounding spaces fall
            // back to TLS.
            switch (transport)
            {
                case tls:
                    return TransportType.Tls;
                case tcp:
                    return TransportType.Tcp;
                case udp:
                    return TransportType.Udp;
                default:
                    return TransportType.Tls;
            }
        }
    }
}
