using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Info.Presence;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Presence Access user control
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Need to reference multiple classes")]
    internal class UserControlSettingsPresenceAccessViewModel : ViewModelBase
    {
        #region Fields (2)

        /// <summary>
        /// The sparkConfig.
        /// </summary>
        private readonly Configuration sparkConfig;
        private readonly IPresenceManager presenceManager;
        #endregion Fields

        #region Properties (7)

        /// <summary>
        /// Gets or sets how incoming/inbound subscription requests are handled.
        /// </summary>
        /// <value>The handling of inbound presence subscriptions.</value>
        public AcceptInboundSubscriptions AcceptInboundPresenceSubscriptions
        {
            get
            {
                return acceptInboundPresenceSubscriptions;
            }
            // The three radio-button flags are derived from this one value, so all of them are
            // raised whenever it changes.
            set
            {
                acceptInboundPresenceSubscriptions = value;
                OnPropertyChanged("AcceptInboundPresenceSubscriptions");
                OnPropertyChanged("IsAcceptInboundPresenceSubscriptionsAccept");
                OnPropertyChanged("IsAcceptInboundPresenceSubscriptionsDeny");
                OnPropertyChanged("IsAcceptInboundPresenceSubscriptionsAskUser");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is accept inbound presence subscriptions accept.
        /// </summary>
        /// <value>
        /// <c>true</c> if it accept inbound presence subscriptions accept; otherwise, <c>false</c>.
        /// </value>
        public bool IsAcceptInboundPresenceSubscriptionsAccept
        {
            get { return AcceptInboundPresenceSubscriptions == AcceptInboundSubscriptions.ACCEPT; }

            // Only a true value is acted on. A radio button that is unchecked reports false, and
            // ignoring that stops it from clearing the choice the other button just made.
            set
            {
                if (value)
                {
                    AcceptInboundPresenceSubscriptions = AcceptInboundSubscriptions.ACCEPT;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is accept inbound presence subscriptions deny.
        /// </summary>
        /// <value>
        /// <c>true</c> if it accept inbound presence subscriptions deny; otherwise, <c>false</c>.
        /// </value>
        public bool IsAcceptInboundPresenceSubscriptionsDeny
        {
            get { return AcceptInboundPresenceSubscriptions == AcceptInboundSubscriptions.DENY; }

            set
            {
                if (value)
                {
                    AcceptInboundPresenceSubscriptions = AcceptInboundSubscriptions.DENY;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is accept inbound presence subscriptions ask user.
        /// </summary>
        /// <value>
        /// <c>true</c> if it accept inbound presence subscriptions ask user; otherwise, <c>false</c>.
        /// </value>
        public bool IsAcceptInboundPresenceSubscriptionsAskUser
        {
            get { return AcceptInboundPresenceSubscriptions == AcceptInboundSubscriptions.ASK; }

            set
            {
                if (value)
                {
                    AcceptInboundPresenceSubscriptions = AcceptInboundSubscriptions.ASK;
                }
            }
        }

        /// <summary>
        /// ASK is used until UpdateSettings loads the stored value.
        /// </summary>
        private AcceptInboundSubscriptions acceptInboundPresenceSubscriptions = AcceptInboundSubscriptions.ASK;

        /// <summary>
        /// Gets a value indicating whether this instance is ACL enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is ACL enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsACLEnabled
        {
            get
            {
                // The list is shown only while logged in. This getter raises no change
                // notification, so bindings are not refreshed when the login state changes.
                return WindowLaunchPad.IsLoggedIn;
            }
        }

        private ObservableCollection<ACLPresentationEntry> acl = new ObservableCollection<ACLPresentationEntry>();

        /// <summary>
        /// Gets or sets the ACL.
        /// </summary>
        /// <value>The ACL.</value>
        public ObservableCollection<ACLPresentationEntry> ACL
        {
            get
            {
                return acl;
            }
            // EmptyListVisibility depends on the collection instance, so it is re-raised only when
            // the list is replaced; items added in place do not update it.
            set
            {
                acl = value;
                OnPropertyChanged("ACL");
                OnPropertyChanged("EmptyListVisibility");
            }
        }

        /// <summary>
        /// Gets the empty list visibility.
        /// </summary>
        /// <value>The empty list visibility.</value>
        public System.Windows.Visibility EmptyListVisibility
        {
            get
            {
                if (acl.Count > 0)
                {
                    return System.Windows.Visibility.Collapsed;
                }
                else
                {
                    return System.Windows.Visibility.Visible;
                }
            }
        }
        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlSettingsPresenceAccessViewModel"/> class.
        /// </summary>
        public UserControlSettingsPresenceAccessViewModel(IPresenceManager pm)
        {
            if (pm == null)
            {
                throw new ArgumentNullException("pm");
            }

            sparkConfig = Configuration.Instance;
            presenceManager = pm;
            // Both server events rebuild the whole list. The handlers are never detached, so the
            // presence manager keeps this instance alive.
            presenceManager.WatcherListUpdated += new EventHandler(presenceManager_WatcherListUpdated);
            presenceManager.AclUpdated += new EventHandler(presenceManager_ACLUpdated);

            UpdateSettings();

            if (IsACLEnabled)
            {
                // Without a login there is no server list, so the ACL stays empty.
                UpdateACL();
            }
        }

        #endregion Constructors

        #region Methods (7)

        /// <summary>
        /// Updates the settings.
        /// </summary>
        public void UpdateSettings()
        {
            AcceptInboundPresenceSubscriptions = sparkConfig.AcceptInboundPresenceSubscriptions;
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        /// <returns>True if setting are modified</returns>
        public bool SaveSettings()
        {
            bool isModified = false;

            // Only a changed policy counts as modified. SaveACL still runs either way, and its
            // result does not affect the return value.
            if (sparkConfig.AcceptInboundPresenceSubscriptions != AcceptInboundPresenceSubscriptions)
            {
                sparkConfig.AcceptInboundPresenceSubscriptions = AcceptInboundPresenceSubscriptions;
                isModified = true;
            }

            SaveACL();

            return isModified;
        }

        private void presenceManager_WatcherListUpdated(object sender, EventArgs e)
        {
            UpdateACL();
        }

        private void presenceManager_ACLUpdated(object sender, EventArgs e)
        {
            UpdateACL();
        }

        /// <summary>
        /// Updates the ACL.
        /// </summary>
        public void UpdateACL()
        {
            // The list is built aside and swapped in once, so bindings see a single replace
            // instead of many item changes.
            ObservableCollection<ACLPresentationEntry> tempList = new ObservableCollection<ACLPresentationEntry>();

            // Save any ACL entries that have been changed by the user.
            List<ACLEntry> modifiedEntries = GetModifiedACLEntries();

            // The ACL returned by the server is deep copied so that the presentation entries do not modify it.
            ACLPresentationEntry entry;
            if (presenceManager.Acl != null)
            {
                foreach (ACLEntry entrySource in presenceManager.Acl)
                {
                    entry = new ACLPresentationEntry((ACLEntry)entrySource.DeepClone());

                    foreach (ACLEntry modifiedEntry in modifiedEntries)
                    {
                        if (modifiedEntry.userId == entrySource.userId)
                        {
                            // Setting the value through the property marks the new entry modified
                            // again, so the edit is still there to be saved.
                            entry.AccessLevel = modifiedEntry.accessLevel;
                        }
                    }

                    tempList.Add(entry);
                }
            }

            // When the default is ALLOW, watchers with no ACL entry are listed with that default
            // so they can be denied one by one. When the default is DENY they are not listed.
            if (presenceManager.Watchers != null && presenceManager.DefaultAccessLevel == AccessLevel.TYPE.ALLOW)
            {
                foreach (var watcher in presenceManager.Watchers)
                {
                    bool entryFound = false;
                    if (presenceManager.Acl != null)
                    {
                        foreach (var acl in presenceManager.Acl)
                        {
                            // Watchers already in the server ACL were added by the first loop;
                            // skipping them here keeps a user from appearing twice.
                            if (acl.userId == watcher.userId)
                            {
                                entryFound = true;
                                break;
                            }
                        }
                    }

                    if (!entryFound)
                    {
                        var newEntry = new ACLEntry();
                        newEntry.userId = watcher.userId;
                        newEntry.userDisplayName = watcher.userDisplayName;
                        newEntry.accessLevel = presenceManager.DefaultAccessLevel;
                        var presentationEntry = new ACLPresentationEntry(newEntry);

                        foreach (ACLEntry modifiedEntry in modifiedEntries)
                        {
                            if (modifiedEntry.userId == newEntry.userId)
                            {
                                presentationEntry.AccessLevel = modifiedEntry.accessLevel;
                            }
                        }

                        tempList.Add(presentationEntry);
                    }
                }
            }

            ACL = tempList;
        }

        /// <summary>
        /// Only changed entries are sent. When there are none, the engine is not called at all.
        /// </summary>
        private void SaveACL()
        {
            List<ACLEntry> modifiedEntries = GetModifiedACLEntries();

            if (modifiedEntries.Count > 0)
            {
                // The engine is looked up at save time through the service locator, which must be
                // configured first or this throws.
                ServiceLocator.Current.GetInstance<IEngine>().RequestUpdateACL(modifiedEntries.ToArray());
            }
        }

        private List<ACLEntry> GetModifiedACLEntries()
        {
            List<ACLEntry> entries = new List<ACLEntry>();

            foreach (ACLPresentationEntry entry in ACL)
            {
                if (entry.IsModified)
                {
                    entries.Add(entry.ACLEntry);
                }
            }

            return entries;
        }
        #endregion Methods
    }

    /// <summary>
    /// Class used to convert between a boolean and the Access Level enum.
    /// </summary>
    public class AccessLevelConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// These values are the option indices in the UI: 0 is Allow and 1 is Deny. Reordering the
        /// options requires changing them here.
        /// </summary>
        enum AccessLevelOptions
        {
            Allow = 0,
            Deny = 1
        }

        /// <summary>
        /// Converts an Access Level enum to an option index.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not an AccessLevel, and any other AccessLevel member, maps to the
            // Allow index 0.
            if (value is AccessLevel.TYPE)
            {
                AccessLevel.TYPE accessLevel = (AccessLevel.TYPE)value;

                switch (accessLevel)
                {
                    case AccessLevel.TYPE.ALLOW:
                        return (int)AccessLevelOptions.Allow;

                    case AccessLevel.TYPE.DENY:
                        return (int)AccessLevelOptions.Deny;
                }
            }

            return (int)AccessLevelOptions.Allow;
        }

        /// <summary>
        /// Converts back value from the UI to Access Level enum.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An index that is not 0 or 1, or a value that is not an int, comes back as ALLOW, so
            // unknown input widens access instead of failing.
            if (value is int)
            {
                switch ((int)value)
                {
                    case (int)AccessLevelOptions.Allow:

                        return AccessLevel.TYPE.ALLOW;

                    case (int)AccessLevelOptions.Deny:

                        return AccessLevel.TYPE.DENY;
                }
            }

            return AccessLevel.TYPE.ALLOW;
        }
    }
}
