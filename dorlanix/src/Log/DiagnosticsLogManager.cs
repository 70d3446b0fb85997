/*
 * Builds the logger settings that diagnostics mode applies to the spark core, spark manager, this
 * UI, the WebRTC audio and video components and the AVC client panel, and writes log use cases to
 * an XML file. The constructor assembles a DEBUG-level "All" use case and merges it with the
 * NONE-level disable use case into applySettings. The EnableDiagnosticLogging setter stores the
 * flag in user config, then sends either applySettings or the disable settings to the engine and
 * to the local logger, so it relies on the constructor having run. The export method is static and
 * uses no instance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Galdevia.UCA.Logger;
using Galdevia.UCA.SparkManager;
using AVCPanel;
using CommonServiceLocator;
using dorlanix.Config;
using dorlanix.Log;

namespace dorlanix.Log
{
    
    /// <summary>
    /// Field initialisers resolve the engine from the service locator and read a WPF resource
    /// through Application.Current, so both must be available before an instance is created;
    /// FindResource throws when the key is missing.
    /// </summary>
    internal class DiagnosticsLogManager
    {
        //Fields
        static string[] sparkCoreLocalAllCatList = new string[]{"1XADAP", "8021X", "ADAPMGR", "ALSIP", "AST",
												 "AUDIO", "CALENDAR", "CCMP", "CCSPROFILE", "CERTMGMT", "CONFERENCE", "CONFIG",
												 "CONTACT", "CORE", "DATETIME", "DAVDATA", "DEVICE", "DHCP", "DIAL", "DIRDATA",
												 "EEPROMDATA", "ENCRYPT", "EXTAPP", "FAILOVER", "FAVORITE", "HISTORY", "HTTP",
												 "IM", "LLDP", "LOCALDATA", "MEDIA", "MSGMGR", "MODMGR", "MSM", "MWI", "NETADAP",
												 "NETMGR", "PERSLABELS", "PPMDATA", "PPMMESSAGE", "POWER", "PRESENCE", "PUSHADAP",
												 "PUSHMGR","QOS", "REG", "SCRIPTDATA", "SECURITY", "SESSION", "SESSION-VIDEO",
												 "SHRDCTRL", "SIGADAP", "SIGNAL", "SIGNAL-VIDEO", "SIPEVENTS", "SKYPE", "SM",
												 "SNMP", "SUBSCRIBE", "UI", "UPGRADE", "VIDEO", "VMM", "WEB", "DLL", "BACKUP",
												 "PAIR", "VDICONN"};

        //Variables
        private LogUseCase defaultUseCase;
        /// <summary>
        /// Holds one entry per component after construction, and the EnableDiagnosticLogging setter
        /// reads it; it is null until InitializeDefaultLogUseCases has run.
        /// </summary>
        private List<LoggerSettings> applySettings;
        /// <summary>
        /// Static fields are initialised before instance field initialisers run, so
        /// disableDiagnostics can already use ComponentNames when it is built.
        /// </summary>
        readonly static LogComponentNames names = new LogComponentNames();
        /// <summary>
        /// Only a file name with no directory part, exposed through CustomUseCaseFileName.
        /// </summary>
        readonly static string customUseCaseFileName = "customlogusecases.xml";
        /// <summary>
        /// Resolved once per instance during field initialisation, before the constructor body
        /// runs.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        /// <summary>
        /// Sets the level to NONE with no categories for every component, so turning diagnostics
        /// off silences each logger explicitly.
        /// </summary>
        private LogUseCase disableDiagnostics = new LogUseCase()
        {
            Title = Application.Current.FindResource("String_LabelDiagLoggingIssueDisabled").ToString(),
            ComponentSettings = new List<LoggerSettings>()
            {
                new LoggerSettings()
                        {
                            // Each disable entry gets an empty category array rather than null, so
                            // consumers always receive an array.
                            componentName = ComponentNames.SparkCoreLocal,
                            selectedLogLevel = LogLevel.TYPE.NONE,
                            selectedLogCategories = new List<string>().ToArray()
                        },
                        new LoggerSettings()
                        {
                            componentName = ComponentNames.Dorlanix,
                            selectedLogLevel =  LogLevel.TYPE.NONE,
                            selectedLogCategories = new List<string>().ToArray()
                        },
                        new LoggerSettings()
                        {
                            componentName = ComponentNames.SparkAudioWebRTC,
                            selectedLogLevel = LogLevel.TYPE.NONE,
                            selectedLogCategories = new List<string>().ToArray()
                        },
                        new LoggerSettings()
                        {
                            componentName = ComponentNames.AVCClientPanel,
                            selectedLogLevel = LogLevel.TYPE.NONE,
                            selectedLogCategories = new List<string>().ToArray()
                        },
                        new LoggerSettings()
                        {
                            componentName = ComponentNames.SparkVideoWebRTC,
                            selectedLogLevel = LogLevel.TYPE.NONE,
                            selectedLogCategories = new List<string>().ToArray()
                        },
                        new LoggerSettings()
                        {
                            componentName = ComponentNames.SparkManager,
                            selectedLogLevel = LogLevel.TYPE.NONE,
                            selectedLogCategories = new List<string>().ToArray()
                        }
            }
        };
        //Properties
        public static LogComponentNames ComponentNames
        {
            get { return names; }
        }

        /// <summary>
        /// Static, so callers can read the name without creating a manager.
        /// </summary>
        public static String CustomUseCaseFileName
        {
            get { return customUseCaseFileName; }
        }

        /// <summary>
        /// The setter persists the flag first, then pushes the matching settings both to the engine
        /// and to this UI's own logger.
        /// </summary>
        public bool EnableDiagnosticLogging
        {
            get
            {
                // Reads user config on every access rather than caching, so it reflects the flag
                // as last stored.
                return UserConfigManager.Diagnostics.EnableDiagnosticLogging; ;
            }
            set
            {
                // The flag is stored before any logger changes, and the branch below reads this
                // stored value back instead of using value.
                UserConfigManager.Diagnostics.EnableDiagnosticLogging = value;
                LoggerSettings[] loggerSettings;

                if(UserConfigManager.Diagnostics.EnableDiagnosticLogging)
                {
                    // When there are no settings to apply, enabling only stores the flag and
                    // changes no logger.
                    if (applySettings.Count > 0)
                    {
                        // For example, after construction this holds the six DEBUG entries, and
                        // each request is given its own copy as an array.
                        loggerSettings = applySettings.ToArray();
                        // The engine is updated first and the local logger second, and both
                        // receive the same array.
                        engine.RequestSetLoggerSettings(loggerSettings);
                        DorlaNixLogger.LoggerInstance.ProcessLogSettings(loggerSettings);
                    }
                } 
                else
                {
                    // Unlike the enable path, disabling always pushes settings, even when
                    // applySettings is empty.
                    loggerSettings = disableDiagnostics.ComponentSettings.ToArray();
                    engine.RequestSetLoggerSettings(loggerSettings);
                    DorlaNixLogger.LoggerInstance.ProcessLogSettings(loggerSettings);
                }
            }
        }

        //Methods
        public DiagnosticsLogManager()
        {
            // Building the settings here makes applySettings ready before the
            // EnableDiagnosticLogging setter can be called.
            InitializeDefaultLogUseCases();
        }

        //Helper Functions
        private void InitializeDefaultLogUseCases()
        {
            //use built in desc and title
            Application app = Application.Current;


            //Use all recognized log categories and levels
            List<string> avcLogCategories = new List<string>();
            // Categories are taken from the loggers themselves, so new enum values are included
            // without editing this list.
            foreach (etAVCLogCat avcLogCat in MelvaTo.Logger<etAVCLogCat>.AvailableLogCategories)
            {
                avcLogCategories.Add(avcLogCat.ToString());
            }


            // Enum ToString yields each member's name, which becomes the category string sent in
            // the settings.
            List<string> dorlanixLogCategories = new List<string>();
            foreach (etDorlaNixLogCat dorlanixLogCat in MelvaTo.Logger<etDorlaNixLogCat>.AvailableLogCategories)
            {
                dorlanixLogCategories.Add(dorlanixLogCat.ToString());
            }


            List<string> sparkMgrLogCategories = new List<string>();
            // Spark manager categories come from SparkAPILogger rather than from MelvaTo.Logger.
            foreach (etSparkManagerLogCat smLogCat in SparkAPILogger<etSparkManagerLogCat>.AvailableLogCategories)
            {
                sparkMgrLogCategories.Add(smLogCat.ToString());
            }


            // Every component is set to DEBUG. Spark manager and this UI use the category lists
            // gathered above, the spark core uses the static list, and the WebRTC and AVC panel
            // entries use fixed names.
            defaultUseCase = new LogUseCase()
            {
                Title = "All",
                ComponentSettings = new List<LoggerSettings>()
                {
                    new LoggerSettings()
                    {
                        // The static array is assigned by reference, so this entry and every
                        // instance share the same category array.
                        componentName = ComponentNames.SparkCoreLocal,
                        selectedLogLevel = LogLevel.TYPE.DEBUG,
                        selectedLogCategories = sparkCoreLocalAllCatList
                    },
                    new LoggerSettings()
                    {
                        componentName = ComponentNames.SparkManager,
                        selectedLogLevel =  LogLevel.TYPE.DEBUG,
                        selectedLogCategories = sparkMgrLogCategories.ToArray()
                    },
                    new LoggerSettings()
                    {
                        componentName = ComponentNames.Dorlanix,
                        selectedLogLevel = LogLevel.TYPE.DEBUG,
                        selectedLogCategories = dorlanixLogCategories.ToArray()
                    },
                    new LoggerSettings()
                    {
                        componentName = ComponentNames.SparkVideoWebRTC,
                        selectedLogLevel = LogLevel.TYPE.DEBUG,
                        selectedLogCategories = new List<string>() {"TRACE", "API", "DEBUG"}.ToArray()
                    },
                    new LoggerSettings()
                    {
                        componentName = ComponentNames.SparkAudioWebRTC,
                        selectedLogLevel = LogLevel.TYPE.DEBUG,
                        selectedLogCategories = new List<string>() {"TRACE", "API", "DEBUG", "RTP"}.ToArray()
                    },
                    new LoggerSettings()
                    {
                        componentName = ComponentNames.AVCClientPanel,
                        selectedLogLevel = LogLevel.TYPE.DEBUG,
                        selectedLogCategories = new List<string>() {"UI", "VIDEO", "MESSAGING"}.ToArray()
                    }
                }
            };

            // Records at debug level that the default use case is being built.
            DorlaNixLogger.LoggerInstance.LogDebug(etDorlaNixLogCat.INTERNALS, "ApplyUseCase: default \n");

            // Entries are matched by component name alone.
            Comparer<LoggerSettings> loggerSettingComparer = new Comparer<LoggerSettings>((x, y) => x.componentName == y.componentName);
            // Union keeps the first list's entry for each component, so the DEBUG defaults take
            // priority. Any component found only in the disable list is added at level NONE, which
            // means every component receives a setting.
            applySettings = defaultUseCase.ComponentSettings.Union(disableDiagnostics.ComponentSettings, loggerSettingComparer).ToList();
           
        }

        /*Export to .xml file*/
        public static bool ExportLogUsesCaseToFile(List<LogUseCase> usecases, string fullFilePath)
        {
            // Any exception from building the serializer, opening the file or writing is caught,
            // so callers get false instead of an exception.
            try
            {

                // XmlSerializer needs LogUseCase and LoggerSettings to be serialisable by it,
                // meaning public types with parameterless constructors.
                System.Xml.Serialization.XmlSerializer writer =
                    new System.Xml.Serialization.XmlSerializer(typeof(List<LogUseCase>));
                // StreamWriter creates the file, or overwrites it if it already exists at this
                // path.
                System.IO.TextWriter file = new System.IO.StreamWriter(fullFilePath);
                writer.Serialize(file, usecases);
                // The writer is closed only when serialisation succeeds; if it throws, the file
                // handle is left open until it is finalised.
                file.Close();

                return true;
            }
            catch (Exception e)
            {
                // The path is included so the failed export can be traced in the log.
                DorlaNixLogger.LoggerInstance.LogError(etDorlaNixLogCat.INTERNALS, "Failed to Expoert Log Use Cases to File " + fullFilePath + "\n");
                // The full exception is logged separately after the summary line.
                DorlaNixLogger.LoggerInstance.LogException(e);


                return false;
            }

        }
    }
}
