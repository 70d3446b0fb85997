/*
 * View model for the launch pad window, which registers itself as a static singleton when
 * constructed. It keeps a bound list of notifications, deduplicated by notification type or by
 * device, and three settings-panel flags whose toggle commands clear the other two. It mirrors the
 * user's own presence from an IPresenceManager, and its handlers marshal presence and ACL events
 * onto the dispatcher captured in the constructor. A change in manual availability can switch the
 * SAC feature button on or off. Inbound subscriptions and ACL changes pass still-unresolved
 * watchers to the presence authorization window.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using dorlanix.Info.Presence;

namespace dorlanix.ViewModel
{
    class WindowLaunchPadViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the most recently constructed instance, because each constructor call overwrites
        /// it. GetInstance throws until one exists.
        /// </summary>
        private static WindowLaunchPadViewModel instance;
        /// <summary>
        /// Not assigned in this class. It is only handed to media-device notifications, so it must
        /// be set before AddMediaDeviceNotification for them to receive it.
        /// </summary>
        public AudioManager AudioManager { get; set; }
        /// <summary>
        /// Bound notification list. The add, remove and close-handling methods below are what keep
        /// at most one entry per type or device.
        /// </summary>
        private ObservableCollection<UserControlNotificationViewModel> notifications = new ObservableCollection<UserControlNotificationViewModel>();
        public ObservableCollection<UserControlNotificationViewModel> Notifications
        {
            get
            {
                return notifications;
            }
            set
            {
                notifications = value;
                OnPropertyChanged("Notifications");
            }
        }

        private bool isVideoRegistered = false;
        public bool IsVideoRegistered
        {
            get
            {
                return isVideoRegistered;
            }
            set
            {
                isVideoRegistered = value;
                OnPropertyChanged("IsVideoRegistered");
            }
        }

        private RelayCommand togglePhoneSettingsPanelCommand;
        public ICommand TogglePhoneSettingsPanelCommand
        {
            get
            {
                if (togglePhoneSettingsPanelCommand == null)
                {
                    // Built on first read and cached, so the view always gets the same command.
                    // Its can-execute is constant true. The phone and audio toggle commands follow
                    // the same pattern.
                    togglePhoneSettingsPanelCommand = new RelayCommand(
                        param => true,
                        param => OnTogglePhoneSettingsPanel()
                    );
                }
                return togglePhoneSettingsPanelCommand;
            }
        }

        private RelayCommand toggleVideoSettingsPanelCommand;
        public ICommand ToggleVideoSettingsPanelCommand
        {
            get
            {
                if (toggleVideoSettingsPanelCommand == null)
                {
                    toggleVideoSettingsPanelCommand = new RelayCommand(
                        param => true,
                        param => OnToggleVideoSettingsPanel()
                    );
                }
                return toggleVideoSettingsPanelCommand;
            }
        }

        private RelayCommand toggleAudioSettingsPanelCommand;
        public ICommand ToggleAudioSettingsPanelCommand
        {
            get
            {
                if (toggleAudioSettingsPanelCommand == null)
                {
                    toggleAudioSettingsPanelCommand = new RelayCommand(
                        param => true,
                        param => OnToggleAudioSettingsPanel()
                    );
                }
                return toggleAudioSettingsPanelCommand;
            }
        }

        private bool isPhoneSettingsChecked;
        public bool IsPhoneSettingsChecked
        {
            get
            {
                return isPhoneSettingsChecked;
            }
            set
            {
                // The equality guard skips PropertyChanged when a toggle handler clears a flag
                // that is already false.
                if (isPhoneSettingsChecked != value)
                {
                    isPhoneSettingsChecked = value;
                    OnPropertyChanged("IsPhoneSettingsChecked");
                }
            }
        }

        private bool isVideoSettingsChecked;
        public bool IsVideoSettingsChecked 
        {
            get
            {
                return isVideoSettingsChecked;
            }
            set
            {
                if (isVideoSettingsChecked != value)
                {
                    isVideoSettingsChecked = value;
                    OnPropertyChanged("IsVideoSettingsChecked");
                }

            }
        }

        private bool isAudioSettingsChecked;
        public bool IsAudioSettingsChecked
        {
            get
            {
                return isAudioSettingsChecked;
            }
            set
            {
                if (isAudioSettingsChecked != value)
                {
                    isAudioSettingsChecked = value;
                    OnPropertyChanged("IsAudioSettingsChecked");
                }

            }
        }

        /// <summary>
        /// Dispatcher of the constructing thread. The close, self-presence and ACL handlers use it
        /// to re-enter themselves on that thread before touching bound state.
        /// </summary>
        private Dispatcher dispatcher;
        private String phonePanelToolTip;
        public String PhonePanelToolTip
        {
            get
            {
                return phonePanelToolTip;
            }
            set
            {
                phonePanelToolTip = value;
                OnPropertyChanged("PhonePanelToolTip");
            }
        }

        private IPresenceManager presenceManager;

        private bool isAdvancedSearchEnabled = true;
        public bool IsAdvancedSearchEnabled
        {
            get
            {
                return isAdvancedSearchEnabled;
            }
            set
            {
                isAdvancedSearchEnabled = value;
                OnPropertyChanged("IsAdvancedSearchEnabled");
            }
        }

        private bool isClearSearchResultsButtonVisible;
        public bool IsClearSearchResultsButtonVisible
        {
            get
            {
                return isClearSearchResultsButtonVisible;
            }
            set
            {
                isClearSearchResultsButtonVisible = value;
                OnPropertyChanged("IsClearSearchResultsButtonVisible");
            }
        }

        private String presenceNote;
        public String PresenceNote
        {
            get
            {
                // A note set locally takes precedence until the next self-presence update resets
                // presenceNote to null. After that, the published ownPresence.Note shows again.
                if (presenceNote != null)
                {
                    return presenceNote;
                }
                else if (ownPresence != null)
                {
                    return ownPresence.Note;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                presenceNote = value;
                // The note is published to the presence manager at once. The tooltip is
                // re-evaluated from the getter above.
                presenceManager.PublishNote(value);
                OnPropertyChanged("PresenceNoteToolTip");
            }
        }

        public String PresenceNoteToolTip
        {
            get
            {
                // Whitespace-only notes give null, so a note of "   " shows no tooltip rather than
                // an empty one.
                if (!String.IsNullOrWhiteSpace(PresenceNote))
                {
                    return PresenceNote;
                }
                else
                {
                    return null;
                }
            }
        }

        private PresenceInfo ownPresence;
        public String PresenceSystemMessage
        {
            get
            {
                return ownPresence == null ? null : ownPresence.SystemMessage;
            }
        }

        /// <summary>
        /// Last seen manual availability. It starts as Unknown, so the first update after login
        /// counts as a transition out of Unknown in OnManualAvailabilityUpdated.
        /// </summary>
        private AvailabilityState manualAvailability = AvailabilityState.Unknown;

        private bool isSACActivationPending = false;
        /// <summary>
        /// Set true only when OnManualAvailabilityUpdated switches SAC on, and cleared at the start
        /// of each availability change. The setter raises no change notification.
        /// </summary>
        public bool IsSACActivationPending
        {
            get
            {
                return isSACActivationPending;
            }
            set
            {
                isSACActivationPending = value;
            }
        }

        private void OnTogglePhoneSettingsPanel()
        {
            // Each toggle handler clears only the other two flags and leaves the clicked panel's
            // own flag to the view. At most one panel therefore stays checked.
            IsAudioSettingsChecked = false;
            IsVideoSettingsChecked = false;
        }

        private void OnToggleVideoSettingsPanel()
        {
            IsPhoneSettingsChecked = false;
            IsAudioSettingsChecked = false;
        }

        private void OnToggleAudioSettingsPanel()
        {
            IsPhoneSettingsChecked = false;
            IsVideoSettingsChecked = false;
        }

        public static WindowLaunchPadViewModel GetInstance()
        {
            if (instance == null)
                throw new Exception("Singleton class WindowLaunchPadViewModel does not have an instance. You must first call Create().");
            return instance;
        }

        public static bool HasInstance()
        {
            return (instance == null) ? false : true;
        }

        /// <summary>
        /// The constructor runs on the thread whose dispatcher should own these updates, because it
        /// captures Dispatcher.CurrentDispatcher. Event subscriptions here last for the lifetime of
        /// the presence manager.
        /// </summary>
        public WindowLaunchPadViewModel(IPresenceManager presenceManager)
        {
            WindowLaunchPadViewModel.instance = this;
            this.presenceManager = presenceManager;
            this.presenceManager.SelfPresenceUpdated += PresenceManager_OwnPresenceUpdated;
            this.presenceManager.AclUpdated += PresenceManager_ACLUpdated;
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Replaces at most one existing notification with the new one, which is appended at the
        /// end. NEW_MICROPHONE and NEW_PLAYBACK skip the type match, so several can coexist for
        /// different devices. A second one for the same device Guid still replaces the first. Other
        /// types first replace the earliest notification of the same type, and only when there is
        /// none fall back to a device match.
        /// </summary>
        public void AddMediaDeviceNotification(MediaDevice device, String message, UserControlNotificationViewModel.NotificationTypes notifcationType)
        {
            UserControlNotificationViewModel newNotification = new UserControlNotificationViewModel(AudioManager, device, message, "", notifcationType);
            newNotification.NotificationClosed += viewModel_NotificationClosed;

            //find any existing device for this device, remove them because this is only updating the device state (e.g. volume muted)
            UserControlNotificationViewModel existingNotification = null;
            if( notifcationType != UserControlNotificationViewModel.NotificationTypes.NEW_MICROPHONE
                && notifcationType != UserControlNotificationViewModel.NotificationTypes.NEW_PLAYBACK)
            {
                existingNotification = FindNotificationByType(notifcationType);
            }

            // An empty Guid skips device matching, so only the type match can remove anything.
            if (existingNotification == null
                && device.Guid.Length > 0)
            {
                existingNotification = FindNotificationByDevice(device.Guid);
            }

            if (existingNotification != null)
            {
                this.Notifications.Remove(existingNotification);
            }

            this.Notifications.Add(newNotification);
        }

        public void AddSmallSizedNotification(String message, String details, UserControlNotificationViewModel.NotificationTypes notifcationType)
        {
            // Small notifications have no device or audio manager, so they are deduplicated by
            // type alone. Adding SAC_ACTIVATED twice leaves a single entry.
            UserControlNotificationViewModel newNotification = new UserControlNotificationViewModel(null, null, message, details, notifcationType);
            newNotification.NotificationClosed += viewModel_NotificationClosed;

            UserControlNotificationViewModel existingNotification = FindNotificationByType(notifcationType);
            if (existingNotification != null)
            {
                this.Notifications.Remove(existingNotification);
            }

            this.Notifications.Add(newNotification);
        }        

        public void RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes notifcationType)
        {
            UserControlNotificationViewModel existingNotification = FindNotificationByType(notifcationType);
            // The search restarts from the front after each removal, so every notification of the
            // type goes, not just the first.
            while (existingNotification != null)
            {
                this.Notifications.Remove(existingNotification);
                existingNotification = FindNotificationByType(notifcationType);
            }
        }

        private void viewModel_NotificationClosed(NotificationClosedEventArgs args)
        {
            // Close events may arrive on another thread. Invoke blocks the caller until the
            // removal has run on the dispatcher thread.
            if (!dispatcher.CheckAccess())
            {
                dispatcher.Invoke(new NotificationClosedEvent(viewModel_NotificationClosed), args);
                return;
            }

            UserControlNotificationViewModel notificationViewModel = args.Sender;
            if (notificationViewModel != null)
            {
                // Notifications already replaced by an Add method are no longer in the list, so a
                // later close from them changes nothing. Their handler subscription is kept in
                // that case.
                if (this.Notifications.Contains(notificationViewModel))
                {
                    notificationViewModel.NotificationClosed -= viewModel_NotificationClosed;
                    this.Notifications.Remove(notificationViewModel);
                }
            }

        }

        /// <summary>
        /// Returns the first match in list order, or null when none matches. ElementAt uses the
        /// collection's indexer, so each lookup is direct.
        /// </summary>
        public UserControlNotificationViewModel FindNotificationByType(UserControlNotificationViewModel.NotificationTypes type)
        {
            for (int i = 0; i < this.Notifications.Count; i++)
            {
                if (this.Notifications.ElementAt(i).NotificationType == type)
                {
                    return this.Notifications.ElementAt(i);
                }
            }

            return null;
        }

        public UserControlNotificationViewModel FindNotificationByDevice(String guid)
        {
            for (int i = 0; i < this.Notifications.Count; i++)
            {
                // Entries without a device, such as small-sized notifications, never match a Guid.
                if (this.Notifications.ElementAt(i).Device != null
                    && this.Notifications.ElementAt(i).Device.Guid.Equals(guid))
                {
                    return this.Notifications.ElementAt(i);
                }
            }

            return null;
        }

        /**
        * This will get the call back from presence manager for any incoming subscription that needs authorization
        */
        public void HandleInboundPresenceSubscription(PresenceWatcher[] watchers)
        {
            /* don't show the pop-up window if the default access level is "Allow" */
            if( presenceManager.DefaultAccessLevel != AccessLevel.TYPE.ALLOW )
            {
                PresenceWatcher[] pendingPWs;

                /* remove all non-pending watchers from the set as we don't need to show the pop-up window to authorize the definitive watcher */
                pendingPWs = PresenceExtensions.RemoveAclMatches(presenceManager, watchers);

                // The window opens only when at least one watcher is left after ACL matching.
                if( pendingPWs != null && pendingPWs.Length > 0)
                {
                    ShowPresenceAuthorizationWindow(pendingPWs);
                }
            }
            else
            {
                /* just save the unauthorized request locally for later authorize */
                foreach (PresenceWatcher pw in watchers)
                {
                    // Under Allow nothing is shown. The queued watchers are only re-examined by
                    // PresenceManager_ACLUpdated, and only once the default level is no longer
                    // Allow.
                    presenceManager.PendingAuthorizationRequests.Add(pw);
                }
            }
        }

        public Boolean ContainsNotificationOfType( UserControlNotificationViewModel.NotificationTypes type )
        {
            // Gives the same answer as FindNotificationByType(type) != null.
            foreach (UserControlNotificationViewModel notification in Notifications)
            {
                if (notification.NotificationType == type)
                    return true;
            }
            return false;
        }

        private void PresenceManager_OwnPresenceUpdated(object sender, SelfPresenceUpdatedEventArgs e)
        {
            if (!dispatcher.CheckAccess())
            {
                // Unlike the close handler, this queues asynchronously and returns to the presence
                // manager immediately.
                dispatcher.BeginInvoke(new System.EventHandler<SelfPresenceUpdatedEventArgs>(PresenceManager_OwnPresenceUpdated), sender, e);
                return;
            }

            ownPresence = e.Presence;
            // Clearing the local note makes PresenceNote fall back to the newly published note.
            presenceNote = null;
            OnPropertyChanged("PresenceNote");
            OnPropertyChanged("PresenceNoteToolTip");
            OnPropertyChanged("PresenceSystemMessage");
            // The old value is compared and passed on before being overwritten, so the handler
            // sees the actual transition.
            if (manualAvailability != ownPresence.ManualAvailability)
            {
                OnManualAvailabilityUpdated(manualAvailability, ownPresence.ManualAvailability);
            }
            manualAvailability = ownPresence.ManualAvailability;
        }

        /// <summary>
        /// Keeps SAC in step with do-not-disturb. Available to DND with SAC off presses the button
        /// and marks activation pending. DND to Away with SAC on presses it to switch it off.
        /// Unknown to DND with SAC on only posts the SAC-activated notice. Any other transition,
        /// such as Available to Away or DND to Unknown, only clears the pending flag.
        /// </summary>
        private void OnManualAvailabilityUpdated(AvailabilityState manualAvailability, AvailabilityState newManualAvailability)
        {
            isSACActivationPending = false;

            Configuration config = WindowLaunchPad.SparkConfig;
            // When AllowDNDSACLinkChange is set, the manually chosen link setting decides.
            // Otherwise the fixed DNDSACLink setting decides.
            bool sacLink = config.AllowDNDSACLinkChange ? config.DNDSACLinkManual : config.DNDSACLink;
            if (!sacLink)
            {
                return;
            }

            UserControlFeatureButton sacButton = WindowLaunchPad.GetInstance().GetSACFeatureButton();
            if (sacButton == null)
            {
                return;
            }

            // Only the exact state string "on" counts as enabled, and any other value counts as
            // off.
            bool sacEnabled = sacButton.GetState() == "on";
            if (manualAvailability != AvailabilityState.Unknown && manualAvailability != AvailabilityState.DoNotDisturb && newManualAvailability == AvailabilityState.DoNotDisturb)
            {
                if (!sacEnabled)
                {
                    sacButton.InvokeFeature();
                    isSACActivationPending = true;
                }
            }
            else if (manualAvailability == AvailabilityState.DoNotDisturb && newManualAvailability != AvailabilityState.Unknown && newManualAvailability != AvailabilityState.DoNotDisturb)
            {
                if (sacEnabled)
                {
                    sacButton.InvokeFeature();
                }
            }
            else if (manualAvailability == AvailabilityState.Unknown && newManualAvailability == AvailabilityState.DoNotDisturb)
            {
                /* First, it's the login */
                if (sacEnabled)
                {
                    AddSmallSizedNotification(Utility.GetResourceString("String_MessageSACActivated"), "", UserControlNotificationViewModel.NotificationTypes.SAC_ACTIVATED);
                }
            }
        }

        private void ShowPresenceAuthorizationWindow( PresenceWatcher[] watchers )
        {
            WindowPresenceAuthorization windowAuthorization = WindowPresenceAuthorization.GetInstance();
            // Without an existing window, a new one is created, loaded and shown modally.
            // ShowDialog blocks here until it closes. An open window is simply reloaded with the
            // new watchers.
            if( windowAuthorization == null )
            {
                windowAuthorization = WindowPresenceAuthorization.Create();
                windowAuthorization.Owner = WindowLaunchPad.GetInstance();
                windowAuthorization.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                windowAuthorization.Load(watchers);
                windowAuthorization.ShowDialog();
            }
            else
            {
                windowAuthorization.Load(watchers);
            }
        }

        private void PresenceManager_ACLUpdated(object sender, EventArgs e)
        {
            if (!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new EventHandler(PresenceManager_ACLUpdated), sender, e);
                return;
            }

            /* If the watcher has been authorized then dismiss it and remove from the list */
            if (presenceManager.DefaultAccessLevel != AccessLevel.TYPE.ALLOW && presenceManager.PendingAuthorizationRequests != null && presenceManager.PendingAuthorizationRequests.Count > 0)
            {
                // Takes a snapshot before clearing the queue. The still-unresolved watchers go
                // only to the window and are not re-queued here.
                PresenceWatcher[] pendings = PresenceExtensions.RemoveAclMatches(presenceManager, presenceManager.PendingAuthorizationRequests.ToArray());

                presenceManager.PendingAuthorizationRequests.Clear();

                if (pendings != null && pendings.Length > 0)
                {
                    /* try to show the pop-up windown even in the case of dismissed watcher exists as the left queue are not yet authorized */
                    ShowPresenceAuthorizationWindow(pendings);
                }
            }
        }
    }
}
