using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Info.Presence;
using dorlanix.Log;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Asks the user whether the people who subscribed to their presence may see it. The answers
    /// go to the engine's access list on OK; closing the window leaves the requests unanswered.
    /// </summary>
    public partial class WindowPresenceAuthorization : Window
    {
        private static WindowPresenceAuthorization instance;

        private readonly ObservableCollection<ACLPresentationEntry> watchers = new ObservableCollection<ACLPresentationEntry>();

        private WindowPresenceAuthorization()
        {
            InitializeComponent();
            ItemsControlWatchers.ItemsSource = watchers;
        }

        public static WindowPresenceAuthorization Create()
        {
            instance = new WindowPresenceAuthorization();
            return instance;
        }

        public static WindowPresenceAuthorization GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Adds the watchers not listed yet, each allowed until the user denies it.
        /// </summary>
        public void Load(PresenceWatcher[] newWatchers)
        {
            if (newWatchers == null)
            {
                return;
            }

            foreach (PresenceWatcher watcher in newWatchers)
            {
                if (!watchers.Any(w => w.ACLEntry.userId == watcher.userId))
                {
                    watchers.Add(new ACLPresentationEntry(new ACLEntry
                    {
                        userId = watcher.userId,
                        userDisplayName = watcher.userDisplayName,
                        accessLevel = AccessLevel.TYPE.ALLOW
                    }));
                }
            }
        }

        public void ProcessResponse(PresenceAuthorizationResponse response)
        {
            if (response.statusCode != ReturnCode.SUCCESS)
            {
                DorlaNixLogger.LoggerInstance.LogError("Presence authorization failed: status[{0}], reason[{1}]", response.statusCode, response.reason);
            }
        }

        /// <summary>
        /// The access list sent is the one in effect with the answered watchers' entries replaced.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            IPresenceManager presenceManager = ServiceLocator.Current.GetInstance<IPresenceManager>();
            List<ACLEntry> acl = new List<ACLEntry>();
            if (presenceManager.Acl != null)
            {
                acl.AddRange(presenceManager.Acl.Where(a => !watchers.Any(w => w.ACLEntry.userId == a.userId)));
            }
            acl.AddRange(watchers.Select(w => w.ACLEntry));

            ServiceLocator.Current.GetInstance<IEngine>().RequestUpdateACL(acl.ToArray());
            DialogResult = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            instance = null;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
