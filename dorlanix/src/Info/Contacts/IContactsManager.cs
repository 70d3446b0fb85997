/*
 * Declares the contacts service that other parts of the client read from. InstantMessageManager
 * uses it to tie a new conversation to a contact, first by the request that opened the
 * conversation and then by address. Messages scans its contact list to match a voicemail's number.
 * Adding, updating, deleting and searching return nothing, so the interface reports their outcome
 * only through its events.
 */
using System;
using System.Collections.Generic;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info.Contacts
{
    /// <summary>
    /// The user's contacts and groups, the directory searches and the import and export of
    /// contact lists.
    /// </summary>
    public interface IContactsManager
    {
        IEnumerable<Contact> Contacts { get; }

        event EventHandler<ContactsUpdatedEventArgs> ContactsUpdated;
        event EventHandler<ContactDetailsFetchedEventArgs> ContactDetailsFetched;
        event EventHandler<ContactsDeletedEventArgs> ContactsDeleted;
        event EventHandler<ContactGroupsUpdatedEventArgs> ContactGroupsUpdated;
        event EventHandler<SearchResultEventArgs> SearchResultUpdated;
        event EventHandler<SearchResultEventArgs> AdvancedSearchResultUpdated;

        void AddContact(Contact contact, bool isFavorite, string handle, string home, string email, string work, string mobile, bool displayNameFirstLast);

        /// <summary>
        /// isFavorite and isVip are nullable, so null is a value apart from false; the handle and
        /// number strings default to empty, not null.
        /// </summary>
        void UpdateContact(Contact contact, Contact contactOriginal, bool fullUpdate = false, bool? isFavorite = null, bool? isVip = null, string groupId = null, string handle = "", string home = "", string email = "", string work = "", string mobile = "", bool displayNameFirstLast = false);

        void DeleteContact(int id);

        void Search(string searchText, bool allowNumberSearch);

        void SearchAdvanced(Dictionary<string, string> searchParams, string searchDir);

        void ClearAll(bool clearContacts = false, bool clearSearchResult = false, bool clearAdvancedSearchResult = false);

        Contact GetContactByImSessionRequestId(int requestId);

        void ImportContacts(ImportExportType.TYPE type, string filePath = "");

        void ExportContacts(ImportExportType.TYPE type, string filePath = "");

        Contact GetContact(Contact contact);
    }
}
