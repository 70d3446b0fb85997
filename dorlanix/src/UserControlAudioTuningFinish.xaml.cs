/*
 * Code-behind for the wizard's finish page; it only builds the control from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlAudioTuningFinish.xaml
    /// </summary>
    public partial class UserControlAudioTuningFinish : UserControl
    {
        public UserControlAudioTuningFinish()
        {
            this.InitializeComponent();
        }
    }
}
