/*
 * Code-behind for the audio codec settings panel, which creates its own view model and makes it
 * the data context for the markup's bindings.
 */
using System.Windows.Controls;
using Galdevia.UCA.Logger;
using dorlanix.Config;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsAudioCodecs.xaml
    /// </summary>
    public partial class UserControlSettingsAudioCodecs : UserControl
    {
        dorlanix.ViewModel.UserControlSettingsAudioCodecsViewModel viewModel;
        public UserControlSettingsAudioCodecs()
        {
            viewModel = new UserControlSettingsAudioCodecsViewModel();
            // Assigned before InitializeComponent, so the elements it builds inherit this context
            // from the start.
            this.DataContext = viewModel;

            InitializeComponent();
        }
    }
}
