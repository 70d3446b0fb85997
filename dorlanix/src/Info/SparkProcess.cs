using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

using dorlanix.Log;

using Galdevia.UCA.SparkManager;

using CommonServiceLocator;

using Microsoft.Win32.SafeHandles;

using dorlanix.Config;

namespace dorlanix.Info
{
    using System.Runtime.InteropServices;

    public class SparkProcess : ISparkProcess
    {
        #region Constructors and Destructor

        /// <summary>
        /// Private, so the static instance is the only object. It records the session id of the
        /// current process, which FindSparkProcess uses to ignore engine processes belonging to
        /// other sessions on the same machine.
        /// </summary>
        private SparkProcess()
        {
            this.mySessionId = Process.GetCurrentProcess().SessionId;
            DorlaNixLogger.LoggerInstance.LogDebug("SparkProcess object generated for session with id = {0}", this.mySessionId);
        }

        #endregion

        #region Constants and Fields

        internal const int DEFAULT_PORT = 6225;

        internal const int DEFAULT_RETRY_TIME = 2000;

        internal const int DEFAULT_SOCKET_RECONNECTS = 150;

        internal const bool QUEUE_MESSAGES_ON_UI_DISPATCHER = false;

        internal const bool REGISER_SPARK_MANAGER_LOGGER = true;

        internal const string ONEXCENGINE_EXE = "GaldeviaFlareEngine.exe";

        internal const string ONEXCENGINE = "GaldeviaFlareEngine";

        /// <summary>
        /// Win32 error codes compared against Win32Exception.NativeErrorCode in
        /// StartGaldeviaFlareEngine, giving specific messages for a missing executable and for
        /// denied access.
        /// </summary>
        internal const int ERROR_FILE_NOT_FOUND = 2;

        internal const int ERROR_ACCESS_DENIED = 5;

        /// <summary>
        /// Bounds passed to Utility.FindAvailablePort when port selection is not bypassed; a result
        /// of -1 from that search means no port was free.
        /// </summary>
        internal const int MIN_PORT = 6225;

        internal const int MAX_PORT = 106725;

        // Amount of time in msec that the app will sleep before attempting to kill the Flare Engine process.
        private const int BEFORE_KILL_PROCESS_PAUSE = 6000;

        // Amount of time in msec that the app will sleep after attempt to kill the Flare Engine process.
        private const int AFTER_KILL_PROCESS_PAUSE = 500;

        private const int ALLOW_SPARK_TO_DIE_PAUSE = 500;

        // Amount of time in msec that the app will sleep after each attempt to see if Flare Engine process still exists.
        private const int WAIT_BEFORE_CHECKING_IF_SPARK_IS_DEAD = 250;

        /// <summary>
        /// Amount of time in msec that the app will wait before spawning off the spark process.
        /// </summary>
        private const int WAIT_BEFORE_STARTING_SPARK = 500;

        /// <summary>
        /// Amount of time in msec that the app will wait for Spark to initialize before logging in.
        /// </summary>
        private const int WAIT_FOR_SPARK_TO_COMPLETE_INIT = 3000;

        /// <summary>
        /// How long to wait in between retries to see if spark is initialized
        /// </summary>
        private const int WAIT_BEFORE_CHECKING_IF_SPARK_IS_ALIVE = 500;

        /// <summary>
        /// Max tries to kill Spark before giving up
        /// </summary>
        private const int MAX_TRIES = 10;

        /// <summary>
        /// Max Tries for Spark starting before giving up
        /// </summary>
        private const int MAX_RETRIES = 5;

        private const string LOCAL_LOOPBACK_ADDR = "127.0.0.1";

        [StructLayout(LayoutKind.Sequential)]
        private struct SECURITY_DESCRIPTOR
        {
            // Can't generate no-arg constructors for structs.
            // Initialize these member variables to zero when we create one of these.
            public byte revision;
            public byte size;
            public short control;
            public IntPtr owner;
            public IntPtr group;
            public IntPtr sacl;
            public IntPtr dacl;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool SetKernelObjectSecurity(int Handle, int SecurityInformation, ref SECURITY_DESCRIPTOR SecurityDescriptor);

