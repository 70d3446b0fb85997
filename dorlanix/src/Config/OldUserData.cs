/*
 * Keeps a set of client UI settings in memory and mirrors each one into an XML file named
 * uiconfig.xml in the folder given by Utility.GetDataPath. The constructor sets the path and calls
 * Load, which reads the file into one XmlDocument, looks up each named Parameter, parses its text
 * into a typed field and, for many settings, writes a corrected value back when the text does not
 * parse. Every property setter assigns its field and then calls SetValue, which edits the matching
 * Parameter node or appends a new one, and then saves the whole document at once. GetParameter,
 * GetValue, SetValue, UpdateParameter and AddParameter all share the xmlDoc field, and the param*
 * strings are the exact names stored in the file. A setting absent from the file keeps its field
 * initializer until a setter writes it for the first time.
 */
using System;
using Galdevia.UCA.SparkManager;

using System.Xml;
using System.IO;

using System.Windows;
using dorlanix.Docking;
using System.Windows.Controls;

namespace dorlanix.Config
{
    /// <summary>
    /// The file holds a root element (named ParameterList when this class creates it) containing
    /// Parameter elements, each with a Name child matched by exact text and a Value child holding
    /// the setting as a string. Each instance owns its own XmlDocument and saves it whole, so if
    /// two instances use the same path, whichever saves last decides the file's contents.
    /// </summary>
    public class OldUserData
    {
        // culture
        private String culturename = "en-US";

        // logging
        private bool enabledebuglog = true;

        // Diagnostic Logging
        private bool enablediagnosticlogging = false;
        /// <summary>
        /// Load copies this text back unchanged and does not check it, so any string is accepted.
        /// </summary>
        private string selecteddiagnosticloggingissue = "";

        // position
        private OldPosition mainwindowposition = new OldPosition();

        // Line Display
        private bool linedisplayvisible = false;

        // Inbox
        private OldInboxDisplayMode inboxdisplaymode = OldInboxDisplayMode.NONE;

        // Message Access        
        private OldMessageAccessMode messageaccessmode = OldMessageAccessMode.DIAL_NUMBER; // default to dial number
        private bool enablemessageaccess = false; // default to feature is off
        /// <summary>
        /// Load copies the stored text for this field and the next two fields as it is, with no
        /// parsing. They stay empty strings when the file has no entry for them.
        /// </summary>
        private string messageaccessnumber = "";
        private string messageaccessapplication = "";
        private string messageaccesswebpage = "";

        // port
        private bool bypassportlogic = false;

        // recovery
        private bool bypassrecovery = false;

        // call alert
        private bool displaycallalerts = true;

        // video wizard 
        private string lastTuningWizardVersionRun = "";

        // onexportal
        private int portallogoffdelay = 0;

        //call control
        private bool muteringing = false;

        //contact lookup
        private int contactlookupdelay = 500;

        // Quality Statistics
        private int audiostatisticupdatefreq = 5000; // 5000 means 5 seconds

        // Inbox Height
        private Double inboxheight = 195;

        // Inbox Width
        private Double inboxwidth = 480;

        // Auto Login
        private bool autologin = false;

        /// <summary>
        /// wipet o dial
        /// </summary>
        private bool enablewipetodial = true;

        //alwaysuselwm
        private bool alwaysuselwmvalue = false;

        /// <summary>
        /// balloontip
        /// </summary>
        private bool showballoontip = true;

        /// <summary>
        /// dial pad
        /// </summary>
        private Point dialpadfloatlocation = new Point(-1234.0, -1234.0);
        /// <summary>
        /// The initializer is BOTTOM. When stored text fails Enum.Parse, Load sets FLOAT instead
        /// and writes FLOAT back to the file.
        /// </summary>
        private DockPosition dialpaddockposition = DockPosition.BOTTOM;
        private bool dialpadvisible = false;
        /// <summary>
        /// Load restores this same 469 by 103 size and writes it back when the stored text fails
        /// Size.Parse.
        /// </summary>
        private Size dialpadexpandedfeaturessize = new Size(469.0,103.0);
        private bool dialpadexpandedfeaturesvisible = false;

        /// <summary>
        /// conference list etc
        /// </summary>
        private Point conferencefloatlocation = new Point(-1234.0, -1234.0);
        /// <summary>
        /// FLOAT is also the value Load falls back to, and writes back, when the stored dock
        /// position does not parse.
        /// </summary>
        private DockPosition conferencedockposition = DockPosition.FLOAT;
        private bool conferencevisible = false;
        /// <summary>
        /// Load reuses this same 0 by 291 size as its fallback when the stored text fails
        /// Size.Parse.
        /// </summary>
        private Size conferenceparticipantslistsize = new Size(0.0, 291.0);

        // agc settings
        private int maxagccomfortlevel = 28000;
        /// <summary>
        /// Load reads each of the three AGC levels on its own with Int32.TryParse. A stored level
        /// replaces its initializer only when it parses; text that does not parse leaves the
        /// initializer and the file unchanged.
        /// </summary>
        private int minagccomfortlevel = 4000;
        private int agctargetsignallevel = 5600;

        /// <summary>
        /// video
        /// </summary>
        private OldPosition videowindowposition = new OldPosition();
        /// <summary>
        /// When the stored text fails Boolean.Parse, Load sets this field to true and writes True
        /// back.
        /// </summary>
        private bool displayVideoonLogin = true;
        private int videostatsupdatefreq = 5; // seconds
        private bool showfullscreenwarning = true;
        private bool stretchfullscreenvideo = false;
        private bool videowindowalwaysontop = false;
        /// <summary>
        /// In WPF, Size.Empty is a special value whose IsEmpty is true. Load also falls back to it
        /// when the stored size fails to parse.
        /// </summary>
        private Size videowindowsize = Size.Empty;

        



