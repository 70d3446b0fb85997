namespace dorlanix.ViewModel
{
    using System.Windows;
    using Galdevia.UCA.SparkManager;
    using dorlanix.Info;
    using System.Windows.Controls;
    using Conf = dorlanix.Config;
    using dorlanix.Log;

    /// <summary>
    /// Interaction logic for view
    /// Controls:
    ///     * Right Pane
    /// </summary>
    public class UserControlContactDevicesViewModel : dorlanix.ViewModel.ViewModelBase
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public UserControlContactDevicesViewModel()
        {
        }
    }
}
