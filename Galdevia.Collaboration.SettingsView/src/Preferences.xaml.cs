/*
 * Code-behind for the preferences page, which is listed under the localized preferences label.
 */
namespace Galdevia.Collaboration.SettingsView
{
    #region Using Directives
    using System.Windows.Controls;

    using Galdevia.Collaboration.SettingsView.Models;

    using Galdevia.Collaboration.SettingsView.Interfaces;

    using VALTETIA.Languages;
    #endregion

    /// <summary>
    /// Interaction logic for Preferences.xaml
    /// </summary>
    public partial class Preferences : UserControl, ISettingsItem
    {
        /// <summary>
        /// Get Localized display name
        /// </summary>
        public string DisplayName
        {
            get
            {
                return VALTETIA.Languages.Properties.Resources.labelPreferences;
            }
        }

        public ISettingsData Data { get; private set; }

        public Preferences()
        {
            this.InitializeComponent();

            // One PreferencesItem serves as both Data and DataContext, so the values the page
            // binds to are the same ones that Save writes out.
            PreferencesItem item = new PreferencesItem();
            this.Data = item;
            this.DataContext = item;
        }

    }
}
