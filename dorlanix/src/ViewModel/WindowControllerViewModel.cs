using System.Linq;

using dorlanix.Info;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// One entry of the SIP controller list, as the controller window edits it: address, port and
    /// transport (TLS, TCP, UDP in the order the window lists them).
    /// </summary>
    public class WindowControllerViewModel : ViewModelBase
    {
        private readonly Controller controller;

        public WindowControllerViewModel()
            : this(string.Empty)
        {
        }

        public WindowControllerViewModel(string value)
        {
            controller = new Controller(value);
        }

        /// <summary>
        /// The entry as the settings store it: host[:port][;transport=...].
        /// </summary>
        public string Value
        {
            get { return controller.Value; }
        }

        public string Address
        {
            get { return controller.Address; }
            set { controller.Address = value; OnPropertyChanged("Address"); OnPropertyChanged("Value"); }
        }

        public string Port
        {
            get { return controller.Port; }
            set { controller.Port = value; OnPropertyChanged("Port"); OnPropertyChanged("Value"); }
        }

        public int TransportIndex
        {
            get
            {
                switch (controller.Transport)
                {
                    case Controller.TransportType.Tcp: return 1;
                    case Controller.TransportType.Udp: return 2;
                    default: return 0;
                }
            }
            set
            {
                controller.Transport = value == 1 ? Controller.TransportType.Tcp
                    : value == 2 ? Controller.TransportType.Udp
                    : Controller.TransportType.Tls;
                OnPropertyChanged("TransportIndex");
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// A host name or address: letters, digits, dots and dashes.
        /// </summary>
        public static bool IsAddressValid(string address)
        {
            return !string.IsNullOrEmpty(address) && address.All(c => char.IsLetterOrDigit(c) || c == '.' || c == '-');
        }

        public static bool IsPortValid(string port)
        {
            return !string.IsNullOrEmpty(port) && port.All(char.IsDigit);
        }
    }
}
