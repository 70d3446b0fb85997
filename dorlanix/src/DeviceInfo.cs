/*
 * Holds one device's label, address and kind, and maps the kind to three icon visibility flags for
 * display. Setting Type hides all three icons, then shows the one matching the kind, while a value
 * outside the enum leaves all three hidden. myDevices gathers these objects in a collection that
 * reports additions and removals.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    public class DeviceInfo
    {
        /// <summary>
        /// Values are numbered from zero: MY_COMPUTER is 0, DESK_PHONE is 1 and OTHER is 2.
        /// </summary>
        public enum DeviceType
        {
            MY_COMPUTER = 0,
            DESK_PHONE,
            OTHER
        }

        private string label = "";
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        /// <summary>
        /// The initializer skips the setter, so every icon starts hidden until Type is assigned.
        /// </summary>
        private DeviceType type = DeviceType.OTHER;
        public DeviceType Type
        {
            get { return type; }
            set 
            { 
                type = value;
                // Clearing all three first means a switch, say from DESK_PHONE to OTHER, leaves
                // just one icon visible.
                iconmycomputervisibility = Visibility.Hidden;
                icondeskphonevisibility = Visibility.Hidden;
                iconotherphonevisibility = Visibility.Hidden;
                switch (type)
                {
                    case DeviceType.MY_COMPUTER:
                        iconmycomputervisibility = Visibility.Visible;
                        break;
                    case DeviceType.DESK_PHONE:
                        icondeskphonevisibility = Visibility.Visible;
                        break;
                    case DeviceType.OTHER:
                        iconotherphonevisibility = Visibility.Visible;
                        break;
                }
            }
        }

        private UserAddress address;
        public UserAddress Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// These flags can be set directly, apart from Type, so they may disagree with it.
        /// </summary>
        private Visibility iconmycomputervisibility = Visibility.Hidden;
        public Visibility IconMyComputerVisibility
        {
            get { return iconmycomputervisibility; }
            set { iconmycomputervisibility = value; }
        }

        private Visibility icondeskphonevisibility = Visibility.Hidden;
        public Visibility IconDeskPhoneVisibility
        {
            get { return icondeskphonevisibility; }
            set { icondeskphonevisibility = value; }
        }

        private Visibility iconotherphonevisibility = Visibility.Hidden;
        public Visibility IconOtherPhoneVisibility
        {
            get { return iconotherphonevisibility; }
            set { iconotherphonevisibility = value; }
        }
    }
    /// <summary>
    /// Change notices cover adding, removing or replacing items, not edits to an item's own
    /// properties.
    /// </summary>
    public class myDevices : ObservableCollection<DeviceInfo>
    {

    }
}
