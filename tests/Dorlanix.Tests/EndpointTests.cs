/*
 * Checks the endpoint's login flow. A login with an empty user fails with invalid credentials,
 * Logoff cancels the pending login, and a normal login then succeeds.
 */
using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Info;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class EndpointTests
    {
        private readonly ClientSession client;

        /// <summary>
        /// This constructor does not log in, since the test starts from a logged-off session.
        /// </summary>
        public EndpointTests(ClientSession client)
        {
            this.client = client;
        }

        [Fact]
        public void ABadLoginReportsItsFailureAndAGoodOneReachesTheLoggedInState()
        {
            client.LogOff();

            // Login returns true for the request itself; the failure arrives later as a login
            // state.
            Assert.True(client.Endpoint.Login("", "secret"));
            LoginStatusEventArgs failed = client.NextLoginState(LoginState.LoginFailed);
            Assert.Equal(ReturnCode.INVALID_CREDENTIALS, failed.StatusCode);
            Assert.False(client.Endpoint.IsLoggedIn);

            // The login waits for other credentials; the user cancels it, as the login window
            // does, and logs in again.
            ClientSession.Wait(() => client.Endpoint.IsLoginInProgress, "waiting for other credentials");
            Assert.True(client.Endpoint.Logoff());
            Assert.Equal(ReturnCode.CancelEntitiesSignOn, client.NextLoginState(LoginState.LoginFailed).StatusCode);
            ClientSession.Wait(() => !client.Endpoint.IsLoginInProgress, "login cancelled");

            client.LogIn();
            Assert.True(client.Endpoint.IsLoggedIn);
            Assert.Equal("3001", Configuration.Instance.SipUserAccount);
        }
    }
}
