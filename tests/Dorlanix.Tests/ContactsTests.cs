/*
 * Drives the contacts manager of a logged-in ClientSession through adding, updating, searching,
 * advanced searching and deleting a contact, and checks each step through the events the manager
 * raises. Each test subscribes blocking collections to those events before acting. It then takes
 * results in order with ClientSession.Next, so the checks follow the sequence in which the manager
 * reports them. Each test deletes the contact it added.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Info.Contacts;
using Contact = dorlanix.Info.Contacts.Contact;

namespace Dorlanix.Tests
{
    /// <summary>
    /// The xUnit collection "client" keeps these tests from running alongside the other classes in
    /// the same collection, which use the same ClientSession.
    /// </summary>
    [Collection("client")]
    public class ContactsTests
    {
        private readonly ClientSession client;

        public ContactsTests(ClientSession client)
        {
            this.client = client;
            // xUnit builds a new instance for each test, so this logs in before every test; each
            // test assumes a logged-in session.
            client.LogIn();
        }

        [Fact]
        public void AContactAddedIsUpdatedFoundAndDeletedThroughTheContactsManager()
        {
            BlockingCollection<Contact> updated = new BlockingCollection<Contact>();
            BlockingCollection<Contact> deleted = new BlockingCollection<Contact>();
            BlockingCollection<SearchResultEventArgs> searched = new BlockingCollection<SearchResultEventArgs>();
            // The handlers are attached before AddContact so the update raised for the new contact
            // cannot be missed, and each contact in an event is queued separately.
            client.Contacts.ContactsUpdated += (sender, e) => { foreach (Contact c in e.Contacts) updated.Add(c); };
            client.Contacts.ContactsDeleted += (sender, e) => { foreach (Contact c in e.Contacts) deleted.Add(c); };
            client.Contacts.SearchResultUpdated += (sender, e) => searched.Add(e);

            Contact ann = new Contact { FirstName = "Ann", LastName = "Lee" };
            client.Contacts.AddContact(ann, false, "", "", "ann@example.com", "5551234", "", true);
            // The first contact reported as updated is taken as the added one, and the Id the
            // manager gives it must be positive.
            Contact added = ClientSession.Next(updated);
            Assert.True(added.Id > 0);
            Assert.Equal("Ann Lee", added.DisplayName);
            Assert.Contains(added.Numbers, n => n.data == "5551234" && n.type == ContactNumberType.TYPE.PHONE);
            // Assert.Same requires the stored object to be the very instance reported in the
            // event, not an equal copy.
            Assert.Same(added, client.Contacts.Contacts.GetById(added.Id));

            // The change is made on a copy so that added keeps the old values, and UpdateContact
            // receives both, with the changed contact first.
            Contact changed = Contact.Copy(added);
            changed.LastName = "Lee-Smith";
            client.Contacts.UpdateContact(changed, added, true, false, false, null, "", "", "ann@example.com", "5559876", "", true);
            Contact afterUpdate = ClientSession.Next(updated);
            Assert.Equal(added.Id, afterUpdate.Id);
            Assert.Equal("Lee-Smith", client.Contacts.Contacts.GetById(added.Id).LastName);
            Assert.Contains(client.Contacts.Contacts.GetById(added.Id).Numbers, n => n.data == "5559876");

            // A search raises SearchResultUpdated twice, first with RequestSent and then with
            // ResponseReceived, and the checks take them in that order.
            client.Contacts.Search("Smith", false);
            Assert.Equal(SearchAction.RequestSent, ClientSession.Next(searched).Action);
            SearchResultEventArgs found = ClientSession.Next(searched);
            Assert.Equal(SearchAction.ResponseReceived, found.Action);
            // Only the updated surname Lee-Smith contains Smith here, so the result must hold
            // exactly this one id.
            Assert.Equal(new[] { added.Id }, found.Contacts.Select(c => c.Id));

            client.Contacts.DeleteContact(added.Id);
            Assert.Equal(added.Id, ClientSession.Next(deleted).Id);
            Assert.Null(client.Contacts.Contacts.GetById(added.Id));
        }

        [Fact]
        public void AnAdvancedSearchMatchesEachValueInTheFieldItNames()
        {
            BlockingCollection<Contact> updated = new BlockingCollection<Contact>();
            BlockingCollection<Contact> deleted = new BlockingCollection<Contact>();
            BlockingCollection<SearchResultEventArgs> searched = new BlockingCollection<SearchResultEventArgs>();
            client.Contacts.ContactsUpdated += (sender, e) => { foreach (Contact c in e.Contacts) updated.Add(c); };
            client.Contacts.ContactsDeleted += (sender, e) => { foreach (Contact c in e.Contacts) deleted.Add(c); };
            client.Contacts.AdvancedSearchResultUpdated += (sender, e) => searched.Add(e);
            client.Contacts.AddContact(new Contact { FirstName = "Rita", LastName = "Moss", City = "Rye", Department = "Sales" }, false, "", "", "rita@example.com", "5554321", "", true);
            // Only the id is kept, for checking the search results and deleting the contact at the
            // end.
            int id = ClientSession.Next(updated).Id;

            // As the advanced search window sends the rows City = Rye and E-mail = rita, then
            // First = Rye.
            foreach (var query in new[] { new Dictionary<string, string> { { "city", "Rye" }, { "mail", "rita" } }, new Dictionary<string, string> { { "firstName", "Rye" } } })
            {
                // Each query yields its own RequestSent and ResponseReceived pair on the same
                // queue.
                client.Contacts.SearchAdvanced(query, "LDAP");
                Assert.Equal(SearchAction.RequestSent, ClientSession.Next(searched).Action);
                SearchResultEventArgs found = ClientSession.Next(searched);
                // The contact must appear exactly when the query has a city key. For the first
                // query, City Rye and mail rita both match Rita Moss in Rye, so she is found. For
                // the second, first name Rye does not match Rita, so she is absent.
                Assert.Equal(query.ContainsKey("city"), found.Contacts.Any(c => c.Id == id));
            }
            client.Contacts.DeleteContact(id);
            Assert.Equal(id, ClientSession.Next(deleted).Id);
        }
    }
}
