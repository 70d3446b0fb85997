/*
 * Holds install settings for a view as nullable values, where null means the setting is not in the
 * file and is left out when saving. OpenFile asks the config document for an InstallConfig and
 * copies each element whose Specified flag is set (or whose string is non-empty) into the matching
 * property or field, then raises AllowEdit. SaveFile builds a fresh InstallConfig, setting a value
 * and its Specified flag only for non-null fields, and hands it to the document's Save. Most
 * setters also raise AllowSave so a bound save command asks again whether it can run. The document
 * is a ConfigDoc, which shows file dialogs, unless another one is passed to the constructor.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.ObjectModel;
using System.Linq;

namespace sydelor.ViewModel
{
    public class UserControlFeaturesViewModel : ConfigViewModelBase
    {
        /// <summary>
        /// Default file name offered by both dialogs; ConfigDoc's save dialog adds .xml as the
        /// default extension, and both dialogs filter on *.xml.
        /// </summary>
        private const string fileName = "InstallConfig";

        /// <summary>
        /// Keeps the ConfigDoc created by the configDoc field initializer.
        /// </summary>
        public UserControlFeaturesViewModel()
        { }

        /// <summary>
        /// Reads and writes through the given document instead of the file dialogs.
        /// </summary>
        public UserControlFeaturesViewModel(Config.IConfigDoc configDoc)
        {
            // Field initializers run before this body, so the ConfigDoc created there is replaced
            // by the given document; a null argument leaves configDoc null, and OpenFile and
            // SaveFile then throw NullReferenceException when they call it.
            this.configDoc = configDoc;
        }

        /// <summary>
        /// SignalProtocol is one of the seven fields AllowSave reads, so a change here can flip the
        /// save command's state.
        /// </summary>
        public int? SignalProtocol
        {
            get { return signalProtocol; }
            set
            {
                signalProtocol = value;
                OnPropertyChanged("SignalProtocol");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? EnableVideo
        {
            get { return enableVideo; }
            set
            {
                enableVideo = value;
                OnPropertyChanged("EnableVideo");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? EnableOneXPortal
        {
            get { return enableOneXPortal; }
            set
            {
                enableOneXPortal = value;
                OnPropertyChanged("EnableOneXPortal");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? EnableCCEIntegration
        {
            get { return enableCCEIntegration; }
            set
            {
                enableCCEIntegration = value;
                OnPropertyChanged("EnableCCEIntegration");
                OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// The setter raises AllowSave, which does not read this field, but not AllowEdit, which
        /// does; AllowEdit is raised at the end of OpenFile.
        /// </summary>
        public int? DscpForVideo
        {
            get { return dscpForVideo; }
            set
            {
                dscpForVideo = value;
                OnPropertyChanged("DscpForVideo");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? BypassSetupWizard
        {
            get { return bypassSetupWizard; }
            set
            {
                bypassSetupWizard = value;
                OnPropertyChanged("BypassSetupWizard");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? EnablePresenceForSearchResult
        {
            get { return enablePresenceForSearchResult; }
            set
            {
                enablePresenceForSearchResult = value;
                OnPropertyChanged("EnablePresenceForSearchResult");
                OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// True only when isUpgrade, citrixMode and dscpForVideo are non-null and cultureName is
        /// non-empty. isUpgrade and citrixMode have no setters and change only in OpenFile, so a
        /// new instance reports false until a file with IsUpgrade, CitrixMode and DscpForVideo is
        /// loaded; cultureName already starts as en-US.
        /// </summary>
        public bool AllowEdit
        {
            get
            {
                // Check if the configurable settings have any nulls
                if (isUpgrade == null 
                    || citrixMode == null
                    || string.IsNullOrEmpty(cultureName) 
                    || dscpForVideo == null)
                    return false;

                return true;
            }
        }

        public bool? PrivateCalls
        {
            get { return privateCalls; }
            set
            {
                privateCalls = value;
                OnPropertyChanged("PrivateCalls");
                OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// Unlike most setters this does not raise AllowSave, and enableFileTransfer is not one of
        /// the fields AllowSave reads.
        /// </summary>
        public bool? EnableFileTransfer
        {
            get { return enableFileTransfer; }
            set
            {
                enableFileTransfer = value;
                OnPropertyChanged("EnableFileTransfer");
            }
        }

        public bool? AuraOnlyEnvironment
        {
            get { return auraOnlyEnvironment; }
            set
            {
                auraOnlyEnvironment = value;
                OnPropertyChanged("AuraOnlyEnvironment");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? EnableOutlookPresenceForNonFav
        {
            get { return enableOutlookPresenceForNonFav; }
            set
            {
                enableOutlookPresenceForNonFav = value;
                OnPropertyChanged("EnableOutlookPresenceForNonFav");
                OnPropertyChanged("AllowSave");
            }
        }

        public string AttributeName
        {
            get { return attributeName; }
            set
            {
                attributeName = value;
                OnPropertyChanged("AttributeName");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? EnableOutlookNameLookup
        {
            get { return enableOutlookNameLookup; }
            set
            {
                enableOutlookNameLookup = value;
                OnPropertyChanged("EnableOutlookNameLookup");
                OnPropertyChanged("AllowSave");
            }
        }

        public dorlanix.Config.CheckingType? EnableRevocationChecking
        {
            get { return enableRevocationChecking; }
            set
            {
                enableRevocationChecking = value;
                OnPropertyChanged("EnableRevocationChecking");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? EnableHostnameValidation
        {
            get { return enableHostnameValidation; }
            set
            {
                enableHostnameValidation = value;
                OnPropertyChanged("EnableHostnameValidation");
                OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// Fixed list of the values 4 through 10 with no setter; MinDigitsToMatchIndex is a
        /// position in this list, not a digit count.
        /// </summary>
        public ObservableCollection<int> MinimumDigitsToMatchRange
        {
            get { return minimumDigitsToMatchRange; }
        }

        /// <summary>
        /// Position in MinimumDigitsToMatchRange, for example 3 selects 7. Nothing here checks the
        /// range; SaveFile reads it through ElementAtOrDefault.
        /// </summary>
        public int MinDigitsToMatchIndex
        {
            get { return minDigitsToMatchIndex; }
            set
            {
                minDigitsToMatchIndex = value;
                OnPropertyChanged("MinDigitsToMatchIndex");
                OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// The four SMS and fax setters raise only their own name, not AllowSave, and OpenFile and
        /// SaveFile copy these strings with no check.
        /// </summary>
        public string SmsGateway
        {
            get { return smsGateway;  }
            set
            {
                smsGateway = value;
                OnPropertyChanged("SmsGateway");
            }
        }

        public string SmsPrefix
        {
            get { return smsPrefix; }
            set
            {
                smsPrefix = value;
                OnPropertyChanged("SmsPrefix");
            }
        }

        public string FaxGateway
        {
            get { return faxGateway; }
            set
            {
                faxGateway = value;
                OnPropertyChanged("FaxGateway");
            }
        }

        public string FaxPrefix
        {
            get { return faxPrefix; }
            set
            {
                faxPrefix = value;
                OnPropertyChanged("FaxPrefix");
            }
        }

        /// <summary>
        /// False only when all seven listed fields are null; setting any one of them makes it true.
        /// Other settings are not read, so a model where only DscpForVideo or
        /// EnableOutlookNameLookup is set still reports false.
        /// </summary>
        public override bool AllowSave
        {
            get
            {
                if(signalProtocol == null
                    && enableVideo == null
                    && enableOneXPortal == null
                    && enableCCEIntegration == null
                    && privateCalls == null
                    && bypassSetupWizard == null
                    && auraOnlyEnvironment == null)
                    return false;

                return true;
            }
        }

        #region Methods

        /// <summary>
        /// Overrides base class
        /// </summary>
        public override void OpenFile()
        {
            // Passes a null owner to the dialog. With ConfigDoc, a cancelled dialog, a missing
            // file or any deserialization error all return null, and the check below then leaves
            // every value as it was.
            dorlanix.Config.InstallConfig installConfig = (dorlanix.Config.InstallConfig) configDoc.Load(typeof(dorlanix.Config.InstallConfig), fileName, null);

            // If null return
            if (installConfig == null)
                return;

            // Each element is copied only when its Specified flag is set, which XmlSerializer does
            // when the element is in the file; absent elements keep the current value, so a load
            // merges into the existing settings rather than resetting them.
            if (installConfig.SignalProtocolSpecified)
                SignalProtocol = installConfig.SignalProtocol;

            if (installConfig.EnableVideoSpecified)
                EnableVideo = installConfig.EnableVideo;

            if (installConfig.EnableOneXPortalSpecified)
                EnableOneXPortal = installConfig.EnableOneXPortal;

            if (installConfig.EnableCCEIntegrationSpecified)
                EnableCCEIntegration = installConfig.EnableCCEIntegration;

            // isUpgrade, citrixMode and cultureName have no property and are written straight to
            // fields, so nothing is notified for them until AllowEdit is raised at the end.
            if (installConfig.IsUpgradeSpecified)
                isUpgrade = installConfig.IsUpgrade;

            if (installConfig.CitrixModeSpecified)
                citrixMode = installConfig.CitrixMode;

            // An empty or missing CultureName keeps the current culture, which starts as en-US.
            if (!string.IsNullOrEmpty(installConfig.CultureName))
                cultureName = installConfig.CultureName;

            // This is copied only when DscpForVideoSpecified is set. An absent element
            // therefore leaves the current value, usually null.
            if (installConfig.DscpForVideoSpecified)
                DscpForVideo = installConfig.DscpForVideo;

            if (installConfig.BypassSetupWizardSpecified)
                BypassSetupWizard = installConfig.BypassSetupWizard;

            if (installConfig.EnablePresenceForSearchResultSpecified)
                EnablePresenceForSearchResult = installConfig.EnablePresenceForSearchResult;

            if (installConfig.EnablePrivateCallsSpecified)
                PrivateCalls = installConfig.EnablePrivateCalls;

            if (installConfig.AuraOnlyEnvironmentSpecified)
                AuraOnlyEnvironment = installConfig.AuraOnlyEnvironment;

            // A missing AttributeName keeps the current one, which starts as extensionAttribute14.
            if (!string.IsNullOrEmpty(installConfig.AttributeName))
                AttributeName = installConfig.AttributeName;

            if (installConfig.EnableFileTransferSpecified)
                EnableFileTransfer = installConfig.EnableFileTransfer;

            // maxTrustCerts has no property; its value only passes from a loaded file to the next
            // save.
            if (installConfig.MaxTrustCertsSpecified)
                maxTrustCerts = installConfig.MaxTrustCerts;

            if (installConfig.EnableOutlookNameLookupSpecified)
                EnableOutlookNameLookup = installConfig.EnableOutlookNameLookup;

            if (installConfig.EnableRevocationCheckingSpecified)
                EnableRevocationChecking = installConfig.EnableRevocationChecking;

            // Maps the stored digit count to its position in the list. For example 7 gives index
            // 3, while 12 or 2 is not in the list and falls back to index 6, which is 10.
            if (installConfig.OutlookMinDigitMatchSpecified)
            {
                // Range was found
                if (minimumDigitsToMatchRange.Contains(installConfig.OutlookMinDigitMatch))
                    MinDigitsToMatchIndex = minimumDigitsToMatchRange.IndexOf(
                        installConfig.OutlookMinDigitMatch);
                // A digit outside of the default range was obtained
                else
                    MinDigitsToMatchIndex = 6; // default
            }

            if (installConfig.EnableOutlookPresenceForNonFavSpecified)
                EnableOutlookPresenceForNonFav = installConfig.EnableOutlookPresenceForNonFav;

            if (installConfig.EnableHostnameValidationSpecified)
                EnableHostnameValidation = installConfig.EnableHostnameValidation;

            // Always update all of these strings
            SmsGateway = installConfig.SmsGateway;
            // These are assigned even when the file lacks the element; XmlSerializer then leaves
            // the property null, so the current value becomes null instead of being kept.
            SmsPrefix = installConfig.SmsPrefix;
            FaxGateway = installConfig.FaxGateway;
            FaxPrefix = installConfig.FaxPrefix;

            // Raised once here because isUpgrade, citrixMode and cultureName were set without
            // notification and the DscpForVideo setter does not raise it.
            OnPropertyChanged("AllowEdit");
        }

        /// <summary>
        /// Overrides base class
        /// </summary>
        public override void SaveFile()
        {
            // A new InstallConfig starts with every Specified flag false, and XmlSerializer writes
            // a flagged element only when its Specified flag is true, so every null field below is
            // left out of the file. With ConfigDoc, cancelling the save dialog writes nothing and
            // a write error is shown in a message box.
            dorlanix.Config.InstallConfig installConfig = new dorlanix.Config.InstallConfig();

            if (signalProtocol != null)
            {
                installConfig.SignalProtocolSpecified = true;
                // The explicit conversion from int? is reached only after the null check, so it
                // cannot throw.
                installConfig.SignalProtocol = (int)signalProtocol;
            }

            if (enableVideo != null)
            {
                installConfig.EnableVideoSpecified = true;
                installConfig.EnableVideo = (bool) enableVideo;
            }

            if (enableOneXPortal != null)
            {
                installConfig.EnableOneXPortalSpecified = true;
                installConfig.EnableOneXPortal = (bool) enableOneXPortal;
            }

            if(enableCCEIntegration != null)
            {
                installConfig.EnableCCEIntegrationSpecified = true;
                installConfig.EnableCCEIntegration = (bool) enableCCEIntegration;
            }

            if(isUpgrade != null)
            {
	            installConfig.IsUpgradeSpecified = true;
                installConfig.IsUpgrade = (bool) isUpgrade;
            }

            if(citrixMode != null)
            {
                installConfig.CitrixModeSpecified = true;
                installConfig.CitrixMode = (bool) citrixMode;
            }

            // CultureName and AttributeName have no Specified flag; leaving the string null keeps
            // the element out of the output.
            if(!string.IsNullOrEmpty(cultureName))
                installConfig.CultureName = cultureName;

            if(dscpForVideo != null)
            {
                installConfig.DscpForVideoSpecified = true;
                installConfig.DscpForVideo = (int) dscpForVideo;
            }

            if (bypassSetupWizard != null)
            {
                installConfig.BypassSetupWizardSpecified = true;
                installConfig.BypassSetupWizard = (bool)bypassSetupWizard;
            }

            if (enablePresenceForSearchResult != null)
            {
                installConfig.EnablePresenceForSearchResultSpecified = true;
                installConfig.EnablePresenceForSearchResult = (bool)enablePresenceForSearchResult;
            }

            if (privateCalls != null)
            {
                installConfig.EnablePrivateCallsSpecified = true;
                installConfig.EnablePrivateCalls = (bool) privateCalls;
            }

            if (enableFileTransfer != null)
            {
                installConfig.EnableFileTransferSpecified = true;
                installConfig.EnableFileTransfer = (bool) enableFileTransfer;
            }

            if (auraOnlyEnvironment != null)
            {
                installConfig.AuraOnlyEnvironmentSpecified = true;
                installConfig.AuraOnlyEnvironment = (bool) auraOnlyEnvironment;
            }

            if (!string.IsNullOrEmpty(attributeName))
                installConfig.AttributeName = attributeName;

            if (maxTrustCerts != null)
            {
                installConfig.MaxTrustCertsSpecified = true;
                installConfig.MaxTrustCerts = (int)maxTrustCerts;
            }

            if(enableOutlookNameLookup != null)
            {
                installConfig.EnableOutlookNameLookupSpecified = true;
                installConfig.EnableOutlookNameLookup = (bool) enableOutlookNameLookup;

                // OutlookMinDigitMatch is written only when name lookup is true; when lookup is
                // false the digit setting is dropped, even if a loaded file had one.
                if((bool) enableOutlookNameLookup)
                {
                    installConfig.OutlookMinDigitMatchSpecified = true;
                    // ElementAtOrDefault returns 0 instead of throwing for an index outside 0 to
                    // 6. For example index 6 writes 10, and index -1 writes 0.
                    installConfig.OutlookMinDigitMatch = minimumDigitsToMatchRange.ElementAtOrDefault(
                        minDigitsToMatchIndex);
                }
            }

            if(enableRevocationChecking != null)
            {
                installConfig.EnableRevocationCheckingSpecified = true;
                installConfig.EnableRevocationChecking = (dorlanix.Config.CheckingType)enableRevocationChecking;
            }

            if(enableOutlookPresenceForNonFav != null)
            {
                installConfig.EnableOutlookPresenceForNonFavSpecified = true;
                installConfig.EnableOutlookPresenceForNonFav = (bool) enableOutlookPresenceForNonFav;
            }

            if(enableHostnameValidation != null)
            {
                installConfig.EnableHostnameValidationSpecified = true;
                installConfig.EnableHostnameValidation = (bool) enableHostnameValidation;
            }

            // Always save these sms and fax configs
            installConfig.SmsGateway = smsGateway;
            // Unlike the settings above, these are copied even when empty; an empty string is
            // written as an empty element, while a null left by OpenFile makes XmlSerializer omit
            // the element.
            installConfig.SmsPrefix = smsPrefix;
            installConfig.FaxGateway = faxGateway;
            installConfig.FaxPrefix = faxPrefix;

            // Save the config
            configDoc.Save(installConfig, typeof(dorlanix.Config.InstallConfig), fileName, null);
        }

        #endregion

        #region Members

        /// <summary>
        /// With no access modifier these two fields are private. In every nullable field, null
        /// means not set: the setting is left out on save.
        /// </summary>
        int? signalProtocol = null;
        dorlanix.Config.CheckingType? enableRevocationChecking = null;
        private bool? enableVideo = null;
        private bool? enableOneXPortal = null;
        private bool? enableCCEIntegration = null;
        private bool? isUpgrade = null;
        private bool? citrixMode = null;
        /// <summary>
        /// Starts as en-US, so this part of AllowEdit's check already holds before any file is
        /// loaded.
        /// </summary>
        private string cultureName = "en-US";
        private int? dscpForVideo = null;
        private bool? enablePresenceForSearchResult = null;
        private bool? enableFileTransfer = null;
        private bool? bypassSetupWizard = null;
        private bool? enableOutlookPresenceForNonFav = null;
        private bool? privateCalls;
        private bool? auraOnlyEnvironment;
        /// <summary>
        /// Written on save unless set to an empty string.
        /// </summary>
        private string attributeName = "extensionAttribute14";
        /// <summary>
        /// Empty rather than null, so a save before any load writes empty SMS and fax elements
        /// instead of leaving them out.
        /// </summary>
        private string smsGateway = "";
        private string smsPrefix = "";
        private string faxGateway = "";
        private string faxPrefix = "";
        /// <summary>
        /// Replaced by the document passed to the second constructor.
        /// </summary>
        private Config.IConfigDoc configDoc = new Config.ConfigDoc();
        private bool? enableOutlookNameLookup = null;
        private bool? enableHostnameValidation = null;
        /// <summary>
        /// Seven entries at indexes 0 to 6; index 6 holds 10.
        /// </summary>
        private ObservableCollection<int> minimumDigitsToMatchRange =
            new ObservableCollection<int>() { 4, 5, 6, 7, 8, 9, 10 };
        /// <summary>
        /// OpenFile also falls back to this index when a file's digit count is not in the list.
        /// </summary>
        private int minDigitsToMatchIndex = 6; // Default index of '10'
        /// <summary>
        /// No property exposes this; only OpenFile changes it.
        /// </summary>
        private int? maxTrustCerts = null;

        #endregion
    }
}
