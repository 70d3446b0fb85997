// Stand-in for the telephony engine's video messages and settings types used by the video panel.
namespace Galdevia.UCA.SparkManager
{
    public enum PIPWindowVisibility
    {
        startVisible,
        startInvisible,
        alwaysInvisible
    }

    public enum PIPWindowSize
    {
        small,
        medium,
        large
    }

    public enum PIPWindowMobility
    {
        fixedOnly,
        userManaged
    }

    public enum PIPWindowLocation
    {
        UpperLeft,
        UpperRight,
        LowerLeft,
        LowerRight
    }

    public class VideoIdleReason
    {
        public enum TYPE
        {
            UNDEFINED,
            LOCAL_STOP,
            REMOTE_STOP
        }
    }

    public class MediaAction
    {
        public enum TYPE
        {
            START,
            PAUSE,
            RESUME,
            STOP
        }
    }

    public class VideoActivityInformation
    {
        public bool videoActive;
        public bool videoLocalMuted;
        public bool videoRemoteMuted;
        public VideoInformation videoInformation;
    }

    public class SessionMediaVideoActivityEvent : BaseEvent
    {
        public int connectionId;
        public VideoActivityInformation[] videoActivityInfo;
    }

    public class SessionRemoteMuteEvent : BaseEvent
    {
        public int connectionId;
        public int sessionId;
        public bool audioMuted;
        public bool videoMuted;
        public bool videoMutedSpecified;
    }

    public class VideoSignalingIdleEvent : BaseEvent
    {
        public int connectionId;
        public VideoIdleReason.TYPE videoidleReason;
    }

    public class VideoResolutionChangeEvent : BaseEvent
    {
        public bool isRemote;
        public int width;
        public int height;
    }

    public class CameraSelectionChangeEvent : BaseEvent
    {
        public string selectedCamera;
        public bool acquireCameraMode;
    }

    public class VideoWindow
    {
        public string handle;
        public string zOrder;
        public string top;
        public string left;
        public string bottom;
        public string right;
    }

    public class SetVideoWindowRequest : BaseRequest
    {
        public VideoWindow localWindow;
        public VideoWindow remoteWindow;
    }

    public class SetMediaCapabilitiesRequest : BaseRequest
    {
        public MediaFormat[] mediaFormats;
    }

    public class SessionMediaActionRequest : BaseRequest
    {
        public int connectionId;
        public int conferenceId;
        public MediaAction.TYPE action;
        public MediaType.TYPE[] mediaType;
    }

    public class CreateSessionRequest : BaseRequest
    {
        public string remoteAddress;
        public MediaType.TYPE mediaType;
        public int targetId;
    }

    public class RequestSendVideoKeyFrameRequest : BaseRequest
    {
    }

    public class SendVideoKeyFrameRequest : BaseRequest
    {
    }

    public class GetVideoCameraInfoRequest : BaseRequest
    {
    }
}
