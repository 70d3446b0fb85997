using System;
using System.Collections.Generic;
using Galdevia.UCA.PresenceNotificationService.Contract.Enums;
using Galdevia.UCA.PresenceNotificationService.Contract.Events;

namespace Galdevia.UCA.PresenceNotificationService.Contract.Interfaces
{
    /// <summary>
    /// The program that owns the presence notification service (the softphone client).
    /// </summary>
    public interface IPresenceController
    {
    }

    /// <summary>
    /// The presence source: takes subscriptions for addresses and reports their presence.
    /// </summary>
    public interface IPresenceSubscription
    {
        event EventHandler<UserPresenceEventArgs> UserPresenceUpdated;

        void Subscribe(List<string> imAddresses);

        void Unsubscribe(List<string> imAddresses);
    }

    /// <summary>
    /// Presence of one communication channel.
    /// </summary>
    public interface IChannelPresence
    {
        CommunicationChannel Channel { get; set; }

        ChannelPresenceState State { get; set; }

        string Contact { get; set; }

        string Message { get; set; }
    }

    public interface INotificationService
    {
        void Start();

        void Stop();
    }
}
