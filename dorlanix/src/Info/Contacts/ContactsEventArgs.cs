/*
 * Defines event-argument types that carry contacts, contact groups or a directory search step to
 * event handlers. Each type keeps the sequence it is given in its constructor and exposes it
 * through a property with a private setter. The reference is stored as passed, without a copy or a
 * null check, so handlers enumerate whatever the raiser supplied. SearchResultEventArgs also pairs
 * that sequence with a SearchAction saying which stage of the search produced it.
 */
using System;
using System.Collections.Generic;
using Galdevia.UCA.SparkManager;

namespace dorlanix.Info.Contacts
{
    public class ContactsUpdatedEventArgs : EventArgs
    {
        public ContactsUpdatedEventArgs(IEnumerable<Contact> contacts)
        {
            this.Contacts = contacts;
        }

        public IEnumerable<Contact> Contacts { get; private set; }
    }

    public class ContactDetailsFetchedEventArgs : EventArgs
    {
        public ContactDetailsFetchedEventArgs(IEnumerable<Contact> contacts)
        {
            this.Contacts = contacts;
        }

        public IEnumerable<Contact> Contacts { get; private set; }
    }

    public class ContactsDeletedEventArgs : EventArgs
    {
        public ContactsDeletedEventArgs(IEnumerable<Contact> contacts)
        {
            this.Contacts = contacts;
        }

        public IEnumerable<Contact> Contacts { get; private set; }
    }

    public class ContactGroupsUpdatedEventArgs : EventArgs
    {
        public ContactGroupsUpdatedEventArgs(IEnumerable<ContactsGroup> contactGroups)
        {
            ContactGroups = contactGroups;
        }

        public IEnumerable<ContactsGroup> ContactGroups { get; private set; }
    }

    /// <summary>
    /// What happened to a directory search.
    /// </summary>
    public enum SearchAction
    {
        /// <summary>
        /// RequestSent is first, so it has the value 0 and is also what default(SearchAction)
        /// yields.
        /// </summary>
        RequestSent,
        ResponseReceived,
        ResultCleared,
        ResultUpdated
    }

    public class SearchResultEventArgs : EventArgs
    {
        /// <summary>
        /// Action and Contacts are set independently, so any action can arrive with any contacts
        /// sequence, including an empty one.
        /// </summary>
        public SearchResultEventArgs(SearchAction action, IEnumerable<Contact> contacts)
        {
            Action = action;
            this.Contacts = contacts;
        }

        public SearchAction Action { get; private set; }

        public IEnumerable<Contact> Contacts { get; private set; }
    }
}