        public OldUserData()
        {
            configFilePath = Utility.GetDataPath() + "uiconfig.xml";
            // Field initializers, including xmlDoc and every param* key, have already run at this
            // point, so Load can use them. Any exception from Load other than a caught
            // XmlException escapes the constructor.
            Load();
        }

        /// <summary>
        /// Only the file on disk is removed. xmlDoc and all fields keep their current values, so
        /// the next property set calls Save and recreates the file with every parameter still held
        /// in memory. A failure to delete is printed to the console and not rethrown.
        /// </summary>
        public void DeleteConfig()
        {
            try
            {
                if (File.Exists(configFilePath))
                {
                    File.Delete(configFilePath);
                }
            }
            catch (Exception)
            {
                Console.WriteLine("UNable to delete file " + configFilePath);
            }
        }

        public String CultureName
        {
            get { return culturename; }
            // Like every setter here, this assigns the field first and then SetValue saves the
            // whole file. Each assignment is therefore a synchronous disk write, and if the save
            // fails the exception comes out of the setter after the field has already changed.
            // This key's text is not validated here or in Load.
            set { culturename = value; SetValue(paramCultureName, value); }
        }

        public bool EnableDebugLog
        {
            get
            {
                return enabledebuglog;
            }
            set
            {
                enabledebuglog = value;
                // bool.ToString writes "True" or "False", which Boolean.Parse in Load reads back.
                SetValue(paramEnableDebugLog, value.ToString());
            }
        }

        public bool EnableDiagnosticLogging
        {
            get
            {
                return enablediagnosticlogging;
            }
            set
            {
                enablediagnosticlogging = value;
                SetValue(paramEnableDiagnosticLogging, value.ToString());
            }
        }

        public string SelectedDiagnosticLoggingIssue
        {
            get
            {
                return selecteddiagnosticloggingissue;
            }
            set
            {
                selecteddiagnosticloggingissue = value;
                SetValue(paramSelectedDiagnosticLoggingIssue, value.ToString());
            }
        }

        public OldPosition VideoWindowPosition
        {
            get 
            { 
                return videowindowposition; 
            }
            set 
            {
                // A null position is stored as the text "null". On the next Load, that text goes
                // to OldPosition's constructor, and if the constructor throws, the field becomes
                // null again.
                videowindowposition = value;
                // an empty string does not work for all clients
                if (value != null)
                    SetValue(paramVideoWindowPosition, value.ToString());
                else
                    SetValue(paramVideoWindowPosition, "null");
            }
        }

        public OldPosition MainWindowPosition
        {
            get 
            { 
                return mainwindowposition; 
            }
            set 
            {
                mainwindowposition = value;
                // Null is handled the same way as in VideoWindowPosition: the text "null" is
                // written instead of a position string.
                if (value != null)
                    SetValue(paramMainWindowPosition, value.ToString());
                else
                    SetValue(paramMainWindowPosition, "null");
            }
        }

        public bool LineDisplayVisible
        {
            get
            {
                return linedisplayvisible;
            }
            set
            {
                linedisplayvisible = value;
                SetValue(paramLineDisplayVisible, value.ToString());
            }
        }

        public OldInboxDisplayMode InboxDisplayMode
        {
            get
            {
                return inboxdisplaymode;
            }
            set
            {
                inboxdisplaymode = value;
                // Enum ToString writes the member name, such as CALL_LOG. ParseInboxMode matches
                // that name exactly when the file is loaded again.
                SetValue(paramInboxDisplayMode, value.ToString());
            }
        }

        public OldMessageAccessMode MessageAccessMode
        {
            get
            {
                return messageaccessmode;
            }
            set
            {
                messageaccessmode = value;
                // The member name written here is read back by ParseMessageAccessMode, which maps
                // any text it does not recognise to DIAL_NUMBER.
                SetValue(paramMessageAccessMode, value.ToString());
            }
        }

        public bool EnableMessageAccess
        {
            get
            {
                return enablemessageaccess;
            }
            set
            {
                enablemessageaccess = value;
                // When this stored text fails Boolean.Parse, Load falls back to false and writes
                // it back.
                SetValue(paramEnableMessageAccess, value.ToString());
            }
        }

        public string MessageAccessNumber
        {
            get
            {
                return messageaccessnumber;
            }
            set
            {
                messageaccessnumber = value;

                // A null value sets the field but skips the write. The file keeps the previous
                // number, so the next Load brings that older value back.
                if (value != null)
                {
                    SetValue(paramMessageAccessNumber, value.ToString());
                }
            }
        }

        public string MessageAccessApplication
        {
            get
            {
                return messageaccessapplication;
            }
            set
            {
                messageaccessapplication = value;

                // Null is handled as in MessageAccessNumber: the field changes but the stored text
                // does not.
                if (value != null)
                {
                    SetValue(paramMessageAccessApplication, value.ToString());
                }
            }
        }

        public string MessageAccessWebPage
        {
            get
            {
                return messageaccesswebpage;
            }
            set
            {
                messageaccesswebpage = value;

                // Null is handled as in MessageAccessNumber: the field changes but the stored text
                // does not.
                if (value != null)
                {
                    SetValue(paramMessageAccessWebPage, value.ToString());
                }
            }
        }

        public bool BypassPortLogic
        {
            get
            {
                return bypassportlogic;
            }
            set
            {
                bypassportlogic = value;
                // When this stored text fails Boolean.Parse, Load falls back to false and writes
                // False back.
                SetValue(paramBypassPortLogic, value.ToString());
            }
        }

        public bool BypassRecovery
        {
            get
            {
                return bypassrecovery;
            }
            set
            {
                bypassrecovery = value;
                // When this stored text fails Boolean.Parse, Load falls back to false and writes
                // False back.
                SetValue(paramBypassRecovery, value.ToString());
            }
        }

