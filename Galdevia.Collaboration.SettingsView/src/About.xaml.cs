namespace Galdevia.Collaboration.SettingsView
{
    #region Using Directives
    using System.Windows.Controls;

    using Galdevia.Collaboration.SettingsView.Interfaces;
    using Galdevia.Collaboration.SettingsView.Models;

    using VALTETIA.Languages;
    #endregion

    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : UserControl, ISettingsItem
    {
        /// <summary>
        /// Get Localized display name
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Read on every get so the title follows the active UI culture.
                return VALTETIA.Languages.Properties.Resources.labelAbout;
            }
        }

        public ISettingsData Data { get; private set; } 
        /// <summary>
        /// Initializes a new instance of the <see cref="About"/> class.
        /// </summary>
        public About()
        {
            this.InitializeComponent();

            // Data and DataContext share one instance, so the settings page saves the object this
            // view displays.
            AboutItem item = new AboutItem();
            this.Data = item;
            this.DataContext = item;
        }
    }
}
