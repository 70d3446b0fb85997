using Galdevia.UCA.SparkManager;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Desktop integration page of the settings window and of the set-up wizard: which contact
    /// sources the engine searches, the contact-centre integration and clipboard dialing. One
    /// instance serves both hosts; edits go to the engine configuration and the user settings only
    /// through SaveSettings.
    /// </summary>
    public class UserControlSettingsDesktopIntegrationViewModel : ViewModelBase
    {
        private static UserControlSettingsDesktopIntegrationViewModel instance;

        private bool showHeader = true;
        private bool cceIntegration;
        private bool outlookContacts;
        private bool outlookNameLookup;
        private bool lotusNotesContacts;
        private bool publicDirectory;
        private bool ppmContacts;
        private bool cesContacts;
        private int outlookMinDigitMatch;
        private bool wipeToDial;

        private UserControlSettingsDesktopIntegrationViewModel()
        {
            ResetSettings();
        }

        /// <summary>
        /// Created on first use.
        /// </summary>
        public static UserControlSettingsDesktopIntegrationViewModel GetInstance()
        {
            if (instance == null)
            {
                instance = new UserControlSettingsDesktopIntegrationViewModel();
            }
            return instance;
        }

        public bool ShowHeader
        {
            get { return showHeader; }
            set { showHeader = value; OnPropertyChanged("ShowHeader"); }
        }

        public bool CCEIntegration
        {
            get { return cceIntegration; }
            set { cceIntegration = value; OnPropertyChanged("CCEIntegration"); }
        }

        public bool OutlookContacts
        {
            get { return outlookContacts; }
            set { outlookContacts = value; OnPropertyChanged("OutlookContacts"); }
        }

        public bool OutlookNameLookup
        {
            get { return outlookNameLookup; }
            set { outlookNameLookup = value; OnPropertyChanged("OutlookNameLookup"); }
        }

        public bool LotusNotesContacts
        {
            get { return lotusNotesContacts; }
            set { lotusNotesContacts = value; OnPropertyChanged("LotusNotesContacts"); }
        }

        /// <summary>
        /// Search of the public (LDAP) directory.
        /// </summary>
        public bool PublicDirectory
        {
            get { return publicDirectory; }
            set { publicDirectory = value; OnPropertyChanged("PublicDirectory"); }
        }

        public bool PPMContacts
        {
            get { return ppmContacts; }
            set { ppmContacts = value; OnPropertyChanged("PPMContacts"); }
        }

        public bool CESContacts
        {
            get { return cesContacts; }
            set { cesContacts = value; OnPropertyChanged("CESContacts"); }
        }

        /// <summary>
        /// Number of trailing digits an Outlook number must share with a caller's to match.
        /// </summary>
        public int OutlookMinDigitMatch
        {
            get { return outlookMinDigitMatch; }
            set { outlookMinDigitMatch = value; OnPropertyChanged("OutlookMinDigitMatch"); }
        }

        public bool WipeToDial
        {
            get { return wipeToDial; }
            set { wipeToDial = value; OnPropertyChanged("WipeToDial"); }
        }

        /// <summary>
        /// Contact-centre integration is offered unless the installation turns it off.
        /// </summary>
        public bool AllowCCEIntegration
        {
            get { return AdminConfig.InstallConfig.EnableCCEIntegration != false; }
        }

        /// <summary>
        /// Writes the page to the engine configuration (committed by the host) and to the user
        /// settings. Returns true when a restart is needed: the contact-centre presence service
        /// is started or left out only at start-up.
        /// </summary>
        public bool SaveSettings()
        {
            Configuration config = Configuration.Instance;
            config.MicrosoftOutlookContacts = OutlookContacts;
            config.EnableOutlookNameLookup = OutlookNameLookup;
            config.LotusNotesContacts = LotusNotesContacts;
            config.GaldeviaSearchDirectory = PublicDirectory;
            config.PPMContacts = PPMContacts;
            config.CESContacts = CESContacts;
            config.OutlookMinDigitMatch = OutlookMinDigitMatch;

            UserConfigManager.Features.EnableWipeToDial = WipeToDial;

            bool restartRequired = UserConfigManager.Features.EnableCCEIntegration != CCEIntegration;
            UserConfigManager.Features.EnableCCEIntegration = CCEIntegration;
            return restartRequired;
        }

        /// <summary>
        /// Drops unsaved edits: the page shows the stored settings again.
        /// </summary>
        public void ResetSettings()
        {
            Configuration config = Configuration.Instance;
            OutlookContacts = config.MicrosoftOutlookContacts;
            OutlookNameLookup = config.EnableOutlookNameLookup;
            LotusNotesContacts = config.LotusNotesContacts;
            PublicDirectory = config.GaldeviaSearchDirectory;
            PPMContacts = config.PPMContacts;
            CESContacts = config.CESContacts;
            OutlookMinDigitMatch = config.OutlookMinDigitMatch;

            if (UserConfigManager.Features != null)
            {
                WipeToDial = UserConfigManager.Features.EnableWipeToDial;
                CCEIntegration = UserConfigManager.Features.EnableCCEIntegration;
            }
        }
    }
}