        public bool DisplayCallAlerts
        {
            get
            {
                return displaycallalerts;
            }
            set
            {
                displaycallalerts = value;
                // When this stored text fails Boolean.Parse, Load sets false, not the
                // initializer's true, and writes False back.
                SetValue(paramDisplayCallAlerts, value.ToString());
            }
        }

        public bool DisplayVideoOnLogin
        {
            get
            {
                return displayVideoonLogin;
            }
            set
            {
                displayVideoonLogin = value;
                SetValue(paramDisplayVideoOnLogin, value.ToString());
            }
        }

        public string LastTuningWizardVersionRun
        {
            get
            {
                return lastTuningWizardVersionRun;
            }
            set
            {
                lastTuningWizardVersionRun = value;
                // Load copies the stored text for this setting as it is.
                SetValue(paramLastTuningWizardVersionRun, value.ToString());
            }
        }

        /// <summary>
        /// There is no setter, so only Load can change this value. It comes from the file's
        /// PortalLogoffDelay entry, and it is 0 when that entry is missing or does not parse.
        /// </summary>
        public int PortalLogoffDelay
        {
            get
            {
                return portallogoffdelay;
            }
        }

        public bool MuteRinging
        {
            get
            {
                return muteringing;
            }
            set
            {
                muteringing = value;
                SetValue(paramMuteRinging, value.ToString());
            }
        }

        public int ContactLookupDelay
        {
            get
            {
                return contactlookupdelay;
            }
            set
            {
                contactlookupdelay = value;
                // Load reads this with Int32.TryParse and never writes it back. A bad stored value
                // therefore stays in the file, and the field keeps 500.
                SetValue(paramContactLookupDelay, value.ToString());
            }
        }

        public int AudioStatisticUpdateFreq
        {
            get
            {
                return audiostatisticupdatefreq;
            }
            set
            {
                audiostatisticupdatefreq = value;
                // As with ContactLookupDelay, stored text that does not parse leaves the
                // initializer of 5000 in place and is not corrected in the file.
                SetValue(paramAudioStatisticUpdateFreq, value.ToString());
            }
        }

        public Double InboxHeight
        {
            get
            {
                return inboxheight;
            }
            set
            {
                inboxheight = value;
                // double.ToString here and Double.TryParse in Load both use the current culture. A
                // file written under one decimal separator may therefore parse differently when
                // the culture changes.
                SetValue(paramInboxHeight, value.ToString());
            }
        }

        public Double InboxWidth
        {
            get
            {
                return inboxwidth;
            }
            set
            {
                inboxwidth = value;
                SetValue(paramInboxWidth, value.ToString());
            }
        }

        public bool AutoLogin
        {
            get
            {
                return autologin;
            }
            set
            {
                autologin = value;
                // Load uses Boolean.TryParse for this setting. Bad text leaves false in place and
                // is not rewritten.
                SetValue(paramAutoLogin, value.ToString());
            }
        }

        public bool EnableWipeToDial
        {
            get
            {
                return enablewipetodial;
            }
            set
            {
                enablewipetodial = value;
                // When this stored text fails Boolean.Parse, Load falls back to true and writes
                // True back.
                SetValue(paramEnableWipeToDial, value.ToString());
            }
        }

        public bool AlwaysUseLWMValue
        {
            get
            {
                return alwaysuselwmvalue;
            }
            set
            {
                alwaysuselwmvalue = value;
                // When this stored text fails Boolean.Parse, Load sets true, not the initializer's
                // false, and writes True back.
                SetValue(paramAlwaysUseLWMValue, value.ToString());
            }
        }


        public bool ShowBalloonTip
        {
            get { return showballoontip; }
            // Bad stored text makes Load reset this field to true in memory only. Unlike the
            // settings around it, nothing is written back.
            set { showballoontip = value;         SetValue(paramShowBalloonTip, value.ToString()); }
        }

        public bool ShowFullScreenWarning
        {
            get { return showfullscreenwarning; }
            // Bad stored text makes Load reset this to true and write True back.
            set { showfullscreenwarning = value;  SetValue(paramShowFullScreenWarning, value.ToString()); }
        }

        public bool StretchFullScreenVideo
        {
            get { return stretchfullscreenvideo; }
            // Bad stored text makes Load reset this to false and write False back.
            set { stretchfullscreenvideo = value; SetValue(paramStretchFullScreenVideo, value.ToString()); }
        }

        #region Dial Pad

        public Point DialpadFloatLocation
        {
            get { return dialpadfloatlocation; }
            // The value is written with Point.ToString and read back with Point.Parse. Text that
            // does not parse brings back the initializer point and is overwritten with it.
            set { dialpadfloatlocation = value; SetValue(paramDialpadFloatLocation, dialpadfloatlocation.ToString()); }
        }

        public DockPosition DialpadDockPosition
        {
            get { return dialpaddockposition; }
            // The value is stored by member name. Enum.Parse in Load is case sensitive and also
            // accepts numeric text.
            set { dialpaddockposition = value; SetValue(paramDialpadDockPosition, dialpaddockposition.ToString()); }
        }

        public bool DialpadVisible
        {
            get { return dialpadvisible; }
            set { dialpadvisible = value; SetValue(paramDialpadVisible, value.ToString()); }
        }

        public Size DialpadExpandedFeaturesSize
        {
            get { return dialpadexpandedfeaturessize; }
            // The value is written with Size.ToString and read with Size.Parse. On failure, Load
            // restores 469 by 103 and saves it.
            set { dialpadexpandedfeaturessize = value; SetValue(paramDialpadExpandedFeaturesSize, dialpadexpandedfeaturessize.ToString()); }
        }

        public bool DialpadExpandedFeaturesVisible
        {
            get { return dialpadexpandedfeaturesvisible; }
            // When this stored text fails Boolean.Parse, Load falls back to false and writes it
            // back.
            set { dialpadexpandedfeaturesvisible = value; SetValue(paramDialpadExpandedFeaturesVisible, value.ToString()); }
        }

        #endregion Dial Pad

        #region Conference

