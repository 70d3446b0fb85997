/*
 * Tests of contacts through the shared logged-in client: adding and editing a contact through the
 * details window's view model, following a favourite's presence, and importing and exporting vCard
 * files. Every contact the contacts manager reports as updated is queued in a blocking collection.
 * Each test takes contacts from it with ClientSession.Next, which fails after five seconds. Each
 * test deletes the contacts it adds.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Info;
using dorlanix.Info.Contacts;
using dorlanix.Info.Presence;
using dorlanix.ViewModel;
using Contact = dorlanix.Info.Contacts.Contact;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class ContactDetailsTests
    {
        private readonly ClientSession client;
        private readonly BlockingCollection<Contact> updated = new BlockingCollection<Contact>();

        public ContactDetailsTests(ClientSession client)
        {
            this.client = client;
            client.LogIn();
            // A new handler is added for each test instance, and the session keeps running, so
            // earlier handlers still fill their own queues; each test reads only its own.
            client.Contacts.ContactsUpdated += (sender, e) => { foreach (Contact c in e.Contacts) updated.Add(c); };
        }

        [Fact]
        public void AContactIsAddedAndEditedThroughTheDetailsWindowsViewModel()
        {
            WindowContactDetailsViewModel details = new WindowContactDetailsViewModel(client.Contacts);
            details.Initialize();

            // As the add-contact menu opens the window, and the boxes are typed in.
            details.LoadInfo(null);
            // LoadInfo(null) opens a blank contact. Names are set on Contact, while Work and Email
            // are view-model boxes, which the assertions show Save storing as the primary work
            // number and email.
            details.Contact.FirstName = "Dan";
            details.Contact.LastName = "Ray";
            details.Contact.Company = "Acme";
            details.Work = "5552000";
            details.Email = "dan@example.com";
            details.Save();
            // Save raises a single update with the new contact, whose display name is the first
            // and last names joined by a space.
            Contact added = ClientSession.Next(updated);
            Assert.Equal("Dan Ray", added.DisplayName);
            Assert.Equal("Acme", added.Company);
            Assert.Equal("5552000", added.PrimaryWorkNumber);
            Assert.Equal("dan@example.com", added.PrimaryEmail);

            // Opened on the contact, the boxes show it; an edit changes it and keeps the rest.
            details.LoadInfo(added);
            // Loading an existing contact fills the boxes back from it, which is why the unchanged
            // work number survives the second Save.
            Assert.Equal("5552000", details.Work);
            Assert.Equal("Ray", details.Contact.LastName);
            details.Contact.LastName = "Ray-Lee";
            details.Mobile = "5553000";
            details.Save();
            Contact edited = ClientSession.Next(updated);
            // The same Id shows that Save updated the contact instead of adding another one.
            Assert.Equal(added.Id, edited.Id);
            Assert.Equal("Ray-Lee", edited.LastName);
            Assert.Equal("5553000", edited.PrimaryMobileNumber);
            Assert.Equal("5552000", edited.PrimaryWorkNumber);
            Assert.Equal("Acme", edited.Company);

            details.Terminate();
            client.Contacts.DeleteContact(added.Id);
        }

        [Fact]
        public void AFavouritesPresenceIsFollowed()
        {
            BlockingCollection<PresenceUpdatedEventArgs> presence = new BlockingCollection<PresenceUpdatedEventArgs>();
            client.Presence.PresenceUpdated += (sender, e) => presence.Add(e);

            // The contact is added as a favourite with an email, the address its presence update
            // is expected for.
            client.Contacts.AddContact(new Contact { FirstName = "Fay", LastName = "Orr" }, true, "fay@example.com", "", "", "", "", true);
            Contact fay = ClientSession.Next(updated);
            Assert.True(fay.IsFavorite);
            PresenceUpdatedEventArgs e;
            // Presence updates for other users may come first, so they are skipped until the new
            // contact's address arrives.
            do
            {
                e = ClientSession.Next(presence);
            }
            while (e.UserId != "fay@example.com");
            Assert.Equal(fay.Id, e.ContactId);
            // Same instance: the event carries the contact's own presence object, so the Offline
            // availability is read from the contact itself.
            Assert.Same(fay.Presence, e.Presence);
            Assert.Equal(AvailabilityState.Offline, fay.Presence.Availability);

            client.Contacts.DeleteContact(fay.Id);
        }

        /// <summary>
        /// The contact list's file menus are there under H.323: contacts are imported from a vCard
        /// file and the list exported to one. Outlook's import ends, with no Outlook here.
        /// </summary>
        [Fact]
        public void ContactsAreImportedFromAFileAndExportedToOne()
        {
            // The protocol is a private static field of EndpointManager, so it is set by
            // reflection and put back to SIP in finally; otherwise later tests in the collection
            // would run under H.323.
            FieldInfo protocol = typeof(EndpointManager).GetField("signalProtocol", BindingFlags.NonPublic | BindingFlags.Static);
            protocol.SetValue(null, etSignalProtocol.H323);
            string cards = Path.Combine(client.Home, "cards.vcf");
            string exported = Path.Combine(client.Home, "contacts.vcf");
            try
            {
                // Two vCard 2.1 cards: the first is complete, and the second has only a formatted
                // name and a mobile number, with no N line.
                File.WriteAllText(cards,
                    "BEGIN:VCARD\r\nVERSION:2.1\r\nN:Moss;Erin;;;\r\nFN:Erin Moss\r\nORG:Acme;Sales\r\nTEL;WORK;VOICE:5554000\r\nEMAIL;INTERNET:erin@example.com\r\nEND:VCARD\r\n" +
                    "BEGIN:VCARD\r\nVERSION:2.1\r\nFN:Nobody\r\nTEL;CELL:5555000\r\nEND:VCARD\r\n");
                client.Contacts.ImportContacts(ImportExportType.TYPE.IET_VCARD_21, cards);
                Contact erin = ClientSession.Next(updated);
                Assert.Equal("Erin Moss", erin.DisplayName);
                Assert.Equal("Acme", erin.Company);
                Assert.Equal("5554000", erin.PrimaryWorkNumber);
                ImportContactListResponse imported = client.Expect<ImportContactListResponse>();
                Assert.Equal(ReturnCode.SUCCESS, imported.statusCode);
                // The counts are imported, duplicates and not imported: one, none, one. The first
                // card is the contact taken above, and the second card is the one not imported.
                Assert.Equal(new[] { 1, 0, 1 }, new[] { imported.imported, imported.duplicates, imported.notImported });

                // The same file again: the contact is there already.
                client.Contacts.ImportContacts(ImportExportType.TYPE.IET_VCARD_21, cards);
                // Importing the same file again reports the first card as a duplicate.
                Assert.Equal(1, client.Expect<ImportContactListResponse>().duplicates);

                client.Contacts.ExportContacts(ImportExportType.TYPE.IET_VCARD_21, exported);
                Assert.Equal(ReturnCode.SUCCESS, client.Expect<ExportContactListResponse>().statusCode);
                string written = File.ReadAllText(exported);
                // The export must write the card's fields back in the same order; a substring
                // check allows for other contacts in the file.
                Assert.Contains("N:Moss;Erin;;;\r\nFN:Erin Moss\r\nORG:Acme;Sales\r\nTEL;WORK;VOICE:5554000\r\nEMAIL;INTERNET:erin@example.com\r\n", written);

                client.Contacts.ImportContacts(ImportExportType.TYPE.IET_EXCHANGE, "");
                // An import of the Exchange type with an empty path must report a status other
                // than SUCCESS.
                Assert.NotEqual(ReturnCode.SUCCESS, client.Expect<ImportContactListResponse>().statusCode);
                client.Contacts.DeleteContact(erin.Id);
            }
            finally
            {
                // This runs even when an assertion fails, so the shared session always returns to
                // SIP.
                protocol.SetValue(null, etSignalProtocol.SIP);
            }
        }
    }
}
