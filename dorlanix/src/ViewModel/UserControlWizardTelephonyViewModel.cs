/*
 * Holds telephony setup state as a single shared view model: Create builds the instance and
 * GetInstance returns it. The constructor loads the signal protocol from user app data,
 * emergency-call values from WindowLaunchPad.SparkConfig and the controller list for the current
 * protocol. AddPhones registers typed numbers through CallModeSettings. When its
 * AddPhoneNumberCompleted event reports an assigned Id, the handler stores it on the matching
 * local entry and selects that phone as the call target. SaveSettings writes the call mode,
 * emergency values (H323 only), controller list and protocol back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;

namespace dorlanix.ViewModel
{
    class UserControlWizardTelephonyViewModel : ViewModelBase
    {
        #region Singleton

        /// <summary>
        /// Set only by Create; GetInstance returns null until then.
        /// </summary>
        static UserControlWizardTelephonyViewModel instance;

        #endregion

        #region Fields

        private bool showAddPhonesSettings;
        private bool showCallSettings;
        private bool showEmergencySettings;
        private ObservableCollection<PhoneNumber> phoneNumbers = new ObservableCollection<PhoneNumber>();
        private bool isEmergencyCallHandlingEnabled;
        private bool useMyExtensionForEmergencyCall;
        private string myExtension = String.Empty;
        private string emergencyPhoneNumber = String.Empty;
        private bool usingDeskPhone;
        private bool usingMobileNumber;
        private bool usingHomeNumber;
        private bool usingMyComputer;
        private bool usingOtherNumber;
        private string mobileNumber = String.Empty;
        private string homeNumber = String.Empty;
        private string otherNumber = String.Empty;
        /// <summary>
        /// Starts as MyComputer; SaveSettings and the Select methods change it.
        /// </summary>
        private CallModeType callMode = CallModeType.MyComputer;
        private string otherPhoneSelectionId = String.Empty;
        private bool allowOtherNumber;
        private bool showProtocolSettings;
        private bool showPhoneSettings;
        /// <summary>
        /// -1 means no controller is selected, which keeps AllowControllerRemove false.
        /// </summary>
        private int selectedControllerIndex = -1;
        private bool allowAdvancedOptions;
        /// <summary>
        /// Stays Undefined only until the constructor picks a protocol.
        /// </summary>
        private etSignalProtocol signalProtocol = etSignalProtocol.Undefined;
        /// <summary>
        /// Set in the constructor before the event subscription, which dereferences it.
        /// </summary>
        private CallModeSettings callModeSettings;
        private ObservableCollection<WindowControllerViewModel> controllers = new ObservableCollection<WindowControllerViewModel>();

        #endregion

        #region Getters & Setters

        public ObservableCollection<PhoneNumber> PhoneNumbers
        {
            get
            {
                return phoneNumbers;
            }
            private set
            {
                phoneNumbers = value;
            }
        }

        public CallModeType CallMode
        {
            get
            {
                return callMode;
            }
            private set
            {
                callMode = value;
                OnPropertyChanged("CallMode");
            }
        }

        /// <summary>
        /// Setting true switches the protocol to SIP; setting false leaves SignalProtocol unchanged
        /// and only raises the notification.
        /// </summary>
        public bool IsSIP
        {
            get
            {
                return (SignalProtocol == etSignalProtocol.SIP);
            }
            set
            {
                if (value)
                {
                    SignalProtocol = etSignalProtocol.SIP;
                }
                OnPropertyChanged("IsSIP");
            }
        }

        public bool IsH323
        {
            get
            {
                return (SignalProtocol == etSignalProtocol.H323);
            }
            set
            {
                if (value)
                {
                    SignalProtocol = etSignalProtocol.H323;
                }
                OnPropertyChanged("IsH323");
            }
        }

        /// <summary>
        /// Raises no change notification itself; IsSIP and IsH323 raise their own when set through
        /// them.
        /// </summary>
        public etSignalProtocol SignalProtocol
        {
            get
            {
                return signalProtocol;
            }
            set
            {
                signalProtocol = value;
            }
        }

        public bool ShowAddPhonesSettings
        {
            get
            {
                return showAddPhonesSettings;
            }
            set
            {
                showAddPhonesSettings = value;
                OnPropertyChanged("ShowAddPhonesSettings");
            }
        }

        public bool ShowCallSettings
        {
            get
            {
                return showCallSettings;
            }
            set
            {
                showCallSettings = value;
                OnPropertyChanged("ShowCallSettings");
            }
        }

        public bool ShowEmergencySettings
        {
            get
            {
                return showEmergencySettings;
            }
            set
            {
                showEmergencySettings = value;
                OnPropertyChanged("ShowEmergencySettings");
            }
        }

        /// <summary>
        /// Also notifies AllowEmergencyPhoneNumber, because that value is derived from this flag.
        /// </summary>
        public bool IsEmergencyCallHandlingEnabled
        {
            get
            {
                return isEmergencyCallHandlingEnabled;
            }
            set
            {
                isEmergencyCallHandlingEnabled = value;
                OnPropertyChanged("IsEmergencyCallHandlingEnabled");
                OnPropertyChanged("AllowEmergencyPhoneNumber");
            }
        }

        /// <summary>
        /// Also notifies AllowEmergencyPhoneNumber, since turning this on disables the separate
        /// emergency number.
        /// </summary>
        public bool UseMyExtensionForEmergencyCall
        {
            get
            {
                return useMyExtensionForEmergencyCall;
            }
            set
            {
                useMyExtensionForEmergencyCall = value;
                OnPropertyChanged("UseMyExtensionForEmergencyCall");
                OnPropertyChanged("AllowEmergencyPhoneNumber");
            }
        }

        public string MyExtension
        {
            get
            {
                return myExtension;
            }
            set
            {
                myExtension = value;
                OnPropertyChanged("MyExtension");
            }
        }

        public string EmergencyPhoneNumber
        {
            get
            {
                return emergencyPhoneNumber;
            }
            set
            {
                emergencyPhoneNumber = value;
                OnPropertyChanged("EmergencyPhoneNumber");
            }
        }

        /// <summary>
        /// The number field is allowed only when emergency handling is on and the own extension is
        /// not used. For example, enabled true with UseMyExtension false gives true, and enabled
        /// true with UseMyExtension true gives false.
        /// </summary>
        public bool AllowEmergencyPhoneNumber
        {
            get
            {
                return (IsEmergencyCallHandlingEnabled && !UseMyExtensionForEmergencyCall);
            }
        }

        /// <summary>
        /// Notifies AllowMobilePhoneLogin too, because an empty number turns that off.
        /// </summary>
        public string MobileNumber
        {
            get
            {
                return mobileNumber;
            }
            set
            {
                mobileNumber = value;
                OnPropertyChanged("MobileNumber");
                OnPropertyChanged("AllowMobilePhoneLogin");
            }
        }

        /// <summary>
        /// Notifies AllowHomePhoneLogin too, since it depends on this being non-empty.
        /// </summary>
        public string HomeNumber
        {
            get
            {
                return homeNumber;
            }
            set
            {
                homeNumber = value;
                OnPropertyChanged("HomeNumber");
                OnPropertyChanged("AllowHomePhoneLogin");
            }
        }

        public string OtherNumber
        {
            get
            {
                return otherNumber;
            }
            set
            {
                otherNumber = value;
                OnPropertyChanged("OtherNumber");
            }
        }

        public bool UsingDeskPhone
        {
            get
            {
                return usingDeskPhone;
            }
            set
            {
                usingDeskPhone = value;
                OnPropertyChanged("UsingDeskPhone");
            }
        }

        public bool UsingMyComputer
        {
            get
            {
                return usingMyComputer;
            }
            set
            {
                usingMyComputer = value;
                OnPropertyChanged("UsingMyComputer");
            }
        }

        public bool UsingMobileNumber
        {
            get
            {
                return usingMobileNumber;
            }
            set
            {
                usingMobileNumber = value;
                OnPropertyChanged("UsingMobileNumber");
            }
        }

        public bool UsingHomeNumber
        {
            get
            {
                return usingHomeNumber;
            }
            set
            {
                usingHomeNumber = value;
                OnPropertyChanged("UsingHomeNumber");
            }
        }

        public bool UsingOtherNumber
        {
            get
            {
                return usingOtherNumber;
            }
            set
            {
                usingOtherNumber = value;
                OnPropertyChanged("UsingOtherNumber");
            }
        }

        /// <summary>
        /// Id of the phone chosen as the call target; empty when the desk phone or computer is
        /// selected. CheckOtherPhoneSelectionNumber mirrors it onto the PhoneNumber flags.
        /// </summary>
        public string OtherPhoneSelectionId
        {
            get
            {
                return otherPhoneSelectionId;
            }
            private set
            {
                otherPhoneSelectionId = value;
                OnPropertyChanged("OtherPhoneSelectionId");
            }
        }

        /// <summary>
        /// True only when a mobile number has been entered and the admin config allows other-phone
        /// login.
        /// </summary>
        public bool AllowMobilePhoneLogin
        {
            get
            {
                return !String.IsNullOrEmpty(MobileNumber) &&
                       dorlanix.Config.AdminConfig.Login.AllowOtherPhoneLogin;
            }
        }

        public bool AllowHomePhoneLogin
        {
            get
            {
                return !String.IsNullOrEmpty(HomeNumber) && 
                       dorlanix.Config.AdminConfig.Login.AllowOtherPhoneLogin;
            }
        }

        public bool AllowOtherNumber
        {
            get
            {
                return allowOtherNumber;
            }
            set
            { 
                allowOtherNumber = value;
                OnPropertyChanged("AllowOtherNumber");
            }
        }

        /// <summary>
        /// Requires the admin flag to allow computer login and CitrixMode to be off.
        /// </summary>
        public bool AllowMyComputerLogin
        {
            get
            {
                return  (dorlanix.Config.AdminConfig.Login.AllowMyComputerLogin && 
                        !dorlanix.Config.AdminConfig.InstallConfig.CitrixMode.Value);
            }
        }

        public bool AllowDeskPhoneLogin
        {
            get
            {
                return dorlanix.Config.AdminConfig.Login.AllowDeskPhoneLogin;
            }
        }

        public bool ShowPhoneSettings
        {
            get
            {
                return showPhoneSettings;
            }
            set
            {
                showPhoneSettings = value;
                OnPropertyChanged("ShowPhoneSettings");
            }
        }

        public bool ShowProtocolSettings
        {
            get
            {
                return showProtocolSettings;
            }
            set
            {
                showProtocolSettings = value;
                OnPropertyChanged("ShowProtocolSettings");
            }
        }

        public ObservableCollection<WindowControllerViewModel> Controllers
        {
            get
            {
                return controllers;
            }
            set
            {
                controllers = value;
                OnPropertyChanged("Controllers");
            }
        }

        public int SelectedControllerIndex
        {
            get
            {
                return selectedControllerIndex;
            }
            set
            {
                selectedControllerIndex = value;
                OnPropertyChanged("SelectedControllerIndex");
                OnPropertyChanged("AllowControllerRemove");
            }
        }

        public bool AllowControllerRemove
        {
            get
            {
                // Any non-negative index counts as a selection; the index is not checked against
                // the size of Controllers.
                return (SelectedControllerIndex >= 0);
            }
        }

        public bool AllowAdvancedOptions
        {
            get
            {
                return allowAdvancedOptions;
            }
            set
            {
                allowAdvancedOptions = value;
                OnPropertyChanged("AllowAdvancedOptions");
            }
        }

        /// <summary>
        /// Extension, Password, Domain, Mode, FailbackPolicy and RegistrationPolicy keep no local
        /// copy: each get and set goes straight to WindowLaunchPad.SparkConfig, so edits reach that
        /// object at once rather than at SaveSettings.
        /// </summary>
        public string Extension
        {
            get
            {
                return WindowLaunchPad.SparkConfig.UserAccount;
            }
            set
            {
                // The setter trims surrounding whitespace before storing the account.
                WindowLaunchPad.SparkConfig.SipUserAccount = value.Trim();
                OnPropertyChanged("Extension");
            }
        }

        public string Password
        {
            get
            {
                return WindowLaunchPad.SparkConfig.SipUserPassword;
            }
            set
            {
                WindowLaunchPad.SparkConfig.SipUserPassword = value; 
                OnPropertyChanged("Password");
            }
        }

        public string Domain
        {
            get
            {
                return WindowLaunchPad.SparkConfig.SipDomain;
            }
            set
            {
                WindowLaunchPad.SparkConfig.SipDomain = value; 
                OnPropertyChanged("Domain");
            }
        }

        public bool Mode
        {
            get
            {
                return WindowLaunchPad.SparkConfig.SipMode;
            }
            set
            {
                WindowLaunchPad.SparkConfig.SipMode = value;
                OnPropertyChanged("Mode");
            }
        }


        public string FailbackPolicy
        {
            get
            {
                return WindowLaunchPad.SparkConfig.FailbackPolicy;
            }
            set
            {
                WindowLaunchPad.SparkConfig.FailbackPolicy = value;
                OnPropertyChanged("FailbackPolicy");
            }
        }

        public string RegistrationPolicy
        {
            get
            {
                return WindowLaunchPad.SparkConfig.SipRegProxyPolicy;
            }
            set
            {
                WindowLaunchPad.SparkConfig.SipRegProxyPolicy = value;
                OnPropertyChanged("RegistrationPolicy");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Private so that instances come only from Create. A stored protocol of -1 falls back to
        /// SIP. SignalProtocol is set before ReadControllerList because the list to load is chosen
        /// by IsSIP.
        /// </summary>
        private UserControlWizardTelephonyViewModel()
        {
            if (dorlanix.Config.UserConfigManager.AppData.SignalProtocol != -1)
            {
                SignalProtocol = (etSignalProtocol)dorlanix.Config.UserConfigManager.AppData.SignalProtocol;
            }
            else
            {
                SignalProtocol = etSignalProtocol.SIP;
            }

            callModeSettings = CallModeSettings.GetInstance();
            SubscribeForAddPhoneNumberEvent();

            Configuration config = WindowLaunchPad.SparkConfig;
            // The config stores a block flag, so enabled is its inverse: BlockEmergencyCall false
            // loads as handling enabled.
            IsEmergencyCallHandlingEnabled = !config.BlockEmergencyCall;
            EmergencyPhoneNumber = config.EmergencyPhoneNumber;
            UseMyExtensionForEmergencyCall = config.UseOwnExtForEmergencyCall;
            MyExtension = config.UserAccount;
            
            ReadControllerList();
        }

        private void AddPhoneNumber(PhoneNumber phoneNumber)
        {
            PhoneNumbers.Add(phoneNumber);
        }

        /// <summary>
        /// Finds a local entry that is still waiting for its Id (Id null or empty) and has the
        /// given number. The first match wins, so two pending entries with the same number get
        /// their Ids in list order.
        /// </summary>
        private PhoneNumber GetAddedPhoneNumberPendingId(string number)
        {
            foreach (PhoneNumber phoneNumber in PhoneNumbers)
            {
                if (String.IsNullOrEmpty(phoneNumber.Id) && phoneNumber.Number.Equals(number))
                {
                    return phoneNumber;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the selected Id and every IsOtherPhoneSelection flag, so no number stays marked
        /// once the desk phone or computer is chosen.
        /// </summary>
        private void ClearOtherPhoneSelection()
        {
            OtherPhoneSelectionId = String.Empty;

            foreach (PhoneNumber phoneNumber in phoneNumbers)
            {
                if (phoneNumber.IsOtherPhoneSelection)
                {
                    phoneNumber.IsOtherPhoneSelection = false;
                }
            }
        }

        /// <summary>
        /// Marks the entry whose Id equals OtherPhoneSelectionId and unmarks all others; with an
        /// empty selection Id, every flag is cleared.
        /// </summary>
        private void CheckOtherPhoneSelectionNumber()
        {
            foreach (PhoneNumber phoneNumber in phoneNumbers)
            {
                if (!String.IsNullOrEmpty(OtherPhoneSelectionId) && phoneNumber.Id.Equals(OtherPhoneSelectionId))
                {
                    phoneNumber.IsOtherPhoneSelection = true;
                }
                else if (phoneNumber.IsOtherPhoneSelection)
                {
                    phoneNumber.IsOtherPhoneSelection = false;
                }
            }
        }

        /// <summary>
        /// Returns false and writes nothing when all three config values already match. Otherwise
        /// it copies all three, storing the enabled flag inverted as BlockEmergencyCall.
        /// </summary>
        private bool SaveEmergencyCallHandlingSetting()
        {
            Configuration config = WindowLaunchPad.SparkConfig;

            if (config.BlockEmergencyCall == !IsEmergencyCallHandlingEnabled &&
                config.UseOwnExtForEmergencyCall == UseMyExtensionForEmergencyCall &&
                config.EmergencyPhoneNumber == EmergencyPhoneNumber)
            {
                return false;
            }

            config.BlockEmergencyCall = !IsEmergencyCallHandlingEnabled;
            config.UseOwnExtForEmergencyCall = UseMyExtensionForEmergencyCall;
            config.EmergencyPhoneNumber = EmergencyPhoneNumber;
            return true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Throws if an instance already exists, so a second Create call fails instead of replacing
        /// the shared view model.
        /// </summary>
        public static UserControlWizardTelephonyViewModel Create()
        {
            if (instance != null)
            {
                throw new Exception("Singleton class UserControlWizardTelephonyViewModel does not have an instance. You must first call Create().");
            }

            instance = new UserControlWizardTelephonyViewModel();
            return instance;
        }

        public static UserControlWizardTelephonyViewModel GetInstance()
        {
            if (instance == null)
            {
                return null;
            }

            return instance;
        }

        private static void Destroy()
        {
            instance = null;
        }

        /// <summary>
        /// Each call adds one more handler, so calling it again after the constructor would make
        /// each completion event run the handler twice.
        /// </summary>
        public void SubscribeForAddPhoneNumberEvent()
        {
            callModeSettings.AddPhoneNumberCompleted += new CallModeSettings.AddPhoneNumberCompletedEventHandler(callModeSettings_AddPhoneNumberCompleted);
        }

        /// <summary>
        /// AddPhones runs first so new numbers are registered before anything else is saved. The
        /// call mode is saved here only for desk phone or computer; an other-phone choice is saved
        /// by SelectOtherPhone when the number's Id arrives.
        /// </summary>
        public void SaveSettings()
        {
            AddPhones();

            if (UsingDeskPhone)
            {
                CallMode = CallModeType.DeskPhone;
                callModeSettings.SaveCallMode(CallMode, OtherPhoneSelectionId);
            }
            else if (UsingMyComputer)
            {
                CallMode = CallModeType.MyComputer;
                callModeSettings.SaveCallMode(CallMode, OtherPhoneSelectionId);
            }

            // Emergency values are written back only while the protocol is H323.
            if (IsH323)
            {
                SaveEmergencyCallHandlingSetting();
            }

            WriteControllerList();

            // The protocol is stored as its integer value; the constructor reads it back, with -1
            // meaning SIP.
            dorlanix.Config.UserConfigManager.AppData.SignalProtocol = (int)SignalProtocol;
        }

        /// <summary>
        /// SelectMyComputer and SelectDeskPhone only change the in-memory mode; it is persisted
        /// later by SaveSettings.
        /// </summary>
        public void SelectMyComputer()
        {
            ClearOtherPhoneSelection();
            CallMode = CallModeType.MyComputer;
        }

        public void SelectDeskPhone()
        {
            ClearOtherPhoneSelection();
            CallMode = CallModeType.DeskPhone;
        }

        /// <summary>
        /// The first branch whose condition holds wins. Mobile and Home entries need their own
        /// Using flag, while UsingOtherNumber accepts any entry. For example, with
        /// UsingMobileNumber false and UsingOtherNumber true, a Mobile entry is still selected
        /// through the last branch. A null phone, or no matching flag, changes nothing.
        /// </summary>
        public void SelectOtherPhone(PhoneNumber phoneNumber)
        {
            if (UsingMobileNumber && phoneNumber != null && phoneNumber.Name.Equals("Mobile"))
            {
                CallMode = CallModeType.OtherPhone;
                OtherPhoneSelectionId = phoneNumber.Id;
                CheckOtherPhoneSelectionNumber();
                callModeSettings.SaveCallMode(CallMode, OtherPhoneSelectionId);
            }
            else if (UsingHomeNumber && phoneNumber != null && phoneNumber.Name.Equals("Home"))
            {
                CallMode = CallModeType.OtherPhone;
                OtherPhoneSelectionId = phoneNumber.Id;
                CheckOtherPhoneSelectionNumber();
                callModeSettings.SaveCallMode(CallMode, OtherPhoneSelectionId);
            }
            else if (UsingOtherNumber && phoneNumber != null)
            {
                CallMode = CallModeType.OtherPhone;
                OtherPhoneSelectionId = phoneNumber.Id;
                CheckOtherPhoneSelectionNumber();
                callModeSettings.SaveCallMode(CallMode, OtherPhoneSelectionId);
            }
        }

        /// <summary>
        /// Each non-empty field gives one PhoneNumber with an empty Id, registered with
        /// CallModeSettings and added locally. A fresh object is made for each, so the three
        /// entries stay separate. The Id is filled in later by
        /// callModeSettings_AddPhoneNumberCompleted.
        /// </summary>
        public void AddPhones()
        {
            PhoneNumber phoneNumber = new PhoneNumber();

            if (!String.IsNullOrEmpty(MobileNumber))
            {
                phoneNumber.Name = "Mobile";
                phoneNumber.Number = MobileNumber;
                callModeSettings.AddPhoneNumber(phoneNumber);
                AddPhoneNumber(phoneNumber);
            }

            if (!String.IsNullOrEmpty(HomeNumber))
            {
                phoneNumber = new PhoneNumber();
                phoneNumber.Name = "Home";
                phoneNumber.Number = HomeNumber;
                callModeSettings.AddPhoneNumber(phoneNumber);
                AddPhoneNumber(phoneNumber);
            }

            if (!String.IsNullOrEmpty(OtherNumber))
            {
                phoneNumber = new PhoneNumber();
                phoneNumber.Name = "Other";
                phoneNumber.Number = OtherNumber;
                callModeSettings.AddPhoneNumber(phoneNumber);
                AddPhoneNumber(phoneNumber);
            }
        }

        /// <summary>
        /// SIP reads SipControllerList and any other protocol reads SipProxyServerList. Controllers
        /// is cleared first so repeated calls replace the list rather than append to it. Each
        /// string from StringToList becomes one WindowControllerViewModel.
        /// </summary>
        public void ReadControllerList()
        {
            string controllerList = String.Empty;

            if (IsSIP)
            {
                controllerList = WindowLaunchPad.SparkConfig.SipControllerList;
            }
            else
            {
                controllerList = WindowLaunchPad.SparkConfig.SipProxyServerList;
            }

            controllers.Clear();

            List<string> controllerListStr = Configuration.StringToList(controllerList, ",");

            foreach (string controllerItem in controllerListStr)
            {
                controllers.Add(new WindowControllerViewModel(controllerItem));
            }
        }

        /// <summary>
        /// Writes the controllers back in their current order, so reordering by MoveController is
        /// saved too. The target list is chosen by the protocol at the time of writing, not by the
        /// one used when the list was read.
        /// </summary>
        public void WriteControllerList()
        {
            List<string> controllerListStr = new List<string>();

            foreach (WindowControllerViewModel controller in Controllers)
            {
                controllerListStr.Add(controller.Value);
            }

            string controllerList = Configuration.ListToString(controllerListStr, ",");

            if (IsSIP)
            {
                WindowLaunchPad.SparkConfig.SipControllerList = controllerList;
            }
            else
            {
                WindowLaunchPad.SparkConfig.SipProxyServerList = controllerList;
            }
        }

        /// <summary>
        /// ObservableCollection.Remove returns false and changes nothing when the item is not in
        /// the list.
        /// </summary>
        public void RemoveController(WindowControllerViewModel controllerViewModel)
        {
            Controllers.Remove(controllerViewModel);
        }

        /// <summary>
        /// Both items must be in Controllers; otherwise IndexOf gives -1 and Move throws
        /// ArgumentOutOfRangeException. Moving index 0 to 2 in a list of three puts the first
        /// controller last.
        /// </summary>
        public void MoveController(WindowControllerViewModel source, WindowControllerViewModel target)
        {
            int sourceIndex = Controllers.IndexOf(source);
            int targetIndex = Controllers.IndexOf(target);

            Controllers.Move(sourceIndex, targetIndex);
        }
        #endregion

        #region Events Handler

        /// <summary>
        /// Copies the Id reported by CallModeSettings onto the pending local entry with the same
        /// number, then tries to make it the call target. If no pending entry matches,
        /// SelectOtherPhone gets null and does nothing.
        /// </summary>
        void callModeSettings_AddPhoneNumberCompleted(object source, AddPhoneNumberCompletedEventArgs e)
        {
            PhoneNumber phoneNumber = GetAddedPhoneNumberPendingId(e.PhoneNumber.Number);

            if (phoneNumber != null)
            {
                phoneNumber.Id = e.PhoneNumber.Id;
            }
            SelectOtherPhone(phoneNumber);
        }
        #endregion
    }
}
