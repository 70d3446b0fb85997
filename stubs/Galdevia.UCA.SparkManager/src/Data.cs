/*
 * Imitates the engine's data types as classes of public fields, with enums nested in holder
 * classes and *Specified flags beside some optional values; the only code that does anything is a
 * case-insensitive name-to-location lookup, which gives UNKNOWN when parsing fails, and a
 * memberwise copy of a contacts group.
 */
namespace Galdevia.UCA.SparkManager
{
    public enum AcceptInboundSubscriptions
    {
        ACCEPT,
        ASK,
        DENY
    }

    public enum ACCESS_LEVEL_ENUM
    {
        Custom
    }

    public enum AGCMode
    {
        AMPLITUDE,
        NONE,
        POWER
    }

    public class ASTFeature
    {
        public string address;
        public ASTFeatureAttribute[] attributeList;
        public FeatureCallInfo[] callInfoList;
        public int featureSource;
        public string fnu;
        public IdleState.TYPE idleState;
        public string label;
        public int location;
        public bool locationSpecified;
        public string Override;
        public string[] requiredAttributeList;
        public string rerouteDest;
        public RingingState.TYPE ringState;
        public string SACCFOverride;
        public string state;
        public string type;
    }

    public class ASTFeatureAttribute
    {
        public string name;
        public string value;
    }

    public class ASTFeatureList
    {
        public ASTFeature[] feature;
        public string state;
    }

    public class AudioDeviceType
    {
        public enum TYPE
        {
            AUDIO_DEVICE_TYPE_PLAYBACK,
            AUDIO_DEVICE_TYPE_RING,
            AUDIO_MICROPHONE,
            NONE,
        }
    }

    public class AudioMediaMetrics
    {
        public AudioRealTimeMediaMetrics realTimeMetrics;
        public AudioRxMediaMetrics rxMetrics;
        public AudioTxMediaMetrics txMetrics;
    }

    public class AudioRealTimeMediaMetrics
    {
        public bool localVAD;
        public bool localVADSpecified;
        public int playPower;
        public bool playPowerSpecified;
        public int recordPower;
        public bool recordPowerSpecified;
        public bool remoteVAD;
        public bool remoteVADSpecified;
    }

    public class AudioRxMediaMetrics
    {
        public CommonRxMediaMetrics commonRx;
        public CommonRxTxMediaMetrics commonRxTx;
        public int recvNetworkQuality;
    }

    public class AudioTxMediaMetrics
    {
        public CommonRxTxMediaMetrics commonRxTx;
        public CommonTxMediaMetrics commonTx;
    }

    public class BridgeConference
    {
        public string bridgeConferenceId;
    }

    public class BridgeConferenceParticipant
    {
        public string bridgeConferenceId;
        public ulong participantDateEntered;
        public bool participantDateEnteredSpecified;
        public string participantId;
        public bool participantModerator;
        public bool participantModeratorSpecified;
        public bool participantMuted;
        public bool participantMutedSpecified;
        public string participantName;
        public bool participantOnHold;
        public bool participantOnHoldSpecified;
        public bool participantSelfMuted;
        public bool participantSelfMutedSpecified;
        public bool participantTalking;
        public bool participantTalkingSpecified;
        public string participantUserId;
    }

    public class Button
    {
        public enum TYPE
        {
            NUM_0,
            NUM_1,
            NUM_2,
            NUM_3,
            NUM_4,
            NUM_5,
            NUM_6,
            NUM_7,
            NUM_8,
            NUM_9,
            NUM_ASTERISK,
            NUM_POUND
        }
    }

    public class CallBlock
    {
        public enum TYPE
        {
            ALLOW_VIP,
            BLOCK_ALL,
            BLOCK_EXTERNAL,
            BLOCK_NONE,
            None,
            NONE,
            UNRECOGNIZED
        }
    }

    public enum CallDirection
    {
        INCOMING,
        Incoming,
        OUTGOING,
        Outgoing
    }

    public class CallHistoryData
    {
        public int callHistoryId;
        public ulong duration;
        public bool incoming;
        public bool isConference;
        public string lineAppearanceOwner;
        public bool missed;
        public RemoteUser[] remoteUsers;
        public ulong startTime;
    }

    public class CallHistoryList
    {
        public CallHistoryData[] callHistoryData;
        public bool partialListSent;
    }

