/*
 * Code-behind for the mobile phone account settings panel. It binds to a shared view model and
 * passes combo box and button actions on to that view model. It also shows a message box when the
 * telephony manager reports an SMS result. SaveSettings rejects a phone number that is already
 * stored. Otherwise it pushes the text boxes into the view model and saves. A TextChanged guard
 * keeps the selected country's calling code at the start of the phone number.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.ObjectModel;
using dorlanix.Controls;
using dorlanix.ViewModel;
using dorlanix.Log;
using dorlanix.Info;
using System.IO;
using Galdevia.UCA.SparkManager;
using System.Windows.Threading;

namespace dorlanix
{   
    /// <summary>
    /// Interaction logic for UserControlSettingsAccountMobile.xaml
    /// </summary>
    public partial class UserControlSettingsAccountMobile : UserControl
    {   
        UserControlSettingsAccountMobileViewModel viewModel;
        OneXpsManager onexpsManager;

        public UserControlSettingsAccountMobile()
        {
            try
            {
                // If any step here throws, the exception is logged and InitializeComponent still
                // runs. The panel then appears, but without a DataContext or without the SMS
                // subscription.
                this.viewModel = UserControlSettingsAccountMobileViewModel.GetInstance();

                this.onexpsManager = OneXpsManager.GetInstance();
                
                if (this.onexpsManager != null)
                {
                    // The singleton manager keeps a reference to this control through the handler
                    // until UnSubcribeSMSEvent removes it.
                    onexpsManager.MobileTelephonySMSStatusEventReceived += onexpsManager_MobileTelephonySMSStatusEventReceived;
                }

                this.DataContext = this.viewModel;
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }

            this.InitializeComponent();
        }

        private void onexpsManager_MobileTelephonySMSStatusEventReceived(MobileTelephonySMSStatusEvent e)
        {
            //If we are on the wrong thread we are probably called from the 1XP SDk and need to post back to the correct thread
            if (!CheckAccess())
            {
                // The same handler is queued with the same event, so on the dispatcher thread
                // CheckAccess succeeds and the else branch shows the message.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new OneXpsManager.MobileTelephonySMSStatusEventHandler(onexpsManager_MobileTelephonySMSStatusEventReceived), e);
            }
            else
            {
                WindowMessageBox messageBox = null;
                // A true status shows the success text and anything else shows the failure text.
                // Both message boxes are owned by the general settings window.
                if (e.statusCode == true)
                {
                    messageBox = WindowMessageBox.Create(WindowSettingsGeneral.GetInstance(),
                                       string.Empty,
                                       Utility.GetResourceString( "String_MessageSMSSuccessful"),
                                       WindowMessageBox.MessageType.NOTIFY);
                    messageBox.Show();
                }
                else
                {
                    messageBox = WindowMessageBox.Create(WindowSettingsGeneral.GetInstance(),
                                       string.Empty,
                                       Utility.GetResourceString("String_MessageSMSFailed"),
                                       WindowMessageBox.MessageType.NOTIFY);
                    messageBox.Show();
                }
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel.UpdateModelList();
        }

        private void ComboboxCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The country code is updated before the SMS domain list is rebuilt, and only then is
            // the number box focused.
            viewModel.UpdateCountryCode();
            viewModel.UpdateSMSDomainList();

            // SelectionChanged can fire while the XAML is still loading, before the named text box
            // has been assigned.
            if (TextBoxPhoneNumber != null)
            {
                TextBoxPhoneNumber.Focus();
                TextBoxPhoneNumber.SelectAll();
            }
        }

        private void ButtonDeletePhone_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DeletePhoneRequest();
        }

        private void ButtonResendSMSLink_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ResendSMSLinkRequest(TextBoxSMSAddress.Text, TextBoxOtherSMSDomain.Text);
        }
                
        public bool  SaveSettings()
        {
            CallModeSettings callModeSettings = CallModeSettings.GetInstance();
            ObservableCollection<PhoneNumber> ModelList = new ObservableCollection<PhoneNumber>();
            callModeSettings.GetPhoneNumbers(ref ModelList);
            bool numAlreadyExists = false;
            foreach( var phone in ModelList)
            {
                // An exact, case-sensitive string match. For example, "+15551234" and "+1 555
                // 1234" do not match.
                if(phone.Number == this.TextBoxPhoneNumber.Text.ToString())
                {
                   numAlreadyExists = true;
                }
            }
           
            if(numAlreadyExists)
            {
              WindowMessageBox.Show( 
                                   WindowLaunchPad.GetInstance(), WindowLaunchPad.GetInstance().FindResource( "String_TitlePhoneNumbersError").ToString(),
                                   WindowLaunchPad.GetInstance().FindResource("String_MessageNumberAlreadyExist").ToString(),
                                   WindowMessageBox.MessageType.STOP);
              // Returns before the bindings are pushed, so the view model keeps its previous
              // values and is not saved.
              return false;
            }
            else
            {
            BindingExpression expression;
            expression = TextBoxPhoneNumber.GetBindingExpression(TextBox.TextProperty);
            // Each binding is pushed by hand so the view model holds the current text before
            // viewModel.SaveSettings reads it.
            expression.UpdateSource();
            expression = TextBoxSMSAddress.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();
            expression = TextBoxOtherSMSDomain.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();

            viewModel.SaveSettings();           
            return true;

            }           
        }

        private void ComboboxSMSDomain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // check for "Other"
            if (viewModel.SelectedSmsDomain != null && 
                viewModel.SelectedSmsDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
            {
                viewModel.ShowOtherSMSDomain = true;
                return;
            }

            viewModel.ShowOtherSMSDomain = false;
            // Hiding the extra box also clears its value, so text typed there earlier is not saved
            // with a listed domain.
            viewModel.OtherSMSDomain = string.Empty;            
        }

        public void ResetSettings()
        {
            viewModel.ResetSettings();
        }

        public void UnSubcribeSMSEvent()
        {
            onexpsManager.MobileTelephonySMSStatusEventReceived -= onexpsManager_MobileTelephonySMSStatusEventReceived;
        }

        private void TextBoxPhoneNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            // For example, if the expected prefix is "+44" and an edit leaves "44 7700", the text
            // reverts to PreviousPhoneNumber and the caret moves to position 3. Assigning Text
            // here raises this handler again.
            string expectedCountryCode = viewModel.GetCountryWithCallingCode(viewModel.GetCountryCode(viewModel.SelectedCountry));
            string previousPhoneNumber = viewModel.PreviousPhoneNumber;

            if (expectedCountryCode != null)
            {
                if (!this.TextBoxPhoneNumber.Text.StartsWith(expectedCountryCode))
                {
                    this.TextBoxPhoneNumber.Text = previousPhoneNumber;
                    this.TextBoxPhoneNumber.SelectionStart = expectedCountryCode.Length;
                }
            }
        }
    }
}
