/*
 * Keeps the in-memory contact list in step with contact, presence, deletion and search messages
 * from the SparkManager layer, and raises events so listeners learn of each change. Incoming
 * contact records go through UpdateContactsData, which updates an entry matched by numeric id or
 * by string id, or else creates and adds a new one; the matching Notify method then fires the
 * event. When a contact's favorite flag flips, or a new favorite arrives, its IM address is added
 * to or removed from the presence registry held by WindowLaunchPad. Unsubscribe requests go out
 * only when the registry removal reports no failures. Static helpers build favorite and VIP
 * request messages and send them through APIInterface.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;

using dorlanix.Utils;
using dorlanix;

using SparkManager;

namespace dorlanix.Info
{
  public enum SearchAction
  {
    REQUEST_SENT,
    RESPONSE_RECEIVED
  }

  public class ContactsManager
  {
    public delegate void ContactDeletedEventHandler(
        object source, ContactDeletedEventArgs e);
    public event ContactDeletedEventHandler ContactDeleted;

    public delegate void ContactUpdatedEventHandler(
        object source, ContactUpdatedEventArgs e);
    public event ContactUpdatedEventHandler ContactUpdated;

    public delegate void PresenceUpdatedEventHandler(
        object source, PresenceEventArgs e);
    public event PresenceUpdatedEventHandler PresenceUpdated;

    public delegate void MyPresenceUpdatedEventHandler(
        object source, PresenceEventArgs e);
    public event MyPresenceUpdatedEventHandler MyPresenceUpdated;

    public event EventHandler<SearchEventArgs> SearchResultsReceived;

    /// <summary>
    /// Unlike the other events here, handlers get only the presence record and no source object.
    /// </summary>
    public delegate void SearchPresenceUpdatedEventHandler(SparkManager.PresenceData presData);
    public event SearchPresenceUpdatedEventHandler SearchPresenceUpdated;
    public event EventHandler SearchResultsFailed;

    /// <summary>
    /// Single backing list shared by every lookup, update and delete in this class; the Contacts
    /// property hands out this same instance.
    /// </summary>
    ContactList contacts = new ContactList();
    public ContactList Contacts
    {
      get { return contacts; }
    }

    /// <summary>
    /// True only when the signalling protocol is CUCUE; import and export of the IMPEX_CUCM type
    /// both depend on it.
    /// </summary>
    public bool LocalContactsEnvironment
    {
      get { return
        ( EndpointManager.SignalProtocol == etSignalProtocol.CUCUE ) ?
          true : false; }
    }

    /// <summary>
    /// Raises the event only when both the record and a subscriber exist, so handlers never receive
    /// a null record.
    /// </summary>
    public void NotifySearchPresenceUpdated(SparkManager.PresenceData presData)
    {
      if ( presData != null && SearchPresenceUpdated != null )
      {
        SearchPresenceUpdated.Invoke(presData);
      }
    }

    public Contact GetOneXContact(string oneXId)
    {
      return contacts.GetContact(oneXId);
    }

    /// <summary>
    /// Wraps the one record in a one-element array so the single and array paths share
    /// UpdateContactsData and the same event; the event carries the raw records, not the merged
    /// Contact objects.
    /// </summary>
    public void ProcessUpdate(SparkManager.Contact data)
    {
      if (data != null)
      {
        SparkManager.Contact[] list = { data };
        //Form existing list.
        UpdateContactsData(list);
        NotifyContactUpdated(list);
      }
    }

    /// <summary>
    /// Import contacts from Enterprise Directory
    /// </summary>
    public void ImportContacts(SparkManager.ImportExportType.TYPE type, string filePath = "")
    {
      // only support import from Cisco Unified CallManager type and file
      if ( LocalContactsEnvironment && type == SparkManager.ImportExportType.TYPE.IMPEX_CUCM )
      {
        // Only this branch passes filePath through.
        APIInterface.RequestImportContactList(type, filePath);
      }

      // import contacts from
      // 1. 1x EAS Server
      // 2. Google Contacts
      if (type == SparkManager.ImportExportType.TYPE.IMPEX_1X_EAS || type == SparkManager.ImportExportType.TYPE.IMPEX_GOOGLE_CONTACT)
      {
        // The other two sources always send an empty path whatever filePath holds, and any type
        // not named in either branch sends nothing.
        APIInterface.RequestImportContactList(type, "");
      }
    }

    /// <summary>
    /// Export favorite contacts to Communications Manager Unified Client
    /// </summary>
    public void ExportContacts(SparkManager.ImportExportType.TYPE type, string filePath = "")
    {
      // only support export to Cisco Unified CallManager type and file
      if ( LocalContactsEnvironment && type == SparkManager.ImportExportType.TYPE.IMPEX_CUCM )
      {
        APIInterface.RequestExportContactList(type, filePath);
      }
    }

    /// <summary>
    /// Merges each record into the list and returns the resulting Contact objects in input order,
    /// skipping null entries; a null or empty array gives an empty list. A record with id &gt;= 0
    /// is matched by numeric id, and a negative id is matched by string id only when
    /// Contact.IsOneXContact accepts it; anything unmatched becomes a new contact.
    /// </summary>
    List<Contact> UpdateContactsData(SparkManager.Contact[] list)
    {
      List<Contact> updatedContacts = new List<Contact>();

      if ( list != null && list.Length>0 )
      {
        foreach (SparkManager.Contact data in list)
        {
          if (data != null)
          {
            Contact existingContact = null;

            //Lets see if this user exists based on id;
            if (data.id >= 0)
            {
              existingContact = contacts.GetContact(data.id);
            }
            else if ( Contact.IsOneXContact(data) )
            {
              existingContact = contacts.GetContact(data.stringId);
            }

            if (existingContact != null)
            {
              //Is this the first time we are marking this contact as favorite
              bool firstTimeFavorite = existingContact.Favorite;

              //Update the contact with data.
              existingContact.Update(data);

              // Registry changes apply only to contacts with a positive id or to enterprise OneX
              // contacts; for example, a contact with Id 0 that becomes a favorite gets no
              // subscription.
              if (existingContact.Favorite != firstTimeFavorite && 
                  ( existingContact.Id > 0 || (existingContact.IsOneX && existingContact.Enterprise ) ) )
              {
                // True here means the contact was a favorite and no longer is, so its presence is
                // cleared and it leaves the registry.
                if ( firstTimeFavorite )
                {
                  existingContact.ClearPresence();
                  string[] unsubScribeFailed;
                  // The unsubscribe request below is sent only when Remove returns an empty
                  // failure list.
                  WindowLaunchPad.PresenceManager.Registry.Remove(
                    new string[] { existingContact.IMAddress },
                    out unsubScribeFailed);
                  // only actually unsubscribes if item is in registry and reference count goes to 0
                  if (unsubScribeFailed.Length == 0)
                    APIInterface.RequestSearchPresenceUnsubscribe(new string[] { existingContact.IMAddress });
                }
                else
                {
                  // Becoming a favorite resets availability and adds the address; the failure list
                  // from Add is not checked.
                  existingContact.InitializeAvailability();
                  string[] subScribeFailed;
                  WindowLaunchPad.PresenceManager.Registry.Add(
                    new string[] { existingContact.IMAddress }, out subScribeFailed);
                }

              }
            }
            else
            {
              existingContact = new Contact(data);
              // for a new favorite contact
              if (existingContact.Id > 0 && existingContact.Favorite)
              {
                string [] subscriptionfailed;
                // A new contact is subscribed only when it has a positive id and is already a
                // favorite.
                WindowLaunchPad.PresenceManager.Registry.Add(
                  new string[] { existingContact.IMAddress }, out subscriptionfailed ); 
              }

              // Favorites and contacts with id -1 copy presence already known for another contact
              // with the same IM address, but only when presence is enabled and the initial
              // presence has arrived.
              if (existingContact.IMAddress != "")
              {
                if (existingContact.Favorite || existingContact.Id == -1)
                {
                  //If new contact found, let's find presence for it.
                  if (WindowLaunchPad.SparkConfig.EnablePresence &&
                      WindowLaunchPad.InitialPresenceReceived)
                  {
                    // The lookup runs before contacts.Add, so the new contact cannot match itself.
                    Presence presData = GetPresenceDataByIMAddress(
                      existingContact.IMAddress);

                    if (presData != null)
                      existingContact.Presence = presData;
                  }
                }
              }

              // Only new contacts are added; matched ones were updated in place above.
              contacts.Add(existingContact);
            }

            updatedContacts.Add(existingContact);
          }
        }
      }

      return updatedContacts;
    }

    /// <summary>
    /// Scans the whole list case-insensitively and skips matches whose presence is null or Unknown.
    /// A later match overwrites an earlier one unless the earlier match had a positive id, which
    /// stops the scan. Example: matches with ids -1 then 7 give id 7's presence, and 7 then -1 also
    /// give id 7's, because the loop stops at 7. Returns null when nothing usable matches.
    /// </summary>
    public Presence GetPresenceDataByIMAddress(string imAddress)
    {
      Presence presData = null;
      foreach (Contact aContact in contacts)
      {
        if (aContact.IMAddress.Equals(imAddress, StringComparison.InvariantCultureIgnoreCase))
        {
          if (aContact.Presence != null &&
            aContact.Presence.Availability !=
            AvailabilityState.Unknown)
          {
            presData = aContact.Presence;

            //Don't overwrite P2P contact with Directory contact
            if (aContact.Id > 0)
              break;
          }
        }
      }

      return presData;
    }

    /// <summary>
    /// Ids not in the list are ignored; a removed favorite also leaves the presence registry, with
    /// an unsubscribe request sent only when the registry reports no failures.
    /// </summary>
    void DeleteContacts(int[] contactIds)
    {
      if (contactIds != null)
      {
        foreach (int id in contactIds)
        {
          Contact aContact = contacts.GetContact(id);

          if (aContact != null)
          {
            contacts.Remove(aContact);
            if (aContact.Favorite)
            {
              string[] unSubscribeFail;
              WindowLaunchPad.PresenceManager.Registry.Remove(new string[] { aContact.IMAddress }, out unSubscribeFail);
              if ( unSubscribeFail.Length == 0 )
                APIInterface.RequestSearchPresenceUnsubscribe( new string[] {aContact.IMAddress} );
            }
          }
        }
      }
    }

    /// <summary>
    /// A null or empty array changes nothing and raises no event.
    /// </summary>
    public void ProcessUpdate(SparkManager.Contact[] list)
    {
      if (list != null && list.Length > 0)
      {
        //Form existing list.
        UpdateContactsData(list);
        NotifyContactUpdated(list);
      }
    }

    /// <summary>
    /// Clears stored presence for the blocked user, then raises PresenceUpdated with a newly built
    /// person presence whose status is offline.
    /// </summary>
    public void ProcessUpdate(SparkManager.PresenceBlockedEvent evt)
    {
      if (evt != null)
      {
        contacts.ClearPresence(evt.userId);

        PersonPresence pp = new PersonPresence();
        pp.userId = evt.userId;
        pp.status = "offline";

        NotifyPresenceUpdated(pp);
      }
    }

    /// <summary>
    /// The case-insensitive match against the configured portal user name raises MyPresenceUpdated
    /// first; PresenceUpdated is raised in every case.
    /// </summary>
    void ProcessUpdate(SparkManager.PersonPresence personPresence)
    {
      //Post event.
      if (string.Compare(
          personPresence.userId,
          WindowLaunchPad.SparkConfig.OneXPortalUserName, 
          true) == 0)
      {
        NotifyMyPresenceUpdated(personPresence);
      }

      NotifyPresenceUpdated(personPresence);
    }

    /// <summary>
    /// Same own-user check as the person variant, but it raises the DEVICE form of both events.
    /// </summary>
    void ProcessUpdate(string userId, SparkManager.DevicePresence devicePresence)
    {
      if (string.Compare(
          userId,
          WindowLaunchPad.SparkConfig.OneXPortalUserName,
          true) == 0)
      {
        NotifyMyDevicePresenceUpdated(userId, devicePresence);
      }

      NotifyDevicePresenceUpdated(userId, devicePresence);
    }

    /// <summary>
    /// Deletes before notifying, so ContactDeleted handlers see the list without those contacts;
    /// the event gets the full id array, including ids that were not found.
    /// </summary>
    public void ProcessDelete(int[] contactIds)
    {
      if (contactIds != null && contactIds.Length > 0)
      {
        DeleteContacts(contactIds);

        NotifyContactDeleted(contactIds);
      }
    }

    /// <summary>
    /// Unlike ProcessUpdate, this raises the event even for a null or empty list, passing an empty
    /// array, and it passes merged Contact objects instead of raw records.
    /// </summary>
    public void ProcessSearchResults(int searchId, SparkManager.Contact[] list)
    {
      List<Contact> buddyList = UpdateContactsData(list);

      NotifySearchResults(searchId, buddyList.ToArray());
    }

    #region updating contacts
    /// <summary>
    /// For each non-empty handle, clears presence on every contact with id -1 whose IM address
    /// matches case-insensitively; contacts with other ids and the same address keep theirs.
    /// </summary>
    public void ClearSearchResultPresence(List<string> handles)
    {
      if (handles != null && handles.Count > 0)
      {
        foreach (string handle in handles)
        {
          if (handle != "")
          {
            foreach (Contact contact in contacts)
            {
              if (contact != null &&
                  contact.Id == -1 &&
                  contact.IMAddress.Equals(handle, StringComparison.InvariantCultureIgnoreCase))
              {
                contact.ClearPresence();
              }
            }
          }
        }
      }
    }

    public void ProcessSearchFailed()
    {
      NotifySearchResultsFailed();
    }

    /// <summary>
    /// Each Notify method builds its arguments only when a subscriber exists.
    /// </summary>
    void NotifyContactUpdated(SparkManager.Contact[] list)
    {
      if (ContactUpdated != null)
      {
        ContactUpdatedEventArgs args = new ContactUpdatedEventArgs(list);
        ContactUpdated(this, args);
      }
    }

    void NotifyContactDeleted(int[] contactIds)
    {
      if (ContactDeleted != null)
      {
        ContactDeletedEventArgs args = new ContactDeletedEventArgs(contactIds);
        ContactDeleted(this, args);
      }
    }

    /// <summary>
    /// PERSON events carry the person record and a null device part; the DEVICE variants below do
    /// the reverse.
    /// </summary>
    void NotifyPresenceUpdated(SparkManager.PersonPresence personPresence)
    {
      if (PresenceUpdated != null)
      {
        PresenceEventArgs args = new PresenceEventArgs(
          PresenceType.PERSON, personPresence.userId, personPresence, null);

        PresenceUpdated(this, args);
      }
    }

    void NotifyDevicePresenceUpdated(string userId, SparkManager.DevicePresence devicePresence)
    {
      if (PresenceUpdated != null)
      {
        PresenceEventArgs args = new PresenceEventArgs(
          PresenceType.DEVICE, userId, null, devicePresence);

        PresenceUpdated(this, args);
      }
    }

    void NotifyMyPresenceUpdated(SparkManager.PersonPresence personPresence)
    {
      if (MyPresenceUpdated != null)
      {
        PresenceEventArgs args = new PresenceEventArgs(
         PresenceType.PERSON, personPresence.userId, personPresence, null);

        MyPresenceUpdated(this, args);
      }
    }

    void NotifyMyDevicePresenceUpdated(string userId, SparkManager.DevicePresence devicePresence)
    {
      if (MyPresenceUpdated != null)
      {
        PresenceEventArgs args = new PresenceEventArgs(
          PresenceType.DEVICE, userId, null, devicePresence);

        MyPresenceUpdated(this, args);
      }
    }


    void NotifySearchResults(int id, Contact[] list)
    {
      if (SearchResultsReceived != null)
      {
        SearchEventArgs args = new SearchEventArgs(id, list);

        SearchResultsReceived(this, args);
      }
    }

    void NotifySearchResultsFailed()
    {
      if (SearchResultsFailed != null)
      {
        SearchResultsFailed(this, new EventArgs());
      }
    }

    #endregion

    #region updteContact

    /// <summary>
    /// Update favorite status of a contact
    /// </summary>
    public static void FavorContact(Contact contact, bool favor)
    {
      // for favorite a 1x contact, we only need to send the onexid
      if (contact == null) return;
      // OneX contacts are identified by their string id alone; other contacts are rebuilt as a
      // SparkManager.Contact with name, numbers, email as URI and data source.
      if (contact.IsOneX)
      {
        FavorContactRequest favReq = new FavorContactRequest()
        {
          favor = favor,
          stringId = contact.OneXId
        };
        APIInterface.SendMessage(favReq);
      }
      else
      {
        // in the case for local contact, need to convert the contact to spark data structure and provide the changes
        SparkManager.Contact data = new SparkManager.Contact();
        data.id = contact.Id;
        data.firstName = Contact.FormatData(contact.FirstName);
        data.lastName = Contact.FormatData(contact.LastName);
        data.numberList = contact.GetNumberList();
        data.isBuddy = favor;
        // this is used in the case to create new local contact
        data.URI = Contact.FormatData(contact.GetPrimaryNumber(SparkManager.ContactNumberType.TYPE.CNT_EMAIL));
        data.dataSource = contact.DataSource;

        // data.id != -1 indicates the contact already exists, so just send updateContact,
        // otherwise addContact
        if (data.id != -1)
        {
          APIInterface.RequestChangeContact(data);
        }
        else
        {
          // Runs before the add request, so any search-presence subscription on the same URI is
          // dropped first.
          RemoveSubscription( data );
          APIInterface.RequestAddContact(data);
        }
      }
    }

    /// <summary>
    /// Sends an unsubscribe only for MOUnknownDataSource2 contacts whose URI is in the presence
    /// registry; the registry entry itself is not removed here.
    /// </summary>
    public static void RemoveSubscription(SparkManager.Contact contact)
    {
      if (contact.dataSource == ContactDataSource.TYPE.MOUnknownDataSource2 &&
          WindowLaunchPad.PresenceManager.Registry.Contains(contact.URI))
      {
        APIInterface.RequestSearchPresenceUnsubscribe(new string[] { contact.URI });
      }
    }

    /// <summary>
    /// Update VIP status of a contact
    /// </summary>
    public static void VIPContact(Contact contact, bool vip)
    {
      if (contact == null) return;
      TagVipContactRequest tagReqMsg = new TagVipContactRequest();
      tagReqMsg.vip = vip;
      // A non-empty OneX id takes priority over the numeric id; a contact with an empty OneX id
      // and an id of 0 or less still sends the request with neither field set here.
      if (contact.OneXId != "")
      {
        tagReqMsg.stringId = contact.OneXId;
      }
      else if (contact.Id > 0)
      {
        tagReqMsg.id = contact.Id;
      }

      APIInterface.SendMessage(tagReqMsg);
    }


    /// <summary>
    /// Linear scan that returns the first non-null entry with that id, or null when none matches.
    /// </summary>
    public Contact GetContact(int id)
    {
      Contact returnContact = null;

      foreach (Contact aContact in contacts)
      {
        if (aContact != null && aContact.Id == id)
        {
          returnContact = aContact;
          break;
        }
      }

      return returnContact;
    }

    // Get a contact by phone number
    public Contact GetContact(string number, ContactNumberType.TYPE numberType)
    {
      Contact returnContact = null;
      var etSignalProto = EndpointManager.SignalProtocol;
      // Number lookup happens only under the CUCM protocol; under any other protocol this returns
      // null.
      if (etSignalProto == etSignalProtocol.CUCM)
      {
        returnContact = contacts.GetContact(number, numberType);
      }

      return returnContact;
    }

    // Retrieves contact by IM address.
    public Contact GetContactByIMAddress(string handle)
    {
      // Checks only IM channels and compares the normalized channel address case-insensitively
      // with the handle, which is not normalized here; returns the first contact that matches, or
      // null.
      foreach (Contact aContact in contacts)
      {
        foreach (PresenceChannel channel in aContact.Presence.Channels)
        {
          if (channel.Type == PresenceChannelType.IM)
          {
            string channelIMAddress = Utility.GetNormalizedIMAddress(channel.ContactAddress);
            if (channelIMAddress.Equals(handle, StringComparison.InvariantCultureIgnoreCase))
            {
              return aContact;
            }
          }
        }
      }

      return null;
    }
    #endregion
  }

  public enum PresenceChannelType
  {
    Unknown = -1,
    Phone,
    IM,
    Video
  }

  public enum PhoneState
  {
    Unknown = -1,
    OnThePhone,
    OnHook,
    InAConference
  }

  public enum PresenceMode
  {
    Unknown = -1,
    Office,
    Home,
    Mobile,
    Travel
  }

  /// <summary>
  /// GetPresenceDataByIMAddress skips presence whose availability is Unknown, so that value marks
  /// presence it will not copy.
  /// </summary>
  public enum AvailabilityState
  {
    Unknown = -1,
    Updating,
    Available,
    Busy,
    Unavailable,
    OutOfOffice,
    Offline,
    AutoManage
  }

  public enum PresenceType
  {
    PERSON,
    DEVICE
  }

  //Multicast Delegate declaration (Observer Pattern Subject)
  public delegate void PresenceUpdatedEvent
      (int contactId, string userId, PresenceUpdatedEventArgs args);
  public delegate void SelfPresenceUpdatedEvent
    (PresenceUpdatedEventArgs args);
  public delegate void InstantMessageLogoutEvent();
}
