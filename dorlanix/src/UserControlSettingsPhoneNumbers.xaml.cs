/*
 * Hosts the phone number settings list. The constructor creates the view model and binds it as the
 * DataContext, then enables or disables the list and buttons from the admin UI settings. Each
 * button click is forwarded to the view model along with the window that contains this control.
 */
namespace dorlanix
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Conf = dorlanix.Config;

    using dorlanix.Log;

    using dorlanix.ViewModel;
    using dorlanix;
    using Galdevia.UCA.SparkManager;
    using CommonServiceLocator;
    using Application = System.Windows.Application;
    using MessageBox = System.Windows.MessageBox;
    using MessageBoxButton = System.Windows.MessageBoxButton;
    using MessageBoxImage = System.Windows.MessageBoxImage;
    using MessageBoxResult = System.Windows.MessageBoxResult;
    using Button = System.Windows.Controls.Button;

    using dorlanix.Info;

    /// <summary>
    /// Interaction logic for UserControlSettingsPhoneNumbers.xaml
    /// </summary>
    public partial class UserControlSettingsPhoneNumbers : UserControl
    {
        UserControlSettingsPhoneNumbersViewModel viewModel;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public UserControlSettingsPhoneNumbers()
        {
            try
            {
                viewModel = UserControlSettingsPhoneNumbersViewModel.Create();
                DataContext = viewModel;
            }
            catch (Exception e)
            {
                // If Create fails, the exception is logged and construction continues, so
                // viewModel stays unassigned and the DataContext is left as it was.
                Log.DorlaNixLogger.LoggerInstance.LogException(e);
            }
            InitializeComponent();
            // The named controls exist only after InitializeComponent, so the enable flags must be
            // applied after it. ButtonRemove is changed only when the tab setting is false;
            // otherwise it keeps its state from the XAML.
            this.ListPhoneNumbers.IsEnabled = Conf.AdminConfig.UISettings.ShowPhoneNumbersTab;
            this.ButtonAdd.IsEnabled = Conf.AdminConfig.UISettings.ShowPhoneNumbersTab;
            if (!Conf.AdminConfig.UISettings.ShowPhoneNumbersTab)
                ButtonRemove.IsEnabled = Conf.AdminConfig.UISettings.ShowPhoneNumbersTab;
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            viewModel.AddPhoneNumber(Window.GetWindow(this));
        }

        private void ButtonModify_Click(object sender, RoutedEventArgs e)
        {
            viewModel.UpdatePhoneNumber(Window.GetWindow(this));
        }
    }
}
