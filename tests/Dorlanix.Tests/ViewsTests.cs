using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Session;

namespace Dorlanix.Tests
{
    public class ViewsTests
    {
        /// <summary>
        /// The call appearance takes each session event's partial data in through Merge: what an
        /// event does not carry stays, -1 drops a stale contact or conference, and a call pickup
        /// offer becomes the picked-up call once its session is created.
        /// </summary>
        [Fact]
        public void ACallAppearanceKeepsWhatAnUpdateLeavesOutAndDropsWhatItClears()
        {
            CallSessionData call = new CallSessionData
            {
                connectionId = 4,
                name = "Carol",
                address = "5550100",
                contactId = 12,
                conferenceId = 3,
                direction = CallDirection.INCOMING,
                isSecureCall = true,
                isPriorityCall = true,
                lineAppearanceOwner = "2001"
            };

            // As a session update sends it: a new name, no contact, no conference, answered
            // elsewhere, security not stated.
            call.Merge(new CallSessionData { connectionId = 4, name = "Carol Smith", remoteSession = true });

            Assert.Equal("Carol Smith", call.name);
            Assert.Equal("5550100", call.address);
            Assert.Equal(-1, call.contactId);
            Assert.Equal(-1, call.conferenceId);
            Assert.True(call.remoteSession);
            Assert.Equal(CallDirection.INCOMING, call.direction);
            Assert.Equal(true, call.isSecureCall);
            Assert.True(call.isPriorityCall);
            Assert.Equal("2001", call.lineAppearanceOwner);

            // A pickup offer has no session yet; the session created for it gives its id and
            // ends the offer.
            CallSessionData pickup = new CallSessionData { featureData = new ASTFeature { fnu = "call-pickup" }, name = "Dave" };
            Assert.True(pickup.IsCallPickup());

            pickup.Merge(new CallSessionData { connectionId = 9, address = "5550111" });

            Assert.False(pickup.IsCallPickup());
            Assert.Equal(9, pickup.connectionId);
            Assert.Equal("Dave", pickup.name);
            Assert.Equal("5550111", pickup.address);
        }
    }
}
