/*
 * Message types of the engine API: request, response and event classes made only of public fields,
 * with no logic of their own. Most responses add no field to BaseResponse, while
 * AcceptFileResponse, PublishFileResponse and VerifyCertResponse derive from no base class and
 * carry their own statusCode field.
 */
namespace Galdevia.UCA.SparkManager
{
    public class AbortContactsImportResponse : BaseResponse
    {
    }

    public class AcceptFileRequest : BaseRequest
    {
        public int checksumAlgorithm;
        public int encryptionAlgorithm;
        public string encryptionKey;
        public string filePath;
        public ulong fileSize;
        public string ipAddress;
        public int keyLength;
        public int port;
        public string token;
    }

    public class AcceptFileResponse
    {
        public int statusCode;
        public string reason;
        public string token;
    }

    public class AcceptSessionResponse : BaseResponse
    {
    }

    public class ActivateUserModeResponse : BaseResponse
    {
    }

    public class AddContactResponse : BaseResponse
    {
    }

    public class AddContactsGroupResponse : BaseResponse
    {
    }

    public class AddParticipantResponse : BaseResponse
    {
    }

    public class AddUserAddressResponse : BaseResponse
    {
    }

    public class ApplyDialingRulesResponse : BaseResponse
    {
        public string displayName;
        public string formattedNumber;
        public string originalNumber;
        public bool privateCall;
    }

    public class ASTFeatureInvocationResponse : BaseResponse
    {
        public string fnu;
    }

    public class ASTFeaturesListResponse : BaseResponse
    {
        public ASTFeatureList list;
    }

    public class CallSessionInfoListResponse : BaseResponse
    {
        public CallSessionInformation[] callList;
        public ConferenceListElement[] confList;
    }

    public class CancelFileTransferRequest : BaseRequest
    {
        public int id;
        public bool isOutgoing;
        public string token;
    }

    public class CancelPublishFileRequest : BaseRequest
    {
        public bool remotely;
        public string token;
    }

    public class CancelPublishFileResponse : BaseResponse
    {
        public bool remotely;
        public string token;
    }

    public class ChangeContactResponse : BaseResponse
    {
    }

    public class ChangeContactsGroupResponse : BaseResponse
    {
    }

    public class ChangeSearchDirectoryResponse : BaseResponse
    {
    }

    public class ChangeSessionVideoResponse : BaseResponse
    {
    }

    public class ConferenceHoldResponse : BaseResponse
    {
    }

    public class ConferenceResumeResponse : BaseResponse
    {
    }

    public class CreateConferenceResponse : BaseResponse
    {
    }

    public class CreateSessionResponse : BaseResponse
    {
    }

    public class DeleteCallHistoryEntriesResponse : BaseResponse
    {
    }

    public class DeleteContactResponse : BaseResponse
    {
    }

    public class DeleteContactsGroupResponse : BaseResponse
    {
    }

    public class DenySessionResponse : BaseResponse
    {
    }

    public class DropParticipantResponse : BaseResponse
    {
    }

    public class EndConferenceResponse : BaseResponse
    {
    }

    public class EndMonitorMicrophoneLevelResponse : BaseResponse
    {
    }

    public class EndPlaybackTestResponse : BaseResponse
    {
    }

    public class EndSessionResponse : BaseResponse
    {
    }

    public class ExportContactListResponse : BaseResponse
    {
    }

    public class FavorContactRequest : BaseRequest
    {
        public bool favor;
        public string stringId;
    }

    public class FavorContactResponse : BaseResponse
    {
    }

    public class FeatureActionResponse : BaseResponse
    {
        public int requestId;
    }

    public class FetchContactDetailsResponse : BaseResponse
    {
    }

    public class GetAllUserAddressesResponse : BaseResponse
    {
    }

    public class GetAllUserModesResponse : BaseResponse
    {
    }

