/*
 * Wraps a SparkManager UserACLEntry as an object a list can bind to, with AccessOptionIndex driven
 * by a selection. Update copies an entry's fields in and turns its access name and level strings
 * into an ACCESS_OPTION index. Save builds a new UserACLEntry by turning that index back into
 * strings. Both clear the changed flag, which AccessOptionIndex sets whenever it receives a
 * different value, so IsChanged reports edits made since the last load or save. DisplayName,
 * AccessOptionIndex, IsRequest and IsChanged announce their changes through PropertyChanged.
 */
using System;
using System.ComponentModel;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{

    /// <summary>
    /// Wrapper for SparkManager.UserACLEntry, used by the UserControl wrapping ListView: UserControlACLList
    /// </summary>
    public class ACLEntry : INotifyPropertyChanged
    {
        //constants used by the access names and levels
        public const string FULL = "FULL";
        /// <summary>
        /// FULL and LIMIT are the accessLevel strings, ALLOW and PENDING are the accessName
        /// strings, and BLOCK serves as both; Update and Save translate between these strings and
        /// ACCESS_OPTION.
        /// </summary>
        public const string LIMIT = "TEL_ONLY";
        public const string BLOCK = "BLOCK";
        public const string ALLOW = "ALLOW";
        public const string PENDING = "PENDING";

        //private fields
        protected string _userId;
        protected string _userURI;
        protected string _displayName;
        protected string _id;
        protected string _rowVersion;

        /// <summary>
        /// Backing delegate for the explicitly implemented PropertyChanged event; it is null while
        /// nobody is subscribed.
        /// </summary>
        private PropertyChangedEventHandler m_PropertyChanged;

        /// <summary>
        /// Holds an ACCESS_OPTION value as an int (0 FULL, 1 LIMIT, 2 BLOCK, 3 DONTCHANGE), so a
        /// selection index can bind to it directly.
        /// </summary>
        protected int _accessOptionIndex;
        /// <summary>
        /// The level as last loaded by Update or copied; Save reads it only when the index is
        /// DONTCHANGE, to fill in the accessLevel of a pending entry.
        /// </summary>
        protected ACCESS_OPTION _accessLevel;
        protected bool _bChanged;
        protected bool _bRequest;

        /// <summary>
        /// Member order fixes the numbers stored in AccessOptionIndex, so reordering these changes
        /// the meaning of existing indexes.
        /// </summary>
        public enum ACCESS_OPTION
        {
            FULL,
            LIMIT,
            BLOCK,
            DONTCHANGE,
        };

        /// <summary>
        /// IsRequest is set before Update, and Update leaves the new entry marked unchanged.
        /// </summary>
        public ACLEntry(UserACLEntry entry, bool bRequest)
        {
            IsRequest = bRequest;
            Update(entry);
        }

        /// <summary>
        /// make a copy of the wrapper.
        /// </summary>
        /// <param name="origACLEntry"></param>
        public ACLEntry(ACLEntry origACLEntry)
        {
            UserId = origACLEntry.UserId;
            UserURI = origACLEntry.UserURI;
            DisplayName = origACLEntry.DisplayName;
            Id = origACLEntry.Id;
            RowVersion = origACLEntry.RowVersion;
            // This assignment can set the changed flag, because a new instance starts at index 0;
            // the last step clears it.
            AccessOptionIndex = origACLEntry.AccessOptionIndex;
            AccessLevel = origACLEntry.AccessLevel;
            IsRequest = origACLEntry.IsRequest;
            // Must stay after the AccessOptionIndex assignment, or copying any index other than
            // FULL would leave the copy marked changed.
            IsChanged = false;
        }

        /// <summary>
        /// UserId, UserURI, Id and RowVersion raise no change notification, unlike DisplayName.
        /// </summary>
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// URI for presence subscription
        /// </summary>
        public string UserURI
        {
            get { return _userURI; }
            set { _userURI = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; OnPropertyChanged("DisplayName"); }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string RowVersion
        {
            get { return _rowVersion; }
            set { _rowVersion = value; }
        }

        /// <summary>
        /// item selection index
        /// </summary>
        public int AccessOptionIndex
        {
            get { return _accessOptionIndex; }
            set
            {
                // Assigning the current value neither marks the entry changed nor raises a
                // notification.
                if (_accessOptionIndex != value)
                {
                    // Writes the field directly, so no IsChanged notification goes with this
                    // change.
                    _bChanged = true;

                    _accessOptionIndex = value;
                    OnPropertyChanged("AccessOptionIndex");
                }
            }
        }

        /// <summary>
        /// retrieve access level of entry
        /// </summary>
        public ACCESS_OPTION AccessLevel
        {
            // Setting this neither notifies nor affects IsChanged.
            get { return _accessLevel; }
            set { _accessLevel = value; }
        }

        /// <summary>
        /// if this entry is a request
        /// </summary>
        public bool IsRequest
        {
            get { return _bRequest; }
            set
            {
                _bRequest = value;
                OnPropertyChanged("IsRequest");
            }
        }

        /// <summary>
        /// see if the wrapper has changed
        /// </summary>
        public bool IsChanged
        {
            get { return _bChanged; }
            set
            {
                _bChanged = value;
                OnPropertyChanged("IsChanged");
            }
        }


        /// <summary>
        /// (re)package the data from SparkManager.UserACLEntry object to the ACLEntry wrapper
        /// </summary>
        /// <param name="entry"></param>
        public void Update(UserACLEntry entry)
        {
            UserId = entry.watcherUserId;
            UserURI = entry.watcherUserURI;
            DisplayName = entry.watcherDisplayName;
            Id = entry.id;
            RowVersion = entry.rowVersion;
            // Block status comes from accessName and is checked first; only otherwise is
            // accessLevel compared, and an unrecognised level falls back to FULL. Both use
            // instance Equals, so a null string reaching a comparison throws
            // NullReferenceException. Example: accessName "ALLOW" with accessLevel "TEL_ONLY"
            // gives index 1, LIMIT.
            if (entry.accessName.Equals(BLOCK))
                AccessOptionIndex = (int)ACCESS_OPTION.BLOCK;
            else if (entry.accessLevel.Equals(FULL))
                AccessOptionIndex = (int)ACCESS_OPTION.FULL;
            else if (entry.accessLevel.Equals(LIMIT))
                AccessOptionIndex = (int)ACCESS_OPTION.LIMIT;
            else
                AccessOptionIndex = (int)ACCESS_OPTION.FULL;

            // AccessLevel mirrors the index just chosen, so after Update it is never DONTCHANGE.
            AccessLevel = (ACCESS_OPTION)AccessOptionIndex;
            // Cleared directly because the AccessOptionIndex assignment above can set it; no
            // IsChanged notification is raised.
            _bChanged = false;
        }

        /// <summary>
        /// unpack the data from the ACLEntry wrapper to a new SparkManager.UserACLEntry
        /// </summary>
        /// <returns></returns>
        public UserACLEntry Save()
        {
            UserACLEntry entry = new UserACLEntry();
            entry.watcherUserId = _userId;
            entry.watcherUserURI = _userURI;
            entry.watcherDisplayName = _displayName;
            entry.id = _id;
            entry.rowVersion = _rowVersion;
            // Casts the stored int; values outside 0 to 3 reach the default case.
            ACCESS_OPTION index = (ACCESS_OPTION)_accessOptionIndex;
            switch (index)
            {
                // A blocked entry gets only accessName; accessLevel is not assigned here.
                case ACCESS_OPTION.BLOCK:
                    entry.accessName = BLOCK;
                    break;

                // Index 0 saves as accessName ALLOW with accessLevel FULL, and index 1 as ALLOW
                // with "TEL_ONLY".
                case ACCESS_OPTION.FULL:
                    entry.accessName = ALLOW;
                    entry.accessLevel = FULL;
                    break;

                case ACCESS_OPTION.LIMIT:
                    entry.accessName = ALLOW;
                    entry.accessLevel = LIMIT;
                    break;

                // Keeps the entry pending and carries over the level remembered in AccessLevel; if
                // that is DONTCHANGE, no inner case matches and accessLevel is not assigned.
                case ACCESS_OPTION.DONTCHANGE:
                    entry.accessName = PENDING;
                    switch (AccessLevel)
                    {
                        case ACCESS_OPTION.BLOCK:
                            entry.accessLevel = BLOCK;
                            break;

                        case ACCESS_OPTION.FULL:
                            entry.accessLevel = FULL;
                            break;

                        case ACCESS_OPTION.LIMIT:
                            entry.accessLevel = LIMIT;
                            break;
                    }
                    break;

                // For example, index 7 saves as PENDING with FULL.
                default:
                    entry.accessName = PENDING;
                    entry.accessLevel = FULL;
                    break;
            }

            // Saving counts as committing the edit, so the entry reads as unchanged afterwards,
            // without a notification.
            _bChanged = false;
            return entry;
        }

        /// <summary>
        /// event handler for property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Delegate.Combine and Delegate.Remove on the private field give the usual multicast
            // add and remove; removing a handler that is not attached leaves the list as it was.
            add { m_PropertyChanged = (PropertyChangedEventHandler)Delegate.Combine(m_PropertyChanged, value); }
            remove { m_PropertyChanged = (PropertyChangedEventHandler)Delegate.Remove(m_PropertyChanged, value); }
        }

        /// <summary>
        /// invoke event handler on any property changed.
        /// </summary>
        /// <param name="info"></param>
        protected void OnPropertyChanged(string info)
        {
            // Handlers run synchronously on the calling thread; nothing is raised when no handler
            // is attached.
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

    }
}
