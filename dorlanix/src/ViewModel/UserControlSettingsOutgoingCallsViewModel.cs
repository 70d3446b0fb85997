/*
 * Holds the outgoing-call settings: whether calls go through this computer, a desk phone, or a
 * number chosen from the user's phone list, plus the emergency-call options. One shared instance
 * is built by Create, whose constructor gets the shared CallModeSettings, loads the call mode,
 * phone list and emergency values, and then subscribes to its change events so the list and mode
 * stay current. Choosing an "other phone" stores its id and flags the matching list entry through
 * IsOtherPhoneSelection, while choosing this computer or the desk phone clears that flag. Save
 * sends the call mode to CallModeSettings and copies the emergency fields into
 * WindowLaunchPad.SparkConfig, returning true if either one changed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using System.IO;
using Galdevia.UCA.SparkManager;


namespace dorlanix.ViewModel
{
    public class UserControlSettingsOutgoingCallsViewModel : ViewModelBase
    {

        // Members

        private Info.RelayCommand selectMyComputerCommand;
        private Info.RelayCommand selectDeskPhoneCommand;
        private Info.CallModeSettings callModeSettings;
        private Info.CallModeType callMode = Info.CallModeType.MyComputer;
        private ObservableCollection<Info.PhoneNumber> phoneNumbers = new ObservableCollection<Info.PhoneNumber>();
        /// <summary>
        /// An empty id means no other phone is selected; CheckOtherPhoneSelectionNumber and
        /// GetPhoneNumberById both treat an empty id that way.
        /// </summary>
        private string otherPhoneSelectionId = string.Empty;
        private bool phoneNumbersAdded = false;

        private bool  allowEmergencyCallHandling;
        private bool  isEmergencyCallHandlingEnabled;
        private bool  useMyExtensionForEmergencyCall;

        private bool isDeskphonemodeEnabled = true;
        private bool isLoginMyComputer;

        private string emergencyPhoneNumber = string.Empty;
        private string myExtension = string.Empty;
        /// <summary>
        /// Shared instance set by the first Create call; GetInstance returns null until Create has
        /// run.
        /// </summary>
        private static UserControlSettingsOutgoingCallsViewModel instance;

        // Properties

        public Info.CallModeType CallMode
        {
            get { return callMode; }
            private set
            {
                callMode = value;
                OnPropertyChanged("CallMode");
            }
        }

        public bool AllowMyComputerLogin
        {
            // This computer is offered only when the admin login config allows it and the
            // CitrixMode install flag is off. The same value gates SelectMyComputerCommand and the
            // first fallback in ValidateOtherPhoneMode.
            get { return (Config.AdminConfig.Login.AllowMyComputerLogin && !Config.AdminConfig.InstallConfig.CitrixMode.Value); }
        }

        public bool AllowDeskPhoneLogin
        {
            get { return Config.AdminConfig.Login.AllowDeskPhoneLogin; }
        }
        public bool AllowOtherPhoneLogin
        {
            get { return Config.AdminConfig.Login.AllowOtherPhoneLogin; }
        }

        public string OtherPhoneSelectionId
        {
            get { return otherPhoneSelectionId; }
            private set
            {
                otherPhoneSelectionId = value;
                OnPropertyChanged("OtherPhoneSelectionId");
                // The label is built from the selected id, so its binding is refreshed as well.
                OnPropertyChanged("OtherPhoneSelectionLabel");
            }
        }

        public string OtherPhoneSelectionLabel
        {
            // Computed on every read from the current id and phone list, so it has no backing
            // field.
            get { return GetSelectedOtherPhoneLabel(); }
        }

        public ObservableCollection<Info.PhoneNumber> PhoneNumbers
        {
            get { return phoneNumbers; }
            private set { phoneNumbers = value; OnPropertyChanged("PhoneNumbers"); }
        }

        public bool PhoneNumbersAdded
        {
            get { return phoneNumbersAdded; }
            private set { phoneNumbersAdded = value; OnPropertyChanged("PhoneNumbersAdded"); }
        }

        public bool IsLoginMyComputer
        {
            get { return isLoginMyComputer; }
            set
            {
                isLoginMyComputer = value;
                OnPropertyChanged("IsLoginMyComputer");
            }
        }

        public bool AllowEmergencyCallHandling
        {
            get { return allowEmergencyCallHandling; }
            set
            {
                allowEmergencyCallHandling = value;
                OnPropertyChanged("AllowEmergencyCallHandling");
            }
        }

        public bool IsEmergencyCallHandlingEnabled
        {
            get { return isEmergencyCallHandlingEnabled; }
            set
            {
                isEmergencyCallHandlingEnabled = value;
                OnPropertyChanged("IsEmergencyCallHandlingEnabled");
                // AllowEmergencyPhoneNumber is derived from this flag, so its binding is refreshed
                // too.
                OnPropertyChanged("AllowEmergencyPhoneNumber");
            }
        }

        public bool UseMyExtensionForEmergencyCall
        {
            get { return useMyExtensionForEmergencyCall; }
            set
            {
                useMyExtensionForEmergencyCall = value;
                OnPropertyChanged("UseMyExtensionForEmergencyCall");
                OnPropertyChanged("AllowEmergencyPhoneNumber");
            }
        }

        public string EmergencyPhoneNumber
        {
            get { return emergencyPhoneNumber; }
            set
            {
                emergencyPhoneNumber = value;
                OnPropertyChanged("EmergencyPhoneNumber");
            }
        }

        public bool AllowEmergencyPhoneNumber
        {
            // The number field is editable only when handling is on and the own extension is not
            // used; for example, enabled=true and useExtension=false gives true.
            get { return (IsEmergencyCallHandlingEnabled && !UseMyExtensionForEmergencyCall); }
        }

        public string MyExtension
        {
            get { return myExtension; }
            set
            {
                myExtension = value;
                OnPropertyChanged("MyExtension");
            }
        }

        public bool IsDeskphoneModeEnabled
        {
            get { return isDeskphonemodeEnabled; }
            set
            {
                isDeskphonemodeEnabled = value;
                OnPropertyChanged("IsDeskphoneModeEnabled");
            }
        }

        // Commands

        public ICommand SelectMyComputerCommand
        {
            get
            {
                // Built once on first access; CanExecute re-reads AllowMyComputerLogin on every
                // query, so config changes take effect without rebuilding the command.
                if (selectMyComputerCommand == null)
                {
                    selectMyComputerCommand = new Info.RelayCommand(
                        param => AllowMyComputerLogin,
                        param => SelectMyComputer());
                }

                return (selectMyComputerCommand);
            }
        }

        public ICommand SelectDeskPhoneCommand
        {
            get
            {
                if (selectDeskPhoneCommand == null)
                {
                    selectDeskPhoneCommand = new Info.RelayCommand(
                        param => AllowDeskPhoneLogin,
                        param => SelectDeskPhone());
                }

                return (selectDeskPhoneCommand);
            }
        }

        // Constructors

        private UserControlSettingsOutgoingCallsViewModel()
        {
            // If GetInstance throws for any reason, a new CallModeSettings is made with Create
            // instead.
            try
            {
                callModeSettings = Info.CallModeSettings.GetInstance();
            }
            catch
            {
                callModeSettings = Info.CallModeSettings.Create();
            }

            // LoadCallMode must run before LoadPhoneNumbers, because ValidateOtherPhoneMode checks
            // the loaded CallMode and OtherPhoneSelectionId against the new list. The marking done
            // in LoadCallMode works on the still-empty collection, so LoadPhoneNumbers applies it
            // again.
            LoadCallMode();
            LoadPhoneNumbers();
            LoadEmergencyCallHandlingSetting();

            // Subscriptions are made after the first load. Internal and external phone-list
            // changes both go to the same handler, which reloads the list.
            callModeSettings.CallModeChanged += new Info.CallModeSettings.CallModeChangedEventHandler(callModeSettings_CallModeChanged);
            callModeSettings.PhoneNumbersChanged += new Info.CallModeSettings.PhoneNumbersChangedEventHandler(callModeSettings_PhoneNumbersChanged);
            callModeSettings.PhoneNumbersChangedExternally += new Info.CallModeSettings.PhoneNumbersChangedExternallyEventHandler(callModeSettings_PhoneNumbersChanged);
        }

        public static UserControlSettingsOutgoingCallsViewModel Create()
        {
            // Only the first call constructs the instance. Every call reloads the call mode and
            // emergency values from the stored settings, so unsaved edits to those fields are
            // lost. The phone list is not reloaded here and relies on the change events.
            if(instance == null)
            {
                instance = new UserControlSettingsOutgoingCallsViewModel();
            }

            instance.LoadCallMode();
            instance.LoadEmergencyCallHandlingSetting();

            return instance;
        }

        public static UserControlSettingsOutgoingCallsViewModel GetInstance()
        {
            return instance;
        }

        // Methods

        public bool Save()
        {
            bool saved = false;

            // The two checks are separate ifs, so both saves always run; the result is true if
            // either call reports a change.
            if(callModeSettings.SaveCallMode(CallMode, OtherPhoneSelectionId))
            {
                saved = true;
            }
            if(SaveEmergencyCallHandlingSetting())
            {
                saved = true;
            }

            return saved;
        }

        public void SelectMyComputer()
        {
            // The previous selection is cleared first so no list entry stays flagged as the other
            // phone.
            ClearOtherPhoneSelection();
            CallMode = Info.CallModeType.MyComputer;
            IsLoginMyComputer = true;
        }

        public void SelectDeskPhone()
        {
            ClearOtherPhoneSelection();
            CallMode = Info.CallModeType.DeskPhone;
            IsLoginMyComputer = false;
        }

        public void SelectOtherPhone(Info.PhoneNumber phoneNumber)
        {
            // A null number is ignored and the current mode is left unchanged.
            if(phoneNumber != null)
            {
                CallMode = Info.CallModeType.OtherPhone;
                OtherPhoneSelectionId = phoneNumber.Id;
                // Runs after the id is set, so the matching entry is flagged and every other entry
                // is unflagged.
                CheckOtherPhoneSelectionNumber();
                IsLoginMyComputer = false;
            }
        }

        public bool IsEmergencyCallHandlingSettingValid()
        {
            // Valid when handling is off or the own extension is used. Otherwise validity rests
            // entirely on Utility.IsNumber(EmergencyPhoneNumber, false).
            return (!IsEmergencyCallHandlingEnabled || UseMyExtensionForEmergencyCall || Utility.IsNumber(EmergencyPhoneNumber, false));
        }

        // Private methods

        private void LoadCallMode()
        {
            CallMode = callModeSettings.CallMode;
            OtherPhoneSelectionId = callModeSettings.OtherPhoneSelectionId;
            CheckOtherPhoneSelectionNumber();
        }

        private void LoadEmergencyCallHandlingSetting()
        {
            Galdevia.UCA.SparkManager.Configuration configuration = WindowLaunchPad.SparkConfig;

            // Emergency handling is offered only when the endpoint signalling protocol is H323.
            AllowEmergencyCallHandling = (Info.EndpointManager.SignalProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.H323);
            // Read from callModeSettings.CallMode rather than the local CallMode.
            IsLoginMyComputer = callModeSettings.CallMode == Info.CallModeType.MyComputer;
            // The configuration stores the inverse flag, so enabled means not blocked.
            IsEmergencyCallHandlingEnabled = !configuration.BlockEmergencyCall;
            EmergencyPhoneNumber = configuration.EmergencyPhoneNumber;
            UseMyExtensionForEmergencyCall = configuration.UseOwnExtForEmergencyCall;
            MyExtension = configuration.UserAccount;
        }

        private bool SaveEmergencyCallHandlingSetting()
        {
            Galdevia.UCA.SparkManager.Configuration configuration = WindowLaunchPad.SparkConfig;

            // When all three stored values already match, nothing is written and false is
            // returned, so Save can tell whether anything changed. Note the inversion:
            // BlockEmergencyCall must equal !IsEmergencyCallHandlingEnabled.
            if ((configuration.BlockEmergencyCall == !IsEmergencyCallHandlingEnabled)
                && (configuration.UseOwnExtForEmergencyCall == UseMyExtensionForEmergencyCall)
                && (configuration.EmergencyPhoneNumber == EmergencyPhoneNumber))
            {
                return false;
            }

            configuration.BlockEmergencyCall = !IsEmergencyCallHandlingEnabled;
            configuration.UseOwnExtForEmergencyCall = UseMyExtensionForEmergencyCall;
            configuration.EmergencyPhoneNumber = EmergencyPhoneNumber;

            return true;
        }

        private void ClearOtherPhoneSelection()
        {
            OtherPhoneSelectionId = string.Empty;

            foreach(Info.PhoneNumber phoneNumber in phoneNumbers)
            {
                // Only flagged entries are written, which avoids a property write on every entry.
                if(phoneNumber.IsOtherPhoneSelection == true)
                {
                    phoneNumber.IsOtherPhoneSelection = false;
                }
            }
        }

        private void CheckOtherPhoneSelectionNumber()
        {
            foreach(Info.PhoneNumber phoneNumber in phoneNumbers)
            {
                // For example, with id "B" and entries A, B, C, only B is flagged and A and C are
                // unflagged. With an empty id, every flagged entry is cleared.
                if((string.IsNullOrEmpty(OtherPhoneSelectionId) == false) && (phoneNumber.Id.Equals(OtherPhoneSelectionId)))
                {
                    phoneNumber.IsOtherPhoneSelection = true;
                }
                else if(phoneNumber.IsOtherPhoneSelection == true)
                {
                    phoneNumber.IsOtherPhoneSelection = false;
                }
            }
        }

        private void LoadPhoneNumbers()
        {
            // The local variable hides the field. The list is filled into a new collection and
            // swapped in through the property so bindings see it; after that, this.phoneNumbers on
            // the next line refers to the new collection.
            ObservableCollection<Info.PhoneNumber> phoneNumbers = new ObservableCollection<Info.PhoneNumber>();
            callModeSettings.GetPhoneNumbers(ref phoneNumbers);
            PhoneNumbers = phoneNumbers;
            PhoneNumbersAdded = (this.phoneNumbers.Count > 0);
            // The selection is validated against the new list before any marking, so a removed
            // number cannot keep OtherPhone mode when a fallback is allowed.
            ValidateOtherPhoneMode();

            // In OtherPhone mode the mark is applied to the new collection and the label is
            // refreshed, since the selected entry's name or number may have changed.
            if(CallMode == Info.CallModeType.OtherPhone)
            {
                CheckOtherPhoneSelectionNumber();
                OnPropertyChanged("OtherPhoneSelectionLabel");
            }
        }

        /// <summary>
        /// Its only caller passes OtherPhoneSelectionId. It returns true when that id is non-empty
        /// and GetPhoneNumberById finds an entry for it in the current list.
        /// </summary>
        private bool IsPhoneNumberIdValid(string id)
        {
            if(string.IsNullOrEmpty(id) == false)
            {
                Info.PhoneNumber phoneNumber = GetPhoneNumberById(OtherPhoneSelectionId);

                if(phoneNumber != null)
                {
                    return true;
                }
            }

            return false;
        }

        private void ValidateOtherPhoneMode()
        {
            // Falls back to this computer first and then the desk phone, each only if allowed.
            if((CallMode == Info.CallModeType.OtherPhone) && (IsPhoneNumberIdValid(OtherPhoneSelectionId) == false))
            {
                if(AllowMyComputerLogin == true)
                {
                    SelectMyComputer();
                }
                else if(AllowDeskPhoneLogin == true)
                {
                    SelectDeskPhone();
                }
                else
                {
                    // When neither fallback is allowed, only the id and the flags are cleared;
                    // CallMode stays OtherPhone.
                    ClearOtherPhoneSelection();
                }
            }
        }

        private string GetSelectedOtherPhoneLabel()
        {
            // For example, an entry named "Home" gives the resource text followed by ": Home". An
            // entry with an empty name shows its number instead. With no match, only the resource
            // text is returned.
            string label = GetString("String_LabelOtherPhone");
            Info.PhoneNumber phoneNumber = GetPhoneNumberById(OtherPhoneSelectionId);

            if(phoneNumber != null)
            {
                if(string.IsNullOrEmpty(phoneNumber.Name) == false)
                {
                    label += string.Format(": {0}", phoneNumber.Name);
                }
                else
                {
                    label += string.Format(": {0}", phoneNumber.Number);
                }
            }

            return label;
        }

        private string GetString(string identifier)
        {
            Application application = Application.Current;
            // FindResource throws when the key is not found among the application's resources.
            return application.FindResource(identifier).ToString();
        }

        private Info.PhoneNumber GetPhoneNumberById(string id)
        {
            if(string.IsNullOrEmpty(id) == false)
            {
                foreach(Info.PhoneNumber phoneNumber in phoneNumbers)
                {
                    // Null entries are skipped, and the first entry with a matching id wins.
                    if((phoneNumber != null) && (phoneNumber.Id.Equals(id) == true))
                    {
                        return phoneNumber;
                    }
                }
            }

            return null;
        }

        private void callModeSettings_CallModeChanged(object source)
        {
            // Only the mode is refreshed here; the other-phone id and the list flags are not
            // reloaded.
            CallMode = callModeSettings.CallMode;
        }

        private void callModeSettings_PhoneNumbersChanged(object source)
        {
            LoadPhoneNumbers();
        }

    }

}
