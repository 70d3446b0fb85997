/*
 * Holds the call-handling page's state as a singleton: Create builds a new instance that reads the
 * current call-block setting and the user's numbers from the managers, and GetInstance returns the
 * last one built. The page edits SelectedCallBlockSetting and each RingPhoneNumber's flag, and
 * Save compares both with the server's current values, sending a request only for what differs.
 */
using System.Collections.ObjectModel;
using System.Linq;

using Galdevia.UCA.SparkManager;
using dorlanix.Info;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// The call-handling settings page: whether calls are blocked and which of the user's numbers
    /// ring as well.
    /// </summary>
    public class UserControlSettingsCallHandlingViewModel : ViewModelBase
    {
        private static UserControlSettingsCallHandlingViewModel instance;

        private CallBlock.TYPE selectedCallBlockSetting;
        private ObservableCollection<RingPhoneNumber> ringPhoneNumbersList = new ObservableCollection<RingPhoneNumber>();

        private UserControlSettingsCallHandlingViewModel()
        {
            selectedCallBlockSetting = OneXpsManager.GetInstance().CallBlockSetting;
            LoadRingPhoneNumbers();
        }

        public static UserControlSettingsCallHandlingViewModel Create()
        {
            instance = new UserControlSettingsCallHandlingViewModel();
            return instance;
        }

        /// <summary>
        /// Null while the page has not been created.
        /// </summary>
        public static UserControlSettingsCallHandlingViewModel GetInstance()
        {
            return instance;
        }

        public CallBlock.TYPE SelectedCallBlockSetting
        {
            get { return selectedCallBlockSetting; }
            set { selectedCallBlockSetting = value; OnPropertyChanged("SelectedCallBlockSetting"); }
        }

        public ObservableCollection<RingPhoneNumber> RingPhoneNumbersList
        {
            get { return ringPhoneNumbersList; }
        }

        /// <summary>
        /// The user's numbers, those the server rings as well marked.
        /// </summary>
        public void LoadRingPhoneNumbers()
        {
            ObservableCollection<PhoneNumber> phoneNumbers = new ObservableCollection<PhoneNumber>();
            CallModeSettings.GetInstance().GetPhoneNumbers(ref phoneNumbers);
            string[] ringing = OneXpsManager.GetInstance().GetRingPhoneNumbers();

            // The list is replaced rather than refilled, so the change notification below is
            // needed for bindings to pick up the new collection; a number is marked when its Id
            // appears in the server's ring list.
            ringPhoneNumbersList = new ObservableCollection<RingPhoneNumber>(phoneNumbers.Select(n => new RingPhoneNumber(n) { IsRingPhoneNumber = ringing.Contains(n.Id) }));
            OnPropertyChanged("RingPhoneNumbersList");
        }

        /// <summary>
        /// Sends the settings that changed to the server.
        /// </summary>
        public bool Save()
        {
            OneXpsManager oneXpsManager = OneXpsManager.GetInstance();
            // Compared with the manager's current value, not the value read when this instance was
            // created.
            if (SelectedCallBlockSetting != oneXpsManager.CallBlockSetting)
            {
                oneXpsManager.SendCallBlockSettingsRequest(SelectedCallBlockSetting);
            }

            string[] ringing = ringPhoneNumbersList.Where(n => n.IsRingPhoneNumber).Select(n => n.Id).ToArray();
            // Order is ignored: sorting both sides means an edited list of b, a against a server
            // list of a, b sends nothing, while a differing member or count sends the whole edited
            // list with the current ring-mobile number.
            if (!ringing.OrderBy(id => id).SequenceEqual(oneXpsManager.GetRingPhoneNumbers().OrderBy(id => id)))
            {
                oneXpsManager.SendRingAlsoPhoneNumbersRequest(ringing, oneXpsManager.RingMobileNumber);
            }
            // Returns true on every path, whether or not a request was sent.
            return true;
        }
    }
}
