/*
 * A view model deriving from ViewModelBase with only an empty constructor.
 */
using System.Windows;
using dorlanix.Config;
using sydelor.Config;

namespace sydelor.ViewModel
{
    public class WindowMainViewModel : ViewModelBase
    {
        public WindowMainViewModel()
        {
        }
    }
}
