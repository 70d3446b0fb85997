/*
 * Backs one pop-up notification. The constructor picks which parts of the view are shown from the
 * notification type. It then builds five commands whose can-execute checks read those same flags,
 * and for most types it starts a one-shot timer. Cancel, ignore, close, the timer running out, and
 * the reply to a device-change request all end in NotifyNotificationClosed. That method raises
 * NotificationClosed with this instance as Sender so the owner can remove it. The Use path hands
 * the device to AudioManager and stays open until the response event arrives.
 */
namespace dorlanix.ViewModel
{
    using System;
    using System.Windows.Input;
    using System.Timers;
    using dorlanix.Info;
    using dorlanix.Config;
    using Galdevia.UCA.SparkManager;
    using CommonServiceLocator;

    /// EventArgs for the NotificationClosedEvent.
    public class NotificationClosedEventArgs : EventArgs
    {
        /// Shows the Sender of the NotificationClosedEvent.
        public UserControlNotificationViewModel Sender { get; set; }

        /// Constructor to initialize with Sender.
        public NotificationClosedEventArgs(UserControlNotificationViewModel sender)
        {
            this.Sender = sender;
        }
    }

    /// <summary>
    /// Handlers receive only the args; the notification being closed is in args.Sender.
    /// </summary>
    public delegate void NotificationClosedEvent(NotificationClosedEventArgs args);

    /// <summary>
    /// Represent the notification
    /// </summary>
    public class UserControlNotificationViewModel : ViewModelBase
    {
        /// <summary>
        /// Both text fields start as empty strings because their setters call Equals on the current
        /// value, which needs a non-null field.
        /// </summary>
        private string notificationText = "";
        private string notificationDetailsText = "";
        /// <summary>
        /// Stays UNDEFINED until the constructor assigns the type; SetTimer later reads it through
        /// NotificationType.
        /// </summary>
        private NotificationTypes notificationtype = NotificationTypes.UNDEFINED;
        private bool isInProgress;
        private bool isUseAudioDevice;
        private bool isConfiguringAudioDevice;
        /// <summary>
        /// Has no setter and is assigned only in the constructor, for NEW_PLAYBACK and
        /// NEW_MICROPHONE. The getters of IsUseAudioDevice and IsConfiguringAudioDevice and the
        /// Close command's check all depend on it.
        /// </summary>
        private bool isShowActionButtons;
        private bool isShowAlertIcon;
        private bool isShowNotificationDetails;
        /// <summary>
        /// One timer per notification. It is a System.Timers.Timer, so Elapsed runs on a
        /// thread-pool thread, and a timeout raises NotificationClosed off the UI thread.
        /// </summary>
        private Timer timer = new Timer();
        private bool isSmallSizedNotification;
        private bool isRecoveryInProgess;

        public enum NotificationTypes
        {
            CHANGED_PLAYBACK,
            CHANGED_MICROPHONE,
            CHANGED_RINGER,
            NEW_PLAYBACK,
            NEW_MICROPHONE,
            MUTE_DETECTED,
            CPU_USAGE_LIMIT_REACHED,
            IM_DISCONNECTED,
            IM_CONNECT_LOST,
            IM_CONNECT_RESTORED,
            AUDIO_QUALITY_UNACCEPTABLE,
            SERVICE_LOST,
            AST_CONNECTION_LOST,
            AST_CONNECTION_RESTORED,
            SC_CONNECTION_LOST,
            SC_CONNECTION_RESTORED,
            ROSTER_LIMIT_REACHED,
            SAC_ACTIVATED,
            LDAP_CONNECTION_FAILED,
            START_MEDIA_FAILED,
            IM_CERT_ERROR,
            UNDEFINED
        }

        /// <summary>
        /// Raised by every close path. Subscribers identify the closing notification through
        /// args.Sender.
        /// </summary>
        public event NotificationClosedEvent NotificationClosed;

        private MediaDevice device;
        private AudioManager audioManager;

