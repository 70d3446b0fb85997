/*
 * Tests of the launch pad's call actions on the logged-in client: dialling rules shown before a
 * confirmed call, the transfer of an answered call, and conferences being created, joined, merged
 * into and ended. The helpers place a call as a CallSessionData in no conference (-1), make a
 * conference from two calls and move both into it, and merge the engine's next session update into
 * a call. Each step waits with Expect, which skips other message types, so the order of
 * expectations follows the order in which the engine reports.
 */
using System.Linq;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix;
using dorlanix.Session;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class CallTests
    {
        private readonly ClientSession client;

        public CallTests(ClientSession client)
        {
            this.client = client;
            client.LogIn();
        }

        [Fact]
        public void ADialStringIsShownWithTheDialingRulesBeforeItIsCalled()
        {
            // Configuration.Instance is shared across the collection, so these dialling settings
            // remain for later tests; only the confirmation flag is reset in finally.
            Configuration settings = Configuration.Instance;
            settings.EnableDialingRules = 1;
            settings.DialPlanOutsideLineAccessCode = "9";
            settings.DialPlanCountryCode = "1";
            settings.DialPlanAreaCode = "303";
            settings.DialPlanLongDistanceAccessCode = "1";
            settings.DialPlanNationalPhoneNumbLengthList = "10";
            settings.DialPlanExtensionLengthList = "4";
            settings.ConfirmDialStringEnabled = true;
            try
            {
                // With confirmation on, the launch pad asks the engine for the number to confirm.
                WindowLaunchPad.MakeCall("(720) 555-0147", false, "Carol");
                ApplyDialingRulesResponse rules = client.Expect<ApplyDialingRulesResponse>();
                // The formatted number is the outside line code 9, then 1, then the ten dialled
                // digits 7205550147.
                Assert.Equal("917205550147", rules.formattedNumber);
                Assert.Equal("Carol", rules.displayName);

                // The confirmed number is placed as given.
                client.Engine.CreateAudioSession(rules.formattedNumber, new CreateSessionParameters { applyDialingRules = false, remoteUserDisplayName = rules.displayName });
                SessionCreatedEvent call = client.Expect<SessionCreatedEvent>();
                Assert.Equal("917205550147", call.remoteAddress);
                client.Expect<EstablishedEvent>();
                client.Engine.RequestEndSession(call.connectionId);
                client.Expect<SessionEndedEvent>();
            }
            finally
            {
                settings.ConfirmDialStringEnabled = false;
            }
        }

        [Fact]
        public void AnAnsweredCallIsTransferredAndThreeCallsAreConferenced()
        {
            // A call to the user's own extension rings back; it is answered.
            client.Engine.CreateAudioSession("3001", new CreateSessionParameters());
            // Calling the logged-in extension produces an incoming session, which is accepted with
            // its own connection, target and media values.
            IncomingSessionEvent ringing = client.Expect<IncomingSessionEvent>();
            client.Engine.RequestAcceptSession(ringing.connectionId, ringing.targetId, ringing.mediaType);
            Assert.Equal(ringing.connectionId, client.Expect<EstablishedEvent>().connectionId);

            // -1 marks a call in no conference, the same value Place and TakeUpdate use.
            CallSessionData answered = new CallSessionData { connectionId = ringing.connectionId, conferenceId = -1 };
            CallSessionData other = Place("5550110");
            WindowLaunchPad.Transfer(answered, other);
            // A successful transfer ends both legs, the answered call first and then the other.
            Assert.Equal(ReturnCode.SUCCESS, client.Expect<TransferSessionResponse>().statusCode);
            Assert.Equal(answered.connectionId, client.Expect<SessionEndedEvent>().connectionId);
            Assert.Equal(other.connectionId, client.Expect<SessionEndedEvent>().connectionId);

            // Two calls make a new conference, and a third joins the conference of a call in it.
            CallSessionData first = Place("5550101");
            CallSessionData second = Place("5550102");
            // NewConference returns the id from ConferenceCreatedEvent and merges each call's
            // update, so second.conferenceId now holds that id.
            int conferenceId = NewConference(first, second);
            Assert.Equal(conferenceId, second.conferenceId);

            CallSessionData third = Place("5550103");
            // Because second is already in a conference, third is moved into that conference: only
            // a move response and an update are expected here, with no ConferenceCreatedEvent.
            WindowLaunchPad.Conference(third, second);
            Assert.Equal(ReturnCode.SUCCESS, client.Expect<MoveSessionToConferenceResponse>().statusCode);
            TakeUpdate(third);
            // The bridge id is the conference id written as a string.
            Assert.Equal(conferenceId.ToString(), client.Expect<ConferenceUpdatedEvent>().conference.bridgeConferenceId);

            // End on a call in the conference ends the conference, every call in it.
            Assert.Equal(conferenceId, third.conferenceId);
            client.Engine.RequestEndConference(third.conferenceId);
            Assert.Equal(ReturnCode.SUCCESS, client.Expect<EndConferenceResponse>().statusCode);
            // The three end events can come in any order, so the ids are sorted; the comparison
            // holds only if connection ids rise in the order the calls were placed.
            int[] ended = { client.Expect<SessionEndedEvent>().connectionId, client.Expect<SessionEndedEvent>().connectionId, client.Expect<SessionEndedEvent>().connectionId };
            Assert.Equal(new[] { first.connectionId, second.connectionId, third.connectionId }, ended.OrderBy(id => id));
            Assert.Equal(conferenceId.ToString(), client.Expect<ConferenceEndedEvent>().conference.bridgeConferenceId);
        }

        [Fact]
        public void ACallMovedFromOneConferenceToAnotherIsEndedOnceWithTheSecond()
        {
            CallSessionData moved = Place("5550111");
            CallSessionData left = Place("5550112");
            int first = NewConference(moved, left);
            CallSessionData target = Place("5550113");
            CallSessionData other = Place("5550114");
            int second = NewConference(target, other);

            // The call in the first conference is merged into the second, twice.
            for (int i = 0; i < 2; i++)
            {
                WindowLaunchPad.Conference(moved, target);
                Assert.Equal(ReturnCode.SUCCESS, client.Expect<MoveSessionToConferenceResponse>().statusCode);
                TakeUpdate(moved);
            }
            Assert.Equal(second, moved.conferenceId);

            // Ending the first conference ends only the call left in it.
            client.Engine.RequestEndConference(first);
            Assert.Equal(left.connectionId, client.Expect<SessionEndedEvent>().connectionId);
            Assert.Equal(first.ToString(), client.Expect<ConferenceEndedEvent>().conference.bridgeConferenceId);
            client.Engine.RequestEndConference(second);
            // Here the three end events come before ConferenceEndedEvent and are sorted as in the
            // test above.
            int[] ended = { client.Expect<SessionEndedEvent>().connectionId, client.Expect<SessionEndedEvent>().connectionId, client.Expect<SessionEndedEvent>().connectionId };
            Assert.Equal(second.ToString(), client.Expect<ConferenceEndedEvent>().conference.bridgeConferenceId);
            Assert.Equal(new[] { moved.connectionId, target.connectionId, other.connectionId }, ended.OrderBy(id => id));
        }

        /// <summary>
        /// Two calls make a new conference, which the launch pad moves them into once it is
        /// created; each is then reported in it.
        /// </summary>
        private int NewConference(CallSessionData source, CallSessionData target)
        {
            // Each move below is answered by a response and then by a session update for that
            // call, in that order.
            WindowLaunchPad.Conference(source, target);
            int conferenceId = client.Expect<ConferenceCreatedEvent>().conferenceId;
            foreach (CallSessionData call in new[] { source, target })
            {
                client.Engine.RequestMovingSessionToConference(call.connectionId, conferenceId);
                Assert.Equal(ReturnCode.SUCCESS, client.Expect<MoveSessionToConferenceResponse>().statusCode);
                TakeUpdate(call);
            }
            return conferenceId;
        }

        /// <summary>
        /// The engine's next session update, taken into the call as the launch pad takes it into
        /// the call's appearance.
        /// </summary>
        private void TakeUpdate(CallSessionData call)
        {
            SessionUpdatedEvent update = client.Expect<SessionUpdatedEvent>();
            // An update for another connection fails here, which keeps every caller's events in
            // step with its calls.
            Assert.Equal(call.connectionId, update.connectionId);
            // The record holds name, address and conference from the update; a missing conference
            // id is stored as -1, the same value Place gives a call in no conference.
            call.Merge(new CallSessionData
            {
                connectionId = update.connectionId,
                name = update.remoteUserName,
                address = update.remoteAddress,
                conferenceId = update.conferenceIdSpecified ? update.conferenceId : -1
            });
        }

        private CallSessionData Place(string number)
        {
            client.Engine.CreateAudioSession(number, new CreateSessionParameters());
            SessionCreatedEvent created = client.Expect<SessionCreatedEvent>();
            client.Expect<EstablishedEvent>();
            // lineAppearanceId comes only from the creation event, because the records TakeUpdate
            // builds never set it.
            return new CallSessionData { connectionId = created.connectionId, conferenceId = -1, lineAppearanceId = created.lineAppearanceId };
        }
    }
}
