// Stand-in for the telephony engine's managed API (assembly Galdevia.UCA.SparkManager): the
// interface the client and the video panel call. The engine itself is a native program that talks
// to phone servers and devices; APIInterface answers in its place.
using System;
using System.Collections.Generic;
using Galdevia.UCA.SparkManager.Helpers;

namespace Galdevia.UCA.SparkManager
{
    public interface IEngine
    {
        event EventHandler<ReceivedEventArgs> MessageReceived;
        event EventHandler<ConnectionClosedEventArgs> ConnectionClosed;

        string Address { get; }
        bool Connected { get; }
        int Port { get; set; }

        void InitializeLogging(string componentName, string filePrefix, string filePath, string backupPath, Galdevia.UCA.Logger.LEVEL level, string[] categories);
        void Start(SparkConfigurationArgs args, RegisterApplicationRequest request);
        void Stop();
        void SendMessage(object msg);

        void RequestStartupStatus();
        void RequestEndpointInfo();
        void RequestRegisterLogger(LoggerSettings settings);
        void RequestGetLoggerSettings();
        void RequestSetLoggerSettings(LoggerSettings[] settings);

        void RequestLogin(string user, string password, bool forced, int? networkRegion);
        void RequestLogoff(bool unregister, bool forced);
        void RequestPairedEndpointLogin(string user, string password, bool forced);
        void RequestPairedEndpointLogout(bool forced);
        void RequestOneXServerLogin(string url, string user, string password);
        void RequestOneXServerLogoff();
        void RequestOneXServerLists();
        void RequestDeletePhone();
        void RequestUserAddresses();
        void RequestUserModes();
        void RequestAddUserAddress(UserAddress address, bool onexPortal);
        void RequestUpdateUserAddress(UserAddress address, bool onexPortal);
        void RequestRemoveUserAddress(string addressId);
        void RequestSetOutgoingCallSettings(StationMode.TYPE primaryStationMode, string userAddressId);
        void RequestActivateUserMode(int modeId);
        void RequestUpdateUserMode(UserMode mode, bool onexPortal);
        void RequestConfigureDeviceForUserMode(int modeId, string deviceState, string addressId);
        void RequestSetUserIdleState(UserIdleState.TYPE state);
        void SendSetApplicationDisplayName(string displayName);

        void CreateAudioSession(string target, CreateSessionParameters parameters);
        void CreateVideoSession(string target, VideoInformation video, CreateSessionParameters parameters);
        void RequestAcceptSession(int connectionId, int targetId, MediaType.TYPE mediaType);
        void RequestAcceptSession(int connectionId, int targetId, MediaType.TYPE mediaType, bool? startVideo);
        void RequestDenySession(int connectionId, int denyType);
        void RequestEndSession(int connectionId);
        void RequestSessionHold(int connectionId);
        void RequestSessionUnhold(int connectionId);
        void RequestSessionTransfer(int connectionId, string target, int lineAppearanceId);
        void RequestSessionTransfer(int connectionId, int targetConnectionId);
        void RequestJoinSession(int connectionId, MediaType.TYPE mediaType);
        void RequestCreateConference(int lineAppearanceId);
        void RequestMovingSessionToConference(int connectionId, int conferenceId);
        void RequestMovingSessionToConference(int conferenceId, string address);
        void RequestConferenceHold(int conferenceId);
        void RequestConferenceUnhold(int conferenceId);
        void RequestEndConference(int conferenceId);
        void RequestDropParticipant(int conferenceId, string participantId);
        void RequestHoldParticipant(int conferenceId, string participantId, bool hold);
        void RequestMuteParticipant(int conferenceId, string participantId, bool mute);
        void RequestAudioMute();
        void RequestAudioUnmute();
        void RequestMuteSparkRinging();
        void RequestButtonPress(Button.TYPE button, CreateSessionParameters parameters, bool? isVideo, bool? isManualVideoStart);
        void RequestApplyDialingRules(string number, bool privateCall, string displayName);
        void RequestSessionData();
        void RequestFeatureButtonData();
        void RequestFeatureInvocation(ASTFeature feature);
        int RequestFeatureAction(ASTFeature feature, FeatureAction.TYPE action, ASTFeatureAttribute[] attributes);
        int RequestFeatureAction(ASTFeature feature, FeatureAction.TYPE action, ASTFeatureAttribute[] attributes, string callId);
        void MuteRemoteClient();
        void UnMuteRemoteClient();
        void SendCallBlockSettingsRequest(CallBlock.TYPE callBlock);
        void SendRingOtherPhonesSettingsRequest(string[] ringPhones, bool ringMobilePhone);
        void SendTelephonySetSettingsRequest(string userName, string password);
        void GetTelephonySettingsRequest();
        int RequestCreateInstantMessageSession(string address, HandleSubtype.TYPE handleSubtype);
        void RequestInstantMessagingLogin(string userName, string password);
        void RequestSendInstantMessage(string sessionId, string content);
        void RequestEndInstantMessageSession(string sessionId);