        /// Constructor to set the Cancel, Use, Ignore, Close and ShowDetails Commands.
        public UserControlNotificationViewModel(AudioManager audioManager, MediaDevice device, string notificationMessage, string notificationDetails, NotificationTypes notificationType)
        {
            this.AudioManager = audioManager;
            this.Device = device;
            this.NotificationText = notificationMessage;
            // When a device is given, its name replaces the passed details string. Whatever ends
            // up here also decides IsShowDetailsLinkVisible.
            this.NotificationDetailsText = this.Device != null ? this.Device.Name : notificationDetails;
            this.NotificationType = notificationType;

            // Sets the layout flags from the type. Flags a branch does not set keep their false
            // defaults. Every member except UNDEFINED has a case; UNDEFINED falls to default and
            // shows details collapsed with no icon.
            switch (notificationType)
            {
                case NotificationTypes.CHANGED_PLAYBACK:
                case NotificationTypes.CHANGED_MICROPHONE:
                case NotificationTypes.CHANGED_RINGER:
                    this.IsShowNotificationDetails = true;
                    break;

                case NotificationTypes.NEW_PLAYBACK:
                case NotificationTypes.NEW_MICROPHONE:
                    // Set through the field before IsUseAudioDevice, because that property's
                    // getter reads false unless action buttons are shown. This is the only place
                    // action buttons are turned on.
                    this.isShowActionButtons = true;
                    this.IsUseAudioDevice = true;
                    this.IsShowNotificationDetails = true;
                    break;

                case NotificationTypes.MUTE_DETECTED:
                case NotificationTypes.CPU_USAGE_LIMIT_REACHED:
                case NotificationTypes.AUDIO_QUALITY_UNACCEPTABLE:
                case NotificationTypes.AST_CONNECTION_LOST:
                case NotificationTypes.AST_CONNECTION_RESTORED:
                case NotificationTypes.SC_CONNECTION_RESTORED:
                case NotificationTypes.LDAP_CONNECTION_FAILED:
                case NotificationTypes.START_MEDIA_FAILED:
                    // Compact alert with details collapsed. The details link therefore appears
                    // whenever the details text is not blank.
                    this.IsSmallSizedNotification = true;
                    this.IsShowAlertIcon = true;
                    this.IsShowNotificationDetails = false;
                    break;

                case NotificationTypes.IM_CONNECT_LOST:
                case NotificationTypes.SERVICE_LOST:
                case NotificationTypes.SC_CONNECTION_LOST:
                    this.IsSmallSizedNotification = false;
                    this.IsShowAlertIcon = true;
                    // Connection-loss types show both the progress spinner and the recovery
                    // indicator, with details expanded.
                    this.IsInProgress = true;
                    this.IsShowNotificationDetails = true;
                    this.IsRecoveryInProgress = true;
                    break;

                case NotificationTypes.IM_CONNECT_RESTORED:
                    this.IsSmallSizedNotification = false;
                    this.IsShowAlertIcon = false;
                    this.IsInProgress = false;
                    this.IsShowNotificationDetails = true;
                    break;

                case NotificationTypes.IM_DISCONNECTED:
                case NotificationTypes.IM_CERT_ERROR:
                case NotificationTypes.ROSTER_LIMIT_REACHED:
                    this.IsSmallSizedNotification = false;
                    this.IsShowAlertIcon = true;
                    this.IsInProgress = false;
                    this.IsShowNotificationDetails = true;
                    this.IsRecoveryInProgress = false;
                    break;

                case NotificationTypes.SAC_ACTIVATED:
                    this.IsSmallSizedNotification = true;
                    this.IsShowAlertIcon = true;
                    this.IsShowNotificationDetails = false;
                    break;

                default:
                    break;
            }

            // Each RelayCommand pairs a can-execute check with a handler. Close reuses OnIgnore
            // but is enabled only when there are no action buttons. Use and Ignore need action
            // buttons, so one notification never has both Close and Use/Ignore enabled.
            this.CancelCommand = new RelayCommand(this.IsStackPanelOnActionVisible, this.OnCancel);
            this.UseCommand = new RelayCommand(this.IsStackPanelActionButtonsVisible, this.OnUse);
            this.IgnoreCommand = new RelayCommand(this.IsStackPanelActionButtonsVisible, this.OnIgnore);
            this.CloseCommand = new RelayCommand(this.IsStackPanelClearNotification, this.OnIgnore);
            this.ShowDetailsCommand = new RelayCommand(this.IsDetailsVisible, this.OnShowDetails);

            // Types in this list get no timer and stay open until a command closes them. Every
            // other type, including UNDEFINED, closes itself after the interval chosen in
            // SetTimer.
            if (notificationType != NotificationTypes.IM_DISCONNECTED &&
                notificationType != NotificationTypes.IM_CONNECT_LOST &&
                notificationType != NotificationTypes.SERVICE_LOST &&
                notificationType != NotificationTypes.AST_CONNECTION_RESTORED &&
                notificationType != NotificationTypes.AST_CONNECTION_LOST &&
                notificationType != NotificationTypes.SC_CONNECTION_LOST &&
                notificationType != NotificationTypes.SAC_ACTIVATED &&
                notificationType != NotificationTypes.START_MEDIA_FAILED)
            {
                this.SetTimer();
            }
        }

