/*
 * Maps the presence states of the SparkManager side onto the UserPresenceState values used by the
 * presence notification contract. A single switch picks one target value per source state. Several
 * source states share a target, and any value not listed ends up as Unknown.
 */
using Galdevia.UCA.SparkManager;

namespace dorlanix.Info.Presence
{
    public class PresenceStateTranslator
    {

        static public Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState Translate(PresenceState.TYPE state)
        {

            Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState st;

            switch (state)
            {
                // Only AVAILABLE, EVENT, ON_CONTACT and MEETING have a single source state each.
                // CHILLING also maps to Event further down, so Event has two sources in total.
                case PresenceState.TYPE.AVAILABLE:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.Available;
                    break;
                case PresenceState.TYPE.EVENT:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.Event;
                    break;
                case PresenceState.TYPE.ON_CONTACT:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.OnCall;
                    break;
                case PresenceState.TYPE.MEETING:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.InMeeting;
                    break;
                // Stacked case labels share one assignment, so for example both OUT_TO_LUNCH and
                // OTHER produce OutToLunch.
                case PresenceState.TYPE.OUT_TO_LUNCH:
                case PresenceState.TYPE.OTHER:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.OutToLunch;
                    break;
                case PresenceState.TYPE.TRAVELER:
                case PresenceState.TYPE.HOME_OFFICE:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.Traveler;
                    break;
                case PresenceState.TYPE.ON_ANOTHER_CALL:
                case PresenceState.TYPE.GOOD_MORNING:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.Meeting;
                    break;
                case PresenceState.TYPE.WORKING_REMOTELY:
                case PresenceState.TYPE.IN_A_CONFERENCE:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.Busy;
                    break;
                case PresenceState.TYPE.PRESENTING:
                case PresenceState.TYPE.NOT_REACHABLE:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.DoNotDisturb;
                    break;
                case PresenceState.TYPE.CHILLING:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.Event;
                    break;
                // AWAY, UNKNOWN and every value not named above, including values added to the
                // enum later, all fall to Unknown.
                case PresenceState.TYPE.AWAY:
                case PresenceState.TYPE.UNKNOWN:
                default:
                    st = Galdevia.UCA.PresenceNotificationService.Contract.Enums.UserPresenceState.Unknown;
                    break;
            }

            return st;
        }
    }
}
