/*
 * Wraps a native engine DLL as one shared instance: Start picks a preset or searched-for XML port,
 * settles the signal protocol from user and install settings, builds an argument string, starts
 * the engine and then waits until that port is in use. Stop runs the native stop call on a new
 * thread, clears the running flag only if the stop works, and then raises EngineStopped in every
 * case. The isSparkRunning flag is the state both paths share, and it keeps a second Start from
 * starting the engine again. The chosen protocol is written back to user app data before the
 * engine starts.
 */
using CommonServiceLocator;
using System;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security;
using dorlanix.Log;
using dorlanix.Config;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows;
using dorlanix.Info;

namespace dorlanix.Info
{
    /// <summary>
    /// Publish the events from GaldeviaCES
    /// </summary>
    public class SparkDll
    {
        /// <summary>
        /// Name of the native DLL that both DllImport declarations below bind to; it is loaded on
        /// the first call to EngineStart or EngineStop.
        /// </summary>
        internal const string ONEXCENGINE_DLL = "GaldeviaFlareEngineDLL.dll";
        /// <summary>
        /// Bounds handed to Utility.FindAvailablePort and quoted in the error when no port is
        /// found; the port field starts at MIN_PORT.
        /// </summary>
        internal const int MIN_PORT = 6225;
        internal const int MAX_PORT = 106725;

        /// <summary>
        /// Set only after EngineStart succeeds and cleared only after EngineStop succeeds; Start
        /// returns early while it is true, and StopWorker skips the native call while it is false.
        /// </summary>
        private bool isSparkRunning;

        /// <summary>
        /// returns singleton instance
        /// </summary>
        public static SparkDll Instance { get { return instance; } }

		/// <summary>
		/// Triggers when CES engine is stopped! 
		/// This will allow us to either restart if autologin was turned on,
		/// or else close the 1XC client
		/// </summary>
		public event EventHandler EngineStopped;

        /// <summary>
        /// Built by the static initializer, so the private constructor runs once and every caller
        /// of Instance shares this object and its running flag.
        /// </summary>
        private static readonly SparkDll instance = new SparkDll();

        /// <summary>
        /// default constructor
        /// </summary>
        private SparkDll()
        {
        }

        /// <summary>
        /// Holds MIN_PORT until Start replaces it; the same value is passed as /xmlport and is
        /// polled at the end of Start.
        /// </summary>
        private int onexcEnginePort = MIN_PORT;

        #region Native Method Invokations