        public Point ConferenceFloatLocation
        {
            get { return conferencefloatlocation; }
            // Handled like DialpadFloatLocation, including the same fallback point when parsing
            // fails.
            set { conferencefloatlocation = value; SetValue(paramConferenceFloatLocation, conferencefloatlocation.ToString()); }
        }

        public DockPosition ConferenceDockPosition
        {
            get { return conferencedockposition; }
            // An unparsable stored value falls back to FLOAT in Load.
            set { conferencedockposition = value; SetValue(paramConferenceDockPosition, conferencedockposition.ToString()); }
        }

        public bool ConferenceVisible
        {
            get { return conferencevisible; }
            set { conferencevisible = value; SetValue(paramConferenceVisible, value.ToString()); }
        }

        public Size ConferenceParticipantsListSize
        {
            get { return conferenceparticipantslistsize; }
            // On a parse failure, Load restores 0 by 291 and writes it back.
            set { conferenceparticipantslistsize = value; SetValue(paramConferenceParticipantsListSize, conferenceparticipantslistsize.ToString()); }
        }

        #endregion Conference


        #region AGC Settings
        public int MaxAgcComfortLevel
        {
            get
            {
                return maxagccomfortlevel;
            }
            set
            {
                maxagccomfortlevel = value;
                // The key behind paramMaxAgcComfortLevel is spelled MaxAGCComfortLevel.
                // GetParameter compares names exactly, so the file entry must use that casing.
                SetValue(paramMaxAgcComfortLevel, value.ToString());
            }
        }

        public int MinAgcComfortLevel
        {
            get
            {
                return minagccomfortlevel;
            }
            set
            {
                minagccomfortlevel = value;
                SetValue(paramMinAgcComfortLevel, value.ToString());
            }
        }

        public int AgcTargetSignalLevel
        {
            get
            {
                return agctargetsignallevel;
            }
            set
            {
                agctargetsignallevel = value;
                SetValue(paramAgcTargetSignalLevel, value.ToString());
            }
        }


        
        #endregion AGC Settings

        #region Video

        public int VideoStatsUpdateFreq
        {
            get { return videostatsupdatefreq; }
            // Load reads this with Int32.TryParse into a temporary, so text that does not parse
            // keeps 5 and is not written back.
            set { videostatsupdatefreq = value; SetValue(paramVideoStatsUpdateFreq, value.ToString()); }
        }

        public bool VideoWindowAlwaysOnTop
        {
            get { return videowindowalwaysontop; }
            set { videowindowalwaysontop = value; SetValue(paramVideoWindowAlwaysOnTop, value.ToString()); }
        }

        public Size VideoWindowSize
        {
            get { return videowindowsize; }
            // Load assigns this property rather than the field, so every Load that finds a stored
            // size also saves the file again.
            set { videowindowsize = value; SetValue(paramVideoWindowSize, videowindowsize.ToString()); }
        }
        #endregion Video
        

