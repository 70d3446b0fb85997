/*
 * Backs the discovery window. Start and Stop commands drive a Discovery helper, and its events
 * update bindable labels and flags. Discovery status events refresh the progress flag and the
 * current step text. The stopped event switches the view from the waiting message to a result
 * description, unless the app is set to run its wizard. The commands' enabled state depends on
 * IsInProgress, and each setter raises PropertyChanged so the bound window follows.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Galdevia.UCA.SparkManager;
using Galdevia.UCA.SparkManager.Helpers;

using dorlanix.Info;
using dorlanix.Log;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    public class WindowDiscoverViewModel : WindowViewModel
    {
        private RelayCommand startCommand = null;
        private RelayCommand stopCommand = null;

        private Galdevia.UCA.SparkManager.Helpers.Discovery discovery = null;

        private bool isInProgress = false;

        private string descriptionLabel = string.Empty;
        private string statusLabel = string.Empty;
        private string buttonLabel = string.Empty;
        private bool showWaitingMessage = true;
        private bool showDiscoveryStatus = false;

        /// <summary>
        /// The handlers are attached here, so every event the helper raises after construction
        /// reaches this view model.
        /// </summary>
        public WindowDiscoverViewModel(Discovery discovery)
        {
            if (null == discovery)
            {
                DorlaNixLogger.LoggerInstance.LogError("Unexpected null discovery object.");
                throw new ArgumentNullException("discovery");
            }
            
            this.discovery = discovery;
            discovery.DiscoverStatus += new Discovery.DiscoverStatusEventHandler(discovery_DiscoverStatus);
            discovery.DiscoverStopped += new Discovery.DiscoverStoppedEventHandler(discovery_DiscoverStopped);
        }

        public bool IsInProgress
        {
            get { return isInProgress; }
            // Raises two notifications, because ProgressVisiblility is computed from this flag and
            // has no setter of its own.
            set 
            {
                isInProgress = value;
                OnPropertyChanged("IsInProgress");
                OnPropertyChanged("ProgressVisiblility");
            }
        }

        public Visibility ProgressVisiblility
        {
            get
            {
                // Hidden rather than Collapsed, so the progress indicator's layout space is kept
                // when idle.
                return IsInProgress ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public string DescriptionLabel 
        {
            get { return descriptionLabel; }
            set 
            {
                descriptionLabel = value;
                OnPropertyChanged("DescriptionLabel");
            }
        }

        public string StatusLabel
        {
            get { return statusLabel; }
            set 
            {
                statusLabel = value;
                OnPropertyChanged("StatusLabel");
            }
        }
        
        public string ButtonLabel
        {
            get { return buttonLabel; }
            set 
            { 
                buttonLabel = value;
                OnPropertyChanged("ButtonLabel");
            }
        }
        public bool ShowWaitingMessage
        {
            get { return showWaitingMessage; }
            set 
            { 
                showWaitingMessage = value;
                OnPropertyChanged("ShowWaitingMessage");
            }
        }
        public bool ShowDiscoveryStatus
        {
            get { return showDiscoveryStatus; }
            set 
            {
                showDiscoveryStatus = value;
                OnPropertyChanged("ShowDiscoveryStatus");
            }
        }

        #region Command Bindings

        /// <summary>
        /// For Start Command binding.
        /// </summary>
        public ICommand StartCommand
        {
            get
            {
                // Created on first access and reused. Start is enabled only while discovery is not
                // running, and Stop only while it is.
                if (null == startCommand)
                {
                    startCommand = new RelayCommand(
                    param => !IsInProgress,
                    param => this.Start()
                    );
                }
                return startCommand;
            }
        }

        /// <summary>
        /// For Stop Command binding.
        /// </summary>
        public ICommand StopCommand
        {
            get
            {
                if (null == stopCommand)
                {
                    stopCommand = new RelayCommand(
                    param => IsInProgress,
                    param => this.Stop()
                    );
                }
                return stopCommand;
            }
        }

        #endregion

        public void Start()
        {
            if (null == discovery)
            {
                DorlaNixLogger.LoggerInstance.LogError("Unexpected null discovery object.");
                throw new ArgumentNullException("discovery");
            }

            discovery.Start();
        }

        public void Stop()
        {
            if (null == discovery)
            {
                DorlaNixLogger.LoggerInstance.LogError("Unexpected null discovery object.");
                throw new ArgumentNullException("discovery");
            }

            discovery.Stop();
        }

        /// <summary>
        /// Maps the final discovery result to a description. SUCCESS and zero responses give the
        /// two success texts. The DNS-not-present code and system failure both give the failed
        /// text. The no-service code gives an empty description, and any other code falls through
        /// to the in-progress text.
        /// </summary>
        private string GetDescription(ReturnCode rc)
        {
            switch(rc)
            {
                case ReturnCode.SUCCESS:
                    return GetString("String_LabelDiscoverySuccessful");
                case ReturnCode.ERR_SYS_SERVER_NO_SVC:
                    return string.Empty;
                case ReturnCode.ERR_DISC_SYS_RESPONSET_ZERO:
                    return GetString("String_LabelDiscoverySuccessfulNoResults");
                case ReturnCode.ERR_DISC_DNS_NOT_PRESENCE:
                    return GetString("String_LabelDiscoveryFailed");
                case ReturnCode.ERR_SYS_FAILURE:
                    return GetString("String_LabelDiscoveryFailed");
                default:
                    return GetString("String_LabelDiscoveryInProgress");
            }
        }

        /// <summary>
        /// Both pre-steps and main steps of the init and update phases share one label. Unlisted
        /// states clear the status text.
        /// </summary>
        private string GetStatus(DiscoverState state)
        {
            switch(state)
            {
                case DiscoverState.PreInitRecursive:
                case DiscoverState.InitRecursive:
                    return GetString("String_LabelInitializing");
                case DiscoverState.DiscoverRecursive:
                    return GetString("String_LabelDiscovering");
                case DiscoverState.PreUpdateDatabase:
                case DiscoverState.UpdateDatabase:
                    return GetString("String_LabelUpdating");
                default:
                    return string.Empty;
            }    
        }

        /// <summary>
        /// Application.FindResource throws if the key is missing, so every key used here must exist
        /// in the application resources.
        /// </summary>
        private string GetString(string identifier)
        {
            Application a = Application.Current;
            return a.FindResource(identifier).ToString();
        }

        #region Event Handlers

        private void discovery_DiscoverStatus(object source, DiscoverStatusEventArgs e)
        {
           // The flag is read from the helper itself rather than from the event arguments.
           IsInProgress = discovery.IsInProgress;
           StatusLabel = GetStatus(e.State);
        }

        private void discovery_DiscoverStopped(object source, DiscoverStoppedEventArgs e)
        {
            IsInProgress = discovery.IsInProgress;
            // While the wizard setting is on, only the progress flag changes, and the window keeps
            // its waiting message.
            if (!UserConfigManager.AppData.RunWizard)
            {
                ShowWaitingMessage = false;
                ShowDiscoveryStatus = true;
                DescriptionLabel = GetDescription(e.ReturnCode);
                StatusLabel = string.Empty;
                // The step label is cleared, and the button becomes Close once a result is shown.
                ButtonLabel = GetString("String_ButtonClose");
            }
        }

        #endregion
    }
}
