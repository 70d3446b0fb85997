/*
 * Drives a call-forwarding dialog bound to a shared view model from
 * WindowEnhancedCallForwardViewModel.GetInstance(). The constructor subscribes to the model's
 * InvocationEvent, sets the window title and makes the model the DataContext.
 * FeatureInvocationHandler reacts to the outcome: it closes the window on success and shows an
 * alert for three specific failure codes. The handler is removed both in Terminate and in
 * OnClosed, so the shared model does not keep calling a closed window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Galdevia.UCA.SparkManager;
using dorlanix.ViewModel;

namespace dorlanix
{
    public partial class WindowEnhancedCallForward : Window
    {
        #region Constructor
        public WindowEnhancedCallForward(string sAddress)
        {
            // Data model
            WindowEnhancedCallForwardViewModel vmECF = WindowEnhancedCallForwardViewModel.GetInstance();
            // The view model is shared, so this subscription outlives the window unless it is
            // removed again in Terminate or OnClosed.
            vmECF.InvocationEvent += new WindowEnhancedCallForwardViewModel.InvocationEventHandler(FeatureInvocationHandler);
            // A null or empty address selects the generic title; otherwise the address is
            // formatted into the resource string.
            if (!String.IsNullOrEmpty(sAddress))
            {
                string strTitle = Utility.GetResourceString("String_ButtonFeatureECFFor");
                vmECF.WindowTitle = String.Format(strTitle, sAddress);
            }
            else
            {
                vmECF.WindowTitle = Utility.GetResourceString("String_ButtonFeatureECF");
            }
            // The DataContext is set before InitializeComponent, so the XAML bindings resolve
            // against vmECF as soon as they are created.
            this.DataContext = (Object)vmECF;

            // GUI framework
            InitializeComponent();
        }
        #endregion

        #region Methods
        private void Terminate()
        {
            WindowEnhancedCallForwardViewModel vmECF = WindowEnhancedCallForwardViewModel.GetInstance();
            // Removal matches on target and method, so a new delegate instance removes the one
            // added in the constructor.
            vmECF.InvocationEvent -= new WindowEnhancedCallForwardViewModel.InvocationEventHandler(FeatureInvocationHandler);
            // Close also runs OnClosed, which repeats the removal; removing a handler that is no
            // longer attached has no effect.
            Close();
        }
        #endregion

        #region GUI Events
        private void FeatureInvocationHandler(ReturnCode rc, string reason)
        {
            switch (rc)
            {
                case ReturnCode.SUCCESS:
                    {
                        Terminate();
                    }
                    break;

                // Only these three codes alert the user, using the reason text supplied with the
                // event; the window stays open so the user can retry.
                case ReturnCode.API_INVALID_OPERATION_ON_UnsupportedFeature:
                case ReturnCode.API_INVALID_OPERATION_ON_TargetInvalid:
                case ReturnCode.API_INVALID_OPERATION_ON_TargetRING:
                    {
                        // Display message to the user
                        WindowMessageBox.Show(this, this.FindResource("String_LabelError").ToString(), reason, WindowMessageBox.MessageType.ALERT);
                    }
                    break;

                default:
                    // Do nothing, not critical
                    break;
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        protected override void OnClosed(EventArgs e)
        {
            // This covers every way of closing the window, not only the success path through
            // Terminate.
            WindowEnhancedCallForwardViewModel.GetInstance().InvocationEvent -= new WindowEnhancedCallForwardViewModel.InvocationEventHandler(FeatureInvocationHandler);
            base.OnClosed(e);
        }
        #endregion
    }
}