        /// <summary>
        /// Lookups run in a fixed order, and each block acts only when GetValue finds its
        /// parameter; a missing parameter keeps the initializer. When the file is absent, every
        /// lookup fails and nothing is written, so the file first appears when a setter runs.
        /// Several fallback branches call SetValue, and each such call saves the file while the
        /// object is still being constructed.
        /// </summary>
        private void Load()
        {
            if (File.Exists(configFilePath))
            {
                // Only XmlException is caught, so a malformed file does not stop construction.
                // IOException and access errors are not caught and leave the constructor.
                try
                {
                    xmlDoc.Load(configFilePath);
                }
                catch (XmlException)
                {
                }
            }

            // One variable is shared by all lookups. GetValue only overwrites it when the
            // parameter has a Value child, so a Parameter with a Name but no Value reuses whatever
            // text the previous lookup left here.
            String value = "";
            
            // culture
            {
                // The culture name is taken as stored, with no check that it names a real culture.
                if (GetValue(paramCultureName, ref value) == ReturnCode.SUCCESS)
                    culturename = value;
            }

            // log
            {
                // Boolean.Parse accepts "True"/"False" in any case with surrounding white space.
                // Anything else falls back to the field default and is written back.
                if (GetValue(paramEnableDebugLog, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        enabledebuglog = Boolean.Parse(value);
                    }
                    catch
                    {
                        enabledebuglog = true;
                        SetValue(paramEnableDebugLog, true.ToString());
                    }
                }
            }

            // Diagnstic Logging
            {
                if (GetValue(paramEnableDiagnosticLogging, ref value) == ReturnCode.SUCCESS)
                {
                    // Like EnableDebugLog, a bad value falls back to the field default and is
                    // written back.
                    try
                    {
                        enablediagnosticlogging = Boolean.Parse(value);
                    }
                    catch
                    {
                        enablediagnosticlogging = false;
                        SetValue(paramEnableDiagnosticLogging, false.ToString());
                    }
                }

                if (GetValue(paramSelectedDiagnosticLoggingIssue, ref value) == ReturnCode.SUCCESS)
                {
                    selecteddiagnosticloggingissue = value;
                }
            }

            // position
            {
                // OldPosition parses its own text. If its constructor throws, the position becomes
                // null rather than keeping its default.
                if (GetValue(paramVideoWindowPosition, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        videowindowposition = new OldPosition(value);
                    }
                    catch
                    {
                        videowindowposition = null;
                    }
                }

                if (GetValue(paramMainWindowPosition, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        mainwindowposition = new OldPosition(value);
                    }
                    catch
                    {
                        mainwindowposition = null;
                    }
                }
            }

            {
                if (GetValue(paramInboxDisplayMode, ref value) == ReturnCode.SUCCESS)
                {
                    // ParseInboxMode may call SetValue, so an unrecognised mode name is replaced
                    // in the file during Load.
                    inboxdisplaymode = ParseInboxMode(value);
                }
            }

            // LineDisplay
            {
                if (GetValue(paramLineDisplayVisible, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        linedisplayvisible = Boolean.Parse(value);
                    }
                    catch
                    {
                        linedisplayvisible = false;
                        SetValue(paramLineDisplayVisible, false.ToString());
                    }
                }
            }

            {
                if (GetValue(paramEnableMessageAccess, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        enablemessageaccess = Boolean.Parse(value); 
                    }
                    catch
                    {
                        enablemessageaccess = false;
                        SetValue(paramEnableMessageAccess, false.ToString());
                    }
                }

                if (GetValue(paramMessageAccessMode, ref value) == ReturnCode.SUCCESS)
                {
                    // An unknown mode name becomes DIAL_NUMBER in memory only; the stored text is
                    // left as it is.
                    messageaccessmode = ParseMessageAccessMode(value);
                }

                if (GetValue(paramMessageAccessNumber, ref value) == ReturnCode.SUCCESS)
                {
                   // Raw text is copied here and in the next two lookups; no format is enforced.
                   messageaccessnumber = value;
                }

                if (GetValue(paramMessageAccessApplication, ref value) == ReturnCode.SUCCESS)
                {
                    messageaccessapplication = value;
                }

                if (GetValue(paramMessageAccessWebPage, ref value) == ReturnCode.SUCCESS)
                {
                    messageaccesswebpage = value;
                }
            }

            // port
            {
                if (GetValue(paramBypassPortLogic, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        bypassportlogic = Boolean.Parse(value);
                    }
                    catch
                    {
                        bypassportlogic = false;
                        SetValue(paramBypassPortLogic, false.ToString());
                    }
                }
            }

            // recovery
            {
                if (GetValue(paramBypassRecovery, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        bypassrecovery = Boolean.Parse(value);
                    }
                    catch
                    {
                        bypassrecovery = false;
                        SetValue(paramBypassRecovery, false.ToString());
                    }
                }
            }

            // call alert
            {
                if (GetValue(paramDisplayCallAlerts, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        displaycallalerts = Boolean.Parse(value);
                    }
                    catch
                    {
                        // This fallback sets false, whereas the field's initializer is true.
                        displaycallalerts = false;
                        SetValue(paramDisplayCallAlerts, false.ToString());
                    }
                }
            }

            // Show Video at Login
            {
                if (GetValue(paramDisplayVideoOnLogin, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        displayVideoonLogin = Boolean.Parse(value);
                    }
                    catch
                    {
                        // Bad text gives true, the same value as the initializer, and True is
                        // written back.
                        displayVideoonLogin = true;
                        SetValue(paramDisplayVideoOnLogin, true.ToString());
                    }
                }
            }

            // LastTuningWizardVersionRun
            {
                if (GetValue(paramLastTuningWizardVersionRun, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        // The stored version text is copied as it is.
                        lastTuningWizardVersionRun = value;
                    }
                    catch
                    {
                        lastTuningWizardVersionRun = "";
                        SetValue(paramLastTuningWizardVersionRun, lastTuningWizardVersionRun);
                    }
                }
            }
            // OnexPortal
            {
                if (GetValue(paramPortalLogoffDelay, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        // Int32.Parse turns "30" into 30. Text such as "30s", an empty value, or
                        // "3000000000", which exceeds Int32.MaxValue, throws. The catch then
                        // resets the field to 0 and saves "0".
                        portallogoffdelay = Int32.Parse(value);
                    }
                    catch
                    {
                        portallogoffdelay = 0;
                        SetValue(paramPortalLogoffDelay, portallogoffdelay.ToString());
                    }
                }
            }

            {
                if (GetValue(paramMuteRinging, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        muteringing = Boolean.Parse(value);
                    }
                    catch
                    {
                        muteringing = false;
                        // Bad text resets this setting to false and writes False back.
                        SetValue(paramMuteRinging, muteringing.ToString());
                    }
                }
            }

            // Contact Lookup Delay (to improve performance)
            {
                int ContactLookupDelay = 0;

                // The local name matches the property, so the field is assigned through this. As
                // an example, "750" sets 750, while "abc" fails TryParse and the field stays 500
                // with the file untouched.
                if (GetValue(paramContactLookupDelay, ref value) == ReturnCode.SUCCESS && Int32.TryParse(value, out ContactLookupDelay))
                {
                    // Save the value
                    this.contactlookupdelay = ContactLookupDelay;
                }
            }

            // Audio Statistic Update Frequency (Quality Statistics)
            {
                int AudioStatisticUpdateFreq = 0;

                // The value is in milliseconds per the field comment. For example, "2000" sets
                // 2000, and unparsable text keeps 5000.
                if (GetValue(paramAudioStatisticUpdateFreq, ref value) == ReturnCode.SUCCESS && Int32.TryParse(value, out AudioStatisticUpdateFreq))
                {
                    // Save the value
                    this.audiostatisticupdatefreq = AudioStatisticUpdateFreq;
                }
            }

            // Inbox Height
            {
                Double InboxHeight = 0;

                // Double.TryParse uses the current culture, matching InboxHeight's setter. On
                // failure, the field stays 195.
                if (GetValue(paramInboxHeight, ref value) == ReturnCode.SUCCESS && Double.TryParse(value, out InboxHeight))
                {
                    // Save the value
                    this.inboxheight = InboxHeight;
                }
            }

            // Inbox Width
            {
                Double InboxWidth = 0;

                if (GetValue(paramInboxWidth, ref value) == ReturnCode.SUCCESS && Double.TryParse(value, out InboxWidth))
                {
                    // Save the value
                    this.inboxwidth = InboxWidth;
                }
            }

            // Auto Login
            {
                bool AutoLogin = false;

                // TryParse writes to the local, so a failed parse cannot overwrite the field's
                // false.
                if (GetValue(paramAutoLogin, ref value) == ReturnCode.SUCCESS && Boolean.TryParse(value, out AutoLogin))
                {
                    // Save the value
                    this.autologin = AutoLogin;
                }
            }

            {
                if (GetValue(paramEnableWipeToDial, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        enablewipetodial = Boolean.Parse(value);
                    }
                    catch
                    {
                        enablewipetodial = true;
                        SetValue(paramEnableWipeToDial, true.ToString());
                    }
                }
            }

            // alwaysuselwm value
            {
                if (GetValue(paramAlwaysUseLWMValue, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        alwaysuselwmvalue = Boolean.Parse(value);
                    }
                    catch
                    {
                        // The fallback here is true even though the initializer is false, and True
                        // is saved.
                        alwaysuselwmvalue = true;
                        SetValue(paramAlwaysUseLWMValue, true.ToString());
                    }
                }
            }

            /// balloontip
            {
                if (GetValue(paramShowBalloonTip, ref value) == ReturnCode.SUCCESS)
                {
                    // Boolean.TryParse sets its out argument to false on failure, so this explicit
                    // assignment is what restores true. Nothing is written back for this key.
                    if (!Boolean.TryParse(value, out showballoontip))
                        showballoontip = true;
                }
                if (GetValue(paramShowFullScreenWarning, ref value) == ReturnCode.SUCCESS)
                {
                    // TryParse has already set the field to false on failure, so it must be set to
                    // true again before saving.
                    if (!Boolean.TryParse(value, out showfullscreenwarning))
                    {
                        showfullscreenwarning = true;
                        SetValue(paramShowFullScreenWarning, showfullscreenwarning.ToString());
                    } 
                }
                if (GetValue(paramStretchFullScreenVideo, ref value) == ReturnCode.SUCCESS)
                {
                    if (!Boolean.TryParse(value, out stretchfullscreenvideo))
                    {
                        // This restates the false that TryParse has already left in the field, and
                        // the corrected text is saved.
                        stretchfullscreenvideo = false;
                        SetValue(paramStretchFullScreenVideo, stretchfullscreenvideo.ToString());
                    }
                }
                if (GetValue(paramVideoWindowAlwaysOnTop, ref value) == ReturnCode.SUCCESS)
                {
                    if (!Boolean.TryParse(value, out videowindowalwaysontop))
                    {
                        videowindowalwaysontop = false;
                        SetValue(paramVideoWindowAlwaysOnTop, videowindowalwaysontop.ToString());
                    }
                }
                int temp;
                if (GetValue(paramVideoStatsUpdateFreq, ref value) == ReturnCode.SUCCESS)
                {
                    // Parsing into temp keeps TryParse's 0 on failure out of videostatsupdatefreq,
                    // which therefore keeps 5.
                    if (Int32.TryParse(value, out temp)) videostatsupdatefreq = temp;
                }
            }

            #region Dial Pad

            {
                if (GetValue(paramDialpadFloatLocation, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        // Point.Parse expects the two coordinates in the text form that
                        // Point.ToString produces in the setter.
                        dialpadfloatlocation = Point.Parse(value);
                    }
                    catch
                    {
                        dialpadfloatlocation = new Point(-1234.0, -1234.0);
                        SetValue(paramDialpadFloatLocation, dialpadfloatlocation.ToString());
                    }
                }
            }

            {
                if (GetValue(paramDialpadDockPosition, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        // Enum.Parse without ignoreCase is case sensitive, so "bottom" throws.
                        // Numeric text such as "7" is accepted even if no member has that value.
                        dialpaddockposition = (DockPosition)Enum.Parse(typeof(DockPosition), value);
                    }
                    catch
                    {
                        dialpaddockposition = DockPosition.FLOAT;
                        SetValue(paramDialpadDockPosition, dialpaddockposition.ToString());
                    }
                }
            }

            {
                if (GetValue(paramDialpadVisible, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        dialpadvisible = Boolean.Parse(value);
                    }
                    catch
                    {
                        dialpadvisible = false;
                        SetValue(paramDialpadVisible, false.ToString());
                    }
                }
            }

            {
                if (GetValue(paramDialpadExpandedFeaturesSize, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        // This uses the same text format as DialpadExpandedFeaturesSize's setter.
                        // A throw restores 469 by 103.
                        dialpadexpandedfeaturessize = Size.Parse(value);
                    }
                    catch
                    {
                        dialpadexpandedfeaturessize = new Size(469.0, 103.0);
                        SetValue(paramDialpadExpandedFeaturesSize, dialpadexpandedfeaturessize.ToString());
                    }
                }
            }

            {
                if (GetValue(paramDialpadExpandedFeaturesVisible, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        dialpadexpandedfeaturesvisible = Boolean.Parse(value);
                    }
                    catch
                    {
                        dialpadexpandedfeaturesvisible = false;
                        SetValue(paramDialpadExpandedFeaturesVisible, false.ToString());
                    }
                }
            }

            #endregion Dial Pad
            

            #region Conference

            {
                if (GetValue(paramConferenceFloatLocation, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        // Parsed like the dial pad location, with the same fallback point when
                        // parsing fails.
                        conferencefloatlocation = Point.Parse(value);
                    }
                    catch
                    {
                        conferencefloatlocation = new Point(-1234.0, -1234.0);
                        SetValue(paramConferenceFloatLocation, conferencefloatlocation.ToString());
                    }
                }
            }

            {
                if (GetValue(paramConferenceDockPosition, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        // Enum.Parse behaves the same way as for the dial pad: case sensitive, and
                        // it accepts numeric text.
                        conferencedockposition = (DockPosition)Enum.Parse(typeof(DockPosition), value);
                    }
                    catch
                    {
                        conferencedockposition = DockPosition.FLOAT;
                        SetValue(paramConferenceDockPosition, conferencedockposition.ToString());
                    }
                }
            }

            {
                if (GetValue(paramConferenceVisible, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        conferencevisible = Boolean.Parse(value);
                    }
                    catch
                    {
                        conferencevisible = false;
                        SetValue(paramConferenceVisible, false.ToString());
                    }
                }
            }

            {
                if (GetValue(paramConferenceParticipantsListSize, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        // A throw from Size.Parse restores 0 by 291 and writes that value back.
                        conferenceparticipantslistsize = Size.Parse(value);
                    }
                    catch
                    {
                        conferenceparticipantslistsize = new Size(0, 291.0);
                        SetValue(paramConferenceParticipantsListSize, conferenceparticipantslistsize.ToString());
                    }
                }
            }

            #endregion Conference

            #region AGC Settings
            int MaxAgcComfortLevel = 0;
            // As an example, "30000" sets the maximum to 30000. Text that does not parse leaves
            // 28000 in place, and nothing is rewritten.
            if (GetValue(paramMaxAgcComfortLevel, ref value) == ReturnCode.SUCCESS && Int32.TryParse(value, out MaxAgcComfortLevel))
            {
                // Save the value
                this.maxagccomfortlevel = MaxAgcComfortLevel;
            }

            int MinAgcComfortLevel = 0;
            // The minimum level is parsed the same way; unparsable text keeps 4000.
            if (GetValue(paramMinAgcComfortLevel, ref value) == ReturnCode.SUCCESS && Int32.TryParse(value, out MinAgcComfortLevel))
            {
                // Save the value
                this.minagccomfortlevel = MinAgcComfortLevel;
            }

            int AgcTargetSignalLevel = 0;
            // The target level is parsed the same way; unparsable text keeps 5600.
            if (GetValue(paramAgcTargetSignalLevel, ref value) == ReturnCode.SUCCESS && Int32.TryParse(value, out AgcTargetSignalLevel))
            {
                // Save the value
                this.agctargetsignallevel = AgcTargetSignalLevel;
            }
            #endregion AGC Settings
            
            #region Video
            {
                if (GetValue(paramVideoWindowSize, ref value) == ReturnCode.SUCCESS)
                {
                    try
                    {
                        Size size = Size.Parse(value);
                        // Assigning through the property saves the file even though the value came
                        // from it.
                        VideoWindowSize = size;
                    }
                    catch
                    {
                        // The fallback also goes through the property, so "Empty" text is saved in
                        // place of the bad value.
                        VideoWindowSize = Size.Empty;
                    }
                }
            }
            #endregion Video
            
        }

