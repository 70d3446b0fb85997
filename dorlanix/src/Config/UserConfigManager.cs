/*
 * Holds the program's user settings as one static UserData object and keeps it in step with an XML
 * file in the program's data folder. Initialize sets the file path, then either loads that file
 * or, when it is absent, builds defaults and copies values from an older settings file. It also
 * hooks two logger events so that log level and category changes are written into the Diagnostics
 * section. Every load path ends in InitializeConfig, which replaces null sections with fresh
 * objects. Save writes the current object back, and SaveBackup and RemoveBackup manage a second
 * copy that Load falls back to when the main file cannot be parsed.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using Galdevia.UCA.SparkManager;
using System.Windows;
using AVCPanel;
using dorlanix.Docking;


namespace dorlanix.Config
{
    // provide all settings that need to be saved/retrieved into dorlanixconfig.xml
    public class UserConfigManager
    {
        /// <summary>
        /// Shared by all callers and by every instance. It starts as an empty UserData, and its
        /// sections stay null until InitializeConfig fills them.
        /// </summary>
        private static UserData m_Config = new UserData();
        private static readonly string defaultConfigFile = "dorlanixconfig.xml";
        private static readonly string defaultConfigFileBackup = "dorlanixconfig_bak.xml";
        /// <summary>
        /// Path used by Save and Load. Initialize replaces this bare file name with the data-folder
        /// path, so any save or load made before Initialize resolves the name against the current
        /// directory.
        /// </summary>
        private static string m_sConfigFile = defaultConfigFile;
        /// <summary>
        /// Name of the older settings file that MigrateConfig reads from when no current file
        /// exists.
        /// </summary>
        private static string oldConfigFileName = "uiconfig.xml";

        /// <summary>
        /// Creating an instance only fills the missing sections of the shared static settings; it
        /// loads and saves nothing.
        /// </summary>
        public UserConfigManager()
        {
            InitializeConfig();
        }

        public static event System.Action FontSettingsUpdated;
        /// <summary>
        /// Callers raise this after font settings change; with no subscribers the null check makes
        /// it a no-op.
        /// </summary>
        public static void RaiseFontSettingsUpdatedEvent()
        {
            if (FontSettingsUpdated != null)
            {
                FontSettingsUpdated();
            }
        }

        /// <summary>
        /// Must run before the settings are read, since it sets the full path and loads or builds
        /// the data; Terminate undoes its event hookups.
        /// </summary>
        public static void Initialize()
        {
            ConfigFile = Utility.GetDataPath() + defaultConfigFile;

            // A missing current file means there is nothing to load, so defaults are built first
            // and MigrateConfig then has non-null sections to copy into.
            if( System.IO.File.Exists( ConfigFile ) == false )
            {
                InitializeConfig();

                MigrateConfig();
            }
            else
                Load();

            // From here on, log level and category changes made through either logger are copied
            // into Diagnostics and persist with the next Save.
            APILogger.LoggerInstance.LoggingSettingsUpdatedEvent += new APILogger.LoggingSettingUpdated( APILoggerInstance_LoggingSettingsUpdatedEvent );
            AVCLogger.LoggerInstance.LoggingSettingsUpdatedEvent += new AVCLogger.LoggingSettingUpdated( AVCLoggerInstance_LoggingSettingsUpdatedEvent );
        }

        public static void Terminate()
        {
            // Removing a newly created delegate works because delegates compare equal when they
            // wrap the same static method, so this detaches the handlers added in Initialize.
            APILogger.LoggerInstance.LoggingSettingsUpdatedEvent -= new APILogger.LoggingSettingUpdated( APILoggerInstance_LoggingSettingsUpdatedEvent );
            AVCLogger.LoggerInstance.LoggingSettingsUpdatedEvent -= new AVCLogger.LoggingSettingUpdated( AVCLoggerInstance_LoggingSettingsUpdatedEvent );
        }

        // Init the configuration in the event the file does NOT exist, or a data element is missing in the configuration file
        private static void InitializeConfig()
        {
            // Each check creates only what is null, so values already loaded from the file are
            // kept and the method can run any number of times.
            if( m_Config == null )
            {
                m_Config = new UserData();
            }

            if( m_Config.Audio == null )
            {
                m_Config.Audio = new AudioData();
            }

            if( m_Config.Conferencing == null )
            {
                m_Config.Conferencing = new ConferencingData();
            }

            if( m_Config.Diagnostics == null )
            {
                m_Config.Diagnostics = new DiagnosticsData();
            }

            if( m_Config.Dialpad == null )
            {
                m_Config.Dialpad = new DialpadData();
            }

            if( m_Config.Display == null )
            {
                m_Config.Display = new DisplayData();
            }

            // The Specified flag records whether this value was ever set; once it is true, later
            // runs keep the stored choice instead of recomputing the default.
            if (m_Config.Display.ContactDisplayNameFormatFirstLastSpecified == false)
            {
                // The default value of ContactDisplayNameFormatFirstLast is false, thus, initialize it
                // to true unless the UI culture is Japanese, Chinese or Korean
                string cultureName = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                // For example, a UI culture of "en-US" gives true and "ko-KR" gives false; the
                // match is exact, so "zh-TW" also gives true.
                bool bTrueForFirstLast = ((cultureName == "ja-JP") || (cultureName == "zh-CN") || (cultureName == "ko-KR")) ? false : true;
                m_Config.Display.ContactDisplayNameFormatFirstLast = bTrueForFirstLast;
                m_Config.Display.ContactDisplayNameFormatFirstLastSpecified = true;
            }

            if( m_Config.Features == null )
            {
                m_Config.Features = new FeatureData();
            }

            if( m_Config.Messaging == null )
            {
                m_Config.Messaging = new MessagingData();
            }

            if( m_Config.Application == null )
            {
                m_Config.Application = new ApplicationData();
            }

            if( m_Config.Video == null )
            {
                m_Config.Video = new VideoData();
            }

            if( m_Config.InstantMessaging == null )
            {
                m_Config.InstantMessaging = new InstantMessagingData();
            }

            if( m_Config.QualityOfService == null )
            {
                m_Config.QualityOfService = new QualityOfServiceData();
            }

            // Window positions are nested inside Display and Video, so these checks must come
            // after the ones that create those sections.
            if( m_Config.Display.MainWindowPosition == null )
                m_Config.Display.MainWindowPosition = new Position();

            if( m_Config.Video.WindowPosition == null )
                m_Config.Video.WindowPosition = new Position();

            if( m_Config.HotKeys == null )
                m_Config.HotKeys = new HotKeysData();

            if( m_Config.SoundRegistryKeys == null )
                m_Config.SoundRegistryKeys = new SoundsRegistryKeysData();
        }

        /// <summary>
        /// Stores the level as its enum name and the categories comma-joined, so a list of "Audio"
        /// and "Video" becomes "Audio,Video".
        /// </summary>
        static void APILoggerInstance_LoggingSettingsUpdatedEvent( Galdevia.UCA.Logger.LEVEL level, string[] categories )
        {
            m_Config.Diagnostics.APILogLevel = level.ToString();
            m_Config.Diagnostics.APISelectedCategories = string.Join( ",", categories );
        }

        static void AVCLoggerInstance_LoggingSettingsUpdatedEvent( MelvaTo.LEVEL level, string[] categories )
        {
            m_Config.Diagnostics.AVCLogLevel = level.ToString();
            m_Config.Diagnostics.AVCSelectedCategories = string.Join( ",", categories );
        }

        /// <summary>
        /// Setting this changes both the target of Save and the source of Load; SaveBackup and
        /// RemoveBackup still build their path from the data folder.
        /// </summary>
        public static string ConfigFile
        {
            get { return m_sConfigFile; }
            set { m_sConfigFile = value; }
        }

        /// <summary>
        /// Each section property returns the live object inside the shared settings, so changes
        /// made through it stay in memory and are written by the next Save.
        /// </summary>
        public static AudioData Audio
        {
            get { return m_Config.Audio; }
        }

        public static ConferencingData Conferencing
        {
            get { return m_Config.Conferencing; }
        }

        public static DiagnosticsData Diagnostics
        {
            get { return m_Config.Diagnostics; }
        }

        public static DialpadData Dialpad
        {
            get { return m_Config.Dialpad; }
        }

        public static DisplayData Display
        {
            get { return m_Config.Display; }
        }

        public static FeatureData Features
        {
            get { return m_Config.Features; }
        }

        public static MessagingData Messaging
        {
            get { return m_Config.Messaging; }
        }

        public static ApplicationData AppData
        {
            get { return m_Config.Application; }
        }

        public static VideoData Video
        {
            get { return m_Config.Video; }
        }

        public static InstantMessagingData InstantMessaging
        {
            get { return m_Config.InstantMessaging; }
        }

        public static QualityOfServiceData QualityOfService
        {
            get { return m_Config.QualityOfService; }
        }

        public static HotKeysData HotKeysList
        {
            get { return m_Config.HotKeys; }
        }

        public static SoundsRegistryKeysData SoundsRegistryKeysList
        {
            get { return m_Config.SoundRegistryKeys; }
        }

        /// <summary>
        /// The dock position is stored as text. Any value that is not a DockPosition name or
        /// number, including null, makes Enum.Parse throw, and the getter then returns BOTTOM. The
        /// setter stores the enum name, which parses back to the same value.
        /// </summary>
        public static DockPosition DialpadDockPosition
        {
            get
            {
                try
                {
                    DockPosition value = (DockPosition)Enum.Parse( typeof( DockPosition ), Dialpad.DockPosition );
                    return value;
                }
                catch( Exception )
                {
                    return DockPosition.BOTTOM;
                }
            }
            set
            {
                Dialpad.DockPosition = value.ToString();
            }
        }

        /// <summary>
        /// Same text round trip and BOTTOM fallback as DialpadDockPosition, applied to the
        /// Conferencing section.
        /// </summary>
        public static DockPosition ConfDockPosition
        {
            get
            {
                try
                {
                    DockPosition value = (DockPosition)Enum.Parse( typeof( DockPosition ), Conferencing.DockPosition );
                    return value;
                }
                catch( Exception )
                {
                    return DockPosition.BOTTOM;
                }
            }
            set
            {
                Conferencing.DockPosition = value.ToString();
            }
        }

        // serialize into memory first, then write the whole xml file at once
        public static void Save()
        {
            // If serialization throws, nothing has been written yet, so the existing file stays as
            // it was. Any error is only written to debug output, and the caller is not told.
            try
            {
                XmlSerializer xmlOut = new XmlSerializer( typeof( UserData ) );
                using( MemoryStream ms = new MemoryStream() )
                {
                    xmlOut.Serialize( ms, m_Config );
                    System.IO.File.WriteAllBytes( m_sConfigFile, ms.ToArray() );
                }

            }
            catch( Exception exSave )
            {
                System.Diagnostics.Debug.WriteLine( exSave.Message );
            }

        }

        //for backup configruaiton

        public static void SaveBackup()
        {
            try
            {
                XmlSerializer xmlOut = new XmlSerializer( typeof( UserData ) );
                using( MemoryStream ms = new MemoryStream() )
                {

                    xmlOut.Serialize( ms, m_Config );
                    // Always written to the data folder under the backup name, whatever ConfigFile
                    // is set to.
                    System.IO.File.WriteAllBytes( Utility.GetDataPath() + defaultConfigFileBackup, ms.ToArray() );
                }
            }

            catch( Exception exSave )
            {
                System.Diagnostics.Debug.WriteLine( exSave.Message );
            }
        }

        public static void RemoveBackup()
        {
            try
            {
                // The backup is deleted only when the main file exists, so a backup is kept
                // whenever there is no main file.
                if( System.IO.File.Exists( m_sConfigFile ) )
                {
                    System.IO.File.Delete( Utility.GetDataPath() + defaultConfigFileBackup );
                }
            }
            catch( Exception exSave )
            {
                System.Diagnostics.Debug.WriteLine( exSave.Message );
            }

        }

        // load from xml file
        private static void Load()
        {
            // Declared outside the try blocks so that the finally block can close whichever file
            // was opened last.
            TextReader reader = null;
            try
            {
                if( System.IO.File.Exists( m_sConfigFile ) )
                {
                    try
                    {
                        XmlSerializer xSerializer = new XmlSerializer( typeof( UserData ) );

                        // initially make sure to create reader and writer objects for XML serialization
                        reader = new StreamReader( m_sConfigFile );

                        // Replaces the whole shared object. Sections that are absent from the XML
                        // come back null and are filled by InitializeConfig in the finally block.
                        m_Config = (UserData)xSerializer.Deserialize( reader );

                        // When the administrator settings forbid language changes, or the file
                        // holds no culture, the installed culture overrides the stored one.
                        if( !AdminConfig.Login.AllowLanguageChange || string.IsNullOrEmpty( m_Config.Application.CultureName ) )
                        {
                            m_Config.Application.CultureName = AdminConfig.InstallConfig.CultureName;
                        }
                    }
                    catch( InvalidOperationException e )
                    {
                        // XmlSerializer reports malformed or unexpected XML as
                        // InvalidOperationException. In that case the backup file is read instead;
                        // other exceptions go straight to the outer handler.
                        System.Diagnostics.Debug.WriteLine( e.Message );

                        XmlSerializer xSerializer = new XmlSerializer( typeof( UserData ) );

                        // The reader variable is reused for the backup and only the last reader is
                        // closed in finally, so the main file's reader must be closed here first.
                        if( reader != null )
                        {
                            reader.Close();
                        }
                        // initially make sure to create reader and writer objects for XML serialization
                        reader = new StreamReader( Utility.GetDataPath() + defaultConfigFileBackup );

                        m_Config = (UserData)xSerializer.Deserialize( reader );
                        if( !AdminConfig.Login.AllowLanguageChange || string.IsNullOrEmpty( m_Config.Application.CultureName ) )
                        {
                            m_Config.Application.CultureName = AdminConfig.InstallConfig.CultureName;
                        }
                        // A backup that reads correctly is written over the unreadable main file,
                        // so the next start loads from the main file again.
                        Save();
                    }

                }
            }
            catch( Exception exLoad )
            {
                // Errors here are only logged. m_Config keeps its previous object unless a
                // deserialize call has already succeeded.
                System.Diagnostics.Debug.WriteLine( exLoad.Message );
            }
            finally
            {
                if( reader != null )
                    reader.Close();

                // if some parameter was missing because config file was created with prior version, moved to new version, initialize it
                InitializeConfig();

            }

        }

        // Migrate configuration
        private static void MigrateConfig()
        {
            // Without the old file there is nothing to migrate: only the culture rule used by Load
            // is applied, and the defaults stand.
            if( System.IO.File.Exists( Utility.GetDataPath() + oldConfigFileName ) == false )
            {

                if( AdminConfig.Login.AllowLanguageChange == false || String.IsNullOrEmpty( m_Config.Application.CultureName ) )
                {
                    m_Config.Application.CultureName = AdminConfig.InstallConfig.CultureName;
                }

                return;
            }

            // Load the entire old configuration
            OldUserData oldConfig = new OldUserData();

            // Parse
            m_Config.Application.CultureName = oldConfig.CultureName;
            // Values are copied section by section into the defaults built by InitializeConfig, so
            // any setting not copied here keeps its default.
            m_Config.Application.BypassPortLogic = oldConfig.BypassPortLogic;
            m_Config.Application.BypassRecovery = oldConfig.BypassRecovery;
            m_Config.Application.LastTuningWizardVersionRun = oldConfig.LastTuningWizardVersionRun;
            m_Config.Application.AutoLogin = oldConfig.AutoLogin;

            m_Config.Features.PortalLogoffDelay = oldConfig.PortalLogoffDelay;
            m_Config.Features.ContactLookupDelay = oldConfig.ContactLookupDelay;
            m_Config.Features.EnableWipeToDial = oldConfig.EnableWipeToDial;

            m_Config.Diagnostics.EnableDiagnosticLogging = oldConfig.EnableDiagnosticLogging;
            m_Config.Diagnostics.SelectedDiagnosticLoggingIssue = oldConfig.SelectedDiagnosticLoggingIssue;

            // A fresh Position replaces the default. When the old file has no main window
            // position, the new one keeps the Position defaults; otherwise the four fields are
            // copied one by one.
            m_Config.Display.MainWindowPosition = new Position();
            if( oldConfig.MainWindowPosition != null )
            {
                m_Config.Display.MainWindowPosition.Height = oldConfig.MainWindowPosition.Height;
                m_Config.Display.MainWindowPosition.Left = oldConfig.MainWindowPosition.Left;
                m_Config.Display.MainWindowPosition.Top = oldConfig.MainWindowPosition.Top;
                m_Config.Display.MainWindowPosition.Width = oldConfig.MainWindowPosition.Width;
            }

            m_Config.Display.LineDisplayVisible = oldConfig.LineDisplayVisible;
            m_Config.Display.DisplayCallAlerts = oldConfig.DisplayCallAlerts;
            m_Config.Display.ShowBalloonTip = oldConfig.ShowBalloonTip;
            // Old enum values map by name to the new ones, and a value with no matching case
            // leaves InboxDisplayMode at its default.
            switch( oldConfig.InboxDisplayMode )
            {
                case OldInboxDisplayMode.NONE: m_Config.Display.InboxDisplayMode = InboxDisplayMode.None;
                    break;
                case OldInboxDisplayMode.CALL_LOG: m_Config.Display.InboxDisplayMode = InboxDisplayMode.CallLog;
                    break;
                case OldInboxDisplayMode.CONTACTS: m_Config.Display.InboxDisplayMode = InboxDisplayMode.Contacts;
                    break;
                case OldInboxDisplayMode.MESSAGES: m_Config.Display.InboxDisplayMode = InboxDisplayMode.Messages;
                    break;
            }

            m_Config.Display.InboxHeight = oldConfig.InboxHeight;
            m_Config.Display.InboxWidth = oldConfig.InboxWidth;

            // As with the inbox mode, an old access mode with no matching case keeps the default.
            switch( oldConfig.MessageAccessMode )
            {
                case OldMessageAccessMode.APPLICATION: m_Config.Messaging.MessageAccessMode = MessageAccessMode.Application;
                    break;
                case OldMessageAccessMode.DIAL_NUMBER: m_Config.Messaging.MessageAccessMode = MessageAccessMode.DialNumber;
                    break;
                case OldMessageAccessMode.WEBPAGE: m_Config.Messaging.MessageAccessMode = MessageAccessMode.Webpage;
                    break;
            }

            m_Config.Messaging.EnableMessageAccess = oldConfig.EnableMessageAccess;
            m_Config.Messaging.MessageAccessNumber = oldConfig.MessageAccessNumber;
            m_Config.Messaging.MessageAccessApplication = oldConfig.MessageAccessApplication;
            m_Config.Messaging.MessageAccessWebPage = oldConfig.MessageAccessWebPage;

            m_Config.Video.WindowPosition = new Position();
            if( oldConfig.VideoWindowPosition != null )
            {
                m_Config.Video.WindowPosition.Height = oldConfig.VideoWindowPosition.Height;
                m_Config.Video.WindowPosition.Left = oldConfig.VideoWindowPosition.Left;
                m_Config.Video.WindowPosition.Top = oldConfig.VideoWindowPosition.Top;
                m_Config.Video.WindowPosition.Width = oldConfig.VideoWindowPosition.Width;
            }

            m_Config.Video.DisplayVideoOnLogin = oldConfig.DisplayVideoOnLogin;
            m_Config.Video.ShowFullScreenWarning = oldConfig.ShowFullScreenWarning;
            m_Config.Video.StretchFullScreenVideo = oldConfig.StretchFullScreenVideo;
            m_Config.Video.WindowAlwaysOnTop = oldConfig.VideoWindowAlwaysOnTop;

            m_Config.Audio.MuteRinging = oldConfig.MuteRinging;
            m_Config.Audio.MaxAGCComfortLevel = oldConfig.MaxAgcComfortLevel;
            m_Config.Audio.MinAGCComfortLevel = oldConfig.MinAgcComfortLevel;
            m_Config.Audio.AlwaysUseLWMValue = oldConfig.AlwaysUseLWMValue;
            m_Config.Audio.AgcTargetSignalLevel = oldConfig.AgcTargetSignalLevel;
            m_Config.Application.StatsUpdateFreq = oldConfig.AudioStatisticUpdateFreq;

            // Dialpad data
            m_Config.Dialpad.FloatLocation_x = oldConfig.DialpadFloatLocation.X;
            m_Config.Dialpad.FloatLocation_y = oldConfig.DialpadFloatLocation.Y;
            // Stored as the enum name so that DialpadDockPosition can parse it back.
            m_Config.Dialpad.DockPosition = oldConfig.DialpadDockPosition.ToString();
            m_Config.Dialpad.Visible = oldConfig.DialpadVisible;
            m_Config.Dialpad.ExpandedFeaturesSize_height = oldConfig.DialpadExpandedFeaturesSize.Height;
            m_Config.Dialpad.ExpandedFeaturesSize_width = oldConfig.DialpadExpandedFeaturesSize.Width;
            m_Config.Dialpad.ExpandedFeaturesVisible = oldConfig.DialpadExpandedFeaturesVisible;

            // Conferencing data
            m_Config.Conferencing.FloatLocation_x = oldConfig.ConferenceFloatLocation.X;
            m_Config.Conferencing.FloatLocation_y = oldConfig.ConferenceFloatLocation.Y;
            // Stored as the enum name so that ConfDockPosition can parse it back.
            m_Config.Conferencing.DockPosition = oldConfig.ConferenceDockPosition.ToString();
            m_Config.Conferencing.Visible = oldConfig.ConferenceVisible;
            m_Config.Conferencing.ParticipantsListSize_height = oldConfig.ConferenceParticipantsListSize.Height;
            m_Config.Conferencing.ParticipantsListSize_width = oldConfig.ConferenceParticipantsListSize.Width;

            // Save the new configuration format
            Save();

            // Delete the entire old configruation file, only once the new one has been written
            if( System.IO.File.Exists( m_sConfigFile ) )
                oldConfig.DeleteConfig();
            oldConfig = null;
        }
    }
}
