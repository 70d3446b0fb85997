/*
 * Keeps the user's own availability in step between the presence manager and a settings view. The
 * constructor subscribes to the manager's self-presence event, and its handler copies the reported
 * availability and calculated flag into properties the view binds to. The command works the other
 * way: it parses a state name from the view, stores it and publishes it through the manager.
 * Availability raises a change notification on each set, but IsCalculated does not.
 */
namespace dorlanix.ViewModel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using dorlanix.Info;
    using dorlanix.Info.Presence;

    /// <summary>
    /// User Control Presence Settings View Model class
    /// </summary>
    public class UserControlPresenceSettingsViewModel : ViewModelBase
    {
        #region Fields

        private AvailabilityState availability;
        private ICommand setAvailabilityCommand;

        private readonly IPresenceManager presenceManager;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Presence Settings View Model class
        /// </summary>
        /// <param Name="presenceManager">Presence Manager Object</param>
        public UserControlPresenceSettingsViewModel(IPresenceManager presenceManager)
        {
            if (presenceManager == null)
            {
                throw new ArgumentNullException("presenceManager");
            }

            this.presenceManager = presenceManager;
            // Updates arrive only after this subscription, so Availability keeps its default value
            // until the first event or command.
            this.presenceManager.SelfPresenceUpdated += new EventHandler<SelfPresenceUpdatedEventArgs>(this.PresenceManager_OwnPresenceUpdated);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets Availability value
        /// </summary>
        public AvailabilityState Availability
        {
            get
            {
                return this.availability;
            }

            set
            {
                this.availability = value;
                this.OnPropertyChanged("Availability");
            }
        }

        /// <summary>
        /// Gets a value indicating whether calculated is true or false
        /// </summary>
        public bool IsCalculated { get; private set; }

        /// <summary>
        /// Gets Set the Availability
        /// </summary>
        public ICommand SetAvailabilityCommand
        {
            get
            {
                // The command is built on first access and then cached, so every binding shares
                // one instance; its can-execute delegate always returns true.
                return this.setAvailabilityCommand ?? (this.setAvailabilityCommand = new RelayCommand(x => true,
                                                                                                      x =>
                                                                                                          {
                                                                                                              string stateString = x as string;
                                                                                                              AvailabilityState state;
                                                                               // Only strings that parse to a member other than
                                                                               // Offline or Unknown are acted on. For example,
                                                                               // "Offline", null or an unrecognized name does
                                                                               // nothing.
                                                                               if (Enum.TryParse(stateString, out state) && state != AvailabilityState.Offline
                                                                                  && state != AvailabilityState.Unknown)
                                    {
                                        // The flag is cleared before Availability is set, so
                                        // listeners reacting to the Availability notification
                                        // already see the value as user-chosen.
                                        this.IsCalculated = false;
                                        this.Availability = state;
                                        this.presenceManager.PublishAvailability(this.Availability);
                                    }
                                                                                                          }));
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Utility method to update all the presence updates
        /// </summary>
        /// <param name="sender">Object of the Sender</param>
        /// <param name="e">Event</param>
        private void PresenceManager_OwnPresenceUpdated(object sender, SelfPresenceUpdatedEventArgs e)
        {
            // The flag is copied before Availability for the same reason: listeners on
            // Availability's notification read a matching IsCalculated.
            this.IsCalculated = e.IsCalculated;
            this.Availability = e.Presence.Availability;
        }
        #endregion Methods
    }
}
