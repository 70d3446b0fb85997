/*
 * Copies a PhoneNumber into a subclass that adds a ring flag with change notification, starting
 * that flag as false.
 */
using dorlanix.Info;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// RingPhoneNumber class
    /// </summary>
    public class RingPhoneNumber : PhoneNumber
    {
        #region private property
        private bool isRingPhoneNumber = false;
        #endregion

        #region public property
        /// <summary>
        /// The setter raises "IsRingPhoneNumber" on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsRingPhoneNumber
        {
            get
            {
                return isRingPhoneNumber;
            }
            set
            {
                isRingPhoneNumber = value;
                OnPropertyChanged("IsRingPhoneNumber");
            }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Values pass through the base setters, so each copy raises its notification. Setting Name
        /// and then Number rebuilds Label twice, and it ends as "name: number".
        /// </summary>
        public RingPhoneNumber(PhoneNumber phoneNumber)
        {
            this.Id = phoneNumber.Id;
            this.IsOtherPhoneSelection = phoneNumber.IsOtherPhoneSelection;
            this.Name = phoneNumber.Name;
            this.Number = phoneNumber.Number;
            // Writes the field directly, so no notification is raised for the initial false.
            this.isRingPhoneNumber = false;
        }
        #endregion
    }
}