        void RequestContactsData();
        void RequestGetContact(int id, bool fullDetail);
        void RequestContactDetails(string id);
        void RequestAddContact(Contact contact);
        void RequestChangeContact(Contact contact);
        void RequestDeleteContact(int id);
        void RequestGetContactGroups();
        void RequestAddContactsGroup(string name);
        void RequestChangeContactsGroup(ContactsGroup group);
        void RequestDeleteContactsGroup(string groupId);
        void RequestSearchContacts(int searchRequestId, string searchString, string phoneNumber, string directory);
        void RequestAdvancedSearchContacts(int searchRequestId, Dictionary<string, string> searchParams, string directory);
        void RequestSearchDirectory();
        void RequestChangeSearchDirectory(SearchDirectory directory);
        void RequestImportContactList(ImportExportType.TYPE type, string filePath);
        void RequestExportContactList(ImportExportType.TYPE type, string filePath);
        void RequestAbortContactsImport(bool remote, ImportExportType.TYPE type);
        void RequestSearchPresenceSubscribe(List<string> addresses);
        void RequestSearchPresenceUnsubscribe(List<string> addresses);

        void RequestSetAvailability(bool autoManage, PresenceState.TYPE state);
        void RequestSetPresenceLocationMode(LocationMode.TYPE location);
        void RequestSetPresenceNote(string note);
        void RequestUpdateACL(ACLEntry[] acl);
        void RequestACL();
        void RequestUpdateACLEntry(UserACLEntry entry);

        void RequestCallLogData();
        void RequestDeleteCallLogEntry(int id);
        void RequestDeleteCallLogEntries(int[] ids);
        void RequestDeleteAllCallLogEntries();
        void RequestUpdateCallHistoryEntry(CallHistoryData entry);
        void RequestMessageWaitingIndicatorState();
        void RequestMessageFile(string messageId);
        void RequestSetMessageFlag(string messageId, VMMMessageFlagType.TYPE flag, bool set);
        void RequestDeleteMessage(string messageId);
        void RequestDeleteMessages(string[] messageIds);
        void RequestVoicemailSettings(string displayName, string mailBox, string password, string notifySms, string subscriberUrl);

        void RequestAudioDevices();
        void RequestNewAudioDevices();
        void RequestChangedAudioDevices();
        void SetAudioDevices(string playbackGuid, string playbackName, string microphoneGuid, string microphoneName, string ringerGuid, string ringerName, bool enableRingerDevice, bool ringSecondDevice, bool save);
        void SetNewAudioDevices(string microphoneGuid, string microphoneName, string playbackGuid, string playbackName);
        void SetAudioPreferenceLists(string[] playbackList, string[] microphoneList, string[] ringerList);
        void RequestSetVolume(string guid, string name, AudioDeviceType.TYPE type, int volume, bool save, string applicationName);
        void RequestDeviceMuteStatus();
        void RequestStartPlaybackTest();
        void RequestEndPlaybackTest();
        void RequestStartMonitorMicrophoneLevel();
        void RequestEndMonitorMicrophoneLevel();
        void RequestStartBackgroundNoiseTest();
        void RequestStartReceiveClarityTest();
        void RequestAudioTuningWizardCompleted();
        void RequestStartRingerTest();
        void RequestEndRingerTest();
        void RequestUpdateRingtones();
        void PlayAudioFile(string file, bool loop, bool local, bool remote, bool mix, bool stopOthers);
        void StopAudioFile();
        void StopPlayAll();
        void StartPowerMonitor();
        void StopPowerMonitor();
        void RequestGetVideoCameraInfo();
        void RequestSetCameraAcquireMode(bool acquire);
        void RequestMediaCapabilities(MediaType.TYPE mediaType);
        void RequestStartMetricMonitor(MetricSubFrequency.TYPE frequency, string metrics);
        void RequestEndMetricMonitor(MetricSubFrequency.TYPE frequency, string metrics);
        void RequestStartSignalCapabilitiesMonitor(bool farEnd, bool local);
        void RequestEndSignalCapabilitiesMonitor();
        void StartVideo(VideoInformation[] videoInformation, int connectionId, int conferenceId, int sessionId);
        void PauseVideo(int connectionId, int conferenceId, int sessionId);
        void ResumeVideo(int connectionId, int conferenceId, int sessionId);
        void StopVideo(int connectionId, int conferenceId, int sessionId);

        void RequestMobileSettings();
        void SendMobileSettings(string phoneNumber, string manufacturer, string model, string smsAddress, string countryCode);
        void RequestMobileApplications(string language);
        void RequestMobileCountryCodes();
        void RequestSMSDomainList(string countryCode);
        void RequestResendSMSLink(string manufacturer, string model, string language, string smsAddress);
        void RequestBridgeConferencingSettings(string displayName, string primaryBridgeNumber, string alternateBridgeNumber, string moderatorCode, string participantCode, string pinCode);
    }
}