    public class GetAudioDevicesResponse : BaseResponse
    {
        public bool enableRingerDevice;
        public bool enableRingViaSecondDevice;
        public bool enableRingViaSecondDeviceSpecified;
        public DeviceStatus[] microphoneList;
        public DeviceStatus[] playbackList;
        public DeviceStatus[] ringerList;
    }

    public class GetCallHistoryEntriesResponse : BaseResponse
    {
        public CallHistoryList callHistoryList;
    }

    public class GetContactGroupsResponse : BaseResponse
    {
        public ContactsGroup[] contactsGroupList;
    }

    public class GetContactListResponse : BaseResponse
    {
        public Contact[] list;
    }

    public class GetContactResponse : BaseResponse
    {
        public Contact contact;
    }

    public class GetCurrentSessionMediaMetricsResponse : BaseResponse
    {
        public AudioMediaMetrics audioMediaMetrics;
        public VideoMediaMetrics[] videoMediaMetrics;
    }

    public class GetEndpointInfoResponse : BaseResponse
    {
        public EndpointInfo data;
    }

    public class GetLoggerSettingsResponse : BaseResponse
    {
        public LoggerSettings[] loggerSettings;
    }

    public class GetMediaCapabilitiesResponse : BaseResponse
    {
        public MediaFormat[] mediaFormats;
    }

    public class GetMessageWaitingIndicationResponse : BaseResponse
    {
    }

    public class GetSearchDirectoryListResponse : BaseResponse
    {
    }

    public class GetSearchDirectoryResponse : BaseResponse
    {
        public SearchDirectory searchDir;
    }

    public class GetSettingsResponse : BaseResponse
    {
    }

    public class GetVideoCameraInfoResponse : BaseResponse
    {
        public System.Collections.Generic.ICollection<string> cameraList;
    }

    public class GetVolumeResponse : BaseResponse
    {
        public AudioDeviceType.TYPE deviceType;
        public int volume;
    }

    public class HoldParticipantResponse : BaseResponse
    {
    }

    public class HoldSessionResponse : BaseResponse
    {
    }

    public class ImportContactListResponse : BaseResponse
    {
        public int duplicates;
        public bool duplicatesSpecified;
        public int imported;
        public bool importedSpecified;
        public int notImported;
        public bool notImportedSpecified;
    }

    public class JoinSessionResponse : BaseResponse
    {
    }

    public class LoginCompleteRequest : BaseRequest
    {
        public int targetId;
    }

    public class LoginResponse : BaseResponse
    {
    }

    public class LogoffResponse : BaseResponse
    {
    }

    public class MobileTelephonyGetApplicationsResponse : BaseResponse
    {
    }

    public class MoveSessionToConferenceResponse : BaseResponse
    {
    }

    public class MuteAdaptorResponse : BaseResponse
    {
    }

    public class MuteConferenceResponse : BaseResponse
    {
    }

    public class MuteParticipantResponse : BaseResponse
    {
    }

    public class MuteSessionResponse : BaseResponse
    {
    }

    public class NotifyOfActiveDeviceChangesResponse : BaseResponse
    {
    }

    public class NotifyOfNewDevicesResponse : BaseResponse
    {
    }

    public class OneXPortalLoginResponse : BaseResponse
    {
    }

    public class OneXPortalLogoutResponse : BaseResponse
    {
    }

    public class PairedEndpointLoginResponse : BaseResponse
    {
    }

    public class PhoneDisplayResponse : BaseResponse
    {
    }

    public class PlayAlertRequest : BaseRequest
    {
        public string alertId;
        public int alertValue;
        public bool audio;
    }

    public class PresenceAuthorizationResponse : BaseResponse
    {
    }

    public class PublishFileRequest : BaseRequest
    {
        public string filePath;
        public string token;
    }

    public class PublishFileResponse
    {
        public int statusCode;
        public int checksumAlgorithm;
        public int encryptionAlgorithm;
        public string encryptionKey;
        public string ipAddress;
        public int keyLength;
        public int port;
        public string token;
    }

