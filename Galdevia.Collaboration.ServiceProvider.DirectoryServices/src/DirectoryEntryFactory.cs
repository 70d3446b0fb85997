namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    using System;
    using System.DirectoryServices;
    using VALTETIA.Common;
    using log4net;
    using System.Reflection;
    using Galdevia.UCA.PresenceNotificationService.Contract.Directory;
    using System.Net.NetworkInformation;
    using System.IO;
    
    /// <summary>
    /// Class to create DirectoryEntry objects. To create object for connecting with LDAP servers, it checks data in registry 
    /// and if not available in registry or invalid then it uses the default ROOT ld ap object created from domain name
    /// When connecting to LDAP servers using values from registry we have a few important constraints
    /// 
    /// 1. Only simple bind mechanism is supported currently
    /// </summary>
    public class DirectoryEntryFactory
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static readonly string GSSBindOption="GSSBIND"; //value should match with values allowed in admin registry
        public static readonly string SimpleBindOption="UNDEFINED"; // value should match with values in admin registry

        /// <summary>
        /// Create a directory entry object for ldap connection.
        /// </summary>
        public static DirectoryEntryData Create(DirectoryData directoryData)
        {
            // Fails fast with IOException before any directory call when no network interface is
            // up.
            if (!NetworkInterface.GetIsNetworkAvailable()) 
            {
                // Network is not available - exception
                logger.Error("Failed to connect to LDAP server since network connection is not avaialble");
                throw new IOException("Failed to connect to LDAP server since network connection is not avaialble");
            }
            
            // Any failure below is logged and swallowed, so callers must handle a null return.
            DirectoryEntryData directoryEntryData=null;
            try
            {
                //If all entries from regsitry are available then try to create entry from registry. Otherwise use the 
                //DirSearchRoot to create directopry entry. 
                if(IsValidDirectoryDataPresentInRegistry(directoryData) && ApplicationData.UseLDAPConfigFromRegistry)
                {
                    directoryEntryData = CreateLDAPConnectionUsingRegistryConfig(directoryData);
                }else{
                    directoryEntryData = CreateUsingRootDomainNameContext();
                }
                logger.Info("DirectoryEntryFactory.Create: Successfully created directoryEntry object");
            }
            catch (Exception e)
            {
                logger.Error("DirectoryEntryFactory.Create: Failed to initialize SearchRoot", e);
            }
            return directoryEntryData;
        }

        /// <summary>
        /// Validates that the directory server address needed to connect to ldap server is available.
        /// </summary>
        private static bool IsValidDirectoryDataPresentInRegistry(DirectoryData directorydata)
        {
            if (String.IsNullOrEmpty(directorydata.DirServerAddress))
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Determines the authentication type
        /// 1. AuthenticationType.Secure will be returned only when the bindOption is "GSSBIND"
        /// 2. The login credentials should be supplied when the authentication type is AuthenticationType.Secure
        /// 3. In all other cases AuthenticationType.None will be used.
        /// 
        /// Other useful notes
        /// 1. AuthenticationType.Secure tells .Net to use kerberos/nt security to negotiate with active directory
        /// 2. AuthenticationType.None tells .Net to not perform negotation but simply use the login credentials to authenticate with the server
        /// 3. Secure=1, DirSync=32, Encryption=2, FastBind=64, None=0, Sealing=128, Secure=1, SecureSocketsLayer=2, ServerBind=512, Signing=4
        /// </summary>
        /// <returns></returns>
        private static AuthenticationTypes GetAuthenticationType(string bindingOption)
        {
            logger.DebugFormat("The bindingOption read from registry is {0}", bindingOption);
            // Secure is the default; only an empty value or "UNDEFINED" ignoring case gives simple
            // bind.
            AuthenticationTypes authenticationType = AuthenticationTypes.Secure;
            if (IsSimpleBind(bindingOption)) 
            {
                authenticationType = AuthenticationTypes.None;
            }
            logger.DebugFormat("The binding option used for ldap connection is {0}", authenticationType);
            return authenticationType;
        }

        private static bool IsSimpleBind(string bindingOption)
        {
            if (String.IsNullOrEmpty(bindingOption))
            {
                // A missing option counts as simple bind, so AuthenticationTypes.None is used.
                return true;
            }
            if (String.Compare(bindingOption,SimpleBindOption,StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return true;
            }
            return false;
        }

        private static DirectoryEntryData CreateUsingRootDomainNameContext()
        {
            DirectoryEntry rootEntry = null;
            string directoryRootPath = string.Empty;
            logger.Info("InitSearchRoot: using logged in domain to get SearchRoot info");
            // rootDSE is disposed once the naming context is read; the returned entry is a
            // separate object the caller owns.
            using (DirectoryEntry rootDSE = new DirectoryEntry(DirectoryConstants.RootDSE))
            {
                // Value is null when the attribute is absent, so ToString throws here; Create
                // catches and returns null.
                string defaultNamingContext = rootDSE.Properties[DirectoryConstants.RootDomainNamingContext].Value.ToString();
                logger.Info(String.Format("InitSearchRoot: default SearchRoot info: {0}", defaultNamingContext));
                directoryRootPath = DirectoryConstants.GlobalCatalogProtocol + defaultNamingContext;
                rootEntry = new DirectoryEntry(directoryRootPath);// The search root is GC:\\{default naming context}
            }
            DirectoryEntryData directoryData = new DirectoryEntryData();
            directoryData.DirectoryEntry=rootEntry;
            directoryData.DirectoryRootPath=directoryRootPath;
            return directoryData;
        }

        private static DirectoryEntry CreateGCRoot()
        {
            return new DirectoryEntry(DirectoryConstants.RootDSE);
        }

        
        /// <summary>
        /// Never assigned, so a timeout that fails to parse gives TimeSpan.Zero.
        /// </summary>
        private static TimeSpan timeout;

        private static TimeSpan GetTimeoutForLDAPConnection(string timeoutFromRegistry)
        {
            Int32 timeOut;
            bool isSuccess = Int32.TryParse(timeoutFromRegistry, out timeOut);
            if (!isSuccess)
            {
                return timeout;
            }
            // The setting is read as whole seconds, e.g. "30" gives 00:00:30.
            return new TimeSpan(0,0,timeOut);
        }

        private static DirectoryEntryData CreateLDAPConnectionUsingRegistryConfig(DirectoryData directoryData)
        {
            logger.Info("Connecting to LDAP using registry data");
            // Create a path for the DirectoryEntry object.
            string directoryPath = string.Empty;

            //Get required values from registry 
            string serverAddress = directoryData.DirServerAddress;
            string searchRoot = directoryData.DirSearchRoot;
            
            if (!String.IsNullOrEmpty(serverAddress))
            {
                logger.Debug("AD address: " + serverAddress);
                directoryPath += serverAddress;
                string serverPort = directoryData.DirServerPort;
                if (!String.IsNullOrEmpty(serverPort))
                {
                    directoryPath += (":" + serverPort);
                }
                logger.Debug("searchPath using AD address: " + directoryPath);
            }
            if (!String.IsNullOrEmpty(searchRoot))
            {
                logger.Debug("AD searchRoot: " + searchRoot);
                directoryPath += String.IsNullOrEmpty(directoryPath) ?  searchRoot : "/" + searchRoot;
                logger.Debug("searchPath using search root: " + directoryPath);
            }

            // Assign to SearchRoot
            string protocol = "LDAP://";
            directoryPath = directoryPath.StartsWith(protocol) ? directoryPath : (protocol + directoryPath);
            logger.Info("Directory Path = " + directoryPath);

            // DirectoryEntry will use current logged on credential by default.
            string adminUsername = directoryData.DirUsername;
            string adminPassword = directoryData.DirPassword;
            string ldapConnectionTimeoutFromRegistry = directoryData.DirSearchTimeout;

            // Get timeout value from registry
            TimeSpan timeout = GetTimeoutForLDAPConnection(ldapConnectionTimeoutFromRegistry);

            AuthenticationTypes authenticationType = GetAuthenticationType(directoryData.DirBindOption);
            // The timeout is only logged; it is not applied to the DirectoryEntry.
            logger.DebugFormat(
                "Creating directoryEntry object with userName = {0}, path = {1}, timeout = {2} seconds, authenticationType = {3}",
                    adminUsername,
                    directoryPath,
                    timeout.TotalSeconds,
                    authenticationType
            );

            DirectoryEntry directoryEntry = new DirectoryEntry(
                    directoryPath,       // Path as LDAP://abc.com[:portnumber]
                    adminUsername,      // User id
                    adminPassword,      // Password
                    authenticationType);// Authentication type. If it secure requires sealing and signing

            DirectoryEntryData directoryEntryData = new DirectoryEntryData();
            directoryEntryData.DirectoryEntry=directoryEntry;
            directoryEntryData.DirectoryRootPath=directoryPath;

            return directoryEntryData;
        }
    }
}