        const int DACL_SECURITY_INFORMATION = 4;

        /// <summary>
        /// The singleton
        /// </summary>
        private static readonly SparkProcess instance = new SparkProcess();

        /// <summary>
        /// Session id of the host process, fixed at construction; only engine processes in this
        /// session are found, counted as running or killed.
        /// </summary>
        private readonly int mySessionId;

        /// <summary>
        /// The remote host IP
        /// </summary>
        private string remoteHostIP = IPAddress.Loopback.ToString();

        #endregion

        /// <summary>
        /// Creates or opens a named mutex that grants the World SID the Synchronize and Modify
        /// rights, which are needed to wait on it and release it from another account. The
        /// initial-owner argument is false, so the caller must still call WaitOne. If creation is
        /// refused with UnauthorizedAccessException, the existing mutex is opened requesting only
        /// those two rights.
        /// </summary>
        private static Mutex CreateSharedMutex(string name)
        {
            MutexRights rights = MutexRights.Synchronize | MutexRights.Modify;
            MutexSecurity security = new MutexSecurity();
            security.AddAccessRule(new MutexAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null), rights, AccessControlType.Allow));

            bool created;
            try
            {
                return new Mutex(false, name, out created, security);
            }
            catch (UnauthorizedAccessException)
            {
                return Mutex.OpenExisting(name, rights);
            }
        }

        #region ISparkProcess Members

        /// <summary>
        /// Last port chosen for the engine. It stays at DEFAULT_PORT until a local start selects
        /// one, and it is never changed while the engine is on a remote host.
        /// </summary>
        private int onexcEnginePort = DEFAULT_PORT;

        /// <summary>
        /// Delegates to IsSparkRunning. It is true for a remote host without any process check;
        /// otherwise it is true when an engine process exists in this session, even one that is not
        /// yet listening.
        /// </summary>
        public bool Running
        {
            get
            {
                return this.IsSparkRunning();
            }
        }

        public static SparkProcess Instance
        {
            get { return instance; }
        }

        public string RemoteHostIP
        {
            get { return this.remoteHostIP; }
            set { this.remoteHostIP = value; }
        }

        public int OneXCEnginePort
        {
            get { return this.onexcEnginePort; }
        }

        /// <summary>
        /// Resolved once when the singleton is built during type initialization, which happens no
        /// later than the first access to Instance. The service locator must already be configured
        /// by then.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        /// <summary>
        /// Does nothing for a remote host. A false result from StartGaldeviaFlareEngine (missing
        /// executable, engine not seen after the retries, or engine exiting before binding its
        /// port) becomes a generic Exception here. Exceptions thrown inside that method reach the
        /// caller unchanged.
        /// </summary>
        public void Start()
        {
            if (IsSparkOnRemoteHost())
            {
                return;
            }

            if (!this.StartGaldeviaFlareEngine())
            {
                throw new Exception("Could not start GaldeviaFlareEngine");
            }            
        }

        /// <summary>
        /// Acts only on a local engine found in this session. It waits 6 seconds, runs KillProcess
        /// with its retries, then waits another half second. A caller therefore blocks for at least
        /// 6.5 seconds when an engine is running, and returns almost at once otherwise.
        /// </summary>
        public void Stop()
        {
            DorlaNixLogger.LoggerInstance.LogDebugH("SparkProcess stop entered");
            if (IsSparkOnRemoteHost())
            {
                return;
            }

            if (this.IsSparkRunning())
            {
                DorlaNixLogger.LoggerInstance.LogDebugH("{0} is running. Will attempt to Kill the process", ONEXCENGINE_EXE);
                
                Thread.Sleep(BEFORE_KILL_PROCESS_PAUSE);
                
                this.KillProcess();
                Thread.Sleep(AFTER_KILL_PROCESS_PAUSE);
            }
        }

