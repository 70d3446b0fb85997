/*
 * Edits a customization document as a set of optional settings that are loaded through an
 * IConfigDoc under the name "customize" and saved back with only the values that were set. Each
 * property setter raises a change notice for itself and for AllowSave, so anything bound to
 * AllowSave follows the edits. OpenFile copies the values the loaded Customize object marks as
 * specified into these properties and sets the loaded flag. SaveFile builds a new Customize from
 * the fields and attaches the CallLog, Dialing, UISettings, Directory and IMPresence sections only
 * when a field in that section is set. It then saves the document and clears the flag. The idle
 * timeout and the adhoc polling timeout are kept as indices into two shared range lists and are
 * turned back into the file's raw numbers when saving.
 */
using System;
using System.IO;
using dorlanix.Config;
using sydelor.Config;
using System.Collections.ObjectModel;
using System.Linq;

namespace sydelor.ViewModel
{
    /// <summary>
    /// View model for the client's customization file; every setting starts unset and only settings
    /// that hold a value are written back on save.
    /// </summary>
    public class UserControlCustomizeViewModel : ConfigViewModelBase
    {
        /// <summary>
        /// Leaves configDoc as the ConfigDoc created by the field initializer, so OpenFile and
        /// SaveFile go through that default loader and saver.
        /// </summary>
        public UserControlCustomizeViewModel()
        {
        }

        /// <summary>
        /// Reads and writes through the given document instead of the file dialogs.
        /// </summary>
        public UserControlCustomizeViewModel(IConfigDoc configDoc)
        {
            // The field initializer has already created a ConfigDoc by the time this body runs;
            // this assignment replaces it, so every later Load and Save call goes to the supplied
            // document.
            this.configDoc = configDoc;
        }

        /// <summary>
        /// Name passed to the config loader and saver for both reading and writing this document.
        /// </summary>
        private const string fileName = "customize"; //Document name.
        /// <summary>
        /// Index into the adhoc polling range treated as the unset default; it selects 8 in the
        /// list below and is never written on its own.
        /// </summary>
        private const int defaultAdhocValueIndex = 1;


