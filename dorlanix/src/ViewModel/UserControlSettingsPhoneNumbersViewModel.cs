/*
 * Manages the user's list of phone numbers: it loads them from the shared CallModeSettings, adds
 * or edits them through a WindowPhoneNumber dialog, removes them, and requests a dialing-rules
 * preview for the selected number. Add, update and remove are sent to CallModeSettings, and
 * setting IsUpdateInProgress clears the selection, disables the controls and starts a 30 second
 * timer. A PhoneNumbersChanged or PhoneNumbersChangedExternally event ends that state and reloads
 * the list; if the timer fires first, a timeout message is shown instead. Dialing-rules results
 * come back later through LoadNumberWithDialingRulesApplied and are accepted only while a request
 * is pending and the selected number still matches.
 */
using System;
using System.Timers;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;

namespace dorlanix.ViewModel
{

    public class UserControlSettingsPhoneNumbersViewModel : ViewModelBase
    {
        // Members

        private ObservableCollection<Info.PhoneNumber> phoneNumbers = new ObservableCollection<Info.PhoneNumber>();
        private Info.RelayCommand removePhoneNumberCommand;
        private Info.RelayCommand applyDialingRulesCommand;
        private Info.CallModeSettings callModeSettings;
        private Info.PhoneNumber selectedPhoneNumber = null;
        private bool phoneNumbersAdded = false;
        private string numberWithDialingRulesApplied = string.Empty;
        /// <summary>
        /// Set by ApplyDialingRulesToNumber and cleared only when a matching result is accepted.
        /// </summary>
        private bool pendingNumberWithDialingRulesApplied = false;
        private static UserControlSettingsPhoneNumbersViewModel instance;
        private bool isUpdateInProgress = false;
        private bool controlsEnabled = true;
        /// <summary>
        /// Elapsed is raised on a thread-pool thread, because no SynchronizingObject is set here.
        /// </summary>
        private Timer updateResponseTimer = new Timer();

        // Properties

        public ObservableCollection<Info.PhoneNumber> PhoneNumbers
        {
            get { return phoneNumbers; }
            private set { phoneNumbers = value; OnPropertyChanged("PhoneNumbers"); }
        }

        public Info.PhoneNumber SelectedPhoneNumber
        {
            get { return selectedPhoneNumber; }
            set
            {
                // Runs only on a real change. It clears the dialing-rules result so the previous
                // number's formatted text is not shown for the new selection.
                if (value != selectedPhoneNumber)
                {
                    selectedPhoneNumber = value;
                    NumberWithDialingRulesApplied = string.Empty;
                    OnPropertyChanged("SelectedPhoneNumber");
                    OnPropertyChanged("IsPhoneNumberSelected");
                    OnPropertyChanged("IsRemoveButtonEnabled");
                }
            }
        }

        public bool IsPhoneNumberSelected
        {
            // Entries with no Id yet count as not selected, so Remove and Apply stay disabled
            // until AddPhoneNumberCompleted assigns the id.
            get { return ((SelectedPhoneNumber == null) || string.IsNullOrEmpty(SelectedPhoneNumber.Id)) ? false : true; }
        }

        public bool IsRemoveButtonEnabled
        {
            // Blocks removing the number that was the other phone when the page opened. For
            // example, with InitialCallMode OtherPhone, InitialOtherPhoneNumber "100" and a
            // selected number of "100", this gives false.
            get { return ((InitialCallMode != Info.CallModeType.OtherPhone) || (SelectedPhoneNumber == null) || !InitialOtherPhoneNumber.Equals(SelectedPhoneNumber.Number)); }
        }

        public bool PhoneNumbersAdded
        {
            get { return phoneNumbersAdded; }
            private set { phoneNumbersAdded = value; OnPropertyChanged("PhoneNumbersAdded"); }
        }

        public string NumberWithDialingRulesApplied
        {
            get { return numberWithDialingRulesApplied; }
            private set { numberWithDialingRulesApplied = value; OnPropertyChanged("NumberWithDialingRulesApplied"); }
        }

