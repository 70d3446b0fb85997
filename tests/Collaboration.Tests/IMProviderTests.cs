/*
 * Tests IMProvider's registry work. It makes itself the current user's default IM provider,
 * records its state under "UpAndRunning" as its wrapped component initializes, starts and shuts
 * down, and installs or removes its advertisement under the local machine. Component returns
 * whatever each test sets, and State reads the current-user value.
 */
using System;
using Galdevia.Collaboration.Framework;
using Galdevia.Collaboration.IM.Provider;
using Galdevia.Collaboration.SystemWrappers;
using Microsoft.Win32;
using Xunit;

namespace Collaboration.Tests
{
    public class IMProviderTests
    {
        /// <summary>
        /// The component the provider wraps; each step answers as told.
        /// </summary>
        private class Component : IBootableComponent
        {
            /// <summary>
            /// Initialise and Start return these flags, and ShutDown records that Shutdown was
            /// called.
            /// </summary>
            public bool Initialises = true, Starts = true, ShutDown;
            public bool Initialise() { return Initialises; }
            public bool Start() { return Starts; }
            public void Shutdown() { ShutDown = true; }
        }

        private static object State()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\IM Providers\CollaborationService"))
            {
                // Null when the provider's key does not exist.
                return key == null ? null : key.GetValue("UpAndRunning");
            }
        }

        [Fact]
        public void RegistersAsDefaultProviderAndRestoresThePreviousOne()
        {
            var provider = new IMProvider(new Component(), new RegistryWrap());
            // A known default is set first, so the test can see the provider replace it.
            IMProvider.SetDefaultIMProvider("OtherMessenger");
            string previous = IMProvider.GetDefaultIMProvider();

            Assert.True(provider.Initialise());
            Assert.Equal("CollaborationService", IMProvider.GetDefaultIMProvider());
            // The state goes to 1 after Initialise, 2 after Start and 0 after Shutdown.
            Assert.Equal(1, State());
            Assert.True(provider.Start());
            Assert.Equal(2, State());
            provider.Shutdown();
            Assert.Equal(0, State());

            // The earlier default is set back and read again to confirm it.
            IMProvider.SetDefaultIMProvider(previous);
            Assert.Equal("OtherMessenger", IMProvider.GetDefaultIMProvider());
        }

        [Fact]
        public void AFailingComponentLeavesTheRegistration()
        {
            var component = new Component { Initialises = false, Starts = false };
            var provider = new IMProvider(component, new RegistryWrap());
            IMProvider.SetDefaultIMProvider("OtherMessenger");

            Assert.False(provider.Initialise());
            // A failed Initialise leaves the other provider as default.
            Assert.Equal("OtherMessenger", IMProvider.GetDefaultIMProvider());
            provider.Shutdown();
            Assert.False(provider.Start());
            Assert.Equal(0, State());
            // Shutdown still reaches the component and resets the state to 0, even though the
            // component never initialized or started.
            Assert.True(component.ShutDown);
            // An empty name is refused with ArgumentNullException, not ArgumentException.
            Assert.Throws<ArgumentNullException>(() => IMProvider.SetDefaultIMProvider(string.Empty));
        }

        [Fact]
        public void InstallAdvertisesTheProviderForAllUsersAndUninstallRemovesIt()
        {
            var clsid = new Guid("C849D132-E849-43FE-AAC0-7FD56AE4735B");
            new IMProvider(new Component(), new RegistryWrap());

            Assert.True(IMProvider.Install("Galdevia.Collaboration.Service.exe", clsid));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IM Providers\CollaborationService"))
            {
                // The GUID is stored in braced "B" format.
                Assert.Equal(clsid.ToString("B"), key.GetValue("GUID"));
                Assert.Equal("Galdevia.Collaboration.Service.exe", key.GetValue("ProcessName"));
                Assert.False(string.IsNullOrEmpty((string)key.GetValue("FriendlyName")));
            }

            IMProvider.Uninstall();
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IM Providers\CollaborationService"));
            // A second Uninstall with the key already gone does not throw.
            IMProvider.Uninstall();
            Assert.Throws<ArgumentNullException>(() => IMProvider.Install(null, clsid));
        }
    }
}
