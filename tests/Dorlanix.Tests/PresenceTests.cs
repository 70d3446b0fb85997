/*
 * Tests the shared client's presence manager. The user's own availability and note come back
 * through SelfPresenceUpdated. A subscribed contact's presence arrives through PresenceUpdated and
 * is then indexed by its user id. A voice channel marked available translates to Active. The two
 * event tests wait at most five seconds for each event through ClientSession.Next, so a missing
 * event fails the test rather than hanging it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

using Galdevia.UCA.PresenceNotificationService.Contract.Enums;
using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Info.Presence;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class PresenceTests
    {
        private readonly ClientSession client;

        public PresenceTests(ClientSession client)
        {
            this.client = client;
            // LogIn drains stale engine messages and logs in as 3001 only when not already logged
            // in, so these tests run logged in whatever ran before them.
            client.LogIn();
        }

        [Fact]
        public void TheUsersPublishedAvailabilityAndNoteComeBackAsTheirOwnPresence()
        {
            BlockingCollection<SelfPresenceUpdatedEventArgs> own = new BlockingCollection<SelfPresenceUpdatedEventArgs>();
            client.Presence.SelfPresenceUpdated += (sender, e) => own.Add(e);

            client.Presence.PublishAvailability(AvailabilityState.DoNotDisturb);
            SelfPresenceUpdatedEventArgs busy = ClientSession.Next(own);
            Assert.Equal(AvailabilityState.DoNotDisturb, busy.Presence.Availability);
            // An availability the user picks explicitly is expected back with IsCalculated false.
            Assert.False(busy.IsCalculated);

            client.Presence.PublishNote("back at three");
            SelfPresenceUpdatedEventArgs noted = ClientSession.Next(own);
            Assert.Equal("back at three", noted.Presence.Note);
            // Publishing a note leaves the availability published just before it in place.
            Assert.Equal(AvailabilityState.DoNotDisturb, noted.Presence.Availability);

            client.Presence.PublishAvailability(AvailabilityState.AutoManage);
            SelfPresenceUpdatedEventArgs automatic = ClientSession.Next(own);
            // AutoManage is not echoed as itself; it comes back flagged as calculated, resolved to
            // Available in this session.
            Assert.True(automatic.IsCalculated);
            Assert.Equal(AvailabilityState.Available, automatic.Presence.Availability);
        }

        [Fact]
        public void ASubscribedContactsPresenceReachesThePresenceManager()
        {
            BlockingCollection<PresenceUpdatedEventArgs> updates = new BlockingCollection<PresenceUpdatedEventArgs>();
            client.Presence.PresenceUpdated += (sender, e) => updates.Add(e);

            // The address is mixed-case and the id lower-case; the update and the indexer below
            // are keyed by the id.
            client.Presence.Subscribe("sip:Bob@Example.com", "bob@example.com", new List<PresenceSubscriptionType> { PresenceSubscriptionType.PermanentIndividual });
            PresenceUpdatedEventArgs bob = ClientSession.Next(updates);
            Assert.Equal("bob@example.com", bob.UserId);
            Assert.Equal(AvailabilityState.Offline, bob.Presence.Availability);
            // Assert.Same checks that the event hands over the very object the manager holds, not
            // a copy with equal values.
            Assert.Same(bob.Presence, client.Presence["bob@example.com"]);

            // The user's own address, subscribed as a contact, shows what the user published.
            client.Presence.PublishAvailability(AvailabilityState.Away);
            client.Presence.Subscribe("3001@example.com", "3001@example.com", new List<PresenceSubscriptionType> { PresenceSubscriptionType.PermanentIndividual });
            PresenceUpdatedEventArgs self;
            // Updates for other users, such as further ones for bob, can arrive first and are
            // skipped until one for 3001 comes.
            do
            {
                self = ClientSession.Next(updates);
            }
            while (self.UserId != "3001@example.com");
            Assert.Equal(AvailabilityState.Away, self.Presence.Availability);
        }

        [Fact]
        public void AnAvailableContactsChannelIsReportedActive()
        {
            var channel = new PresenceElement { channel = PresenceChannel.TYPE.VOICE, state = PresenceState.TYPE.AVAILABLE };

            // Translate takes an array of engine presence elements; only the first entry of its
            // result is checked.
            Assert.Equal(ChannelPresenceState.Active, ChannelPresenceTranslator.Translate(new[] { channel })[0].State);
        }
    }
}
