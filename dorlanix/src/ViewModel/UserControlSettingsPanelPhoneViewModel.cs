/*
 * Backs the phone settings panel as one shared view model: it exposes the call mode (my computer,
 * desk phone or another phone), the stored phone numbers, a ring-also list and a call-block choice
 * for binding. Create must run once before GetInstance, then Initialize supplies the endpoint and
 * OneXps managers. UserControlVisible loads state from CallModeSettings and subscribes to its
 * change events, and UserControlHidden removes those subscriptions. Choosing a mode updates
 * CallMode, saves it through CallModeSettings and, when that save returns true, asks the user to
 * log off so the endpoint manager can log back in. Ring-also and call-block choices are sent to
 * the OneXps manager, and the ring list is rebuilt through the dispatcher captured at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Forms;

using dorlanix.Info;
using dorlanix.Config;
using dorlanix.Log;

using Galdevia.UCA.SparkManager;
using System.Windows.Threading;

namespace dorlanix.ViewModel
{
    public class UserControlSettingsPanelPhoneViewModel : ViewModelBase
    {
        #region private members
        /// <summary>
        /// Starts as MyComputer until LoadCallMode copies the stored mode from CallModeSettings.
        /// </summary>
        private CallModeType callMode = CallModeType.MyComputer;
        private RelayCommand selectMyComputerCommand;
        private ObservableCollection<PhoneNumber> phoneNumbers = new ObservableCollection<PhoneNumber>();
        private RelayCommand selectDeskPhoneCommand;
        /// <summary>
        /// Single shared instance, set by Create and read by GetInstance and HasInstance.
        /// </summary>
        private static UserControlSettingsPanelPhoneViewModel instance;
        /// <summary>
        /// Both managers stay null until Initialize assigns them.
        /// </summary>
        private EndpointManager endpointManager;
        private OneXpsManager oneXpsManager;
        /// <summary>
        /// Assigned in UserControlVisible; SaveCallModeSettings, LoadPhoneNumbers and
        /// UserControlHidden read it afterwards.
        /// </summary>
        private CallModeSettings callModeSettings;
        private bool phoneNumbersAdded = false;


        /// <summary>
        /// Id of the phone chosen in OtherPhone mode; ClearOtherPhoneSelection resets it to empty
        /// when another mode is picked.
        /// </summary>
        private string otherPhoneSelectionId = string.Empty;
        private string myExtension = string.Empty;
        private string selectedPrimaryPhone = string.Empty;
        private ObservableCollection<RingPhoneNumber> ringPhoneNumbers = new ObservableCollection<RingPhoneNumber>();
        private string ringAlsoNumber = string.Empty;
        private CallBlock.TYPE selectedCallBlockSetting;
        private bool myComputerSelected = false;
        private bool deskPhoneSelected = false;
        private bool isOneXpsUsed = false;
        private bool showAllowBlockCallsOption = false;
        /// <summary>
        /// Taken from the constructing thread, so ring list changes made from event handlers on
        /// other threads run on that thread.
        /// </summary>
        private Dispatcher dispatcher = null;
        #endregion

        #region constructor
        /// <summary>
        /// Private so instances come only from Create; whichever thread calls Create supplies the
        /// dispatcher used for ring list updates.
        /// </summary>
        private UserControlSettingsPanelPhoneViewModel()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
        }
        #endregion

        #region INotifyPropertyChanged properties
        public CallModeType CallMode
        {
            get { return callMode; }
            // Also raises IsMyComputerSelected and IsDeskPhoneSelected, because both getters are
            // computed from CallMode.
            private set
            {
                this.callMode = value;
                this.OnPropertyChanged("CallMode");
                this.OnPropertyChanged("IsMyComputerSelected");
                this.OnPropertyChanged("IsDeskPhoneSelected");
            }
        }

        public bool AllowMyComputerLogin
        {
            get
            {
                //even if CallModeSetting is set to true, in NMCS SSL mode, Softphone Login is not allowed.
                //added a isCitrixModeEnabled check in AllowMyComputerLogin just to be sure
                if (AdminConfig.Login.AllowMyComputerLogin && !AdminConfig.InstallConfig.CitrixMode.Value)
                    return true;
                else
                    return false;
            }
        }

        public bool AllowDeskPhoneLogin
        {
            get
            {
                return AdminConfig.Login.AllowDeskPhoneLogin;
            }
        }

        public bool AllowOtherPhoneLogin
        {
            get
            {
                return AdminConfig.Login.AllowOtherPhoneLogin;
            }
        }

        public string OtherPhoneSelectionId
        {
            get { return otherPhoneSelectionId; }
            // Also raises OtherPhoneSelectionLabel, since that label is looked up from this id.
            private set
            {
                this.otherPhoneSelectionId = value;
                OnPropertyChanged("OtherPhoneSelectionId");
                OnPropertyChanged("OtherPhoneSelectionLabel");
            }
        }

        /// <summary>
        /// Recomputed on each read, so it only refreshes when a notification for it is raised.
        /// </summary>
        public string OtherPhoneSelectionLabel
        {
            get { return GetSelectedOtherPhoneLabel(); }
        }

        public ObservableCollection<PhoneNumber> PhoneNumbers
        {
            get { return phoneNumbers; }
            private set
            {
                this.phoneNumbers = value;
                this.OnPropertyChanged("PhoneNumbers");
            }
        }

        public bool PhoneNumbersAdded
        {
            get { return phoneNumbersAdded; }
            // Set in LoadPhoneNumbers to whether the loaded list has any entries.
            private set
            {
                this.phoneNumbersAdded = value;
                this.OnPropertyChanged("PhoneNumbersAdded");
            }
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

        #endregion

        #region ICommand properties
        public ICommand SelectMyComputerCommand
        {
            get
            {
                // Created once on first read; its can-execute check re-reads AllowMyComputerLogin
                // on every query, so config changes take effect without recreating the command.
                if (selectMyComputerCommand == null)
                    selectMyComputerCommand = new RelayCommand((param) => { return AllowMyComputerLogin; }, param => SelectMyComputer());
                return selectMyComputerCommand;
            }
        }
        /// <summary>
        /// Set false in UserControlVisible when the endpoint manager reports TCP transport, true
        /// otherwise.
        /// </summary>
        private bool isDeskphoneModeEnabled = true;
        public bool IsDeskphoneModeEnabled
        {
            get { return isDeskphoneModeEnabled; }
            set
            {
                isDeskphoneModeEnabled = value;
                OnPropertyChanged("IsDeskphoneModeEnabled");
            }
        }
        public ICommand SelectDeskPhoneCommand
        {
            get
            {
                if (selectDeskPhoneCommand == null)
                    selectDeskPhoneCommand = new RelayCommand((param) => { return AllowDeskPhoneLogin; }, param => SelectDeskPhone());
                return selectDeskPhoneCommand;
            }
        }

        public string SelectedPrimaryPhone
        {
            get { return selectedPrimaryPhone; }
            set { this.selectedPrimaryPhone = value; this.OnPropertyChanged("SelectedPrimaryPhone"); }
        }

        public ObservableCollection<RingPhoneNumber> RingPhoneNumbersList
        {
            get { return ringPhoneNumbers; }
            // Also raises RingAlsoNumber, because that getter reads this list.
            set
            {
                this.ringPhoneNumbers = value;
                this.OnPropertyChanged("RingPhoneNumbersList");
                this.OnPropertyChanged("RingAlsoNumber");
            }
        }


        public CallBlock.TYPE SelectedCallBlockSetting
        {
            get { return selectedCallBlockSetting; }
            set { this.selectedCallBlockSetting = value; this.OnPropertyChanged("SelectedCallBlockSetting"); }
        }

        public string RingAlsoNumber
        {
            // With an empty list it builds a temporary mobile entry from the account mobile view
            // model and returns its Label, or an empty string when there is no mobile number.
            // Otherwise it returns the label of the first flagged entry, falling back to the first
            // entry: for entries A and B with only B flagged it returns B's label; with neither
            // flagged it returns A's.
            get
            {
                if (RingPhoneNumbersList.Count == 0)
                {
                    string mobile = string.Empty;
                    UserControlSettingsAccountMobileViewModel umvm = UserControlSettingsAccountMobileViewModel.GetInstance();
                    if (umvm != null)
                    {
                        mobile = umvm.PhoneNumber;
                        if (!string.IsNullOrEmpty(mobile))
                        {
                            PhoneNumber phoneNumber = new PhoneNumber();
                            phoneNumber.Number = mobile;
                            phoneNumber.Name = FindStringResource("String_LabelMobile");
                            RingPhoneNumber ringPhoneNumber = new RingPhoneNumber(phoneNumber);
                            // The ring flag is set from the OneXps manager before Label is read,
                            // so the returned text is taken after the flag is applied.
                            if(oneXpsManager.RingMobileNumber == true)
                            {
                                ringPhoneNumber.IsRingPhoneNumber = true;
                            }
                            mobile = ringPhoneNumber.Label;
                        }
                    }
                    return mobile;
                }
                else
                {
                    string tmpRingAlsoNumber = RingPhoneNumbersList.ElementAt(0).Label;

                    //Look for Phone Number that is to Ring Also
                    foreach (RingPhoneNumber rpn in ringPhoneNumbers)
                    {
                        if (rpn.IsRingPhoneNumber == true)
                        {
                            tmpRingAlsoNumber = rpn.Label;
                            break;//only one number is supported for now
                        }
                    }

                    return tmpRingAlsoNumber;
                }
            }
        }

        public bool IsMyComputerSelected
        {
            // Computed from CallMode, so the selection changes through CallMode's setter, which
            // raises this notification.
            get { return CallMode == CallModeType.MyComputer; }
            set
            {
                myComputerSelected = value;
                this.OnPropertyChanged("IsMyComputerSelected");
            }
        }

        public bool IsDeskPhoneSelected
        {
            // Like IsMyComputerSelected, computed from CallMode rather than from a stored field.
            get { return CallMode == CallModeType.DeskPhone; }
            set
            {
                deskPhoneSelected = value;
                this.OnPropertyChanged("IsDeskPhoneSelected");
            }
        }

        public bool IsOneXpsUsed
        {
            get { return isOneXpsUsed; }
            set
            {
                isOneXpsUsed = value;
                this.OnPropertyChanged("IsOneXpsUsed");
            }
        }

        public bool ShowAllowBlockCallsOption
        {
            get { return showAllowBlockCallsOption; }
            set { showAllowBlockCallsOption = value; OnPropertyChanged("ShowAllowBlockCallsOption"); }
        }
        #endregion

        #region singleton methods
        /// <summary>
        /// Throws when an instance already exists, so it must be called exactly once; later callers
        /// use GetInstance.
        /// </summary>
        public static UserControlSettingsPanelPhoneViewModel Create()
        {
            if (instance != null)
                throw new Exception("Singleton class UserControlSettingsPanelPhoneViewModel does already have an instance. You must call GetInstance() instead.");

            instance = new UserControlSettingsPanelPhoneViewModel();

            return instance;
        }

        public static bool HasInstance()
        {
            if (instance != null)
                return true;
            return false;
        }

        /// <summary>
        /// Throws until Create has run.
        /// </summary>
        public static UserControlSettingsPanelPhoneViewModel GetInstance()
        {
            if (instance == null)
                throw new Exception("Singleton class UserControlSettingsPanelPhoneViewModel does not have an instance. You must first call Create().");

            return instance;
        }

        #endregion

        #region public methods
        /// <summary>
        /// Both managers are required and rejected with ArgumentNullException when null;
        /// IsOneXpsUsed mirrors the static EndpointManager.IsOneXpsUsed flag at the time of this
        /// call.
        /// </summary>
        public void Initialize(EndpointManager endpointManager, OneXpsManager oneXpsManager)
        {
            if (endpointManager == null)
                throw new ArgumentNullException("endpointManager");
            if (oneXpsManager == null)
                throw new ArgumentNullException("oneXpsManager");
            this.endpointManager = endpointManager;
            this.oneXpsManager = oneXpsManager;

            if (EndpointManager.IsOneXpsUsed)
            {
                IsOneXpsUsed = true;
                return;
            }

            IsOneXpsUsed = false;
        }

        public void UserControlVisible()
        {
            try
            {
                // Obtained first because LoadCallMode, LoadPhoneNumbers and the subscriptions
                // below all go through it.
                this.callModeSettings = CallModeSettings.GetInstance();

                // Mode and id load before the phone list; LoadPhoneNumbers then re-marks the
                // selected entry against the newly loaded numbers when the mode is OtherPhone.
                LoadCallMode();
                LoadPhoneNumbers();

                // Each call adds another subscription, so every UserControlVisible needs a
                // matching UserControlHidden or the handlers run more than once per event.
                this.callModeSettings.CallModeChanged += new CallModeSettings.CallModeChangedEventHandler(callModeSettings_CallModeChanged);
                this.callModeSettings.PhoneNumbersChanged += new CallModeSettings.PhoneNumbersChangedEventHandler(callModeSettings_PhoneNumbersChanged);
                // Both phone-number events share one handler, which reloads the whole list.
                this.callModeSettings.PhoneNumbersChangedExternally += new CallModeSettings.PhoneNumbersChangedExternallyEventHandler(callModeSettings_PhoneNumbersChanged);


                // Raised explicitly because both values are computed from state loaded above and
                // have no setter of their own.
                OnPropertyChanged("OtherPhoneSelectionLabel");
                OnPropertyChanged("RingAlsoNumber");


                if (oneXpsManager != null)
                {
                    SelectedCallBlockSetting = oneXpsManager.CallBlockSetting;
                }

                if (EndpointManager.UsingTCPTransport())
                {
                    IsDeskphoneModeEnabled = false;
                }
                else
                {
                    IsDeskphoneModeEnabled = true;
                }
            }
            catch (Exception e)
            {
                DorlaNixLogger.LoggerInstance.LogException(e);
            }
        }
        #region NMS COMPLIANCE
        /*************################NMS Compliance ... CallModeSetting handlers
         * should be disabled/unsubscribed when the Panel closes.
         
         *************************/
        public void UserControlHidden()
        {
            // Removing a newly built delegate detaches the earlier one, because delegates compare
            // equal by target and method; this needs callModeSettings from a prior
            // UserControlVisible.
            this.callModeSettings.CallModeChanged -= new CallModeSettings.CallModeChangedEventHandler(callModeSettings_CallModeChanged);
            this.callModeSettings.PhoneNumbersChanged -= new CallModeSettings.PhoneNumbersChangedEventHandler(callModeSettings_PhoneNumbersChanged);
            this.callModeSettings.PhoneNumbersChangedExternally -= new CallModeSettings.PhoneNumbersChangedExternallyEventHandler(callModeSettings_PhoneNumbersChanged);
        }
        #endregion

        public void SelectMyComputer()
        {
            // The other-phone selection is cleared on every call, but saving happens only on an
            // actual mode change, so choosing the current mode again brings no logoff prompt.
            ClearOtherPhoneSelection();

            if (this.CallMode != CallModeType.MyComputer)
            {
                this.CallMode = CallModeType.MyComputer;
                SaveCallModeSettings();
            }
        }

        public void SelectDeskPhone()
        {
            ClearOtherPhoneSelection();

            if (this.CallMode != CallModeType.DeskPhone)
            {
                this.CallMode = CallModeType.DeskPhone;
                SaveCallModeSettings();
            }
        }

        public void SelectOtherPhone(PhoneNumber phoneNumber)
        {
            if (phoneNumber != null)
            {
                // Saves when the mode or the chosen id differs: already in OtherPhone with id 2,
                // choosing id 3 saves, while choosing id 2 again does nothing.
                if (this.CallMode != CallModeType.OtherPhone || OtherPhoneSelectionId != phoneNumber.Id)
                {
                    // The id is set before CallMode so SaveCallModeSettings stores the new id
                    // together with the mode.
                    OtherPhoneSelectionId = phoneNumber.Id;
                    this.CallMode = CallModeType.OtherPhone;
                    SaveCallModeSettings();

                    // Flags the chosen entry and unflags any other so the list shows one
                    // selection.
                    CheckOtherPhoneSelectionNumber();
                }
            }
        }

        public void OnCallBlockSettingChanged()
        {
            // Only a value that differs from the manager's current setting is sent; the
            // call-handling view model and the launch pad style are then brought in line with it.
            if (oneXpsManager != null && SelectedCallBlockSetting != oneXpsManager.CallBlockSetting)
            {
                oneXpsManager.SendCallBlockSettingsRequest(SelectedCallBlockSetting);
                UserControlSettingsCallHandlingViewModel cvm = UserControlSettingsCallHandlingViewModel.GetInstance();
                if (cvm != null) cvm.SelectedCallBlockSetting = SelectedCallBlockSetting;

                if(WindowLaunchPad.GetInstance() != null)
                    WindowLaunchPad.GetInstance().SetPhonePanelStyleAndTooltip(SelectedCallBlockSetting);
            }
        }

        public void OnRingAlsoClicked()
        {
            // Works out whether the mobile entry is flagged: it is the entry whose number equals
            // the account mobile number and whose Id is null or empty, and the search stops at the
            // first such entry.
            string mobile = string.Empty;
            bool isMobileRingable = false;
            UserControlSettingsAccountMobileViewModel umvm = UserControlSettingsAccountMobileViewModel.GetInstance();
            if (umvm != null)
            {
                mobile = umvm.PhoneNumber;
            }
            if (!string.IsNullOrEmpty(mobile))
            {
                foreach (RingPhoneNumber ringPhoneNumberItem in RingPhoneNumbersList)
                {
                    if (ringPhoneNumberItem.Number.Equals(mobile) && string.IsNullOrEmpty(ringPhoneNumberItem.Id))
                    {
                        if (ringPhoneNumberItem.IsRingPhoneNumber)
                        {
                            isMobileRingable = true;
                        }
                        break;
                    }
                }
            }

            // Ids of all flagged entries are sent together with the separate mobile flag, then the
            // ring-also label is refreshed.
            string[] ringPhoneNumbers = GetSelectedPhoneNumbers();
            if (oneXpsManager != null) oneXpsManager.SendRingAlsoPhoneNumbersRequest(ringPhoneNumbers, isMobileRingable);
            OnPropertyChanged("RingAlsoNumber");

        }

        public void SetAllowBlockCallsOption()
        {
            // Left unchanged when no OneXps manager has been supplied.
            if (oneXpsManager != null)
                ShowAllowBlockCallsOption = oneXpsManager.AllowBlockCalls;
        }
        #endregion

        #region private methods
        private void SaveCallModeSettings()
        {
            // Only a true result from SaveCallMode leads to the logoff prompt; the message text
            // differs by whether calls are active.
            if (callModeSettings.SaveCallMode(CallMode, OtherPhoneSelectionId))
            {
                var windowLaunchPad = WindowLaunchPad.GetInstance();
                bool isConfirmed = false;
				
                // check if there is ac
                if (windowLaunchPad.GetActiveCallsCount() == 0)
                {
                    isConfirmed = WindowMessageBox.Show(windowLaunchPad, FindStringResource("String_LabelLogoffRequired"), FindStringResource("String_MessageSettingsChangeRequiresLogoff"), WindowMessageBox.MessageType.ALERT_CONFIRMATION);
                }
                else
                {
                    isConfirmed = WindowMessageBox.Show(windowLaunchPad, FindStringResource("String_LabelLogoffRequired"), FindStringResource("String_MessageSettingsChangeRequiresLogoffDuringAC"), WindowMessageBox.MessageType.ALERT_CONFIRMATION);
                }
				
                // When the user declines, the saved mode stays stored but no logoff happens.
                if (isConfirmed)
                {
                    // A failed logout start aborts before AutoRelogin is set, so the endpoint is
                    // neither logged off nor marked for relogin.
                    if (!windowLaunchPad.InitLogout())
                    {
                        return;
                    }
                    // Set before Logoff so the relogin flag is already in place when the logoff
                    // runs.
                    endpointManager.AutoRelogin = true;
                    endpointManager.Logoff();
                }
            }
        }

        private void LoadCallMode()
        {
            // Going through the setters raises the mode, selection and label notifications.
            CallMode = callModeSettings.CallMode;
            OtherPhoneSelectionId = callModeSettings.OtherPhoneSelectionId;
            CheckOtherPhoneSelectionNumber();
        }

        private void ClearOtherPhoneSelection()
        {
            // Resets the id and unflags every entry that was marked as the other-phone selection.
            OtherPhoneSelectionId = string.Empty;
            foreach (PhoneNumber phoneNumber in phoneNumbers)
            {
                if (phoneNumber.IsOtherPhoneSelection)
                {
                    phoneNumber.IsOtherPhoneSelection = false;
                }
            }
        }

        private void CheckOtherPhoneSelectionNumber()
        {
            // With an empty selection id every entry ends up unflagged; otherwise only the entry
            // whose Id equals it stays flagged.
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
        /// Fills a local collection and assigns it through PhoneNumbers, raising its
        /// notification. The ring list is rebuilt on the dispatcher thread, which may differ from
        /// the thread that raised the event.
        /// </summary>
        public void LoadPhoneNumbers()
        {
            // This local shadows the field; once assigned through PhoneNumbers, this.phoneNumbers
            // refers to the same collection.
            ObservableCollection<PhoneNumber> phoneNumbers = new ObservableCollection<PhoneNumber>();
            if (callModeSettings != null)
            {
                // check if other phone number exist in the preset
                callModeSettings.GetPhoneNumbers(ref phoneNumbers);
                PhoneNumbers = phoneNumbers;
                OnPropertyChanged("OtherPhoneSelectionLabel");
                PhoneNumbersAdded = this.phoneNumbers.Count > 0;
                if (CallMode == CallModeType.OtherPhone)
                {
                    CheckOtherPhoneSelectionNumber();
                }

                // Invoke blocks until the dispatcher thread has cleared the current list, so the
                // bound view sees the change on its own thread.
                dispatcher.Invoke(new MethodInvoker(() => { RingPhoneNumbersList.Clear(); }));

                // A separate collection is built off the dispatcher and swapped in whole below.
                ObservableCollection<RingPhoneNumber> ringPhoneNumbers = new ObservableCollection<RingPhoneNumber>();

                foreach (PhoneNumber phoneNumber in this.phoneNumbers)
                {
                    ringPhoneNumbers.Add(new RingPhoneNumber(phoneNumber));
                }

                if (oneXpsManager != null)
                {
                    string[] rph = oneXpsManager.GetRingPhoneNumbers();

                    // Flags the first entry whose Id matches each returned id: with returned ids 2
                    // and 5 and entries 1, 2 and 3, only entry 2 is flagged.
                    foreach (string rpi in rph)
                    {
                        foreach (RingPhoneNumber rpn in ringPhoneNumbers)
                        {
                            if (rpn.Id == rpi)
                            {
                                rpn.IsRingPhoneNumber = true;
                                break;
                            }
                        }
                    }

                    // The new collection replaces the list through the setter; the mobile entry is
                    // appended afterwards, so it is last. With no OneXps manager the list stays
                    // cleared and no mobile entry is added.
                    dispatcher.Invoke(new MethodInvoker(() => { RingPhoneNumbersList = ringPhoneNumbers; }));
                    AddMobileNumber();
                }
            }
        }


        private bool IsPhoneNumberIdValid(string id)
        {
            // True only for a non-empty id that matches an entry in the loaded list.
            if (!string.IsNullOrEmpty(id))
            {
                PhoneNumber tmpPhoneNumber = GetPhoneNumberById(id);
                if (tmpPhoneNumber != null)
                {
                    return true;
                }
            }
            return false;
        }

        private string GetSelectedOtherPhoneLabel()
        {
            // A named entry gives the resource text plus ": Home", an unnamed one adds its number,
            // and no match leaves the resource text alone.
            string label = GetString("String_LabelOtherPhone");
            PhoneNumber phoneNumber = GetPhoneNumberById(OtherPhoneSelectionId);
            if (phoneNumber != null)
            {
                if (!string.IsNullOrEmpty(phoneNumber.Name))
                {
                    label += String.Format(": {0}", phoneNumber.Name);
                }
                else
                {
                    label += String.Format(": {0}", phoneNumber.Number);
                }
            }
            return label;
        }



        string GetString(string identifier)
        {
            System.Windows.Application app = System.Windows.Application.Current;
            // FindResource throws when the key is missing from the application resources.
            return app.FindResource(identifier).ToString();
        }

        private PhoneNumber GetPhoneNumberById(string id)
        {
            // Empty ids return null without searching; otherwise the first entry with an equal Id
            // is returned.
            if (!string.IsNullOrEmpty(id))
            {
                foreach (PhoneNumber phoneNumber in phoneNumbers)
                {
                    if (phoneNumber != null && phoneNumber.Id.Equals(id))
                    {
                        return phoneNumber;
                    }
                }
            }
            return null;
        }

        private string[] GetSelectedPhoneNumbers()
        {
            List<string> ringPhoneNumbers = new List<string>();
            // Collects the Ids of flagged entries in list order, the mobile entry included when
            // flagged.
            foreach (RingPhoneNumber ringPhoneNumberItem in RingPhoneNumbersList)
            {
                if (ringPhoneNumberItem.IsRingPhoneNumber)
                {
                    ringPhoneNumbers.Add(ringPhoneNumberItem.Id);
                }
            }
            return ringPhoneNumbers.ToArray();
        }

        private void AddMobileNumber()
        {
            // Nothing is added when there is no mobile view model or its number is empty.
            string mobileNumber = string.Empty;
            UserControlSettingsAccountMobileViewModel umvm = UserControlSettingsAccountMobileViewModel.GetInstance();
            if (umvm != null)
            {
                mobileNumber = umvm.PhoneNumber;
                if (!string.IsNullOrEmpty(mobileNumber))
                {
                    PhoneNumber phoneNumber = new PhoneNumber();
                    phoneNumber.Number = mobileNumber;
                    phoneNumber.Name = System.Windows.Application.Current.FindResource("String_LabelMobile").ToString();
                    RingPhoneNumber ringPhoneNumber = new RingPhoneNumber(phoneNumber);
                    if (oneXpsManager.RingMobileNumber == true)
                    {
                        ringPhoneNumber.IsRingPhoneNumber = true;
                    }
                    // Added through the dispatcher, like the other changes to the bound list.
                    dispatcher.Invoke(new MethodInvoker(() => { RingPhoneNumbersList.Add(ringPhoneNumber); }));
                }
            }
        }



        #endregion

        #region private event handlers
        private void callModeSettings_CallModeChanged(object source)
        {
            // Updates only the mode; the other-phone id and its flags are not reloaded here.
            CallMode = callModeSettings.CallMode;
        }

        private void callModeSettings_PhoneNumbersChanged(object source)
        {
            // Rebuilds both the phone list and the ring list from CallModeSettings and the OneXps
            // manager.
            LoadPhoneNumbers();
        }
        #endregion
    }
}
