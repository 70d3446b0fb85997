/*
 * Confirmation window that the user can drag by pressing the left mouse button anywhere on it.
 * Each of its two buttons logs which one was pressed and then closes the window.
 */
namespace Galdevia.Collaboration.SettingsView
{
    #region Using Directives
    using System.Reflection;
    using System.Windows;

    using System.Windows.Controls;
    using System.Windows.Input;
    
    using Galdevia.Collaboration.Framework;

    using log4net;
    using VALTETIA.Languages;
    #endregion

    /// <summary>
    /// Interaction logic for RestartConfirmationDialogue.xaml
    /// </summary>
    public partial class RestartConfirmationDialogue : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public RestartConfirmationDialogue()
        {
            logger.Info("Inside RestartConfirmationDialogue");
            this.InitializeComponent();
            // DragMove needs the left mouse button to be down, and this event is only raised when
            // it is.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(this.RestartConfirmationDialogue_MouseLeftButtonDown);
        }

        private void RestartConfirmationDialogue_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Begin dragging the window
            this.DragMove();
        }

        private void OnButtonCancelClick(object sender, RoutedEventArgs e)
        {
            logger.Debug("Cancel Button Clicked on RestartConfirmationDialogue");
            this.Close();
        }

        /// <summary>
        /// Has the same effect as the cancel handler; only the log message differs.
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            logger.Debug("Ok Button Clicked on RestartConfirmationDialogue");
            this.Close();
        }
    }
}
