namespace dorlanix.Info.Presence
{
    /// <summary>
    /// The availability a person shows; AutoManage leaves it to the engine.
    /// </summary>
    public enum AvailabilityState
    {
        Unknown = -1,
        Updating,
        Available,
        Busy,
        Unavailable,
        OutOfOffice,
        Offline,
        AutoManage,
        Away,
        DoNotDisturb,
        OnPhoneCall,
        SignedOut,
        Free
    }

    /// <summary>
    /// How the presence of an address is subscribed to, from none to a buddy-list subscription.
    /// </summary>
    public enum PresenceSubscriptionType
    {
        None,
        Buddy,
        AdhocPolling,
        AdhocFadeAway,
        DynamicResourceList,
        PermanentIndividual
    }
}
