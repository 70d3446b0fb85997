using System;
using Galdevia.UCA.SparkManager;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Presentation model class that handles the presentation of the ACL entry.
    /// </summary>
    public class ACLPresentationEntry
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="ACLPresentationEntry"/> class.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public ACLPresentationEntry(ACLEntry entry)
        {
            ACLEntry = entry;
        }

        #endregion Constructors

        #region Properties (4)

        /// <summary>
        /// Gets or sets the ACL entry.
        /// </summary>
        /// <value>The ACL entry.</value>
        public ACLEntry ACLEntry { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has been modified.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is modified; otherwise, <c>false</c>.
        /// </value>
        public bool IsModified { get; set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public String DisplayName
        {
            // Falls back to the user id when there is no usable display name. For "sip:bob@host"
            // only the part after the colon is kept, so "bob@host" is shown.
            get
            {
                String displayName = ACLEntry.userDisplayName;
                if (String.IsNullOrWhiteSpace(displayName))
                {
                    displayName = ACLEntry.userId;
                    // This assumes userId is not null whenever the display name is blank; a null
                    // id would throw here.
                    if (displayName.Contains(":"))
                    {
                        displayName = Utility.GetRightSubstring(displayName, ":");
                    }
                }
                return displayName;
            }
        }

        /// <summary>
        /// Gets or sets the access level of the presence watcher.
        /// </summary>
        /// <value>The access level.</value>
        public AccessLevel.TYPE AccessLevel
        {
            get
            {
                return ACLEntry.accessLevel;
            }
            set
            {
                // Setting the current value again does not mark the entry modified, so it is not
                // sent back to the server. Once set, IsModified is never cleared in this class.
                if (value != ACLEntry.accessLevel)
                {
                    ACLEntry.accessLevel = value;
                    IsModified = true;
                }
            }
        }

        #endregion Properties
    }
}
