/*
 * Keeps at most one field-organiser dialog open at a time. Create builds the window on the first
 * call and returns the same instance after that. Window_Closed clears the static reference, so the
 * next Create builds a new window. The Save and Close buttons both just close the window, and
 * closing first reactivates the owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dorlanix.Config;
using System.Windows.Threading;
using dorlanix.Help;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowFieldOrganiser.xaml
    /// </summary>
    public partial class WindowFieldOrganiser : Window
    {
        #region Singleton
        /// <summary>
        /// Null until Create runs and null again after the window closes, so GetInstance returns
        /// null whenever no dialog is open.
        /// </summary>
        private static WindowFieldOrganiser instance = null;
        public static WindowFieldOrganiser GetInstance()
        {
            return instance;
        }
        #endregion

        #region Constructors

        public WindowFieldOrganiser()
        {
            this.InitializeComponent();
        }

        public static WindowFieldOrganiser Create(Window owner)
        {
            // When an instance already exists, the owner passed here is ignored and the existing
            // window keeps its original owner and position.
            if (instance == null)
            {
                instance = new WindowFieldOrganiser();

                // Set the position and size of the window
                instance.Owner = owner;
                // CenterOwner relies on the Owner set above, so the dialog opens centred over the
                // calling window.
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return instance;
        } 
        #endregion

        #region GUI Events Handler
        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            Help.Content.Open(ID.Window_Field_Organizer);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // A closed WPF window cannot be shown again, so dropping the reference lets Create
            // build a fresh one.
            instance = null;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The owner is activated while this window still exists, so focus returns to the owner
            // instead of to another application.
            Utility.ActivateOwner(this);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Adjust only on show
            WindowUtility.AdjustContentSize(this);
            // ContentRendered is raised after the first render, so the size is adjusted once
            // before the position is checked against the screen.
            WindowUtility.ValidateWindowPosition(this);
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Close the field organization window
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        } 
        #endregion
    }
}
