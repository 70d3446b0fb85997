/*
 * Shows an incoming call as a toast with caller name, address and optional line-display text. It
 * also lets the user answer or ignore the call through the engine taken from the service locator.
 * The constructor stores the session and then runs UpdateSession. Later updates for the same
 * connection merge into that stored session and refresh the text blocks.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Galdevia.UCA.SparkManager;

using dorlanix.Config;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlCallToast.xaml
    /// </summary>
    public partial class UserControlCallToast : UserControl
    {
        /// <summary>
        /// Resolved once per toast when the field initializer runs, before the constructor body.
        /// </summary>
        private IEngine engine = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>();

        private dorlanix.Session.CallSessionData sessionData = null;

        public UserControlCallToast(dorlanix.Session.CallSessionData sessionData)
        {
            InitializeComponent();
            // Both text blocks start empty, so the checks in UpdateSession see no leftover XAML
            // text.
            TextBlockName.Text = "";
            TextBlockAddress.Text = "";
            if (null == sessionData)
            {
                throw new ArgumentNullException("sessionData");
            }
            this.sessionData = sessionData;
            // The stored object is passed to itself, so the connection check passes and the
            // initial name, address and tags are drawn.
            UpdateSession(this.sessionData);


            if (UserConfigManager.Display.ShowLineDisplayInCallToast)
            {
                // The line-display block stays in its XAML state unless the config flag is on and
                // the text is non-empty.
                string lineDisplayText = WindowLaunchPad.GetInstance().LineDisplay.GetDisplay();
                if (!string.IsNullOrEmpty(lineDisplayText))
                {
                    TextBlockLineDisplay.Text = lineDisplayText;
                    TextBlockLineDisplay.Visibility = Visibility.Visible;
                }
            }
        }

        public int ConnectionId
        {
            get
            {
                if (null != sessionData)
                {
                    return sessionData.connectionId;
                }
                return -1;
            }
        }

        /// <summary>
        /// Updates for a different connection are ignored. Empty name or address fields keep the
        /// values already stored. With no name, the address is used as the name. For example, a
        /// name of "" and an address of "bob@host" set both blocks to "bob@host", which then hides
        /// the address.
        /// </summary>
        public void UpdateSession(dorlanix.Session.CallSessionData sessionData)
        {
            if (this.sessionData.connectionId != sessionData.connectionId)
            {
                return;
            }
            if (sessionData.name != "")
            {
                this.sessionData.name = sessionData.name;
                TextBlockName.Text = sessionData.name;
            }
            if (sessionData.address != "")
            {
                this.sessionData.address = sessionData.address;
                // Addresses longer than 32 characters go through GetLeftSubstring with "@".
                // Shorter ones are shown whole.
                if (sessionData.address.Length > 32)
                {
                    TextBlockAddress.Text = dorlanix.Utility.GetLeftSubstring(sessionData.address, "@");
                }
                else
                {
                    TextBlockAddress.Text = sessionData.address;
                }
                if (sessionData.name == "")
                {
                    this.sessionData.name = sessionData.address;
                    TextBlockName.Text = sessionData.address;
                }
            }
            // Hidden rather than Collapsed, so the layout keeps the address row's space when it
            // duplicates the name.
            TextBlockAddress.Visibility = (TextBlockAddress.Text == TextBlockName.Text) ? Visibility.Hidden : Visibility.Visible;
                
            // in case all params are empty
            if (TextBlockName.Text == "")
            {
                TextBlockName.Text = this.FindResource("String_LabelUnknown").ToString();
            }

            // Tags are appended after the unknown fallback, so an anonymous priority call still
            // shows the label followed by the bracketed tag.
            if (sessionData.isPriorityCall)
            {
                TextBlockName.Text += " [" + this.FindResource("String_ButtonFeaturePriorityCall").ToString() + "]";
            }

            if (sessionData.isTransferRecall)
            {
                TextBlockName.Text += " [" + this.FindResource("String_LabelTransferRecall").ToString() + "]";
            }
        }

        /// <summary>
        /// The video path runs only when the endpoint supports VDI video and the launch pad exists.
        /// Video is chosen when the pad reports video and the session offers it, and then the start
        /// flag is the inverse of VideoAutoStart. Otherwise the flag stays null for audio, or the
        /// DEFAULT media type is sent.
        /// </summary>
        public void AnswerCall()
        {
            if (ConnectionId != -1)
            {
                WindowLaunchPad launchPad = WindowLaunchPad.GetInstance();
                if (dorlanix.Info.EndpointManager.IsVDICVideoSupported && null != launchPad)
                {
                    bool? startVideoFlag = null;
                    MediaType.TYPE mediaType = launchPad.IsVideoAvailable() && sessionData.mediaType == MediaType.TYPE.VIDEO ? MediaType.TYPE.VIDEO : MediaType.TYPE.AUDIO;
                    // since the video doesn't start if not present, indicate negative (or positive) now
                    if (MediaType.TYPE.VIDEO == mediaType)
                    {
                        startVideoFlag = !Configuration.Instance.VideoAutoStart;
                    }
                    engine.RequestAcceptSession(sessionData.connectionId, sessionData.targetId, mediaType, startVideoFlag);
                }
                else
                {
                    engine.RequestAcceptSession(sessionData.connectionId, sessionData.targetId, MediaType.TYPE.DEFAULT);
                }
                // After accepting, the launch pad is shown, restored from minimized and brought to
                // the front.
                if (null != launchPad)
                {
                    launchPad.Show();
                    launchPad.WindowState = WindowState.Normal;
                    launchPad.Activate();
                }
            }
        }

        public void IgnoreCall()
        {
            if (ConnectionId != -1)
            {
                engine.RequestDenySession(sessionData.connectionId, 0);
            }
        }

        private void buttonAnswer_Click(object sender, RoutedEventArgs args)
        {
            AnswerCall();
        }

        private void buttonEnd_Click(object sender, RoutedEventArgs args)
        {
            IgnoreCall();
        }
    }
}
