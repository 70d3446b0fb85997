namespace Galdevia.Collaboration.SettingsView
{
    #region Using Directives
    using System.Windows.Controls;

    using Galdevia.Collaboration.SettingsView.Models;
    using Galdevia.Collaboration.SettingsView.Interfaces;

    using VALTETIA.Languages;
    #endregion

    /// <summary>
    /// Interaction logic for Conference.xaml
    /// </summary>
    public partial class Conference : UserControl, ISettingsItem
    {
        #region  Properties
        /// <summary>
        /// Get Localized display name
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Read on every get so the page name follows the active UI culture.
                return VALTETIA.Languages.Properties.Resources.labelConferenceConfiguration;
            }
        }

        /// <summary>
        /// Data for conference settings
        /// </summary>
        public ISettingsData Data { get; private set; }    
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Conference"/> class.
        /// </summary>
        public Conference()
        {
            this.InitializeComponent();
            // The item loads the bridge list while it is constructed, before the view is shown;
            // Data and DataContext share that instance.
            ConferenceItem item = new ConferenceItem();
            this.Data = item;
            this.DataContext = item;
        }

    }
}
