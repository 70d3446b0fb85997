namespace dorlanix
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using dorlanix.ViewModel;
    using dorlanix.Info.Contacts;
    using System.Collections.Generic;

    public partial class WindowSelectContacts : Window
    {
        #region Properties
        private static WindowSelectContacts instance = null;
        private WindowSelectContactsViewModel viewModel;
        #endregion

        #region Constructor
        /// <summary>
        /// Create a global instance for this class.
        /// This make sure this window is "unique". If an 
        /// instance already exists, do not create any new one
        /// </summary>
        /// <param name="owner">Parent window</param>
        /// <param name="viewModel">View model of the window</param>
        /// <returns>Unique window instance</returns>
        public static WindowSelectContacts Create(
            Window owner,
            WindowSelectContactsViewModel viewModel)
        {
            // Returns the existing window when one is open, so a second call ignores the owner and
            // view model it is passed.
            if (instance == null)
            {
                instance = new WindowSelectContacts(viewModel);
                instance.Owner = owner;
                // CenterOwner centres on Owner, so Owner is set first and both are set before the
                // window is shown.
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            return instance;
        }

        /// <summary>
        /// Global unique instance of this class
        /// </summary>
        public static WindowSelectContacts Instance
        {
            // Null while no selection window is open.
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Creates the window for the given view model and closes it
        /// when the view model's select or cancel command is executed.
        /// </summary>
        /// <param name="viewModel">View model of the window</param>
        public WindowSelectContacts(WindowSelectContactsViewModel viewModel)
        {
            // Checked before InitializeComponent so no visual tree is built for a window that
            // cannot work.
            if (viewModel == null)
            {
                // A view model is required for this window.
                throw new ArgumentNullException("viewModel");
            }

            this.InitializeComponent();

            // Store this view model.
            this.viewModel = viewModel;
            this.DataContext = viewModel;

            // Register the events so we can handle them internally 
            // without passing them down to the view model.
            viewModel.SelectCommandExecuted += this.viewModel_SelectCommandExecuted;
            viewModel.CancelCommandExecuted += this.viewModel_CancelCommandExecuted;
        }

        private void viewModel_CancelCommandExecuted()
        {
            // Closing raises Closed, where the view model handlers are removed and the instance is
            // cleared.
            this.Close();
        }

        private void viewModel_SelectCommandExecuted(List<Contact> selectedContacts)
        {
            this.Close();
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// Contact selection window closed
        /// Reset the local instance to null
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // A closed WPF window cannot be shown again, so clearing this lets the next Create
            // build a fresh one.
            instance = null;

            // Unregister the events from the view model so we don't
            // hold a reference to this window on their event targets.
            this.viewModel.SelectCommandExecuted -= this.viewModel_SelectCommandExecuted;
            this.viewModel.CancelCommandExecuted -= this.viewModel_CancelCommandExecuted;
        }

        /// <summary>
        /// Examine the window content when rendered:
        ///     1. Adjust the window size to its content,
        ///     2. Make sure the window lies within the visible screen area
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event</param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Size is fitted first so that the position check uses the final size.
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }

        /// <summary>
        /// Move window along with the mouse while the left mouse button is held down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, which holds inside this handler.
            this.DragMove();
        }
        #endregion Event Methods
    }
}