    public class CallSessionInformation
    {
        public int conferenceId;
        public bool conferenceIdSpecified;
        public int connectionId;
        public etSessionState connectionState;
        public int lineAppearanceId;
        public bool lineAppearanceIdSpecified;
        public string lineAppearanceOwner;
        public string lineAppearanceOwnerLabel;
        public MediaType.TYPE mediaType;
        public bool outgoing;
        public string remoteAddress;
        public bool remoteSession;
        public int remoteUserContactId;
        public bool remoteUserContactIdSpecified;
        public string remoteUserName;
    }

    public class CommonRxMediaMetrics
    {
        public int oneWayNetworkDelay;
        public int maxJitterMs;
    }

    public class CommonTxMediaMetrics
    {
        public int rtp8021pTag;
        public int rtpDSCPVal;
    }

    public class AudioFormat
    {
        public int packetSize;
        public int sampleRate;
    }

    public class CommonRxTxMediaMetrics
    {
        public string destAddrIP;
        public int destAddrPort;
        public EncryptionConfig.TYPE encryption;
        public int jitter;
        public MediaFormat mediaFormat;
        public MediaStates.TYPE mediaState;
        public int packetCount;
        public int packetLossFraction;
        public int packetLossTotal;
        public string srcAddrIP;
        public int srcAddrPort;
        public int actualBitRate;
        public int targetBitRate;
    }

    public class ConferenceListElement
    {
        public int conferenceId;
    }

    public class ContactDataSource
    {
        public enum TYPE
        {
            CONTACTPLATFORM,
            DATASOURCE_LDAP,
            DATASOURCE_ONEX,
            FULLDETAIL,
            LDAP,
            MOUnknownDataSource2,
            NOTES,
            OUTLOOK,
            Outlook,
            PPM,
            SOURCE_CES,
            SOURCE_LDAP,
            SOURCE_NOTES,
            SOURCE_OUTLOOK,
            SOURCE_PPM,
            SOURCE_LOCAL_DATABASE,
            TYPE_OUTLOOK_CONTACT,
            TYPE_SERVER_DIR,
            USERSTORAGE,
            MANUAL,
            REP
        }
    }

    public class ContactNumber
    {
        public string data;
        public string favorite;
        public string favPos;
        public string fnKey;
        public HandleSubtype.TYPE handleSubtype;
        public HandleType.TYPE handleType;
        public string shortForm;
        public bool speedDial;
        public ContactNumberType.TYPE type;
    }

    public class ContactNumberType
    {
        public enum TYPE
        {
            EMailAddress,
            EVENTPHONE,
            FAX,
            HomeHandle,
            IMHandle,
            IPOFFICE,
            MOBILE,
            NAME,
            OFFICE,
            OTHER,
            PAGER,
            PHONE,
            SIP,
            UNKNOWN,
        }
    }

    public class ContactsGroup
    {
        public string id;
        public string name;
        public int order;

        public ContactsGroup DeepClone()
        {
            return (ContactsGroup)MemberwiseClone();
        }
    }

    public class CountryCode
    {
        public string code;
        public string name;
    }

    public class CreateSessionParameters
    {
        public bool applyDialingRules;
        public bool applyDialingRulesSpecified;
        public int lineAppearanceId;
        public bool lineAppearanceIdSpecified;
        public string lineAppearanceOwner;
        public bool privateCall;
        public string remoteAddress;
        public string remoteUserDisplayName;
        public int targetId;
        public bool videoPrivacy;
        public bool videoPrivacySpecified;
    }

    // A deny type of 0, the call pop-up's Ignore, silences the call and leaves it ringing.
    public enum DenyType
    {
        BUSY = 1
    }

    public class DevicePresence
    {
        public string activity;
        public string contact;
        public string deviceClass;
        public string extendedState;
        public int id;
        public string modeType;
        public string normalizedState;
        public string status;
    }

    public class DeviceStatus
    {
        public bool available;
        public string guid;
        public string name;
        public bool state;
        public int volume;
        public bool volumeSpecified;
    }

    public enum DirectoryType
    {
        LOCAL,
        LDAP
    }

    // How the engine binds to the directory server: simple (UNDEFINED) or negotiated (GSSBIND).
    public enum BindOption
    {
        UNDEFINED,
        GSSBIND
    }

