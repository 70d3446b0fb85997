/*
 * Presents the contact matched to a call for a call-appearance view. UpdateCallData looks the
 * contact up through the injected IContactsManager and exposes it along with its numbers and
 * presence channels. It keeps a PropertyChanged subscription on that contact's presence, so the
 * bound lists refresh when presence changes. Conference calls and calls without a contact id show
 * no contact, and Terminate detaches the presence handler.
 */
using Galdevia.UCA.SparkManager;
using dorlanix.Info.Contacts;
using dorlanix.Session;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Defines the ViewModel class UserControlCallAppearanceViewModel.
    /// </summary>
    internal class UserControlCallAppearanceViewModel : ViewModelBase
    {
        public Contact Contact
        {
            get
            {
                return matchedContact;
            }

            // The setter is private, so Contact changes only through UpdateCallData, which manages
            // the presence subscription alongside it.
            private set
            {
                matchedContact = value;
                OnPropertyChanged("Contact");
            }
        }

        public System.Collections.ObjectModel.Collection<ContactNumber> ContactNumbers
        {
            get
            {
                // Both derived lists are null when no contact is matched; they raise no events of
                // their own and are refreshed by explicit notifications in UpdateCallData and
                // Presence_PropertyChanged.
                if (matchedContact != null)
                {
                    return matchedContact.Numbers;
                }
                return null;
            }
        }

        public IEnumerable<PresenceElement> ContactDevices
        {
            get
            {
                if (matchedContact != null)
                {
                    return matchedContact.Presence.Channels;
                }
                return null;
            }
        }


        public bool IsConference
        {
            get
            {
                return isConference;
            }

            private set
            {
                isConference = value;
                OnPropertyChanged("IsConference");
            }
        }

        public bool HasContact
        {
            get
            {
                return hasContact;
            }

            private set
            {
                hasContact = value;
                OnPropertyChanged("HasContact");
            }
        }


        public UserControlCallAppearanceViewModel(IContactsManager contactsManager)
        {
            if (contactsManager == null)
            {
                throw new ArgumentNullException("contactsManager");
            }
            this.contactsManager = contactsManager;
        }

        public void UpdateCallData(CallSessionData callData)
        {
            if (callData == null)
                throw new ArgumentNullException("callData");

            // A conferenceId of -1 marks a call that is not a conference; any other value, such as
            // 5, makes IsConference true and skips the contact lookup.
            IsConference = callData.conferenceId != -1;

            this.callData = callData;

            Contact oldContact = Contact;
            Contact currContact = null;

            // Negative contact ids mean no contact, so a contactId of -1 leaves currContact null
            // and clears the view.
            if (!IsConference && callData.contactId >= 0)
            {                
                currContact = contactsManager.Contacts.GetById(callData.contactId);                
            }


            // The old contact's handler is removed and Contact is reassigned only when the contact
            // changes, so the Contact notification fires only on a real change.
            if (currContact != oldContact)
            {
                if(oldContact != null)
                {
                    oldContact.Presence.PropertyChanged -= new PropertyChangedEventHandler(Presence_PropertyChanged);
                }
                Contact = currContact;
            }

           
            if (Contact != null)
            {
                // Removing before adding keeps a single subscription across repeated calls for the
                // same contact; removing a handler that is not attached does nothing.
                Contact.Presence.PropertyChanged -= new PropertyChangedEventHandler(Presence_PropertyChanged);
                Contact.Presence.PropertyChanged += new PropertyChangedEventHandler(Presence_PropertyChanged);
                HasContact = true;
            }
            else
            {
                HasContact = false;
            }

            // Raised on every update, even when the contact is unchanged, so bound lists re-read
            // the current contact's data.
            OnPropertyChanged("ContactNumbers");
            OnPropertyChanged("ContactDevices");
             
        }

        /// <summary>
        /// Any presence property change refreshes both lists, regardless of e.PropertyName.
        /// </summary>
        void Presence_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("ContactNumbers");
            OnPropertyChanged("ContactDevices");
        }

        public void Terminate()
        {
            // Detaches the handler so the contact's presence object no longer calls into this view
            // model.
            if (Contact != null)
            {
                Contact.Presence.PropertyChanged -= new PropertyChangedEventHandler(Presence_PropertyChanged);
            }
        }


        
        private CallSessionData callData;
        private Contact matchedContact;
        
        private IContactsManager contactsManager;

        private bool isConference;
        private bool hasContact;
    }
}
