using System.Collections.Concurrent;

using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using Unity;
using Xunit;

using dorlanix.Info;
using dorlanix.Info.Presence;
using dorlanix.ViewModel;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class StartupTests
    {
        private readonly ClientSession client;

        public StartupTests(ClientSession client)
        {
            this.client = client;
        }

        [Fact]
        public void TheProgramStartsFromItsContainerToALoginThatAlsoSignsInToInstantMessaging()
        {
            // App's container: one engine and one presence manager for every part, and the
            // locator the main window's markup binds its view models through, by name.
            Assert.Same(client.Engine, ServiceLocator.Current.GetInstance<IEngine>());
            Assert.Same(client.Presence, ServiceLocator.Current.GetInstance<IUnityContainer>().Resolve<IPresenceManager>());
            ViewModelLocator locator = (ViewModelLocator)client.Application.FindResource("ViewModelLocator");
            Assert.IsType<UserControlModeSettingsViewModel>(locator["UserControlModeSettingsViewModel"]);
            Assert.Null(locator["NoSuchViewModel"]);

            // The handshake reached the initialised endpoint; the login window's view model logs
            // in, and the engine then signs in to instant messaging as the configured domain's user.
            Assert.True(client.EndpointReady);
            client.LogOff();
            BlockingCollection<string> signedIn = new BlockingCollection<string>();
            InstantMessageLoginEvent onLogin = name => signedIn.Add(name);
            InstantMessageManager.InstantMessageLogin += onLogin;
            try
            {
                client.LoginViewModel.ValidateLoginData("3001", "");
                Assert.False(client.LoginViewModel.AllowLogin);
                client.LogIn();
                Assert.Equal("3001@example.com", ClientSession.Next(signedIn));
                Assert.True(client.InstantMessages.IsLoggedIn);
                Assert.Equal("3001@example.com", client.InstantMessages.CurrentUser);
            }
            finally
            {
                InstantMessageManager.InstantMessageLogin -= onLogin;
            }
        }
    }
}