    public class EncryptionConfig
    {
        public enum TYPE
        {
            AUTO,
            DTLS_SRTP,
            DTLS_SRTP_AEAD_AES_128_GCM,
            DTLS_SRTP_AEAD_AES_256_GCM,
            DTLS_SRTP_AES_CM_128_HMAC_SHA1_32,
            DTLS_SRTP_AES_CM_128_HMAC_SHA1_80,
            DTLS_SRTP_AES_CM_256_HMAC_SHA1_32,
            DTLS_SRTP_AES_CM_256_HMAC_SHA1_80,
            noEncryption,
            NONE,
            NOT_SUPPORTED,
            notSupported,
            SDES_SRTP,
            UNDEFINED
        }
    }

    public class EndpointInfo
    {
        public string audioLibraryVersion;
        public string phoneName;
        public string serverAddress;
        public string serverVersion;
        public string softwareVersion;
        public string videoLibraryVersion;
        public bool registered;
    }

    public enum etAudioEndedReason
    {
        AUDIO_DEVICE_NOT_AVAILABLE
    }

    public enum etSessionState
    {
        CONNECTED,
        DISCONNECTED,
        LOCALHELD,
        REMOTEHELD
    }

    public enum etSignalProtocol
    {
        Undefined = 0,
        SIP = 1,
        H323 = 2,
        CS1000 = 3
    }

    public class FeatureAction
    {
        public enum TYPE
        {
            UNDEFINED,
            APPLY,
            CANCEL,
            INVOKE,
            PURGE,
            REQUEST
        }
    }

    public class FeatureCallInfo
    {
        public string alert;
        public string call_id;
        public string called_name;
        public string called_num;
        public string calling_name;
        public string calling_num;
    }

    public enum FilePublicationState
    {
        Active,
        Cancelled,
        CancelledRemotely,
        Pending
    }

    public class FileTransferError
    {
        public enum TYPE
        {
            FT_NO_ERROR,
            FT_CHECKSUM_ERROR,
            FT_COMPATIBILITY_ERROR,
            FT_DECRYPTION_ERROR,
            FT_NO_MEMORY,
            FT_OPEN_ERROR,
            FILE_TRANSFER_ERROR_SERVICE_DIRECTORY_DISCONNECTION
        }
    }

    public class FileTransferState
    {
        public enum TYPE
        {
            FT_ACTIVE,
            FT_ERROR,
            FT_FINISHED,
            FT_HALTED,
            FT_WAIT_FOR_DECRYPTION,
            TRANSFERRING,
            FILE_TRANSFER_CANCELLED_BY_REMOTE,
            FILE_TRANSFER_CANCELLING
        }
    }

    public class H263Annexes
    {
        public enum TYPE
        {
            F,
            I,
            J,
            T
        }
    }

    public class H263RTPRFC
    {
        public enum TYPE
        {
            UNDEFINED
        }
    }

    public class HandleSubtype
    {
        public enum TYPE
        {
            UNDEFINED,
            EMAIL_ADDRESS,
            GOOGLEPRESENCE,
            HTTE,
            LOTUSSAMETIME,
            MOBILEHANDLE,
            MOC,
            MSLYNC,
            OTHERIM,
            OTHERPPM,
            PRESENCEHANDLE,
            PrivateChat1x,
            SAMETIME,
            SIP,
            SIPHANDLE,
            XMPP
        }
    }

    public class HandleType
    {
        public enum TYPE
        {
            UNDEFINED,
            IM,
            MOBILE,
            XMPP
        }
    }

    public class IdleState
    {
        public enum TYPE
        {
            UNDEFINED,
            CALLERINFO,
            ON
        }
    }

    public class ImportExportType
    {
        public enum TYPE
        {
            IET_EXCHANGE,
            IET_LOTUS,
            IET_VCARD_21,
            IET_VCARD_30,
            NONE,
            XML_OPERATION
        }
    }

    public class InstantMessageSessionState
    {
        public enum TYPE
        {
            ACTIVE,
            COMPOSING,
            ENDED,
            INCOMING,
            INITIATED,
            ISM_TERMINATED
        }
    }

    public enum JoinType
    {
        CONFERENCE
    }

    public class LineAppearance
    {
        public int id;
        public string label;
        public int location;
        public string owner;
    }