    public class RegisterApplicationRequest : BaseRequest
    {
        public string applicationName;
        public string applicationUserAgentPrefix;
        public string applicationVersionString;
        public bool isCitrixMode;
        public bool isCitrixModeSpecified;
        public bool isPrimaryApplication;
        public bool isPrimaryApplicationSpecified;
        public bool supportsApplicationReflection;
        public bool supportsApplicationReflectionSpecified;
        public bool supportsAudioReflection;
        public bool supportsAudioReflectionSpecified;
        public bool supportsConfigurationReflection;
        public bool supportsConfigurationReflectionSpecified;
        public bool supportsContactsReflection;
        public bool supportsContactsReflectionSpecified;
        public bool supportsFeatureReflection;
        public bool supportsFeatureReflectionSpecified;
        public bool supportsInstantMessageReflection;
        public bool supportsInstantMessageReflectionSpecified;
        public bool supportsLoggingReflection;
        public bool supportsLoggingReflectionSpecified;
        public bool supportsMediaReflection;
        public bool supportsMediaReflectionSpecified;
        public bool supportsNetworkReflection;
        public bool supportsNetworkReflectionSpecified;
        public bool supportsPresenceReflection;
        public bool supportsPresenceReflectionSpecified;
        public bool supportsRegistrationReflection;
        public bool supportsRegistrationReflectionSpecified;
        public bool supportsSearchResultsReflection;
        public bool supportsSearchResultsReflectionSpecified;
        public bool supportsSessionReflection;
        public bool supportsSessionReflectionSpecified;
        public bool supportsSessionHistoryReflection;
        public bool supportsSessionHistoryReflectionSpecified;
        public bool supportsVideoDisplayReflection;
        public bool supportsVideoDisplayReflectionSpecified;
        public bool supportsVoicemailReflection;
        public bool supportsVoicemailReflectionSpecified;
    }

    public class RegisterApplicationResponse : BaseResponse
    {
    }

    public class RegisterLoggerResponse : BaseResponse
    {
    }

    public class RemoveUserAddressResponse : BaseResponse
    {
    }

    public class RenameParticipantResponse : BaseResponse
    {
    }

    public class SearchContactsResponse : BaseResponse
    {
        public Contact[] results;
        public int searchRequestId;
    }

    public class SecureConferenceResponse : BaseResponse
    {
    }

    public class SendDTMFResponse : BaseResponse
    {
    }

    public class SetApplicationDisplayNameResponse : BaseResponse
    {
    }

    public class SetAudioDevicesRequest : BaseRequest
    {
        public string playbackDevice;
        public string recordDevice;
        public bool enableRingerDevice;
        public bool enableRingerDeviceSpecified;
    }

    public class SetAudioDevicesResponse : BaseResponse
    {
    }

    public class SetCallBlockSettingsResponse : BaseResponse
    {
    }

    public class SetDefaultAudioDeviceResponse : BaseResponse
    {
    }

    public class SetLoggerComponentSettingsRequest : BaseRequest
    {
        public int clientId;
        public LoggerSettings[] loggerSettings;
        public int requestId;
    }

    public class SetLoggerComponentSettingsResponse : BaseResponse
    {
        public int clientId;
        public int requestId;
    }

    public class SetLoggerSettingsResponse : BaseResponse
    {
    }

    public class SetOutgoingCallSettingsResponse : BaseResponse
    {
    }

    public class SetRingPhonesSettingsResponse : BaseResponse
    {
    }

    public class SetSettingsResponse : BaseResponse
    {
    }

    public class SetVolumeResponse : BaseResponse
    {
    }

    public class ShutdownResponse : BaseResponse
    {
    }

    public class StartBackgroundNoiseTestResponse : BaseResponse
    {
    }

    public class StartMonitorMicrophoneLevelResponse : BaseResponse
    {
    }

    public class StartPlaybackTestResponse : BaseResponse
    {
    }

