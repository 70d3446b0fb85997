/*
 * Holds a contact's display name, phone number and identifier, taken from a UserAddress, and keeps
 * a derived Label of the form "name: number" in step with them. The Name and Number setters
 * rebuild Label through GenerateLabel and raise change notifications for Label and then for the
 * changed property. Update writes the fields directly, so it refreshes every value without raising
 * any notification. IsOtherPhoneSelection is a separate flag that no other member here reads.
 */
using System;
using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
    public class PhoneNumber : ViewModel.ViewModelBase
    {
        #region private variable

        /// <summary>
        /// Fields start as empty strings, not null, so the setters can call Equals on them right
        /// away.
        /// </summary>
        private string name = string.Empty;
        private string number = string.Empty;
        private string label = string.Empty;
        private string id = string.Empty;
        private bool isOtherPhoneSelection = false;

        #endregion

        #region constructor

        /// <summary>
        /// Rejects a null address, then copies its values through Update, so the fields and Label
        /// are set before any caller can read them.
        /// </summary>
        public PhoneNumber(UserAddress userAddress)
        {
            if (userAddress == null)
            {
                throw new ArgumentNullException("userAddress");
            }

            Update(userAddress);
        }

        public PhoneNumber()
        {
            name = string.Empty;
            number = string.Empty;
            label = string.Empty;
            id = string.Empty;
            isOtherPhoneSelection = false;
        }

        #endregion

        #region public mothed

        /// <summary>
        /// Label is computed after name and number are assigned because GenerateLabel reads those
        /// two fields; reversing the order would build the label from the previous values.
        /// </summary>
        public void Update(UserAddress userAddress)
        {
            if (userAddress == null)
            {
                throw new ArgumentNullException("userAddress");
            }
            name = userAddress.label;
            number = userAddress.addressString;
            label = GenerateLabel();
            id = userAddress.id;
        }

        #endregion

        #region public property

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Assigning the current value does nothing. Label is rebuilt before "Name" is
                // raised, so a listener that reacts to Name already sees the new Label.
                if (!name.Equals(value))
                {
                    name = value;
                    this.Label = GenerateLabel(); // Update the label
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Number
        {
            get
            {
                return number;
            }

            set
            {
                // Same pattern as Name: an unchanged value is ignored, and Label is refreshed
                // before the "Number" notification.
                if (!number.Equals(value))
                {
                    number = value;
                    this.Label = GenerateLabel(); // Update the label
                    OnPropertyChanged("Number");
                }
            }
        }

        public string Label
        {
            get
            {
                return label;
            }

            // The setter is private, so Label changes only as a side effect of Name, Number or
            // Update.
            private set
            {
                if (!label.Equals(value))
                {
                    label = value;
                    OnPropertyChanged("Label");
                }
            }
        }

        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                if (!id.Equals(value))
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public bool IsOtherPhoneSelection
        {
            get
            {
                return isOtherPhoneSelection;
            }

            set
            {
                if (!isOtherPhoneSelection.Equals(value))
                {
                    isOtherPhoneSelection = value;
                    OnPropertyChanged("IsOtherPhoneSelection");
                }
            }
        }

        #endregion



        #region private mothed
        /// <summary>
        /// Prefixes the number with "name: " only when a name is present. For example, name "Home"
        /// and number "555" give "Home: 555", while an empty name gives just "555".
        /// </summary>
        private string GenerateLabel()
        {
            string labelStripped = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                labelStripped += string.Format("{0}: ", name);
            }
            labelStripped += number;
            return labelStripped;
        }


        #endregion
    }
}