    public class LocationMode
    {
        public enum TYPE
        {
            ALERT,
            CURRENT_LOCATION_HOME,
            CURRENT_LOCATION_MOBILE,
            CURRENT_LOCATION_OFFICE,
            CURRENT_LOCATION_TRAVELING,
            HOME,
            MOBILE,
            OFFICE,
            ONTHEPHONE,
            TRAVEL,
            UNKNOWN,
            OFFLINE,
            TRAVELING,
            UNKOWN
        }

        /// <summary>
        /// The location of that name, UNKNOWN for a name that is none.
        /// </summary>
        public static TYPE GetTypeFromName(string name)
        {
            TYPE type;
            return System.Enum.TryParse(name, true, out type) ? type : TYPE.UNKNOWN;
        }
    }

    public class LoggerSettings
    {
        public string[] availableLogCategories;
        public string componentName;
        public string[] selectedLogCategories;
        public LogLevel.TYPE selectedLogLevel;
    }

    public class LogLevel
    {
        public enum TYPE
        {
            ALERT,
            CRITICAL,
            DEBUG,
            DEBUGH,
            EMERGENCY,
            ERROR,
            NONE,
            NOTICE,
            VERBOSE,
            WARNING
        }
    }

    public class MediaDirection
    {
        public enum TYPE
        {
            UNDEFINED,
            SENDRECV,
            SENDONLY,
            RECVONLY
        }
    }

    public class MediaFormat
    {
        public string codecString;
        public int maxBitRate;
        public AudioFormat audioFormat;
        public VideoFormat videoFormat;
    }

    public class MediaInformation
    {
        public string localIPAddress;
        public int localRtpPort;
        public MediaFormat[] mediaFormats;
        public int mediaMaxBitRate;
        public MediaStates.TYPE mediaState;
        public MediaType.TYPE mediaType;
        public string remoteIPAddress;
        public string remoteRTCPAddress;
        public int remoteRTCPPort;
        public int remoteRtpPort;
    }

    public class MediaStates
    {
        public enum TYPE
        {
            ACTIVE,
            IDLE,
            MUTED,
            muted,
            UNDEFINED,
            UNKNOWN
        }
    }

    public class MediaType
    {
        public enum TYPE
        {
            AUDIO,
            DEFAULT,
            VIDEO,
            UNDEFINED
        }
    }

    public class MessagePart
    {
        public bool downloaded;
        public string filename;
        public int level;
        public int offset;
    }

    public class MetricSubFrequency
    {
        public enum TYPE
        {
            FREQ_0p2SR,
            FREQ_1SR,
            FREQ_2SR,
            NONE
        }
    }

    public class MobileApplication
    {
        public string manufacturer;
        public string model;
    }

    public static class MsgId
    {
        public const int All = -1;
        public const int Auto = 0;
    }

    public class PresenceChannel
    {
        public enum TYPE
        {
            APPLICATION,
            IM,
            NONE,
            OFFICEPHONE,
            PEOPLE,
            VIDEO,
            CHANNEL_IM,
            INSTANT_MESSANGING,
            IPO_OUTLOOK,
            TWO_WAY_VIDEO,
            AVAILABLE,
            CHANNEL_CALENDAR,
            CHANNEL_VOICE,
            ONEX_PORTAL,
            ONE_X_AGENT,
            ONE_X_COMMUNICATOR,
            VOICE
        }
    }

    public class PresenceData
    {
        public PresenceElement[] channelData;
        public int contactId;
        public bool contactIdSpecified;
        public PresenceElement personData;
        public string presentity;
        public string userId;
        public bool isCalculated;
    }

    public class PresenceElement
    {
        public PresenceChannel.TYPE channel;
        public string contact;
        public string message;
        public string mode;
        public int priority;
        public PresenceState.TYPE state;
        public VendorClass.TYPE vClass;
    }

