/*
 * Observable list of bridge conference participants, so bound views see additions and removals.
 */
using System.Collections.ObjectModel;

namespace dorlanix.Info
{
	public class BridgeConferenceParticipants : ObservableCollection<BridgeConferenceParticipant>
	{
	}
}