    public class StartupStatusResponse : BaseResponse
    {
        public bool isReady;
    }

    public class SubscribeSearchResultPresenceResponse : BaseResponse
    {
    }

    public class TagVipContactRequest : BaseRequest
    {
        public int id;
        public string stringId;
        public bool vip;
    }

    public class TelephonyGetSettingsResponse : BaseResponse
    {
    }

    public class TelephonySetSettingsResponse : BaseResponse
    {
    }

    public class ThrowCustomEventResponse : BaseResponse
    {
    }

    public class TransferSessionResponse : BaseResponse
    {
    }

    public class UnholdSessionResponse : BaseResponse
    {
    }

    public class UnmuteAdaptorResponse : BaseResponse
    {
    }

    public class UnmuteSessionResponse : BaseResponse
    {
    }

    public class UpdateFileSizeRequest : BaseRequest
    {
        public ulong fileSize;
        public int id;
        public string token;
    }

    public class UpdateRingtonesResponse : BaseResponse
    {
    }

    public class UpdateUserAddressResponse : BaseResponse
    {
    }

    public class UpdateUserModeResponse : BaseResponse
    {
    }

    public class VerifyCertRequest : BaseRequest
    {
        public string thumbprint;
    }

    public class VerifyCertResponse
    {
        public StatusCode statusCode;
        public CertError[] errors;
        public string thumbprint;
    }

    public class VMMDeleteMessageResponse : BaseResponse
    {
    }

    public class VMMMessageFileResponse : BaseResponse
    {
    }

    public class VMMMessageListResponse : BaseResponse
    {
        public VMMMessageHeader[] list;
    }

    public class VMMMessageSetFlagResponse : BaseResponse
    {
    }

    public class ACLEvent : BaseEvent
    {
        public ACLEntry[] acl;
        public AccessLevel.TYPE defaultAccessLevel;
    }

    public class ApplicationSettingsChangeEvent : BaseEvent
    {
        public string displayName;
        public string mobileCountryCode;
    }

    public class ASTFeaturesListEvent : BaseEvent
    {
        public ASTFeatureList list;
    }

    public class AudioDeviceSelectionEvent : BaseEvent
    {
        public bool activeMicrophoneChanged;
        public bool activePlaybackChanged;
        public bool activeRingerChanged;
        public string selectedMicrophoneDevice;
        public string selectedPlaybackDevice;
        public string selectedRingerDevice;
    }

    public class BackgroundNoiseTestEndedEvent : BaseEvent
    {
    }

    public class CallHistoryEntriesDeletedEvent : BaseEvent
    {
        public int[] historyId;
    }

    public class CallHistoryEntryEvent : BaseEvent
    {
        public CallHistoryData callHistoryEntry;
    }

    public class CallSessionInfoListEvent : BaseEvent
    {
        public CallSessionInformation[] callList;
        public ConferenceListElement[] confList;
    }

    public class CallStateActiveEvent : BaseEvent
    {
    }

    public class CallStateIdleEvent : BaseEvent
    {
    }

    public class CapabilitiesUpdatedEvent : BaseEvent
    {
        public LineAppearance[] lineAppearance;
        public ProxyServer[] proxyServices;
    }

    public class ConferenceControlEnableEvent : BaseEvent
    {
        public bool statusCode;
    }

    public class ConferenceCreatedEvent : BaseEvent
    {
        public BridgeConference conference;
        public int conferenceId;
    }

    public class ConferenceEndedEvent : BaseEvent
    {
        public BridgeConference conference;
    }

    public class ConferenceHeldEvent : BaseEvent
    {
        public int conferenceId;
    }

    public class ConferenceParticipantEnteredEvent : BaseEvent
    {
        public BridgeConferenceParticipant conferenceParticipant;
    }

    public class ConferenceParticipantExitedEvent : BaseEvent
    {
        public string bridgeConferenceId;
        public string[] participantIds;
    }