    public class PresenceState
    {
        public enum TYPE
        {
            ACWINQ,
            AVAILABLE,
            AWAY,
            BEBACKSOON,
            BUSY,
            CHILLING,
            DND,
            DNDEXTNO,
            DNDINQ,
            EVENT,
            EXTENDEDAWAY,
            GOOD_MORNING,
            HOME_OFFICE,
            IN_A_CONFERENCE,
            INCONFERENCE,
            MEETING,
            NONE,
            NOT_CONNECTED,
            NOT_REACHABLE,
            OFFLINE,
            ON_ANOTHER_CALL,
            ON_CONTACT,
            ONPHONE,
            OTHER,
            OUT_TO_LUNCH,
            OUTOFOFFICE,
            PRESENTING,
            TERMINATED,
            TRAVELER,
            UNAVAILABLE,
            UNKNOWN,
            WORKING_REMOTELY,
            ToAvailability
        }
    }

    public class PresenceWatcher
    {
        public string userId;
        public string userDisplayName;
    }

    public class Property
    {
        public string name;
        public string value;
    }

    public class ProxyServer
    {
        public string serviceURI;
        public string serviceVersion;
    }

    public enum RemoteClientAction
    {
        MUTE,
        UNMUTE
    }

    public class RemoteClientType
    {
        public enum TYPE
        {
            UNDEFINED,
            E_SOFTPHONE,
            UNKNOWN
        }
    }

    public class RemoteUser
    {
        public int contactId;
        public string contactKey;
        public string farEndAddress;
        public string name;
    }

