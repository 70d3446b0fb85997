/*
 * A row in the call action window that shows one call's name and address and offers a transfer or
 * a conference button for it. Initialize must run before the buttons are used, because the clicks
 * pass the stored call and source call data to WindowLaunchPad and then close the call action
 * window.
 */
using System.Windows;
using System.Windows.Controls;

using dorlanix.Session;

namespace dorlanix
{
    public partial class UserControlCallActionItem : UserControl
    {
        public enum TargetAction { TRANSFER, CONFERENCE, NONE };

        private CallSessionData m_callData;
        private CallSessionData m_sourceData;

        public UserControlCallActionItem()
        {
            InitializeComponent();
        }

        public void Initialize(CallSessionData callData, CallSessionData sourceData, TargetAction action)
        {
            if (action == TargetAction.TRANSFER)
            {
                ButtonTransfer.Visibility = Visibility.Visible;
                ButtonConference.Visibility = Visibility.Collapsed;
                RectangleBackground.Visibility = Visibility.Visible;
            }
            else if(action == TargetAction.CONFERENCE)
            {
                ButtonTransfer.Visibility = Visibility.Collapsed;
                ButtonConference.Visibility = Visibility.Visible;
                RectangleBackground.Visibility = Visibility.Visible;
            }
            else
            {
                // NONE uses Hidden rather than Collapsed, so the row keeps its layout size while
                // nothing is shown.
                ButtonTransfer.Visibility = Visibility.Hidden;
                ButtonConference.Visibility = Visibility.Hidden;
                RectangleBackground.Visibility = Visibility.Hidden;
            }
            
            LoadCallData(callData, sourceData);
        }

        private void LoadCallData(CallSessionData callData, CallSessionData sourceData)
        {
            this.m_callData = callData;
            this.m_sourceData = sourceData;

            this.TextBlockName.Text = this.m_callData.name;
            // A focus call shows an empty address.
            if (callData.isFocus == true)
            {
                this.TextBlockAddress.Text = "";
            }
            else
            {
                this.TextBlockAddress.Text = this.m_callData.address;
            }
            this.CallTypeIndicator.UpdateType(this.m_callData);

            // When the address repeats the name, it is hidden, for example when name and address
            // are both "1234"; this also hides it when a focus call has an empty name.
            if (this.TextBlockName.Text == this.TextBlockAddress.Text)
            {
                this.TextBlockAddress.Visibility = Visibility.Hidden;
            }
        }

        private void ButtonTransfer_Click(object sender, RoutedEventArgs e)
        {
            WindowLaunchPad.Transfer(m_sourceData, m_callData);
            CloseCallActionWindow();
        }

        private void ButtonConference_Click(object sender, RoutedEventArgs e)
        {
            WindowLaunchPad.Conference(m_sourceData, m_callData);
            CloseCallActionWindow();
        }

        private void CloseCallActionWindow()
        {
            WindowCallAction view = WindowCallAction.GetInstance();
            // If no call action window instance is returned, there is nothing to close.
            if (view != null)
            {
                view.Close();
            }
        }
    }
}