        /// Shows the available three buttons(Cancel, Use and Ignore) and show the ConfiguringNotification.
        public ICommand CancelCommand { get; set; }
        /// Shows the ConfiguringNotification and Hides the Available three buttons(Cancel, Use and Ignore).
        public ICommand UseCommand { get; set; }
        /// Hides the Available three buttons(Cancel, Use and Ignore).
        public ICommand IgnoreCommand { get; set; }
        /// To close the notification.
        public ICommand CloseCommand { get; set; }
        /// To show Notificaiton Details.
        public ICommand ShowDetailsCommand { get; set; }

        /// Property to get the Visibility of the ActionButtons in the Notification
        public bool IsShowActionButtons
        {
            get { return this.isShowActionButtons; }
        }

        /// Property to get/set the Visibility of the Configuring notification in Notification
        public bool IsConfiguringAudioDevice
        {
            // True only when action buttons are part of the layout. For every type except
            // NEW_PLAYBACK and NEW_MICROPHONE it reads false and keeps Cancel disabled. The setter
            // still stores and announces the raw flag.
            get { return this.isShowActionButtons && this.isConfiguringAudioDevice; }
            set
            {
                if (!this.isConfiguringAudioDevice.Equals(value))
                {
                    this.isConfiguringAudioDevice = value;
                    this.OnPropertyChanged("IsConfiguringAudioDevice");
                }
            }
        }

        ///Property for ActionButtons visibility
        public bool IsUseAudioDevice
        {
            // Drives whether Use and Ignore can execute. OnUse and OnIgnore clear it, which
            // disables both buttons after either is pressed.
            get { return this.isShowActionButtons && this.isUseAudioDevice; }
            set
            {
                if (!this.isUseAudioDevice.Equals(value))
                {
                    this.isUseAudioDevice = value;
                    this.OnPropertyChanged("IsUseAudioDevice");
                }
            }
        }

        public bool IsInProgress
        {
            get { return this.isInProgress; }
            set
            {
                if (!this.isInProgress.Equals(value))
                {
                    this.isInProgress = value;
                    this.OnPropertyChanged("IsInProgress");
                }
            }
        }

        public bool IsShowAlertIcon
        {
            get { return this.isShowAlertIcon; }
            set
            {
                if (!this.isShowAlertIcon.Equals(value))
                {
                    this.isShowAlertIcon = value;
                    this.OnPropertyChanged("IsShowAlertIcon");
                }
            }
        }

        public bool IsShowNotificationDetails
        {
            get { return this.isShowNotificationDetails; }
            set
            {
                if (!this.isShowNotificationDetails.Equals(value))
                {
                    this.isShowNotificationDetails = value;
                    this.OnPropertyChanged("IsShowNotificationDetails");
                    // IsShowDetailsLinkVisible is computed from this flag, so its change is
                    // announced here as well. A later change to NotificationDetailsText does not
                    // announce it.
                    this.OnPropertyChanged("IsShowDetailsLinkVisible");
                }
            }
        }