    public class ConferenceParticipantUpdatedEvent : BaseEvent
    {
        public BridgeConferenceParticipant conferenceParticipant;
    }

    public class ConferenceResourceChangeEvent : BaseEvent
    {
        public string displayName;
        public string moderatorCode;
        public string participantCode;
        public string pinCode;
        public string primaryBridgeNumber;
        public string secondaryBridgeNumber;
        public string serverName;
    }

    public class ConferenceResumedEvent : BaseEvent
    {
        public int conferenceId;
    }

    public class ConferenceUpdatedEvent : BaseEvent
    {
        public BridgeConference conference;
    }

    public class ContactDetailsFetchedEvent : BaseEvent
    {
        public Contact contact;
    }

    public class ContactGroupsUpdatedEvent : BaseEvent
    {
        public ContactsGroup[] contactsGroupList;
    }

    public class ContactListUpdatedEvent : BaseEvent
    {
        public int[] deletedContacts;
    }

    public class ContactsAddedEvent : BaseEvent
    {
        public Contact[] contacts;
    }

    public class ContactsSearchEvent : BaseEvent
    {
        public Contact[] results;
        public int searchRequestId;
    }

    public class ContactsUpdatedEvent : BaseEvent
    {
        public Contact[] contacts;
    }

    public class CountOfMissedCallsEvent : BaseEvent
    {
        public int missedCalls;
    }

    public class CountryCallingCodeListEvent : BaseEvent
    {
        public CountryCode[] countryCallingCodeList;
    }

    public class CountryCodeListEvent : BaseEvent
    {
        public CountryCode[] countryCodeList;
    }

    public class CPULimitExceededEvent : BaseEvent
    {
        public bool isConference;
        public int numOfParticipants;
    }

    public class CustomEvent : BaseEvent
    {
        public Property[] eventData;
        public string eventName;
    }

    public class DeliveredEvent : BaseEvent
    {
        public int connectionId;
        public string remoteUserName;
    }

    public class DeviceMuteStatusEvent : BaseEvent
    {
        public bool isMicrophoneMuted;
        public bool isPlaybackMuted;
        public bool isRingerMuted;
    }

    public class EmergencyCallBlockedNotificationEvent : BaseEvent
    {
    }

    public class EncryptionErrorEvent : BaseEvent
    {
    }

    public class EndAudioEvent : BaseEvent
    {
        public int reasonCode;
    }

    public class EstablishedEvent : BaseEvent
    {
        public int conferenceId;
        public int connectionId;
        public bool E2ESecurityIndication;
    }

    public class FeatureActionRemoteErrorEvent : BaseEvent
    {
        public ASTFeature feature;
        public string reason;
        public int statusCode;
    }

    public class FeatureDataEvent : BaseEvent
    {
        public ASTFeature feature;
    }

    public class FileTransferFinishedEvent : BaseEvent
    {
        public string checksum;
        public FileTransferError.TYPE error;
        public int id;
        public FileTransferState.TYPE state;
        public string token;
    }

    public class FileTransferStartedEvent : BaseEvent
    {
        public int id;
        public string ipAddress;
        public string token;
    }

    public class FileTransferStatEvent : BaseEvent
    {
        public FileTransferStat[] fileTransferStat;
    }

    public class FileTransferStat
    {
        public string token;
        public int id;
        public ulong bytesTransferred;
    }

    public class HeldEvent : BaseEvent
    {
        public int connectionId;
    }

    public class InboundPresenceSubscriptionEvent : BaseEvent
    {
        public PresenceWatcher[] watchers;
    }

    public class IncomingSessionEvent : BaseEvent
    {
        public int connectionId;
        public int lineAppearanceId;
        public string lineAppearanceOwner;
        public MediaType.TYPE mediaType;
        public Property[] propertyList;
        public string remoteAddress;
        public bool remoteSession;
        public int remoteUserContactId;
        public bool remoteUserContactIdSpecified;
        public string remoteUserName;
        public int targetId;
    }