        /// <summary>
        /// Start as a daemon
        /// </summary>
        [DllImport(ONEXCENGINE_DLL, EntryPoint = "GaldeviaFlareEngineStart", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public extern static Boolean EngineStart([MarshalAs(UnmanagedType.LPWStr)]String args);

        /// <summary>
        /// This method is responsible for stopping the oneXCEngine process in cleanly manner.
        /// </summary>
        [DllImport(ONEXCENGINE_DLL, EntryPoint = "GaldeviaFlareEngineStop", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public extern static Boolean EngineStop();
        #endregion

        /// <summary>
        /// Throws if no port is found or EngineStart returns false; on success it returns only once
        /// the engine is listening, polling every 500 ms.
        /// </summary>
        public void Start()
        {
			DorlaNixLogger.LoggerInstance.LogDebugH("SparkDll::Start()");
			// A second Start is logged and ignored, not passed on to the engine.
			if (this.isSparkRunning)
			{
				DorlaNixLogger.LoggerInstance.LogError("SparkDll::Start: Already started");
				return;
			}

            // With BypassPortLogic set, the port is read from the engine service instead of
            // searched for, and nothing is written back to it.
            if (UserConfigManager.AppData.BypassPortLogic)
            {
                this.onexcEnginePort = ServiceLocator.Current.GetInstance<Galdevia.UCA.SparkManager.IEngine>().Port;
            }
            else
            {
                // The search result is stored on the engine service as well, so the service and
                // the /xmlport argument use the same port.
                this.onexcEnginePort = Utility.FindAvailablePort(MIN_PORT, MAX_PORT);
                ServiceLocator.Current.GetInstance<Galdevia.UCA.SparkManager.IEngine>().Port = this.onexcEnginePort;
            }
             
            // A -1 port, whether searched or taken from the engine service, stops Start before the
            // engine is touched.
            if (this.onexcEnginePort == -1)
            {
                throw new Exception(string.Format("SparkDll::Start: No available ports in the range {0} to {1}", MIN_PORT, MAX_PORT));
            }

            DorlaNixLogger.LoggerInstance.LogDebug("SparkDll::Start: onexcEnginePort = " + this.onexcEnginePort);
            // Starts as an out-of-range enum value; every branch below overwrites it.
            Galdevia.UCA.SparkManager.etSignalProtocol signalProtocol = (Galdevia.UCA.SparkManager.etSignalProtocol)(-1);
            // signal protocol selected in install wizard
            Galdevia.UCA.SparkManager.etSignalProtocol installConfigProtocol = AdminConfig.InstallConfig.SignalProtocol; ;
            // signal protocol selected by user in wizard/settings
            Galdevia.UCA.SparkManager.etSignalProtocol userSelectedProtocol = (Galdevia.UCA.SparkManager.etSignalProtocol)UserConfigManager.AppData.SignalProtocol;
            DorlaNixLogger.LoggerInstance.LogDebug("SparkDll::Start: installConfigProtocol = {0}, userSelectedProtocol = {1}, AllowSignalProtocolChange = {2}",
                                                    installConfigProtocol.ToString(), userSelectedProtocol.ToString(), AdminConfig.Login.AllowSignalProtocolChange.ToString());
            // if user is permitted to change his signal protocol then use his selection
            if (AdminConfig.Login.AllowSignalProtocolChange)
            {
                // A user choice counts only if it is SIP or H323; otherwise the install value is
                // tried, then SIP. Example: a user value that is neither, with an install value of
                // H323, yields H323.
                if ((userSelectedProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.SIP) ||
                    (userSelectedProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.H323))
                {
                    signalProtocol = userSelectedProtocol;
                }
                else if ((installConfigProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.SIP) ||
                    (installConfigProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.H323))
                {
                    signalProtocol = installConfigProtocol;
                }
                else
                {
                    signalProtocol = Galdevia.UCA.SparkManager.etSignalProtocol.SIP;
                    DorlaNixLogger.LoggerInstance.LogWarn("Signal protocol value is not set in user app data nor in install config. Setting default value of SIP.");
                }
            }
            else //use the value given by administrator
            {
                // Without permission the user choice is ignored, so only the install value or the
                // SIP default can win.
                if ((installConfigProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.SIP) ||
                    (installConfigProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.H323))
                {
                    signalProtocol = installConfigProtocol;
                }
                else
                {
                    signalProtocol = Galdevia.UCA.SparkManager.etSignalProtocol.SIP;
                    DorlaNixLogger.LoggerInstance.LogWarn("Signal protocol value is not set in user app data nor in install config. Setting default value of SIP.");
                }
            }
            // Storing the result means a later Start finds a valid user value, and the argument
            // string below reads the protocol back from here as an integer.
            UserConfigManager.AppData.SignalProtocol = (int)signalProtocol;

            // Example: port 6225 gives "/disableautologin /xmlport=6225 /reghklmpath=" followed by
            // the registry path, then "/signalprotocol=" and the protocol's integer value.
            string args = "/disableautologin /xmlport=" + this.onexcEnginePort + " /reghklmpath=" + Utility.GetReghKLMPath() + " /signalprotocol=" + UserConfigManager.AppData.SignalProtocol;
            string enableVideo = "Not Set";
            // Both switches are nullable: null leaves the switch out of args and logs "Not Set",
            // otherwise true maps to 1 and false to 0.
            if (AdminConfig.InstallConfig.EnableVideo != null)
            {
                enableVideo = (bool)AdminConfig.InstallConfig.EnableVideo? "1" : "0";
                args += (" /enablevideo=" + enableVideo);
            }
            string enable1XCES = "Not Set";
            if (AdminConfig.InstallConfig.EnableOneXPortal != null)
            {
                enable1XCES = (bool)AdminConfig.InstallConfig.EnableOneXPortal ? "1" : "0";
                args += (" /enableonexportal=" + enable1XCES);
            }

            DorlaNixLogger.LoggerInstance.LogDebug("SparkDll::Start: Starting oneXCEngine with signal protocol as {0}, enable video as {1}, enable 1XCES as {2}",
                            signalProtocol.ToString(), enableVideo, enable1XCES);
            // A false return throws and leaves isSparkRunning false, so Start can be called again.
            if (!EngineStart(args))
            {
                throw new Exception("SparkDll::Start: EngineStart failed");
            }
            // The flag is set before the wait, so a Stop issued while Start is still polling will
            // call EngineStop.
            this.isSparkRunning = true;

            // There is no timeout: Start returns only once Utility.IsPortInUse reports the port
            // taken.
            while(!Utility.IsPortInUse(this.onexcEnginePort))
            {
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Returns at once; the native stop and the EngineStopped event run on a new thread, so
        /// handlers run off the caller's thread.
        /// </summary>
        public void Stop()
        {
            Thread thread = new Thread(StopWorker);
            thread.Start();
            
        }
        private void StopWorker()
        {
            // When the engine is not running the native call is skipped, but the event below still
            // fires.
            if (this.isSparkRunning)
            {
                // A failed stop leaves the flag set, so a later Start still returns early.
                if (EngineStop())
                {
                    DorlaNixLogger.LoggerInstance.LogDebug("SparkDll::Stop: Engine has been successfully stopped");
                    this.isSparkRunning = false;
                }
                else
                {
                    DorlaNixLogger.LoggerInstance.LogError("SparkDll::Stop: Failed to stop Engine");
                }
            }
            // Handlers get empty EventArgs and cannot tell from them whether the stop succeeded.
            if (EngineStopped != null) { EngineStopped(this, new EventArgs()); }
        }

    }
}
