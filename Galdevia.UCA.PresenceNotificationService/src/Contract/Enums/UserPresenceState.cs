namespace Galdevia.UCA.PresenceNotificationService.Contract.Enums
{
    /// <summary>
    /// Overall presence of a user as published to presence subscribers.
    /// </summary>
    public enum UserPresenceState
    {
        Unknown,
        Available,
        Away,
        Busy,
        DoNotDisturb,
        Event,
        Holding,
        IdleWhileUnavailable,
        InACall,
        InAMeeting,
        InMeeting,
        Meeting,
        OffWork,
        OnCall,
        OutToLunch,
        Ringing,
        Traveler,
        WatchingMeeting,
        WatchingMyVideo
    }

    /// <summary>
    /// State of one communication channel of a user.
    /// </summary>
    public enum ChannelPresenceState
    {
        Unknown,
        Active,
        Busy,
        DND,
        Holding,
        Idle,
        InAMeeting,
        Unavailable
    }

    /// <summary>
    /// The channels a user's presence is reported on.
    /// </summary>
    public enum CommunicationChannel
    {
        Available,
        InstantMessaging,
        IPOutlook,
        OneXAgent,
        OneXCommunicator,
        OneXPortal,
        TwoWayVideo,
        Voice
    }
}