        /// <summary>
        /// Unlike Stop, this has no remote-host check, no pause and no retry. It kills the first
        /// engine process found in this session once, and any exception from Kill reaches the
        /// caller.
        /// </summary>
        public void Terminate()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("SparkProcess terminate entered");
            Process process = this.FindSparkProcess();
            if (process != null)
            {
                process.Kill();
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Looks up processes by the executable name without its extension and returns the first
        /// one whose session matches mySessionId, or null when none does. With several matches in
        /// one session, the choice follows the order GetProcessesByName returns.
        /// </summary>
        private Process FindSparkProcess()
        {
            Process [] processes = Process.GetProcessesByName(ONEXCENGINE);
            foreach(Process p in processes)
            {
                if (p.SessionId == mySessionId)
                {
                    DorlaNixLogger.LoggerInstance.LogDebugH("FindSparkProcess found process with id={0}", mySessionId);
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes up to MAX_TRIES passes, and a pass counts as success only when the lookup finds no
        /// engine in this session. A killed process is therefore confirmed gone on the next pass,
        /// after a 250 ms wait. If the process is still found on all 10 passes, the loop ends with
        /// i equal to MAX_TRIES and only an error is logged; the caller gets no result.
        /// </summary>
        private void KillProcess()
        {
            DorlaNixLogger.LoggerInstance.LogDebugH("SparkProcess:KillProcess entered");
            
            int i;
            for (i = 0; i < MAX_TRIES; i++)
            {
                Process process = null;
                try
                {
                    process = this.FindSparkProcess();
                    if (process != null && !process.HasExited)
                    {
                        process.Kill();
                    }
                }
                catch (InvalidOperationException)
                {
                    // Raised when the process exits between the lookup and Kill, after which
                    // execution falls through to the null check. If the lookup itself threw,
                    // process is still null and the loop ends as if the kill had succeeded.
                    DorlaNixLogger.LoggerInstance.LogError(
                        "InvalidOperation received when trying to kill {0}. Assuming that process has already exited.", ONEXCENGINE_EXE);
                }
                catch (Exception)
                {
                    // Any other failure, such as a Win32Exception from Kill, skips the null check
                    // and starts the next pass after a half-second pause.
                    DorlaNixLogger.LoggerInstance.LogError("Could not cleanup process {0}", ONEXCENGINE_EXE);
                    Thread.Sleep(AFTER_KILL_PROCESS_PAUSE);
                    continue;
                }                                

                if(null == process)
                {
                    DorlaNixLogger.LoggerInstance.LogDebug("KillProcess - Successfully killed {0}", ONEXCENGINE_EXE);
                    break;
                }

                Thread.Sleep(WAIT_BEFORE_CHECKING_IF_SPARK_IS_DEAD);
            }

            if (i == MAX_TRIES)
            {
                DorlaNixLogger.LoggerInstance.LogError("KillProcess - Failed to kill {0}", ONEXCENGINE_EXE);
            }
        }

        /// <summary>
        /// Reports a remote host as running without checking anything. Locally it only tests that a
        /// process of that name exists in this session, not that it listens. An
        /// InvalidOperationException while reading process information is logged and treated as not
        /// running.
        /// </summary>
        private bool IsSparkRunning()
        {
            if (IsSparkOnRemoteHost())
            {
                return true;
            }

            try
            {
                Process process = this.FindSparkProcess();
                return (null != process);                
            }
            catch (InvalidOperationException exp)
            {
                DorlaNixLogger.LoggerInstance.LogError("Error accessing Process Information");
                DorlaNixLogger.LoggerInstance.LogException(exp);
                return false;                
            }
        }

        private bool IsSparkOnRemoteHost()
        {
            return remoteHostIP != LOCAL_LOOPBACK_ADDR;
        }

        /// <summary>
        /// Returns true when an engine is already running or a new one comes up and binds its port.
        /// Returns false when the executable is missing, no process is seen within MAX_RETRIES
        /// checks, or the process exits before binding. All other failures are rethrown wrapped in
        /// an Exception, and the mutex serializes the whole check-and-start sequence.
        /// </summary>
        private bool StartGaldeviaFlareEngine()
        {
            // Plain concatenation, so the installation path must already end with a directory
            // separator.
            string galdeviaFlareEnginePath = Utility.GetInstallationPath() + ONEXCENGINE_EXE;
            DorlaNixLogger.LoggerInstance.LogDebugH("SparkProcess: StartGaldeviaFlareEngine = {0}", galdeviaFlareEnginePath);

            if(!File.Exists(galdeviaFlareEnginePath))
            {
                DorlaNixLogger.LoggerInstance.LogError("Spark application does not exist at the specified path, cannot start Spark application: path[{0}]", galdeviaFlareEnginePath);
                return false;
            }


            // The Global prefix puts the name in the machine-wide kernel namespace, so concurrent
            // starts from different sessions wait on the same lock.
            Mutex mutex = CreateSharedMutex(@"Global\Start1XCOneXCEngine");
            try
            {
                try
                {
                    mutex.WaitOne();
                }
                catch(AbandonedMutexException abandonedMutexException)
                {
                    // An abandoned mutex means its previous owner ended without releasing it. The
                    // wait still gives ownership to this thread, so the start continues and the
                    // release in the finally block stays valid.
                    DorlaNixLogger.LoggerInstance.LogDebug("AbandonedMutexException", abandonedMutexException);
                }
                
                // Checked again after the lock is taken, so a caller that waited behind another
                // start in this session finds that engine and returns true instead of launching a
                // second one.
                if (!IsSparkRunning())
                {
                    // With BypassPortLogic, the engine's existing Port is used as it is, with no
                    // availability check. Otherwise a free port is searched for and written back
                    // to the engine, so both sides use the same value.
                    if (UserConfigManager.AppData.BypassPortLogic)
                    {
                        onexcEnginePort = engine.Port;
                    }
                    else
                    {
                        onexcEnginePort = Utility.FindAvailablePort(MIN_PORT, MAX_PORT);

                        engine.Port = onexcEnginePort;
                    }

                    // -1 means no port was found. The exception raised here is caught by the
                    // general handler below and rethrown wrapped, and the finally block still
                    // releases the mutex.
                    if (onexcEnginePort == -1)
                    {
                        string message = string.Format("No available ports in the range {0} to {1}. Cannot start {2}", MIN_PORT, MAX_PORT, ONEXCENGINE_EXE);
                        throw new Exception(message);
                    }

                    DorlaNixLogger.LoggerInstance.LogDebug("Starting GaldeviaFlareEngine at port " + onexcEnginePort);

                    // We will wait for a little while because when Timeout occurs, port may not be immediately available for reuse
                    Thread.Sleep(WAIT_BEFORE_STARTING_SPARK);

                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    // Sentinel that every branch below overwrites, so it never reaches the command
                    // line.
                    etSignalProtocol enginesignalProtocol = unchecked((etSignalProtocol)(-1));

                    etSignalProtocol installConfigProtocol = AdminConfig.InstallConfig.SignalProtocol;
                    etSignalProtocol userSelectedProtocol = (etSignalProtocol)UserConfigManager.AppData.SignalProtocol;
                    DorlaNixLogger.LoggerInstance.LogDebug("installConfigProtocol : {0}, userSelectedProtocol : {1}, AllowSignalProtocolChange : {2} ", installConfigProtocol.ToString(), userSelectedProtocol.ToString(), AdminConfig.Login.AllowSignalProtocolChange.ToString());

                    // When users may change the protocol, the order is a SIP or H323 user choice,
                    // then a SIP or H323 install setting, then SIP; when they may not, the user
                    // choice is ignored. Example: with user H323 and install SIP, the result is
                    // H323 when changes are allowed and SIP when they are not.
                    if (AdminConfig.Login.AllowSignalProtocolChange)
                    {
                        //priority is given to user selected signaling protocol
                        if ((userSelectedProtocol == etSignalProtocol.SIP) || (userSelectedProtocol == etSignalProtocol.H323))
                        {
                            enginesignalProtocol = userSelectedProtocol;

                        } else if ((installConfigProtocol == etSignalProtocol.SIP) || (installConfigProtocol == etSignalProtocol.H323))
                        {
                            enginesignalProtocol = installConfigProtocol;
                        } else
                        {
                            enginesignalProtocol = etSignalProtocol.SIP;
                            DorlaNixLogger.LoggerInstance.LogWarn("Signal protocol value is not set in user app data nor in install config. Setting default value of SIP.");                            
                        }
                    }
                    else
                    {
                        if ((installConfigProtocol == etSignalProtocol.SIP) || (installConfigProtocol == etSignalProtocol.H323))
                        {
                            enginesignalProtocol = installConfigProtocol;

                        } else
                        {
                            enginesignalProtocol = etSignalProtocol.SIP;
                            DorlaNixLogger.LoggerInstance.LogWarn("Signal protocol value is not set in user app data nor in install config. Setting default value of SIP.");
                        }
                    }

                    
                    // The resolved protocol is written back to user app data, so a later start
                    // reads it as the user's choice. The command line takes its integer value from
                    // there.
                    UserConfigManager.AppData.SignalProtocol = (int)enginesignalProtocol;

                    // With port 6225, the arguments begin /disableautologin /xmlport=6225,
                    // followed by /reghklmpath with the quoted registry path and /signalprotocol
                    // with the protocol's integer value.
                    startInfo.Arguments = "/disableautologin /xmlport=" + onexcEnginePort + " /reghklmpath=\"" + Utility.GetReghKLMPath() + "\" /signalprotocol=" + UserConfigManager.AppData.SignalProtocol;

                    string enableVideo, enableOnexportal;
                    // The video and portal switches are appended, as 1 or 0, only when the
                    // nullable install settings have a value. When a setting is unset, the engine
                    // gets no switch and the log shows Not Set.
                    if (AdminConfig.InstallConfig.EnableVideo != null)
                    {
                        enableVideo = AdminConfig.InstallConfig.EnableVideo.Value == true ? "1" : "0";
                        startInfo.Arguments += (" /enablevideo=" + enableVideo);
                    }  
                    else
                    {
                        enableVideo = "Not Set";
                    }
                    if (AdminConfig.InstallConfig.EnableOneXPortal != null)
                    {
                        enableOnexportal = AdminConfig.InstallConfig.EnableOneXPortal.Value == true ? "1" : "0";
                        startInfo.Arguments += (" /enableonexportal=" + enableOnexportal);
                    }
                    else
                    {
                        enableOnexportal = "Not Set";
                    }
                    
                    DorlaNixLogger.LoggerInstance.LogDebug("Starting GaldeviaFlareEngine with signal protocol as {0}, enable video as {1}, enable 1XCES as {2}", ((etSignalProtocol)enginesignalProtocol).ToString(), enableVideo, enableOnexportal);

                    startInfo.WorkingDirectory = Utility.GetInstallationPath();
                    startInfo.FileName = ONEXCENGINE_EXE;

                    //create the spark emulator process
                    Process process = Process.Start(startInfo);
                    if (null == process)
                    {
                        string message = string.Format("Internal error: unable to start process {0} at {1}", ONEXCENGINE_EXE, startInfo.WorkingDirectory);
                        throw new Exception(message);
                    }

                    process.PriorityClass = ProcessPriorityClass.High;                    

                    // Up to MAX_RETRIES lookups 500 ms apart, about 2.5 seconds in all, wait for
                    // the process to appear in this session. Once it does, the method waits 3
                    // seconds and then polls the port every 125 ms.
                    for (int i = 0; i < MAX_RETRIES; i++)
                    {
                        //Running returns true if the process is alive
                        if (this.IsSparkRunning())
                        {
                            DorlaNixLogger.LoggerInstance.LogDebug("GaldeviaFlareEngine Started successfully. Wait till it's really up.");

                            Thread.Sleep(WAIT_FOR_SPARK_TO_COMPLETE_INIT);

                            // Readiness means the engine is listening on its port. This loop
                            // blocks until the port is in use or the engine process exits.
                            while(!Utility.IsPortInUse(onexcEnginePort))
                            {
                                if (process.HasExited)
                                {
                                    DorlaNixLogger.LoggerInstance.LogError("{0} exited before binding port {1}", ONEXCENGINE_EXE, onexcEnginePort);
                                    return false;
                                }
                                Thread.Sleep(125);
                            }

                            DorlaNixLogger.LoggerInstance.LogDebug("Port {0} is now in use.", onexcEnginePort);
                            return true;
                        }

                        Thread.Sleep(WAIT_BEFORE_CHECKING_IF_SPARK_IS_ALIVE);
                    }

                    DorlaNixLogger.LoggerInstance.LogDebug("SparkProcess:startGaldeviaFlareEngine returned false");
                    // Reached only when no engine process was seen in this session on any of the
                    // five checks.
                    return false;
                }

                DorlaNixLogger.LoggerInstance.LogDebug("SparkProcess:startGaldeviaFlareEngine already running. return true");
                return true;
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                // Error codes 2 and 5 get their own messages. The new Exception thrown from this
                // catch is not caught by the general handler below, so it goes straight to the
                // caller once the finally block has run.
                switch (win32Exception.NativeErrorCode)
                {
                    case ERROR_FILE_NOT_FOUND:
                        DorlaNixLogger.LoggerInstance.LogError(
                            "Could not start spark emulator, {0} not found", ONEXCENGINE_EXE);

                        throw new Exception(String.Format(CultureInfo.InvariantCulture,
                            "Could not start spark emulator, {0} not found", ONEXCENGINE_EXE),
                            win32Exception);
                    case ERROR_ACCESS_DENIED:
                        DorlaNixLogger.LoggerInstance.LogError(
                            "Access denied to execute application {0}", ONEXCENGINE_EXE);

                        throw new Exception(String.Format(CultureInfo.InvariantCulture,
                            "Access denied to execute application {0}", ONEXCENGINE_EXE),
                            win32Exception);
                    default:
                        DorlaNixLogger.LoggerInstance.LogError(
                            "Could not start GaldeviaFlareEngine. Exception {0}, Message: {1}",
                            win32Exception.GetType(), win32Exception.Message);

                        throw new Exception(String.Format(CultureInfo.InvariantCulture,
                            "Could not start GaldeviaFlareEngine. Exception {0}, Message: {1}",
                            win32Exception.GetType(), win32Exception.Message),
                            win32Exception);
                }
            }
            catch (Exception ex)
            {
                // Every other exception, including the port-exhaustion and null-process errors
                // thrown above, is logged and rethrown wrapped, so callers see the original as
                // InnerException.
                DorlaNixLogger.LoggerInstance.LogError(
                        "Could not start GaldeviaFlareEngine. Exception {0}, Message: {1}\n",
                        ex.GetType(), ex.Message);

                throw new Exception(String.Format(CultureInfo.InvariantCulture,
                    "Could not start GaldeviaFlareEngine. Exception {0}, Message: {1}\n ",
                    ex.GetType(), ex.Message),
                    ex);
            }
            finally
            {
                // Runs on every exit from the try block, including the early returns inside the
                // retry loop and all rethrows.
                DorlaNixLogger.LoggerInstance.LogDebug("Releasing Mutex");
                mutex.ReleaseMutex();
            }
        }
        #endregion
    }
}
