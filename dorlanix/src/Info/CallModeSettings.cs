/*
 * Keeps one shared record of the user's outgoing call mode (computer, desk phone or another phone)
 * and of the user's phone addresses, and keeps both in step with the IEngine fetched from the
 * service locator. Outgoing requests go through IEngine from RequestCallModeSettings,
 * AddPhoneNumber, UpdatePhoneNumber, RemovePhoneNumber, SaveCallMode and Save. Answers are applied
 * through LoadUserAddresses, LoadUserMode and the UserAddress callbacks, which change the
 * in-memory list or mode and raise the class events. The fields callMode, otherPhoneSelectionId
 * and userAddresses are shared by all these paths, and the validation helpers check that an
 * OtherPhone selection names an entry in the list, falling back to another mode when it does not.
 * Create must run once before any GetInstance call.
 */
using System;
using System.Collections.Generic;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Info;
using Unity;
using CommonServiceLocator;

namespace dorlanix.Info
{
    /// <summary>
    /// Built only through Create, because the constructor is protected; every caller then shares
    /// the one instance returned by GetInstance.
    /// </summary>
    public class CallModeSettings
    {
        public delegate void CallModeChangedEventHandler(Object source);
        public delegate void PhoneNumbersChangedEventHandler(Object source);
        public delegate void PhoneNumbersChangedExternallyEventHandler(Object source);
        public delegate void AddPhoneNumberCompletedEventHandler(Object source, AddPhoneNumberCompletedEventArgs e);

        public event CallModeChangedEventHandler CallModeChanged;
        public event PhoneNumbersChangedEventHandler PhoneNumbersChanged;
        /// <summary>
        /// Unlike PhoneNumbersChanged, this is raised when the list changes without a matching
        /// local request: an added address with no pending local entry, or a removal applied by
        /// UserAddressRemoved.
        /// </summary>
        public event PhoneNumbersChangedExternallyEventHandler PhoneNumbersChangedExternally;
        public event AddPhoneNumberCompletedEventHandler AddPhoneNumberCompleted;

        /// <summary>
        /// Compared with UserMode.modeType in GetActiveMode to find the mode that the comment there
        /// calls Offline.
        /// </summary>
        private const string modeTypeOffice = "o";

        /// <summary>
        /// Null until Create runs, and set back to null only by Destroy.
        /// </summary>
        protected static CallModeSettings instance;
        /// <summary>
        /// Entries added by AddPhoneNumber have an empty id until UserAddressAdded assigns one.
        /// Every lookup helper skips null entries.
        /// </summary>
        protected List<UserAddress> userAddresses = new List<UserAddress>();
        /// <summary>
        /// Starts as MyComputer until LoadUserMode, SaveCallMode or ValidateOtherPhoneMode sets
        /// another value.
        /// </summary>
        protected CallModeType callMode = CallModeType.MyComputer;
        /// <summary>
        /// Id of the userAddresses entry used as the other phone. SaveCallMode and Save clear it
        /// for the computer and desk phone modes.
        /// </summary>
        protected string otherPhoneSelectionId = String.Empty;

        protected CallModeSettings()
        {
        }

