/*
 * Builds a WPF submenu for one contact. It sorts the contact's deduplicated numbers into phone,
 * mail and chat groups and adds call, DTMF, private-call, e-mail and chat entries, whose clicks go
 * to the launch pad window or to Utility helpers. The constructor stores the contact and flags and
 * calls BuildMenu once. When a group holds one entry, its value is kept in a field (callAddress,
 * emailAddress or chatAddress) and the top-level item itself is clickable. With several entries,
 * each becomes a sub-item whose handler reads the address back from its own Header or Tag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galdevia.UCA.SparkManager;
using dorlanix.Info.Contacts;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix.Controls {
    class ContactMenuItem: MenuItem {
        private Contact contact;
        private Collection<ContactNumber> numbers;
        /// <summary>
        /// Filled only when exactly one usable phone entry remains; the single-call,
        /// single-private-call and single-DTMF handlers all use this value.
        /// </summary>
        private String callAddress;
        /// <summary>
        /// Set only when exactly one e-mail address remains; read by menuItemEmail_Click.
        /// </summary>
        private String emailAddress;
        /// <summary>
        /// Set only when exactly one chat entry remains; menuItemChat_Click uses its type to choose
        /// between launching a chat and starting an IM session.
        /// </summary>
        private ContactNumber chatAddress;
        private bool privateCallEnable;
        private bool sendAsDTMFEnabled;
        /// <summary>
        /// Names given to the call and private-call parents; menuItemCallAddress_Click compares a
        /// clicked sub-item's parent name with menuItemPrivateCallName to decide whether the call
        /// is private.
        /// </summary>
        string menuItemCallName = "MenuItemCall";
        string menuItemPrivateCallName = "MenuItemPrivateCall";

        public ContactMenuItem(Contact contact, bool privateCallEnable, bool sendAsDTMFEnabled) {
            // With a null contact or a null Numbers collection no menu is built: the item gets no
            // header and no children, and both flags stay false.
            if (contact != null) {
                this.contact = contact;
                if (contact.Numbers != null) {
                    this.numbers = contact.Numbers;
                    this.privateCallEnable = privateCallEnable;
                    this.sendAsDTMFEnabled = sendAsDTMFEnabled;
                    BuildMenu(this.numbers);
                }
            }
        }

        /// <summary>
        /// Build the right click menu for a contact using the numbers parameter
        /// </summary>
        /// <param name="numbers"></param>
        private void BuildMenu(Collection<ContactNumber> numbers) {
            // The item starts disabled and is enabled only when at least one of the phone, mail or
            // chat groups produces a child item.
            this.Header = this.FindResource("String_LabelContact").ToString();
            this.IsEnabled = false;
            List<String> lPhones = new List<String>();
            List<String> lMails = new List<String>();
            List<ContactNumber> lChat = new List<ContactNumber>();
            ContactNumber privateImHandle = null;

            // Duplicate removal happens in this call, with false as its third argument; the
            // per-type checks below also drop repeated headers, mails and chat entries.
            IEnumerable<ContactNumber> distinctNumbers = Utility.CleanUpDuplicatedNumbers(numbers, contact, false);
            foreach (ContactNumber number in distinctNumbers) {
                if (number == null) continue;

                String numberStr = number.data;

                // strip the @domain part from anything that is not an e-mail address
                if (number.type != ContactNumberType.TYPE.EMailAddress && (numberStr.IndexOf("@") > 0)) {
                    // For example "1234@host" becomes "1234"; an "@" at index 0 stays in place
                    // because the test needs a position above 0.
                    numberStr = numberStr.Substring(0, numberStr.IndexOf("@")); ;
                }

                // Validity is checked on the stripped text, not on the raw data.
                if (!Contact.IsDataValid(numberStr)) continue;

                // Phone-like types build a header "<label>:  <number>" with a colon and two
                // spaces; the call and DTMF handlers later cut up to and including that separator
                // to recover the number. Repeats are checked on the whole header, so the same
                // number under two labels yields two entries.
                switch (number.type) {
                    case ContactNumberType.TYPE.OTHER:   // Other
                        String strHeader = this.FindResource("String_LabelOffice").ToString();
                        strHeader = String.Format("{0}:  {1}", strHeader, numberStr);
                        if (!lPhones.Contains(strHeader)) {
                            lPhones.Add(strHeader);
                        }
                        break;

                    case ContactNumberType.TYPE.PHONE: // Work
                        strHeader = this.FindResource("String_LabelWork").ToString();
                        strHeader = String.Format("{0}:  {1}", strHeader, numberStr);
                        // Work numbers are listed only if the cleaned text is numeric; the other
                        // phone types skip this test.
                        if (!Utility.IsNumber(Utility.CleanNumber(numberStr, null)) || lPhones.Contains(strHeader)) {
                            continue;
                        }
                        lPhones.Add(strHeader);
                        break;

                    case ContactNumberType.TYPE.MOBILE: // Mobile
                        strHeader = this.FindResource("String_LabelMobile").ToString();
                        strHeader = String.Format("{0}:  {1}", strHeader, numberStr);
                        if (lPhones.Contains(strHeader)) {
                            continue;
                        }
                        lPhones.Add(strHeader);
                        break;

                    case ContactNumberType.TYPE.HomeHandle: // Home
                        strHeader = this.FindResource("String_LabelHome").ToString();
                        strHeader = String.Format("{0}:  {1}", strHeader, numberStr);
                        if (lPhones.Contains(strHeader)) {
                            continue;
                        }
                        lPhones.Add(strHeader);
                        break;

                    case ContactNumberType.TYPE.PAGER: // Pager
                        strHeader = this.FindResource("String_LabelPager").ToString();
                        strHeader = String.Format("{0}:  {1}", strHeader, numberStr);
                        if (lPhones.Contains(strHeader)) {
                            continue;
                        }
                        lPhones.Add(strHeader);
                        break;

                    case ContactNumberType.TYPE.IMHandle: // IM handle
                        // Entries are skipped when already listed or when Contact.IsImHandle
                        // rejects them. PrivateChat1x handles are held aside rather than listed,
                        // and only the last one seen is kept.
                        if (lChat.Contains(number) || !Contact.IsImHandle(number)) {
                            continue;
                        }
                        if (number.handleSubtype != HandleSubtype.TYPE.PrivateChat1x) {
                            lChat.Add(number);
                        } else {
                            privateImHandle = number;
                        }
                        break;

                    case ContactNumberType.TYPE.EMailAddress: // Email
                        // Everything up to and including the first colon is removed, so "abc:def"
                        // yields "def"; text with no colon is used as is. Repeats are compared
                        // after this cut.
                        String strData = "";
                        int iTmp = numberStr.IndexOf(":");

                        if (iTmp >= 0) {
                            strData = numberStr.Remove(0, iTmp + 1);
                        } else {
                            strData = numberStr;
                        }
                        if (lMails.Contains(strData)) {
                            continue;
                        }
                        lMails.Add(strData);
                        break;

                    case ContactNumberType.TYPE.SIP: // Sip
                        // SIP entries skip the IsImHandle check that IM handles go through.
                        if (!lChat.Contains(number)) {
                            lChat.Add(number);
                        }
                        break;

                    default:
                    break;
                }
            }

            // The private handle replaces the first chat entry whose data matches it ignoring case
            // and is appended at the end, so it appears last in the chat submenu.
            if (privateImHandle != null) {
                ContactNumber existingHandle = lChat.Where(n => String.Equals(n.data, privateImHandle.data, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (existingHandle != null) {
                    lChat.Remove(existingHandle);
                }

                lChat.Add(privateImHandle);
            }

            if (lPhones.Count > 0) {
                MenuItem itemCall = new MenuItem();
                itemCall.Name = menuItemCallName;
                itemCall.Header = this.FindResource("String_LabelCall").ToString();
                this.IsEnabled = true;
                this.Items.Add(itemCall);

                // With several phones each header becomes a clickable sub-item; with one, the
                // number is cut out of its header into callAddress and the Call item itself takes
                // the click.
                if (lPhones.Count > 1) {
                    foreach (String str in lPhones) {
                        MenuItem subItemCall = new MenuItem();
                        subItemCall.Header = str;
                        subItemCall.Click += new RoutedEventHandler(menuItemCallAddress_Click);
                        itemCall.Items.Add(subItemCall);
                    }
                } else {
                    // For a header "L:  123", IndexOf finds the separator at 1 and Remove(0, 4)
                    // leaves "123".
                    String str = lPhones[0];
                    int iTmp = str.IndexOf(":  ");
                    str = str.Remove(0, iTmp + 3);
                    this.callAddress = str;
                    itemCall.Click += new RoutedEventHandler(menuItemCall_Click);
                }

                // DTMF sub-items copy headers from the Call sub-items, so this block must follow
                // their creation; with one phone there are none and the DTMF item sends
                // callAddress directly.
                if (sendAsDTMFEnabled) {
                    MenuItem pdtmf = new MenuItem();
                    pdtmf.Name = "MenuItemSendAsDTMF";
                    pdtmf.Header = this.FindResource("String_LabelSendDTMF").ToString();
                    this.Items.Add(pdtmf);
                    if (lPhones.Count > 1) //start from 1 submenu
                    {
                        foreach (MenuItem menuitem in itemCall.Items) {
                            MenuItem submenuitem = new MenuItem();
                            submenuitem.Header = menuitem.Header;
                            pdtmf.Items.Add(submenuitem);
                            submenuitem.Click += new RoutedEventHandler(menuItemSendDTMF_Click);
                        }

                    } else {
                        pdtmf.Click += new RoutedEventHandler(menuItemSingleSendDTMF_Click);
                    }
                }

                // Private-call sub-items copy the Call sub-items and share
                // menuItemCallAddress_Click, which tells them apart by their parent's name. With a
                // single phone the Call item has no children, the loop adds nothing, and the
                // private item falls back to dialling callAddress.
                if (privateCallEnable) {
                    MenuItem itemPrivateCall = new MenuItem() {
                        Name = this.menuItemPrivateCallName,
                        Header = this.FindResource("String_LabelPersonalCall")
                    };

                    foreach (MenuItem subItemPrivateCall in itemCall.Items) {
                        MenuItem subItemPrivateCallAddress = new MenuItem() {
                            Header = subItemPrivateCall.Header
                        };

                        subItemPrivateCallAddress.Click += new RoutedEventHandler(menuItemCallAddress_Click);
                        itemPrivateCall.Items.Add(subItemPrivateCallAddress);
                    }

                    if (itemPrivateCall.Items.Count == 0) {
                        itemPrivateCall.Click += new RoutedEventHandler(menuItemPrivateCall_Click);
                    }

                    this.Items.Add(itemPrivateCall);
                }
            }

            // Mail entries are plain addresses with no label, so the multi-address handler passes
            // the header straight to LaunchEmail.
            if (lMails.Count > 0) {
                MenuItem itemEmail = new MenuItem();
                itemEmail.Name = "MenuItemEmail";
                itemEmail.Header = this.FindResource("String_LabelSendEmail").ToString();
                this.IsEnabled = true;
                this.Items.Add(itemEmail);

                if (lMails.Count > 1) {
                    foreach (String str in lMails) {
                        MenuItem subItemEmail = new MenuItem();
                        subItemEmail.Header = str;
                        subItemEmail.Click += new RoutedEventHandler(menuItemEmailAddress_Click);
                        itemEmail.Items.Add(subItemEmail);
                    }
                } else {
                    this.emailAddress = lMails[0];
                    itemEmail.Click += new RoutedEventHandler(menuItemEmail_Click);
                }

            }

            // Chat sub-items show the raw data but carry the ContactNumber in Tag, since the
            // handler needs its type as well as its data.
            if (lChat.Count > 0) {
                MenuItem itemChat = new MenuItem();
                itemChat.Name = "MenuItemChat";
                itemChat.Header = this.FindResource("String_LabelLaunchIM").ToString();
                this.IsEnabled = true;
                this.Items.Add(itemChat);
                if (lChat.Count > 1) {
                    foreach (ContactNumber number in lChat) {
                        MenuItem subItemChat = new MenuItem();
                        subItemChat.Header = number.data;
                        subItemChat.Tag = number;
                        subItemChat.Click += new RoutedEventHandler(menuItemChatAddress_Click);
                        itemChat.Items.Add(subItemChat);
                    }
                } else {
                    this.chatAddress = lChat[0];
                    itemChat.Click += new RoutedEventHandler(menuItemChat_Click);
                }
            }
        }

        private void menuItemCall_Click(Object sender, RoutedEventArgs e) {
            // A missing contact gives an empty display name; false here marks a normal call, while
            // the next handler passes true for a private one.
            string displayName = contact != null? contact.DisplayName : "";
            WindowLaunchPad.MakeCall(callAddress,false, displayName);
        }

        private void menuItemPrivateCall_Click(Object sender, RoutedEventArgs e) {
            string displayName = contact != null ? contact.DisplayName : "";
            WindowLaunchPad.MakeCall(callAddress,true, displayName);
        }

        private void menuItemCallAddress_Click(Object sender, RoutedEventArgs e) {
            // The clicked item comes from OriginalSource, and its header is parsed the same way as
            // in BuildMenu's single-phone case.
            MenuItem menuItem = (MenuItem)e.OriginalSource;
            String str = (String)menuItem.Header;
            int iTmp = str.IndexOf(":  "); ;
            str = str.Remove(0, iTmp + 3);

            // The private flag depends on which parent menu holds the sub-item; if the parent is
            // not a MenuItem, no call is made.
            MenuItem privateCallMenu = menuItem.Parent as MenuItem;
            if (privateCallMenu != null) {
                string displayName = contact != null ? contact.DisplayName : "";
                WindowLaunchPad.MakeCall(str,privateCallMenu.Name == menuItemPrivateCallName, displayName);
            }
        }

        private void menuItemSendDTMF_Click(Object sender, RoutedEventArgs e) {
            MenuItem menuItem = (MenuItem)e.OriginalSource;
            // Recovers the number from the DTMF sub-item's copied header by cutting at the
            // colon-and-two-spaces separator.
            String str = (String)menuItem.Header;
            int iTmp = str.IndexOf(":  ");
            str = str.Remove(0, iTmp + 3);
            WindowLaunchPad.GetInstance().SendDTMF(str);
        }

        //send dtmf by clicking the sub-menu directly if it only contains one number
        private void menuItemSingleSendDTMF_Click(Object sender, RoutedEventArgs e) {
            WindowLaunchPad.GetInstance().SendDTMF(callAddress);
        }

        private void menuItemEmail_Click(Object sender, RoutedEventArgs e) {
            Utility.LaunchEmail(this.emailAddress);
        }

        private void menuItemEmailAddress_Click(Object sender, RoutedEventArgs e) {
            MenuItem menuItem = (MenuItem)e.OriginalSource;
            Utility.LaunchEmail((String)menuItem.Header);
        }

        private void menuItemChat_Click(Object sender, RoutedEventArgs e) {
            // SIP entries open a chat through Utility.LaunchChat; every other type, including a
            // private handle, goes through SendStartIMSessionRequest.
            if (chatAddress.type == ContactNumberType.TYPE.SIP) // launch a chat
            {
                Utility.LaunchChat(chatAddress.data);
            } else    // start IM session
            {
                SendStartIMSessionRequest(chatAddress);
            }
        }

        private void menuItemChatAddress_Click(Object sender, RoutedEventArgs e) {
            MenuItem menuItem = (MenuItem)e.OriginalSource;
            // The ContactNumber stored in Tag by BuildMenu; this local shadows the chatAddress
            // field, which serves only the single-entry case.
            ContactNumber chatAddress = (ContactNumber)menuItem.Tag;

            if (chatAddress.type == ContactNumberType.TYPE.SIP) // launch a chat
            {
                Utility.LaunchChat(chatAddress.data);
            } else    // start IM session
            {
                SendStartIMSessionRequest(chatAddress);
            }
        }

        private void SendStartIMSessionRequest(ContactNumber number) {
            // Without a contact there is nowhere to record the request, so nothing is sent.
            if (contact == null) {
                return;
            }
            int requestId = WindowLaunchPad.GetInstance().StartInstantMessageSession(number);
            // Only a non-negative request id is stored on the contact; a negative value leaves the
            // previous id in place.
            if (requestId > -1) {
                contact.StartIMSessionRequestId = requestId;
            }
        }
    }
}
