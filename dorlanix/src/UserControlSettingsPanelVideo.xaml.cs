/*
 * Code-behind for the video settings panel: it binds the markup to a view model built from the
 * shared configuration instance and passes load and visibility events on to that view model.
 */
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.Logger;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsPanelVideo.xaml
    /// </summary>
    public partial class UserControlSettingsPanelVideo : UserControl
    {
        dorlanix.ViewModel.UserControlSettingsPanelVideoViewModel videoVideModel = null;
        public UserControlSettingsPanelVideo()
        {
            InitializeComponent();

            videoVideModel = new UserControlSettingsPanelVideoViewModel(Galdevia.UCA.SparkManager.Configuration.Instance);
            this.DataContext = videoVideModel;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Camera information is read again each time the control is loaded, not only once at
            // construction.
            videoVideModel.RefreshCameraInformation();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged carries a boxed bool, so the cast holds; the view model tracks
            // every show and hide.
            videoVideModel.IsVisible = (bool)e.NewValue;
        }
    }
}
