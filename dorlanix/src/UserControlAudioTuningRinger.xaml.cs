/*
 * Code-behind for the ringer step of the audio tuning wizard. It builds the control from its
 * markup and wires test-button, volume-slider and load handlers, none of which takes any action.
 * Ringer devices reach the wizard through the devices page rather than through this control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dorlanix.Config;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlAudioTuningRinger.xaml
    /// </summary>
    public partial class UserControlAudioTuningRinger : UserControl
    {
        public UserControlAudioTuningRinger()
        {
            this.InitializeComponent();
        }

        private void ButtonTest_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void SliderVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void SliderVolume_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
