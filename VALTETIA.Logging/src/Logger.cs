/*
 * Configures log4net for the process, either from a per-file-version XML config file or from a
 * programmatic rolling file appender. Both setup methods share one lock and the configured flag,
 * so the first one that succeeds wins until LoggingRootDirectory is set again. DebugEnabled
 * switches the root level by rewriting that same versioned config file on disk. Because
 * ConfigureLogging watches the file, a saved change can be reloaded while the process runs.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Reflection.Emit;
using log4net;
using log4net.Config;
using log4net.Util;
using log4net.Appender;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using VALTETIA.Common;
using log4net.Core;

namespace VALTETIA.Logging
{
    public static class Logger
    {
        public const string DefaultLogFile = "Galdevia.CollaborationServices.Install.log";
        private const string LoggingConfigurationFileName = "log4net.config";
        private static readonly string LoggingConfigurationFileNameWithVersion = string.Format("log4net.{0}.config", FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
        private static object configLock = new object();
        private static bool configured = false;
        /// <summary>
        /// The versioned config file sits directly in this root, while log files go in a subfolder
        /// named after the app.
        /// </summary>
        private static string loggingRootDirectory = SystemUtilities.UserApplicationDataDirectory;

        public static string LoggingDirectory { get; private set; }
        public static string LoggingRootDirectory
        {
            set
            {
                loggingRootDirectory = value;
                // Clearing the flag makes the next ConfigureLogging or ConfigureBasicLogging call
                // set logging up again under the new root.
                configured = false;
                LoggingDirectory = string.Empty;
            }

        }

        public static bool ConfigureLogging(string configPath, string appName)
        {
            lock (configLock)
            {
                if (!configured)
                {
                    // For example, root "C:\Data" and appName "Setup" give "C:\Data\Setup".
                    LoggingDirectory = Path.Combine(loggingRootDirectory, appName);
                    if (!Directory.Exists(LoggingDirectory))
                    {
                        Directory.CreateDirectory(LoggingDirectory);
                    }
                    var currentLoggingConfigurationFileName = Path.Combine(loggingRootDirectory, LoggingConfigurationFileNameWithVersion);
                    // The master copy is only used when no versioned file exists yet, so edits
                    // made through DebugEnabled persist across runs. File.Copy throws if the
                    // master file is missing.
                    if (!File.Exists(currentLoggingConfigurationFileName))
                    {

                        var masterFileName = Path.Combine(Path.Combine(configPath, "Logs"), LoggingConfigurationFileName);
                        File.Copy(masterFileName, currentLoggingConfigurationFileName);
                    }
                    // These global properties are set before configuring, so patterns in the
                    // config file such as %property{LoggingDir} resolve when the appenders start.
                    GlobalContext.Properties["LoggingDir"] = LoggingDirectory;
                    GlobalContext.Properties["AppName"] = appName;
                    GlobalContext.Properties["Procid"] = string.Format("{0}({1})", Process.GetCurrentProcess().ProcessName,
                                                                        Process.GetCurrentProcess().Id);
                    // This produces "user.DOMAIN", or just "user" when there is no domain name.
                    GlobalContext.Properties["Username"] = Environment.UserName + (string.IsNullOrEmpty(Environment.UserDomainName) ? string.Empty : "." + Environment.UserDomainName);
                    if (File.Exists(currentLoggingConfigurationFileName))
                    {
                        FileInfo logSettings = new FileInfo(currentLoggingConfigurationFileName);
                        XmlConfigurator.ConfigureAndWatch(logSettings);
                        configured = true;
                    }
                }
            }
            // The method returns false if no config file was found, so a later call can try again.
            return configured;
        }


        public static bool DebugEnabled
        {
            get
            {
                // Inside this getter the declaring type is Logger, so the check uses that logger's
                // effective level.
                MethodBase m = MethodInfo.GetCurrentMethod();
                ILog logger = LogManager.GetLogger(m.DeclaringType);
                return logger.IsDebugEnabled;
            }
            set
            {
                // False sets the level to Info rather than removing the setting.
                UpdateLoggerLevel(value ? Level.Debug : Level.Info);
            }
        }

        private static void UpdateLoggerLevel(Level loggerLevel)
        {
            // The method only edits the file. The running configuration changes only if log4net is
            // watching the file, as it is after ConfigureLogging. If the file is missing, nothing
            // happens.
            var currentLoggingConfigurationFileName = Path.Combine(loggingRootDirectory, LoggingConfigurationFileNameWithVersion);
            if (File.Exists(currentLoggingConfigurationFileName))
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver set, loading the file does not fetch external DTDs or entities.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(currentLoggingConfigurationFileName);
                var navigator = xmlDocument.CreateNavigator();
                var compiledLevelNodePath = navigator.Compile("/log4net/root/level");
                var levelNodes = navigator.Select(compiledLevelNodePath);
                while (levelNodes.MoveNext())
                {
                    // The clone is moved instead of the iterator's own node, so moving onto the
                    // attribute and back does not disturb the iteration.
                    var levelNodeNavigator = levelNodes.Current.Clone();
                    // The document navigator is positioned on the root node, whose namespace URI
                    // is empty. Level names come out as, for example, "DEBUG" or "INFO".
                    SetAttribute(levelNodeNavigator, string.Empty, "value", navigator.NamespaceURI, loggerLevel.ToString());
                }
                xmlDocument.Save(currentLoggingConfigurationFileName);
            }
        }

        private static void SetAttribute(XPathNavigator navigator, string prefix, string localName, string namespaceURI, string value)
        {
            if (navigator.CanEdit)
            {
                if (navigator.MoveToAttribute(localName, namespaceURI))
                {
                    navigator.SetValue(value);
                    // Returning to the element keeps the navigator on the same node it had before
                    // the edit.
                    navigator.MoveToParent();
                }
                else
                {
                    // CreateAttribute adds the attribute to the current element and leaves the
                    // navigator on that element.
                    navigator.CreateAttribute(prefix, localName, namespaceURI, value);
                }
            }
        }

        public static void ConfigureBasicLogging(string logFilePath)
        {
            lock (configLock)
            {
                if (!configured)
                {
                    LoggingDirectory = Path.GetDirectoryName(logFilePath);

                    // Each setting must be assigned before ActivateOptions, which applies them and
                    // opens the file.
                    RollingFileAppender roller = new RollingFileAppender();
                    roller.Layout = new log4net.Layout.PatternLayout("%d %-5p [%C{1}.%M.%line] - %m%n");
                    roller.MaximumFileSize = "100KB";
                    roller.MaxSizeRollBackups = 5;
                    // The log rolls by size: at 100KB the file becomes ".1", older backups shift
                    // up, and anything past ".5" is deleted.
                    roller.RollingStyle = RollingFileAppender.RollingMode.Size;
                    roller.AppendToFile = true;
                    roller.File = logFilePath;
                    roller.Name = "XXXRFA";
                    roller.ActivateOptions();
                    BasicConfigurator.Configure(roller);
                    configured = true;
                }
            }
        }
    }


}
