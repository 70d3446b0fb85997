/*
 * Tracks the endpoint's registration with the signaling engine as a state machine held in
 * regState, and reports each step to subscribers through events. Create must run once before
 * GetInstance. Initialize then validates the signal protocol, subscribes OnMessageReceived to the
 * engine and asks for endpoint info. isInitialized becomes true only when a UserModeListEvent
 * arrives after that. Login and Logoff move regState into a requested state and call the engine,
 * or start loginEndpoint on a worker thread. The engine's replies, handled one at a time under
 * lockObject, advance regState and raise the matching status events. Static fields such as
 * signalProtocol, m_bFailoverMode and remoteClientType are shared through static properties, and
 * SignalProtocol and IsOneXpsUsed throw until initialization is complete.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Log;

namespace dorlanix.Info
{
	public class EndpointManager
	{
		/// <summary>
		/// Set only by Create. GetInstance throws while it is null, and the static SignalProtocol
		/// and IsOneXpsUsed getters check it before answering.
		/// </summary>
		private static EndpointManager instance;
		/// <summary>
		/// Taken for the whole body of OnMessageReceived, so engine messages are processed one at a
		/// time.
		/// </summary>
		private object lockObject = new object();
		/// <summary>
		/// Starts LoggedOff. Login(bool) accepts a new request only from LoggedOff or
		/// LogoffPending.
		/// </summary>
		private RegistrationState regState = RegistrationState.LoggedOff;
		private bool isInitialized = false;
		/// <summary>
		/// Set by Logoff when a login is still in progress. While it is set, a failing
		/// LoginResponse raises no failure event and a LogoffStartedEvent is accepted silently. It
		/// is cleared by the next LoginResponse seen in LoginStarted, or by a LogoffResponse
		/// handled while login is in progress.
		/// </summary>
		private bool isAttemptingToCancelLogin = false;
		private bool isMessageWaiting = false;
		/// <summary>
		/// Stays null unless the admin value lies in 1..250. It is copied into loginEndpoint on
		/// every Login.
		/// </summary>
		private int? networkRegion = null;
		private bool autoRelogin = false;
		private string softwareVersion = string.Empty;
		private string audioLibraryVersion = string.Empty;
		private string videoLibraryVersion = string.Empty;
		private string serverAddress = string.Empty;
		private string serverVersion = string.Empty;
		private string phoneName = string.Empty;
		/// <summary>
		/// Filled by Initialize from the stored int. Undefined makes Initialize throw.
		/// </summary>
		private static etSignalProtocol signalProtocol = etSignalProtocol.Undefined;
		private static bool isOneXpsUsed = false;
		/// <summary>
		/// Set true by NotifyFailoverStarted. Cleared when endpoint info reports the endpoint
		/// registered, and when an Unavailable SignalingServiceStatusEvent is handled during
		/// failover.
		/// </summary>
		public static bool m_bFailoverMode = false;
		/// <summary>
		/// Starts true. Unavailable SignalingServiceStatusEvents change it only when
		/// message.primary differs from it, and each change raises ASTConnectionStateChanged with
		/// the new value.
		/// </summary>
		public static bool m_bCurASTService = true;
		/// <summary>
		/// remoteClientType and isVDICVideoSupported are written by RemoteClientTypeEvent and reset
		/// by ClearEndpointInfo.
		/// </summary>
		private static RemoteClientType.TYPE remoteClientType = Galdevia.UCA.SparkManager.RemoteClientType.TYPE.UNKNOWN;
		private static bool isVDICVideoSupported = false;

		private CallModeSettings callModeSettings = CallModeSettings.Create();

		private LoginEndpoint loginEndpoint = new LoginEndpoint();
		/// <summary>
		/// Resolved when the constructor runs inside Create. ServiceLocator.Current must already be
		/// set up by then.
		/// </summary>
		private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
		/// <summary>
		/// Dispatcher.CurrentDispatcher belongs to the thread that calls Create. Restored-service
		/// handling in OnMessageReceived is re-posted onto that thread.
		/// </summary>
		private Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

		/// <summary>
		/// Login runs Requested, then Started on LoginStartedEvent, then Pending on a successful
		/// LoginResponse, then LoggedIn on a registered GetEndpointInfoResponse. Logoff runs
		/// Requested, then Started on LogoffStartedEvent, then Pending on a successful
		/// LogoffResponse, then LoggedOff on an unregistered LoginStatusEvent.
		/// </summary>
		private enum RegistrationState
		{
			LoginRequested = 0,
			LoginStarted,
			LoginPending,
			LoggedIn,
			LogoffRequested,
			LogoffStarted,
			LogoffPending,
			LoggedOff
		}

		public delegate void EndpointInitializedEventHandler(object source, EndpointInitializedEventArgs e);
		public event EndpointInitializedEventHandler EndpointInitialized;

		public delegate void LoginStatusEventHandler(object source, LoginStatusEventArgs e);
		public event LoginStatusEventHandler LoginStatusUpdated;

		public delegate void LogoffStatusEventHandler(object source, LogoffStatusEventArgs e);
		public event LogoffStatusEventHandler LogoffStatusUpdated;

		public delegate void UnexpectedLogoffEventHandler(object source, EndpointStatusEventArgs e);
		public event UnexpectedLogoffEventHandler UnexpectedLogoffOccurred;

		public delegate void UserMovedEventHandler(object source);
		public event UserMovedEventHandler UserMoved;

		public delegate void MessageWaitingEventHandler(object source, MessageWaitingEventArgs e);
		public event MessageWaitingEventHandler MessageWaitingStateChanged;

		public delegate void ASTConnectionEventHandler(object source, ASTConnectionEventArgs e);
		public event ASTConnectionEventHandler ASTConnectionStateChanged;

		public delegate void SignalingServiceStatusEventHandler(object source, SignalingServiceStatusEventArgs e);
		public event SignalingServiceStatusEventHandler SignalingServiceStatusUpdated;

		public delegate void RemoteClientTypeEventHandler(bool isVideoSupported);
		public event RemoteClientTypeEventHandler RemoteClientTypeEventReceived;

		public delegate void FailoverEventHandler(object source);
		public event FailoverEventHandler FailoverStarted;
		
		public bool AutoRelogin
		{
			get { return autoRelogin; }
			set { autoRelogin = value; }
		}

		/// <summary>
		/// True for LoginRequested, LoginStarted and LoginPending. Logoff(bool) uses this to choose
		/// the cancel-login path.
		/// </summary>
		public bool IsLoginInProgress
		{
			get {
				bool isLoginInProgress = false;
				if (regState == RegistrationState.LoginRequested ||
				    regState == RegistrationState.LoginStarted ||
				    regState == RegistrationState.LoginPending)
				{
					isLoginInProgress = true;
				}
				return isLoginInProgress;
			}
		}

		public bool IsLogoffInProgress
		{
			get {
				bool isLogoffInProgress = false;
				if (regState == RegistrationState.LogoffRequested ||
				    regState == RegistrationState.LogoffStarted ||
				    regState == RegistrationState.LogoffPending)
				{
					isLogoffInProgress = true;
				}
				return isLogoffInProgress;
			}
		}

		public bool IsLoggedIn
		{
			get { return regState == RegistrationState.LoggedIn; }
		}

		public bool IsFailoverInProgress
		{
			get { return m_bFailoverMode; }
		}

		public bool IsInitialized
		{
			get { return isInitialized; }
		}

		public string SoftwareVersion
		{
			get { return softwareVersion; }
		}

		public string AudioLibraryVersion
		{
			get { return audioLibraryVersion; }
		}

		public string VideoLibraryVersion
		{
			get { return videoLibraryVersion; }
		}

		public string ServerAddress
		{
			get { return serverAddress; }
		}

		public string ServerVersion
		{
			get { return serverVersion; }
		}

		public string PhoneName
		{
			get { return phoneName; }
		}

		public bool IsMessageWaiting
		{
			get { return isMessageWaiting; }
		}

		public CallModeSettings CallModeSettings
		{
			get { return callModeSettings; }
		}

		/// <summary>
		/// UsingSIP, UsingH323 and UsingTCPTransport all read this getter, so they throw too until
		/// a UserModeListEvent has completed initialization, even though Initialize sets
		/// signalProtocol earlier.
		/// </summary>
		public static etSignalProtocol SignalProtocol
		{
			get
			{
				if (instance == null || instance.IsInitialized == false)
				{
					throw new Exception("Attempting to retrieve SignalProtocol property prior to EndponitManager being initialized!");
				}
				return signalProtocol;
			}
		}

		public static bool UsingSIP
		{
			get { return SignalProtocol == etSignalProtocol.SIP; }
		}

		public static bool UsingH323
		{
			get { return SignalProtocol == etSignalProtocol.H323; }
		}

		public static bool IsOneXpsUsed
		{
			get
			{
				if (instance == null || instance.IsInitialized == false)
				{
					throw new Exception("Attempting to retrieve IsOneXpsUsed property prior to EndponitManager being initialized!");
				}
				return isOneXpsUsed;
			}
		}

		/// <summary>
		/// Reads the configured account on each call, trimmed. It does not return the extension
		/// last passed to Login(extension, password).
		/// </summary>
		public String Extension {
			get
			{
				Configuration config = Configuration.Instance;
				return config.SipUserAccount.Trim();
			}
		}

		public bool UsingPresence {
			get
			{
				return Configuration.Instance.EnablePresence;
			}
		}

		public static RemoteClientType.TYPE RemoteClientType {
			get { return remoteClientType; }
		}

		public static bool IsVDICVideoSupported {
			get { return isVDICVideoSupported; }
		}
		
		public static EndpointManager GetInstance()
		{
			if (instance == null)
			{
				throw new Exception("Singleton class EndpointManager does not have an instance. You must first call Create().");
			}
			return instance;
		}

		public static EndpointManager Create()
		{
			if (instance != null)
			{
				throw new Exception("Singleton class EndpointManager already created. Call GetInstance() instead.");
			}
			instance = new EndpointManager();
			return instance;
		}

		private static void Destroy()
		{
			instance = null;
		}

		/// <summary>
		/// Private, so instances come only from Create.
		/// </summary>
		private EndpointManager()
		{
		}

		/// <summary>
		/// A second call returns after a warning only once isInitialized is true, and that happens
		/// on a UserModeListEvent, not inside this method.
		/// </summary>
		public void Initialize()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Initializing EndpointManager");

			if (isInitialized)
			{
				DorlaNixLogger.LoggerInstance.LogWarn("EndpointManager is already initialized.");
				return;
			}

			Configuration config = Configuration.Instance;

			isOneXpsUsed = config.UsingOneXPortal;
			// The protocol is read and checked before the handler is subscribed. If it is
			// Undefined, the exception leaves the engine without this handler and no endpoint info
			// is requested.
			signalProtocol = (etSignalProtocol)UserConfigManager.AppData.SignalProtocol;
			if (signalProtocol == etSignalProtocol.Undefined)
			{
				throw new Exception("Signal protocol is set to Undefined!");
			}

			// For example, a configured region of 0 or 251 is logged and ignored, while 1 or 250
			// is kept in networkRegion.
			if(AdminConfig.Login.NetworkRegion.HasValue)
			{
				if(((AdminConfig.Login.NetworkRegion < 1) || (AdminConfig.Login.NetworkRegion > 250)))
				{
					DorlaNixLogger.LoggerInstance.LogError("The network region specified is not within the valid range and will not be used: networkRegion[{0}]", AdminConfig.Login.NetworkRegion);
				}
				else
				{
					networkRegion = AdminConfig.Login.NetworkRegion;
				}
			}

			// The handler is subscribed before RequestEndpointInfo, so the GetEndpointInfoResponse
			// that drives the start of initialization reaches OnMessageReceived.
			engine.MessageReceived += new EventHandler<ReceivedEventArgs>(OnMessageReceived);
			engine.RequestEndpointInfo();
		}

		/// <summary>
		/// Stores the given credentials on loginEndpoint and makes a non-forced login request. The
		/// return value only says whether the request was accepted.
		/// </summary>
		public bool Login(String extension, String password)
		{
			loginEndpoint.UserAccount = extension;
			loginEndpoint.UserPassword = password;
			return Login(false);
		}

		/// <summary>
		/// Uses the configured account, trimmed, and the configured password.
		/// </summary>
		public bool Login()
		{
			Configuration config = Configuration.Instance;

			loginEndpoint.UserAccount = config.SipUserAccount.Trim();
			loginEndpoint.UserPassword = config.SipUserPassword;
			return Login(false);
		}

		/// <summary>
		/// Same path as Login, but sets loginEndpoint.ForcedLogin to true.
		/// </summary>
		public bool LoginConfirmed()
		{
			return Login(true);
		}

		/// <summary>
		/// force reaches the engine as the second argument of RequestLogoff. LogoffConfirmed passes
		/// true.
		/// </summary>
		public bool Logoff()
		{
			DorlaNixLogger.LoggerInstance.LogError("EndpointManager Logoff is called");
			return Logoff(false);
		}

		public bool LogoffConfirmed()
		{
			DorlaNixLogger.LoggerInstance.LogError("EndpointManager LogoffConfirmed is called");
			return Logoff(true);
		}

		/// <summary>
		/// Splits SipControllerList on commas and returns true if any entry contains "tcp". For
		/// example, entries "srv1:tls" and "srv2:tcp" give true. string.Contains is ordinal and
		/// case-sensitive, so "TCP" would not match. H.323 always gives false, and the
		/// SignalProtocol read throws before initialization.
		/// </summary>
		public static bool UsingTCPTransport()
		{
			String controllerAddresses = string.Empty;
			bool result = false;

			if (SignalProtocol.Equals(etSignalProtocol.SIP))// corrects a bug in "if (SignalProtocol == etSignalProtocol.SIP)"
			{
				Configuration config = Configuration.Instance;
				controllerAddresses = config.SipControllerList;

				List<string> addressList = Configuration.StringToList(controllerAddresses, ",");
				foreach(string addr in addressList)
				{
					if (addr.Contains("tcp"))
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}

		private void SetRegState(RegistrationState regState)
		{
			this.regState = regState;
		}

		/// <summary>
		/// Null info leaves every field unchanged. Versions are always copied, but the server
		/// fields are copied only while LoggedIn, so callers set regState to LoggedIn first to keep
		/// them.
		/// </summary>
		private void UpdateEndpointInfo(EndpointInfo info)
		{
			if (info != null)
			{
				softwareVersion = info.softwareVersion;
				audioLibraryVersion = info.audioLibraryVersion;
				videoLibraryVersion = info.videoLibraryVersion;
				serverAddress = IsLoggedIn ? info.serverAddress : string.Empty;
				serverVersion = IsLoggedIn ? info.serverVersion : string.Empty;
				phoneName = IsLoggedIn ? info.phoneName : string.Empty;
			}
		}

		/// <summary>
		/// Software and library versions are kept. Only server, phone and remote-client data are
		/// reset.
		/// </summary>
		private void ClearEndpointInfo()
		{
			serverAddress = string.Empty;
			serverVersion = string.Empty;
			phoneName = string.Empty;
			remoteClientType = Galdevia.UCA.SparkManager.RemoteClientType.TYPE.UNKNOWN;
			isVDICVideoSupported = false;
		}

		/// <summary>
		/// Builds a multi-line summary and writes it to both loggers. Extension, mode and server
		/// appear only when logged in, and server version and phone type only for H.323. It is
		/// called only after isInitialized is true, because UsingH323 would throw otherwise.
		/// </summary>
		private void LogEndpointInfo()
		{
			String endpointInfoLog = string.Empty;
			Configuration config = Configuration.Instance;

			endpointInfoLog +=   string.Format("Endpoint Info...{0}{1}", Environment.NewLine, Environment.NewLine);
			endpointInfoLog += string.Format("\t SoftwareVersion\t[{0}]{1}", softwareVersion, Environment.NewLine);
			endpointInfoLog += string.Format("\t StationRegistered\t[{0}]{1}", IsLoggedIn, Environment.NewLine);
			if (IsLoggedIn)
			{
				endpointInfoLog += string.Format("\t  > Extension\t\t[{0}]{1}", config.UserAccount, Environment.NewLine);
				endpointInfoLog += string.Format("\t  > LoginMode\t\t[{0}]{1}", callModeSettings.CallMode, Environment.NewLine);
				if (callModeSettings.IsOtherPhoneMode)
				{
					endpointInfoLog += string.Format("\t  > OtherPhone\t\t[{0}]{1}", callModeSettings.OtherPhoneSelectionNumber, Environment.NewLine);
				}
				endpointInfoLog += string.Format("\t  > Server\t\t[{0}]{1}", serverAddress, Environment.NewLine);
				if (UsingH323)
				{
					endpointInfoLog += string.Format("\t  > ServerVersion\t[{0}]{1}", serverVersion, Environment.NewLine);
					endpointInfoLog += string.Format("\t  > PhoneType\t\t[{0}]{1}", phoneName, Environment.NewLine);
				}
			}
			endpointInfoLog += string.Format("\t Video Enabled\t[{0}]{1}", config.EnableVideo, Environment.NewLine);
			endpointInfoLog += string.Format("\t One-X CES Enabled\t[{0}]{1}", config.EnableOneXPortal, Environment.NewLine);

			DorlaNixLogger.LoggerInstance.LogDebug(endpointInfoLog);
			OneXCSystemLogger.LoggerInstance.LogNotice(endpointInfoLog);
		}

		/// <summary>
		/// Returns false before initialization, or when regState is not LoggedOff or LogoffPending.
		/// That includes a login already under way. Otherwise regState becomes LoginRequested
		/// before any engine call, so the LoginStartedEvent that follows finds the state it
		/// expects. On the paired path, StartLogin waits for a PairedEndpointLoginResponse.
		/// </summary>
		private bool Login(bool force)
		{
			if (isInitialized == false)
			{
				return false;
			}

			if (regState == RegistrationState.LogoffPending ||
			    regState == RegistrationState.LoggedOff)
			{
				loginEndpoint.ForcedLogin = force;
				loginEndpoint.NetworkRegion = networkRegion;
				SetRegState(RegistrationState.LoginRequested);
				if (IsPairedSignOnPossible())
				{
					NotifyPairedEndpointLoginStarted();			    
					engine.RequestPairedEndpointLogin(loginEndpoint.UserAccount, loginEndpoint.UserPassword, false);
				}
				else
				{
					StartLogin();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// loginEndpoint.Start runs on a new thread, so this returns at once. The state changes
		/// that follow come from the engine messages handled in OnMessageReceived.
		/// </summary>
		private void StartLogin()
		{

			NotifyLoginStarted();
			Thread loginThread = new Thread(loginEndpoint.Start);
			loginThread.Start();
		}

		/// <summary>
		/// During a login, regState is left in its login state and only the cancel flag is set. The
		/// resulting LogoffResponse is then handled by the IsLoginInProgress branch. When logged
		/// in, the normal logoff sequence starts from LogoffRequested. Any other state, such as a
		/// logoff already running, returns false.
		/// </summary>
		private bool Logoff(bool force)
		{
			if (isInitialized == false)
			{
				return false;
			}

			if (IsLoginInProgress)
			{
				DorlaNixLogger.LoggerInstance.LogError("Logoff called while login is in progress. Attempting to cancel login.");
				engine.RequestSetCameraAcquireMode(false);
				isAttemptingToCancelLogin = true;
				engine.RequestLogoff(true, force);
				return true;
			}
			else if (IsLoggedIn)
			{
				DorlaNixLogger.LoggerInstance.LogError("Attempting to logoff.");
				SetRegState (RegistrationState.LogoffRequested);
				NotifyLogoffStarted ();
				engine.RequestLogoff (true, force);
				return true;
			}
			return false;
		}


		

		/// <summary>
		/// Called once the endpoint is logged in: after a completed login, or at initialization
		/// when it was already registered. For SIP, call logs are requested later, when the
		/// ServerCapabilities download ends; here they are requested only for H.323 without the
		/// portal.
		/// </summary>
		private void SendInitialLoginRequests()
		{
			if (UsingSIP)
			{
				engine.RequestSessionData();
			}
			engine.RequestMuteSparkRinging();
			engine.RequestFeatureButtonData();
			engine.RequestMessageWaitingIndicatorState();
			engine.RequestAudioDevices();
			engine.RequestGetContactGroups();
			if (IsOneXpsUsed == false)
			{
				engine.RequestContactsData();
				if (UsingH323)
				{
					engine.RequestCallLogData();
				}
			}
		}

		/// <summary>
		/// True only when the install config flag is on, SIP is in use, and the shared
		/// CallModeSettings instance is in DeskPhone mode. That instance is read through
		/// CallModeSettings.GetInstance, not from the callModeSettings field.
		/// </summary>
		private bool IsPairedSignOnPossible()
		{
			CallModeSettings callModeSetting = CallModeSettings.GetInstance();

			if (AdminConfig.InstallConfig.CitrixMode == true && UsingSIP && callModeSetting != null && callModeSetting.CallMode == CallModeType.DeskPhone)
			{
				return true;
			}

			return false;
		}

		private void NotifyEndpointInitialized(bool isInitialized, bool isLoggedIn)
		{
			DorlaNixLogger.LoggerInstance.LogDebug("isInitialized[{0}], isLoggedIn[{1}]", isInitialized, IsLoggedIn);
			if (EndpointInitialized != null)
			{
				EndpointInitializedEventArgs e = new EndpointInitializedEventArgs(isInitialized, isLoggedIn);
				EndpointInitialized(this, e);
			}
		}

		private void NotifyLoginStarted()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Login started");
			NotifyLoginStatusUpdated(LoginState.LoginStarted, ReturnCode.SUCCESS, string.Empty);
		}

		private void NotifyLoginInProgress(String serverAddress)
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Login in progress, serverAddress[{0}]", serverAddress);
			NotifyLoginStatusUpdated(LoginState.LoginInProgress, ReturnCode.SUCCESS, serverAddress);
		}

		private void NotifyLoginFailed(ReturnCode statusCode)
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Login failed, statusCode[{0}]", statusCode);
			NotifyLoginStatusUpdated(LoginState.LoginFailed, statusCode, string.Empty);
		}

		private void NotifyLoginSuccesful()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Login successful");
			NotifyLoginStatusUpdated(LoginState.LoginSuccessful, ReturnCode.SUCCESS, string.Empty);
		}

		/// <summary>
		/// A cancelled login is reported to subscribers as LoginFailed with the
		/// CancelEntitiesSignOn code.
		/// </summary>
		private void NotifyLoginCanceled()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Login canceled");
			NotifyLoginStatusUpdated(LoginState.LoginFailed, ReturnCode.CancelEntitiesSignOn, string.Empty);
		}

		private void NotifyPairedEndpointLoginStarted()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Paired Endpoint login started");
			NotifyLoginStatusUpdated(LoginState.PairedEndpointLoginStarted, ReturnCode.SUCCESS, string.Empty);
		}

		private void NotifyPairedEndpointLoginFailed(ReturnCode statusCode)
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Paired Endpoint login failed, statusCode[{0}]", statusCode);
			NotifyLoginStatusUpdated(LoginState.PairedEndpointLoginFailed, statusCode, string.Empty);
		}

		private void NotifyLogoffStarted()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Logoff started");
			NotifyLogoffStatusUpdated(LogoffState.LogoffStarted, ReturnCode.SUCCESS);
		}

		private void NotifyLogoffInProgress()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Logoff in progress");
			NotifyLogoffStatusUpdated(LogoffState.LogoffInProgress, ReturnCode.SUCCESS);
		}

		private void NotifyLogoffFailed(ReturnCode statusCode)
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Logoff failed, statusCode[{0}]", statusCode);
			NotifyLogoffStatusUpdated(LogoffState.LogoffFailed, statusCode);
		}

		private void NotifyLogoffSuccessful()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Logoff successful");
			NotifyLogoffStatusUpdated(LogoffState.LogoffSuccessful, ReturnCode.SUCCESS);
		}

		/// <summary>
		/// Each Notify helper raises its event only when there are subscribers, on the calling
		/// thread. When called from OnMessageReceived, the handlers run while lockObject is held.
		/// </summary>
		private void NotifyLoginStatusUpdated(LoginState loginState, ReturnCode statusCode, String serverAddress)
		{
			if (LoginStatusUpdated != null)
			{
				LoginStatusEventArgs e = new LoginStatusEventArgs(loginState, statusCode, serverAddress);
				LoginStatusUpdated(this, e);
			}
		}

		private void NotifyLogoffStatusUpdated(LogoffState logoffState, ReturnCode statusCode)
		{
			if (LogoffStatusUpdated != null)
			{
				LogoffStatusEventArgs e = new LogoffStatusEventArgs(logoffState, statusCode);
				LogoffStatusUpdated(this, e);
			}
		}

		private void NotifyUnexpectedLogoffOccurred(ReturnCode statusCode)
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Unexpected logoff occurred, statusCode[{0}]", statusCode);
			if (UnexpectedLogoffOccurred != null)
			{
				EndpointStatusEventArgs e = new EndpointStatusEventArgs(statusCode);
				UnexpectedLogoffOccurred(this, e);
			}
		}

		private void NotifyMessageWaitingStateChanged(Boolean isMessageWaiting)
		{
			DorlaNixLogger.LoggerInstance.LogDebug("The message waiting lamp state has changed, isMessageWaiting[{0}]", isMessageWaiting);
			if (MessageWaitingStateChanged != null)
			{
				MessageWaitingEventArgs e = new MessageWaitingEventArgs(isMessageWaiting);
				MessageWaitingStateChanged(this, e);
			}
		}

		private void NotifyASTConnectionStateChanged(Boolean isASTConnectionLost)
		{
			DorlaNixLogger.LoggerInstance.LogDebug("The AST connection state is changed, isASTConnectionLost[{0}]", isASTConnectionLost);
			if (ASTConnectionStateChanged != null)
			{
				ASTConnectionEventArgs e = new ASTConnectionEventArgs(isASTConnectionLost);
				ASTConnectionStateChanged(this, e);
			}
		}

		private void NotifyUserMoved()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("User moved");
			if (UserMoved != null)
			{
				UserMoved(this);
			}
		}

		private void NotifySignalingServiceStatusUpdated(bool state)
		{
			if (SignalingServiceStatusUpdated != null)
			{
				SignalingServiceStatusEventArgs e = new SignalingServiceStatusEventArgs(state);
				SignalingServiceStatusUpdated(this, e);
			}
		}

		/// <summary>
		/// m_bFailoverMode is set before the event is raised, so handlers already see
		/// IsFailoverInProgress as true.
		/// </summary>
		private void NotifyFailoverStarted()
		{
			DorlaNixLogger.LoggerInstance.LogDebug("Failover started");
			m_bFailoverMode = true;
			if (FailoverStarted != null)
			{
				FailoverStarted(this);
			}
		}

		/// <summary>
		/// Dispatches on the runtime type of e.msg. A null message is ignored.
		/// </summary>
		private void OnMessageReceived(object sender, ReceivedEventArgs e)
		{
			lock (lockObject)
			{
				if (e.msg == null)
				{
					return;
				}

#region Current login state machine
				if (e.msg is LoginResponse)
				{
					LoginResponse response = e.msg as LoginResponse;
					ReturnCode statusCode = (ReturnCode)response.statusCode;

					// Only LoginStarted accepts a response. SUCCESS or LOGIN_SYNTAX_IN_PROGRESS
					// move to LoginPending, and any other code returns to LoggedOff with a failure
					// event, unless a cancel is under way.
					if (regState == RegistrationState.LoginStarted)
					{
						if (statusCode == ReturnCode.SUCCESS ||
						    statusCode == ReturnCode.LOGIN_SYNTAX_IN_PROGRESS)
						{
							DorlaNixLogger.LoggerInstance.LogDebug("LoginRequest successful, waiting for LoginStatusEvent.");
							SetRegState(RegistrationState.LoginPending);
						}
						else
						{
							if (!isAttemptingToCancelLogin)
							{
								SetRegState(RegistrationState.LoggedOff);
								NotifyLoginFailed(statusCode);
							}
							else
							{
								DorlaNixLogger.LoggerInstance.LogDebug("LoginResponse ignored while attempting to cancel login: satus[{0}], reason[{1}]",
									statusCode, response.reason);
							}
						}

						isAttemptingToCancelLogin = false;
					}
					else
					{
						DorlaNixLogger.LoggerInstance.LogWarn("Unexpected Message: name[{0}], status[{1}], reason[{2}]", response, statusCode, response.reason);
						// Outside LoginStarted, only OPERATION_NOT_ALLOWED changes state. Other
						// codes are just logged.
						if (statusCode == ReturnCode.OPERATION_NOT_ALLOWED)
						{
							SetRegState(RegistrationState.LoggedOff);
							NotifyLoginFailed(statusCode);
						}
					}
				}
				else if (e.msg is PairedEndpointLoginResponse)
				{
					PairedEndpointLoginResponse response = e.msg as PairedEndpointLoginResponse;
					ReturnCode statusCode = (ReturnCode)response.statusCode;

					// regState is not checked here. SUCCESS and PAIRED_SIGNON_UNLOCK_REQUIRED both
					// continue with the normal login, and any other code ends at LoggedOff with a
					// paired-login failure event.
					switch (statusCode)
					{
						case ReturnCode.SUCCESS:
							StartLogin();
							break;
						case ReturnCode.PAIRED_SIGNON_UNLOCK_REQUIRED:
							StartLogin();
							break;
						default:
							SetRegState(RegistrationState.LoggedOff);
							NotifyPairedEndpointLoginFailed(statusCode);
							break;
					}
				}
				else if (e.msg is LogoffResponse)
				{
					LogoffResponse response = e.msg as LogoffResponse;
					ReturnCode statusCode = (ReturnCode)response.statusCode;

					// A failed logoff returns to LoggedIn. During a login cancel, only success
					// changes state: it moves to LogoffPending and raises LoginCanceled. A failure
					// leaves the login state as it was.
					if (regState == RegistrationState.LogoffStarted)
					{
						if (statusCode == ReturnCode.SUCCESS)
						{
							SetRegState(RegistrationState.LogoffPending);
							NotifyLogoffInProgress();
						}
						else
						{
							SetRegState(RegistrationState.LoggedIn);
							NotifyLogoffFailed(statusCode);
						}
					}
					else if (IsLoginInProgress)
					{
						if (statusCode == ReturnCode.SUCCESS)
						{
							SetRegState(RegistrationState.LogoffPending);
							NotifyLoginCanceled();
						}
						else
						{
							DorlaNixLogger.LoggerInstance.LogWarn("Request Failed: name[{0}], satus[{1}], reason[{2}]", response, statusCode,
								response.reason);
						}
						isAttemptingToCancelLogin = false;
					}
					else
					{
						DorlaNixLogger.LoggerInstance.LogWarn("Unexpected Message: name[{0}], satus[{1}], reason[{2}]", response, statusCode, response.reason);
					}
				}
				else if (e.msg is GetEndpointInfoResponse)
				{
					GetEndpointInfoResponse response = e.msg as GetEndpointInfoResponse;
					ReturnCode statusCode = (ReturnCode)response.statusCode;

					// Before initialization, this is the reply to Initialize. If the endpoint is
					// already registered, regState jumps straight to LoggedIn, and call mode
					// settings are then requested.
					if (isInitialized == false)
					{
						if (statusCode == ReturnCode.SUCCESS)
						{
							if (response.data != null && response.data.registered == true)
							{
								SetRegState(RegistrationState.LoggedIn);
								m_bFailoverMode = false;
							}
							UpdateEndpointInfo(response.data);
							callModeSettings.RequestCallModeSettings();
						}
						else
						{
							DorlaNixLogger.LoggerInstance.LogError("Request Failed: name[{0}], satus[{1}], reason[{2}]", response, statusCode, response.reason);
						}
					}
					else
					{
						if (statusCode == ReturnCode.SUCCESS)
						{
							// After initialization, only LoginPending with a registered endpoint
							// acts. This is the last step of a login, and it sets LoggedIn before
							// UpdateEndpointInfo so the server fields are kept.
							switch (regState)
							{
								case RegistrationState.LoginPending:
									if (response.data != null && response.data.registered == true)
									{
										SetRegState(RegistrationState.LoggedIn);
										m_bFailoverMode = false;
										UpdateEndpointInfo(response.data);
										LogEndpointInfo();
										NotifyLoginSuccesful();
										SendInitialLoginRequests();
									}
									break;
								default:
									break;
							}
						}
						else
						{
							DorlaNixLogger.LoggerInstance.LogError("Request Failed: name[{0}], satus[{1}], reason[{2}]", response, statusCode, response.reason);
						}
					}
				}
				else if (e.msg is LoginStartedEvent)
				{
					LoginStartedEvent message = e.msg as LoginStartedEvent;

					// LoginResponse is accepted only in LoginStarted, so this event has to arrive
					// while the state is still LoginRequested.
					if (regState == RegistrationState.LoginRequested)
					{
						SetRegState(RegistrationState.LoginStarted);
					}
					else
					{
						DorlaNixLogger.LoggerInstance.LogWarn("Unexpected Message: name[{0}]", message);
					}
				}
				else if (e.msg is LogoffStartedEvent)
				{
					LogoffStartedEvent message = e.msg as LogoffStartedEvent;

					if (regState == RegistrationState.LogoffRequested)
					{
						SetRegState(RegistrationState.LogoffStarted);
					}
					else if (IsLoginInProgress && isAttemptingToCancelLogin)
					{
						// Do nothing
					}
					else
					{
						DorlaNixLogger.LoggerInstance.LogWarn("Unexpected Message: name[{0}]", message);
					}
				}
				else if (e.msg is LoginStatusEvent)
				{
					LoginStatusEvent message = e.msg as LoginStatusEvent;
					ReturnCode statusCode = (ReturnCode)message.statusCode;
					// Camera acquisition is requested before the state switch, whatever regState
					// is, when all of these hold: the endpoint is registered, display-on-login and
					// both video flags are set, and the video window either does not exist or is
					// visible. For example, a window that exists but is hidden blocks the request.
					bool doSendMsg = (message.registered == true && UserConfigManager.Video.DisplayVideoOnLogin == true &&
							WindowLaunchPad.SparkConfig.EnableVideo == true && WindowLaunchPad.SparkConfig.UserEnableVideo == true);
					if (((doSendMsg == true && (WindowVideo.GetInstance()) == null) ||
						 (doSendMsg == true && (WindowVideo.GetInstance()) != null && WindowVideo.GetInstance().IsVisible == true)))
					{
						engine.RequestSetCameraAcquireMode(true);
					}						

					switch (regState)
					{
						case RegistrationState.LoginRequested:
						case RegistrationState.LoginStarted:
							break;
						// Registered triggers another endpoint-info request, and
						// GetEndpointInfoResponse completes the login. Not registered reports
						// failure. For INVALID_CREDENTIALS the state goes straight back to
						// LoginPending, so subscribers see Failed, then Started, then InProgress.
						case RegistrationState.LoginPending:
							if (message.registered == true)
							{
								DorlaNixLogger.LoggerInstance.LogDebug("Requesting endpoint info.");
								engine.RequestEndpointInfo();
							}
							else
							{
								SetRegState(RegistrationState.LoggedOff);
								NotifyLoginFailed(statusCode);
								if (statusCode == ReturnCode.INVALID_CREDENTIALS)
								{
									SetRegState(RegistrationState.LoginPending);
									NotifyLoginStarted();
									NotifyLoginInProgress(string.Empty);
								}
							}
							break;
						// An unregistered status completes the logoff, then releases the paired
						// endpoint if paired sign-on applies. A registered status means the logoff
						// failed and returns to LoggedIn.
						case RegistrationState.LogoffPending:
							if (message.registered == false)
							{
								SetRegState(RegistrationState.LoggedOff);
								ClearEndpointInfo();
								NotifyLogoffSuccessful();

								if (IsPairedSignOnPossible())
								{
									engine.RequestPairedEndpointLogout(false);
								}
							}
							else
							{
								SetRegState(RegistrationState.LoggedIn);
								NotifyLogoffFailed(statusCode);
							}
							break;
						case RegistrationState.LoggedIn:
							// For SIP, an inactive but registered endpoint raises UserMoved and
							// then forces a logoff, which starts from LoggedIn at LogoffRequested.
							// For H.323 this case is ignored.
							if (message.registered == true && message.inactive == true)
							{
								if (UsingSIP)
								{
									NotifyUserMoved();
									DorlaNixLogger.LoggerInstance.LogError("LoginStatusEvent is received with inactive=true.");
									Logoff(true);
								}
							}
							else if (message.registered == false)
							{
								SetRegState(RegistrationState.LoggedOff);
								ClearEndpointInfo();
								NotifyUnexpectedLogoffOccurred(statusCode);
							}
							break;
						case RegistrationState.LoggedOff:
						default:
							DorlaNixLogger.LoggerInstance.LogWarn("Unexpected Message: name[{0}], registered[{1}], statusCode[{2}]", message, message.registered, statusCode);
							break;
					}
				}
				else if (e.msg is LinkRecoveryProgressEvent)
				{
					LinkRecoveryProgressEvent message = e.msg as LinkRecoveryProgressEvent;
					ReturnCode statusCode = (ReturnCode)message.statusCode;
					// H.323 only. LINK_RECOVERY_PROGRESS and SERVER_UNREACHABLE report InProgress
					// with the server address while a login is running. From LoggedOff they first
					// move to LoginPending, so a later registered LoginStatusEvent completes the
					// login. Logged-in and logoff states are left alone.
					if (UsingH323)
					{
						switch (statusCode)
						{
							case ReturnCode.SUCCESS:
								break;
							case ReturnCode.LINK_RECOVERY_PROGRESS:
							case ReturnCode.SERVER_UNREACHABLE:
								if (IsLoginInProgress)
								{
									NotifyLoginInProgress(message.serverAddr);
								}
								else if (regState == RegistrationState.LoggedOff)
								{
									SetRegState(RegistrationState.LoginPending);
									NotifyLoginStarted();
									NotifyLoginInProgress(message.serverAddr);
								}
								break;
							default:
								break;
						}
					}
				}
				else if (e.msg is SignalingServiceStatusEvent)
				{
					SignalingServiceStatusEvent message = e.msg as SignalingServiceStatusEvent;
					if (message.status == ServiceAvailabilityStatus.TYPE.Partially_Restored ||
						message.status == ServiceAvailabilityStatus.TYPE.Restored)
					{
						// Off the dispatcher thread, the same call is re-posted to that thread and
						// this call returns, releasing the lock. The re-posted call takes the lock
						// again and reaches the else branch. With a null dispatcher, nothing
						// happens.
						if (dispatcher != null)
						{
							if (!dispatcher.CheckAccess())
							{
								dispatcher.BeginInvoke(new EventHandler<ReceivedEventArgs>(OnMessageReceived), sender, e);
							}
							else
							{
								// Only a logged-in endpoint reacts. Any open contacts import
								// window is closed, the import is aborted and the import menu
								// items are re-enabled. H.323 then reports service restored, while
								// SIP drops back to LoginPending and reports the login as started.
								// Both then enter failover mode.
								if (IsLoggedIn == true)
								{
									WindowLaunchPad windowLaunchPad = WindowLaunchPad.GetInstance();
									if (windowLaunchPad.windowMessageContactsImport != null)
									{
										windowLaunchPad.windowMessageContactsImport.Close();
										WindowMessageBox.Show(windowLaunchPad, Utility.GetResourceString("String_LabelImportContactList"), Utility.GetResourceString("String_MessageServerConnectionLost"), WindowMessageBox.MessageType.ALERT);
										engine.RequestAbortContactsImport(false, ImportExportType.TYPE.XML_OPERATION); // RequestAbortContactsImport replaces the message RequestCancelImportContacts
										windowLaunchPad.windowMessageContactsImport = null;
										if (UsingH323)
										{
											windowLaunchPad.MenuItemImportContactList.IsEnabled = true;
										}
										if (WindowLaunchPad.SparkConfig.MicrosoftOutlookContacts)
										{
											windowLaunchPad.MenuItemImportContactListMSOutlook.IsEnabled = true;
										}
										if (WindowLaunchPad.SparkConfig.LotusNotesContacts)
										{
											windowLaunchPad.MenuItemImportContactListIBMLotusNotes.IsEnabled = true;
										}
									}
									
									if (UsingH323)
									{
									NotifySignalingServiceStatusUpdated(true);
									}
									else
									{
										SetRegState(RegistrationState.LoginPending);
										NotifyLoginStarted();
										NotifyLoginInProgress(string.Empty);
									}
									
									NotifyFailoverStarted();
								}
							}
						}
					}
					else if (message.status == ServiceAvailabilityStatus.TYPE.Unavailable)
					{
						// During failover for SIP, a LoginPending left by the restored branch
						// becomes LoggedIn again. m_bCurASTService changes only when it differs
						// from message.primary. For example, true with primary false becomes false
						// and raises the event with false. H.323 reports service unavailable.
						// Failover mode ends in both cases.
						if (m_bFailoverMode)
						{
							if (UsingSIP)
							{
								if (regState == RegistrationState.LoginPending)
								{
									SetRegState(RegistrationState.LoggedIn);
									NotifyLoginSuccesful();
								}
								if (m_bCurASTService && message.primary == true)
								{
								}
								else if (m_bCurASTService && message.primary == false)
								{
									m_bCurASTService = false;
									NotifyASTConnectionStateChanged(false);
								}
								else if (!m_bCurASTService && message.primary == true)
								{
									m_bCurASTService = true;
									NotifyASTConnectionStateChanged(true);
								}
								else if (!m_bCurASTService && message.primary == false)
								{
								}
							}
							else
							{
								NotifySignalingServiceStatusUpdated(false);
							}
							m_bFailoverMode = false;
						}
						else
						{
							// instance and IsInitialized are checked first so that UsingSIP, which
							// throws before initialization, is never reached early.
							if (instance != null && instance.IsInitialized == true && UsingSIP && message.primary == true && m_bCurASTService == false)
							{
								m_bCurASTService = true;
								NotifyASTConnectionStateChanged(true);
							}
						}
					}
				}
#endregion
				else if (e.msg is MessageWaitingIndicationEvent)
				{
					MessageWaitingIndicationEvent message = e.msg as MessageWaitingIndicationEvent;
					// Only the primary MWI address counts, and a repeat of the current state
					// raises no event.
					if (message.IsPrimaryMWIaddress != 0 && message.messagewaiting != isMessageWaiting)
					{
						isMessageWaiting = message.messagewaiting;
						NotifyMessageWaitingStateChanged(isMessageWaiting);
					}
				}
				else if (e.msg is UserModeListEvent)
				{
					UserModeListEvent message = e.msg as UserModeListEvent;
					callModeSettings.LoadUserMode(message.userModes);
					// The first UserModeListEvent after Initialize completes initialization.
					// isInitialized is set before LogEndpointInfo because that method reads
					// UsingH323. If the endpoint was already registered, the initial requests go
					// out now. Later lists only reload the modes.
					if (isInitialized == false)
					{
						isInitialized = true;
						LogEndpointInfo();
						NotifyEndpointInitialized(isInitialized, IsLoggedIn);
						if (IsLoggedIn)
						{
							SendInitialLoginRequests();
						}
					}
				}
				else if (e.msg is UserModeUpdatedEvent)
				{
					UserModeUpdatedEvent message = e.msg as UserModeUpdatedEvent;
					callModeSettings.LoadUserMode(message.userMode);
				}
				else if (e.msg is UserAddressListEvent)
				{
					UserAddressListEvent message = e.msg as UserAddressListEvent;
					callModeSettings.LoadUserAddresses(message.userAddresses);
				}
				else if (e.msg is UserAddressAddedEvent)
				{
					UserAddressAddedEvent message = e.msg as UserAddressAddedEvent;

					// Success updates the settings, and a duplicate phone number is shown in the
					// launch pad when it exists. Any other code is only logged.
					switch ((ReturnCode) message.errorCode)
					{
						case ReturnCode.SUCCESS:
							callModeSettings.UserAddressAdded(message.userAddress);
							break;
						case ReturnCode.AGENT_PHONENUMER_ALREADY_EXISTS:
							WindowLaunchPad windowLaunchPad = WindowLaunchPad.GetInstance();
							if (windowLaunchPad != null)
							{
								windowLaunchPad.ShowPhoneNumbersError(ReturnCode.AGENT_PHONENUMER_ALREADY_EXISTS);
							}
							else
							{
								DorlaNixLogger.LoggerInstance.LogError("EndpointManager: OnMessageReceived: windowLaunchPad is null.");
							}
							break;
						default:
							DorlaNixLogger.LoggerInstance.LogError("EndpointManager: OnMessageReceived: unknown error: {0}", message.errorCode);
							break;
					}
				}
			  else if (e.msg is RemoteClientTypeEvent)
			    {
				RemoteClientTypeEvent message = e.msg as RemoteClientTypeEvent;
				// Both static values are stored before subscribers are told, so the static getters
				// already match the event.
				remoteClientType = message.remoteClientType;
				isVDICVideoSupported = message.videoCapable;

				if (RemoteClientTypeEventReceived != null)
				    RemoteClientTypeEventReceived(isVDICVideoSupported);
			    }
				else if (e.msg is UserAddressUpdatedEvent)
				{
					UserAddressUpdatedEvent message = e.msg as UserAddressUpdatedEvent;

					// Success updates the stored address, and AGENT_IPO_VERIFYING_PHONENUMBER is
					// shown in the launch pad when it exists. Any other code is only logged.
					switch ((ReturnCode) message.errorCode)
					{
						case ReturnCode.SUCCESS:
							callModeSettings.UserAddressUpdated(message.userAddress);
							break;
						case ReturnCode.AGENT_IPO_VERIFYING_PHONENUMBER:
							DorlaNixLogger.LoggerInstance.LogError("EndpointManager: OnMessageReceived: unknown error: {0}", message.errorCode);
							WindowLaunchPad windowLaunchPad = WindowLaunchPad.GetInstance();
							if (windowLaunchPad != null)
							{
								windowLaunchPad.ShowPhoneNumbersError(ReturnCode.AGENT_IPO_VERIFYING_PHONENUMBER);
							}
							else
							{
								DorlaNixLogger.LoggerInstance.LogError("EndpointManager: OnMessageReceived: windowLaunchPad is null.");
							}
							break;
						default:
							DorlaNixLogger.LoggerInstance.LogError("EndpointManager: OnMessageReceived: unknown error: {0}", message.errorCode);
							break;
					}
				}
				else if (e.msg is UserAddressDeletedEvent)
				{
					UserAddressDeletedEvent message = e.msg as UserAddressDeletedEvent;

					// Success removes the address by id, and
					// AGENT_IPO_VERIFYING_LOGGED_IN_PHONENUMBER is shown in the launch pad when it
					// exists. Any other code is only logged.
					switch ((ReturnCode) message.errorCode)
					{
						case ReturnCode.SUCCESS:
							callModeSettings.UserAddressRemoved(message.userAddressId);
							break;
						case ReturnCode.AGENT_IPO_VERIFYING_LOGGED_IN_PHONENUMBER:
							DorlaNixLogger.LoggerInstance.LogError("EndpointManager: OnMessageReceived: unknown error: {0}", message.errorCode);
							WindowLaunchPad windowLaunchPad = WindowLaunchPad.GetInstance();
							if (windowLaunchPad != null)
							{
								windowLaunchPad.ShowPhoneNumbersError(ReturnCode.AGENT_IPO_VERIFYING_LOGGED_IN_PHONENUMBER);
							}
							else
							{
								DorlaNixLogger.LoggerInstance.LogError("EndpointManager: OnMessageReceived: windowLaunchPad is null.");
							}
							break;
						default:
							DorlaNixLogger.LoggerInstance.LogError("EndpointManager: OnMessageReceived: unknown error: {0}", message.errorCode);
							break;
					}
				}

				else if (e.msg is RemoteDataDownloadEndedEvent)
				{
					RemoteDataDownloadEndedEvent message = e.msg as RemoteDataDownloadEndedEvent;
					// message.type is compared as an exact string. SIP call logs are fetched only
					// after a successful ServerCapabilities download, and portal contact matching
					// is refreshed after ContactsList.
					if ((UsingSIP == true) && (message.type == "ServerCapabilities") && (message.statusCode == 0))
					{
						engine.RequestCallLogData();
					}
					if ((IsOneXpsUsed == true) && (message.type == "ContactsList"))
					{
						WindowLaunchPad.GetInstance().Messages.UpdateContactMatchings();
					}
				}
				else if (e.msg is GetMessageWaitingIndicationResponse ||
						 e.msg is GetAllUserModesResponse ||
						 e.msg is ActivateUserModeResponse ||
						 e.msg is GetAllUserAddressesResponse ||
						 e.msg is AddUserAddressResponse ||
						 e.msg is UpdateUserModeResponse ||
						 e.msg is UpdateUserAddressResponse ||
						 e.msg is RemoveUserAddressResponse ||
						 e.msg is SetOutgoingCallSettingsResponse)
				{
					BaseResponse response = e.msg as BaseResponse;
					ReturnCode statusCode = (ReturnCode) response.statusCode;

					// These responses need no state change here. Only non-success codes are
					// logged.
					if (statusCode != ReturnCode.SUCCESS)
					{
						DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], satus[{1}], reason[{2}]", e.msg, statusCode, response.reason);
					}
				}
				else if (e.msg is CapabilitiesUpdatedEvent)
				{
					// Fills serverVersion only for SIP, and only while it is still empty. It takes
					// the first proxy whose serviceURI equals serverAddress exactly and whose
					// version is not the "asmSwVersionUnknown" marker. For example, proxies ("a",
					// "asmSwVersionUnknown") and ("a", "x") with serverAddress "a" give "x".
					if (UsingSIP && string.IsNullOrEmpty(serverVersion))
					{
						CapabilitiesUpdatedEvent message = e.msg as CapabilitiesUpdatedEvent;
						if (message.proxyServices != null)
						{
							foreach (ProxyServer proxyServer in message.proxyServices)
							{
								if (proxyServer.serviceURI == serverAddress && proxyServer.serviceVersion.Equals("asmSwVersionUnknown") == false)
								{
									serverVersion = proxyServer.serviceVersion;
									break;
								}
							}
						}
					}
				}
			}
		}
	}
}