    public enum ReturnCode
    {
        SUCCESS = 0,
        AGENT_IPO_VERIFYING_LOGGED_IN_PHONENUMBER,
        AGENT_IPO_VERIFYING_PHONENUMBER,
        AGENT_PHONENUMER_ALREADY_EXISTS,
        ALLSET,
        API_INVALID_OPERATION_ON_TargetInvalid,
        API_INVALID_OPERATION_ON_TargetRING,
        API_INVALID_OPERATION_ON_UnsupportedFeature,
        AST_MAXCALLS,
        AUTHENTICATION_NEEDED,
        BAD_PARAMETER,
        BUSY,
        CancelEntitiesSignOn,
        CONFIGURATION_ERROR,
        CONTACTS_IMPORT_ABORTED,
        ContactsGroupAlreadyExists,
        EMPTY_ABRID_CONTACTS,
        EPC_E_FAIL,
        EPC_E_INVALIDARG,
        EPC_E_GALDEVIA_PHONE_NUM_ERASE,
        EPC_E_GALDEVIA_PHONE_NUM_EXIST,
        EPC_E_GALDEVIA_PHONE_NUM_UPDATE,
        EPC_E_UP_SUCCESSFUL,
        ERR_ACCOUNT_PASSWORD_INCOR,
        ERR_DISC_DNS_NOT_PRESENCE,
        ERR_DISC_SYS_RESPONSET_ZERO,
        ERR_LOGIN_TIMEOUT,
        ERR_NOT_LOGIN,
        ERR_SYS_FAILURE,
        ERR_SYS_SERVER_NO_SVC,
        FAIL,
        FEATURE_EXECUTION_FAILED,
        FEATURE_INFORMED,
        FEATURE_TRIGGERED,
        FEATURE_NOT_IMPLEMENTED,
        FEATURE_PARAMETER_MISSING,
        GENERIC_ERROR,
        INVALID_CREDENTIALS,
        INVALID_PARAMETER,
        LDAP_BAD_CERTIFICATE,
        LDAP_CERTIFICATE_ERROR,
        LDAP_CERTIFICATE_EXPIRED,
        LDAP_CERTIFICATE_REQUIRED,
        LDAP_CERTIFICATE_UNTRUSTED,
        LDAP_CERTIFICATE_SUBJECT_ERROR,
        LDAP_CONNECT_ERROR,
        LDAP_INVALID_CREDENTIALS,
        LDAP_OLD_CERTIFICATE,
        LDAP_SERVER_DOWN,
        LINK_RECOVERY_PROGRESS,
        LOGIN_SYNTAX_IN_PROGRESS,
        MAX_CONTACTS_REACHED,
        MAX_FAVORITE_CONTACTS_REACHED,
        MCP_LOGOFF_CPNDING,
        MCPTRUE,
        NO_APPEARANCE_AVAILABLE,
        NO_PHONE_CONFIGURED,
        NODATAALLSET,
        NODATAMCPTRUE,
        NORETURNCODE,
        NOT_ENOUGH_APPEARANCE_AVAILABLE,
        OPERATION_NOT_ALLOWED,
        PAIRED_SIGNON_UNLOCK_REQUIRED,
        SCM_GATEWAY_ERROR,
        SCM_INVALID_EMERGENCY_OPTION,
        SCM_INVALID_PARAMETER,
        SCM_INVALID_SETTYPE,
        SCM_INVALID_TYPE,
        SCM_LOGIN_ACTIVE_EXISTS_RETRY,
        SCM_LOGIN_EXTENSION_ERROR,
        SCM_LOGIN_NAT_PROBLEM,
        SCM_LOGIN_NEW_LOGIN_RETRY,
        SCM_LOGIN_ONEXPORTAL_INIT_FAILED,
        SCM_LOGIN_ONEXPORTAL_INVALID_CREDENTIALS,
        SCM_LOGIN_ONEXPORTAL_INVALID_SERVICE,
        SCM_LOGIN_ONEXPORTAL_NO_ENDPOINT,
        SCM_LOGIN_ONEXPORTAL_NOT_LOGGED_IN,
        SCM_LOGIN_ONEXPORTAL_PHONE_ALREADY_LOGGEDIN,
        SCM_LOGIN_ONEXPORTAL_PHONE_IS_NULL,
        SCM_LOGIN_ONEXPORTAL_PHONE_NO_MATCH,
        SCM_LOGIN_ONEXPORTAL_PHONE_NOT_LOGGEDIN,
        SCM_LOGIN_ONEXPORTAL_TERMINATED,
        SCM_LOGIN_ONEXPORTAL_USERNAME_MISMATCH,
        SCM_LOGIN_SSL_CONNECT_FAIL,
        SCM_LOGIN_SSL_EXPIRIED_CERT,
        SCM_LOGIN_SSL_INVALID_EKU,
        SCM_LOGIN_SSL_INVALID_KU,
        SCM_LOGIN_SSL_INVALID_SAN,
        SCM_LOGIN_SSL_NO_EKU,
        SCM_LOGIN_SSL_NO_SAN,
        SCM_LOGIN_SSL_REMOTE_CERT,
        SCM_LOGIN_SSL_UNTRUSTED_CERT,
        SCM_LOGIN_UC_UNAVAILABLE,
        SCM_LOGIN_VDI_CONNECTION_LOST,
        SCM_LOGIN_VDI_FAILED,
        SCM_LOGOFF_NEW_LOGIN,
        SCM_LOGOFF_SERVER_LOGIN,
        SCM_NO_SERVER_ADDRESS,
        SCM_SAME_TELECOMMUTER_EXTENSION,
        SCM_SERVICE_BUSY,
        SCM_STATUS_FAILED,
        SCM_STATUS_TIMEOUT,
        SCM_STATUS_FAILED_CRITICAL,
        SCM_STATUS_INVALID_AUTH,
        SCM_STATUS_LIMIT_REACHED,
        SCM_STATUS_NOT_IN_SERVICE,
        SCM_TCP_DESK_PHONE,
        SERVER_UNREACHABLE,
        SPARK_MANAGER_EBUSY,
        SPARK_MANAGER_ELOGIN,
        SPARK_MANAGER_ETIMEOUT,
        SPARK_MANAGER_ECORE_NO_ENDPOINT_FOUND,
        SPARK_MANAGER_EINCORRECT_TYPE,
        SPARK_MANAGER_EINVALID_PARAMETER,
        SPARK_MANAGER_ENO_SERVER_ADDRESS,
        SPARK_MANAGER_EUSER_CANCELED,
        SPARK_MANAGER_FAILED_TO_LOGIN_NOT_SUPPORTED,
        SPARK_MANAGER_INVALID_MISC_ERROR,
        SPARK_MANAGER_INVALID_USERNAME,
        SPARK_MANAGER_LOGIN_GATEWAY_ERROR,
        SPARK_MANAGER_LOGIN_INCOMPATIBLE_EMERGENCY_OPTION,
        SPARK_MANAGER_LOGIN_INVALID_SET_TYPE,
        SPARK_MANAGER_LOGIN_LIMIT_REACHED,
        SPARK_MANAGER_LOGIN_NAPT,
        SPARK_MANAGER_LOGIN_NEW_LOGIN_CONFIRM,
        SPARK_MANAGER_LOGIN_NEW_LOGIN_REJECTED,
        SPARK_MANAGER_LOGIN_OUT_OF_SERVICE,
        SPARK_MANAGER_TELECOMMUTER_NUMBER_SAME_AS_EXTENSION,
        UNDEFINED_ERROR,
        XMPP_CERT_CHAIN_TOO_LONG,
        XMPP_CERT_EXPIRED,
        XMPP_CERT_OTHER,
        XMPP_CERT_REVOKED,
        XMPP_CERT_UNTRUSTED,
        XMPP_CERT_INVALID_AUTH_CN,
        XMPP_CERT_SIGNER_NOT_FOUND,
        XMPP_NETWORK_DISCONNECT,
        XMPP_SYSTEM_LOGOUT
    }

