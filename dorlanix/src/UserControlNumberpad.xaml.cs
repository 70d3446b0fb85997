/*
 * Implements a WPF numberpad control that turns digit, star and pound presses into button-press
 * requests on an engine taken from the service locator. Mouse clicks and programmatic presses both
 * pass through DialButtonClick. PressButton first moves keyboard focus to the matching key.
 * DialButtonClick may then append the key's character to the established call's digit string and
 * copy that string into the launch pad's search box. Finally, SendButtonRequest computes video
 * flags and optional line-appearance parameters and forwards the press.
 */
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Session;
using Button = Galdevia.UCA.SparkManager.Button;

namespace dorlanix
{
    public partial class UserControlNumberpad
    {
        /// <summary>
        /// Can be set from outside but is read only inside this class, by SendButtonRequest on each
        /// press, so a new value takes effect on the next press. A null value means presses are
        /// sent without session parameters.
        /// </summary>
        public BridgeData BridgeAppData
        {
            private get;
            set;
        }
        /// <summary>
        /// Public constructor.
        /// </summary>
        public UserControlNumberpad()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards one press to the engine. The two video flags are computed fresh on each call,
        /// and the line appearance comes from BridgeAppData only when it is set.
        /// </summary>
        public void SendButtonRequest(Button.TYPE type)
        {
            // Null means "not determined". Both flags stay null when VDIC video isn't supported,
            // and isManual also stays null when video isn't available.
            bool? isVideo = null;
            bool? isManual = null;

            if (EndpointManager.IsVDICVideoSupported)
            {
                isVideo = WindowLaunchPad.GetInstance().IsVideoAvailable();

                if (isVideo.Value)
                {
                    // isManual is the inverse of video auto-start: with VideoAutoStart true,
                    // isManual is false.
                    isManual = !Configuration.Instance.VideoAutoStart;
                }
            }

            if (BridgeAppData != null)
            {
                CreateSessionParameters sessionParameters = new CreateSessionParameters();

                // The Specified flag is set alongside the id so that the id is marked as present.
                sessionParameters.lineAppearanceIdSpecified = true;
                sessionParameters.lineAppearanceId = BridgeAppData.id;
                sessionParameters.lineAppearanceOwner = BridgeAppData.owner;

                ServiceLocator.Current.GetInstance<IEngine>().RequestButtonPress(type, sessionParameters, isVideo, isManual);
            }
            else
            {
                // Without bridge data the press is still sent, with null session parameters and
                // the same video flags.
                ServiceLocator.Current.GetInstance<IEngine>().RequestButtonPress(type, null, isVideo, isManual);
            }
        }

        /// <summary>
        /// Press Dial button
        /// </summary>
        public void PressButton(Button.TYPE type)
        {
            // Focuses the key matching the type, so a programmatic press is shown on that key. Any
            // other type hits the default case, and focus is left where it is.
            switch (type)
            {
                case Button.TYPE.NUM_1:
                    {
                        DialButtonOne.Focus();
                        break;
                    }
                case Button.TYPE.NUM_2:
                    {
                        DialButtonTwo.Focus();
                        break;
                    }
                case Button.TYPE.NUM_3:
                    {
                        DialButtonThree.Focus();
                        break;
                    }
                case Button.TYPE.NUM_4:
                    {
                        DialButtonFour.Focus();
                        break;
                    }
                case Button.TYPE.NUM_5:
                    {
                        DialButtonFive.Focus();
                        break;
                    }
                case Button.TYPE.NUM_6:
                    {
                        DialButtonSix.Focus();
                        break;
                    }
                case Button.TYPE.NUM_7:
                    {
                        DialButtonSeven.Focus();
                        break;
                    }
                case Button.TYPE.NUM_8:
                    {
                        DialButtonEight.Focus();
                        break;
                    }
                case Button.TYPE.NUM_9:
                    {
                        DialButtonNine.Focus();
                        break;
                    }
                case Button.TYPE.NUM_ASTERISK:
                    {
                        DialButtonStar.Focus();
                        break;
                    }
                case Button.TYPE.NUM_0:
                    {
                        DialButtonZero.Focus();
                        break;
                    }
                case Button.TYPE.NUM_POUND:
                    {
                        DialButtonPound.Focus();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Runs for every type, including ones the switch didn't match; those still reach the
            // engine through DialButtonClick.
            DialButtonClick(type);
        }

        /// <summary>
        /// Shared path for both clicks and PressButton. The displayed digits are updated before the
        /// request is sent.
        /// </summary>
        private void DialButtonClick(Button.TYPE type)
        {
            CallSessionData currentCall = WindowLaunchPad.GetInstance().GetEstablishedCall();

            // Digits are recorded only when there is an established call, the user's ShowDTMF
            // setting is on, and the configuration doesn't hide DTMF digits. Otherwise the press
            // is forwarded with no change to the text.
            if ((currentCall != null) && (UserConfigManager.AppData.ShowDTMF) && (!WindowLaunchPad.SparkConfig.HideDTMFDigits))
            {
                switch (type)
                {
                    case Button.TYPE.NUM_0:
                    case Button.TYPE.NUM_1:
                    case Button.TYPE.NUM_2:
                    case Button.TYPE.NUM_3:
                    case Button.TYPE.NUM_4:
                    case Button.TYPE.NUM_5:
                    case Button.TYPE.NUM_6:
                    case Button.TYPE.NUM_7:
                    case Button.TYPE.NUM_8:
                    case Button.TYPE.NUM_9:
                        {
                            // Appends the digit's decimal text to the call's digit string. This
                            // relies on NUM_0 through NUM_9 being consecutive enum values in
                            // ascending order. For example, NUM_7 minus NUM_0 gives 7, which is
                            // appended as "7".
                            currentCall.dialDigits += (int)type - (int)Button.TYPE.NUM_0;
                            break;
                        }

                    case Button.TYPE.NUM_ASTERISK:
                        {
                            // Star and pound are appended as their literal symbols, so after 1, 2
                            // and pound the call holds "12#".
                            currentCall.dialDigits += "*";
                            break;
                        }
                    case Button.TYPE.NUM_POUND:
                        {
                            currentCall.dialDigits += "#";
                            break;
                        }
                }
                // The search box is overwritten with the whole accumulated string each time, not
                // just the new key. A type the inner switch doesn't match leaves the string as it
                // was but still rewrites the box.
                WindowLaunchPad.GetInstance().SearchControl.TextBoxSearch.Text = currentCall.dialDigits;
            }

            // Sent whether or not the digits were recorded above.
            SendButtonRequest(type);
        }

        /// <summary>
        /// Each XAML click handler maps its button to one fixed type and goes straight to
        /// DialButtonClick, without the focus step that PressButton performs.
        /// </summary>
        private void DialButtonOne_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_1);
        }

        private void DialButtonTwo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_2);
        }

        private void DialButtonThree_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_3);
        }

        private void DialButtonFour_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_4);
        }

        private void DialButtonFive_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_5);
        }

        private void DialButtonSix_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_6);
        }

        private void DialButtonSeven_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_7);
        }

        private void DialButtonEight_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_8);
        }

        private void DialButtonNine_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_9);
        }
        private void DialButtonStar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_ASTERISK);
        }
        private void DialButtonZero_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_0);
        }
        private void DialButtonPound_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialButtonClick(Button.TYPE.NUM_POUND);
        }
    }
}
