/*
 * A window for picking up a call, bound to the shared WindowTeamPickupViewModel instance. It
 * listens to the view model's invocation results to show errors or close itself, and it detaches
 * that listener on closing so the shared view model does not keep calling into a closed window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using dorlanix.ViewModel;

using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowTeamPickup.xaml
    /// </summary>
    public partial class WindowTeamPickup : Window
    {
        public WindowTeamPickup()
        {
            // The data context is set before InitializeComponent, so the bindings in the XAML find
            // the view model as soon as they are created.
            WindowTeamPickupViewModel vm = WindowTeamPickupViewModel.GetInstance();
            vm.InvocationEvent += new WindowTeamPickupViewModel.InvocationEventHandler(FeatureInvocationHandler);
            this.DataContext = vm;
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        protected override void OnClosed(EventArgs e)
        {
            // A new delegate for the same method on this window compares equal to the one added,
            // so this removes it; when Terminate has already removed it, this second removal does
            // nothing.
            WindowTeamPickupViewModel.GetInstance().InvocationEvent -= new WindowTeamPickupViewModel.InvocationEventHandler(FeatureInvocationHandler);
            base.OnClosed(e);
        }

        private void Terminate()
        {
            // clean up the view model
            WindowTeamPickupViewModel vm = WindowTeamPickupViewModel.GetInstance();
            vm.InvocationEvent -= new WindowTeamPickupViewModel.InvocationEventHandler(FeatureInvocationHandler);
            Close();
        }

        /// <summary>
        /// Error codes show an alert and keep the window open. The view model's SUCCESS (a call
        /// picked up, the pickup cancelled or no call left) and FEATURE_INFORMED close it.
        /// </summary>
        void FeatureInvocationHandler(ReturnCode rc, string reason)
        {
            switch (rc)
            {
                case ReturnCode.FEATURE_PARAMETER_MISSING:
                case ReturnCode.INVALID_PARAMETER:
                case ReturnCode.FEATURE_NOT_IMPLEMENTED:
                case ReturnCode.FEATURE_EXECUTION_FAILED:
                    WindowMessageBox.Show(this, FindResource("String_LabelError").ToString(), reason, WindowMessageBox.MessageType.ALERT); 
                    break;

                case ReturnCode.SUCCESS:
                case ReturnCode.FEATURE_INFORMED:
                    Terminate();
                    break;

                case ReturnCode.FEATURE_TRIGGERED:
                    // A triggered result leaves the window open and shows no message.
                    break;

                default:
                    break;
            }
        }
    }
}
