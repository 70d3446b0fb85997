/*
 * Holds a document's login options as nullable values, where null means the option is left out of
 * the document. OpenFile copies each option the loaded Login flags as specified into its property,
 * and SaveFile writes back only options that have a value, marking them specified. The remember
 * and auto-login options form a chain: turning credentials off clears the password and auto-login
 * choices, and turning the password off clears auto-login. The two Enable properties report which
 * of these choices are open. Every setter raises AllowSave, whose value never changes.
 */
namespace sydelor.ViewModel
{
    public class UserControlLoginViewModel : ConfigViewModelBase
    {
        /// <summary>
        /// Used by the parameterless constructor; the other constructor replaces it with the
        /// document it is given.
        /// </summary>
        private Config.IConfigDoc configDoc = new Config.ConfigDoc();

        public UserControlLoginViewModel()
        { }

        /// <summary>
        /// Reads and writes through the given document instead of the file dialogs.
        /// </summary>
        public UserControlLoginViewModel(Config.IConfigDoc configDoc)
        {
            this.configDoc = configDoc;
        }

        private const string fileName = "login";
        /// <summary>
        /// Null in any of these fields means unset, and SaveFile then leaves that option out.
        /// </summary>
        private bool? allowAutoLogin = null;
        private bool? rememberLoginCredentials = null;
        private bool? rememberLoginPassword = null;
        private bool? allowMyComputerLogin = null;
        private bool? allowDeskPhoneLogin = null;
        private bool? allowOtherPhoneLogin = null;
        private int? networkRegion = null;
        private bool? allowSignalProtocolChange = null;
        private bool? allowLanguageChange = null;

