namespace Galdevia.UCA.PresenceNotificationService.Contract.Directory
{
    /// <summary>
    /// The directory (LDAP) server settings the softphone client hands to the presence
    /// notification service, and that the collaboration service's directory provider reads back.
    /// Every value is kept as text, as it is stored in the registry.
    /// </summary>
    public class DirectoryData
    {
        public string DirServerAddress { get; set; }

        public string DirServerPort { get; set; }

        public string DirSearchRoot { get; set; }

        public string DirUsername { get; set; }

        public string DirPassword { get; set; }

        public string DirSearchTimeout { get; set; }

        public string DirSearchMaxEntriesReturned { get; set; }

        /// <summary>
        /// Empty or "UNDEFINED" means a simple bind; any other value a secure bind.
        /// </summary>
        public string DirBindOption { get; set; }

        /// <summary>
        /// The directory attribute that holds a contact's IM handle.
        /// </summary>
        public string DirCustomFieldName { get; set; }
    }
}
