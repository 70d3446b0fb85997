/*
 * Keeps the user's current location mode in sync with their own presence and lets the view change
 * it. The constructor subscribes to SelfPresenceUpdated, so presence updates overwrite Location.
 * SetLocationCommand takes a mode name, maps it to a LocationMode.TYPE, sets Location and
 * publishes it through the same presence manager. A published change can come back through the
 * presence event, and the equality check in Location then keeps it from raising a second
 * notification.
 */
using System;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using dorlanix.Info.Presence;
using System.Windows.Input;
namespace dorlanix.ViewModel
{
    public class UserControlModeSettingsViewModel : ViewModelBase
    {
        private Galdevia.UCA.SparkManager.LocationMode.TYPE location;
        private ICommand setLocationCommand;
        private readonly IPresenceManager presenceManager;
        
        public UserControlModeSettingsViewModel(IPresenceManager presenceManager)
        {
            if (presenceManager == null)
                throw new ArgumentNullException("presenceManager");

            this.presenceManager = presenceManager;
            this.presenceManager.SelfPresenceUpdated
                += new EventHandler<SelfPresenceUpdatedEventArgs>(PresenceManager_OwnPresenceUpdated);
        }

        #region Properties


        /// <summary>
        /// Notifies only on an actual change, so setting the same value again raises no event.
        /// </summary>
        public LocationMode.TYPE Location { get { return this.location;} set {if (this.location != value){this.location = value; this.OnPropertyChanged("Location"); } } }

        public ICommand SetLocationCommand
        {
            get
            {
                // Built on first access and cached; its can-execute delegate always returns true.
                return this.setLocationCommand ?? (this.setLocationCommand = new RelayCommand(x => true, x => 
                {
                    // The command parameter must be a string holding a mode name; a non-string,
                    // null or whitespace parameter does nothing.
                    var location = x as string;
                    if (!string.IsNullOrWhiteSpace(location))
                    {
                        LocationMode.TYPE locationMode = LocationMode.GetTypeFromName(location);
                        // ALERT and ONTHEPHONE cannot be chosen through this command, although a
                        // presence update can still set them through the event handler below.
                        if (locationMode != LocationMode.TYPE.ALERT && locationMode != LocationMode.TYPE.ONTHEPHONE)
                        {
                            this.Location = locationMode;
                            // Publishes only after the local value is set.
                            this.presenceManager.PublishLocation(this.Location);
                        }
                    }
                }
                ));
            }
        }


        #endregion


        private void PresenceManager_OwnPresenceUpdated(object sender, SelfPresenceUpdatedEventArgs e)
        {
            // Takes the location from the reported presence without comparing it to the previous
            // value; Location itself suppresses duplicates.
            this.Location = e.Presence.Location;
        }

       
    }
}
