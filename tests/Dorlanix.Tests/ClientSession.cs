using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using Unity;
using Unity.Lifetime;
using Xunit;

using dorlanix;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Info.Contacts;
using dorlanix.Info.Presence;
using dorlanix.Info.Services;
using dorlanix.ViewModel;

namespace Dorlanix.Tests
{
    /// <summary>
    /// One client against the engine stand-in, started as the program starts: the application
    /// created (the user settings loaded) with its resources and its own container set-up, the
    /// engine started and its settings initialised, then the endpoint manager created and
    /// initialised and the other managers and the login window's view model created from it and
    /// from the container. The administrator's policy files are in place
    /// before anything reads them.
    /// </summary>
    public sealed class ClientSession : IDisposable
    {
        public const string Admin = "http://xml.galdevia.com/endpointAPI";

        public ClientSession()
        {
            // Settings and policies live under the user's application data; here a folder of
            // their own.
            Home = Path.Combine(Path.GetTempPath(), "dorlanix-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            Environment.SetEnvironmentVariable("APPDATA", Home);

            DataFolder = ((string)typeof(UserConfigManager).Assembly.GetType("dorlanix.Utility").GetMethod("GetDataPath").Invoke(null, null)).Replace('\\', '/');
            Directory.CreateDirectory(DataFolder);
            WritePolicies(DataFolder);

            // The program as App.Main starts it: the application (its constructor loads the user
            // settings) with the resources its markup merges, the texts and the view-model
            // locator, then its own container set-up.
            Application = new App();
            System.Windows.Application.ResourceAssembly = typeof(App).Assembly;
            XNamespace xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
            foreach (XElement text in XDocument.Load("Strings.xaml").Root.Elements())
            {
                Application.Resources[(string)text.Attribute(xaml + "Key")] = text.Value;
            }
            Application.Resources["ViewModelLocator"] = new ViewModelLocator();
            typeof(App).GetMethod("InitializeContainer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Application, null);
            UserConfigManager.AppData.SignalProtocol = (int)etSignalProtocol.SIP;
            // As the main window registers it when it is created.
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterInstance<Configuration>(Configuration.Instance, new ContainerControlledLifetimeManager());

            Engine = ServiceLocator.Current.GetInstance<IEngine>();
            Engine.MessageReceived += (sender, e) => Messages.Add(e.msg);
            // As the main window starts it: the engine on a free port of its range, then the API
            // on that port.
            SparkDll.Instance.Start();
            Engine.Start(new SparkConfigurationArgs(Engine.Port, 2000, 150, false, true), new RegisterApplicationRequest { applicationName = "dorlanix" });
            Expect<RegisterApplicationResponse>();

            ConcurrentQueue<ReturnCode> initialized = new ConcurrentQueue<ReturnCode>();
            Configuration.Instance.SettingsInitialized += e => initialized.Enqueue(e.ReturnCode);
            Configuration.Instance.Initialize();
            Wait(() => initialized.Count > 0, "settings initialised");
            // The telephony and presence settings the first-run set-up leaves.
            Configuration.Instance.SipDomain = "example.com";
            Configuration.Instance.InstantMsgDomain = "example.com";
            Configuration.Instance.EnablePresence = true;
            Configuration.Instance.InstantMsgEnabled = true;
            Configuration.Instance.InstantMsgPassword = "secret";

            Endpoint = EndpointManager.Create();
            Endpoint.EndpointInitialized += (sender, e) => EndpointReady = true;
            Endpoint.LoginStatusUpdated += (sender, e) => LoginStates.Add(e);
            Endpoint.Initialize();
            Wait(() => EndpointReady, "endpoint initialised");

            // The managers and the login window's view model, as the main window creates them
            // once the endpoint is initialised.
            OneXps = OneXpsManager.Create(Endpoint);
            Contacts = ServiceLocator.Current.GetInstance<IContactsManager>();
            Presence = ServiceLocator.Current.GetInstance<IPresenceManager>();
            Toasts = new ToastWindowsManager(Presence);
            InstantMessages = new InstantMessageManager();
            InstantMessages.Initialize(Contacts, Presence);
            LoginViewModel = new WindowLoginViewModel(Endpoint, OneXps);
        }

        public App Application { get; private set; }

        public ToastWindowsManager Toasts { get; private set; }

        public InstantMessageManager InstantMessages { get; private set; }

        public WindowLoginViewModel LoginViewModel { get; private set; }

        public string Home { get; private set; }

        /// <summary>
        /// Where the program keeps the user's settings and reads the policy files.
        /// </summary>
        public string DataFolder { get; private set; }

        public IEngine Engine { get; private set; }

        public EndpointManager Endpoint { get; private set; }

        public OneXpsManager OneXps { get; private set; }

        public IContactsManager Contacts { get; private set; }

        public IPresenceManager Presence { get; private set; }

        public bool EndpointReady { get; private set; }

        public BlockingCollection<object> Messages { get; } = new BlockingCollection<object>();

        public BlockingCollection<LoginStatusEventArgs> LoginStates { get; } = new BlockingCollection<LoginStatusEventArgs>();

        /// <summary>
        /// The next engine message of that type; those before it are passed over.
        /// </summary>
        public T Expect<T>() where T : class
        {
            object msg;
            while (Messages.TryTake(out msg, 5000))
            {
                T found = msg as T;
                if (found != null)
                {
                    return found;
                }
            }
            throw new Xunit.Sdk.XunitException("no " + typeof(T).Name + " from the engine");
        }

        /// <summary>
        /// The next login state of that kind the endpoint manager reports; those before it are
        /// passed over.
        /// </summary>
        public LoginStatusEventArgs NextLoginState(LoginState state)
        {
            LoginStatusEventArgs e;
            do
            {
                e = Next(LoginStates);
            }
            while (e.LoginState != state);
            return e;
        }

        /// <summary>
        /// Logged in as extension 3001, through the login window's view model.
        /// </summary>
        public void LogIn()
        {
            object old;
            while (Messages.TryTake(out old))
            {
            }

            if (!Endpoint.IsLoggedIn)
            {
                LoginViewModel.Login("3001", "secret");
                NextLoginState(LoginState.LoginSuccessful);
            }
        }

        public void LogOff()
        {
            if (Endpoint.IsLoggedIn)
            {
                Assert.True(Endpoint.Logoff());
                Wait(() => !Endpoint.IsLoggedIn && !Endpoint.IsLogoffInProgress, "logged off");
            }
        }

        /// <summary>
        /// The next item raised, within five seconds.
        /// </summary>
        public static T Next<T>(BlockingCollection<T> raised)
        {
            T item;
            if (!raised.TryTake(out item, 5000))
            {
                throw new Xunit.Sdk.XunitException("nothing raised within five seconds");
            }
            return item;
        }

        public static void Wait(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new Xunit.Sdk.XunitException("timed out waiting for: " + what);
                }
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The installer's installconfig.xml, and an administrator's customize.xml and login.xml as
        /// the admin tool writes them.
        /// </summary>
        private static void WritePolicies(string folder)
        {
            File.WriteAllText(Path.Combine(folder, "installconfig.xml"),
                "<InstallConfig xmlns=\"" + Admin + "\"><SignalProtocol>1</SignalProtocol><CitrixMode>false</CitrixMode><EnableVideo>false</EnableVideo><MaxTrustCerts>3</MaxTrustCerts></InstallConfig>");
            File.WriteAllText(Path.Combine(folder, "customize.xml"),
                "<Customize xmlns=\"" + Admin + "\">" +
                "<Dialing><EnableDialingRules>1</EnableDialingRules></Dialing>" +
                "<UISettings><EnableTelephonySettings>1</EnableTelephonySettings><ShowVideoTab>false</ShowVideoTab></UISettings>" +
                "<Directory><CustomField>department</CustomField></Directory>" +
                "</Customize>");
            File.WriteAllText(Path.Combine(folder, "login.xml"),
                "<Login xmlns=\"" + Admin + "\"><RememberLoginCredentials>true</RememberLoginCredentials><RememberLoginPassword>false</RememberLoginPassword></Login>");
        }

        public void Dispose()
        {
            Engine.Stop();
            SparkDll.Instance.Stop();
        }
    }

    [CollectionDefinition("client")]
    public class ClientCollection : ICollectionFixture<ClientSession>
    {
    }
}
