/*
 * Renders a contact's phone, email, chat and video buttons. Each button gets a context menu built
 * from the Numbers collection and a style picked from the Channels presence data. A number change
 * or a session change first rebuilds the context menus. The UpdateXChannel methods then read those
 * menus to decide visibility and whether to use the "Menu" style variant, so menus must exist
 * before a button is restyled. Clicking a button acts at once when its menu holds exactly one
 * entry, and opens the menu below the button when it holds more. numberLock serialises reading
 * Numbers and rebuilding the menus.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galdevia.UCA.SparkManager;
using static dorlanix.Config.AdminConfig;
using dorlanix.Controls;
using dorlanix.Info;
using dorlanix.Info.Contacts;
using dorlanix.Info.Presence;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix
{
    public partial class UserControlContactDevices
    {
        /// <summary>
        /// Read only when BuildPhoneMenu runs: true adds the DTMF submenu to the phone menu.
        /// Changing it later has no effect until the next rebuild from Numbers or a session change.
        /// </summary>
        public bool IsContactsTab { get; set; }

        #region Dependency Properties

        /// <summary>
        /// Has no change callback. The menu builders read Contact only when they run, so a new
        /// Contact shows up in the menus only after the next Numbers change or session change.
        /// </summary>
        public static readonly DependencyProperty ContactProperty =
            DependencyProperty.Register(
                "Contact",
                typeof(Contact),
                typeof(UserControlContactDevices),
                new FrameworkPropertyMetadata());

        /// <summary>
        /// Any change restyles the phone, chat and video buttons through UpdateDeviceStatus. The
        /// email button is left as is, because it takes no presence data.
        /// </summary>
        public static readonly DependencyProperty ChannelsProperty =
            DependencyProperty.Register(
                "Channels",
                typeof(IEnumerable<PresenceElement>),
                typeof(UserControlContactDevices),
                new FrameworkPropertyMetadata(null, OnChannelsChanged));

        /// <summary>
        /// WPF does not raise the change callback for the metadata default. The buttons' menus are
        /// therefore built only once Numbers is assigned a value that differs from the current one.
        /// </summary>
        public static readonly DependencyProperty NumbersProperty =
            DependencyProperty.Register(
                "Numbers",
                typeof(Collection<ContactNumber>),
                typeof(UserControlContactDevices),
                new FrameworkPropertyMetadata(new Collection<ContactNumber>(), OnNumbersChanged));

        /// <summary>
        /// All four Show flags default to true. Each change restyles only its own button with the
        /// current Channels.
        /// </summary>
        public static readonly DependencyProperty ShowCallDeviceProperty =
            DependencyProperty.Register(
                "ShowCallDevice",
                typeof(bool),
                typeof(UserControlContactDevices),
                new FrameworkPropertyMetadata(true, OnShowCallDeviceChanged));

        public static readonly DependencyProperty ShowEmailDeviceProperty =
            DependencyProperty.Register(
                "ShowEmailDevice",
                typeof(bool),
                typeof(UserControlContactDevices),
                new FrameworkPropertyMetadata(true, OnShowEmailDeviceChanged));

        public static readonly DependencyProperty ShowImDeviceProperty =
            DependencyProperty.Register(
                "ShowIMDevice",
                typeof(bool),
                typeof(UserControlContactDevices),
                new FrameworkPropertyMetadata(true, OnShowImDeviceChanged));

        public static readonly DependencyProperty ShowVideoDeviceProperty =
            DependencyProperty.Register(
                "ShowVideoDevice",
                typeof(bool),
                typeof(UserControlContactDevices),
                new FrameworkPropertyMetadata(true, OnShowVideoDeviceChanged));

        /// <summary>
        /// Plain dependency-property wrapper; callers should assign it before Numbers so the
        /// duplicate clean-up and IM-handle checks in the menu builders see the right contact.
        /// </summary>
        public Contact Contact
        {
            get { return (Contact)GetValue(ContactProperty); }
            set { SetValue(ContactProperty, value); }
        }

        public IEnumerable<PresenceElement> Channels
        {
            get { return (IEnumerable<PresenceElement>)GetValue(ChannelsProperty); }
            set { SetValue(ChannelsProperty, value); }
        }

        /// <summary>
        /// Monitor locks are re-entrant on the same thread, which matters here. The Numbers setter
        /// holds this lock while SetValue fires OnNumbersChanged, and UpdateNumbers takes the lock
        /// again. UpdatePhoneButton likewise holds it while reading Numbers.
        /// </summary>
        readonly object numberLock = new object();

        /// <summary>
        /// Reads and writes go through numberLock, so a read cannot interleave with a menu rebuild
        /// that holds the same lock.
        /// </summary>
        public Collection<ContactNumber> Numbers
        {
            get
            {
                Collection<ContactNumber> result;
                lock (numberLock)
                {
                    result = (Collection<ContactNumber>)GetValue(NumbersProperty);
                }

                return result;
            }
            // SetValue raises OnNumbersChanged synchronously while the lock is still held, so the
            // menus are rebuilt before the setter returns.
            set
            {
                lock (numberLock)
                {
                    SetValue(NumbersProperty, value);
                }
            }
        }

        public bool ShowCallDevice
        {
            get { return (bool)GetValue(ShowCallDeviceProperty); }
            set { SetValue(ShowCallDeviceProperty, value); }
        }

        public bool ShowIMDevice
        {
            get { return (bool)GetValue(ShowImDeviceProperty); }
            set { SetValue(ShowImDeviceProperty, value); }
        }


        public bool ShowEmailDevice
        {
            get { return (bool)GetValue(ShowEmailDeviceProperty); }
            set { SetValue(ShowEmailDeviceProperty, value); }
        }

        public bool ShowVideoDevice
        {
            get { return (bool)GetValue(ShowVideoDeviceProperty); }
            set { SetValue(ShowVideoDeviceProperty, value); }
        }
        #endregion

        #region Dependency Properties Callbacks

        /// <summary>
        /// The new channel set arrives in args.NewValue. It is passed straight on, because the
        /// Channels property and the callback argument hold the same value at this point.
        /// </summary>
        static void OnChannelsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var userControl = (UserControlContactDevices)obj;
            userControl.UpdateDeviceStatus((IEnumerable<PresenceElement>)args.NewValue);
        }

        /// <summary>
        /// A null new value reaches UpdateNumbers, which returns early and keeps the previous
        /// menus.
        /// </summary>
        static void OnNumbersChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var userControl = (UserControlContactDevices)obj;
            userControl.UpdateNumbers((Collection<ContactNumber>)args.NewValue);
        }

        /// <summary>
        /// Restyles the phone button using whatever Channels currently holds. The email and IM
        /// callbacks below follow the same pattern for their own buttons.
        /// </summary>
        static void OnShowCallDeviceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var userControl = (UserControlContactDevices)obj;
            userControl.ShowCallDevice = (bool)args.NewValue;
            userControl.UpdatePhoneChannel(userControl.Channels);
        }

        static void OnShowEmailDeviceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var userControl = (UserControlContactDevices)obj;
            userControl.ShowEmailDevice = (bool)args.NewValue;
            userControl.UpdateEmailChannel();
        }

        static void OnShowImDeviceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var userControl = (UserControlContactDevices)obj;
            userControl.ShowIMDevice = (bool)args.NewValue;
            userControl.UpdateIMChannel(userControl.Channels);
        }

        static void OnShowVideoDeviceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var userControl = (UserControlContactDevices)obj;
            userControl.ShowVideoDevice = (bool)args.NewValue;
            userControl.UpdateVideoChannel(userControl.Channels);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to the static session event at construction, so menus are refreshed even
        /// before the first Loaded.
        /// </summary>
        public UserControlContactDevices()
        {
            InitializeComponent();

            WindowLaunchPad.SessionStateChanged += OnSessionStateChanged;
            // Unsubscribing on Unloaded drops the static event's reference to this control. A
            // control loaded again after that subscribes again on Loaded, so it keeps getting
            // session updates.
            this.Unloaded += (s, e) => WindowLaunchPad.SessionStateChanged -= OnSessionStateChanged;
            this.Loaded += (s, e) =>
            {
                // Removing before adding keeps exactly one subscription. Without the removal, the
                // first Loaded would add a second handler on top of the constructor's, and each
                // session change would rebuild the phone menu twice.
                WindowLaunchPad.SessionStateChanged -= OnSessionStateChanged;
                WindowLaunchPad.SessionStateChanged += OnSessionStateChanged;
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Summary of one presence category. Unknown means no presence data, Available means at
        /// least one channel is available, Conditional means some channel is busy, away or similar,
        /// and Unavailable covers everything else.
        /// </summary>
        enum ChannelState
        {
            Unknown = 0,
            Available,
            Conditional,
            Unavailable
        }

        #endregion

        #region Methods

        /// <summary>
        /// Email is not included, since email has no presence category.
        /// </summary>
        void UpdateDeviceStatus(IEnumerable<PresenceElement> channels)
        {
            UpdatePhoneChannel(channels);
            UpdateIMChannel(channels);
            UpdateVideoChannel(channels);
        }

        /// <summary>
        /// The style key combines two inputs: the voice-presence summary and whether the menu
        /// offers a choice. For example, an Available voice state and two menu entries give
        /// "ButtonChannelCallAvailableMenuStyle".
        /// </summary>
        void UpdatePhoneChannel(IEnumerable<PresenceElement> channels)
        {
            var channelSummaryState = GetChannelState(channels.GetVoice());
            var visibility = Visibility.Hidden;
            bool hasMultipleNumbers = false;

            // A missing or empty menu leaves the button Hidden. Hidden, unlike Collapsed, still
            // reserves the button's layout space.
            if (this.ShowCallDevice && ButtonPhone.ContextMenu != null && ButtonPhone.ContextMenu.HasItems)
            {
                visibility = Visibility.Visible;
                // With private calls enabled, the button is styled as a menu even with a single
                // number, since a call can then be normal or private.
                if (ButtonPhone.ContextMenu.Items.Count > 1 || WindowLaunchPad.SparkConfig.EnablePrivateCalls)
                {
                    hasMultipleNumbers = true;
                }
            }

            // All four enum values have a case, so styleKey is always set to one of the eight
            // keys.
            string styleKey = "";
            switch (channelSummaryState)
            {
                case ChannelState.Unknown:
                    styleKey = hasMultipleNumbers ? "ButtonChannelCallNoPresenceMenuStyle" : "ButtonChannelCallNoPresenceStyle";
                    break;

                case ChannelState.Available:
                    styleKey = hasMultipleNumbers ? "ButtonChannelCallAvailableMenuStyle" : "ButtonChannelCallAvailableStyle";
                    break;

                case ChannelState.Conditional:
                    styleKey = hasMultipleNumbers ? "ButtonChannelCallConditionalMenuStyle" : "ButtonChannelCallConditionalStyle";
                    break;

                case ChannelState.Unavailable:
                    styleKey = hasMultipleNumbers ? "ButtonChannelCallUnavailableMenuStyle" : "ButtonChannelCallUnavailableStyle";
                    break;
            }

            // A resource reference rather than a direct Style assignment, so the button follows
            // the key even if the resource dictionary is swapped or loaded later.
            ButtonPhone.SetResourceReference(StyleProperty, styleKey);
            // Only assigns when the value differs, which avoids a redundant property change and
            // layout pass.
            if (ButtonPhone.Visibility != visibility)
            {
                ButtonPhone.Visibility = visibility;
            }
        }

        /// <summary>
        /// Email has no presence source. It is styled like the other buttons, but with a fixed
        /// Unknown state.
        /// </summary>
        void UpdateEmailChannel()
        {
            // Fixed at Unknown, so only the two NoPresence email styles can be chosen. The other
            // cases stay unreachable unless this line changes.
            var channelSummaryState = ChannelState.Unknown;
            var visibility = Visibility.Hidden;
            bool hasMultipleNumbers = false;

            if (this.ShowEmailDevice && ButtonEmail.ContextMenu != null && ButtonEmail.ContextMenu.HasItems)
            {
                visibility = Visibility.Visible;
                if (ButtonEmail.ContextMenu.Items.Count > 1)
                {
                    hasMultipleNumbers = true;
                }
            }

            string styleKey = "";
            switch (channelSummaryState)
            {
                case ChannelState.Unknown:
                    styleKey = hasMultipleNumbers ? "ButtonChannelEmailNoPresenceMenuStyle" : "ButtonChannelEmailNoPresenceStyle";
                    break;

                case ChannelState.Available:
                    styleKey = hasMultipleNumbers ? "ButtonChannelEmailAvailableMenuStyle" : "ButtonChannelEmailAvailableStyle";
                    break;

                case ChannelState.Conditional:
                    styleKey = hasMultipleNumbers ? "ButtonChannelEmailConditionalMenuStyle" : "ButtonChannelEmailConditionalStyle";
                    break;

                case ChannelState.Unavailable:
                    styleKey = hasMultipleNumbers ? "ButtonChannelEmailUnavailableMenuStyle" : "ButtonChannelEmailUnavailableStyle";
                    break;
            }

            ButtonEmail.SetResourceReference(StyleProperty, styleKey);
            if (ButtonEmail.Visibility != visibility)
            {
                ButtonEmail.Visibility = visibility;
            }
        }

        /// <summary>
        /// Same pattern as UpdatePhoneChannel, but driven by IM presence and the chat menu, and
        /// without the private-call rule.
        /// </summary>
        void UpdateIMChannel(IEnumerable<PresenceElement> channels)
        {
            var channelSummaryState = GetChannelState(channels.GetIm());
            var visibility = Visibility.Hidden;
            bool hasMultipleNumbers = false;

            if (this.ShowIMDevice && ButtonChat.ContextMenu != null && ButtonChat.ContextMenu.HasItems)
            {
                visibility = Visibility.Visible;
                if (ButtonChat.ContextMenu.Items.Count > 1)
                {
                    hasMultipleNumbers = true;
                }
            }

            string styleKey = "";
            switch (channelSummaryState)
            {
                case ChannelState.Unknown:
                    styleKey = hasMultipleNumbers ? "ButtonChannelChatNoPresenceMenuStyle" : "ButtonChannelChatNoPresenceStyle";
                    break;

                case ChannelState.Available:
                    styleKey = hasMultipleNumbers ? "ButtonChannelChatAvailableMenuStyle" : "ButtonChannelChatAvailableStyle";
                    break;

                case ChannelState.Conditional:
                    styleKey = hasMultipleNumbers ? "ButtonChannelChatConditionalMenuStyle" : "ButtonChannelChatConditionalStyle";
                    break;

                case ChannelState.Unavailable:
                    styleKey = hasMultipleNumbers ? "ButtonChannelChatUnavailableMenuStyle" : "ButtonChannelChatUnavailableStyle";
                    break;
            }

            ButtonChat.SetResourceReference(StyleProperty, styleKey);
            if (ButtonChat.Visibility != visibility)
            {
                ButtonChat.Visibility = visibility;
            }
        }

        /// <summary>
        /// The video button shares the phone button's menu object, so "multiple" means more than
        /// one phone menu entry.
        /// </summary>
        void UpdateVideoChannel(IEnumerable<PresenceElement> channels)
        {
            var channelSummaryState = GetChannelState(channels.GetVideo());
            var visibility = Visibility.Hidden;
            bool hasMultipleNumbers = false;

            // Video needs four things to be visible: video available on the launch pad, the Show
            // flag, a non-empty menu, and known video presence. With Unknown presence it stays
            // Hidden, even though a NoPresence style key is still assigned.
            if ((WindowLaunchPad.GetInstance().IsVideoAvailable()) && this.ShowVideoDevice
                && ButtonVideo.ContextMenu != null && ButtonVideo.ContextMenu.HasItems
                && channelSummaryState != ChannelState.Unknown)
            {
                visibility = Visibility.Visible;
                if (ButtonVideo.ContextMenu.Items.Count > 1)
                {
                    hasMultipleNumbers = true;
                }
            }

            string styleKey = "";
            switch (channelSummaryState)
            {
                case ChannelState.Unknown:
                    styleKey = hasMultipleNumbers ? "ButtonChannelVideoNoPresenceMenuStyle" : "ButtonChannelVideoNoPresenceStyle";
                    break;

                case ChannelState.Available:
                    styleKey = hasMultipleNumbers ? "ButtonChannelVideoAvailableMenuStyle" : "ButtonChannelVideoAvailableStyle";
                    break;

                case ChannelState.Conditional:
                    styleKey = hasMultipleNumbers ? "ButtonChannelVideoConditionalMenuStyle" : "ButtonChannelVideoConditionalStyle";
                    break;

                case ChannelState.Unavailable:
                    styleKey = hasMultipleNumbers ? "ButtonChannelVideoUnavailableMenuStyle" : "ButtonChannelVideoUnavailableStyle";
                    break;
            }

            ButtonVideo.SetResourceReference(StyleProperty, styleKey);
            if (ButtonVideo.Visibility != visibility)
            {
                ButtonVideo.Visibility = visibility;
            }
        }


        /// <summary>
        /// A null or empty input gives Unknown. Otherwise the result starts at Unavailable, and the
        /// first Available channel ends the scan. For example, [Away, Busy] gives Conditional,
        /// [Away, Available] stops at Available, and channels that map to any other availability
        /// leave the result unchanged.
        /// </summary>
        ChannelState GetChannelState(IEnumerable<PresenceElement> channels)
        {
            var result = ChannelState.Unknown;
            if (channels != null && channels.Any())
            {
                result = ChannelState.Unavailable;
                // A Conditional result is never downgraded by a later channel. It can only be
                // raised to Available.
                foreach (var channel in channels)
                {
                    var newState = ChannelState.Unavailable;
                    switch (PresenceInfo.ToAvailability(channel.state))
                    {
                        case AvailabilityState.Available:
                            newState = ChannelState.Available;
                            break;
                        case AvailabilityState.Busy:
                        case AvailabilityState.Away:
                        case AvailabilityState.DoNotDisturb:
                        case AvailabilityState.OnPhoneCall:
                            newState = ChannelState.Conditional;
                            break;
                    }

                    if (newState == ChannelState.Available)
                    {
                        result = newState;
                        break;
                    }

                    if (newState == ChannelState.Conditional)
                    {
                        result = newState;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds all four menus, then restyles every button. The restyling must come second,
        /// because each UpdateXChannel reads the freshly built ContextMenu to decide visibility and
        /// the multiple-entry style.
        /// </summary>
        void UpdateNumbers(Collection<ContactNumber> numbers)
        {
            lock (numberLock)
            {
                // Null returns before any menu is touched, so the previous menus and styles stay
                // in place.
                if (numbers == null)
                {
                    return;
                }

                ButtonPhone.ContextMenu = BuildPhoneMenu(numbers);
                ButtonEmail.ContextMenu = BuildEmailMenu(numbers);
                ButtonChat.ContextMenu = BuildChatMenu(numbers);
                // One ContextMenu instance is shared by the phone and video buttons. Both then
                // offer the same call entries and call the same handlers.
                ButtonVideo.ContextMenu = ButtonPhone.ContextMenu;

                UpdatePhoneChannel(this.Channels);
                UpdateEmailChannel();
                UpdateIMChannel(this.Channels);
                UpdateVideoChannel(this.Channels);
            }
        }

        #region Synchrnous Menu Builder

        /// <summary>
        /// Builds a flat menu: one call entry per distinct number first, then optionally a
        /// private-call submenu and a DTMF submenu. These submenus copy each entry's header but
        /// attach different click handlers.
        /// </summary>
        ContextMenu BuildPhoneMenu(IEnumerable<ContactNumber> numbers)
        {
            var menu = new ContextMenu();

            var phoneSubMenu = BuildPhoneSubMenu(numbers);

            // Call entries go directly into the top-level menu. A single number with no extra
            // submenus therefore gives a one-item menu, which GetCallNumber dials without opening
            // the menu.
            foreach (var subMenuItem in phoneSubMenu)
            {
                menu.Items.Add(subMenuItem);
            }

            // Add a special menu called Private Call which has submenu items identical to the Phone Call's ones but
            // with the click runs different callback which is to send off private call request...
            if (WindowLaunchPad.SparkConfig.EnablePrivateCalls && phoneSubMenu.Count > 0)
            {
                // Copies are needed because a MenuItem can have only one parent. The handler reads
                // the number back out of the header text, just as a normal call does.
                var privateCallMenu = new MenuItem { Header = this.FindResource("String_LabelPersonalCall") };
                foreach (var subMenuItem in phoneSubMenu)
                {
                    var subMenuItemCopy = new MenuItem { Header = subMenuItem.Header };
                    subMenuItemCopy.Click += menuItemPrivateCall_Click;
                    privateCallMenu.Items.Add(subMenuItemCopy);
                }

                menu.Items.Add(privateCallMenu);
            }

            // Add a special menu called Send DTMF which has submenu items identical to the Phone Call's ones but with the click runs different callback which is to send off DTMF...
            if (IsContactsTab && WindowLaunchPad.GetInstance() != null
                && WindowLaunchPad.GetInstance().IsSendAsDTMFEnabled()
                && phoneSubMenu.Count > 0)
            {
                // Only on the contacts tab, and only when the launch pad exists and enables
                // send-as-DTMF. Clicking an entry sends the number as DTMF instead of dialling it.
                var DTMFMenu = new MenuItem { Header = this.FindResource("String_LabelSendDTMF") };
                foreach (var subMenuItem in phoneSubMenu)
                {
                    var subMenuItemCopy = new MenuItem { Header = subMenuItem.Header };
                    subMenuItemCopy.Click += menuItemSendDTMF_Click;
                    DTMFMenu.Items.Add(subMenuItemCopy);
                }

                menu.Items.Add(DTMFMenu);
            }


            return menu;
        }

        /// <summary>
        /// Turns each number into a header of the form "label:  value" with two spaces after the
        /// colon. Numbers whose type gets no label are skipped, as are invalid data and headers
        /// already produced.
        /// </summary>
        List<MenuItem> BuildPhoneSubMenu(IEnumerable<ContactNumber> numbers)
        {
            var menuHeaders = new List<string>();
            var subMenu = new List<MenuItem>();
            if (numbers != null)
            {
                // Duplicates are pruned against Contact before labelling. The header check below
                // also catches numbers that differ only after the "@" suffix is stripped.
                var filteredNumbers = Utility.CleanUpDuplicatedNumbers(numbers, Contact, true);

                foreach (var number in filteredNumbers)
                {
                    if (number != null)
                    {
                        string prefix = "";
                        string value = number.data;

                        if (value.IndexOf("@") > 0)
                        {
                            value = value.Substring(0, value.IndexOf("@"));
                        }

                        switch (number.type)
                        {
                            case ContactNumberType.TYPE.SIP:
                                if (EndpointManager.UsingSIP)
                                {
                                    // Accepts only digits, "+" and "#". For example, "+4930123"
                                    // matches, "alice" does not, and "12*3" does not.
                                    var regex = new Regex(@"^[\d+#]+$");

                                    // If E.164 or PBX extension dial plan number, dialable, display as "Work".
                                    if (!Contact.IsImHandle(number) && regex.IsMatch(value))
                                    {
                                        prefix = this.FindResource("String_LabelWork").ToString();
                                    }
                                }   

                                break;

                            case ContactNumberType.TYPE.OFFICE:
                                prefix = this.FindResource("String_LabelOffice").ToString();
                                break;

                            case ContactNumberType.TYPE.PHONE:
                                prefix = this.FindResource("String_LabelWork").ToString();
                                break;

                            case ContactNumberType.TYPE.MOBILE:
                                prefix = this.FindResource("String_LabelMobile").ToString();
                                break;

                            case ContactNumberType.TYPE.HomeHandle:
                                prefix = this.FindResource("String_LabelHome").ToString();
                                break;

                            case ContactNumberType.TYPE.PAGER:
                                prefix = this.FindResource("String_LabelPager").ToString();
                                break;

                            case ContactNumberType.TYPE.EVENTPHONE:
                                if (Utility.IsNumber(value))
                                {
                                    prefix = this.FindResource("String_LabelWork").ToString();
                                }
                                break;
                        }

                        // Validity is checked on the original data, not on the stripped value
                        // shown in the header.
                        if (prefix != "" && Contact.IsDataValid(number.data))
                        {
                            //add the device type + number to menu header 
                            var menuHeader = string.Format("{0}:  {1}", prefix, value);
                            // Two numbers with the same label and stripped value yield one entry.
                            // For example, "4711@a" and "4711@b", both Office, appear once.
                            if (!menuHeaders.Contains(menuHeader))
                            {
                                menuHeaders.Add(menuHeader);

                                var subMenuItem = new MenuItem();
                                subMenuItem.Header = menuHeader;
                                subMenuItem.Click += menuItemCall_Click;
                                subMenu.Add(subMenuItem);
                            }
                        }
                    }
                }
            }

            return subMenu;
        }

        /// <summary>
        /// Collects three deduplicated lists: plain email addresses, fax gateway addresses and SMS
        /// gateway addresses. It emits them in that order, each entry tagged with its target
        /// address for menuItemEmail_Click.
        /// </summary>
        ContextMenu BuildEmailMenu(IEnumerable<ContactNumber> numbers)
        {
            var menu = new ContextMenu();

            var emailList = new List<string>();
            var faxList = new List<string>();
            var smsList = new List<string>();

            if (numbers != null)
            {
                foreach (var number in numbers)
                {
                    if (number != null && Contact.IsDataValid(number.data))
                    {
                        string value = number.data.Trim();
                        var index = value.IndexOf(":");
                        if (index != -1)
                        {
                            value = value.Remove(0, index + 1);
                        }

                        switch (number.type)
                        {
                            // SIP entries never reach the lists. The continue skips straight to
                            // the next number.
                            case ContactNumberType.TYPE.SIP:
                                // Don't support this type of dial out.
                                continue;
                            case ContactNumberType.TYPE.EMailAddress:
                                if (!emailList.Contains(value))
                                {
                                    emailList.Add(value);
                                }

                                break;
                            case ContactNumberType.TYPE.MOBILE:
                                // Mobile numbers become SMS addresses only when a gateway is
                                // configured. Otherwise they are left out of this menu.
                                if (!string.IsNullOrWhiteSpace(InstallConfig.SmsGateway))
                                {
                                    if (value.IndexOf("@") > 0)
                                    {
                                        value = value.Substring(0, value.IndexOf("@"));
                                    }
                                    // Built as prefix, then normalised number, then "@gateway".
                                    // For example, "0171555@host" is cut to "0171555", normalised,
                                    // and joined to the configured SmsPrefix and SmsGateway.
                                    value = InstallConfig.SmsPrefix + Utility.GetNormalizedPhoneNumber(value) + "@" + InstallConfig.SmsGateway;
                                    if (!smsList.Contains(value))
                                    {
                                        smsList.Add(value);
                                    }
                                }
                                break;
                            case ContactNumberType.TYPE.FAX:
                                // Same construction as SMS, using the fax prefix and gateway. It
                                // is skipped when no fax gateway is configured.
                                if (!string.IsNullOrWhiteSpace(InstallConfig.FaxGateway))//fax call addr
                                {
                                    if (value.IndexOf("@") > 0)
                                    {
                                        value = value.Substring(0, value.IndexOf("@"));
                                    }
                                    value = InstallConfig.FaxPrefix + Utility.GetNormalizedPhoneNumber(value) + "@" + InstallConfig.FaxGateway;
                                    if (!faxList.Contains(value))
                                    {
                                        faxList.Add(value);
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            // Uses the same "label:  value" layout as the phone headers. The click handlers take
            // the address from Tag, not from the header.
            string format = "{0}:  {1}";

            foreach (var email in emailList)
            {
                var menuItem = new MenuItem();
                // The leading underscore makes the label's first character the menu item's access
                // key in WPF.
                menuItem.Header = string.Format(format, "_" + this.FindResource("String_LabelEmail"), email);
                menuItem.Tag = email;
                menuItem.Click += menuItemEmail_Click;
                menu.Items.Add(menuItem);
            }

            foreach (var fax in faxList)
            {
                var menuItem = new MenuItem();
                menuItem.Header = string.Format(format, "_" + this.FindResource("String_LabelFax"), fax);
                menuItem.Tag = fax;
                menuItem.Click += menuItemEmail_Click;
                menu.Items.Add(menuItem);
            }

            foreach (var sms in smsList)
            {
                var menuItem = new MenuItem();
                menuItem.Header = string.Format(format, "_" + this.FindResource("String_LabelSMS"), sms);
                menuItem.Tag = sms;
                menuItem.Click += menuItemEmail_Click;
                menu.Items.Add(menuItem);
            }

            return menu;
        }

        /// <summary>
        /// SIP IM handles give styled IM entries when presence is in use. IMHandle numbers give
        /// plain entries headed with their raw data. Every entry carries its ContactNumber in Tag
        /// for SendStartImSessionRequest.
        /// </summary>
        ContextMenu BuildChatMenu(IEnumerable<ContactNumber> numbers)
        {
            var menu = new ContextMenu();

            ContactNumber imWebUrl = null;

            if (numbers != null)
            {
                foreach (var number in numbers)
                {
                    // Null entries are skipped without touching imWebUrl.
                    if (number == null) continue;

                    switch (number.type)
                    {
                        case ContactNumberType.TYPE.SIP:
                            // Requires three things: presence in use, an IM handle, and a subtype
                            // other than email address. Any other SIP number goes to the else
                            // branch and becomes the fallback candidate.
                            if (EndpointManager.GetInstance().UsingPresence && Contact.IsImHandle(number) && number.handleSubtype != HandleSubtype.TYPE.EMAIL_ADDRESS)
                            {
                                if (Contact.IsDataValid(number.data))
                                {
                                    var subMenu = GetImMenuItem(number);
                                    if (subMenu != null)
                                    {
                                        subMenu.Click += menuItemChat_Click;
                                        menu.Items.Add(subMenu);
                                    }
                                }
                            }
                            else
                            {
                                // Overwritten on each such number, so only the last non-IM SIP
                                // number is kept as the fallback.
                                imWebUrl = number;
                            }
                            break;
                        case ContactNumberType.TYPE.IMHandle:
                            if (Contact.IsDataValid(number.data))
                            {
                                var subMenu = new MenuItem { Header = number.data, Tag = number };
                                subMenu.Click += menuItemChat_Click;
                                menu.Items.Add(subMenu);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Add special case for IM_WEB_URL that only has im sub menu item
            if (!menu.HasItems && EndpointManager.GetInstance().UsingPresence && imWebUrl != null && !Utility.IsPPMHandle(imWebUrl.data) /* Must not be PPM handle or PPM cannot look up its presence. */)
            {
                // Used only when no other chat entry was produced. This keeps the button usable
                // for a contact whose only SIP entry is not an IM handle.
                var subMenu = GetImMenuItem(imWebUrl);
                subMenu.Click += menuItemChat_Click;
                menu.Items.Add(subMenu);
            }

            return menu;
        }

        #endregion

        /// <summary>
        /// Blank or whitespace numbers do nothing. The call goes out with the contact's display
        /// name, or an empty name when no Contact is set.
        /// </summary>
        void Call(string number, bool isPrivateCall = false)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                return;
            }

            string dispName = (Contact != null) ? Contact.DisplayName : "";
            WindowLaunchPad.MakeCall(number, isPrivateCall, dispName);
        }

        /// <summary>
        /// Always returns a new item with its style chosen by handle subtype and the number in Tag.
        /// It sets no Header, so what the item shows comes from the style.
        /// </summary>
        public static MenuItem GetImMenuItem(ContactNumber number)
        {
            var menuItem = new MenuItem();
            switch (number.handleSubtype)
            {
                case HandleSubtype.TYPE.XMPP:
                    menuItem.Style = Application.Current.FindResource("MenuItemIMGaldeviaStyle") as Style;
                    break;
                case HandleSubtype.TYPE.SAMETIME:
                    menuItem.Style = Application.Current.FindResource("MenuItemIMSametimeStyle") as Style;
                    break;
                case HandleSubtype.TYPE.MOC:
                    menuItem.Style = Application.Current.FindResource("MenuItemIMMOCStyle") as Style;
                    break;
                case HandleSubtype.TYPE.GOOGLEPRESENCE:
                    menuItem.Style = Application.Current.FindResource("MenuItemIMGoogleTalkStyle") as Style;
                    break;
                // Unlisted subtypes get the other-XMPP style under SIP and the default style
                // otherwise.
                default:
                    if (EndpointManager.UsingSIP)
                    {
                        menuItem.Style = Application.Current.FindResource("MenuItemIMOtherXMPPStyle") as Style;
                    }
                    else
                    {
                        menuItem.Style = Application.Current.FindResource("MenuItemIMGaldeviaStyle") as Style;
                    }
                    break;
            }

            menuItem.Tag = number;
            return menuItem;
        }

        /// <summary>
        /// Session changes can switch private calls or DTMF on or off, so only the phone and shared
        /// video menu are rebuilt.
        /// </summary>
        void OnSessionStateChanged(object sender, EventArgs e)
        {
            UpdatePhoneButton();
        }

        /// <summary>
        /// Rebuilds from the current Numbers rather than from a passed collection, because the
        /// session event carries no number data.
        /// </summary>
        void UpdatePhoneButton()
        {
            // Holds the same lock as UpdateNumbers, so a session refresh and a Numbers change
            // cannot rebuild the phone menu at the same time.
            lock (numberLock)
            {
                ButtonPhone.ContextMenu = BuildPhoneMenu(this.Numbers);
                ButtonVideo.ContextMenu = ButtonPhone.ContextMenu;
                UpdatePhoneChannel(this.Channels);
                UpdateVideoChannel(this.Channels);
            }
        }

        #endregion

        #region Events Handlers

        /// <summary>
        /// The number is taken from the clicked item (e.OriginalSource). A blank result is ignored
        /// by Call.
        /// </summary>
        void menuItemCall_Click(object sender, RoutedEventArgs e)
        {
            var number = Utility.ExtractNumber(e.OriginalSource);
            Call(number);
        }

        void menuItemPrivateCall_Click(object sender, RoutedEventArgs e)
        {
            var number = Utility.ExtractNumber(e.OriginalSource);
            Call(number, true);
        }

        void menuItemSendDTMF_Click(object sender, RoutedEventArgs e)
        {
            var number = Utility.ExtractNumber(e.OriginalSource);
            if (WindowLaunchPad.GetInstance() != null) WindowLaunchPad.GetInstance().SendDTMF(number);
        }

        /// <summary>
        /// Tag holds the full target address built in BuildEmailMenu, so email, fax and SMS entries
        /// all open through the same LaunchEmail call.
        /// </summary>
        void menuItemEmail_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)e.OriginalSource;
            var address = (string)menuItem.Tag;
            Utility.LaunchEmail(address);
        }

        /// <summary>
        /// Tag holds the ContactNumber set by BuildChatMenu or GetImMenuItem.
        /// </summary>
        void menuItemChat_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)e.OriginalSource;
            var number = (ContactNumber)menuItem.Tag;
            SendStartImSessionRequest(number);
        }

        /// <summary>
        /// With an empty menu, GetCallNumber returns "" and Call returns without dialling. With
        /// more than one entry, it opens the menu and the call happens through the chosen item's
        /// click handler.
        /// </summary>
        void ButtonPhone_Click(object sender, RoutedEventArgs e)
        {
            // Do nothing when no number
            if (ButtonPhone.ContextMenu == null)
            {
                return;
            }

            // Normal call when ONLY 1 number, else popup number list for user to choose
            Call(GetCallNumber(ButtonPhone));
        }

        /// <summary>
        /// Only a one-entry menu yields a number. A larger menu is opened below the element and an
        /// empty string is returned. A menu with no entries also returns an empty string.
        /// </summary>
        string GetCallNumber(FrameworkElement contextMenuElement)
        {
            if (contextMenuElement.ContextMenu == null) return string.Empty;

            var number = "";

            // Normal call when ONLY 1 number, else popup number list for user to choose
            if (contextMenuElement.ContextMenu.Items.Count == 1)
            {
                var menuItem = (MenuItem)contextMenuElement.ContextMenu.Items[0];
                number = (string)menuItem.Header;
                // Looks for the two-space separator written by BuildPhoneSubMenu's header format.
                // For example, in "<label>:  4711" everything up to and including ":  " is
                // removed, leaving "4711".
                var index = number.IndexOf(":  ", StringComparison.Ordinal);
                if (index != -1)
                {
                    number = number.Remove(0, index + 3);
                }
            }
            else if (contextMenuElement.ContextMenu.Items.Count > 1)
            {
                // The target and placement must be set before IsOpen. Otherwise the menu opens at
                // the mouse position rather than under the button.
                contextMenuElement.ContextMenu.PlacementTarget = contextMenuElement;
                contextMenuElement.ContextMenu.Placement = PlacementMode.Bottom;
                ContextMenuService.SetPlacement(contextMenuElement, PlacementMode.Bottom);
                contextMenuElement.ContextMenu.IsOpen = true;
            }
            return number;
        }
        
        /// <summary>
        /// Mirrors ButtonPhone_Click, but launches the tagged address directly for a single entry.
        /// </summary>
        void ButtonEmail_Click(object sender, RoutedEventArgs e)
        {
            // Do nothing when no address
            if (ButtonEmail.ContextMenu == null)
            {
                return;
            }

            // Send email when single number, else popup for user to choose
            if (ButtonEmail.ContextMenu.Items.Count == 1)
            {
                var menuItem = (MenuItem)ButtonEmail.ContextMenu.Items[0];
                var email = (string)menuItem.Tag;
                Utility.LaunchEmail(email);
            }
            else if (ButtonEmail.ContextMenu.Items.Count > 1)
            {
                ButtonEmail.ContextMenu.PlacementTarget = ButtonEmail;
                ButtonEmail.ContextMenu.Placement = PlacementMode.Bottom;
                ContextMenuService.SetPlacement(ButtonEmail, PlacementMode.Bottom);
                ButtonEmail.ContextMenu.IsOpen = true;
            }
        }
        
        /// <summary>
        /// Mirrors the email button. A single entry starts an IM session with its tagged
        /// ContactNumber, while several entries open the menu.
        /// </summary>
        void ButtonChat_Click(object sender, RoutedEventArgs e)
        {
            // Do nothing when no IM address
            if (ButtonChat.ContextMenu == null)
            {
                return;
            }

            // Send realtime message when single number, else popup for user to choose
            if (ButtonChat.ContextMenu.Items.Count == 1)
            {
                var menuItem = (MenuItem)ButtonChat.ContextMenu.Items[0];
                var number = (ContactNumber)menuItem.Tag;
                SendStartImSessionRequest(number);
            }
            else if (ButtonChat.ContextMenu.Items.Count > 1)
            {
                ButtonChat.ContextMenu.PlacementTarget = ButtonChat;
                ButtonChat.ContextMenu.Placement = PlacementMode.Bottom;
                ContextMenuService.SetPlacement(ButtonChat, PlacementMode.Bottom);
                ButtonChat.ContextMenu.IsOpen = true;
            }
        }

        #endregion

        #region Invocation Methods

        /// <summary>
        /// Nothing is sent without a Contact, since the returned request id has to be stored on it.
        /// </summary>
        void SendStartImSessionRequest(ContactNumber number)
        {
            if (Contact == null) return;

            var topicInternalId = WindowLaunchPad.GetInstance().StartInstantMessageSession(number);
            // Negative ids are not stored, so a failed start leaves the contact's previous
            // StartIMSessionRequestId in place.
            if (topicInternalId > -1)
            {
                Contact.StartIMSessionRequestId = topicInternalId;
            }
        }

        #endregion
    }
}