        /// <summary>
        /// Used only when the server reports an Undefined station mode. Config values 1, 2 and 3
        /// map as the inline comments say, and any other value, automatic included, yields
        /// MyComputer.
        /// </summary>
        private CallModeType ProcessUndefinedStationModeType()
        { 
            int loginMode = WindowLaunchPad.SparkConfig.LoginMode;

            if (loginMode == 1) // My computer
            {
                return CallModeType.MyComputer;
            }
            else if (loginMode == 2) // Desk Phone
            {
                return CallModeType.DeskPhone;
            }
            else if (loginMode == 3) // Other Phone
            {
                return CallModeType.OtherPhone;
            }
            else // Automatic
            {
                return CallModeType.MyComputer;
            }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception">Singleton class CallModeSettings does not have an instance. You must first call Create().</exception>
        public static CallModeSettings GetInstance()
        {
            // Create must have run first, because this never builds an instance itself.
            if (instance == null)
            {
                throw new Exception("Singleton class CallModeSettings does not have an instance. You must first call Create().");
            }
            return instance;
        }
        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception">Singleton class CallModeSettings already created. Call GetInstance() instead.</exception>
        public static CallModeSettings Create()
        {
            // A second call throws instead of replacing the instance, so handlers attached to the
            // existing instance keep receiving its events.
            if (instance != null)
            {
                throw new Exception("Singleton class CallModeSettings already created. Call GetInstance() instead.");
            }
            instance = new CallModeSettings();
            return instance;
        }

        /// <summary>
        /// Clearing the field lets a later Create succeed again.
        /// </summary>
        private static void Destroy()
        {
            instance = null;
        }

        /// <summary>
        /// Builds display text from an address. For example, label "Home" with address "5551234"
        /// gives "Home: 5551234", an empty label gives just "5551234", and a null address gives an
        /// empty string.
        /// </summary>
        public static string GetPhoneNumberLabel(UserAddress userAddress)
        {
            string label = string.Empty;
            if (userAddress != null)
            {
                if (!String.IsNullOrEmpty(userAddress.label))
                {
                    label += string.Format("{0}: ", userAddress.label);
                }
                label += userAddress.addressString;
            }

            return label;
        }

        /// <summary>
        /// Nothing in this instance changes here. The list and mode change only when
        /// LoadUserAddresses and LoadUserMode are called.
        /// </summary>
        public void RequestCallModeSettings()
        {
            ServiceLocator.Current.GetInstance<IEngine>().RequestUserAddresses();
            ServiceLocator.Current.GetInstance<IEngine>().RequestUserModes();
        }

        /// <summary>
        /// Replaces the whole list, including pending entries that still have an empty id.
        /// Validation runs before the notification, so if the selected other phone is gone,
        /// CallModeChanged (mode falls back to MyComputer) fires before PhoneNumbersChanged.
        /// </summary>
        public void LoadUserAddresses(UserAddress[] newUserAddresses)
        {
            // clear the user address list
            userAddresses.Clear();

            // load the new user addresses
            if (newUserAddresses != null)
            {
                for (int index = 0; index < newUserAddresses.Length; index++)
                {
                    userAddresses.Add(newUserAddresses[index]);
                }
            }

            // make sure our current other phone selection is valid
            ValidateOtherPhoneMode();

            // notify phone numbers have changed
            NotifyPhoneNumbersChanged();
        }

        /// <summary>
        /// GetActiveMode never returns null and always returns a mode marked active, so the
        /// overload below does not take its early exit here.
        /// </summary>
        public void LoadUserMode(UserMode[] userModes)
        {
            UserMode userMode = GetActiveMode(userModes);
            LoadUserMode(userMode);
        }

        public void LoadUserMode(UserMode userMode)
        {
            // Abort if there is no active user mode.
            if ((userMode == null) || (!userMode.active))
            {
                return;
            }

            // In this state the server's mode is ignored and the current callMode and selection
            // stay as they are.
            if (EndpointManager.GetInstance().IsInitialized && EndpointManager.IsOneXpsUsed)
            {
                // Do not update Call Mode Settings from UserMode if Endpoint Manager has been initialized
                return;
            }

            // Station modes without a case below, such as MyComputer, keep this default.
            CallModeType loadedCallMode = CallModeType.MyComputer;
            switch (userMode.primaryStationMode)
            {
                case StationMode.TYPE.DeskPhone:
                    loadedCallMode = CallModeType.DeskPhone;
                    break;
                case StationMode.TYPE.OtherPhone:
                    loadedCallMode = CallModeType.OtherPhone;
                    // The selection is stored before validation so that ValidateCallMode can check
                    // it against the list and clear it if no entry has that id.
                    otherPhoneSelectionId = userMode.primaryStationAddress;
                    break;
                case StationMode.TYPE.Undefined:
                    loadedCallMode = ProcessUndefinedStationModeType();
                    if (loadedCallMode.Equals(CallModeType.OtherPhone))
                    {
                        // The match is an exact string comparison on addressString. With no match
                        // the earlier selection id stays, and ValidateCallMode may then reject it.
                        UserAddress ua = GetUserAddressIDByNumber(WindowLaunchPad.SparkConfig.TelecommuteNumber);
                        if (ua != null)
                        {
                            // This writes the id onto the incoming UserMode and into
                            // otherPhoneSelectionId, so validation below sees the matched
                            // selection.
                            userMode.primaryStationAddress = ua.id;
                            otherPhoneSelectionId = ua.id;
                        }
                    }
                    break;
            }

            // Validates the Call Mode setting. Modifies the mode if necessary.
            ValidateCallMode(ref loadedCallMode);

            // if no changes, then abort
            if (loadedCallMode == callMode) { return; }

            // reset other phone selection if other phone isn't loaded
            if (loadedCallMode != CallModeType.OtherPhone)
            {
                // Reached only when the mode differs from the current one. If the mode did not
                // change, the earlier return keeps any selection id written in the switch, but no
                // event is raised.
                otherPhoneSelectionId = String.Empty;
            }

            // update our in memory mode
            callMode = loadedCallMode;
            // Fires only after a real mode change, once the new mode has passed validation.
            NotifyCallModeChanged();
        }

        /// <summary>
        /// Handles three cases. A known id is ignored. A pending local entry with the same number
        /// and an empty id takes the new id and raises AddPhoneNumberCompleted and then
        /// PhoneNumbersChanged. Anything else is appended and raises PhoneNumbersChangedExternally.
        /// </summary>
        public void UserAddressAdded(UserAddress newUserAddress)
        {
            if (newUserAddress != null)
            {
                // make sure new user address isn't already in list
                UserAddress existingUserAddress = GetUserAddressById(newUserAddress.id);
                if (existingUserAddress == null)
                {
                    // check added phone numbers to see if airside already has it
                    existingUserAddress = GetAddedUserAddressPendingId(newUserAddress.addressString);
                    // Matching is by number, so if two pending entries share a number, the first
                    // in list order receives the id.
                    if (existingUserAddress != null)
                    {
                        // update with address id, raise observer events
                        existingUserAddress.id = newUserAddress.id;
                        NotifyAddPhoneNumberCompleted(existingUserAddress);
                        NotifyPhoneNumbersChanged();
                    }
                    else
                    {
                        // add into list
                        userAddresses.Add(newUserAddress);

                        // notify phone numbers changed
                        NotifyPhoneNumbersChangedExternally();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the fields onto the existing object rather than swapping it, so the entry keeps
        /// its place and its id. An id that is not in the list is ignored.
        /// </summary>
        public void UserAddressUpdated(UserAddress updatedUserAddress)
        {
            if (updatedUserAddress != null)
            {
                // make sure user address is in list
                UserAddress existingUserAddress = GetUserAddressById(updatedUserAddress.id);
                if (existingUserAddress != null)
                {
                    // copy the updated values into the existing entry
                    existingUserAddress.label = updatedUserAddress.label;
                    existingUserAddress.addressString = updatedUserAddress.addressString;
                    existingUserAddress.type = updatedUserAddress.type;
                    existingUserAddress.description = updatedUserAddress.description;
                    existingUserAddress.qualifier = updatedUserAddress.qualifier;
                    existingUserAddress.rowVersion = updatedUserAddress.rowVersion;

                    // notify phone numbers changed
                    NotifyPhoneNumbersChanged();
                }
            }
        }

        /// <summary>
        /// Listeners hear about the removal first. If the removed entry was the selected other
        /// phone, ValidateOtherPhoneMode then drops the mode to MyComputer and raises
        /// CallModeChanged.
        /// </summary>
        public void UserAddressRemoved(string id)
        {
            if (!String.IsNullOrEmpty(id))
            {
                // make sure user address is in list
                UserAddress existingUserAddress = GetUserAddressById(id);
                if (existingUserAddress != null)
                {
                    // remove phone number from list
                    userAddresses.Remove(existingUserAddress);
                    NotifyPhoneNumbersChangedExternally();
                    ValidateOtherPhoneMode();
                }
            }
        }

        /// <summary>
        /// Refills the caller's collection in place. A null collection leaves everything untouched,
        /// and pending entries with an empty id are copied too.
        /// </summary>
        public void GetPhoneNumbers(ref System.Collections.ObjectModel.ObservableCollection<PhoneNumber> phoneNumbers)
        {
            // check our parameter
            if (phoneNumbers == null) { return; }

            phoneNumbers.Clear();

            // loop thru our user address list, creating phone number objects
            foreach (UserAddress userAddress in userAddresses)
            {
                phoneNumbers.Add(new PhoneNumber(userAddress));
            }
        }

        /// <summary>
        /// Returns false for a null phone number or an empty number, and in that case the list is
        /// left as it is.
        /// </summary>
        public bool AddPhoneNumber(PhoneNumber phoneNumber)
        {
            if ((phoneNumber == null) ||
                (String.IsNullOrEmpty(phoneNumber.Number)))
            {
                return false;
            }

            // The id stays empty until the server answers. UserAddressAdded matches the echo by
            // number through GetAddedUserAddressPendingId. This method puts the entry into the
            // local list while it waits.
            UserAddress userAddress = new UserAddress();
            userAddress.label = phoneNumber.Name;
            userAddress.addressString = phoneNumber.Number;
            // Every number added here gets these fixed type and qualifier values.
            userAddress.type = "t";
            userAddress.id = String.Empty;
            userAddress.qualifier = "?";
            userAddresses.Add(userAddress);

            // The same flag is passed when adding and when updating, so both skip confirmation
            // exactly when IsOneXpsUsed is true.
            bool skipConfirmation = EndpointManager.IsOneXpsUsed;
            ServiceLocator.Current.GetInstance<IEngine>().RequestAddUserAddress(userAddress, skipConfirmation);

            return true;
        }

        /// <summary>
        /// The new label and number are written onto the local entry before the request goes out,
        /// and no event is raised. Returns false when no entry has the given id; phoneNumber itself
        /// is dereferenced without a check.
        /// </summary>
        public bool UpdatePhoneNumber(PhoneNumber phoneNumber)
        {
            // look for the id
            UserAddress userAddress = GetUserAddressById(phoneNumber.Id);
            if (userAddress != null)
            {
                userAddress.label = phoneNumber.Name;
                userAddress.addressString = phoneNumber.Number;

                bool skipConfirmation = EndpointManager.IsOneXpsUsed;
                ServiceLocator.Current.GetInstance<IEngine>().RequestUpdateUserAddress(userAddress, skipConfirmation);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises PhoneNumbersChanged and sends the removal but leaves the entry in the list.
        /// UserAddressRemoved is the method that takes entries out.
        /// </summary>
        public bool RemovePhoneNumber(string id)
        {
            // look for the id
            UserAddress userAddress = GetUserAddressById(id);
            if (userAddress != null)
            {
                NotifyPhoneNumbersChanged();
                ServiceLocator.Current.GetInstance<IEngine>().RequestRemoveUserAddress(userAddress.id);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false for a repeat request. Otherwise it updates the mode and selection, sends
        /// them to the engine, raises CallModeChanged and returns true.
        /// </summary>
        public bool SaveCallMode(CallModeType callMode, string phoneNumberId)
        {
            if (callMode == this.callMode)
            {
                // unnecessary call, return
                if (callMode != CallModeType.OtherPhone)
                {
                    return false;
                }
                else // if other phone is selected, do not return if the phone is different from previous one
                {
                    // For example, if the current mode is OtherPhone with selection "a", a request
                    // for OtherPhone with "a" returns false. A request with "b", where "b" is in
                    // the list, moves the selection to "b" and carries on.
                    if (phoneNumberId.Equals(this.otherPhoneSelectionId) && !String.IsNullOrEmpty(phoneNumberId))
                    {
                        return false;
                    }
                }
            }

            StationMode.TYPE primaryStationMode = StationMode.TYPE.MyComputer;
            switch (callMode)
            {
                case CallModeType.MyComputer:
                    primaryStationMode = StationMode.TYPE.MyComputer;
                    this.otherPhoneSelectionId = String.Empty;
                    break;
                case CallModeType.DeskPhone:
                    primaryStationMode = StationMode.TYPE.DeskPhone;
                    this.otherPhoneSelectionId = String.Empty;
                    break;
                case CallModeType.OtherPhone:
                    // make sure phone number is valid
                    if (String.IsNullOrEmpty(phoneNumberId))
                    {
                        // An empty id picks the first entry in the list. With an empty list the
                        // method returns false and nothing has changed.
                        if (this.userAddresses.Count > 0)
                        {
                            primaryStationMode = StationMode.TYPE.OtherPhone;
                            this.otherPhoneSelectionId = this.userAddresses[0].id;
                            NotifyPhoneNumbersChanged();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        UserAddress userAddress = GetUserAddressById(phoneNumberId);
                        if (userAddress == null)
                        {
                            return false;
                        }

                        primaryStationMode = StationMode.TYPE.OtherPhone;
                        // PhoneNumbersChanged fires only when the selection actually moves to a
                        // different id.
                        if (!String.Equals(this.otherPhoneSelectionId, userAddress.id))
                        {
                            this.otherPhoneSelectionId = userAddress.id;
                            NotifyPhoneNumbersChanged();
                        }
                    }
                    break;
            }

            // save line selection
            this.callMode = callMode;
            // The request uses the selection as set by the switch above, which is empty for the
            // computer and desk phone modes.
            ServiceLocator.Current.GetInstance<IEngine>().RequestSetOutgoingCallSettings(primaryStationMode, this.OtherPhoneSelectionId);

            NotifyCallModeChanged();
            return true;
        }

        /// <summary>
        /// Sends the current mode again and raises no events. In OtherPhone mode with a selection
        /// that is not in the list, it returns without sending anything.
        /// </summary>
        public void Save()
        {
            StationMode.TYPE primaryStationMode = StationMode.TYPE.MyComputer;
            switch (callMode)
            {
                case CallModeType.MyComputer:
                    primaryStationMode = StationMode.TYPE.MyComputer;
                    this.otherPhoneSelectionId = String.Empty;
                    break;
                case CallModeType.DeskPhone:
                    primaryStationMode = StationMode.TYPE.DeskPhone;
                    this.otherPhoneSelectionId = String.Empty;
                    break;
                case CallModeType.OtherPhone:
                    // make sure phone number is valid
                    UserAddress userAddress = GetUserAddressById(otherPhoneSelectionId);
                    if (userAddress == null)
                    {
                        return;
                    }

                    primaryStationMode = StationMode.TYPE.OtherPhone;
                    this.otherPhoneSelectionId = userAddress.id;
                    break;
            }

            // save line selection
            ServiceLocator.Current.GetInstance<IEngine>().RequestSetOutgoingCallSettings(primaryStationMode, this.OtherPhoneSelectionId);
        }

        public CallModeType CallMode
        {
            get { return callMode; }
        }

        public string OtherPhoneSelectionId
        {
            get { return otherPhoneSelectionId; }
        }

        /// <summary>
        /// Empty unless the mode is OtherPhone and the selection id resolves to an entry in the
        /// list.
        /// </summary>
        public string OtherPhoneSelectionNumber
        {
            get
            {
                if (callMode == CallModeType.OtherPhone)
                {
                    UserAddress userAddress = this.GetUserAddressById(this.OtherPhoneSelectionId);
                    if (userAddress != null)
                    {
                        return userAddress.addressString;
                    }
                }

                return String.Empty;
            }
        }

        public bool IsOtherPhoneMode
        {
            get { return (callMode == CallModeType.OtherPhone); }
        }

        /// <summary>
        /// Runs after the list changes. An OtherPhone selection that is no longer in the list falls
        /// back to MyComputer without consulting the admin policy that ValidateCallMode uses.
        /// Returns false when it changed the mode.
        /// </summary>
        protected bool ValidateOtherPhoneMode()
        {
            bool isValid = true;

            // make sure our current other phone selection is valid
            if (this.callMode == CallModeType.OtherPhone)
            {
                if (!this.IsUserAddressIdValid(this.otherPhoneSelectionId))
                {
                    this.otherPhoneSelectionId = String.Empty;
                    this.callMode = CallModeType.MyComputer;
                    isValid = false;

                    // emit event for call mode has changed
                    this.NotifyCallModeChanged();
                }
            }

            return isValid;
        }

        /// <summary>
        /// Adjusts the mode passed by ref to one the admin policy allows. For example, with
        /// MyComputer requested, AllowMyComputerLogin true but CitrixMode on, and desk phone
        /// allowed, the mode becomes DeskPhone and the method returns false.
        /// </summary>
        protected bool ValidateCallMode(ref CallModeType callMode)
        {
            bool isValid = true;

            // need to translate configurable policy settings into hard policy rules
            bool myComputerModeAble = AdminConfig.Login.AllowMyComputerLogin && !(AdminConfig.InstallConfig.CitrixMode.Value);
            bool deskPhoneModeAble = AdminConfig.Login.AllowDeskPhoneLogin;
            bool otherPhoneModeAble = AdminConfig.Login.AllowOtherPhoneLogin;

            if ((callMode == CallModeType.MyComputer) && (!myComputerModeAble))
            {
                if (deskPhoneModeAble)
                {
                    callMode = CallModeType.DeskPhone;
                    isValid = false;
                }
                else
                {
                    // With neither of the other two modes allowed, OtherPhone is tried, and the
                    // block below then checks it.
                    callMode = CallModeType.OtherPhone;
                }
            }
            else if ((callMode == CallModeType.DeskPhone) && (!deskPhoneModeAble))
            {
                if (myComputerModeAble)
                {
                    callMode = CallModeType.MyComputer;
                    isValid = false;
                }
                else
                {
                    callMode = CallModeType.OtherPhone;
                }
            }

            // make sure our current other phone selection is valid
            if (callMode == CallModeType.OtherPhone)
            {
                // If the other phone mode is not allowed or the selection is not in the list, the
                // selection is cleared and MyComputer, then DeskPhone, is tried. If neither is
                // allowed, the mode stays OtherPhone with an empty selection.
                if ((!otherPhoneModeAble) ||
                    (!IsUserAddressIdValid(otherPhoneSelectionId)))
                {
                    otherPhoneSelectionId = String.Empty;

                    if (myComputerModeAble)
                    {
                        callMode = CallModeType.MyComputer;
                        isValid = false;
                    }
                    else if (deskPhoneModeAble)
                    {
                        callMode = CallModeType.DeskPhone;
                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns the first entry in list order whose id matches with an ordinal, case-sensitive
        /// comparison, or null.
        /// </summary>
        protected UserAddress GetUserAddressById(string id)
        {
            foreach (UserAddress userAddress in userAddresses)
            {
                if ((userAddress != null) &&
                    (String.Equals(userAddress.id, id)))
                {
                    return userAddress;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares addressString exactly, with no normalising, so "555-1234" and "5551234" do not
        /// match.
        /// </summary>
        protected UserAddress GetUserAddressIDByNumber(string number)
        {
            foreach (UserAddress userAddress in userAddresses)
            {
                if ((userAddress != null) && (String.Equals(userAddress.addressString, number)))
                {
                    return userAddress;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches only entries with a null or empty id, which are the ones added by AddPhoneNumber
        /// and not yet confirmed by UserAddressAdded.
        /// </summary>
        protected UserAddress GetAddedUserAddressPendingId(string addressString)
        {
            foreach (UserAddress userAddress in this.userAddresses)
            {
                if ((userAddress != null) &&
                    String.IsNullOrEmpty(userAddress.id) &&
                    String.Equals(userAddress.addressString, addressString))
                {
                    return userAddress;
                }
            }

            return null;
        }

        /// <summary>
        /// A null or empty id is always invalid, so a pending entry can never count as a valid
        /// selection.
        /// </summary>
        protected bool IsUserAddressIdValid(string id)
        {
            if (!String.IsNullOrEmpty(id))
            {
                UserAddress userAddress = this.GetUserAddressById(id);
                if (userAddress != null)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Returns the first active mode. If none is active, it returns the last mode whose type
        /// equals modeTypeOffice, otherwise the first non-null mode, and flags the chosen one
        /// active. With no usable modes it returns a new active MyComputer mode.
        /// </summary>
        protected static UserMode GetActiveMode(UserMode[] userModes)
        {
            //
            // Support only Offline and manually selected modes.
            // ====
            // Offline mode overrides computer and still has active=true.
            // After resetting Offline mode server changes the mode type from
            // 'o' to 'n' and selects computer mode as active ignoring
            // manually selected mode. I.e. server always resets user mode
            // type upon switching to computer mode.
            //
            UserMode offlineMode = null;
            UserMode otherMode = null;
            if (userModes != null)
            {
                foreach (UserMode mode in userModes)
                {
                    if (mode != null)
                    {
                        if (mode.active)
                        {
                            return mode;
                        }

                        // This is checked on every pass, so with several matches the last one
                        // wins.
                        if (mode.modeType.Equals(modeTypeOffice))
                        {
                            offlineMode = mode;
                        }

                        if (otherMode == null)
                        {
                            otherMode = mode;
                        }
                    }
                }
            }

            if (offlineMode != null)
            {
                // Sets the flag on the caller's own object, so the array passed in shows the
                // change.
                offlineMode.active = true;
                return offlineMode;
            }

            if (otherMode != null)
            {
                otherMode.active = true;
                return otherMode;
            }

            return new UserMode()
            {
                active = true,
                primaryStationMode = StationMode.TYPE.MyComputer,
            };
        }

        /// <summary>
        /// The null check skips the call when no handler is attached. The sibling Notify methods
        /// follow the same pattern.
        /// </summary>
        protected void NotifyCallModeChanged()
        {
            if (CallModeChanged != null)
            {
                CallModeChanged(this);
            }
        }

        protected void NotifyPhoneNumbersChanged()
        {
            if (PhoneNumbersChanged != null)
            {
                PhoneNumbersChanged(this);
            }
        }

        protected void NotifyPhoneNumbersChangedExternally()
        {
            if (PhoneNumbersChangedExternally != null)
            {
                PhoneNumbersChangedExternally(this);
            }
        }

        /// <summary>
        /// The PhoneNumber and event arguments are built only when a handler is attached.
        /// </summary>
        protected void NotifyAddPhoneNumberCompleted(UserAddress userAddress)
        {
            if (AddPhoneNumberCompleted != null)
            {
                // create phone number object
                PhoneNumber phoneNumber = new PhoneNumber(userAddress);

                // notify observers
                AddPhoneNumberCompletedEventArgs e = new AddPhoneNumberCompletedEventArgs(phoneNumber);
                AddPhoneNumberCompleted(this, e);
            }
        }

    }
}
