using System;
using System.Collections.ObjectModel;
using System.Windows;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Video panel of the main window: the camera used for video calls, chosen from the cameras
    /// the engine reports.
    /// </summary>
    public class UserControlSettingsPanelVideoViewModel : ViewModelBase
    {
        private readonly Configuration config;
        private readonly IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        private readonly ObservableCollection<string> cameras = new ObservableCollection<string>();
        private bool isVisible;

        public UserControlSettingsPanelVideoViewModel(Configuration config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            this.config = config;
            engine.MessageReceived += new EventHandler<ReceivedEventArgs>(OnMessageReceived);
        }

        public ObservableCollection<string> Cameras
        {
            get { return cameras; }
        }

        /// <summary>
        /// The preferred camera, written to the engine configuration as it is chosen.
        /// </summary>
        public string SelectedCamera
        {
            get { return config.VideoPreferredCamera; }
            set
            {
                if (value != null && value != config.VideoPreferredCamera)
                {
                    config.VideoPreferredCamera = value;
                    OnPropertyChanged("SelectedCamera");
                }
            }
        }

        /// <summary>
        /// The camera list is asked for again each time the panel is shown.
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                if (isVisible)
                {
                    RefreshCameraInformation();
                }
            }
        }

        /// <summary>
        /// Asks the engine for its cameras; the list follows its reply.
        /// </summary>
        public void RefreshCameraInformation()
        {
            engine.RequestGetVideoCameraInfo();
        }

        private void OnMessageReceived(object sender, ReceivedEventArgs e)
        {
            GetVideoCameraInfoResponse response = e.msg as GetVideoCameraInfoResponse;
            if (response == null)
            {
                return;
            }

            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new EventHandler<ReceivedEventArgs>(OnMessageReceived), sender, e);
                return;
            }

            cameras.Clear();
            if (response.cameraList != null)
            {
                foreach (string camera in response.cameraList)
                {
                    cameras.Add(camera);
                }
            }
            OnPropertyChanged("SelectedCamera");
        }
    }
}
