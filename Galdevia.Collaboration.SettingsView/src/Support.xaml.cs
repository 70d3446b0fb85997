namespace Galdevia.Collaboration.SettingsView
{
    #region Using Directives
    using System.Windows.Controls;

    using Galdevia.Collaboration.SettingsView.Models;
    using Galdevia.Collaboration.SettingsView.Interfaces;

    using VALTETIA.Languages;
    #endregion

    /// <summary>
    /// Interaction logic for Support.xaml
    /// </summary>
    public partial class Support : UserControl, ISettingsItem
    {
        #region Properties
        /// <summary>
        /// Get Localized display name
        /// </summary>
        public string DisplayName
        {
            // Read on every get, so the label follows the UI culture active at that time.
            get
            {
                return VALTETIA.Languages.Properties.Resources.labelSupport;
            }
        }

        /// <summary>
        /// Data for support settings
        /// </summary>
        public ISettingsData Data { get; private set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Support"/> class.
        /// </summary>
        public Support()
        {
            this.InitializeComponent();
            // One instance serves as both Data and DataContext, so the bound checkbox edits are
            // what Save writes.
            SupportItem item = new SupportItem();
            this.Data = item;
            this.DataContext = item;
        }
    }
}