    public class JoinFailedEvent : BaseEvent
    {
        public int connectionId;
        public int errorCode;
        public JoinType joinType;
        public string reason;
    }

    public class LDAPConnectFailedEvent : BaseEvent
    {
        public int errorCode;
    }

    public class LinkRecoveryProgressEvent : BaseEvent
    {
        public string serverAddr;
        public int statusCode;
    }

    public class LocalUserPresenceEvent : BaseEvent
    {
        public PresenceData presence;
    }

    public class LoginStartedEvent : BaseEvent
    {
    }

    public class LoginStatusEvent : BaseEvent
    {
        public bool inactive;
        public bool registered;
        public ReturnCode statusCode;
    }

    public class LogoffStartedEvent : BaseEvent
    {
    }

    public class MediaAudioQualityEvent : BaseEvent
    {
    }

    public class MediaMetricEvent : BaseEvent
    {
        public AudioMediaMetrics audioMediaMetrics;
        public VideoMediaMetrics[] videoMediaMetrics;
    }

    public class MessageWaitingIndicationEvent : BaseEvent
    {
        public int IsPrimaryMWIaddress;
        public bool messagewaiting;
    }

    public class MicrophoneLevelEvent : BaseEvent
    {
        public int level;
    }

    public class MobileResourceEnableEvent : BaseEvent
    {
        public bool statusCode;
    }

    public class MobileTelephonyApplicationListEvent : BaseEvent
    {
        public MobileApplication[] ApplicationList;
    }

    public class MobileTelephonyResourceChangeEvent : BaseEvent
    {
        public string manufacturer;
        public string model;
        public string phoneNumber;
        public string SMSAddress;
    }

    public class MobileTelephonySmsDomainListEvent : BaseEvent
    {
        public SmsDomain[] domainList;
    }

    public class MobileTelephonySMSStatusEvent : BaseEvent
    {
        public bool statusCode;
    }

    public class MuteStateEvent : BaseEvent
    {
        public int connectionId;
        public int sessionId;
        public bool audioMuted;
        public bool audioMutedSpecified;
        public bool videoMuted;
        public bool videoMutedSpecified;
    }

    public class NewAudioDeviceDetectedEvent : BaseEvent
    {
        public string deviceGUID;
        public string deviceName;
        public bool microphoneDevice;
        public bool playbackDevice;
    }

    public class NotificationClosedEvent : BaseEvent
    {
    }

    public class OneXPortalLoginStatusEvent : BaseEvent
    {
        public string displayName;
        public string reason;
        public ReturnCode statusCode;
    }

    public class PhoneDisplayEvent : BaseEvent
    {
        public string display;
    }

    public class PresenceCapabilitiesEvent : BaseEvent
    {
        public SubscriptionType.TYPE subscriptionType;
    }

    public class PresenceEvent : BaseEvent
    {
        public PresenceData[] presData;
    }

    public class PresenceWatcherAddedEvent : BaseEvent
    {
        public PresenceWatcher watcher;
    }

    public class PresenceWatcherDeletedEvent : BaseEvent
    {
        public string userId;
    }

    public class PresenceWatcherListReceivedEvent : BaseEvent
    {
        public int watchers;
    }

    public class ReceiveClarityTestEndedEvent : BaseEvent
    {
    }

    public class RemoteClientMuteEvent : BaseEvent
    {
        public RemoteClientAction muteAction;
    }

    public class RemoteClientTypeEvent : BaseEvent
    {
        public RemoteClientType.TYPE remoteClientType;
        public bool videoCapable;
    }

    public class RemoteDataDownloadEndedEvent : BaseEvent
    {
        public int statusCode;
        public string type;
    }

    public class RingerOnOffListUpdatedEvent : BaseEvent
    {
        public RingerOnOffData[] ringerOnOffList;
    }

    public class SCConnectionStateEvent : BaseEvent
    {
        public SCConnectionStateType state;
    }