        private void Save()
        {
            // The entire document is written each time. Exceptions are not caught here, so they
            // reach the calling setter, or Load when a fallback is being written.
            xmlDoc.Save(configFilePath);
        }

        // upon success, return 0
        private ReturnCode GetValue(string name, ref string value)
        {
            // shouldn't happen
            if (xmlDoc == null)
                return ReturnCode.FAIL;

            // The result is SUCCESS whenever a Parameter with this exact Name exists, even if it
            // has no Value child, in which case value is left untouched. If there are several
            // Value children, the last one wins.
            XmlNode parentNode = GetParameter(name);

            if (parentNode != null)
            {
                foreach (XmlNode node in parentNode.ChildNodes)
                {
                    if (node.Name == "Value")
                        value = node.InnerText;
                }

                return ReturnCode.SUCCESS;
            }

            return ReturnCode.FAIL;
        }

        private void SetValue(string name, string value)
        {
            // shouldn't happen
            if (xmlDoc == null)
                return;

            XmlNode parent = GetParameter(name);

            if (parent != null)
            {
                // An existing entry is edited in place, so the file keeps one entry per name and
                // preserves its position.
                UpdateParameter(parent, value);
            }
            else
            {
                // A root is created only when the document has none, which happens when no file
                // was loaded. If the loaded file already has a root with any other name, new
                // parameters are added under that root.
                if (xmlDoc.DocumentElement == null)
                {
                    CreateRootElement();
                }

                AddParameter(name, value);
            }

            // The document is saved even when UpdateParameter found no Value child to change.
            Save();
        }

