/*
 * Toast for an incoming team-button call, built from an ASTFeature. The view model holds the
 * feature and the visibility of the calling name and number. Answering goes through the view model
 * and brings the launch pad window to the front. Ignoring removes this toast from the toast
 * manager, keyed by the first call id.
 */
using System;
using System.Windows;
using Galdevia.UCA.SparkManager;
using dorlanix.ViewModel;

namespace dorlanix
{
    public partial class UserControlTeamButtonToast
    {
        private readonly UserControlTeamButtonToastViewModel viewModel;

        public UserControlTeamButtonToast(ASTFeature feature)
        {
            InitializeComponent();
            viewModel = new UserControlTeamButtonToastViewModel(feature);
            DataContext = viewModel;
        }

        public string CallId
        {
            get 
            {
                // Toasts are keyed by the first entry of the call list, and the id is empty when
                // there is no entry.
                if (viewModel.Feature != null && viewModel.Feature.callInfoList != null
                    && viewModel.Feature.callInfoList.Length > 0)
                {
                    return viewModel.Feature.callInfoList[0].call_id;
                }

                return String.Empty;
            }
        }

        public void Update(ASTFeature feature)
        {
            viewModel.UpdateFeatureData(feature);
        }

        public void AnswerCall()
        {
            viewModel.AnswerCall();
            var mediaWindow = WindowLaunchPad.GetInstance();
            if (mediaWindow != null)
            {
                // Shows, restores from minimized and activates the window so the answered call is
                // in front.
                mediaWindow.Show();
                mediaWindow.WindowState = WindowState.Normal;
                mediaWindow.Activate();
            }
        }

        public void IgnoreCall()
        {
            WindowLaunchPad.ToastWindowsManager.RemoveTeamButtonNotification(CallId);
        }

        private void ButtonAnswer_Click(object sender, RoutedEventArgs args)
        {
            AnswerCall();
        }

        private void ButtonIgnore_Click(object sender, RoutedEventArgs args)
        {
            IgnoreCall();
        }

        private void ButtonInfoChecked(object sender, RoutedEventArgs e)
        {
            // Checking the info button shows a field the view model hid; otherwise the field takes
            // the view model's visibility.
            CallingName.Visibility = CallingName.Visibility == Visibility.Hidden ? Visibility.Visible : viewModel.CallingNameVisibility;
            CallingNumber.Visibility = CallingNumber.Visibility == Visibility.Hidden ? Visibility.Visible : viewModel.CallingNumberVisibility;
        }

        private void ButtonInfoUnchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking gives both fields the view model's visibility again.
            CallingName.Visibility = viewModel.CallingNameVisibility;
            CallingNumber.Visibility = viewModel.CallingNumberVisibility;
        }
    }
}
