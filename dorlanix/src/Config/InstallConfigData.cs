/*
 * Holds installation settings read from an InstallConfig object and exposes them, mostly
 * read-only, to the rest of the program. Load first puts the optional settings back to their
 * defaults, then copies each value whose matching Specified flag is set, which is the pattern
 * XmlSerializer uses for optional value-type elements. A null argument stops after that reset.
 * Nullable properties stay null when a setting was not given, so callers can tell an absent
 * setting from an explicit false or zero. GetDebugString turns the current values into an indented
 * name[value] list for logging.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Galdevia.UCA.SparkManager;

namespace dorlanix.Config
{
    /// <summary>
    /// Class is to store data which will be use for Config.
    /// </summary>
    /// 
    public class InstallConfigData
    {

        #region properties

        /// <summary>
        /// Casting -1 gives a protocol value that stands for "not set" until Load sees
        /// SignalProtocolSpecified. If no enum member has that value, ToString in GetDebugString
        /// prints -1.
        /// </summary>
        private etSignalProtocol signalProtocol = (etSignalProtocol)(-1);

        /// <summary>
        /// Null in these nullable settings means the install config gave no value. Callers can then
        /// pick their own fallback instead of treating absence as false.
        /// </summary>
        private bool? enableVideo = null;
        private bool? enableOneXPortal = null;
        private bool? enableCCEIntegration = null;
        /// <summary>
        /// Kept unless the config supplies a non-empty culture name, because Load skips null and
        /// empty strings.
        /// </summary>
        private string cultureName = "en-US";
        
        private bool? isUpgrade = null;
        private bool? citrixMode = null;
        /// <summary>
        /// These plain bools have no "absent" state. They take these defaults whenever the config
        /// leaves the setting out, and Load restores the same two values before it reads.
        /// </summary>
        private bool enablePresenceForSearchResult = true;
        private bool enableFileTransfer = false;
        private bool? bypassSetupWizard = null;
        /// <summary>
        /// Replaced only by a non-empty AttributeName from the config.
        /// </summary>
        private string attributeName = "extensionAttribute14";
        private bool? enableOutlookNameLookup = null;
        private int? outlookMinDigitMatch = null;
        /// <summary>
        /// Only values from 0 to 63 are ever stored here, because assignments go through the
        /// DscpForVideo setter.
        /// </summary>
        private int? dscpForVideo = null;        
        private CheckingType? enableRevocationChecking = null;
        /// <summary>
        /// Stays at 6 unless MaxTrustCertsSpecified is set. The public setter also lets other code
        /// change it.
        /// </summary>
        private int maxTrustCerts = 6;
        /// <summary>
        /// These start empty. Load later copies the config's values in without any check.
        /// </summary>
        private string smsGateway = String.Empty;
        private string smsPrefix = String.Empty;
        private string faxGateway = String.Empty;
        private string faxPrefix = String.Empty;
        private bool? enableOutlookPresenceForNonFav = false;
        public etSignalProtocol SignalProtocol
        {
            get { return signalProtocol; }
        }


        public bool? EnableVideo
        {
            get { return enableVideo; }
        }
        public bool? EnableOneXPortal
        {
            get { return enableOneXPortal; }
        }

        public bool? EnableCCEIntegration
        {
            get { return enableCCEIntegration; }
        }
        public bool? IsUpgrade
        {
            get { return isUpgrade; }
        }
        public bool? CitrixMode
        {
            get { return citrixMode; }
        }


        public string CultureName
        {
            get
            {
                return cultureName;
            }
            set
            {
                cultureName = value;
            }
        }


        public int? DscpForVideo
        {
            get { return dscpForVideo; }
            // Values outside 0..63 become null instead of being clamped. For example, 46 is
            // stored, while 64 or -1 give null. A null input also gives null, because lifted
            // comparisons against null are false.
            private set { if ((value >= 0) && (value < 64)) { dscpForVideo = value; } else { dscpForVideo = null; } }
        }

        public bool? BypassSetupWizard
        {
            get { return bypassSetupWizard; }
        }
        public bool EnablePresenceForSearchResult
        {
            get { return enablePresenceForSearchResult; }
        }

        /// <summary>
        /// Property is used to determine is user sefile transer should be enabled from install config file.
        /// </summary>
        public bool EnableFileTransfer
        {
            get { return enableFileTransfer; }
        }
        

        /// <summary>
        /// Null until a loaded config sets EnablePrivateCallsSpecified.
        /// </summary>
        public bool? EnablePrivateCall { private set; get; }

        /// <summary>
        /// Unlike the other optional flags, Load gives this true rather than null when the config
        /// leaves it out.
        /// </summary>
        public bool? AuraOnlyEnvironment
        {
            private set;
            get;
        }

        public string AttributeName
        {
            get
            {
                return attributeName;
            }
            set
            {
                attributeName = value;
            }
        }

        public bool? EnableOutlookNameLookup
        {
            get { return enableOutlookNameLookup; }
        }

        public int? OutlookMinDigitMatch
        {
            get { return outlookMinDigitMatch; }
        }

        /// <summary>
        /// Null means the config named no revocation-checking mode.
        /// </summary>
        public CheckingType? EnableRevocationChecking
        {
            get
            {
                return enableRevocationChecking;
            }
        }

        /// <summary>
        /// Holds the configured limit. Load writes it through this setter only when the config
        /// marks it as specified.
        /// </summary>
        public int MaxTrustCerts
        {
            get
            {
                return maxTrustCerts;
            }
            set
            {
                maxTrustCerts = value;
            }
        }

        public string SmsGateway
        {
            get { return smsGateway; }
            set { smsGateway = value; }
        }

        public string SmsPrefix
        {
            get { return smsPrefix; }
            set { smsPrefix = value; }
        }

        public string FaxGateway
        {
            get { return faxGateway; }
            set { faxGateway = value; }
        }

        public string FaxPrefix
        {
            get { return faxPrefix; }
            set { faxPrefix = value; }
        }

        public bool? EnableOutlookPresenceForNonFav
        {
            get { return enableOutlookPresenceForNonFav; }
        }

        /// <summary>
        /// Hostname validation stays on unless a config explicitly turns it off, because both the
        /// field default and Load's reset are true.
        /// </summary>
        public bool? EnableHostnameValidation
        {
            get { return enableHostnameValidation; }
        }
        private bool? enableHostnameValidation = true;

        #endregion

        #region methods

        /// <summary>
        /// Load install config data from installConfig.        
        /// </summary>                

        public void Load(InstallConfig installConfig)
        {      

            // Set to default values
            signalProtocol = (etSignalProtocol)(-1);
            
            // These are reset before reading, so values from an earlier Load do not survive into
            // this one when the new config omits them.
            enableVideo = null;
            enableOneXPortal = null;
            enableCCEIntegration = null;
            enablePresenceForSearchResult = true;
            enableFileTransfer = false;
            bypassSetupWizard = null;
            enableOutlookNameLookup = null;
            outlookMinDigitMatch = null;
            enableRevocationChecking = null;
            enableOutlookPresenceForNonFav = null;
            enableHostnameValidation = true;

            // With a null config the method ends here, leaving only the defaults just set.
            if (installConfig != null)
            {
                // Each Specified flag tells whether the element was present. Without the check, an
                // absent element would overwrite the default with the type's zero value.
                if (installConfig.SignalProtocolSpecified)
                {
                    // The cast carries the config's protocol value across to etSignalProtocol by
                    // its numeric value.
                    signalProtocol = (etSignalProtocol)installConfig.SignalProtocol;
                }
                if (installConfig.EnableVideoSpecified)
                {
                    enableVideo = installConfig.EnableVideo;
                }
                if (installConfig.EnableOneXPortalSpecified)
                {
                    enableOneXPortal = installConfig.EnableOneXPortal;
                }
                if (installConfig.EnableCCEIntegrationSpecified)
                {
                    enableCCEIntegration = installConfig.EnableCCEIntegration;
                }
                if (installConfig.IsUpgradeSpecified)
                {
                    isUpgrade = installConfig.IsUpgrade;
                }
                if (installConfig.CitrixModeSpecified)
                {
                    citrixMode = installConfig.CitrixMode;
                }
                // A null or empty name is ignored, so the current culture stays in place.
                if (!String.IsNullOrEmpty(installConfig.CultureName))
                {
                    CultureName = installConfig.CultureName;
                }
                if (installConfig.EnablePrivateCallsSpecified)
                {
                    EnablePrivateCall = installConfig.EnablePrivateCalls;
                }
                if (installConfig.BypassSetupWizardSpecified)
                {
                    bypassSetupWizard = installConfig.BypassSetupWizard;
                }

                // No need to specify 'Specified' for dscpForVideo due to the type of int is enough.
                DscpForVideo = installConfig.DscpForVideo;

                // When the flag is absent, the true default set above is kept.
                if (installConfig.EnablePresenceForSearchResultSpecified)
                {
                    enablePresenceForSearchResult = installConfig.EnablePresenceForSearchResult;
                }

                if (installConfig.EnableFileTransferSpecified)
                {

                    enableFileTransfer = installConfig.EnableFileTransfer;
                }

                if (installConfig.AuraOnlyEnvironmentSpecified)
                {
                    AuraOnlyEnvironment = installConfig.AuraOnlyEnvironment;
                }
                else
                {
                    // Absence means true for this setting, not null.
                    AuraOnlyEnvironment = true;
                }

                // An empty attribute name from the config would be unusable, so only a non-empty
                // one replaces the current value.
                if (!string.IsNullOrEmpty(installConfig.AttributeName))
                {
                   AttributeName = installConfig.AttributeName;
                }

                if (installConfig.EnableOutlookNameLookupSpecified)
                {
                    enableOutlookNameLookup = installConfig.EnableOutlookNameLookup;
                }

                if (installConfig.OutlookMinDigitMatchSpecified)
                {
                    outlookMinDigitMatch = installConfig.OutlookMinDigitMatch;
                }

                if (installConfig.EnableRevocationCheckingSpecified)
                {
                    enableRevocationChecking = installConfig.EnableRevocationChecking;
                }
                // MaxTrustCerts is assigned through its property rather than the field, so any
                // logic later added to that setter also applies here.
                if (installConfig.MaxTrustCertsSpecified)
                {
                    MaxTrustCerts = installConfig.MaxTrustCerts;
                }
                if (installConfig.EnableOutlookPresenceForNonFavSpecified)
                {
                    enableOutlookPresenceForNonFav = installConfig.EnableOutlookPresenceForNonFav;
                }
                if (installConfig.EnableHostnameValidationSpecified)
                {
                    enableHostnameValidation = installConfig.EnableHostnameValidation;
                }
                // These four are copied with no Specified flag and no empty check. Whatever the
                // config holds, null included, replaces the current value.
                SmsGateway = installConfig.SmsGateway;
                SmsPrefix = installConfig.SmsPrefix;
                FaxGateway = installConfig.FaxGateway;
                FaxPrefix = installConfig.FaxPrefix;
            }
        }


        /// <summary>
        /// Returns confidential and durable data as string format.
        /// </summary>
        /// <returns>A string of indicates confidential and durable data.</returns>
        public string GetDebugString()
        {
            // The text is built by repeated concatenation. Each entry is a new line, a tab, three
            // spaces and then name[value], for example "DscpForVideo[46]".
            string data = String.Empty;

            // The header line carries one less level of indentation than the entries below it.
            data += String.Format("{0}\t{1}", Environment.NewLine, "InstallConfigData");
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "SignalProtocol", SignalProtocol.ToString());
            // ToString on a nullable with no value returns an empty string, so an unset setting
            // prints as "EnableVideo[]".
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableVideo", EnableVideo.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableOneXPortal", EnableOneXPortal.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableCCEIntegration", EnableCCEIntegration.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "CultureName", CultureName);
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "IsUpgrade", IsUpgrade.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "CitrixMode", CitrixMode.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnablePrivateCalls", EnablePrivateCall.ToString());
            // String.Format writes a null argument as empty text, so an absent or out-of-range
            // DSCP shows as "DscpForVideo[]".
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "DscpForVideo", DscpForVideo);
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnablePresenceForSearchResult", EnablePresenceForSearchResult.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableFileTransfer", EnableFileTransfer.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AuraOnlyEnvironment", AuraOnlyEnvironment.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AttributeName", AttributeName);
            // Passing the nullable without ToString gives the same output, since String.Format
            // also prints null as empty.
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "BypassSetupWizard", BypassSetupWizard);
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableOutlookNameLookup", EnableOutlookNameLookup.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "OutlookMinDigitMatch", OutlookMinDigitMatch);
            // A null revocation mode prints as empty brackets; otherwise the enum member's name
            // appears.
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableRevocationchecking", EnableRevocationChecking);
            // Gateway and prefix strings are printed as stored, so a null from the config also
            // shows as empty brackets.
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "SmsGateway", SmsGateway);
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "SmsPrefix", SmsPrefix);
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "FaxGateway", FaxGateway);
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "FaxPrefix", FaxPrefix);
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableOutlookPresenceForNonFav", EnableOutlookPresenceForNonFav.ToString());
            data += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "EnableHostnameValidation", EnableHostnameValidation.ToString());
            // The result starts with a line break, which makes it fit after existing text in a log
            // entry.
            return data;
        }

        #endregion
    }
}
