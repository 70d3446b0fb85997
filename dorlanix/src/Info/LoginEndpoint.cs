/*
 * Loads the current call mode settings and writes them, with the stored credentials, into the
 * shared engine configuration. It then asks the engine to log in. Start does both steps in that
 * order.
 */
using System.Security;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Log;

namespace dorlanix.Info
{
    class LoginEndpoint
    {        
        private string userAccount = string.Empty;
        public string UserAccount
        {
            get { return userAccount; }
            set { userAccount = value; }
        }

        private string userPassword = string.Empty;
        public string UserPassword
        {
            get { return userPassword; }
            set { userPassword = value; }
        }

        private CallModeType callMode = CallModeType.MyComputer;
        public CallModeType CallMode
        {
            get { return callMode; }
            private set { callMode = value; }
        }

        private string otherPhone = string.Empty;
        public string OtherPhone
        {
            get { return otherPhone; }
            private set { otherPhone = value; }
        }

        private bool forcedLogin = false;
        public bool ForcedLogin
        {
            get { return forcedLogin; }
            set { forcedLogin = value; }
        }

        private int? networkRegion = null;
        public int? NetworkRegion
        {
            get { return networkRegion; }
            set { networkRegion = value; }
        }

        /// <summary>
        /// Resolved from the service locator when an instance is constructed, so the locator must
        /// already be set up at that point.
        /// </summary>
        IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        public void Start()
        {            
            // CallMode and OtherPhone have private setters and are refreshed from the saved
            // settings on every call, so values from an earlier call are not reused.
            CallModeSettings callModeSettings = CallModeSettings.GetInstance();
            CallMode = callModeSettings.CallMode;
            OtherPhone = callModeSettings.OtherPhoneSelectionNumber;

            Galdevia.UCA.SparkManager.Configuration cfg = Galdevia.UCA.SparkManager.Configuration.Instance;
            // All four settings go into one transaction, and the commit is awaited before
            // RequestLogin, so the login request runs after the new values are committed.
            cfg.BeginTransaction();
            cfg.SipUserAccount = UserAccount;
            cfg.SipUserPassword = UserPassword;
            // The enum's underlying integer is what the configuration stores.
            cfg.LoginMode = (int)CallMode;
            cfg.TelecommuteNumber = OtherPhone;                
            cfg.CommitTransactionAndWait();

            DorlaNixLogger.LoggerInstance.LogDebug("Requesting phone login to extension {0} using {1} mode.", UserAccount, CallMode);
            // NetworkRegion stays null unless a caller sets it. ForcedLogin defaults to false.
            engine.RequestLogin(UserAccount, UserPassword, ForcedLogin, NetworkRegion);
        }
    }
}