        public bool? AllowAutoLogin
        {
            get
            {
                return allowAutoLogin;
            }
            set
            {
                allowAutoLogin = value;
                OnPropertyChanged("AllowAutoLogin");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? RememberLoginCredentials
        {
            get
            {
                return rememberLoginCredentials;
            }
            set
            {
                rememberLoginCredentials = value;
                OnPropertyChanged("RememberLoginCredentials");
                OnPropertyChanged("EnableAllowPassword");
                OnPropertyChanged("EnableAllowAutoLogin");
                OnPropertyChanged("AllowSave");
                // Only false starts the cascade; null or true leaves the dependent options as they
                // are. They are cleared to null through their setters, so they notify and are then
                // left out of a save.
                if (rememberLoginCredentials.HasValue && rememberLoginCredentials.Value == false)
                {
                    RememberLoginPassword = default(bool?);
                    AllowAutoLogin = default(bool?);
                }
            }
        }

        public bool? RememberLoginPassword
        {
            get
            {
                return rememberLoginPassword;
            }
            set
            {
                rememberLoginPassword = value;
                OnPropertyChanged("RememberLoginPassword");
                OnPropertyChanged("EnableAllowAutoLogin");
                OnPropertyChanged("AllowSave");
                // Same rule one step down: a password choice of false clears the auto-login choice
                // to null.
                if (rememberLoginPassword.HasValue && rememberLoginPassword.Value == false)
                {
                    AllowAutoLogin = default(bool?);
                }
            }
        }

        public bool? AllowMyComputerLogin
        {
            get
            {
                return allowMyComputerLogin;
            }
            set
            {
                allowMyComputerLogin = value;
                OnPropertyChanged("AllowMyComputerLogin");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? AllowDeskPhoneLogin
        {
            get
            {
                return allowDeskPhoneLogin;
            }
            set
            {
                allowDeskPhoneLogin = value;
                OnPropertyChanged("AllowDeskPhoneLogin");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? AllowOtherPhoneLogin
        {
            get
            {
                return allowOtherPhoneLogin;
            }
            set
            {
                allowOtherPhoneLogin = value;
                OnPropertyChanged("AllowOtherPhoneLogin");
                OnPropertyChanged("AllowSave");
            }
        }

        public int? NetworkRegion
        {
            get
            {
                return networkRegion;
            }
            set
            {
                networkRegion = value;
                OnPropertyChanged("NetworkRegion");
                OnPropertyChanged("AllowSave");
            }
        }

        /// <summary>
        /// True unless credentials are explicitly false: null gives true and false gives false.
        /// </summary>
        public bool EnableAllowPassword
        {
            get
            {
                return !rememberLoginCredentials.HasValue || rememberLoginCredentials.Value == true;
            }
        }

        public bool EnableAllowAutoLogin
        {
            get
            {
                // True only when neither credentials nor password is explicitly false. Credentials
                // true with password false gives false.
                return EnableAllowPassword && (!rememberLoginPassword.HasValue || rememberLoginPassword.Value == true);
            }
        }

        public bool? AllowSignalProtocolChange
        {
            get
            {
                return allowSignalProtocolChange;
            }
            set
            {
                allowSignalProtocolChange = value;
                OnPropertyChanged("AllowSignalProtocolChange");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool? AllowLanguageChange
        {
            get
            {
                return allowLanguageChange;
            }
            set
            {
                allowLanguageChange = value;
                OnPropertyChanged("AllowLanguageChange");
                OnPropertyChanged("AllowSave");
            }
        }       

        /// <summary>
        /// Always true, so the AllowSave notifications raised by the setters never change what a
        /// binding reads.
        /// </summary>
        public override bool AllowSave
        {
            get
            {
                return true;
            }
        }

        public override void OpenFile()
        {
            // A null load returns before ResetData, so the values already shown stay.
            var login = (dorlanix.Config.Login)configDoc.Load(typeof(dorlanix.Config.Login), fileName, null);
            if (login == null)
                return;                        

            // Clears the options through the properties, which notify. The values from the file are then
            // set through the properties, which do notify. An option not in the file stays cleared,
            // and its control shows it as unset.
            ResetData();
            if (login.AllowAutoLoginSpecified)
                AllowAutoLogin = login.AllowAutoLogin;
            // Order matters here: a file with AllowAutoLogin true and RememberLoginCredentials
            // false ends with AllowAutoLogin null, because the credentials setter clears the value
            // set just before it. Likewise, a password value of false clears an auto-login value
            // already loaded.
            if (login.RememberLoginCredentialsSpecified)
                RememberLoginCredentials = login.RememberLoginCredentials;
            if (login.RememberLoginPasswordSpecified)
                RememberLoginPassword = login.RememberLoginPassword;
            if (login.AllowMyComputerLoginSpecified)
                AllowMyComputerLogin = login.AllowMyComputerLogin;
            if (login.AllowDeskPhoneLoginSpecified)
                AllowDeskPhoneLogin = login.AllowDeskPhoneLogin;
            if (login.AllowOtherPhoneLoginSpecified)
                AllowOtherPhoneLogin = login.AllowOtherPhoneLogin;
            if (login.NetworkRegionSpecified)
                NetworkRegion = login.NetworkRegion;
            if (login.AllowSignalProtocolChangeSpecified)
                AllowSignalProtocolChange = login.AllowSignalProtocolChange;
            if (login.AllowLanguageChangeSpecified)
                AllowLanguageChange = login.AllowLanguageChange;
        }

        public override void SaveFile()
        {
            // A fresh Login, so any option without a value is not marked specified. With only
            // NetworkRegion set to 3, the document carries just that option.
            var login = new dorlanix.Config.Login();

            // The fields are read directly, so the dependency rules of the setters play no part in
            // saving.
            if (allowAutoLogin.HasValue)
            {
                login.AllowAutoLoginSpecified = true;
                login.AllowAutoLogin = allowAutoLogin.Value;
            }
            if (rememberLoginCredentials.HasValue)
            {
                login.RememberLoginCredentialsSpecified = true;
                login.RememberLoginCredentials = rememberLoginCredentials.Value;
            }
            if (rememberLoginPassword.HasValue)
            {
                login.RememberLoginPasswordSpecified = true;
                login.RememberLoginPassword = rememberLoginPassword.Value;
            }
            if (allowMyComputerLogin.HasValue)
            {
                login.AllowMyComputerLoginSpecified = true;
                login.AllowMyComputerLogin = allowMyComputerLogin.Value;
            }
            if (allowDeskPhoneLogin.HasValue)
            {
                login.AllowDeskPhoneLoginSpecified = true;
                login.AllowDeskPhoneLogin = allowDeskPhoneLogin.Value;
            }
            if (allowOtherPhoneLogin.HasValue)
            {
                login.AllowOtherPhoneLoginSpecified = true;
                login.AllowOtherPhoneLogin = allowOtherPhoneLogin.Value;
            }
            if (networkRegion.HasValue)
            {
                login.NetworkRegionSpecified = true;
                login.NetworkRegion = networkRegion.Value;
            }
            if (allowSignalProtocolChange.HasValue)
            {
                login.AllowSignalProtocolChangeSpecified = true;
                login.AllowSignalProtocolChange = allowSignalProtocolChange.Value;
            }
            if (allowLanguageChange.HasValue)
            {
                login.AllowLanguageChangeSpecified = true;
                login.AllowLanguageChange = allowLanguageChange.Value;
            }

            configDoc.Save(login, typeof(dorlanix.Config.Login), fileName, null);           
        }

        /// <summary>
        /// Clearing RememberLoginCredentials and RememberLoginPassword to null does not start their
        /// cascades, which react only to false.
        /// </summary>
        private void ResetData()
        {
            AllowAutoLogin = null;
            RememberLoginCredentials = null;
            RememberLoginPassword = null;
            AllowMyComputerLogin = null;
            AllowDeskPhoneLogin = null;
            AllowOtherPhoneLogin = null;
            NetworkRegion = null;
            AllowSignalProtocolChange = null;
            AllowLanguageChange = null;
        }
    }
}
