/*
 * Backs the conference settings page by copying the configured conference bridges into an
 * observable list for binding and exposing a command that opens the bridge configuration wizard.
 * The list is loaded in the constructor and loaded again each time the wizard form closes, so
 * changes made in the wizard show up on the page. At most one wizard is tracked at a time, and the
 * closing handler releases it.
 */
namespace Galdevia.Collaboration.SettingsView.Models
{
    #region using Directives
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Windows.Input;

    using VALTETIA.OutlookAddinCommon;

    using log4net;
    using Galdevia.Collaboration.Framework;
    using Galdevia.Collaboration.SettingsView.Interfaces;
    using Galdevia.Collaboration.ConferenceBridgeConfiguration;
    #endregion

    /// <summary>
    /// Settings item for conference
    /// </summary>
    public class ConferenceItem : INotifyPropertyChanged, ISettingsData
    {
        #region Private Data
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private ICommand launchConferenceWizardCommand;
        private ObservableCollection<ConferenceBridge> bridges;
        /// <summary>
        /// The open wizard, or null when none is open, so a second launch reuses the existing form
        /// instead of creating another.
        /// </summary>
        private ConferenceDetailsConfigWizard wizard;
        #endregion

        #region  Events
        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets bridges
        /// </summary>
        public ObservableCollection<ConferenceBridge> Bridges
        {
            get
            {
                return this.bridges;
            }

            set
            {
                // The setter passes the PropertyChanged delegate to ChangeAndNotify, which lets a
                // new list from UpdateConferenceDetails reach the bindings.
                this.PropertyChanged.ChangeAndNotify(ref this.bridges, value, () => this.Bridges);
            }
        }

        #region Commands
        /// <summary>
        /// Gets command for launching Conference Wizard
        /// </summary>
        public ICommand LaunchConferenceWizardCommand
        {
            get
            {
                // Created on first read and then cached, so every binding gets the same command,
                // which can always execute because CanLaunchConferenceWizard returns true.
                return this.launchConferenceWizardCommand ?? (this.launchConferenceWizardCommand = new DelegateCommand(param => this.LaunchConferenceWizard(), param => this.CanLaunchConferenceWizard()));
            }
        }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConferenceItem" /> class
        /// </summary>
        public ConferenceItem()
        {
            this.UpdateConferenceDetails();
        }
        #endregion

        #region Save

        /// <summary>
        /// Save settings
        /// </summary>
        public void Save()
        {
        }
        #endregion

        /// <summary>
        /// Determines whether the conference wizard can be launched
        /// </summary>
        /// <returns>Whether the conference wizard can be launched</returns>
        private bool CanLaunchConferenceWizard()
        {
             return true;
        }

        /// <summary>
        /// Launches the conference wizard
        /// </summary>
        private void LaunchConferenceWizard()
        {
            if (this.wizard == null)
            {
                this.wizard = new ConferenceDetailsConfigWizard();
                // The wizard edits the same configuration object that UpdateConferenceDetails
                // reads from.
                this.wizard.UserConferenceDetails = ConferenceConfiguration.Configuration;
                // Subscribe to Form.Closing Event
                this.wizard.FormClosing += delegate(object s, System.Windows.Forms.FormClosingEventArgs e)
                                           {
                                               // Clearing the reference makes the next launch build
                                               // a new wizard, and the list is then rebuilt to pick
                                               // up the wizard's changes.
                                               this.wizard = null;
                                               UpdateConferenceDetails();
                                           };
                this.wizard.DisplayWizard(true);
            }
            else
            {
                this.wizard.DisplayWizard(true);
            }
        }

        /// <summary>
        /// Update the Conference Details by Updating the AllConferenceDetails Observable Collection.
        /// </summary>
        private void UpdateConferenceDetails()
        {
            try
            {
                // A new collection is swapped in whole rather than edited in place, so the Bridges
                // setter's notification is what refreshes the view.
                ObservableCollection<ConferenceBridge> list = new ObservableCollection<ConferenceBridge>();
                foreach (ConferenceBridge item in ConferenceConfiguration.Configuration.ConferenceBridges)
                {
                    list.Add(item);
                }
                this.Bridges = list;
            }
            catch (Exception ex)
            {
                // A failure is logged at Info level and Bridges keeps its old value, which is null
                // if the failure happens during construction.
                logger.Info(ex.Message);
            }
        }
    }
}
