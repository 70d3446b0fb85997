/*
 * Event data for a login result. The EndpointStatusEventArgs base keeps the return code, and this
 * class adds the LoginState and the server address. The constructor always replaces the field
 * defaults of LoginFailed and an empty string, so a null address passes through unchanged.
 */
namespace dorlanix.Info
{
    using Galdevia.UCA.SparkManager;

    public class LoginStatusEventArgs : EndpointStatusEventArgs
    {
        private LoginState loginState = LoginState.LoginFailed;

        private string serverAddress = string.Empty;

        public LoginState LoginState
        {
            get { return this.loginState; }
        }

        public string ServerAddress
        {
            get { return this.serverAddress; }
        }
        
        public LoginStatusEventArgs(LoginState loginState, ReturnCode statusCode, string serverAddress) : base(statusCode)
        {
            this.loginState = loginState;
            this.serverAddress = serverAddress;
        }
    }
}