        public bool IsShowDetailsLinkVisible
        {
            // Example: MUTE_DETECTED with details text "x" keeps details collapsed, so this is
            // true. After OnShowDetails expands the details it becomes false.
            get { return !this.isShowNotificationDetails && !String.IsNullOrWhiteSpace(this.notificationDetailsText); }
        }

        /// Gets or Sets the status of notification. If it is 'true' then small sized notification
        /// will appear and if it is 'false' the notification size will be the bigger one.
        public bool IsSmallSizedNotification
        {
            get { return this.isSmallSizedNotification; }
            set
            {
                if (!this.isSmallSizedNotification.Equals(value))
                {
                    this.isSmallSizedNotification = value;
                    this.OnPropertyChanged("IsSmallSizedNotification");
                }
            }
        }

        /// Gets or Sets the Recovery progress indicator.
        public bool IsRecoveryInProgress
        {
            get
            {
                return this.isRecoveryInProgess;
            }

            set
            {
                // Compared with != rather than Equals like the other flags; both only notify on an
                // actual change.
                if(this.isRecoveryInProgess != value)
                {
                    this.isRecoveryInProgess = value;
                    this.OnPropertyChanged("IsRecoveryInProgress");
                }
            }
        }

        public string NotificationText
        {
            get { return this.notificationText; }
            set
            {
                if (!this.notificationText.Equals(value))
                {
                    this.notificationText = value;
                    this.OnPropertyChanged("NotificationText");
                }
            }
        }

        public string NotificationDetailsText
        {
            get { return this.notificationDetailsText; }
            set
            {
                if (!this.notificationDetailsText.Equals(value))
                {
                    this.notificationDetailsText = value;
                    this.OnPropertyChanged("NotificationDetailsText");
                }
            }
        }

        /// <summary>
        /// Device, AudioManager and NotificationType raise no change events. OnUse and SetTimer
        /// read them directly.
        /// </summary>
        public MediaDevice Device
        {
            get { return this.device; }
            set { this.device = value; }
        }

        public AudioManager AudioManager
        {
            get { return this.audioManager; }
            set { this.audioManager = value; }
        }

        public NotificationTypes NotificationType
        {
            get { return this.notificationtype; }
            set { this.notificationtype = value; }
        }

        /// Checks whether notification is in Actionbuttonvisible stack.
        public bool IsStackPanelActionButtonsVisible(object param)
        {
            return this.IsUseAudioDevice;
        }

        /// Checks whether notification is in Onaction stack
        public bool IsStackPanelOnActionVisible(object param)
        {
            return this.IsConfiguringAudioDevice;
        }

        /// Checks whether notification is in Clear stack.
        public bool IsStackPanelClearNotification(object param)
        {
            // Close is enabled whenever no action buttons exist, whatever the progress or recovery
            // state.
            return !this.IsShowActionButtons;
        }

        /// Checks whether details are visible.
        public bool IsDetailsVisible(object param)
        {
            // Enabled only while details are collapsed. This class never collapses them again once
            // they are shown.
            return !this.IsShowNotificationDetails;
        }

        /// Cancels the Audio device change
        public void OnCancel(object param)
        {
            // Calling Stop on a timer that was never started, as for the exempt types, has no
            // effect.
            this.IsInProgress = false;
            this.timer.Stop();
            this.NotifyNotificationClosed();
        }

        /// Accpets the Audio device change.
        public void OnUse(object param)
        {
            // Switches from the Use/Ignore state to the configuring state. Setting
            // IsConfiguringAudioDevice enables Cancel, and clearing IsUseAudioDevice disables Use
            // and Ignore.
            this.IsConfiguringAudioDevice = true;
            this.IsUseAudioDevice = false;
            this.NotificationText = Utility.GetResourceString("String_ConfigureAudioDevice");
            this.IsInProgress = true;
            // Without an AudioManager no request is sent, and the notification stays in the
            // configuring state until it is cancelled or times out.
            if (this.AudioManager != null)
            {
                this.AudioManager.SendSetAudioDevicesRequest(this.device, this);
                // OnSetAudioDevicesResponse unsubscribes itself on the first response, so each Use
                // is paired with exactly one reply.
                this.AudioManager.SetAudioDevicesResponseReceived += new AudioManager.OnSetAudioDevicesResponse(this.OnSetAudioDevicesResponse);
            }
        }