    public class SessionCreatedEvent : BaseEvent
    {
        public int connectionId;
        public int lineAppearanceId;
        public string lineAppearanceOwner;
        public bool outgoing;
        public Property[] propertyList;
        public string remoteAddress;
        public bool remoteSession;
        public int remoteUserContactId;
        public bool remoteUserContactIdSpecified;
        public string remoteUserName;
    }

    public class SessionDeniedEvent : BaseEvent
    {
        public int connectionId;
        public int denialCode;
    }

    public class SessionEndedEvent : BaseEvent
    {
        public int connectionId;
    }

    public class SessionUpdatedEvent : BaseEvent
    {
        public int conferenceId;
        public bool conferenceIdSpecified;
        public int connectionId;
        public bool E2ESecurityIndication;
        public bool E2ESecurityIndicationSpecified;
        public Property[] propertyList;
        public string remoteAddress;
        public bool remoteSession;
        public int remoteUserContactId;
        public bool remoteUserContactIdSpecified;
        public string remoteUserName;
    }

    public class ShutdownStartedEvent : BaseEvent
    {
    }

    public class SignalCapabilitiesEvent : BaseEvent
    {
        public MediaInformation[] farEnd;
        public MediaInformation[] rx;
        public MediaInformation[] tx;
    }

    public class SignalingServiceStatusEvent : BaseEvent
    {
        public int ActiveSignalManagerId;
        public bool BSM;
        public bool primary;
        public ServiceAvailabilityStatus.TYPE status;
    }

    public class TelephonyResourceChangeEvent : BaseEvent
    {
        public string extension;
        public string password;
    }

    public class UnheldEvent : BaseEvent
    {
        public int connectionId;
    }

    public class UpdateCallHistoryByContactInfoEvent : BaseEvent
    {
        public CallHistoryList callHistoryList;
    }

    public class USBDeviceChangeEvent : BaseEvent
    {
        public MediaType.TYPE[] mediaTypesChanged;
    }

    public class UserACLUpdatedEvent : BaseEvent
    {
        public UserACLEntry acl;
        public string action;
    }

    public class UserAddressAddedEvent : BaseEvent
    {
        public int errorCode;
        public UserAddress userAddress;
    }

    public class UserAddressDeletedEvent : BaseEvent
    {
        public int errorCode;
        public string userAddressId;
    }

    public class UserAddressListEvent : BaseEvent
    {
        public UserAddress[] userAddresses;
    }

    public class UserAddressUpdatedEvent : BaseEvent
    {
        public int errorCode;
        public UserAddress userAddress;
    }

    public class UserModeListEvent : BaseEvent
    {
        public UserMode[] userModes;
    }

    public class UserModeUpdatedEvent : BaseEvent
    {
        public UserMode userMode;
    }

    public class VMMMessageDeletedEvent : BaseEvent
    {
        public string[] VMMMessageId;
    }

    public class InstantMessagingLoginEvent : BaseEvent
    {
        public bool loggedIn;
        public ReturnCode statusCode;
        public string userName;
    }

    public class CreateInstantMessageSessionResponse : BaseResponse
    {
        public string remoteAddress;
        public int requestId;
        public string sessionId;
    }

    public class InstantMessageDeliveredEvent : BaseEvent
    {
        public string content;
        public string sessionId;
    }

    public class InstantMessageReceivedEvent : BaseEvent
    {
        public string content;
        public string from;
        public string sessionId;
    }

    public class VMMMessageEvent : BaseEvent
    {
        public VMMMessageHeader header;
    }

    public class VMMResourceChangeEvent : BaseEvent
    {
        public string displayName;
        public string mailbox;
        public string notifysms;
        public string password;
        public string serverName;
        public string webUrl;
    }

    public class VoiceMessagingEnableEvent : BaseEvent
    {
        public bool statusCode;
    }

    public class VolumePowerChangeEvent : BaseEvent
    {
        public int ringerPower;
        public int speakerPower;
    }

}
