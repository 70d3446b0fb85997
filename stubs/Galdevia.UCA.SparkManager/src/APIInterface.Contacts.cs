// Engine stand-in: the contact list read from and written to a file on the computer, in the
// vCard 2.1 form the client's contact list menus offer for it, and the presence of the contacts
// the user made favourites (the engine's buddies).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Galdevia.UCA.SparkManager
{
    public partial class APIInterface
    {
        /// <summary>
        /// The contacts of a vCard file are added to the list: a card without a first or last
        /// name is not imported, and one with the names and numbers of a contact already there
        /// is a duplicate. Outlook and Notes are not on this computer: their import fails.
        /// </summary>
        public void RequestImportContactList(ImportExportType.TYPE type, string filePath)
        {
            List<Contact> cards = null;
            if (type == ImportExportType.TYPE.IET_VCARD_21 || type == ImportExportType.TYPE.IET_VCARD_30)
            {
                try
                {
                    cards = ReadCards(File.ReadAllLines(filePath));
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
                {
                }
            }
            if (cards == null)
            {
                Post(new ImportContactListResponse { statusCode = ReturnCode.FAIL, imported = 0, importedSpecified = true, duplicates = 0, duplicatesSpecified = true, notImported = 0, notImportedSpecified = true });
                return;
            }

            List<Contact> added = new List<Contact>();
            int duplicates = 0;
            int notImported = 0;
            lock (stateLock)
            {
                foreach (Contact card in cards)
                {
                    if (string.IsNullOrEmpty(card.firstName) && string.IsNullOrEmpty(card.lastName))
                    {
                        notImported++;
                    }
                    else if (contacts.Any(c => SameContact(c, card)))
                    {
                        duplicates++;
                    }
                    else
                    {
                        card.id = nextId++;
                        Identify(card);
                        contacts.Add(card);
                        added.Add(card);
                    }
                }
            }
            if (added.Count > 0)
            {
                Post(new ContactsAddedEvent { contacts = added.ToArray() });
            }
            Post(new ImportContactListResponse { statusCode = ReturnCode.SUCCESS, imported = added.Count, importedSpecified = true, duplicates = duplicates, duplicatesSpecified = true, notImported = notImported, notImportedSpecified = true });
        }

        /// <summary>
        /// Every contact of the list is written to the file as a vCard; an empty list writes no
        /// file.
        /// </summary>
        public void RequestExportContactList(ImportExportType.TYPE type, string filePath)
        {
            Contact[] all;
            lock (stateLock)
            {
                all = contacts.ToArray();
            }
            if (all.Length == 0)
            {
                Post(new ExportContactListResponse { statusCode = ReturnCode.EMPTY_ABRID_CONTACTS });
                return;
            }
            ReturnCode result = ReturnCode.SUCCESS;
            try
            {
                File.WriteAllText(filePath, string.Concat(all.Select(WriteCard)), Encoding.UTF8);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                result = ReturnCode.FAIL;
            }
            Post(new ExportContactListResponse { statusCode = result });
        }

        private static bool SameContact(Contact stored, Contact card)
        {
            return string.Equals(stored.firstName, card.firstName ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                && string.Equals(stored.lastName, card.lastName ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                && card.numberList.All(n => stored.numberList != null && stored.numberList.Any(s => s.type == n.type && string.Equals(s.data, n.data, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// The cards of a vCard file, each line "NAME;PARAMS:VALUE" with its fields split by ";".
        /// Names (N, FN), company and department (ORG), address (ADR), telephone numbers (TEL:
        /// work, cell, home, fax), e-mail (EMAIL) and the instant messaging address (IMPP) are
        /// read; lines folded onto the next begin with a space.
        /// </summary>
        private static List<Contact> ReadCards(IEnumerable<string> lines)
        {
            List<Contact> cards = new List<Contact>();
            Contact card = null;
            List<ContactNumber> numbers = null;
            List<string> unfolded = new List<string>();
            foreach (string line in lines)
            {
                if ((line.StartsWith(" ") || line.StartsWith("\t")) && unfolded.Count > 0)
                {
                    unfolded[unfolded.Count - 1] += line.Substring(1);
                }
                else
                {
                    unfolded.Add(line);
                }
            }
            foreach (string line in unfolded)
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string[] name = line.Substring(0, colon).ToUpperInvariant().Split(';');
                string value = line.Substring(colon + 1).Trim();
                string[] fields = value.Split(';');
                if (card == null && name[0] != "BEGIN")
                {
                    continue;
                }
                switch (name[0])
                {
                    case "BEGIN":
                        card = new Contact { details = new ContactDetails() };
                        numbers = new List<ContactNumber>();
                        break;
                    case "END":
                        if (card != null)
                        {
                            card.numberList = numbers.ToArray();
                            cards.Add(card);
                        }
                        card = null;
                        break;
                    case "N":
                        card.lastName = fields[0];
                        card.firstName = Field(fields, 1);
                        card.details.middleInitials = Field(fields, 2);
                        break;
                    case "FN":
                        card.displayName = value;
                        break;
                    case "ORG":
                        card.details.company = fields[0];
                        card.details.department = Field(fields, 1);
                        break;
                    case "ADR":
                        card.details.street = Field(fields, 2);
                        card.details.city = Field(fields, 3);
                        card.details.state = Field(fields, 4);
                        card.details.zipCode = Field(fields, 5);
                        card.details.country = Field(fields, 6);
                        break;
                    case "TEL":
                        numbers.Add(new ContactNumber
                        {
                            data = value,
                            type = name.Contains("CELL") ? ContactNumberType.TYPE.MOBILE : name.Contains("FAX") ? ContactNumberType.TYPE.FAX
                                : name.Contains("HOME") ? ContactNumberType.TYPE.HomeHandle : ContactNumberType.TYPE.PHONE
                        });
                        break;
                    case "EMAIL":
                        numbers.Add(new ContactNumber { data = value, type = ContactNumberType.TYPE.EMailAddress });
                        break;
                    case "IMPP":
                        // The address without its scheme ("xmpp:", "sip:").
                        string address = value.Substring(value.IndexOf(':') + 1);
                        card.URI = address;
                        numbers.Add(new ContactNumber { data = address, type = ContactNumberType.TYPE.IMHandle, handleType = HandleType.TYPE.IM, handleSubtype = HandleSubtype.TYPE.PRESENCEHANDLE });
                        break;
                }
            }
            return cards;
        }

        private static string Field(string[] fields, int index)
        {
            return index < fields.Length ? fields[index] : string.Empty;
        }

        private static string WriteCard(Contact contact)
        {
            ContactDetails details = contact.details ?? new ContactDetails();
            StringBuilder card = new StringBuilder("BEGIN:VCARD\r\nVERSION:2.1\r\n");
            card.AppendFormat("N:{0};{1};{2};;\r\n", contact.lastName, contact.firstName, details.middleInitials);
            card.AppendFormat("FN:{0}\r\n", string.IsNullOrEmpty(contact.displayName) ? (contact.firstName + " " + contact.lastName).Trim() : contact.displayName);
            if (!string.IsNullOrEmpty(details.company) || !string.IsNullOrEmpty(details.department))
            {
                card.AppendFormat("ORG:{0};{1}\r\n", details.company, details.department);
            }
            if (new[] { details.street, details.city, details.state, details.zipCode, details.country }.Any(f => !string.IsNullOrEmpty(f)))
            {
                card.AppendFormat("ADR;WORK:;;{0};{1};{2};{3};{4}\r\n", details.street, details.city, details.state, details.zipCode, details.country);
            }
            foreach (ContactNumber number in (contact.numberList ?? new ContactNumber[0]).Where(n => !string.IsNullOrEmpty(n.data)))
            {
                switch (number.type)
                {
                    case ContactNumberType.TYPE.PHONE: card.AppendFormat("TEL;WORK;VOICE:{0}\r\n", number.data); break;
                    case ContactNumberType.TYPE.MOBILE: card.AppendFormat("TEL;CELL;VOICE:{0}\r\n", number.data); break;
                    case ContactNumberType.TYPE.HomeHandle: card.AppendFormat("TEL;HOME;VOICE:{0}\r\n", number.data); break;
                    case ContactNumberType.TYPE.FAX: card.AppendFormat("TEL;WORK;FAX:{0}\r\n", number.data); break;
                    case ContactNumberType.TYPE.EMailAddress: card.AppendFormat("EMAIL;INTERNET:{0}\r\n", number.data); break;
                    case ContactNumberType.TYPE.IMHandle: card.AppendFormat("IMPP:xmpp:{0}\r\n", number.data); break;
                }
            }
            return card.Append("END:VCARD\r\n").ToString();
        }

        /// <summary>
        /// The engine follows the presence of the contacts that are buddies (the user's
        /// favourites) itself: each is answered with what the engine knows of its address.
        /// </summary>
        private void PostBuddyPresence(IEnumerable<Contact> changed)
        {
            PresenceData[] presence;
            lock (stateLock)
            {
                presence = changed.Where(c => c.isBuddy && !string.IsNullOrEmpty(c.userId)).Select(c =>
                {
                    PresenceData data = KnownPresence(c.userId);
                    data.contactId = c.id;
                    data.contactIdSpecified = true;
                    return data;
                }).ToArray();
            }
            if (presence.Length > 0)
            {
                Post(new PresenceEvent { presData = presence });
            }
        }

        /// <summary>
        /// What the engine knows of an address: the user's own presence for the user's address;
        /// with no presence server, offline for anyone else.
        /// </summary>
        private PresenceData KnownPresence(string address)
        {
            string uri = address.Split(';')[0];
            return registered && string.Equals(uri, OwnUri(), StringComparison.OrdinalIgnoreCase) ? OwnPresence() : new PresenceData
            {
                userId = uri,
                presentity = uri,
                personData = new PresenceElement { state = PresenceState.TYPE.OFFLINE, contact = uri },
                channelData = new[] { new PresenceElement { channel = PresenceChannel.TYPE.IM, contact = uri, state = PresenceState.TYPE.OFFLINE } }
            };
        }
    }
}
