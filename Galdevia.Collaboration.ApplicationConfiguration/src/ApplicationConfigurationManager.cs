using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace Galdevia.Collaboration.ApplicationConfiguration
{
    /// <summary>
    /// Reads the application settings and keeps the service's port. The settings come from
    /// ApplicationConfiguration.xml beside this assembly's installed file. The service listens on
    /// the configured ServicePort, or on a free port of the range that starts there, and records
    /// that port with UpdateHttpServerPort for the current user; every client of that user then
    /// reads it as Configuration.ServicePort, so the server's address and the clients' agree.
    /// </summary>
    public sealed class ApplicationConfigurationManager
    {
        public const string ConfigurationFileName = "ApplicationConfiguration.xml";

        /// <summary>
        /// The current user's key of the product, where the service's port is recorded.
        /// </summary>
        internal const string UserRegistryKey = @"SOFTWARE\Galdevia\Collaboration";
        internal const string ServicePortValueName = "ServicePort";

        /// <summary>
        /// Number of ports, from ServicePort on, that a multi-user installation reserves.
        /// </summary>
        private const int HttpPortRangeSize = 100;

        private static readonly Lazy<ApplicationConfigurationManager> instance =
            new Lazy<ApplicationConfigurationManager>(() => new ApplicationConfigurationManager());

        private ApplicationConfigurationManager()
        {
            // CodeBase is where the assembly was installed, also when the host runs a shadow copy.
            string directory = Path.GetDirectoryName(new Uri(typeof(ApplicationConfigurationManager).Assembly.CodeBase).LocalPath);
            string path = Path.Combine(directory, ConfigurationFileName);
            using (var stream = File.OpenRead(path))
            {
                Configuration = (Configuration)new XmlSerializer(typeof(Configuration)).Deserialize(stream);
            }

            BeginHttpPortRange = int.Parse(Configuration.ServicePort, CultureInfo.InvariantCulture);
            EndHttpPortRange = BeginHttpPortRange + HttpPortRangeSize - 1;

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserRegistryKey))
            {
                string port = key == null ? null : key.GetValue(ServicePortValueName) as string;
                if (!string.IsNullOrEmpty(port))
                {
                    Configuration.ServicePort = port;
                }
            }
        }

        public static ApplicationConfigurationManager Instance
        {
            get { return instance.Value; }
        }

        public Configuration Configuration { get; private set; }

        public int BeginHttpPortRange { get; private set; }

        public int EndHttpPortRange { get; private set; }

        /// <summary>
        /// Path of the service under each port; URL reservations are made for it.
        /// </summary>
        public string WCFServerPath
        {
            get { return "GaldeviaCollaboration"; }
        }

        /// <summary>
        /// Address of the service with {0} for the port.
        /// </summary>
        public string WCFServerURLFormat
        {
            get { return "http://localhost:{0}/" + WCFServerPath; }
        }

        /// <summary>
        /// Address of the service on the current port.
        /// </summary>
        public string WCFServerLocalURL
        {
            get { return string.Format(WCFServerURLFormat, Configuration.ServicePort); }
        }

        /// <summary>
        /// Makes port the service port and records it for the current user's clients.
        /// </summary>
        public void UpdateHttpServerPort(int port)
        {
            Configuration.ServicePort = port.ToString(CultureInfo.InvariantCulture);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UserRegistryKey))
            {
                key.SetValue(ServicePortValueName, Configuration.ServicePort, RegistryValueKind.String);
            }
        }
    }
}
