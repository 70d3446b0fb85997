/*
 * Loads the admin configuration from XML files the first time any public property is read, then
 * hands out the same static data holders on every later access. Initialize reads each file first
 * from the data path and then from the installation path, passing each deserialized object to the
 * matching holder's Load in that order. The nested Deserialize overloads turn any failure, such as
 * a missing directory, a missing file or bad XML, into a null result, so Load can receive null.
 * ValidateLoginCredentials and ParseDateTime are helpers that use this configuration or the date
 * parsing it needs.
 */
namespace dorlanix.Config
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
        
    /// <summary>
    /// Class for reading in the admin configuration files
    /// </summary>
    internal static class AdminConfig
    {
        /// <summary>
        /// Flagging whether the application configuration was initialized before
        /// </summary>
        private static bool isInitialized = false;

        /// <summary>
        /// Object for locking AdminConfig initialization
        /// </summary>
        private static object lockObject = new object();

        #region FILE NAMES
        /// <summary>
        /// Bare file names; each is appended to a directory only after Utility.FormatPath has
        /// adjusted that directory, so no separator is added here.
        /// </summary>
        private const string fileDiscover = "discover.xml";
        private const string fileLogin = "login.xml";
        /// <summary>
        /// customize.xml is one file that feeds five holders: call log, dialing, UI settings,
        /// directory and IM presence.
        /// </summary>
        private const string fileGeneral = "customize.xml";
        private const string fileInstallConfig = "installconfig.xml";
        private const string fileFeatureButtonLabels = "featureButtonLabels.xml";
        #endregion

        #region ADMIN CONFIG INTERNALS
        /// <summary>
        /// Discover.xml admin config file data
        /// </summary>
        private static DiscoverData discover = new DiscoverData();

        /// <summary>
        /// Login.xml  admin config file data
        /// </summary>
        private static LoginData login = new LoginData();

        /// <summary>
        /// Filled from the CallLog section of customize.xml, first the data-path copy and then the
        /// installation-path copy.
        /// </summary>
        private static CallLogData callLog = new CallLogData();

        /// <summary>
        /// Filled from installconfig.xml, read from both paths like discover.xml and login.xml.
        /// </summary>
        private static InstallConfigData installConfig = new InstallConfigData();

        private static DialingData dialing = new DialingData();

        private static UISettingsData uisettings = new UISettingsData();

        private static DirectoryData directory = new DirectoryData();

        /// <summary>
        /// Filled only from the installation-path copy of featureButtonLabels.xml.
        /// </summary>
        private static FeatureButtonLabelsData featureLabels = new FeatureButtonLabelsData();

        private static IMPresenceData impresence = new IMPresenceData();
        #endregion

        #region EXTERNAL ACCESS
        /// <summary>
        /// Every getter follows the same pattern: an unlocked flag check, then Initialize, which
        /// takes the lock and checks again, so loading runs at most once even when several threads
        /// arrive together.
        /// </summary>
        public static DiscoverData Discover
        {
            get 
            {
                if (isInitialized == false)
                {
                    Initialize();
                }

                return discover;
            }
        }

        public static LoginData Login
        {
            get
            {
                if (isInitialized == false)
                {
                    Initialize();
                }

                return login;
            }
        }

        public static CallLogData CallLog
        {
            get
            {
                if (isInitialized == false)
                {
                    Initialize();
                }

                return callLog;
            }
        }

        public static InstallConfigData InstallConfig
        {
            get
            {
                if (isInitialized == false)
                {
                    Initialize();
                }

                return installConfig;
            }
        }

        public static DialingData Dialing
        {
            get
            {
                if (isInitialized == false)
                {
                    Initialize();
                }

                return dialing;
            }
        }

        public static UISettingsData UISettings
        {
            get
            {
                if (isInitialized == false)
                {
                    Initialize();
                }

                return uisettings;
            }
        }

        /// <summary>
        /// Returns the holder filled from the Directory section of customize.xml.
        /// </summary>
        public static DirectoryData ADirectory
        {
            get
            {
                if (isInitialized == false)
                {
                    Initialize();
                }

                return directory;
            }
        }

        public static FeatureButtonLabelsData FeatureLabels
        {
            get
            {
                if (isInitialized == false)
                {
                    Initialize();
                }

                return featureLabels;
            }
        }

        public static IMPresenceData IMPresence
        {
            get
            {
                if (isInitialized == false)
                {
                    Initialize();
                }

                return impresence;
            }
        }
        #endregion

        /// <summary>
        /// The flag is set only after every file has been processed. A thread that waits on the
        /// lock therefore sees it set and skips the reload. If anything throws before that point,
        /// the flag stays false and the next property access repeats the whole load.
        /// </summary>
        private static void Initialize()
        {
            lock (lockObject)
            {
                if (!isInitialized)
                {
                    // Both directories are used for every file except the feature labels. The data
                    // path is always read before the installation path, so each Load call on the
                    // install copy runs after the default one.
                    string defaultPath = Utility.GetDataPath();
                    string installPath = Utility.GetInstallationPath();

                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("Loading admin config data.");

                    // Read the admin file data
                    Discover discover = (Discover)Deserialize(defaultPath, fileDiscover, typeof(Discover));
                    // Load is called even when Deserialize returned null, because a missing or
                    // unreadable file yields null rather than an exception.
                    AdminConfig.discover.Load(discover);
                    Discover installDiscover = (Discover)Deserialize(installPath, fileDiscover, typeof(Discover));
                    AdminConfig.discover.Load(installDiscover);

                    Login login = (Login)Deserialize(defaultPath, fileLogin, typeof(Login));
                    AdminConfig.login.Load(login);
                    Login installLogin = (Login)Deserialize(installPath, fileLogin, typeof(Login));
                    AdminConfig.login.Load(installLogin);

                    Customize customize = (Customize)Deserialize(defaultPath, fileGeneral, typeof(Customize));
                    // Only this file is null-checked here, because its sections are read from the
                    // object before any Load call.
                    if (customize != null)
                    {
                        callLog.Load(customize.CallLog);
                        dialing.Load(customize.Dialing);
                        uisettings.Load(customize.UISettings);
                        directory.Load(customize.Directory);
                        impresence.Load(customize.IMPresence);
                    }

                    Customize installCustomize = (Customize)Deserialize(installPath, fileGeneral, typeof(Customize));
                    if (installCustomize != null)
                    {
                        callLog.Load(installCustomize.CallLog);
                        dialing.Load(installCustomize.Dialing);
                        uisettings.Load(installCustomize.UISettings);
                        directory.Load(installCustomize.Directory);
                        impresence.Load(installCustomize.IMPresence);
                    }

                    InstallConfig installConfig = (InstallConfig)Deserialize(defaultPath, fileInstallConfig, typeof(InstallConfig));
                    AdminConfig.installConfig.Load(installConfig);
                    InstallConfig installInstallConfig = (InstallConfig)Deserialize(installPath, fileInstallConfig, typeof(InstallConfig));
                    AdminConfig.installConfig.Load(installInstallConfig);

                    // Unlike the other files, there is no data-path read here; only the
                    // installation directory is consulted.
                    FeatureButtonLabels featureLabels = (FeatureButtonLabels)Deserialize(installPath, fileFeatureButtonLabels, typeof(FeatureButtonLabels));
                    AdminConfig.featureLabels.Load(featureLabels);

                    // Argument {0} is the newline, used both at the start and at the end, and {1}
                    // through {9} are the nine holders' debug strings.
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("AdminConfig in use: {0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{0}",
                                                    Environment.NewLine,
                                                    AdminConfig.discover.GetDebugString(),
                                                    AdminConfig.login.GetDebugString(),
                                                    AdminConfig.callLog.GetDebugString(),
                                                    AdminConfig.dialing.GetDebugString(),
                                                    AdminConfig.installConfig.GetDebugString(),
                                                    AdminConfig.uisettings.GetDebugString(),
                                                    AdminConfig.directory.GetDebugString(),
                                                    AdminConfig.featureLabels.GetDebugString(),
                                                    AdminConfig.impresence.GetDebugString());

                    isInitialized = true;
                }
            }
        }

        /// <summary>
        /// Checks that the directory is given and exists, then joins it with the file name. Every
        /// exception, including the FileNotFoundException thrown here and any XML error from the
        /// inner overload, is caught without logging, and null is returned. A success message is
        /// logged only when an object was produced.
        /// </summary>
        private static object Deserialize(string path, string file, Type type)
        {
            object dataObj = null;

            try
            {
                // Verify that path is not null or empty
                if (String.IsNullOrEmpty(path))
                {
                    throw new FileNotFoundException("The file path was not specified");
                }

                // Verify that the path exists
                if (!Directory.Exists(path))
                {
                    throw new FileNotFoundException(String.Format("The file path does not exist {0}", path));
                }

                // Format the path for use
                Utility.FormatPath(ref path);

                // Create file path.
                string filePath = path + file;

                // Read in the admin configuration data from the file
                dataObj = Deserialize(filePath, type);
                // The inner overload can return null without throwing, for example when the XML
                // deserializes to null, so the success log is guarded.
                if ( dataObj != null )
                {
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("{0} data read from admin config file '{1}'", type.Name, filePath);
                }
            }
            catch (Exception)
            {
            }

            return dataObj;
        }

        /// <summary>
        /// Throws when the file is absent; the outer overload turns that into null. A new
        /// XmlSerializer is built for the requested type on every call.
        /// </summary>
        private static object Deserialize(string file, Type type)
        {
            object retVal = null;

            if (!File.Exists(file))
            {
                throw new FileNotFoundException(file);
            }

            // Create an XML serializer for the data
            XmlSerializer XmlReader = new XmlSerializer(type);

            // Create the stream reader for the xml file
            TextReader reader = new StreamReader(file);

            // Read the xml data in from the file
            retVal = XmlReader.Deserialize(reader);

            // Close the stream reader
            reader.Close();

            return retVal;
        }

        /// <summary>
        /// Clear username and password if the RememberLoginCredentials flag is false.
        /// Clear the password if the RememberLoginPassword flag is false.
        /// </summary>
        public static bool ValidateLoginCredentials(ref string userName, ref string password)
        {
            // The result stays true unless a non-empty value was actually cleared. For example,
            // with RememberLoginCredentials false, userName "a" and password "", userName becomes
            // empty and false is returned; with both values already empty, the result is true.
            bool valid = true;

            // Reading Login triggers Initialize if the configuration has not been loaded yet.
            if (!Login.RememberLoginCredentials)
            {
                // Clear username and password
                if (!string.IsNullOrEmpty(userName))
                {
                    userName = string.Empty;
                    valid = false;
                }
                if (!string.IsNullOrEmpty(password))
                {
                    password = string.Empty;
                    valid = false;
                }
            }
            else if (!Login.RememberLoginPassword)
            {
                // Clear password
                if (!string.IsNullOrEmpty(password))
                {
                    // Reached only when credentials may be remembered but the password may not;
                    // the user name is kept.
                    password = string.Empty;
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Parse the given string. This uses the many different cultures to attempt to
        /// parse the given date/time value.
        /// </summary>
        /// <param name="value">String value that holds the date/time to parse.</param>
        /// <param name="dateTime">DateTime object to hold the parsed data/time value.</param>
        /// <returns>TRUE if the value was parsed, otherwise FALSE.</returns>
        public static bool ParseDateTime(string value, ref System.DateTime dateTime)
        {
            // Cultures are tried in this order, and the first one that parses wins. The invariant
            // culture comes first, then the current and installed UI cultures, then a fixed set of
            // specific cultures that are created anew on each call.
            System.Globalization.CultureInfo[] cultureTests =
            {
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.CultureInfo.CurrentUICulture,
                System.Globalization.CultureInfo.InstalledUICulture,
                System.Globalization.CultureInfo.CreateSpecificCulture("en-US"),
                System.Globalization.CultureInfo.CreateSpecificCulture("de-DE"),
                System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR"),
                System.Globalization.CultureInfo.CreateSpecificCulture("es-MX"),
                System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN"),
                System.Globalization.CultureInfo.CreateSpecificCulture("nl-NL"),
                System.Globalization.CultureInfo.CreateSpecificCulture("it-IT"),
                System.Globalization.CultureInfo.CreateSpecificCulture("ja-JP"),
                System.Globalization.CultureInfo.CreateSpecificCulture("ko-KR"),
                System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"),
                System.Globalization.CultureInfo.CreateSpecificCulture("ru-RU")
            };
            // Only FormatException moves on to the next culture. Any other exception, such as the
            // ArgumentNullException from DateTime.Parse when value is null, leaves the method.
            foreach ( System.Globalization.CultureInfo tempCulture in cultureTests )
            {
                try
                {
                    // Use the current culture to try and
                    // parse the given date/time value
                    dateTime = System.DateTime.Parse(value, tempCulture);
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("Successfully parsed string[{0}] using culture[{1}]", value, tempCulture.DisplayName);
                    return true;
                }
                catch ( System.FormatException )
                {
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("Failed to parse string[{0}] using culture[{1}]", value, tempCulture.DisplayName);

                    // Ignore casting errors and
                    // attempt to try a different culture
                }
            }
            // Reached when every culture rejected the string. The caller's dateTime is returned
            // unchanged.
            return false;
        }
    }
}