        /// Ignoreds the Audio device change.
        public void OnIgnore(object param)
        {
            this.IsUseAudioDevice = false;
            this.timer.Stop();
            this.NotifyNotificationClosed();
        }

        /// Shows the Details of the notification.
        public void OnShowDetails(object param)
        {
            // Stopping the timer keeps an expanded notification on screen until the user closes
            // it.
            this.IsShowNotificationDetails = true;
            this.timer.Stop();
        }

        ///<summary>Handle the OnSetAudioDevicesResponse</summary>
        /// <param name="param">Object which represents param.</param>
        /// <param name='resp'>Reponse which represents response.</param>
        public void OnSetAudioDevicesResponse(object param, SetAudioDevicesResponse resp)
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // subscription added in OnUse.
            this.AudioManager.SetAudioDevicesResponseReceived -= new AudioManager.OnSetAudioDevicesResponse(this.OnSetAudioDevicesResponse);
            this.IsInProgress = false;
            this.NotifyNotificationClosed();
            // After closing, the engine obtained from the service locator is asked to fetch the
            // audio device list again.
            ServiceLocator.Current.GetInstance<IEngine>().RequestAudioDevices();
        }

        /// Set Timer
        public void SetTimer()
        {
            // One-shot: Elapsed fires once. Each call adds another Elapsed handler, so this is
            // meant to be called once, from the constructor.
            this.timer.AutoReset = false;
            this.timer.Elapsed += new ElapsedEventHandler(this.OnTimeout);

            // Settings are in seconds and are multiplied to milliseconds; a device-change timeout
            // of 5 gives an Interval of 5000. NEW_MICROPHONE and every type not listed use the
            // new-device timeout.
            switch (this.NotificationType)
            {
                case NotificationTypes.CHANGED_PLAYBACK:
                case NotificationTypes.CHANGED_MICROPHONE:
                case NotificationTypes.CHANGED_RINGER:
                    this.timer.Interval = UserConfigManager.AppData.TimeOutDeviceChangeNotification * 1000;
                    break;

                case NotificationTypes.MUTE_DETECTED:
                case NotificationTypes.CPU_USAGE_LIMIT_REACHED:
                case NotificationTypes.NEW_PLAYBACK:
                case NotificationTypes.IM_DISCONNECTED:
                case NotificationTypes.IM_CONNECT_LOST:
                case NotificationTypes.IM_CONNECT_RESTORED:
                case NotificationTypes.UNDEFINED:
                default:
                    this.timer.Interval = UserConfigManager.AppData.TimeOutNewDeviceNotification * 1000;
                    break;
            }

            // The small-size timeout overrides the type choice. MUTE_DETECTED, for example, is
            // made small in the constructor, so it uses TimeOutSmallSizedNotification. This relies
            // on the constructor setting the flag before calling SetTimer.
            if (this.IsSmallSizedNotification)
            {
                this.timer.Interval = UserConfigManager.AppData.TimeOutSmallSizedNotification * 1000;
            }

            this.timer.Start();
        }

        ///<summary>Handle the OnTimeout</summary>
        /// <param name="sender">Object which represents sender.</param>
        /// <param name='e'>ElapsedEventArgs which represents  Elapsed Event arguments.</param>
        private void OnTimeout(object sender, ElapsedEventArgs e)
        {
            // A timeout only closes the notification; it does not apply or cancel any device
            // change.
            this.NotifyNotificationClosed();
            this.timer.Stop();
        }

        /// Notify notification to Close.
        private void NotifyNotificationClosed()
        {
            // With no subscriber the close is silently dropped, so the owner must subscribe to
            // remove the notification.
            if (this.NotificationClosed != null)
                this.NotificationClosed(new NotificationClosedEventArgs(this));
        }
    }
}
