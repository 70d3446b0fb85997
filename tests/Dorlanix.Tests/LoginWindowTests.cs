using System.Collections.Concurrent;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Info;
using dorlanix.ViewModel;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class LoginWindowTests
    {
        private readonly ClientSession client;

        public LoginWindowTests(ClientSession client)
        {
            this.client = client;
        }

        /// <summary>
        /// An empty password sent through the login window's view model is refused; the window
        /// shows the failure, keeps the account the user typed and waits for other credentials
        /// until its Cancel command ends the login.
        /// </summary>
        [Fact]
        public void ALoginWithAnEmptyPasswordIsRefusedAndTheWindowsCancelEndsIt()
        {
            client.LogOff();
            WindowLoginViewModel login = client.LoginViewModel;
            BlockingCollection<LoginFailedEventArgs> failures = new BlockingCollection<LoginFailedEventArgs>();
            WindowLoginViewModel.LoginFailedEventHandler onFailure = (source, e) => failures.Add(e);
            login.LoginFailed += onFailure;
            try
            {
                login.Login("3001", "");

                Assert.Equal(ReturnCode.INVALID_CREDENTIALS, client.NextLoginState(LoginState.LoginFailed).StatusCode);
                Assert.Equal("Login failed.", ClientSession.Next(failures).Message);
                ClientSession.Wait(() => login.IsLoginInProgress && login.AllowCancel && !login.AllowLogin, "waiting for other credentials");
                // The account written at login reads back the same under the name the window
                // reads it by, so the user box keeps it.
                Assert.Equal("3001", Configuration.Instance.UserAccount);
                Assert.Equal("3001", login.Username);

                login.CancelCommand.Execute(null);

                Assert.Equal(ReturnCode.CancelEntitiesSignOn, client.NextLoginState(LoginState.LoginFailed).StatusCode);
                ClientSession.Wait(() => !login.IsLoginInProgress && login.AllowLogin && !client.Endpoint.IsLoginInProgress, "login cancelled");
                Assert.False(client.Endpoint.IsLoggedIn);
            }
            finally
            {
                login.LoginFailed -= onFailure;
            }
        }
    }
}
