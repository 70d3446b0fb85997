/*
 * Code-behind for the mobile setup view. It binds to the shared view-model instance and forwards
 * combo-box, button and text events to it. It also maps the selected notification option back to a
 * fixed keyword.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Security;
using dorlanix.ViewModel;
using dorlanix.Log;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlWizardMobile.xaml
    /// </summary>
    public partial class UserControlWizardMobile : UserControl
    {
        private UserControlWizardMobileViewModel viewModel;
        public UserControlWizardMobile()
        {
            try
            {
                // Uses the shared instance, so this view and any other user of GetInstance see the
                // same state.
                viewModel = UserControlWizardMobileViewModel.GetInstance();
                this.DataContext = viewModel;
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }

            // Runs after the try, so the view is still built when fetching the view model throws.
            InitializeComponent();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel.UpdateModelList();
        }

        private void ComboboxCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel.UpdateSMSDomainList();
            // The named text box can be null if the event fires while the XAML is still loading.
            if (TextBoxMobile!=null)
            {
                TextBoxMobile.Focus();
                TextBoxMobile.SelectAll();
            }
            
        }

        private void ButtonDeletePhone_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DeletePhoneRequest();
        }

        public string GetNotifyMeSelectedValue()
        {
            string returnValue = string.Empty;

            // Matches against localized resource strings, so the mapping follows the current
            // language. A selection that matches none of the three returns an empty string.
            if (this.viewModel.SelectedSMSNotificationOption.Equals(Utility.GetResourceString("String_LabelNever")))
            {
                returnValue = "none";
            }
            else if (this.viewModel.SelectedSMSNotificationOption.Equals(Utility.GetResourceString("String_LabelOfNewVoicemail")))
            {
                returnValue = "all";
            }
            else if (this.viewModel.SelectedSMSNotificationOption.Equals(Utility.GetResourceString("String_LabelOfUrgentVoicemail")))
            {
                returnValue = "priority";
            }

            return returnValue;
        }

        public void SaveSettings()
        {
            viewModel.SaveSettings();
        }

        private void ComboboxSMSDomain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing the "other" entry reveals free-text domain entry.
            if (viewModel.SelectedSmsDomain != null &&
                viewModel.SelectedSmsDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
            {
                viewModel.ShowOtherSMSDomain = true;
           
            }
            else
            {
                viewModel.ShowOtherSMSDomain = false;
                // Clears any typed domain so stale text is not kept once the field is hidden.
                viewModel.OtherSMSDomain = string.Empty;
            }
        }

        /// <summary>
        /// Handle SMS address changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxSMSAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the text on every change, so the view model always holds the current address.
            viewModel.SMSAddress = TextBoxSMSAddress.Text;
        }
    }
}