        public ICommand RemovePhoneNumberCommand
        {
            get
            {
                if (removePhoneNumberCommand == null)
                {
                    // CanExecute follows IsPhoneNumberSelected, so entries still waiting for an id
                    // cannot be removed.
                    removePhoneNumberCommand = new Info.RelayCommand(
                        param => IsPhoneNumberSelected,
                        param => RemovePhoneNumber());
                }

                return (removePhoneNumberCommand);
            }
        }

        public ICommand ApplyDialingRulesCommand
        {
            get
            {
                if (applyDialingRulesCommand == null)
                {
                    applyDialingRulesCommand = new Info.RelayCommand(
                        param => IsPhoneNumberSelected,
                        param => ApplyDialingRulesToNumber());
                }

                return (applyDialingRulesCommand);
            }
        }
        public bool IsUpdateInProgress
        {
            get { return isUpdateInProgress; }
            set
            {
                // Starting an update drops the selection and starts the timer. Setting false does
                // not stop the timer here, so the callers stop it.
                if (value == true)
                {
                    SelectedPhoneNumber = null;
                    OnPropertyChanged("IsPhoneNumberSelected");
                    updateResponseTimer.Start();
                }
                isUpdateInProgress = value;
                OnPropertyChanged("IsUpdateInProgress");
                // The controls stay disabled for as long as an update is pending.
                controlsEnabled = !value;
                OnPropertyChanged("ControlsEnabled");
            }
        }

        public bool ControlsEnabled
        {
            get { return controlsEnabled; }
        }

        /// <summary>
        /// Set from outside this class; IsRemoveButtonEnabled compares the selected number against
        /// these two values.
        /// </summary>
        public Info.CallModeType InitialCallMode { get; set; }

        public string InitialOtherPhoneNumber { get; set; }
        // Constructors

        private UserControlSettingsPhoneNumbersViewModel()
        {
            callModeSettings = Info.CallModeSettings.GetInstance();
            callModeSettings.PhoneNumbersChangedExternally += new Info.CallModeSettings.PhoneNumbersChangedExternallyEventHandler(callModeSettings_PhoneNumbersChangedExternally);
            callModeSettings.AddPhoneNumberCompleted += new Info.CallModeSettings.AddPhoneNumberCompletedEventHandler(callModeSettings_AddPhoneNumberCompleted);
            callModeSettings.PhoneNumbersChanged += new Info.CallModeSettings.PhoneNumbersChangedEventHandler(OnPhoneNumbersChanged);
            callModeSettings.CallModeChanged += new Info.CallModeSettings.CallModeChangedEventHandler(CallModChanged);
            // 30 × 1000 ms gives a 30 second wait for the server's reply.
            updateResponseTimer.Interval = 30 * 1000;
            updateResponseTimer.Elapsed += new ElapsedEventHandler(updateResponseTimer_Elapsed);

            LoadPhoneNumbers();
        }

        // Methods        
        
        public void LoadPhoneNumbers()
        {
            // Filled into a new collection and swapped in. The first entry is auto-selected, which
            // also clears the dialing-rules result. When the list is empty, SelectedPhoneNumber
            // keeps its previous value.
            ObservableCollection<Info.PhoneNumber> phoneNumbers = new ObservableCollection<Info.PhoneNumber>();
            callModeSettings.GetPhoneNumbers(ref phoneNumbers);
            PhoneNumbers = phoneNumbers;
            PhoneNumbersAdded = (phoneNumbers.Count > 0);
            if (PhoneNumbersAdded)
            {
                SelectedPhoneNumber = PhoneNumbers[0];
            }
        }

        public static UserControlSettingsPhoneNumbersViewModel Create()
        {
            if (instance == null)
            {
                instance = new UserControlSettingsPhoneNumbersViewModel();
            }
            // Every Create call clears any earlier dialing-rules result, even when the instance is
            // reused.
            instance.NumberWithDialingRulesApplied = string.Empty;
            return instance;
        }

        public static UserControlSettingsPhoneNumbersViewModel GetInstance()
        {
            return instance;
        }