        private void CreateRootElement()
        {
            XmlDeclaration declNode = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement rootNode = xmlDoc.CreateElement("ParameterList");

            // InsertBefore with a null reference node appends the declaration. That places it
            // before the root element appended on the next line, and XML requires the declaration
            // to come first.
            xmlDoc.InsertBefore(declNode, xmlDoc.DocumentElement);
            xmlDoc.AppendChild(rootNode);
        }

        private void UpdateParameter(XmlNode parentNode, string value)
        {
            // Every Value child of the Parameter receives the new text; the Name child is left
            // alone.
            foreach (XmlNode node in parentNode.ChildNodes)
            {
                if (node.Name == "Value")
                    node.InnerText = value;
            }
        }

        private void AddParameter(string name, string value)
        {
            // This assumes a root element already exists, which SetValue guarantees by calling
            // CreateRootElement first. New entries are appended at the end, so the file lists keys
            // in the order they were first written.
            XmlElement parameterNode = xmlDoc.CreateElement("Parameter");
            XmlElement nameNode = xmlDoc.CreateElement("Name");
            nameNode.InnerText = name;
            XmlElement valueNode = xmlDoc.CreateElement("Value");
            valueNode.InnerText = value;

            parameterNode.AppendChild(nameNode);
            parameterNode.AppendChild(valueNode);

            xmlDoc.DocumentElement.AppendChild(parameterNode);
        }

        private XmlNode GetParameter(string name)
        {
            // With no root element, for example on first run or when the file was absent, no
            // parameter can be found.
            if (xmlDoc.DocumentElement == null)
            {
                return null;
            }

            // This is a linear scan over the root's children, and elements not named Parameter are
            // skipped. The == comparison is exact and case sensitive. With duplicate names, the
            // first match is the one read and updated.
            foreach (XmlNode parentNode in xmlDoc.DocumentElement.ChildNodes)
            {
                if (parentNode.Name == "Parameter")
                {
                    foreach (XmlNode nameNode in parentNode.ChildNodes)
                    {
                        if (nameNode.Name == "Name")
                        {
                            if (nameNode.InnerText == name)
                                return parentNode;
                        }
                    }
                }
            }

            return null;
        }

