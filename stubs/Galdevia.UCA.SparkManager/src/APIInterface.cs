// Stand-in for the telephony engine (Galdevia.UCA.SparkManager.APIInterface). The real engine is a
// native program that talks to phone servers and audio/video devices over a local XML port; none
// of that is here. Each request is answered with the responses and events the client waits for,
// built from the request's own values and from what earlier requests left (the account logged in,
// the calls and conferences made, the contacts and groups added). The answers are raised on one
// background thread, in order, as the engine's port reader does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Galdevia.UCA.SparkManager
{
    public partial class APIInterface : IEngine
    {
        private readonly BlockingCollection<object> outgoing = new BlockingCollection<object>();
        private readonly object stateLock = new object();
        private readonly Dictionary<int, CallSessionInformation> sessions = new Dictionary<int, CallSessionInformation>();
        private readonly Dictionary<int, List<int>> conferences = new Dictionary<int, List<int>>();
        private readonly List<Contact> contacts = new List<Contact>();
        private readonly List<ContactsGroup> groups = new List<ContactsGroup>();
        private readonly List<UserAddress> userAddresses = new List<UserAddress>();
        private readonly List<ACLEntry> accessList = new List<ACLEntry>();
        private readonly List<CallHistoryData> callHistory = new List<CallHistoryData>();
        private readonly List<LoggerSettings> registeredLoggers = new List<LoggerSettings>();
        private readonly Dictionary<string, string> imSessions = new Dictionary<string, string>();
        private SearchDirectory searchDirectory;
        private int nextId = 1;
        private int nextRequestId = 1;
        private string account;
        private string imUser;
        private UserMode activeMode;
        private PresenceState.TYPE ownState = PresenceState.TYPE.AVAILABLE;
        private string ownNote = string.Empty;
        private LocationMode.TYPE ownLocation = LocationMode.TYPE.UNKNOWN;
        private bool ownCalculated = true;
        private bool registered;
        private bool audioMuted;
        private Thread dispatcher;

        public event EventHandler<ReceivedEventArgs> MessageReceived;
        public event EventHandler<ConnectionClosedEventArgs> ConnectionClosed;

        public string Address
        {
            get { return "127.0.0.1"; }
        }

        public bool Connected { get; private set; }

        public int Port { get; set; }

        public void InitializeLogging(string componentName, string filePrefix, string filePath, string backupPath, Galdevia.UCA.Logger.LEVEL level, string[] categories)
        {
            APILogger.LogFileInstance.ComponentTitle = componentName;
            APILogger.LogFileInstance.FilePrefix = filePrefix;
            APILogger.LogFileInstance.FilePath = filePath;
            APILogger.LogFileInstance.BackupPath = backupPath;
            APILogger.LogFileInstance.LogLevel = (MelvaTo.LEVEL)level;
            APILogger.SelectedLogCategories = categories
                .Where(c => Enum.IsDefined(typeof(etSparkManagerLogCat), c))
                .Select(c => (etSparkManagerLogCat)Enum.Parse(typeof(etSparkManagerLogCat), c)).ToList();
            APILogger.Initialize();
        }

        /// <summary>
        /// Connects to the engine: the client's application registration is accepted.
        /// </summary>
        public void Start(SparkConfigurationArgs args, RegisterApplicationRequest request)
        {
            Port = args.Port;
            Connected = true;
            if (dispatcher == null)
            {
                dispatcher = new Thread(Dispatch) { IsBackground = true, Name = "SparkManager messages" };
                dispatcher.Start();
            }
            Post(new RegisterApplicationResponse { statusCode = ReturnCode.SUCCESS, reason = request.applicationName });
        }

        public void Stop()
        {
            Connected = false;
            Post(new ShutdownStartedEvent());
            ConnectionClosed?.Invoke(this, new ConnectionClosedEventArgs());
        }

        /// <summary>
        /// Messages the client builds itself. Requests are answered like the matching RequestXxx
        /// call; a response from the client (to a request the engine sent) closes that exchange.
        /// </summary>
        public void SendMessage(object msg)
        {
            if (msg is CreateSessionRequest create)
            {
                CreateAudioSession(create.remoteAddress, new CreateSessionParameters { targetId = create.targetId });
            }
            else if (msg is VerifyCertRequest verify)
            {
                Post(VerifyCertificate(verify.thumbprint));
            }
            else if (msg is SessionMediaActionRequest action)
            {
                switch (action.action)
                {
                    case MediaAction.TYPE.PAUSE: PauseVideo(action.connectionId, action.conferenceId, -1); break;
                    case MediaAction.TYPE.RESUME: ResumeVideo(action.connectionId, action.conferenceId, -1); break;
                    case MediaAction.TYPE.STOP: StopVideo(action.connectionId, action.conferenceId, -1); break;
                }
            }
            else if (msg is GetVideoCameraInfoRequest)
            {
                RequestGetVideoCameraInfo();
            }
            else if (msg is SetAudioDevicesRequest devices)
            {
                SetAudioDevices(null, devices.playbackDevice, null, devices.recordDevice, null, null, devices.enableRingerDevice, false, true);
            }
            else if (msg is PublishFileRequest || msg is CancelPublishFileRequest)
            {
                HandleFileMessage(msg);
            }
        }

        #region start-up and logging

        public void RequestStartupStatus()
        {
            Post(new StartupStatusResponse { isReady = Connected });
        }

        public void RequestEndpointInfo()
        {
            lock (stateLock)
            {
                Post(new GetEndpointInfoResponse
                {
                    statusCode = ReturnCode.SUCCESS,
                    data = new EndpointInfo
                    {
                        registered = registered,
                        phoneName = account,
                        serverAddress = Configuration.Instance.SipProxyServerList,
                        softwareVersion = typeof(APIInterface).Assembly.GetName().Version.ToString()
                    }
                });
            }
        }

        public void RequestRegisterLogger(LoggerSettings settings)
        {
            lock (stateLock)
            {
                registeredLoggers.RemoveAll(l => l.componentName == settings.componentName);
                registeredLoggers.Add(settings);
            }
            Post(new RegisterLoggerResponse { statusCode = ReturnCode.SUCCESS, reason = settings.componentName });
        }

        public void RequestGetLoggerSettings()
        {
            lock (stateLock)
            {
                List<LoggerSettings> all = new List<LoggerSettings> { APILogger.LoggerInstance.GetLogSettings() };
                all.AddRange(registeredLoggers);
                Post(new GetLoggerSettingsResponse { statusCode = ReturnCode.SUCCESS, loggerSettings = all.ToArray() });
            }
        }

        /// <summary>
        /// The engine's own entry is applied here; the entries of the registered client components
        /// are handed back to the client to apply.
        /// </summary>
        public void RequestSetLoggerSettings(LoggerSettings[] settings)
        {
            APILogger.LoggerInstance.ProcessLogSettings(settings);
            LoggerSettings[] forClients;
            lock (stateLock)
            {
                forClients = settings.Where(s => registeredLoggers.Any(l => l.componentName == s.componentName)).ToArray();
                foreach (LoggerSettings s in forClients)
                {
                    registeredLoggers.RemoveAll(l => l.componentName == s.componentName);
                    registeredLoggers.Add(s);
                }
            }
            Post(new SetLoggerSettingsResponse { statusCode = ReturnCode.SUCCESS });
            if (forClients.Length > 0)
            {
                Post(new SetLoggerComponentSettingsRequest { clientId = 0, requestId = NextRequestId(), loggerSettings = forClients });
            }
        }

        #endregion

        #region registration

        /// <summary>
        /// Registers the account given. With no phone server to ask, an empty account or password
        /// is refused as invalid credentials and any other is accepted.
        /// </summary>
        public void RequestLogin(string user, string password, bool forced, int? networkRegion)
        {
            Post(new LoginStartedEvent());
            Post(new LoginResponse { statusCode = ReturnCode.SUCCESS, reason = user });
            bool accepted = !string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password);
            lock (stateLock)
            {
                registered = accepted;
                account = accepted ? user : null;
            }
            Post(new LoginStatusEvent { registered = accepted, inactive = false, statusCode = accepted ? ReturnCode.SUCCESS : ReturnCode.INVALID_CREDENTIALS });
            if (accepted)
            {
                PostMailbox();
            }
            // With instant messaging on, the engine signs in to its service as the configured
            // user (else the account at the messaging domain).
            if (accepted && Configuration.Instance.InstantMsgEnabled)
            {
                string imName = Configuration.Instance.InstantMsgUserName;
                RequestInstantMessagingLogin(string.IsNullOrEmpty(imName) ? user + "@" + Configuration.Instance.InstantMsgDomain : imName, Configuration.Instance.InstantMsgPassword);
            }
        }

        public void RequestLogoff(bool unregister, bool forced)
        {
            Post(new LogoffStartedEvent());
            Post(new LogoffResponse { statusCode = ReturnCode.SUCCESS });
            string signedIn;
            lock (stateLock)
            {
                registered = false;
                account = null;
                signedIn = imUser;
                imUser = null;
            }
            Post(new LoginStatusEvent { registered = false, inactive = false, statusCode = ReturnCode.SUCCESS });
            if (signedIn != null)
            {
                Post(new InstantMessagingLoginEvent { userName = signedIn, loggedIn = false, statusCode = ReturnCode.SUCCESS });
            }
        }

        public void RequestPairedEndpointLogin(string user, string password, bool forced)
        {
            Post(new PairedEndpointLoginResponse { statusCode = string.IsNullOrEmpty(user) ? ReturnCode.INVALID_CREDENTIALS : ReturnCode.SUCCESS });
        }

        public void RequestPairedEndpointLogout(bool forced)
        {
        }

        public void RequestOneXServerLogin(string url, string user, string password)
        {
            bool accepted = !string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password);
            Post(new OneXPortalLoginResponse { statusCode = ReturnCode.SUCCESS });
            Post(new OneXPortalLoginStatusEvent
            {
                statusCode = accepted ? ReturnCode.SUCCESS : ReturnCode.SCM_LOGIN_ONEXPORTAL_INVALID_CREDENTIALS,
                displayName = user,
                reason = url
            });
        }

        public void RequestOneXServerLogoff()
        {
            Post(new OneXPortalLogoutResponse { statusCode = ReturnCode.SUCCESS });
        }

        public void RequestOneXServerLists()
        {
        }

        public void RequestDeletePhone()
        {
        }

        public void RequestUserAddresses()
        {
            lock (stateLock)
            {
                Post(new UserAddressListEvent { userAddresses = userAddresses.ToArray() });
            }
        }

        /// <summary>
        /// One user mode: the one last set, else the one the login settings give.
        /// </summary>
        public void RequestUserModes()
        {
            UserMode mode;
            lock (stateLock)
            {
                mode = activeMode ?? LoginUserMode();
            }
            Post(new UserModeListEvent { userModes = new[] { mode } });
        }

        /// <summary>
        /// The user's one mode (id 1) is the only one that can be made active.
        /// </summary>
        public void RequestActivateUserMode(int modeId)
        {
            UserMode mode = UserModeToChange(modeId);
            Post(new ActivateUserModeResponse { statusCode = mode != null ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (mode != null)
            {
                Post(new UserModeListEvent { userModes = new[] { mode } });
            }
        }

        /// <summary>
        /// The mode keeps the type and note the client sends for it.
        /// </summary>
        public void RequestUpdateUserMode(UserMode mode, bool onexPortal)
        {
            UserMode stored = UserModeToChange(mode.id);
            if (stored != null)
            {
                lock (stateLock)
                {
                    stored.modeType = mode.modeType;
                    stored.note = mode.note;
                }
            }
            Post(new UpdateUserModeResponse { statusCode = stored != null ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (stored != null)
            {
                Post(new UserModeUpdatedEvent { userMode = stored });
            }
        }

        /// <summary>
        /// Calls of the mode go to the device chosen, by the client's state codes: "v" this computer,
        /// "s" the desk phone, "t" the user's phone number with the id given.
        /// </summary>
        public void RequestConfigureDeviceForUserMode(int modeId, string deviceState, string addressId)
        {
            UserMode mode = UserModeToChange(modeId);
            if (mode == null)
            {
                return;
            }
            lock (stateLock)
            {
                UserAddress address = userAddresses.FirstOrDefault(a => a.id == addressId);
                mode.primaryStationMode = deviceState == "s" ? StationMode.TYPE.DeskPhone : deviceState == "t" && address != null ? StationMode.TYPE.OtherPhone : StationMode.TYPE.MyComputer;
                mode.primaryStationAddress = mode.primaryStationMode == StationMode.TYPE.OtherPhone ? addressId : string.Empty;
                mode.devices = new[] { new UserDevice { type = "t", state = deviceState, addresses = address != null ? new[] { address } : new UserAddress[0] } };
            }
            Post(new UserModeUpdatedEvent { userMode = mode });
        }

        /// <summary>
        /// The stored user mode with the id given, made from the login settings the first time.
        /// </summary>
        private UserMode UserModeToChange(int modeId)
        {
            lock (stateLock)
            {
                if (activeMode == null && modeId == 1)
                {
                    activeMode = LoginUserMode();
                }
                return activeMode != null && activeMode.id == modeId ? activeMode : null;
            }
        }

        /// <summary>
        /// This computer or the phone chosen at login (login modes 1, 2 and 3), as Configuration
        /// holds it; another phone by the id of the user's phone number that is the telecommute
        /// number.
        /// </summary>
        private UserMode LoginUserMode()
        {
            int loginMode = Configuration.Instance.LoginMode;
            UserAddress address = userAddresses.FirstOrDefault(a => a.addressString == Configuration.Instance.TelecommuteNumber);
            return new UserMode { id = 1, active = true, primaryStationMode = loginMode == 2 ? StationMode.TYPE.DeskPhone : loginMode == 3 ? StationMode.TYPE.OtherPhone : StationMode.TYPE.MyComputer, primaryStationAddress = address != null ? address.id : string.Empty };
        }

        public void RequestAddUserAddress(UserAddress address, bool onexPortal)
        {
            // The engine answers with its own record of the number, not the request's object.
            UserAddress added = new UserAddress { addressString = address.addressString, description = address.description, label = address.label, qualifier = address.qualifier, rowVersion = address.rowVersion, type = address.type };
            lock (stateLock)
            {
                added.id = (nextId++).ToString();
                userAddresses.Add(added);
            }
            Post(new UserAddressAddedEvent { errorCode = 0, userAddress = added });
        }

        public void RequestUpdateUserAddress(UserAddress address, bool onexPortal)
        {
            lock (stateLock)
            {
                userAddresses.RemoveAll(a => a.id == address.id);
                userAddresses.Add(address);
            }
            Post(new UserAddressUpdatedEvent { errorCode = 0, userAddress = address });
        }

        public void RequestRemoveUserAddress(string addressId)
        {
            lock (stateLock)
            {
                userAddresses.RemoveAll(a => a.id == addressId);
            }
            Post(new UserAddressDeletedEvent { errorCode = 0, userAddressId = addressId });
        }

        /// <summary>
        /// The active user mode becomes the station asked for, with the id of the user's phone
        /// number chosen for the other-phone mode.
        /// </summary>
        public void RequestSetOutgoingCallSettings(StationMode.TYPE primaryStationMode, string userAddressId)
        {
            UserMode mode;
            lock (stateLock)
            {
                UserAddress address = userAddresses.FirstOrDefault(a => a.id == userAddressId);
                activeMode = new UserMode { id = 1, active = true, primaryStationMode = primaryStationMode, primaryStationAddress = address != null ? address.id : string.Empty };
                mode = activeMode;
            }
            Post(new SetOutgoingCallSettingsResponse { statusCode = ReturnCode.SUCCESS });
            Post(new UserModeListEvent { userModes = new[] { mode } });
        }

        public void RequestSetUserIdleState(UserIdleState.TYPE state)
        {
        }

        public void SendSetApplicationDisplayName(string displayName)
        {
        }

        #endregion

        #region calls

        public void CreateAudioSession(string target, CreateSessionParameters parameters)
        {
            CreateSession(target, parameters, MediaType.TYPE.AUDIO);
        }

        public void CreateVideoSession(string target, VideoInformation video, CreateSessionParameters parameters)
        {
            CreateSession(target, parameters, MediaType.TYPE.VIDEO);
        }

        /// <summary>
        /// A call to the address asked for: created, delivered and, unless it rings at a station of
        /// the user's, established at once, with no far end to wait for; each is an outgoing call
        /// of the history. Without a registered account the request is refused.
        /// </summary>
        private int CreateSession(string target, CreateSessionParameters parameters, MediaType.TYPE mediaType)
        {
            parameters = parameters ?? new CreateSessionParameters();
            CallSessionInformation session;
            lock (stateLock)
            {
                if (!registered || string.IsNullOrEmpty(target))
                {
                    Post(new CreateSessionResponse { statusCode = registered ? ReturnCode.BAD_PARAMETER : ReturnCode.ERR_NOT_LOGIN, reason = target });
                    return -1;
                }
                session = new CallSessionInformation
                {
                    connectionId = nextId++,
                    conferenceId = -1,
                    lineAppearanceId = parameters.lineAppearanceId,
                    lineAppearanceIdSpecified = parameters.lineAppearanceIdSpecified,
                    lineAppearanceOwner = parameters.lineAppearanceOwner,
                    mediaType = mediaType,
                    outgoing = true,
                    remoteAddress = parameters.applyDialingRules ? DialPlan.Apply(target, Configuration.Instance) : target,
                    remoteUserName = string.IsNullOrEmpty(parameters.remoteUserDisplayName) ? target : parameters.remoteUserDisplayName
                };
                sessions[session.connectionId] = session;
            }
            Post(new CreateSessionResponse { statusCode = ReturnCode.SUCCESS });
            Post(new SessionCreatedEvent
            {
                connectionId = session.connectionId,
                outgoing = true,
                remoteAddress = session.remoteAddress,
                remoteUserName = session.remoteUserName,
                lineAppearanceId = session.lineAppearanceId,
                lineAppearanceOwner = session.lineAppearanceOwner
            });
            Post(new DeliveredEvent { connectionId = session.connectionId, remoteUserName = session.remoteUserName });
            bool ringsAtStation = RingAtStation(session);
            if (!ringsAtStation && target == account)
            {
                // A call to the user's own account rings back here, as an incoming call to answer.
                Ring(session);
            }
            else if (!ringsAtStation)
            {
                Post(new EstablishedEvent { connectionId = session.connectionId, conferenceId = -1 });
            }
            AddHistory(session, false);
            return session.connectionId;
        }

        private void Ring(CallSessionInformation caller)
        {
            CallSessionInformation incoming = AnsweringLeg(caller);
            lock (stateLock)
            {
                ringing[incoming.connectionId] = incoming;
            }
            Post(new IncomingSessionEvent
            {
                connectionId = incoming.connectionId,
                mediaType = incoming.mediaType,
                remoteAddress = incoming.remoteAddress,
                remoteUserName = incoming.remoteUserName,
                lineAppearanceOwner = string.Empty
            });
        }

        public void RequestAcceptSession(int connectionId, int targetId, MediaType.TYPE mediaType)
        {
            RequestAcceptSession(connectionId, targetId, mediaType, false);
        }

        public void RequestAcceptSession(int connectionId, int targetId, MediaType.TYPE mediaType, bool? startVideo)
        {
            bool known = HasSession(connectionId);
            Post(new AcceptSessionResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (known)
            {
                Post(new EstablishedEvent { connectionId = connectionId, conferenceId = -1 });
                StopRinging(connectionId, true);
                EstablishOtherLeg(connectionId);
            }
        }

        public void RequestDenySession(int connectionId, int denyType)
        {
            DenySession(connectionId, denyType);
        }

        public void RequestEndSession(int connectionId)
        {
            bool known = RemoveSession(connectionId);
            Post(new EndSessionResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (known)
            {
                Post(new SessionEndedEvent { connectionId = connectionId });
                EndOtherLeg(connectionId);
            }
            StopRinging(connectionId, false);
        }

        public void RequestSessionHold(int connectionId)
        {
            bool known = HasSession(connectionId);
            Post(new HoldSessionResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (known)
            {
                Post(new HeldEvent { connectionId = connectionId });
            }
        }

        public void RequestSessionUnhold(int connectionId)
        {
            bool known = HasSession(connectionId);
            Post(new UnholdSessionResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (known)
            {
                Post(new UnheldEvent { connectionId = connectionId });
            }
        }

        /// <summary>
        /// The call is handed to the target: it ends here.
        /// </summary>
        public void RequestSessionTransfer(int connectionId, string target, int lineAppearanceId)
        {
            bool known = !string.IsNullOrEmpty(target) && RemoveSession(connectionId);
            Post(new TransferSessionResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER, reason = target });
            if (known)
            {
                Post(new SessionEndedEvent { connectionId = connectionId });
            }
        }

        /// <summary>
        /// Consultation transfer: the two parties are joined to each other, and both of the
        /// user's calls end.
        /// </summary>
        public void RequestSessionTransfer(int connectionId, int targetConnectionId)
        {
            bool known = connectionId != targetConnectionId && HasSession(connectionId) && HasSession(targetConnectionId);
            Post(new TransferSessionResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER, reason = targetConnectionId.ToString() });
            if (known)
            {
                RemoveSession(connectionId);
                RemoveSession(targetConnectionId);
                Post(new SessionEndedEvent { connectionId = connectionId });
                Post(new SessionEndedEvent { connectionId = targetConnectionId });
            }
        }

        public void RequestJoinSession(int connectionId, MediaType.TYPE mediaType)
        {
            Post(new JoinSessionResponse { statusCode = HasSession(connectionId) ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
        }

        public void RequestCreateConference(int lineAppearanceId)
        {
            int conferenceId;
            lock (stateLock)
            {
                conferenceId = nextId++;
                conferences[conferenceId] = new List<int>();
            }
            Post(new CreateConferenceResponse { statusCode = ReturnCode.SUCCESS });
            Post(new ConferenceCreatedEvent { conferenceId = conferenceId, conference = new BridgeConference { bridgeConferenceId = conferenceId.ToString() } });
        }

        /// <summary>
        /// The call leaves the conference it was in, joins this one once and is reported a member
        /// of it.
        /// </summary>
        public void RequestMovingSessionToConference(int connectionId, int conferenceId)
        {
            bool known;
            CallSessionInformation session = null;
            lock (stateLock)
            {
                known = conferences.ContainsKey(conferenceId) && sessions.TryGetValue(connectionId, out session);
                if (known)
                {
                    LeaveConferences(connectionId);
                    conferences[conferenceId].Add(connectionId);
                    session.conferenceId = conferenceId;
                    session.conferenceIdSpecified = true;
                }
            }
            Post(new MoveSessionToConferenceResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (known)
            {
                Post(new SessionUpdatedEvent { connectionId = connectionId, conferenceId = conferenceId, conferenceIdSpecified = true, remoteAddress = session.remoteAddress, remoteUserName = session.remoteUserName });
                Post(new ConferenceUpdatedEvent { conference = new BridgeConference { bridgeConferenceId = conferenceId.ToString() } });
            }
        }

        /// <summary>
        /// The number is called and its call joins the conference.
        /// </summary>
        public void RequestMovingSessionToConference(int conferenceId, string address)
        {
            if (!HasConference(conferenceId) || string.IsNullOrEmpty(address))
            {
                Post(new MoveSessionToConferenceResponse { statusCode = ReturnCode.INVALID_PARAMETER, reason = address });
                return;
            }
            RequestMovingSessionToConference(CreateSession(address, null, MediaType.TYPE.AUDIO), conferenceId);
        }

        public void RequestConferenceHold(int conferenceId)
        {
            Post(new ConferenceHoldResponse { statusCode = HasConference(conferenceId) ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (HasConference(conferenceId))
            {
                Post(new ConferenceHeldEvent { conferenceId = conferenceId });
            }
        }

        public void RequestConferenceUnhold(int conferenceId)
        {
            Post(new ConferenceResumeResponse { statusCode = HasConference(conferenceId) ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (HasConference(conferenceId))
            {
                Post(new ConferenceResumedEvent { conferenceId = conferenceId });
            }
        }

        /// <summary>
        /// Ends the conference and every call in it.
        /// </summary>
        public void RequestEndConference(int conferenceId)
        {
            List<int> members;
            lock (stateLock)
            {
                if (conferences.TryGetValue(conferenceId, out members))
                {
                    conferences.Remove(conferenceId);
                    members.ForEach(id => sessions.Remove(id));
                }
            }
            Post(new EndConferenceResponse { statusCode = members != null ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (members != null)
            {
                members.ForEach(id => Post(new SessionEndedEvent { connectionId = id }));
                members.ForEach(EndOtherLeg);
                Post(new ConferenceEndedEvent { conference = new BridgeConference { bridgeConferenceId = conferenceId.ToString() } });
            }
        }

        public void RequestDropParticipant(int conferenceId, string participantId)
        {
            DropParticipant(conferenceId, participantId);
        }

        public void RequestHoldParticipant(int conferenceId, string participantId, bool hold)
        {
            Post(new HoldParticipantResponse { statusCode = HasConference(conferenceId) ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER, reason = participantId });
        }

        public void RequestMuteParticipant(int conferenceId, string participantId, bool mute)
        {
            Post(new MuteParticipantResponse { statusCode = HasConference(conferenceId) ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER, reason = participantId });
        }

        public void RequestAudioMute()
        {
            SetAudioMute(true);
        }

        public void RequestAudioUnmute()
        {
            SetAudioMute(false);
        }

        private void SetAudioMute(bool muted)
        {
            audioMuted = muted;
            Post(new MuteStateEvent { connectionId = -1, audioMuted = muted, audioMutedSpecified = true });
        }

        public void RequestMuteSparkRinging()
        {
        }

        /// <summary>
        /// A key of the phone's keypad: sent as a tone into the calls there are; with no call it
        /// has nothing to go to.
        /// </summary>
        public void RequestButtonPress(Button.TYPE button, CreateSessionParameters parameters, bool? isVideo, bool? isManualVideoStart)
        {
            bool hasCall;
            lock (stateLock)
            {
                hasCall = sessions.Count > 0;
            }
            Post(new SendDTMFResponse { statusCode = hasCall ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER, reason = button.ToString() });
        }

        /// <summary>
        /// No dialing rules are configured in the stand-in: the number is dialled as given.
        /// </summary>
        public void RequestApplyDialingRules(string number, bool privateCall, string displayName)
        {
            Post(new ApplyDialingRulesResponse { statusCode = ReturnCode.SUCCESS, originalNumber = number, formattedNumber = DialPlan.Apply(number, Configuration.Instance), displayName = displayName, privateCall = privateCall });
        }

        public void RequestSessionData()
        {
            lock (stateLock)
            {
                Post(new CallSessionInfoListResponse
                {
                    statusCode = ReturnCode.SUCCESS,
                    callList = sessions.Values.ToArray(),
                    confList = conferences.Keys.Select(id => new ConferenceListElement { conferenceId = id }).ToArray()
                });
            }
        }

        public void MuteRemoteClient()
        {
        }

        public void UnMuteRemoteClient()
        {
        }

        public void SendCallBlockSettingsRequest(CallBlock.TYPE callBlock)
        {
        }

        public void SendRingOtherPhonesSettingsRequest(string[] ringPhones, bool ringMobilePhone)
        {
        }

        public void SendTelephonySetSettingsRequest(string userName, string password)
        {
        }

        public void GetTelephonySettingsRequest()
        {
            Post(new TelephonyGetSettingsResponse { statusCode = ReturnCode.SUCCESS });
        }

        /// <summary>
        /// A conversation with the address is opened (an empty address is refused), under a
        /// session id of the engine's; the answer carries the request's id.
        /// </summary>
        public int RequestCreateInstantMessageSession(string address, HandleSubtype.TYPE handleSubtype)
        {
            int requestId = NextRequestId();
            string sessionId = null;
            lock (stateLock)
            {
                if (!string.IsNullOrEmpty(address) && imUser != null)
                {
                    sessionId = "im" + Interlocked.Increment(ref nextId);
                    imSessions[sessionId] = address;
                }
            }
            Post(new CreateInstantMessageSessionResponse
            {
                statusCode = sessionId != null ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER,
                requestId = requestId,
                sessionId = sessionId,
                remoteAddress = address
            });
            return requestId;
        }

        /// <summary>
        /// Signs in to the instant messaging service: a password is needed.
        /// </summary>
        public void RequestInstantMessagingLogin(string userName, string password)
        {
            bool accepted = !string.IsNullOrEmpty(password);
            lock (stateLock)
            {
                imUser = accepted ? userName : null;
            }
            Post(new InstantMessagingLoginEvent { userName = userName, loggedIn = accepted, statusCode = accepted ? ReturnCode.SUCCESS : ReturnCode.AUTHENTICATION_NEEDED });
        }

        /// <summary>
        /// The message goes out on the conversation and is reported delivered. One addressed to
        /// the user's own messaging address comes back to the user from that address, on the
        /// other end's conversation: an incoming one paired with the conversation it was sent on.
        /// </summary>
        public void RequestSendInstantMessage(string sessionId, string content)
        {
            Post(new InstantMessageDeliveredEvent { sessionId = sessionId, content = content });
            string from;
            string pairedId = sessionId.StartsWith("in") ? sessionId.Substring(2) : "in" + sessionId;
            lock (stateLock)
            {
                if (!imSessions.TryGetValue(sessionId, out from) || !string.Equals(from, imUser, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                imSessions[pairedId] = from;
            }
            Post(new InstantMessageReceivedEvent { sessionId = pairedId, from = from, content = content });
        }

        public void RequestEndInstantMessageSession(string sessionId)
        {
            lock (stateLock)
            {
                imSessions.Remove(sessionId);
            }
        }

        #endregion

        #region contacts and directory

        public void RequestContactsData()
        {
            lock (stateLock)
            {
                Post(new GetContactListResponse { statusCode = ReturnCode.SUCCESS, list = contacts.ToArray() });
                PostBuddyPresence(contacts);
            }
        }

        public void RequestGetContact(int id, bool fullDetail)
        {
            Contact contact = FindContact(c => c.id == id);
            Post(new GetContactResponse { statusCode = contact != null ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER, contact = contact });
        }

        public void RequestContactDetails(string id)
        {
            Contact contact = FindContact(c => c.stringId == id || c.id.ToString() == id);
            if (contact != null)
            {
                Post(new ContactDetailsFetchedEvent { contact = contact });
            }
        }

        /// <summary>
        /// The contact gets an id and is in the next contacts data.
        /// </summary>
        public void RequestAddContact(Contact contact)
        {
            lock (stateLock)
            {
                contact.id = nextId++;
                Identify(contact);
                contacts.Add(contact);
            }
            Post(new AddContactResponse { statusCode = ReturnCode.SUCCESS });
            Post(new ContactsAddedEvent { contacts = new[] { contact } });
            PostBuddyPresence(new[] { contact });
        }

        public void RequestChangeContact(Contact contact)
        {
            bool known;
            lock (stateLock)
            {
                // A change that carries no details keeps those stored.
                Contact stored = contacts.FirstOrDefault(c => c.id == contact.id);
                known = contacts.RemoveAll(c => c.id == contact.id) > 0;
                if (known)
                {
                    contact.details = contact.details ?? stored.details;
                    Identify(contact);
                    contacts.Add(contact);
                }
            }
            Post(new ChangeContactResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (known)
            {
                Post(new ContactsUpdatedEvent { contacts = new[] { contact } });
                PostBuddyPresence(new[] { contact });
            }
        }

        public void RequestDeleteContact(int id)
        {
            bool known;
            lock (stateLock)
            {
                known = contacts.RemoveAll(c => c.id == id) > 0;
            }
            Post(new DeleteContactResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (known)
            {
                Post(new ContactListUpdatedEvent { deletedContacts = new[] { id } });
            }
        }

        public void RequestGetContactGroups()
        {
            lock (stateLock)
            {
                Post(new GetContactGroupsResponse { statusCode = ReturnCode.SUCCESS, contactsGroupList = groups.ToArray() });
            }
        }

        public void RequestAddContactsGroup(string name)
        {
            ContactsGroup group;
            lock (stateLock)
            {
                bool exists = groups.Any(g => g.name == name);
                if (exists)
                {
                    Post(new AddContactsGroupResponse { statusCode = ReturnCode.ContactsGroupAlreadyExists });
                    return;
                }
                group = new ContactsGroup { id = (nextId++).ToString(), name = name, order = groups.Count };
                groups.Add(group);
            }
            Post(new AddContactsGroupResponse { statusCode = ReturnCode.SUCCESS });
            PostGroups();
        }

        public void RequestChangeContactsGroup(ContactsGroup group)
        {
            bool known;
            lock (stateLock)
            {
                known = groups.RemoveAll(g => g.id == group.id) > 0;
                if (known)
                {
                    groups.Add(group);
                }
            }
            Post(new ChangeContactsGroupResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            PostGroups();
        }

        public void RequestDeleteContactsGroup(string groupId)
        {
            bool known;
            lock (stateLock)
            {
                known = groups.RemoveAll(g => g.id == groupId) > 0;
            }
            Post(new DeleteContactsGroupResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            PostGroups();
        }

        private void PostGroups()
        {
            lock (stateLock)
            {
                Post(new ContactGroupsUpdatedEvent { contactsGroupList = groups.ToArray() });
            }
        }

        /// <summary>
        /// Searches the contacts held here by name, address and numbers.
        /// </summary>
        public void RequestSearchContacts(int searchRequestId, string searchString, string phoneNumber, string directory)
        {
            string text = (searchString ?? string.Empty).Trim();
            Contact[] results = contacts.Count == 0 || text.Length == 0 ? new Contact[0]
                : FindContacts(c => Matches(c, text) || (!string.IsNullOrEmpty(phoneNumber) && Matches(c, phoneNumber)));
            Post(new SearchContactsResponse { searchRequestId = searchRequestId, results = results });
        }

        /// <summary>
        /// Searches the contacts held here, each value in the field its key names.
        /// </summary>
        public void RequestAdvancedSearchContacts(int searchRequestId, Dictionary<string, string> searchParams, string directory)
        {
            List<KeyValuePair<string, string>> terms = (searchParams ?? new Dictionary<string, string>()).Where(t => !string.IsNullOrEmpty(t.Value)).ToList();
            Contact[] results = terms.Count == 0 ? new Contact[0]
                : FindContacts(c => terms.All(t => FieldValues(c, t.Key).Any(v => v != null && v.IndexOf(t.Value, StringComparison.OrdinalIgnoreCase) >= 0)));
            Post(new ContactsSearchEvent { searchRequestId = searchRequestId, results = results });
        }

        public void RequestSearchDirectory()
        {
            Post(new GetSearchDirectoryResponse { searchDir = searchDirectory ?? DirectoryFromSettings() });
        }

        public void RequestChangeSearchDirectory(SearchDirectory directory)
        {
            searchDirectory = directory;
            Post(new ChangeSearchDirectoryResponse { statusCode = ReturnCode.SUCCESS });
        }

        public void RequestAbortContactsImport(bool remote, ImportExportType.TYPE type)
        {
            Post(new AbortContactsImportResponse { statusCode = ReturnCode.CONTACTS_IMPORT_ABORTED });
        }

        /// <summary>
        /// Each address asked for is answered with the presence known of it.
        /// </summary>
        public void RequestSearchPresenceSubscribe(List<string> addresses)
        {
            Post(new SubscribeSearchResultPresenceResponse { statusCode = ReturnCode.SUCCESS });
            List<PresenceData> presence = new List<PresenceData>();
            lock (stateLock)
            {
                foreach (string address in addresses)
                {
                    presence.Add(KnownPresence(address));
                }
            }
            Post(new PresenceEvent { presData = presence.ToArray() });
        }

        public void RequestSearchPresenceUnsubscribe(List<string> addresses)
        {
        }

        #endregion

        #region presence

        /// <summary>
        /// The user's own presence changes and is reported back; with automatic management the
        /// engine shows the user available.
        /// </summary>
        public void RequestSetAvailability(bool autoManage, PresenceState.TYPE state)
        {
            lock (stateLock)
            {
                ownCalculated = autoManage;
                ownState = autoManage ? PresenceState.TYPE.AVAILABLE : state;
            }
            PostOwnPresence();
        }

        public void RequestSetPresenceLocationMode(LocationMode.TYPE location)
        {
            lock (stateLock)
            {
                ownLocation = location;
            }
            PostOwnPresence();
        }

        public void RequestSetPresenceNote(string note)
        {
            lock (stateLock)
            {
                ownNote = note ?? string.Empty;
            }
            PostOwnPresence();
        }

        private void PostOwnPresence()
        {
            lock (stateLock)
            {
                if (registered)
                {
                    Post(new LocalUserPresenceEvent { presence = OwnPresence() });
                }
            }
        }

        /// <summary>
        /// The presence this engine knows of the user logged in: the state and note last
        /// published and the location mode.
        /// </summary>
        private PresenceData OwnPresence()
        {
            string uri = OwnUri();
            return new PresenceData
            {
                userId = uri,
                presentity = uri,
                isCalculated = ownCalculated,
                personData = new PresenceElement { state = ownState, contact = uri, message = ownNote },
                channelData = new[]
                {
                    new PresenceElement { channel = PresenceChannel.TYPE.IM, contact = uri, state = ownState, message = ownNote },
                    new PresenceElement { channel = PresenceChannel.TYPE.APPLICATION, contact = "Mode", mode = ownLocation.ToString() }
                }
            };
        }

        private string OwnUri()
        {
            return account == null || account.Contains("@") ? account : account + "@" + Configuration.Instance.SipDomain;
        }

        /// <summary>
        /// The entries given replace the watchers' entries there are, or are added; the others
        /// stay. The whole list is sent back.
        /// </summary>
        public void RequestUpdateACL(ACLEntry[] acl)
        {
            lock (stateLock)
            {
                foreach (ACLEntry entry in acl ?? new ACLEntry[0])
                {
                    int index = accessList.FindIndex(a => a.userId == entry.userId);
                    if (index < 0)
                    {
                        accessList.Add(entry);
                    }
                    else
                    {
                        accessList[index] = entry;
                    }
                }
                Post(new ACLEvent { acl = accessList.ToArray() });
            }
        }

        public void RequestACL()
        {
            lock (stateLock)
            {
                Post(new ACLEvent { acl = accessList.ToArray() });
            }
        }

        /// <summary>
        /// One watcher's answer: BLOCK denies, ALLOW grants, and a request still PENDING has no
        /// entry in the access list yet.
        /// </summary>
        public void RequestUpdateACLEntry(UserACLEntry entry)
        {
            lock (stateLock)
            {
                accessList.RemoveAll(a => a.userId == entry.watcherUserId);
                if (entry.accessName != "PENDING")
                {
                    accessList.Add(new ACLEntry { userId = entry.watcherUserId, userDisplayName = entry.watcherDisplayName, accessLevel = entry.accessName == "BLOCK" ? AccessLevel.TYPE.DENY : AccessLevel.TYPE.ALLOW });
                }
            }
            Post(new UserACLUpdatedEvent { action = "aclupdated", acl = entry });
        }

        #endregion

        #region call log and voicemail

        public void RequestCallLogData()
        {
            lock (stateLock)
            {
                Post(new GetCallHistoryEntriesResponse
                {
                    statusCode = ReturnCode.SUCCESS,
                    callHistoryList = new CallHistoryList { callHistoryData = callHistory.ToArray(), partialListSent = false }
                });
            }
        }

        public void RequestDeleteCallLogEntry(int id)
        {
            RequestDeleteCallLogEntries(new[] { id });
        }

        /// <summary>
        /// The entries there are of those asked for are deleted; when there is none, nothing is.
        /// </summary>
        public void RequestDeleteCallLogEntries(int[] ids)
        {
            int[] deleted;
            lock (stateLock)
            {
                deleted = callHistory.Select(h => h.callHistoryId).Where(ids.Contains).ToArray();
                callHistory.RemoveAll(h => deleted.Contains(h.callHistoryId));
            }
            PostDeleted(deleted, deleted.Length > 0);
        }

        public void RequestDeleteAllCallLogEntries()
        {
            int[] ids;
            lock (stateLock)
            {
                ids = callHistory.Select(h => h.callHistoryId).ToArray();
                callHistory.Clear();
            }
            PostDeleted(ids, true);
        }

        private void PostDeleted(int[] ids, bool done)
        {
            Post(new DeleteCallHistoryEntriesResponse { statusCode = done ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (done)
            {
                Post(new CallHistoryEntriesDeletedEvent { historyId = ids });
            }
        }

        public void RequestUpdateCallHistoryEntry(CallHistoryData entry)
        {
            lock (stateLock)
            {
                callHistory.RemoveAll(h => h.callHistoryId == entry.callHistoryId);
                callHistory.Add(entry);
            }
        }

        private void AddHistory(CallSessionInformation session, bool missed)
        {
            CallHistoryData entry = new CallHistoryData
            {
                callHistoryId = session.connectionId,
                incoming = !session.outgoing,
                missed = missed,
                startTime = (ulong)DateTimeOffset.Now.ToUnixTimeSeconds(),
                remoteUsers = new[] { new RemoteUser { farEndAddress = session.remoteAddress, name = session.remoteUserName } }
            };
            lock (stateLock)
            {
                callHistory.Add(entry);
            }
            Post(new CallHistoryEntryEvent { callHistoryEntry = entry });
        }

        public void RequestDeleteMessages(string[] messageIds)
        {
            foreach (string id in messageIds)
            {
                RequestDeleteMessage(id);
            }
        }

        public void RequestVoicemailSettings(string displayName, string mailBox, string password, string notifySms, string subscriberUrl)
        {
        }

        #endregion

        #region audio and video devices

        public void RequestDeviceMuteStatus()
        {
            Post(new DeviceMuteStatusEvent { isMicrophoneMuted = audioMuted });
        }

        public void RequestStartBackgroundNoiseTest()
        {
            Post(new StartBackgroundNoiseTestResponse { statusCode = ReturnCode.SUCCESS });
            Post(new BackgroundNoiseTestEndedEvent());
        }

        public void RequestStartReceiveClarityTest()
        {
            Post(new ReceiveClarityTestEndedEvent());
        }

        /// <summary>
        /// The engine sends no answer to the end of the tuning wizard.
        /// </summary>
        public void RequestAudioTuningWizardCompleted()
        {
        }

        public void RequestUpdateRingtones()
        {
        }

        public void PlayAudioFile(string file, bool loop, bool local, bool remote, bool mix, bool stopOthers)
        {
        }

        public void StopAudioFile()
        {
        }

        public void StopPlayAll()
        {
        }

        /// <summary>
        /// No camera device: the preferred camera is reported as not selected.
        /// </summary>
        public void RequestGetVideoCameraInfo()
        {
            Post(new GetVideoCameraInfoResponse());
        }

        public void RequestSetCameraAcquireMode(bool acquire)
        {
            Post(new CameraSelectionChangeEvent { acquireCameraMode = acquire, selectedCamera = string.Empty });
        }

        public void RequestMediaCapabilities(MediaType.TYPE mediaType)
        {
        }

        public void RequestStartSignalCapabilitiesMonitor(bool farEnd, bool local)
        {
        }

        public void RequestEndSignalCapabilitiesMonitor()
        {
        }

        /// <summary>
        /// Video starts on the call asked for, in the direction and size asked for.
        /// </summary>
        public void StartVideo(VideoInformation[] videoInformation, int connectionId, int conferenceId, int sessionId)
        {
            VideoInformation video = videoInformation != null && videoInformation.Length > 0 ? videoInformation[0] : new VideoInformation();
            PostVideoActivity(connectionId, true, false, video);
            if (video.size != null)
            {
                Post(new VideoResolutionChangeEvent { isRemote = false, width = video.size.width, height = video.size.height });
            }
        }

        public void PauseVideo(int connectionId, int conferenceId, int sessionId)
        {
            Post(new MuteStateEvent { connectionId = connectionId, sessionId = sessionId, audioMuted = audioMuted, videoMuted = true, videoMutedSpecified = true });
            PostVideoActivity(connectionId, true, true, null);
        }

        public void ResumeVideo(int connectionId, int conferenceId, int sessionId)
        {
            Post(new MuteStateEvent { connectionId = connectionId, sessionId = sessionId, audioMuted = audioMuted, videoMuted = false, videoMutedSpecified = true });
            PostVideoActivity(connectionId, true, false, null);
        }

        public void StopVideo(int connectionId, int conferenceId, int sessionId)
        {
            PostVideoActivity(connectionId, false, false, null);
            Post(new VideoSignalingIdleEvent { connectionId = connectionId, videoidleReason = VideoIdleReason.TYPE.LOCAL_STOP });
        }

        private void PostVideoActivity(int connectionId, bool active, bool localMuted, VideoInformation video)
        {
            Post(new SessionMediaVideoActivityEvent
            {
                connectionId = connectionId,
                videoActivityInfo = new[]
                {
                    new VideoActivityInformation
                    {
                        videoActive = active,
                        videoLocalMuted = localMuted,
                        videoRemoteMuted = false,
                        videoInformation = video ?? new VideoInformation { direction = MediaDirection.TYPE.SENDRECV }
                    }
                }
            });
        }

        #endregion

        #region mobile and bridge settings

        public void RequestMobileSettings()
        {
        }

        public void SendMobileSettings(string phoneNumber, string manufacturer, string model, string smsAddress, string countryCode)
        {
            Post(new MobileTelephonyResourceChangeEvent { phoneNumber = phoneNumber, manufacturer = manufacturer, model = model, SMSAddress = smsAddress });
        }

        public void RequestMobileApplications(string language)
        {
        }

        public void RequestMobileCountryCodes()
        {
        }

        public void RequestSMSDomainList(string countryCode)
        {
        }

        public void RequestResendSMSLink(string manufacturer, string model, string language, string smsAddress)
        {
        }

        public void RequestBridgeConferencingSettings(string displayName, string primaryBridgeNumber, string alternateBridgeNumber, string moderatorCode, string participantCode, string pinCode)
        {
            Post(new ConferenceResourceChangeEvent
            {
                displayName = displayName,
                primaryBridgeNumber = primaryBridgeNumber,
                secondaryBridgeNumber = alternateBridgeNumber,
                moderatorCode = moderatorCode,
                participantCode = participantCode,
                pinCode = pinCode
            });
        }

        #endregion

        #region helpers

        private int NextRequestId()
        {
            return Interlocked.Increment(ref nextRequestId);
        }

        private bool HasSession(int connectionId)
        {
            lock (stateLock)
            {
                return sessions.ContainsKey(connectionId);
            }
        }

        private bool RemoveSession(int connectionId)
        {
            lock (stateLock)
            {
                return sessions.Remove(connectionId);
            }
        }

        private bool HasConference(int conferenceId)
        {
            lock (stateLock)
            {
                return conferences.ContainsKey(conferenceId);
            }
        }

        private Contact FindContact(Func<Contact, bool> match)
        {
            lock (stateLock)
            {
                return contacts.FirstOrDefault(match);
            }
        }

        private Contact[] FindContacts(Func<Contact, bool> match)
        {
            lock (stateLock)
            {
                return contacts.Where(match).ToArray();
            }
        }

        /// <summary>
        /// A certificate the client may use is one of the user's own that holds its private key.
        /// </summary>
        private static VerifyCertResponse VerifyCertificate(string thumbprint)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint ?? string.Empty, false);
                if (found.Count > 0 && found[0].HasPrivateKey)
                {
                    return new VerifyCertResponse { statusCode = StatusCode.eStatusOK, thumbprint = thumbprint };
                }
            }
            finally
            {
                store.Close();
            }
            return new VerifyCertResponse
            {
                statusCode = StatusCode.eStatusFailed,
                thumbprint = thumbprint,
                errors = new[] { new CertError { category = CertError.CERT_CATEGORY_CUSTOM, errorCode = CertError.CUSTOM_PRIVATE_KEY_IS_NOT_AVAILABLE } }
            };
        }

        /// <summary>
        /// A contact as the engine stores and reports it: every text field filled, empty when not
        /// given, and its presence identity its instant-messaging address, if it has one.
        /// </summary>
        private static void Identify(Contact contact)
        {
            contact.userId = contact.userId ?? contact.URI ?? string.Empty;
            contact.URI = contact.URI ?? string.Empty;
            contact.sipUserId = contact.sipUserId ?? string.Empty;
            contact.stringId = contact.stringId ?? string.Empty;
            contact.displayName = contact.displayName ?? string.Empty;
            contact.firstName = contact.firstName ?? string.Empty;
            contact.lastName = contact.lastName ?? string.Empty;
            contact.shortForm = contact.shortForm ?? string.Empty;
            contact.group = contact.group ?? string.Empty;
            ContactDetails details = contact.details ?? new ContactDetails();
            details.city = details.city ?? string.Empty;
            details.company = details.company ?? string.Empty;
            details.country = details.country ?? string.Empty;
            details.department = details.department ?? string.Empty;
            details.middleInitials = details.middleInitials ?? string.Empty;
            details.nickName = details.nickName ?? string.Empty;
            details.state = details.state ?? string.Empty;
            details.street = details.street ?? string.Empty;
            details.zipCode = details.zipCode ?? string.Empty;
            contact.details = details;
            foreach (ContactNumber number in contact.numberList ?? new ContactNumber[0])
            {
                number.data = number.data ?? string.Empty;
                number.favorite = number.favorite ?? string.Empty;
                number.favPos = number.favPos ?? string.Empty;
                number.fnKey = number.fnKey ?? string.Empty;
                number.shortForm = number.shortForm ?? string.Empty;
            }
        }

        /// <summary>
        /// The values the contact holds in a field of the advanced search.
        /// </summary>
        private static IEnumerable<string> FieldValues(Contact contact, string field)
        {
            ContactDetails details = contact.details ?? new ContactDetails();
            switch (field)
            {
                case "firstName": return new[] { contact.firstName };
                case "lastName": return new[] { contact.lastName };
                case "displayName": return new[] { contact.displayName };
                case "city": return new[] { details.city };
                case "department": return new[] { details.department };
            }
            ContactNumberType.TYPE type;
            return SearchedNumbers.TryGetValue(field, out type)
                ? (contact.numberList ?? new ContactNumber[0]).Where(n => n.type == type).Select(n => n.data)
                : new string[0];
        }

        private static readonly Dictionary<string, ContactNumberType.TYPE> SearchedNumbers = new Dictionary<string, ContactNumberType.TYPE>
        {
            { "work", ContactNumberType.TYPE.PHONE },
            { "mobile", ContactNumberType.TYPE.MOBILE },
            { "home", ContactNumberType.TYPE.HomeHandle },
            { "mail", ContactNumberType.TYPE.EMailAddress },
            { "IMID", ContactNumberType.TYPE.IMHandle }
        };

        private static bool Matches(Contact contact, string text)
        {
            IEnumerable<string> values = new[] { contact.displayName, contact.firstName, contact.lastName, contact.userId, contact.sipUserId }
                .Concat((contact.numberList ?? new ContactNumber[0]).Select(n => n.data));
            return values.Any(v => v != null && v.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private void Post(object msg)
        {
            ObserveCallMedia(msg);
            outgoing.Add(msg);
            if (dispatcher == null)
            {
                dispatcher = new Thread(Dispatch) { IsBackground = true, Name = "SparkManager messages" };
                dispatcher.Start();
            }
        }

        private void Dispatch()
        {
            foreach (object msg in outgoing.GetConsumingEnumerable())
            {
                // A handler that fails is logged; the messages after it still reach the client.
                try
                {
                    MessageReceived?.Invoke(this, new ReceivedEventArgs(msg));
                }
                catch (Exception ex)
                {
                    // Before the client sets up the engine's log, the failure goes to the error
                    // output instead.
                    try
                    {
                        APILogger.LoggerInstance.LogException(ex);
                    }
                    catch (NullReferenceException)
                    {
                        Console.Error.WriteLine(ex);
                    }
                }
            }
        }

        #endregion
    }
}