        public void AddPhoneNumber(Window window)
        {
            Info.PhoneNumber phoneNumber = new Info.PhoneNumber();
            WindowPhoneNumberViewModel windowPhoneNumberViewModel = new WindowPhoneNumberViewModel(phoneNumber);
            WindowPhoneNumber windowPhoneNumber = WindowPhoneNumber.Create(window, windowPhoneNumberViewModel);
            UserControlSettingsAccountMobileViewModel accountMobileViewModel = UserControlSettingsAccountMobileViewModel.GetInstance();
            String accountMobilePhoneNumber = null;
            bool? result = windowPhoneNumber.ShowDialog();
            // If the account mobile view model does not exist, the add is abandoned and logged,
            // even when the dialog was confirmed.
            if (null != accountMobileViewModel)
            {
                accountMobilePhoneNumber = accountMobileViewModel.PhoneNumber;
            }
            else
            {
                Log.DorlaNixLogger.LoggerInstance.LogError("UserControlSettingsPhoneNumbersViewModel: AddPhoneNumber: accountMobileViewModel is null.");
                return;
            }
            if ((result.HasValue) && (result.Value == true))
            {
                // When using the portal, a number equal to the account mobile number, or a name of
                // "mobile" in any case (for example "Mobile" lowers to "mobile"), is rejected with
                // a STOP message.
                bool connectedTO1Prtal = Configuration.Instance.UsingOneXPortal;
                if (connectedTO1Prtal == true)
                {
                    if (false == string.IsNullOrEmpty(accountMobilePhoneNumber) && phoneNumber.Number == accountMobilePhoneNumber)
                    {
                         WindowMessageBox.Show(WindowLaunchPad.GetInstance(), WindowLaunchPad.GetInstance().FindResource("String_TitlePhoneNumbersError").ToString(), WindowLaunchPad.GetInstance().FindResource("String_MessageNumberUseForMobile").ToString(), WindowMessageBox.MessageType.STOP);
                        return;
                    }
                    else if (phoneNumber.Name.ToLower() == "mobile")
                    {
                        WindowMessageBox.Show(WindowLaunchPad.GetInstance(), WindowLaunchPad.GetInstance().FindResource("String_TitlePhoneNumbersError").ToString(), WindowLaunchPad.GetInstance().FindResource("String_MessageNameMobile").ToString(), WindowMessageBox.MessageType.STOP);
                        return;
                    }
                    else
                    {
                        // The flag is set before the request so the completion event or the timer
                        // can clear it.
                        IsUpdateInProgress = true;
                        callModeSettings.AddPhoneNumber(phoneNumber);                        
                    }
                }
                else
                {
                    IsUpdateInProgress = true;
                    callModeSettings.AddPhoneNumber(phoneNumber);   
                }
            }
        }

        public void UpdatePhoneNumber(Window window)
        {
            if (selectedPhoneNumber != null)
            {
                // The original values are kept so the selected entry can be put back if the dialog
                // is cancelled.
                string initialNumber = selectedPhoneNumber.Number;
                string initialName = selectedPhoneNumber.Name;
                // The dialog edits a copy that carries the same Id. The list itself changes only
                // when the update event reloads it.
                Info.PhoneNumber phoneNumber = new Info.PhoneNumber();
                phoneNumber.Name = selectedPhoneNumber.Name;
                phoneNumber.Number = selectedPhoneNumber.Number;
                phoneNumber.Id = selectedPhoneNumber.Id;
                WindowPhoneNumberViewModel windowPhoneNumberViewModel = new WindowPhoneNumberViewModel(phoneNumber);
                WindowPhoneNumber windowPhoneNumber = WindowPhoneNumber.Create(window, windowPhoneNumberViewModel);
                bool? result = windowPhoneNumber.ShowDialog();
                if ((result.HasValue) && (result.Value == true))
                {
                    // The copy is already built, so clearing the selection through
                    // IsUpdateInProgress does not affect the request.
                    IsUpdateInProgress = true;
                    callModeSettings.UpdatePhoneNumber(phoneNumber);
                }
                else
                {
                    selectedPhoneNumber.Number = initialNumber;
                    selectedPhoneNumber.Name = initialName;
                }
            }
        }

        public void UpdatePhoneNubmer()
        {
        }

        public void RemovePhoneNumber()
        {
            if (selectedPhoneNumber != null)
            {
                // The id is read first, because setting IsUpdateInProgress sets
                // SelectedPhoneNumber to null.
                string id = selectedPhoneNumber.Id;
                IsUpdateInProgress = true;
                callModeSettings.RemovePhoneNumber(id);
            }
        }

