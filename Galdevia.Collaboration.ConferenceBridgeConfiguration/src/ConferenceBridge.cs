/*
 * Holds a user's conference bridges as plain data: each ConferenceBridge owns a list of
 * AccessNumber dial-in entries, and its chained constructors set any field they are not given to
 * null, false or an empty list.
 */
using System;
using System.Collections.Generic;

namespace Galdevia.Collaboration.ConferenceBridgeConfiguration
{
    /// <summary>
    /// A dial-in number of a conference bridge.
    /// </summary>
    [Serializable]
    public class AccessNumber
    {
        /// <summary>
        /// XmlSerializer, used on the configuration that holds these bridges, needs this public
        /// parameterless constructor; IsDefault stays false unless the XML sets it.
        /// </summary>
        public AccessNumber()
        {
        }

        /// <summary>
        /// A number built this way is never the default one.
        /// </summary>
        public AccessNumber(string number, string description)
            : this(number, description, false)
        {
        }

        public AccessNumber(string number, string description, bool isDefault)
        {
            Number = number;
            Description = description;
            IsDefault = isDefault;
        }

        public string Number { get; set; }

        public string Description { get; set; }

        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// A conference bridge of the user: its access numbers, the participant and host passcodes
    /// and the web collaboration links.
    /// </summary>
    [Serializable]
    public class ConferenceBridge
    {
        /// <summary>
        /// Starting with an empty list means code that adds to or searches the access numbers meets
        /// no null after this constructor.
        /// </summary>
        public ConferenceBridge()
        {
            AccessNumbers = new List<AccessNumber>();
        }

        /// <summary>
        /// Bridges made this way have no host code or host link and are not the default.
        /// </summary>
        public ConferenceBridge(string description, string passCode, List<AccessNumber> accessNumbers, string webCollaborationUrl)
            : this(description, passCode, accessNumbers, webCollaborationUrl, null, null)
        {
        }

        public ConferenceBridge(string description, string passCode, List<AccessNumber> accessNumbers, string webCollaborationUrl, string hostCode, string hostWebCollaborationUrl)
            : this(description, passCode, accessNumbers, webCollaborationUrl, hostCode, hostWebCollaborationUrl, false)
        {
        }

        public ConferenceBridge(string description, string passCode, List<AccessNumber> accessNumbers, string webCollaborationUrl, string hostCode, string hostWebCollaborationUrl, bool isDefault)
        {
            Description = description;
            PassCode = passCode;
            // A null list becomes an empty one, so the lookup that calls Any on AccessNumbers does
            // not throw; a list passed in is kept as the same instance.
            AccessNumbers = accessNumbers ?? new List<AccessNumber>();
            WebCollaborationUrl = webCollaborationUrl;
            HostCode = hostCode;
            HostWebCollaborationUrl = hostWebCollaborationUrl;
            IsDefault = isDefault;
        }

        public string Description { get; set; }

        /// <summary>
        /// Bridge lookup compares only the digits of the participant and host passcodes, so either
        /// may contain separators.
        /// </summary>
        public string PassCode { get; set; }

        public string HostCode { get; set; }

        public string WebCollaborationUrl { get; set; }

        public string HostWebCollaborationUrl { get; set; }

        public List<AccessNumber> AccessNumbers { get; set; }

        public bool IsDefault { get; set; }
    }
}