    public class RingerMode
    {
        public enum TYPE
        {
            DELAY,
            ON
        }
    }

    public class RingerOnOffData
    {
        public string address;
        public int buttonNumber;
        public RingerMode.TYPE ringMode;
    }

    public class RingingState
    {
        public enum TYPE
        {
            UNDEFINED,
            FAST,
            SLOW
        }
    }

    public enum SCConnectionStateType
    {
        State_Connected,
        State_Disconnected,
        State_LostConnection
    }

    public class SearchDirectory
    {
        public string address;
        public BindOption bindOption;
        public ContactNumberType.TYPE imHandle;
        public string imHandleAttributeName;
        public bool imHandleDomainSubstitution;
        public bool imHandleDomainSubstitutionSpecified;
        public int maxEntriesReturned;
        public int port;
        public string searchRoot;
        public int searchTimeout;
        public DirectoryType type;
        public string userName;
        public string userPassword;
    }

    public class ServiceAvailabilityStatus
    {
        public enum TYPE
        {
            Available,
            Partially_Restored,
            Restored,
            Unavailable
        }
    }

    public class SmsDomain
    {
        public string smsDomain;
    }

    public class StationMode
    {
        public enum TYPE
        {
            DeskPhone,
            MyComputer,
            OtherPhone,
            Undefined
        }
    }

    public enum StatusCode
    {
        eStatusOK,
        eStatusFailed
    }

    /// <summary>
    /// One fault found in a certificate: its category and the code within it.
    /// </summary>
    public class CertError
    {
        public const int CERT_CATEGORY_CUSTOM = 1;
        public const int CERT_CATEGORY_CRYPTOAPI = 2;

        public const int CUSTOM_PRIVATE_KEY_IS_NOT_APPLICABLE = 1;
        public const int CUSTOM_PRIVATE_KEY_IS_NOT_EXPORTABLE = 2;
        public const int CUSTOM_PRIVATE_KEY_IS_NOT_AVAILABLE = 3;

        public const int CRYPTO_CP_CRYPT_E_REVOKED = 1;
        public const int CRYPTO_CP_TRUST_E_CERT_SIGNATURE = 2;
        public const int CRYPTO_CP_CERT_E_CHAINING = 3;
        public const int CRYPTO_CP_CERT_E_UNTRUSTEDROOT = 4;
        public const int CRYPTO_CP_CERT_E_UNTRUSTEDTESTROOT = 5;
        public const int CRYPTO_CP_CERT_E_ROLE = 6;
        public const int CRYPTO_CP_CERT_E_PURPOSE = 7;
        public const int CRYPTO_CP_CERT_E_CN_NO_MATCH = 8;
        public const int CRYPTO_CP_CERT_E_WRONG_USAGE = 9;
        public const int CRYPTO_CP_CERT_E_EXPIRED = 10;
        public const int CRYPTO_CP_CERT_E_VALIDITYPERIODNESTING = 11;
        public const int CRYPTO_CP_CERT_E_INVALID_POLICY = 12;
        public const int CRYPTO_CP_CERT_E_INVALID_NAME = 13;
        public const int CRYPTO_CP_CERT_E_CRITICAL = 14;
        public const int CRYPTO_CP_TRUST_E_BASIC_CONSTRAINTS = 15;
        public const int CRYPTO_CP_CRYPT_E_NO_REVOCATION_CHECK = 16;
        public const int CRYPTO_CP_CRYPT_E_REVOCATION_OFFLINE = 17;

        public int category;
        public int errorCode;
    }

