/*
 * Shows the general settings dialog over four sections wrapped in one SettingsItem, which is both
 * the binding source and the object saved on OK. A left-button press anywhere drags the window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Galdevia.Collaboration.SettingsView.Interfaces;
using Galdevia.Collaboration.SettingsView.Models;

namespace Galdevia.Collaboration.SettingsView
{
    public partial class GeneralSettingsView
    {
        /// <summary>
        /// Typed as ISettingsData so the OK handler needs only Save, while the same object serves
        /// as the view's DataContext.
        /// </summary>
        private ISettingsData settings;

        public GeneralSettingsView()
        {
            InitializeComponent();
            settings = new SettingsItem(new List<ISettingsItem> { new Preferences(), new Conference(), new Support(), new About() });
            this.DataContext = settings;
            this.MouseLeftButtonDown += OnMouseLeftButtonDown;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OnButtonCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnButtonOkClick(object sender, RoutedEventArgs e)
        {
            // Only OK saves, and closes the window with a true result. Cancel and the X button
            // close and discard edits.
            settings.Save();
            // Setting DialogResult also closes a window opened with ShowDialog.
            DialogResult = true;
        }
    }
}
