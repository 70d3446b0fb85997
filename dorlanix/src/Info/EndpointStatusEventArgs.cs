/*
 * Carries endpoint status to event handlers. A base type holds a ReturnCode, and a login-status
 * subtype adds the login state plus the extension and password strings given to its constructor.
 * Both are read-only after construction and expose their values only through getters.
 */
using System;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
    public class EndpointStatusEventArgs : EventArgs
    {
        protected ReturnCode statusCode;
        public ReturnCode StatusCode
        {
            get
            {
                return this.statusCode;
            }
        }

        public EndpointStatusEventArgs( ReturnCode statusCode )
        {
            this.statusCode = statusCode;
        }
    }

    public class OneXpsLoginStatusEventArgs : EndpointStatusEventArgs
    {
        private LoginState loginState = LoginState.LoginFailed;
        public LoginState LoginState
        {
            get
            {
                return loginState;
            }
        }

        private String extension = String.Empty;
        public String Exension
        {
            get
            {
                return extension;
            }
        }

        private String password = String.Empty;
        public String Password
        {
            get
            {
                return password;
            }
        }

        /// <summary>
        /// The only constructor overwrites all three field defaults. A null extension or password
        /// is therefore stored as null rather than String.Empty.
        /// </summary>
        public OneXpsLoginStatusEventArgs( LoginState loginState, ReturnCode statusCode, String extension, String password) : base (statusCode)
        {
            this.loginState = loginState;
            this.extension = extension;
            this.password = password;
        }
    }
}