    public class SubscriptionType
    {
        public enum TYPE
        {
            ADHOC,
            BATCH_POLLING,
            DynamicResourceList,
            None,
            SUBSCRIBE_PUBLISH
        }
    }

    public class UserACLEntry
    {
        public string accessLevel;
        public string accessName;
        public string id;
        public string rowVersion;
        public string watcherDisplayName;
        public string watcherUserId;
        public string watcherUserURI;
    }

    public class UserAddress
    {
        public string addressString;
        public string description;
        public string id;
        public string label;
        public string qualifier;
        public string rowVersion;
        public string type;
    }

    public class UserIdleState
    {
        public enum TYPE
        {
            UNDEFINED,
            UserIdleFalse,
            UserIdleTrue
        }
    }

    public class UserDevice
    {
        public UserAddress[] addresses;
        public string state;
        public string type;
    }

    public class UserMode
    {
        public bool active;
        public UserDevice[] devices;
        public int id;
        public string modeType;
        public string note;
        public string primaryStationAddress;
        public StationMode.TYPE primaryStationMode;
        public CallBlock.TYPE block;
        public bool ringOffPbxExt;
        public string[] ringPhones;
    }

    public class VendorClass
    {
        public enum TYPE
        {
            UNDEFINED,
            LYNC,
            UCM,
            XMPP
        }
    }

    public enum VideoCPUPriority
    {
        VIDEO_CPU_BALANCED,
        VIDEO_CPU_FAVOR_OTHER_COMMS,
        VIDEO_CPU_FAVOR_VIDEO
    }

    public class VideoFormat
    {
        public H261Format h261;
        public H263Format h263;
        public H264Format h264;
        public string subType;
    }

    public class H261Format
    {
        public int cifMPI;
        public int qcifMPI;
        public bool stillImageTransmission;
        public bool temporalSpatialTradeOffCapability;
        public bool videoBadMBsCap;
    }

    public class H263Format
    {
        public int cifMPI;
        public int cif4MPI;
        public int cif16MPI;
        public int qcifMPI;
        public int sqcifMPI;
        public H263CustomMPI customMPI;
        public H263Annexes.TYPE[] annexes;
        public H263RTPRFC.TYPE[] RFC;
        public bool temporalSpatialTradeOffCapability;
        public bool errorCompensation;
    }

    public class H263CustomMPI
    {
        public int mpi;
        public int xMax;
        public int yMax;
    }

    public class H264Format
    {
        public int profile;
        public int profile_iop;
        public int level;
        public int customMaxBR;
        public int customMaxCPB;
        public int customMaxDPB;
        public int customMaxFS;
        public int customMaxMBPS;
    }

    public class VideoInformation
    {
        public MediaDirection.TYPE direction;
        public int groupId;
        public int sessionId;
        public VideoSize size;
        public int vasRank;
        public int windowId;
    }

    public class VideoMediaMetrics
    {
        public VideoRxMediaMetrics rxMetrics;
        public VideoSessionMetrics sessionMetrics;
        public VideoTxMediaMetrics txMetrics;
    }

    public enum VideoPerformanceMode
    {
        UNDEFINED
    }

    public class VideoSessionMetrics
    {
        public int RTT;
    }

    public class VideoOnlyRxTxMediaMetrics
    {
        public uint resolutionWidth;
        public uint resolutionHeight;
        public int actualFrameRate;
        public int targetFrameRate;
        public int fastUpdateCount;
    }

    public class VideoRxMediaMetrics
    {
        public CommonRxTxMediaMetrics commonRxTx;
        public VideoOnlyRxTxMediaMetrics videoOnlyRxTx;
    }

    public class VideoSize
    {
        public int height;
        public int width;
    }

    public class VideoTxMediaMetrics
    {
        public CommonRxTxMediaMetrics commonRxTx;
        public VideoOnlyRxTxMediaMetrics videoOnlyRxTx;
    }

    public class VMMMessageFlagType
    {
        public enum TYPE
        {
            UNDEFINED,
            READ
        }
    }

    public class VMMMessageHeader
    {
        public string uid;
        public string from;
        public string fromAddress;
        public System.DateTime date;
        public bool read;
        public bool urgent;
        public bool textMessage;
        public MessagePartsList messagePartsList;
    }

    public class MessagePartsList
    {
        public string location;
        public MessagePart[] messageParts;
    }

}
