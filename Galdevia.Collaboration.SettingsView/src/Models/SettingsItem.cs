/*
 * Holds the settings pages, tracks which one the view has selected, and saves the data of all
 * pages in one call.
 */
namespace Galdevia.Collaboration.SettingsView.Models
{
    #region using Directives
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    using Galdevia.Collaboration.Framework;
    using Galdevia.Collaboration.SettingsView.Interfaces;
    using Galdevia.Collaboration.ConferenceBridgeConfiguration;

    using VALTETIA.Languages;
    #endregion

    /// <summary>
    /// Settings item for settings view
    /// </summary>
    public class SettingsItem : INotifyPropertyChanged, ISettingsData
    {
        private PropertyChangedEventHandler propertyChanged;
        private ISettingsItem selectedSetting;

        /// <summary>
        /// Handlers are kept in the propertyChanged field, which the SelectedSetting setter passes
        /// to ChangeAndNotify.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this.propertyChanged += value; }
            remove { this.propertyChanged -= value; }
        }

        public ObservableCollection<ISettingsItem> Settings { get; set; }

        /// <summary>
        /// Gets or sets selected setting.
        /// </summary>
        public ISettingsItem SelectedSetting
        {
            get
            {
                return this.selectedSetting;
            }

            set
            {
                this.propertyChanged.ChangeAndNotify(ref this.selectedSetting, value, () => this.SelectedSetting);
            }
        }

        public SettingsItem(List<ISettingsItem> items)
        {
            // A null list and an empty list both throw ArgumentNullException, because the
            // constructor needs a first page to select.
            if (items == null || items.Count <= 0)
            {
                throw new ArgumentNullException("items");
            }
            
            this.Settings = new ObservableCollection<ISettingsItem>(items);
            // The first page in list order starts out selected.
            this.SelectedSetting = this.Settings[0];
        }

        public void Save()
        {
            // Pages are saved in collection order, and pages whose Data is null are skipped.
            foreach (ISettingsItem item in this.Settings)
            {
                if (item.Data != null)
                {
                    item.Data.Save();
                }
            }
        }
    }
}