        /// <summary>
        /// Null means the setting is absent from the file; true or false are written out as
        /// specified.
        /// </summary>
        private bool? showCallNameAndNumberDefault = null;
        /// <summary>
        /// Null here keeps the CallLog section out of a saved document unless another of its fields
        /// is set, and this is the only CallLog field the class writes.
        /// </summary>
        public bool? ShowCallNameAndNumberDefault
        {
            get { return showCallNameAndNumberDefault; }
            set
            {
                showCallNameAndNumberDefault = value;
                // Every setter in this class raises its own name and then AllowSave, because any
                // single value changing from null can turn saving on.
                this.OnPropertyChanged("ShowCallNameAndNumberDefault");
                this.OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// Null means absent; any other value is written as is on save.
        /// </summary>
        private int? enableDialingRules = null;
        /// <summary>
        /// An integer rather than a flag; SaveFile copies the number into the Dialing section
        /// unchanged, and OpenFile takes whatever number the file holds.
        /// </summary>
        public int? EnableDialingRules
        {
            get { return enableDialingRules; }
            set
            {
                enableDialingRules = value;
                this.OnPropertyChanged("EnableDialingRules");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private int? enableTelephonySettings = null;
        /// <summary>
        /// Saved into the UISettings section as an integer, the same way EnableDialingRules is
        /// saved into Dialing.
        /// </summary>
        public int? EnableTelephonySettings
        {
            get { return enableTelephonySettings; }
            set
            {
                enableTelephonySettings = value;
                this.OnPropertyChanged("EnableTelephonySettings");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showLoginTab = null;
        /// <summary>
        /// This is the first of the tab flags that OpenFile reads from UISettings and SaveFile
        /// writes back to it; any one of them being set is enough to attach the whole UISettings
        /// section.
        /// </summary>
        public bool? ShowLoginTab
        {
            get { return showLoginTab; }
            set
            {
                showLoginTab = value;
                this.OnPropertyChanged("ShowLoginTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showMessagingTab = null;
        public bool? ShowMessagingTab
        {
            get { return showMessagingTab; }
            set
            {
                showMessagingTab = value;
                this.OnPropertyChanged("ShowMessagingTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showConferenceTab = null;
        public bool? ShowConferenceTab
        {
            get { return showConferenceTab; }
            set
            {
                showConferenceTab = value;
                this.OnPropertyChanged("ShowConferenceTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showMobileTab = null;
        public bool? ShowMobileTab
        {
            get { return showMobileTab; }
            set
            {
                showMobileTab = value;
                this.OnPropertyChanged("ShowMobileTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showIMSettingsTab = null;
        public bool? ShowIMSettingsTab
        {
            get { return showIMSettingsTab; }
            set
            {
                showIMSettingsTab = value;
                this.OnPropertyChanged("ShowIMSettingsTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showIMPreferencesTab = null;
        public bool? ShowIMPreferencesTab
        {
            get { return showIMPreferencesTab; }
            set
            {
                showIMPreferencesTab = value;
                this.OnPropertyChanged("ShowIMPreferencesTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showPresenceACLTab = null;
        public bool? ShowPresenceACLTab
        {
            get { return showPresenceACLTab; }
            set
            {
                showPresenceACLTab = value;
                this.OnPropertyChanged("ShowPresenceACLTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showSecurityTab = null;
        public bool? ShowSecurityTab
        {
            get { return showSecurityTab; }
            set
            {
                showSecurityTab = value;
                this.OnPropertyChanged("ShowSecurityTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showOutgoingCallsTab = null;
        public bool? ShowOutgoingCallsTab
        {
            get { return showOutgoingCallsTab; }
            set
            {
                showOutgoingCallsTab = value;
                this.OnPropertyChanged("ShowOutgoingCallsTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showPhoneNumbersTab = null;
        public bool? ShowPhoneNumbersTab
        {
            get { return showPhoneNumbersTab; }
            set
            {
                showPhoneNumbersTab = value;
                this.OnPropertyChanged("ShowPhoneNumbersTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showAdvancedAudioTab = null;
        /// <summary>
        /// OpenFile fills this from the file's ShowAudioTab and SaveFile writes it back to
        /// ShowAudioTab, so the two names stay paired in both directions.
        /// </summary>
        public bool? ShowAdvancedAudioTab
        {
            get { return showAdvancedAudioTab; }
            set
            {
                showAdvancedAudioTab = value;
                this.OnPropertyChanged("ShowAdvancedAudioTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showVideoTab = null;
        public bool? ShowVideoTab
        {
            get { return showVideoTab; }
            set
            {
                showVideoTab = value;
                this.OnPropertyChanged("ShowVideoTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showPublicDirectoryTab = null;
        public bool? ShowPublicDirectoryTab
        {
            get { return showPublicDirectoryTab; }
            set
            {
                showPublicDirectoryTab = value;
                this.OnPropertyChanged("ShowPublicDirectoryTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showPreferencesTab = null;
        public bool? ShowPreferencesTab
        {
            get { return showPreferencesTab; }
            set
            {
                showPreferencesTab = value;
                this.OnPropertyChanged("ShowPreferencesTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showDesktopIntegrationTab = null;
        public bool? ShowDesktopIntegrationTab
        {
            get { return showDesktopIntegrationTab; }
            set
            {
                showDesktopIntegrationTab = value;
                this.OnPropertyChanged("ShowDesktopIntegrationTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showNetworkTab = null;
        public bool? ShowNetworkTab
        {
            get { return showNetworkTab; }
            set
            {
                showNetworkTab = value;
                this.OnPropertyChanged("ShowNetworkTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showAdvancedTab = null;
        public bool? ShowAdvancedTab
        {
            get { return showAdvancedTab; }
            set
            {
                showAdvancedTab = value;
                this.OnPropertyChanged("ShowAdvancedTab");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? showEncryptionErrorMsg = null;
        /// <summary>
        /// Also read from and written to the UISettings section, alongside the tab flags.
        /// </summary>
        public bool? ShowEncryptionErrorMsg
        {
            get { return showEncryptionErrorMsg; }
            set
            {
                showEncryptionErrorMsg = value;
                this.OnPropertyChanged("ShowEncryptionErrorMsg");
                this.OnPropertyChanged("AllowSave");
            }
        }
        /// <summary>
        /// An empty string counts as unset, both for AllowSave and when saving.
        /// </summary>
        private string customField = string.Empty;
        /// <summary>
        /// The setter accepts null; AllowSave and SaveFile both test with IsNullOrEmpty, so null
        /// and an empty string behave the same.
        /// </summary>
        public string CustomField
        {
            get { return customField; }
            set
            {
                customField = value;
                this.OnPropertyChanged("CustomField");
                this.OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// Allowed idle timeout choices; the UI selects by index, so a file value outside this list
        /// falls back to index 0 (5).
        /// </summary>
        private static ObservableCollection<int> userIdleTimeoutRange = new ObservableCollection<int>
        {
            5, 10, 15, 30, 60, 90, 120
        };
        /// <summary>
        /// Returns the shared static list itself, so every instance sees the same choices. Changing
        /// its contents would also shift what the stored indices mean.
        /// </summary>
        public ObservableCollection<int> UserIdleTimeoutRange
        {
            get { return userIdleTimeoutRange; }
        }

        /// <summary>
        /// Stored as a combo index, not a flag: 0 means the idle timer is enabled, 1 means
        /// disabled, null means unset.
        /// </summary>
        private int? enableUserIdleTimer = null;
        /// <summary>
        /// OpenFile only ever stores 0 or 1 here. A binding can store any integer, and SaveFile
        /// handles values other than 0 and 1 separately.
        /// </summary>
        public int? EnableUserIdleTimer
        {
            get { return enableUserIdleTimer; }
            set
            {
                enableUserIdleTimer = value;
                // Setting the value to 0 changes EnableUserIdleTimeoutSetting from false to true;
                // without this notice the timeout picker would stay in its old state.
                this.OnPropertyChanged("EnableUserIdleTimer");
                // The timeout picker's enabled state is derived from this value, so its change
                // must be announced too.
                this.OnPropertyChanged("EnableUserIdleTimeoutSetting");
                this.OnPropertyChanged("AllowSave");
            }
        }
        /// <summary>
        /// True only when the idle timer is set and enabled (value 0); unset or disabled leaves the
        /// timeout picker off.
        /// </summary>
        public bool EnableUserIdleTimeoutSetting
        {
            // For example, 0 gives true, while 1, null, or a stray 2 all give false.
            get { return this.enableUserIdleTimer.HasValue && this.enableUserIdleTimer.Value == 0; }
        }

        /// <summary>
        /// Written on save only when EnableUserIdleTimer has a value; otherwise the selected
        /// timeout is dropped.
        /// </summary>
        private int userIdleTimeoutIndex = 0;
        /// <summary>
        /// AllowSave does not look at this index, so changing only the timeout while
        /// EnableUserIdleTimer is null leaves saving off, which matches SaveFile dropping it in
        /// that case.
        /// </summary>
        public int UserIdleTimeoutIndex
        {
            get { return userIdleTimeoutIndex; }
            set
            {
                userIdleTimeoutIndex = value;
                this.OnPropertyChanged("UserIdleTimeoutIndex");
                this.OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// Allowed adhoc polling choices; index 1 (8) is the default and is left out of the file.
        /// </summary>
        private static ObservableCollection<int> adhocPollingTimeoutRange = new ObservableCollection<int>
        {
            5, 8, 10, 15, 30, 60, 90, 120
        };
        /// <summary>
        /// Like UserIdleTimeoutRange, this is one static list shared by all instances, and indices
        /// into it are what get stored.
        /// </summary>
        public ObservableCollection<int> AdhocPollingTimeoutRange
        {
            get { return adhocPollingTimeoutRange; }
        }
        /// <summary>
        /// Starts at the default index so a fresh document saves no polling timeout.
        /// </summary>
        private int adhocPollingTimeoutIndex = defaultAdhocValueIndex;
        /// <summary>
        /// On save the index becomes the value at that position. For example, index 0 writes 5,
        /// index 4 writes 30, and index 1 writes nothing because it is the default.
        /// </summary>
        public int AdhocPollingTimeoutIndex
        {
            get { return adhocPollingTimeoutIndex; }
            set
            {
                adhocPollingTimeoutIndex = value;
                this.OnPropertyChanged("AdhocPollingTimeoutIndex");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? dndSacLink = null;
        /// <summary>
        /// Read from and written to the IMPresence section; null keeps it out of that section.
        /// </summary>
        public bool? DNDSACLink
        {
            get { return dndSacLink; }
            set
            {
                dndSacLink = value;
                this.OnPropertyChanged("DNDSACLink");
                this.OnPropertyChanged("AllowSave");
            }
        }
        private bool? allowDndSacLinkChange = null;
        /// <summary>
        /// Same handling as DNDSACLink: its Specified flag is set on save only when it has a value.
        /// </summary>
        public bool? AllowDNDSACLinkChange
        {
            get { return allowDndSacLinkChange; }
            set
            {
                allowDndSacLinkChange = value;
                this.OnPropertyChanged("AllowDNDSACLinkChange");
                this.OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// Set by OpenFile and cleared by SaveFile; once a file is loaded, saving stays allowed
        /// even if nothing else is set.
        /// </summary>
        private bool isCustomezeLoaded = false;

        /// <summary>
        /// Has no initializer, so like the other nullable settings it starts as null and counts as
        /// unset.
        /// </summary>
        private bool? showTeamCallAlert;
        /// <summary>
        /// Team Calls Feature toggle for Customize.xml
        /// </summary>
        public bool? ShowTeamCallAlert
        {
            get { return showTeamCallAlert; }
            set
            {
                showTeamCallAlert = value;
                OnPropertyChanged("ShowTeamCallAlert");
                OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// Also starts as null; OpenFile fills it only when the file marks it as specified.
        /// </summary>
        private bool? showTeamCallCallerInfo;
        /// <summary>
        /// Team Calls Caller ID Feature toggle for Customize.xml
        /// </summary>
        public bool? ShowTeamCallCallerInfo
        {
            get { return showTeamCallCallerInfo; }
            set
            {
                showTeamCallCallerInfo = value;
                OnPropertyChanged("ShowTeamCallCallerInfo");
                OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// Saving is refused only when nothing would be written and no file has been loaded; any
        /// single set value enables it.
        /// </summary>
        public override bool AllowSave
        {
            get
            {
                // The adhoc clause is true only when the index is still the default and no file is
                // loaded. Example: on a fresh instance, selecting index 0 makes that clause false,
                // so saving is allowed; after OpenFile, the loaded flag keeps saving allowed even
                // if every value is null.
                if (!showCallNameAndNumberDefault.HasValue
                    && !enableDialingRules.HasValue
                    && !enableTelephonySettings.HasValue
                    && !showLoginTab.HasValue
                    && !showMessagingTab.HasValue
                    && !showConferenceTab.HasValue
                    && !showMobileTab.HasValue
                    && !showIMSettingsTab.HasValue
                    && !showIMPreferencesTab.HasValue
                    && !showPresenceACLTab.HasValue
                    && !showSecurityTab.HasValue
                    && !showOutgoingCallsTab.HasValue
                    && !showPhoneNumbersTab.HasValue
                    && !showAdvancedAudioTab.HasValue
                    && !showVideoTab.HasValue
                    && !showPublicDirectoryTab.HasValue
                    && !showPreferencesTab.HasValue
                    && !showDesktopIntegrationTab.HasValue
                    && !showNetworkTab.HasValue
                    && !showAdvancedTab.HasValue
                    && string.IsNullOrEmpty(customField)
                    && !showEncryptionErrorMsg.HasValue
                    && !enableUserIdleTimer.HasValue
                    && (defaultAdhocValueIndex == adhocPollingTimeoutIndex && !isCustomezeLoaded)
                    && !dndSacLink.HasValue
                    && !allowDndSacLinkChange.HasValue
                    && !showTeamCallAlert.HasValue
                    && !showTeamCallCallerInfo.HasValue
                    )
                {
                    // An empty document is all that could be written here, so saving is refused.
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Created by the field initializer before either constructor body runs, and replaced only
        /// by the constructor that takes an IConfigDoc.
        /// </summary>
        IConfigDoc configDoc = new ConfigDoc();

        /// <summary>
        /// Copies only the values the file marks as specified; anything missing keeps its current
        /// value instead of being reset.
        /// </summary>
        public override void OpenFile()
        {
            // The same name, with null as the third argument, is passed to Save in SaveFile. The
            // explicit cast passes a null result through unchanged, but a non-null object of
            // another type throws InvalidCastException.
            var document = (dorlanix.Config.Customize)this.configDoc.Load(typeof(dorlanix.Config.Customize), fileName, null);
            // A null result from the loader leaves every setting untouched and the loaded flag
            // false.
            if (document == null)
                return;

            // Set before the values are applied so AllowSave already sees a loaded file while they
            // change.
            this.isCustomezeLoaded = true;
            // Each section may be missing from the file, so every section is null-checked before
            // its Specified flags are read. A Specified flag separates an absent value from one
            // explicitly set to false or 0.
            if(document.CallLog != null)
            {
                if(document.CallLog.ShowCallNameAndNumberDefaultSpecified)
                    this.ShowCallNameAndNumberDefault = document.CallLog.ShowCallNameAndNumberDefault;
            }
            if (document.Dialing != null)
            {
                if(document.Dialing.EnableDialingRulesSpecified)
                    this.EnableDialingRules = document.Dialing.EnableDialingRules;
            }
            // Assigning through the properties rather than the fields raises a change notice for
            // each loaded value, so the bound controls refresh as the file is applied.
            if (document.UISettings != null)
            {
                if(document.UISettings.EnableTelephonySettingsSpecified)
                    this.EnableTelephonySettings = document.UISettings.EnableTelephonySettings;
                if (document.UISettings.ShowLoginTabSpecified)
                    this.ShowLoginTab = document.UISettings.ShowLoginTab;
                if(document.UISettings.ShowMessagingTabSpecified)
                    this.ShowMessagingTab = document.UISettings.ShowMessagingTab;
                if(document.UISettings.ShowConferenceTabSpecified)
                    this.ShowConferenceTab = document.UISettings.ShowConferenceTab;
                if(document.UISettings.ShowMobileTabSpecified)
                    this.ShowMobileTab = document.UISettings.ShowMobileTab;
                if(document.UISettings.ShowIMSettingsTabSpecified)
                    this.ShowIMSettingsTab = document.UISettings.ShowIMSettingsTab;
                if(document.UISettings.ShowIMPreferencesTabSpecified)
                    this.ShowIMPreferencesTab = document.UISettings.ShowIMPreferencesTab;
                if(document.UISettings.ShowPresenceACLTabSpecified)
                    this.ShowPresenceACLTab = document.UISettings.ShowPresenceACLTab;
                if(document.UISettings.ShowSecurityTabSpecified)
                    this.ShowSecurityTab = document.UISettings.ShowSecurityTab;
                if(document.UISettings.ShowOutgoingCallsTabSpecified)
                    this.ShowOutgoingCallsTab = document.UISettings.ShowOutgoingCallsTab;
                if(document.UISettings.ShowPhoneNumbersTabSpecified)
                    this.ShowPhoneNumbersTab = document.UISettings.ShowPhoneNumbersTab;
                // The file's audio tab setting maps to the advanced audio tab property.
                if(document.UISettings.ShowAudioTabSpecified)
                    this.ShowAdvancedAudioTab = document.UISettings.ShowAudioTab;
                if(document.UISettings.ShowVideoTabSpecified)
                    this.ShowVideoTab = document.UISettings.ShowVideoTab;
                if(document.UISettings.ShowPublicDirectoryTabSpecified)
                    this.ShowPublicDirectoryTab = document.UISettings.ShowPublicDirectoryTab;
                if(document.UISettings.ShowPreferencesTabSpecified)
                    this.ShowPreferencesTab = document.UISettings.ShowPreferencesTab;
                if(document.UISettings.ShowDesktopIntegrationTabSpecified)
                    this.ShowDesktopIntegrationTab = document.UISettings.ShowDesktopIntegrationTab;
                if(document.UISettings.ShowNetworkTabSpecified)
                    this.ShowNetworkTab = document.UISettings.ShowNetworkTab;
                if(document.UISettings.ShowAdvancedTabSpecified)
                    this.ShowAdvancedTab = document.UISettings.ShowAdvancedTab;
                if (document.UISettings.ShowEncryptionErrorMsgSpecified)
                    this.ShowEncryptionErrorMsg = document.UISettings.ShowEncryptionErrorMsg;
                // The team call flags are read like the tab flags, so a file without them leaves
                // the current values in place.
                if (document.UISettings.ShowTeamCallAlertSpecified)
                    this.ShowTeamCallAlert = document.UISettings.ShowTeamCallAlert;
                if (document.UISettings.ShowTeamCallCallerInfoSpecified)
                    this.ShowTeamCallCallerInfo = document.UISettings.ShowTeamCallCallerInfo;
            }
            if (document.Directory != null)
            {
                // An empty or missing custom field in the file keeps the current value, so loading
                // cannot clear a value already entered.
                if(!string.IsNullOrEmpty(document.Directory.CustomField))
                    this.CustomField = document.Directory.CustomField;
            }
            // All the presence and idle-timer settings come from this one section; if it is
            // missing, the adhoc polling index also keeps its current value instead of being
            // reset.
            if (document.IMPresence != null)
            {
                // A true flag maps to index 0 and false to index 1, the reverse of the usual
                // boolean order.
                if (document.IMPresence.EnableUserIdleTimerSpecified)
                    this.EnableUserIdleTimer = (document.IMPresence.EnableUserIdleTimer == true) ? 0 : 1;
                // Example: a file timeout of 30 selects index 3, while 45 is not in the list and
                // selects index 0.
                if (document.IMPresence.UserIdleTimeoutSpecified)
                {
                    // A timeout that is not in the range selects index 0 (5) rather than keeping
                    // the old selection.
                    if (userIdleTimeoutRange.Contains(document.IMPresence.UserIdleTimeout))
                    {
                        // IndexOf gives the first match, and each value appears only once in the
                        // range list.
                        this.UserIdleTimeoutIndex = userIdleTimeoutRange.IndexOf(document.IMPresence.UserIdleTimeout);
                    }
                    else
                    {
                        this.UserIdleTimeoutIndex = 0;
                    }
                }
                // Copied through the property, so AllowSave is re-announced as well.
                if (document.IMPresence.DNDSACLinkSpecified)
                    this.DNDSACLink = document.IMPresence.DNDSACLink;
                if (document.IMPresence.AllowDNDSACLinkChangeSpecified)
                    this.AllowDNDSACLinkChange = document.IMPresence.AllowDNDSACLinkChange;

                // The polling timeout has no specified check; a missing or unlisted value resets
                // the selection to the default index.
                if (adhocPollingTimeoutRange.Contains(document.IMPresence.AdhocPollingTimeout))
                {
                    // Example: a file value of 60 selects index 5. A file value of 8 selects index
                    // 1, the default, so the next save leaves the polling timeout out again.
                    this.AdhocPollingTimeoutIndex = adhocPollingTimeoutRange.IndexOf(document.IMPresence.AdhocPollingTimeout);
                }
                else
                {
                    this.AdhocPollingTimeoutIndex = defaultAdhocValueIndex;
                }
            }
        }

        /// <summary>
        /// Builds a new document holding only set values; a section is attached only when at least
        /// one of its fields is set.
        /// </summary>
        public override void SaveFile()
        {
            // The document is built only from this view model's fields, not from the object
            // OpenFile loaded, and every section starts out null.
            var document = new dorlanix.Config.Customize();
            // A section object is created only when its single field has a value, so CallLog and
            // Dialing are either complete or missing.
            if (this.showCallNameAndNumberDefault.HasValue)
            {
                var callLog = new dorlanix.Config.CallLogSettings();
                callLog.ShowCallNameAndNumberDefaultSpecified = true;
                callLog.ShowCallNameAndNumberDefault = this.showCallNameAndNumberDefault.Value;
                document.CallLog = callLog;
            }
            if (this.enableDialingRules.HasValue)
            {
                var dialing = new dorlanix.Config.DialingSettings();
                dialing.EnableDialingRulesSpecified = true;
                dialing.EnableDialingRules = this.enableDialingRules.Value;
                document.Dialing = dialing;
            }

            // Filled unconditionally but only attached when at least one tab or UI flag was set.
            var uiSettings = new GeneralUISettings();
            var bSaveUiSettings = false;
            // The cast does nothing, since the value is already an int; the number is written
            // exactly as it was entered or loaded.
            if (this.enableTelephonySettings.HasValue)
            {
                uiSettings.EnableTelephonySettingsSpecified = true;
                uiSettings.EnableTelephonySettings = (int)this.enableTelephonySettings.Value;
                bSaveUiSettings = true;
            }
            if (this.showLoginTab.HasValue)
            {
                uiSettings.ShowLoginTabSpecified = true;
                uiSettings.ShowLoginTab = this.showLoginTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showMessagingTab.HasValue)
            {
                uiSettings.ShowMessagingTabSpecified = true;
                uiSettings.ShowMessagingTab = this.showMessagingTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showConferenceTab.HasValue)
            {
                uiSettings.ShowConferenceTabSpecified = true;
                uiSettings.ShowConferenceTab = this.showConferenceTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showMobileTab.HasValue)
            {
                uiSettings.ShowMobileTabSpecified = true;
                uiSettings.ShowMobileTab = this.showMobileTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showIMSettingsTab.HasValue)
            {
                uiSettings.ShowIMSettingsTabSpecified = true;
                uiSettings.ShowIMSettingsTab = this.showIMSettingsTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showIMPreferencesTab.HasValue)
            {
                uiSettings.ShowIMPreferencesTabSpecified = true;
                uiSettings.ShowIMPreferencesTab = this.showIMPreferencesTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showPresenceACLTab.HasValue)
            {
                uiSettings.ShowPresenceACLTabSpecified = true;
                uiSettings.ShowPresenceACLTab = this.showPresenceACLTab.Value;
                bSaveUiSettings = true;
            }
            // Reads through the property getter rather than the field; the getter returns the
            // field, so the result is the same.
            if (this.ShowSecurityTab.HasValue)
            {
                uiSettings.ShowSecurityTabSpecified = true;
                uiSettings.ShowSecurityTab = this.ShowSecurityTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showOutgoingCallsTab.HasValue)
            {
                uiSettings.ShowOutgoingCallsTabSpecified = true;
                uiSettings.ShowOutgoingCallsTab = this.showOutgoingCallsTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showPhoneNumbersTab.HasValue)
            {
                uiSettings.ShowPhoneNumbersTabSpecified = true;
                uiSettings.ShowPhoneNumbersTab = this.showPhoneNumbersTab.Value;
                bSaveUiSettings = true;
            }
            // The advanced audio tab value is written to the file's ShowAudioTab, which is the
            // member OpenFile reads it from.
            if (this.showAdvancedAudioTab.HasValue)
            {
                uiSettings.ShowAudioTabSpecified = true;
                uiSettings.ShowAudioTab = this.showAdvancedAudioTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showVideoTab.HasValue)
            {
                uiSettings.ShowVideoTabSpecified = true;
                uiSettings.ShowVideoTab = this.showVideoTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showPublicDirectoryTab.HasValue)
            {
                uiSettings.ShowPublicDirectoryTabSpecified = true;
                uiSettings.ShowPublicDirectoryTab = this.showPublicDirectoryTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showPreferencesTab.HasValue)
            {
                uiSettings.ShowPreferencesTabSpecified = true;
                uiSettings.ShowPreferencesTab = this.showPreferencesTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showDesktopIntegrationTab.HasValue)
            {
                uiSettings.ShowDesktopIntegrationTabSpecified = true;
                uiSettings.ShowDesktopIntegrationTab = this.showDesktopIntegrationTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showNetworkTab.HasValue)
            {
                uiSettings.ShowNetworkTabSpecified = true;
                uiSettings.ShowNetworkTab = this.showNetworkTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showAdvancedTab.HasValue)
            {
                uiSettings.ShowAdvancedTabSpecified = true;
                uiSettings.ShowAdvancedTab = this.showAdvancedTab.Value;
                bSaveUiSettings = true;
            }
            if (this.showEncryptionErrorMsg.HasValue)
            {
                uiSettings.ShowEncryptionErrorMsgSpecified = true;
                uiSettings.ShowEncryptionErrorMsg = this.showEncryptionErrorMsg.Value;
                bSaveUiSettings = true;
            }
            if (this.showTeamCallAlert.HasValue)
            {
                uiSettings.ShowTeamCallAlertSpecified = true;
                uiSettings.ShowTeamCallAlert = this.showTeamCallAlert.Value;
                bSaveUiSettings = true;
            }
            if (this.showTeamCallCallerInfo.HasValue)
            {
                uiSettings.ShowTeamCallCallerInfoSpecified = true;
                uiSettings.ShowTeamCallCallerInfo = this.showTeamCallCallerInfo.Value;
                bSaveUiSettings = true;
            }
            // Without this flag, an empty UISettings object would be attached even when no UI
            // value is set.
            if (bSaveUiSettings)
            {
                document.UISettings = uiSettings;
            }

            // The Directory section is written only for a non-empty value, matching how OpenFile
            // skips empty values.
            if (!string.IsNullOrEmpty(this.customField))
            {
                var directory = new dorlanix.Config.DirectorySettings();
                directory.CustomField = this.customField;
                document.Directory = directory;
            }
            var imPresence = new IMPresenceSettings();
            var bSaveImPresenceSettings = false;
            // The timeout is written only together with the timer setting. Example:
            // EnableUserIdleTimer 1 with index 2 writes the flag as false and the timeout as 15.
            if (this.enableUserIdleTimer.HasValue)
            {
                // Values other than 0 or 1 skip the flag but still save the timeout below.
                if (this.enableUserIdleTimer.Value == 0 || this.enableUserIdleTimer.Value == 1) // Only save it if it has a valid val (that's why its not Else)
                {
                    imPresence.EnableUserIdleTimerSpecified = true;
                    // This reverses OpenFile's mapping: 0 goes back to true and 1 to false.
                    imPresence.EnableUserIdleTimer = this.enableUserIdleTimer.Value == 0 ? true : false;
                }
                imPresence.UserIdleTimeoutSpecified = true;
                // An index outside the range yields 0 through ElementAtOrDefault rather than
                // throwing.
                imPresence.UserIdleTimeout = userIdleTimeoutRange.ElementAtOrDefault(this.userIdleTimeoutIndex);
                bSaveImPresenceSettings = true;
            }
            // Each remaining IMPresence value follows the same pattern: it sets its Specified
            // flag, copies the value, and marks the section to be attached.
            if (this.dndSacLink.HasValue)
            {
                imPresence.DNDSACLinkSpecified = true;
                imPresence.DNDSACLink = this.dndSacLink.Value;
                bSaveImPresenceSettings = true;
            }
            if (this.allowDndSacLinkChange.HasValue)
            {
                imPresence.AllowDNDSACLinkChangeSpecified = true;
                imPresence.AllowDNDSACLinkChange = this.allowDndSacLinkChange.Value;
                bSaveImPresenceSettings = true;
            }

            // The polling timeout is saved only when it differs from the default index; choosing 8
            // explicitly leaves it out.
            if (defaultAdhocValueIndex != this.adhocPollingTimeoutIndex)
            {
                imPresence.AdhocPollingTimeoutSpecified = true;
                // An out-of-range index writes 0 instead of throwing.
                imPresence.AdhocPollingTimeout = adhocPollingTimeoutRange.ElementAtOrDefault(this.adhocPollingTimeoutIndex);
                bSaveImPresenceSettings = true;
            }
            // The IMPresence section is attached only if the idle timer, either DND value, or a
            // non-default polling index was set.
            if (bSaveImPresenceSettings)
            {
                document.IMPresence = imPresence;
            }
            // The document is passed along with its type and the same name used by OpenFile, so a
            // later OpenFile reads back what was written here.
            this.configDoc.Save(document, typeof(dorlanix.Config.Customize), fileName, null);
            // Cleared after saving so AllowSave falls back to reflecting only the values that are
            // set.
            this.isCustomezeLoaded = false;
        }

    }
}
