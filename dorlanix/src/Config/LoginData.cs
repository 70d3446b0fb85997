/*
 * Holds the login policy flags, starting from permissive defaults (every flag true and no network
 * region). Load overlays only the values the Login object marks as specified, so unspecified
 * values keep whatever they held before, and repeated Load calls accumulate. The properties are
 * read-only, so Load is the only way to change a policy. AllowAutoLogin is derived from three
 * stored flags rather than read directly, and GetDebugString renders the current policy values as
 * indented text for logging.
 */
using System;

namespace dorlanix.Config
{
    /// <summary>
    /// Represents Login policies
    /// </summary>
    public class LoginData
    {
        #region Private Variables
        /// <summary>
        /// Raw policy value from Load; the public AllowAutoLogin also depends on the two remember
        /// flags.
        /// </summary>
        private bool allowAutoLogin = true;
        private bool allowSignalProtocolChange = true;
        private bool rememberLoginCredentials = true;
        private bool rememberLoginPassword = true;
        /// <summary>
        /// Stays null until a Load call supplies a specified region.
        /// </summary>
        private int? networkRegion = null;
        private bool allowMyComputerLogin = true;
        private bool allowDeskPhoneLogin = true;
        private bool allowOtherPhoneLogin = true;
        private bool allowLanguageChange = true;
        #endregion Private Variables

        #region Public Properties

        /// <summary>
        /// Gets if auto login is allowed
        /// </summary>
        public bool AllowAutoLogin
        {
            // Auto login needs the credentials and the password to be remembered. For example, if
            // Load sets allowAutoLogin true but rememberLoginPassword false, this returns false.
            get { return allowAutoLogin && rememberLoginCredentials && rememberLoginPassword; }
        }

        /// <summary>
        /// Gets if switching between H.323 and SIP is allowed
        /// </summary>
        public bool AllowSignalProtocolChange
        {
            get { return allowSignalProtocolChange; }
        }

        /// <summary>
        /// Gets if remember login credentials is allowed.
        /// </summary>
        public bool RememberLoginCredentials
        {
            get { return rememberLoginCredentials; }
        }

        /// <summary>
        /// Gets if remember login password is allowed
        /// </summary>
        public bool RememberLoginPassword
        {
            get { return rememberLoginPassword; }
        }

        /// <summary>
        /// Gets the network region
        /// </summary>
        public int? NetworkRegion
        {
            get { return networkRegion; }
        }

        public bool AllowMyComputerLogin
        {
            get { return allowMyComputerLogin; }
        }


        public bool AllowDeskPhoneLogin
        {
            get { return allowDeskPhoneLogin; }
        }

        public bool AllowOtherPhoneLogin
        {
            get { return allowOtherPhoneLogin; }
        }

        public bool AllowLanguageChange
        {
            get { return allowLanguageChange; }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Method to load policies
        /// </summary>
        public void Load(Login login)
        {
            // A null login leaves every policy at its current value.
            if (login != null)
            {
                // Each value is copied only when its Specified flag is set, so an element missing
                // from the source does not reset a value loaded earlier.
                if (login.AllowAutoLoginSpecified)
                {
                    allowAutoLogin = login.AllowAutoLogin;
                }
                if (login.AllowSignalProtocolChangeSpecified)
                {
                    allowSignalProtocolChange = login.AllowSignalProtocolChange;
                }
                if (login.RememberLoginCredentialsSpecified)
                {
                    rememberLoginCredentials = login.RememberLoginCredentials;
                }
                if (login.RememberLoginPasswordSpecified)
                {
                    rememberLoginPassword = login.RememberLoginPassword;
                }
                if (login.NetworkRegionSpecified)
                {
                    networkRegion = login.NetworkRegion;
                }
                if (login.AllowMyComputerLoginSpecified)
                {
                    allowMyComputerLogin = login.AllowMyComputerLogin;
                }
                if (login.AllowDeskPhoneLoginSpecified)
                {
                    allowDeskPhoneLogin = login.AllowDeskPhoneLogin;
                }
                if (login.AllowOtherPhoneLoginSpecified)
                {
                    allowOtherPhoneLogin = login.AllowOtherPhoneLogin;
                }
                if (login.AllowLanguageChangeSpecified)
                {
                    allowLanguageChange = login.AllowLanguageChange;
                }
            }
        }
        /// <summary>
        /// Returns LoginData settings as a string, for debug logging
        /// </summary>
        public string GetDebugString()
        {
            string retString = string.Empty;
            // Each entry starts on a new line with a tab; property entries add three spaces and
            // use the form Name[value].
            retString = retString + string.Format("{0}\t{1}", Environment.NewLine, "LoginData");
            // Logs the derived AllowAutoLogin, not the raw field, so it can read False even when
            // the policy itself allowed auto login.
            retString = retString + string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AllowAutoLogin", AllowAutoLogin.ToString());
            retString = retString + string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "RememberLoginCredentials", RememberLoginCredentials.ToString());
            retString = retString + string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "RememberLoginPassword", RememberLoginPassword.ToString());
            // A null NetworkRegion prints as empty brackets, because ToString on an empty nullable
            // returns an empty string.
            retString = retString + string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "NetworkRegion", NetworkRegion.ToString());
            retString = retString + string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AllowMyComputerLogin", AllowMyComputerLogin.ToString());
            retString = retString + string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AllowDeskPhoneLogin", AllowDeskPhoneLogin.ToString());
            retString = retString + string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AllowOtherPhoneLogin", AllowOtherPhoneLogin.ToString());
            retString = retString + string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AllowSignalProtocolChange", AllowSignalProtocolChange.ToString());
            retString = retString + string.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AllowLanguageChange", AllowLanguageChange.ToString());

            return retString;
        }
        #endregion Public Methods
    }
}
