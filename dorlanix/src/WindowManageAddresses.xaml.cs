/*
 * Keeps an editable list of a user's addresses and returns the chosen id to the caller through a
 * shared StringBuilder. The addresses are AddressInfo items in an observable collection that
 * ListBoxAddresses displays. Engine records of type UserAddress come in through LoadAddresses,
 * AddAddress, UpdateAddress and RemoveAddress, and each of these matches items by id and copies
 * fields into an AddressInfo. The Add and Edit buttons open WindowSpecifyOtherAddress as a modal
 * dialog; on OK the edited AddressInfo is turned back into a UserAddress and sent to the engine as
 * an add or update request. Remove sends a remove request and drops the item from the list at
 * once, and ValidateAddressList makes the buttons follow the current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Collections.ObjectModel;
using CommonServiceLocator;
using SparkManager = Galdevia.UCA.SparkManager;

namespace dorlanix
{
    /// <summary>
    /// Display-side copy of one address. Each setter raises PropertyChanged with the property name,
    /// so bound controls refresh whenever a field is assigned, including edits made by the dialog.
    /// </summary>
    public class AddressInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields start as empty strings rather than null, so a fresh item binds and
        /// formats without null checks.
        /// </summary>
        private string id = "";
        private string address = "";
        private string name = "";
        private string label = "";
        private string type = "";
        private string qualifier = "";
        private string description = "";
        private string rowversion = "";


        public string Id { get { return id; } set { id = value; OnPropertyChanged("Id"); } }
        public string Address { get { return address; } set { address = value; OnPropertyChanged("Address"); } }
        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }
        /// <summary>
        /// Label is the composed list text, "name: address", set by UpdateAddress and by the edit
        /// dialog; the engine's own label field goes to Name, not here.
        /// </summary>
        public string Label { get { return label; } set { label = value; OnPropertyChanged("Label"); } }
        public string Type { get { return type; } set { type = value; OnPropertyChanged("Type"); } }
        public string Qualifier { get { return qualifier; } set { qualifier = value; OnPropertyChanged("Qualifier"); } }
        public string Description { get { return description; } set { description = value; OnPropertyChanged("Description"); } }
        public string RowVersion { get { return rowversion; } set { rowversion = value; OnPropertyChanged("RowVersion"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }

    /// <summary>
    /// An ObservableCollection, so Add, Remove and Clear reach the list box without a manual
    /// refresh.
    /// </summary>
    public class myAddresses : ObservableCollection<AddressInfo>
    {
        public myAddresses() { }
    }

    public partial class WindowManageAddresses : Window
    {
        /// <summary>
        /// Caller-owned builder. OK appends the selected Id to it, so the caller reads the result
        /// after the window closes; Cancel and Close leave it untouched.
        /// </summary>
        private StringBuilder selectedId;
        private myAddresses addresses = new myAddresses(); 
        public myAddresses Addresses { get { return addresses; } set { addresses = value; } }
        /// <summary>
        /// Resolved from the service locator as the window is constructed, before the constructor
        /// body runs, so the locator must already be configured by then.
        /// </summary>
        private SparkManager.IEngine engine = ServiceLocator.Current.GetInstance<SparkManager.IEngine>();

        /// <summary>
        /// The ref passes the caller's builder reference; the caller sees the result through later
        /// Append calls on that same object.
        /// </summary>
        public WindowManageAddresses(ref StringBuilder id)
        {
            InitializeComponent();

            selectedId = id;
        }

        /// <summary>
        /// Replaces the whole list. A null argument returns before Clear, so existing items stay.
        /// An empty list clears them and leaves nothing selected, which disables Edit, Remove and
        /// OK.
        /// </summary>
        public void LoadAddresses(List<SparkManager.UserAddress> userAddresses)
        {
            if (userAddresses == null) return;
            Addresses.Clear();
            foreach (SparkManager.UserAddress address in userAddresses)
            {
                AddressInfo tempAddress = new AddressInfo();
                // Id is set here because the shared UpdateAddress copies every field except Id.
                tempAddress.Id = address.id;
                UpdateAddress(tempAddress, address);
                
                Addresses.Add(tempAddress);
            }
            // ValidateAddressList is also called directly, so the buttons are correct even when
            // the list is empty and no selection change fires.
            if (Addresses.Count > 0) ListBoxAddresses.SelectedIndex = 0;
            ValidateAddressList();
        }

        /// <summary>
        /// Upsert by id. An unknown id creates and selects a new item; a known id updates the
        /// existing item in place and leaves the selection as it is.
        /// </summary>
        public void AddAddress(SparkManager.UserAddress userAddress)
        {
            if (userAddress == (SparkManager.UserAddress)null) return;
            AddressInfo address = GetAddress(userAddress.id);
            if (address == null)
            {
                address = new AddressInfo();
                address.Id = userAddress.id;
                Addresses.Add(address);
                // Selection is set before the fields are filled; the property notifications then
                // update the row that is already selected.
                ListBoxAddresses.SelectedItem = address;
            }
            UpdateAddress(address, userAddress);
            ValidateAddressList();
        }

        /// <summary>
        /// Updates only an item already in the list. An id with no match is ignored, because
        /// GetAddress returns null and the private overload returns on null.
        /// </summary>
        public void UpdateAddress(SparkManager.UserAddress userAddress)
        {
            if (userAddress == (SparkManager.UserAddress)null) return;
            AddressInfo address = GetAddress(userAddress.id);
            UpdateAddress(address, userAddress);
        }

        /// <summary>
        /// For an unknown id GetAddress returns null, and removing null leaves the collection
        /// unchanged because it never holds null items; the button state is refreshed either way.
        /// </summary>
        public void RemoveAddress(string id)
        {
            AddressInfo address = GetAddress(id);
            Addresses.Remove(address);
            ValidateAddressList();
        }

        /// <summary>
        /// Maps engine fields to display fields: label becomes Name, addressString becomes Address,
        /// and Label is rebuilt, e.g. label "Home" with address "555 0100" gives "Home: 555 0100".
        /// </summary>
        private void UpdateAddress(AddressInfo addressInfo, SparkManager.UserAddress userAddress)
        {
            if (addressInfo == null) return;
            if (userAddress == (SparkManager.UserAddress)null) return;
            addressInfo.Address = userAddress.addressString;
            addressInfo.Name = userAddress.label;
            addressInfo.Qualifier = userAddress.qualifier;
            addressInfo.Type = userAddress.type;
            addressInfo.Description = userAddress.description;
            addressInfo.RowVersion = userAddress.rowVersion;
            addressInfo.Label = string.Format("{0}: {1}", userAddress.label, userAddress.addressString);
        }

        /// <summary>
        /// Linear search using exact, case-sensitive string equality; it returns the first match,
        /// or null when none matches.
        /// </summary>
        private AddressInfo GetAddress(string id)
        {
            foreach (AddressInfo address in Addresses)
            {
                if ((address != null) && (address.Id == id)) return address;
            }
            return null;
        }

        /// <summary>
        /// OK, Edit and Remove need a selection; when there is none, Enter triggers Cancel instead
        /// of OK.
        /// </summary>
        private void ValidateAddressList()
        {
            AddressInfo address = (AddressInfo)ListBoxAddresses.SelectedItem;
            ButtonEdit.IsEnabled = (address != null);
            ButtonRemove.IsEnabled = (address != null);
            ButtonOk.IsEnabled = (address != null);
            ButtonOk.IsDefault = (address != null);
            ButtonCancel.IsDefault = (address == null);
        }

        private void AddOrEditAddress(WindowSpecifyOtherAddress.AddressFunction function)
        {
            AddressInfo addressInfo;
            // Edit works on the selected object itself, so the dialog's changes show in the list
            // at once, before any engine reply.
            if (function == WindowSpecifyOtherAddress.AddressFunction.EDIT)
            {
                addressInfo = (AddressInfo)ListBoxAddresses.SelectedItem;
                if (addressInfo == null) return;
            }
            else
            {
                // A new item starts with Type "t" and empty Id and RowVersion, and these empty
                // values are what the add request carries.
                addressInfo = new AddressInfo();
                addressInfo.Type = "t";
            }

            // If a dialog is already open, Create returns it unchanged, and the function and item
            // given here are not applied to it.
            WindowSpecifyOtherAddress window = WindowSpecifyOtherAddress.Create(function, ref addressInfo);
            window.Owner = this;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // ShowDialog returns a nullable bool. Only an explicit true counts as confirmation, so
            // Cancel or the close button send nothing.
            bool result = (window.ShowDialog() == true);
            if ((result == true))
            {
                SparkManager.UserAddress userAddress = new SparkManager.UserAddress();
                userAddress.id = addressInfo.Id;
                userAddress.addressString = addressInfo.Address;
                userAddress.label = addressInfo.Name;
                userAddress.qualifier = addressInfo.Qualifier;
                userAddress.type = addressInfo.Type;
                userAddress.description = addressInfo.Description;
                userAddress.rowVersion = addressInfo.RowVersion;

                // The flag is read from the launch pad configuration each time a request is built.
                bool onexPortal = WindowLaunchPad.SparkConfig.UsingOneXPortal;
                if (function == WindowSpecifyOtherAddress.AddressFunction.EDIT)
                {
                    engine.RequestUpdateUserAddress(userAddress, onexPortal);
                }
                else
                {
                    // No item is added to the list here; a new address appears only when
                    // AddAddress is called with its record.
                    engine.RequestAddUserAddress(userAddress, onexPortal);
                }

            }

        }

        private void CustomBackground_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the custom background move the borderless window; DragMove must run while the
            // left button is down.
            DragMove();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            AddressInfo address = (AddressInfo)ListBoxAddresses.SelectedItem;
            // Append, not replace: any text already in the builder stays in front of the Id.
            if (address != null) selectedId.Append(address.Id);
            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            AddOrEditAddress(WindowSpecifyOtherAddress.AddressFunction.ADD);
        }

        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            AddOrEditAddress(WindowSpecifyOtherAddress.AddressFunction.EDIT);
        }

        private void ButtonRemove_Click(object sender, RoutedEventArgs e)
        {
            AddressInfo address = (AddressInfo)ListBoxAddresses.SelectedItem;
            if (address == null) return;
            // The engine request is sent and the item is removed locally at once, without waiting
            // for any reply.
            engine.RequestRemoveUserAddress(address.Id);
            RemoveAddress(address.Id);
        }

        private void ListBoxAddresses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ValidateAddressList();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            Help.Content.Open(Help.ID.Window_PhoneNumber_List);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the same help topic as the Help button.
            if (e.Key == Key.F1)
            {
                Help.Content.Open(Help.ID.Window_PhoneNumber_List);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Utility.ActivateOwner(this);
        }

    }
}