        // if the value is outside of the range, use the default NONE
        private OldInboxDisplayMode ParseInboxMode(string value)
        {
            // string.Equals compares ordinally and case sensitively against the member names, so
            // "call_log" matches nothing and falls through to NONE.
            if (value.Equals(OldInboxDisplayMode.NONE.ToString()))
            {
                return OldInboxDisplayMode.NONE;
            }
            else if (value.Equals(OldInboxDisplayMode.CALL_LOG.ToString()))
            {
                return OldInboxDisplayMode.CALL_LOG;
            }
            else if (value.Equals(OldInboxDisplayMode.CONTACTS.ToString()))
            {
                return OldInboxDisplayMode.CONTACTS;
            }
            else if (value.Equals(OldInboxDisplayMode.MESSAGES.ToString()))
            {
                return OldInboxDisplayMode.MESSAGES;
            }
            else
            {
                // The write-back happens while Load is running, so the file is saved at that
                // moment with NONE replacing the unrecognised text.
                SetValue(paramInboxDisplayMode, OldInboxDisplayMode.NONE.ToString());
                return OldInboxDisplayMode.NONE;
            }
        }

        private OldMessageAccessMode ParseMessageAccessMode(string value)
        {
            if (value.Equals(OldMessageAccessMode.DIAL_NUMBER.ToString()))
            {
                return OldMessageAccessMode.DIAL_NUMBER;
            }
            else if (value.Equals(OldMessageAccessMode.APPLICATION.ToString()))
            {
                return OldMessageAccessMode.APPLICATION;
            }
            else if (value.Equals(OldMessageAccessMode.WEBPAGE.ToString()))
            {
                return OldMessageAccessMode.WEBPAGE;
            }
            else
            {
                // Unrecognised text maps to DIAL_NUMBER, but unlike ParseInboxMode the file is not
                // corrected.
                return OldMessageAccessMode.DIAL_NUMBER;
            }
        }

        /// <summary>
        /// These strings are the Name texts stored in the file. Changing one leaves existing
        /// entries under the old name unread, so that setting returns to its initializer.
        /// </summary>
        private string paramCultureName = "CultureName";
        private string paramEnableDebugLog = "EnableDebugLog";
        private string paramEnableDiagnosticLogging = "EnableDiagnosticLogging";
        private string paramSelectedDiagnosticLoggingIssue = "SelectedDiagnosticLoggingIssue";
        private string paramVideoWindowPosition = "VideoWindowPosition";
        private string paramMainWindowPosition = "MainWindowPosition";
        private string paramLineDisplayVisible = "LineDisplayVisible";
        private string paramInboxDisplayMode = "InboxDisplayMode";
        private string paramMessageAccessMode = "MessageAccessMode";
        private string paramEnableMessageAccess = "EnableMessageAccess";
        private string paramMessageAccessNumber = "MessageAccessNumber";
        private string paramMessageAccessApplication = "MessageAccessApplication";
        private string paramMessageAccessWebPage = "MessageAccessWebPage";
        private string paramBypassPortLogic = "BypassPortLogic";
        private string paramBypassRecovery = "BypassRecovery";
        private string paramDisplayCallAlerts = "DisplayCallAlerts";
        private string paramDisplayVideoOnLogin = "DisplayVideoOnLogin";
        private string paramLastTuningWizardVersionRun = "LastTuningWizardVersionRun";
        private string paramPortalLogoffDelay = "PortalLogoffDelay";
        private string paramMuteRinging = "MuteRinging";
        private string paramContactLookupDelay = "ContactLookupDelay";
        private string paramAudioStatisticUpdateFreq = "AudioStatisticUpdateFreq";
        private string paramInboxHeight = "InboxHeight";
        private string paramInboxWidth = "InboxWidth";
        private string paramAutoLogin = "AutoLogin";
        private string paramEnableWipeToDial = "EnableWipeToDial";
        private string paramAlwaysUseLWMValue = "AlwaysUseLWMValue";

        private string paramShowBalloonTip = "ShowBalloonTip";
        private string paramDialpadFloatLocation = "DialpadFloatLocation";
        private string paramDialpadDockPosition = "DialpadDockPosition";
        private string paramDialpadVisible = "DialpadVisible";
        private string paramDialpadExpandedFeaturesSize = "DialpadExpandedFeaturesSize";
        private string paramDialpadExpandedFeaturesVisible = "DialpadExpandedFeaturesVisible";
        private string paramConferenceFloatLocation = "ConferenceFloatLocation";
        private string paramConferenceDockPosition = "ConferenceDockPosition";
        private string paramConferenceVisible = "ConferenceVisible";
        private string paramConferenceParticipantsListSize = "ConferenceParticipantsListSize";

        private string paramMaxAgcComfortLevel = "MaxAGCComfortLevel";
        private string paramMinAgcComfortLevel = "MinAGCComfortLevel";
        private string paramAgcTargetSignalLevel = "AgcTargetSignalLevel";

        private string paramVideoStatsUpdateFreq = "VideoStatsUpdateFreq";
        private string paramVideoWindowAlwaysOnTop = "VideoWindowAlwaysOnTop";
        private string paramShowFullScreenWarning = "ShowFullScreenWarning";
        private string paramStretchFullScreenVideo = "StretchFullScreenVideo";
        private string paramVideoWindowSize = "VideoWindowSize";
        /// <summary>
        /// The single in-memory copy of the file. Every lookup and write goes through it, and Save
        /// writes it out in full.
        /// </summary>
        private XmlDocument xmlDoc = new XmlDocument();
        /// <summary>
        /// The constructor sets this before Load runs. It stays empty only until then.
        /// </summary>
        private String configFilePath = "";
    }
}
