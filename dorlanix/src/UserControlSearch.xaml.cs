using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace dorlanix
{
    using CommonServiceLocator;
    using dorlanix.Controls;
    using dorlanix.Info.Contacts;
    using System.Windows.Interop;
    using System.Threading;
    using Galdevia.UCA.SparkManager;
    using dorlanix.Log;
    using System.Timers;
    using dorlanix.Config;

    /// <summary>
    /// Control that wraps user input for contact search
    /// </summary>
    public partial class UserControlSearch : UserControl
    {
        /// <summary>
        /// This is the time between when user last typed and when a search should be initiated
        /// </summary>
        static double m_SearchTimeInterval = 500;

        /// <summary>
        /// A timer responsible for initiating a search towards the interval it was set
        /// </summary>
        System.Timers.Timer m_searchTimer = new System.Timers.Timer();

        /// <summary>
        /// Constructor
        /// </summary>
        public UserControlSearch()
        {
            // The timer is first given the default 500 ms. A positive configured
            // ContactLookupDelay then replaces it; zero or a negative value keeps the previous
            // interval.
            InitializeComponent();

            m_searchTimer.Interval = m_SearchTimeInterval;
            m_searchTimer.Elapsed += m_searchTimer_Elapsed;
            // AutoReset is off, so each timer start gives at most one automatic search.
            m_searchTimer.AutoReset = false;
            if (UserConfigManager.Features != null)
            {
                // m_SearchTimeInterval is static, so this assignment also changes the starting
                // value for every UserControlSearch created after this one.
                double lookupDelay = UserConfigManager.Features.ContactLookupDelay;
                if (lookupDelay > 0)
                {
                    m_SearchTimeInterval = lookupDelay;
                    m_searchTimer.Interval = m_SearchTimeInterval;
                }
            }
        }

        /// <summary>
        /// Initializes the control
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Enables or disables the private call button
        /// </summary>
        public void UpdatePrivateMenu(bool enablePrivateCalls, bool sendAsDTMFEnabled)
        {
            // The menu button is enabled when either private calls or send-as-DTMF is available,
            // because the menu holds entries for both.
            if (enablePrivateCalls || sendAsDTMFEnabled)
            {
                ButtonMenu.IsEnabled = true;

            }
            else
            {
                ButtonMenu.IsEnabled = false;
            }
        }

        /// <summary>
        /// On search timer elapsed, make a search
        /// </summary>
        private void m_searchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler re-posts
            // itself to the UI dispatcher before it reads TextBoxSearch.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ElapsedEventHandler(m_searchTimer_Elapsed), sender, new object[] { e });
                return;
            }

            string searchText = TextBoxSearch.Text;
            // The automatic search is skipped for number-like text, which the user is expected to
            // dial; only the button search passes allowNumberSearch as true.
            if (!Utility.IsNumber(searchText, true, false))
            {
                DorlaNixLogger.LoggerInstance.LogDebugH("Search initiated automatically.");
                Search(searchText, false);
            }
        }

        public void UpdateDialpadButton(bool dialpadShown)
        {
            if (dialpadShown)
            {
                ButtonDialpad.SetResourceReference(FrameworkElement.StyleProperty, "ButtonActionHideDialpadStyle");
            }
            else
            {
                ButtonDialpad.SetResourceReference(FrameworkElement.StyleProperty, "ButtonActionDialpadStyle");
            }
        }

        public void UpdateConferenceButton(bool bridgeConferenceShown)
        {
            if (bridgeConferenceShown)
            {
                ButtonConference.SetResourceReference(FrameworkElement.StyleProperty, "ButtonActionHideConferenceStyle");
            }
            else
            {
                ButtonConference.SetResourceReference(FrameworkElement.StyleProperty, "ButtonActionConferenceStyle");
            }
        }

        #region Events

        /// <summary>
        /// Button search click event
        /// </summary>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            m_searchTimer.Stop();
            DorlaNixLogger.LoggerInstance.LogDebugH("Search initiated via the search button.");
            Search(TextBoxSearch.Text, true);
        }

        /// <summary>
        /// Searches
        /// </summary>
        /// <param name="searchText">
        /// The search data
        /// </param>
        private void Search(string searchText, bool allowNumberSearch)
        {
            IContactsManager contactsManager = ServiceLocator.Current.GetInstance<IContactsManager>();
            // Uses the current TextBoxSearch.Text rather than the searchText parameter, so any
            // text typed since the caller read the box is what gets searched.
            contactsManager.Search(TextBoxSearch.Text, allowNumberSearch);
        }

        /// <summary>
        /// Dial the search text
        /// </summary>
        private void ButtonDial_Click(object sender, RoutedEventArgs e)
        {
            Dial(TextBoxSearch.Text, false);
        }

        void ButtonSendDTMF_Click(object sender, RoutedEventArgs e)
        {
            string sendDTMFData = TextBoxSearch.Text;
            SendDTMF(sendDTMFData);
        }

        /// <summary>
        /// Show the dial pad window
        /// </summary>
        private void ButtonDialpad_Click(object sender, RoutedEventArgs e)
        {
            WindowLaunchPad windowLaunchpad = WindowLaunchPad.GetInstance();

            if (null != windowLaunchpad)
            {
                windowLaunchpad.ShowDialpadWindow(!windowLaunchpad.IsDialpadShown());
            }
        }

        /// <summary>
        /// Redial
        /// </summary>
        private void ButtonRedial_Click(object sender, RoutedEventArgs e)
        {
            WindowLaunchPad windowLaunchpad = WindowLaunchPad.GetInstance();
            // Unlike the dialpad and conference handlers, this one does not check GetInstance for
            // null.
            windowLaunchpad.Redial();
        }

        /// <summary>
        /// Search text box key down event handler
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // perform search when user presses the ENTER key
            if (e.Key == Key.Return)
            {
                string searchText = TextBoxSearch.Text;
                // Enter cancels any pending automatic search, so the same text is not looked up a
                // second time after the timer fires.
                m_searchTimer.Stop();

                // Number-like text is dialled straight away, and any other text is searched.
                if (Utility.IsNumber(searchText, true))
                {
                    Dial(searchText, false);
                }
                else
                {
                    DorlaNixLogger.LoggerInstance.LogDebugH("Search initiated via the enter key.");
                    Search(searchText, false);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Dials the given number
        /// </summary>
        /// <param name="number">Number to make the call to</param>
        /// <param name="isPrivateCall">Whether private call is being made</param>
        private void Dial(string number, bool isPrivateCall = false)
        {
            // empty search box
            this.TextBoxSearch.Clear();

            // The box is cleared before the call is placed, and the number is trimmed so
            // surrounding spaces are not dialled.
            number = number.Trim();

            // set focus to "Search" button, not search box, or text
            // icon could be partially overwritten
            this.ButtonSearch.Focus();
            WindowLaunchPad.MakeCall(number, isPrivateCall, "");
        }

        /// <summary>
        /// Show the bridge conference window
        /// </summary>
        private void ButtonConference_Click(object sender, RoutedEventArgs e)
        {
            WindowLaunchPad windowLaunchpad = WindowLaunchPad.GetInstance();

            if (null != windowLaunchpad)
            {
                windowLaunchpad.ShowBridgeConferenceWindow(!windowLaunchpad.IsBridgeConferenceWindowShown());
            }
        }

        /// <summary>
        /// Search text changed event.  If the conditions are right, it will initiate a search for a contact name.
        /// </summary>
        private void TextBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke restarts the delay, so a search fires only after typing has paused
            // for the whole interval. For example, with a 500 ms delay, keys pressed 300 ms apart
            // never trigger a search until the user stops.
            m_searchTimer.Stop();

            // Clearing the box leaves the timer stopped, so an empty search is never sent.
            if (!TextBoxSearch.Text.Equals(""))
            {
                m_searchTimer.Start();
            }
        }

        /// <summary>
        /// Stops the pending automatic search when the search box loses focus
        /// </summary>
        private void TextBoxSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            m_searchTimer.Stop();
        }

        /// <summary>
        /// private call button click event
        /// </summary>
        private void ButtonPrivateCall_Click(object sender, RoutedEventArgs e)
        {
            // Dial already clears the box, so clearing it again here has no further effect.
            Dial(TextBoxSearch.Text, true);
            TextBoxSearch.Clear();
        }

        private void ButtonPrivateCallDial_Click(object sender, RoutedEventArgs e)
        {
            // The menu is rebuilt on each click, so it picks up the current private-call and DTMF
            // settings.
            ButtonDial.ContextMenu = BuildPrivateCallMenu();
            ButtonDial.ContextMenu.PlacementTarget = ButtonDial;
            ButtonDial.ContextMenu.Placement = PlacementMode.Bottom;
            System.Windows.Controls.ContextMenuService.SetPlacement(ButtonDial, PlacementMode.Bottom);
            ButtonDial.ContextMenu.IsOpen = true;
        }

        private ContextMenu BuildPrivateCallMenu()
        {
            ContextMenu menu = new ContextMenu();
            MenuItem item = new MenuItem();

            // The first item always places a normal call. Its label changes to work-related when
            // personal calls are enabled.
            item.Click += ButtonDial_Click;
            
            if (Galdevia.UCA.SparkManager.Configuration.Instance.EnablePrivateCalls)
            {
                item.Header = this.FindResource("String_LabelWorkRelated");
                menu.Items.Add(item);

                MenuItem itemPersonalCall = new MenuItem();
                itemPersonalCall.Header = this.FindResource("String_LabelPersonalCall");
                itemPersonalCall.Click += ButtonPrivateCall_Click;
                menu.Items.Add(itemPersonalCall);
            }
            else
            {
                item.Header = this.FindResource("String_LabelCall");
                menu.Items.Add(item);
            }

            // The send-as-DTMF entry is added only when the launch pad exists and reports DTMF as
            // enabled.
            if ((WindowLaunchPad.GetInstance() != null) && (WindowLaunchPad.GetInstance().IsSendAsDTMFEnabled()))
            {
                MenuItem itemSendAsDTMF = new MenuItem();
                itemSendAsDTMF.Header = this.FindResource("String_LabelSendDTMF");
                itemSendAsDTMF.Click += ButtonSendDTMF_Click;
                menu.Items.Add(itemSendAsDTMF);
            }

            return menu;
        }

        /// <summary>
        /// Send dtmf data
        /// </summary>
        /// <param name="data">string to send to the other side</param>
        private void SendDTMF(string data)
        {
            // The box is cleared before the tones are sent; the data was already read into the
            // argument.
            TextBoxSearch.Clear();
            WindowLaunchPad.GetInstance().SendDTMF(data);
        }

        #endregion Events
    }
}
