/*
 * Builds the video settings panel. It derives enable, edit and license flags from the global
 * Configuration, WindowLaunchPad and EndpointManager, then binds the general, admin and advanced
 * sections to their own view models. All three view models share one Configuration instance and
 * UserConfigManager.Video. Cancelling calls UserConfigManager.Initialize.
 */
using System.Windows;
using System.Windows.Controls;

using Galdevia.UCA.SparkManager;

using dorlanix.Config;
using dorlanix.ViewModel;

using dorlanix.Info;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsVideo.xaml
    /// </summary>
    public partial class UserControlSettingsVideo : UserControl
    {
        private VideoSettingsGeneralViewModel generalViewModel;
        private VideoSettingsAdminViewModel adminViewModel;

        private VideoSettingsAdvancedViewModel advancedViewModel;

        public UserControlSettingsVideo()
        {
            InitializeComponent();

            // Video counts as enabled only when both the configuration switch and the user switch
            // are on.
            bool videoEnable = Galdevia.UCA.SparkManager.Configuration.Instance.EnableVideo &&
                               Galdevia.UCA.SparkManager.Configuration.Instance.UserEnableVideo;
            bool isVideoEditable = videoEnable && WindowLaunchPad.AllowVideoSettingChanges;

            bool isVideoLicensed = true;
            // If either singleton is missing, the flag keeps its default of true.
            if (EndpointManager.GetInstance() != null && WindowLaunchPad.GetInstance() != null)
            {
                var endpointManager = EndpointManager.GetInstance();
                // The result is false only when logged in, VDIC video is supported, and
                // IsVideoLicensed returns true; a null from IsVideoLicensed counts as false, so
                // the flag becomes true.
                isVideoLicensed = !endpointManager.IsLoggedIn || !EndpointManager.IsVDICVideoSupported || !(WindowLaunchPad.GetInstance().IsVideoLicensed() ?? false);
            }

            generalViewModel =
                new VideoSettingsGeneralViewModel(Galdevia.UCA.SparkManager.Configuration.Instance, UserConfigManager.Video, isVideoEditable,
                                                  isVideoLicensed);
            SettingsVideoGeneral.DataContext = generalViewModel;

            adminViewModel = new VideoSettingsAdminViewModel(Galdevia.UCA.SparkManager.Configuration.Instance, UserConfigManager.Video,
                                                             isVideoEditable && videoEnable && isVideoLicensed);
            SettingsVideoAdmin.DataContext = adminViewModel;
            // The last argument leaves out the launch-pad permission, so it can be true while the
            // editable argument is false.
            advancedViewModel = new VideoSettingsAdvancedViewModel(Galdevia.UCA.SparkManager.Configuration.Instance,
                                                                   UserConfigManager.Video,
                                                                   isVideoEditable && videoEnable && isVideoLicensed,
                                                                   videoEnable && isVideoLicensed);
            SettingsVideoAdvanced.DataContext = advancedViewModel;
        }

        public void CancelSettings()
        {
            UserConfigManager.Initialize();
        }
    }
}
