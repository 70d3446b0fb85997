/*
 * Keeps the participant list of one loaded conference, known by the engine's numeric id and its
 * bridge id string. LoadConference and EndAllConferences set and reset that pair. IsLoaded checks
 * every participant event against it, so events of other conferences are dropped; Find then
 * matches the participant by id. The list is bound to the items control once, so its changes show
 * there. When the panel loads and unloads, its size and docking state are read from and written to
 * the user configuration.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using dorlanix.Config;
using dorlanix.Info;
using EngineConference = Galdevia.UCA.SparkManager.BridgeConference;
using EngineParticipant = Galdevia.UCA.SparkManager.BridgeConferenceParticipant;

namespace dorlanix
{
    /// <summary>
    /// Dockable panel of the bridge conference the user is in: its participants, with their mute,
    /// hold and drop controls. The main window feeds it the engine's conference events.
    /// </summary>
    public partial class UserControlBridgeConference : UserControl
    {
        /// <summary>
        /// Used only on unload, to find the dock content holding this panel and save its shown
        /// state, float location and position.
        /// </summary>
        private Docking.DockManager dockManager;

        /// <summary>
        /// The same instance for the control's whole life, cleared rather than replaced, so the
        /// binding set in the constructor stays valid.
        /// </summary>
        private readonly BridgeConferenceParticipants participants = new BridgeConferenceParticipants();

        /// <summary>
        /// The engine's id of the loaded conference, -1 while none is.
        /// </summary>
        private int conferenceId = -1;
        /// <summary>
        /// Compared with the bridge id each participant event carries; empty while no conference is
        /// loaded.
        /// </summary>
        private string bridgeConferenceId = "";

        public UserControlBridgeConference(Docking.DockManager dockManager)
        {
            InitializeComponent();
            this.dockManager = dockManager;
            ItemsControlParticipants.ItemsSource = participants;
        }

        public BridgeConferenceParticipants Participants
        {
            get { return participants; }
        }

        /// <summary>
        /// Starts showing a conference: the participants of any earlier one are dropped.
        /// </summary>
        public void LoadConference(EngineConference conference, int conferenceId)
        {
            participants.Clear();
            this.conferenceId = conferenceId;
            bridgeConferenceId = conference.bridgeConferenceId;
        }

        public void UpdateConference(EngineConference conference)
        {
            // An update for another conference, or one arriving while none is loaded, is ignored.
            if (conference != null && IsLoaded(conference.bridgeConferenceId))
            {
                bridgeConferenceId = conference.bridgeConferenceId;
            }
        }

        public void EndConference(EngineConference conference)
        {
            // Only the end of the loaded conference clears the panel; ends for others leave it as
            // it is.
            if (conference != null && IsLoaded(conference.bridgeConferenceId))
            {
                EndAllConferences();
            }
        }

        public void EndAllConferences()
        {
            // Resets to the values IsLoaded treats as nothing loaded, so participant events are
            // dropped until the next LoadConference.
            participants.Clear();
            conferenceId = -1;
            bridgeConferenceId = "";
        }

        /// <summary>
        /// A participant of another conference, or one already listed, is not added; a listed one
        /// is updated instead.
        /// </summary>
        public void AddParticipant(EngineParticipant participant)
        {
            if (participant == null || !IsLoaded(participant.bridgeConferenceId))
            {
                return;
            }

            BridgeConferenceParticipant listed = Find(participant.participantId);
            if (listed != null)
            {
                listed.Update(participant);
                return;
            }

            BridgeConferenceParticipant added = new BridgeConferenceParticipant(participant);
            // Copied at add time; LoadConference clears the list first, so no entry keeps the id
            // of an earlier conference.
            added.ConferenceId = conferenceId;
            participants.Add(added);
        }

        /// <summary>
        /// Only listed participants are updated.
        /// </summary>
        public void UpdateParticipant(EngineParticipant participant)
        {
            // A participant not yet listed is dropped here, not added; only AddParticipant lists
            // new ones.
            if (participant == null || !IsLoaded(participant.bridgeConferenceId))
            {
                return;
            }

            BridgeConferenceParticipant listed = Find(participant.participantId);
            if (listed != null)
            {
                listed.Update(participant);
            }
        }

        public void RemoveParticipant(string bridgeConferenceId, string participantId)
        {
            if (!IsLoaded(bridgeConferenceId))
            {
                return;
            }

            // An id that is not listed leaves the list unchanged.
            BridgeConferenceParticipant listed = Find(participantId);
            if (listed != null)
            {
                participants.Remove(listed);
            }
        }

        private bool IsLoaded(string id)
        {
            // Example: after EndAllConferences the pair is -1 and "", so an event whose id is also
            // "" still fails on the -1 check. A null id never equals "" either.
            return conferenceId != -1 && String.Equals(id, bridgeConferenceId);
        }

        private BridgeConferenceParticipant Find(string participantId)
        {
            // Takes the first entry whose Id equals the given string by value.
            return participants.FirstOrDefault(p => p.Id == participantId);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Restore the participant list size from last run.
            if (UserConfigManager.Conferencing.ParticipantsListSize_height > 0)
            {
                Resizer.Height = UserConfigManager.Conferencing.ParticipantsListSize_height;
            }
            if (UserConfigManager.Conferencing.ParticipantsListSize_width > 0)
            {
                Resizer.Width = UserConfigManager.Conferencing.ParticipantsListSize_width;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Save panel size, visibility and position for next run.
            UserConfigManager.Conferencing.ParticipantsListSize_height = Resizer.Height;
            UserConfigManager.Conferencing.ParticipantsListSize_width = Resizer.Width;

            // When no dock content holds the panel, the size is still saved, but its visibility
            // and position are not.
            Docking.DockContent content = dockManager.GetContent(this);
            if (content != null)
            {
                UserConfigManager.Conferencing.Visible = content.IsShown;
                UserConfigManager.Conferencing.FloatLocation_x = content.FloatLocation.X;
                UserConfigManager.Conferencing.FloatLocation_y = content.FloatLocation.Y;
                UserConfigManager.ConfDockPosition = content.Position;
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // The panel does not close itself: it asks the launch pad to hide the bridge
            // conference window.
            WindowLaunchPad.GetInstance().ShowBridgeConferenceWindow(false);
        }
    }
}
