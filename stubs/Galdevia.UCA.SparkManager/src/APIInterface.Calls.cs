// Engine stand-in (Galdevia.UCA.SparkManager.APIInterface): the two legs of a call the user makes
// to a station of its own (the user's own number, or a station whose ringing call the user picks
// up), calls denied or dropped from a conference, and the search directory as the settings give it.
using System.Collections.Generic;

namespace Galdevia.UCA.SparkManager
{
    public partial class APIInterface
    {
        /// <summary>
        /// Each leg of a call between two of the user's own calls, to the other leg.
        /// </summary>
        private readonly Dictionary<int, int> pairedLegs = new Dictionary<int, int>();

        /// <summary>
        /// The call the user's call reaches at the user's own station, joined to it.
        /// </summary>
        private CallSessionInformation AnsweringLeg(CallSessionInformation caller)
        {
            lock (stateLock)
            {
                CallSessionInformation answering = new CallSessionInformation
                {
                    connectionId = nextId++,
                    conferenceId = -1,
                    mediaType = caller.mediaType,
                    outgoing = false,
                    remoteAddress = account,
                    remoteUserName = account
                };
                sessions[answering.connectionId] = answering;
                pairedLegs[caller.connectionId] = answering.connectionId;
                pairedLegs[answering.connectionId] = caller.connectionId;
                return answering;
            }
        }

        /// <summary>
        /// Answering one leg connects the other.
        /// </summary>
        private void EstablishOtherLeg(int connectionId)
        {
            int other;
            lock (stateLock)
            {
                if (!pairedLegs.TryGetValue(connectionId, out other) || !sessions.ContainsKey(other))
                {
                    return;
                }
            }
            Post(new EstablishedEvent { connectionId = other, conferenceId = -1 });
        }

        /// <summary>
        /// The call is no member of any conference; called under the state lock.
        /// </summary>
        private void LeaveConferences(int connectionId)
        {
            foreach (List<int> members in conferences.Values)
            {
                members.Remove(connectionId);
            }
        }

        /// <summary>
        /// A call that ended leaves its conference, stops ringing where it rang, and its other
        /// leg, if it has one, ends with it (unanswered, if it was still ringing).
        /// </summary>
        private void EndOtherLeg(int connectionId)
        {
            int other;
            bool ended;
            lock (stateLock)
            {
                LeaveConferences(connectionId);
                ended = pairedLegs.TryGetValue(connectionId, out other) && sessions.Remove(other);
                pairedLegs.Remove(connectionId);
                pairedLegs.Remove(other);
                if (ended)
                {
                    LeaveConferences(other);
                }
            }
            StopRingingAtStation(connectionId);
            if (ended)
            {
                Post(new SessionEndedEvent { connectionId = other });
                StopRinging(other, false);
            }
        }

        /// <summary>
        /// A ringing call denied as busy is rejected and ends; denied with 0, as the call pop-up's
        /// Ignore does, it is reported denied and goes on ringing.
        /// </summary>
        private void DenySession(int connectionId, int denyType)
        {
            bool known = HasSession(connectionId);
            Post(new DenySessionResponse { statusCode = known ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER });
            if (!known)
            {
                return;
            }
            if (denyType == 0)
            {
                Post(new SessionDeniedEvent { connectionId = connectionId, denialCode = denyType });
                return;
            }
            RemoveSession(connectionId);
            Post(new SessionEndedEvent { connectionId = connectionId });
            EndOtherLeg(connectionId);
            StopRinging(connectionId, false);
        }

        /// <summary>
        /// The conference's participants are its calls, known by their connection ids; with no id
        /// given, the call added last is dropped. The dropped call ends.
        /// </summary>
        private void DropParticipant(int conferenceId, string participantId)
        {
            int dropped = -1;
            lock (stateLock)
            {
                List<int> members;
                int id;
                if (conferences.TryGetValue(conferenceId, out members) && members.Count > 0)
                {
                    dropped = string.IsNullOrEmpty(participantId) ? members[members.Count - 1]
                        : int.TryParse(participantId, out id) && members.Contains(id) ? id : -1;
                }
                if (dropped >= 0)
                {
                    members.Remove(dropped);
                    sessions.Remove(dropped);
                }
            }
            Post(new DropParticipantResponse { statusCode = dropped >= 0 ? ReturnCode.SUCCESS : ReturnCode.INVALID_PARAMETER, reason = participantId });
            if (dropped >= 0)
            {
                Post(new SessionEndedEvent { connectionId = dropped });
                Post(new ConferenceUpdatedEvent { conference = new BridgeConference { bridgeConferenceId = conferenceId.ToString() } });
                EndOtherLeg(dropped);
            }
        }

        /// <summary>
        /// The directory searched until the client sets one: the public (LDAP) directory when the
        /// settings turn it on, else the local contacts, bound simply, with the settings' attribute
        /// for the contacts' messaging handle.
        /// </summary>
        private static SearchDirectory DirectoryFromSettings()
        {
            Configuration settings = Configuration.Instance;
            return new SearchDirectory
            {
                type = settings.GaldeviaSearchDirectory ? DirectoryType.LDAP : DirectoryType.LOCAL,
                bindOption = BindOption.UNDEFINED,
                address = string.Empty,
                searchRoot = string.Empty,
                userName = string.Empty,
                userPassword = string.Empty,
                imHandleAttributeName = settings.CustomFieldForLdap
            };
        }
    }
}
