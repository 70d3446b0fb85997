using System;
using System.Runtime.CompilerServices;

using Galdevia.UCA.SparkManager;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// UserControlCallPickupToastViewModel
    /// </summary>
    public class UserControlCallPickupToastViewModel : ViewModelBase
    {
        #region Fields
        private ASTFeature feature;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets Feature
        /// </summary>
        /// <value>
        /// The feature.
        /// </value>
        public ASTFeature Feature
        {
            get
            {
                return this.feature;
            }

            set
            {
                this.feature = value;
                // The displayed properties are all computed from the feature, so a change to it
                // must notify every dependent name; a new computed property needs its own line
                // here.
                this.OnPropertyChanged("LineOwner");
                this.OnPropertyChanged("IsLineOwnerPresent");
                this.OnPropertyChanged("CallingName");
                this.OnPropertyChanged("IsCallingNamePresent");
                this.OnPropertyChanged("CallingNumber");
                this.OnPropertyChanged("IsCallingNumberPresent");
            }
        }      

        /// <summary>
        /// Gets line owner name
        /// </summary>
        public string LineOwner
        {
            get
            {
                // Only the first call-info entry is shown; Update guarantees the list has at least
                // one.
                string calledName = this.feature.callInfoList[0].called_name ?? string.Empty;
                string calledNumber = this.feature.callInfoList[0].called_num ?? string.Empty;
                // Example: name "Ann" and number "" give "Ann " which trims to "Ann"; both empty
                // give an empty string, leaving the label followed by a single space.
                string nameAndNumber = calledName.Trim() + " " + calledNumber.Trim();
                return string.Format("{0} {1}", Utility.GetResourceString("String_LabelCallFor"), nameAndNumber.Trim());
            }
        }

        /// <summary>
        /// Gets a value indicating whether line owner is present.
        /// </summary>
        /// <value>
        ///   <c>true</c> if true; otherwise, <c>false</c>.
        /// </value>
        public bool IsLineOwnerPresent
        {
            get
            {
                // Relies on the exact format above: with no name and no number the result is the
                // label plus one space, so any change to that format must be matched here.
                return !LineOwner.Equals(Utility.GetResourceString("String_LabelCallFor") + " ");
            }
        }

        /// <summary>
        /// Gets calling name
        /// </summary>
        public string CallingName
        {
            get
            {
                string strTemp = this.feature.callInfoList[0].calling_name ?? string.Empty;
                return strTemp.Trim();
            }
        }

        /// <summary>
        /// Gets calling number
        /// </summary>
        public string CallingNumber
        {
            get
            {
                string strTemp = this.feature.callInfoList[0].calling_num ?? string.Empty;
                return strTemp.Trim();
            }
        }

        /// <summary>
        /// Gets a value indicating whether calling name is present.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is calling name present]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCallingNamePresent
        {
            get
            {
                return !string.IsNullOrEmpty(this.CallingName);
            }
        }

        /// <summary>
        /// Gets a value indicating whether calling number presence.
        /// </summary>
        /// <value>
        ///   <c>true</c> if calling number present; otherwise, <c>false</c>.
        /// </value>
        public bool IsCallingNumberPresent
        {
            get
            {
                return !string.IsNullOrEmpty(this.CallingNumber);
            }
        }     
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlCallPickupToastViewModel"/> class.
        /// </summary>
        /// <param name="feature">Call Pickup Object</param>
        public UserControlCallPickupToastViewModel(ASTFeature feature)
        {
            this.Update(feature);
        }
      
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Updates the dispaly with the given  call pick item.
        /// </summary>
        /// <param name="feature">The feature.</param>
        public void Update(ASTFeature feature)
        {
            // Checks run in this order so the toast getters can index the first entry without
            // further null or length checks.
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            if (feature.callInfoList == null)
            {
                throw new ArgumentNullException("feature.callInfoList");
            }

            if (feature.callInfoList.Length == 0)
            {
                throw new ArgumentException("Empty call info list", "feature.callInfoList");
            }

            // Goes through the property so that every bound field is refreshed.
            this.Feature = feature;         
        }
        #endregion
    }
}