        public void ApplyDialingRulesToNumber()
        {
            if (selectedPhoneNumber != null)
            {
                pendingNumberWithDialingRulesApplied = true;
                // IEngine is resolved from the service locator on every call. The formatted result
                // arrives later through LoadNumberWithDialingRulesApplied.
                var engine = ServiceLocator.Current.GetInstance<IEngine>();
                engine.RequestApplyDialingRules(selectedPhoneNumber.Number, false, "");
            }
        }

        public bool LoadNumberWithDialingRulesApplied(string number, string formattedNumber)
        {
            // For example, if the selection moves from one number to another before the reply
            // arrives, the numbers differ, false is returned and the pending flag stays set.
            if (pendingNumberWithDialingRulesApplied == true && SelectedPhoneNumber != null && SelectedPhoneNumber.Number.Equals(number) == true)
            {
                NumberWithDialingRulesApplied = formattedNumber;
                pendingNumberWithDialingRulesApplied = false;
                return true;
            }
            return false;
        }

        public void updateResponseTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // Acts only if a reply has not already ended the update. The message box is shown with
            // no owner window.
            if (IsUpdateInProgress == true)
            {
                IsUpdateInProgress = false;
                updateResponseTimer.Stop();
                String title = Application.Current.FindResource("String_TitleTimedOut").ToString();
                String message = Application.Current.FindResource("String_MessageNoServerResponse").ToString();
                WindowMessageBox.ShowMessage(null, title, message, WindowMessageBox.MessageType.ALERT);
            }
        }


        // Private methods

        private void AddPhoneNumber(Info.PhoneNumber phoneNumber)
        {
            PhoneNumbers.Add(phoneNumber);
            PhoneNumbersAdded = (PhoneNumbers.Count > 0);
        }

        private void UpdatePhoneNumber(Info.PhoneNumber phoneNumber)
        {
            foreach (Info.PhoneNumber number in PhoneNumbers)
            {
                if (number.Id == phoneNumber.Id)
                {
                    number.Number = phoneNumber.Number;
                    number.Name = phoneNumber.Name;
                }
            }
        }

        private void RemovePhoneNumber(Info.PhoneNumber phoneNumber)
        {
            PhoneNumbers.Remove(selectedPhoneNumber);
            PhoneNumbersAdded = (PhoneNumbers.Count > 0);
        }

        private Info.PhoneNumber GetAddedPhoneNumberPendingId(string number)
        {
            foreach (Info.PhoneNumber phoneNumber in PhoneNumbers)
            {
                // Matches an entry still waiting for its server id by number; the first match
                // wins.
                if (string.IsNullOrEmpty(phoneNumber.Id) && phoneNumber.Number.Equals(number))
                {
                    return phoneNumber;
                }
            }

            return null;
        }

        private void callModeSettings_PhoneNumbersChangedExternally(object source)
        {
            // External changes also end any pending update, since the list is reloaded anyway.
            IsUpdateInProgress = false;
            updateResponseTimer.Stop();
            LoadPhoneNumbers();
        }

        private void callModeSettings_AddPhoneNumberCompleted(object source, Info.AddPhoneNumberCompletedEventArgs e)
        {
            // The server-assigned id is copied onto the local entry that has the same number and
            // no id yet. IsPhoneNumberSelected is refreshed because it depends on Id.
            Info.PhoneNumber phoneNumber = GetAddedPhoneNumberPendingId(e.PhoneNumber.Number);
            if (phoneNumber != null)
            {
                phoneNumber.Id = e.PhoneNumber.Id;
                OnPropertyChanged("IsPhoneNumberSelected");
            }
        }

        private void OnPhoneNumbersChanged(object source)
        {
            // A reported change is taken as the reply to the pending request, so the timeout is
            // cancelled before reloading.
            IsUpdateInProgress = false;
            updateResponseTimer.Stop();
            LoadPhoneNumbers();
        }

        private void CallModChanged(object source)
        {
            // Only raises the notification; the button state is re-evaluated against
            // InitialCallMode and InitialOtherPhoneNumber as they currently stand.
            OnPropertyChanged("IsRemoveButtonEnabled");
        }
    }
}
