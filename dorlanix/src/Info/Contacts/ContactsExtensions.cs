/*
 * Lookup helpers for sequences of contacts, each one filtering with LINQ. Most return the first
 * match, or null when nothing matches. GetByUserId instead returns every match as a lazy sequence.
 * Each key uses its own comparison: ordinal for OneXId, lower-casing for user and SIP ids,
 * invariant ignore-case for numbers, and ordinal ignore-case for normalized IM addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Galdevia.UCA.SparkManager;
using dorlanix.Info.Presence;

namespace dorlanix.Info.Contacts
{
    public static class ContactsExtensions
    {
        public static Contact GetById(this IEnumerable<Contact> contacts, int contactId)
        {
            return contacts.Where(c => c.Id == contactId).FirstOrDefault();
        }

        public static Contact GetByOneXId(this IEnumerable<Contact> contacts, String oneXId)
        {
            return contacts.Where(c => string.Equals(c.OneXId, oneXId, StringComparison.Ordinal)).FirstOrDefault();
        }

        public static IEnumerable<Contact> GetByUserId(this IEnumerable<Contact> contacts, String userId)
        {
            // The query is deferred, so the comparison runs each time the result is enumerated. A
            // null UserId on a contact, or a null userId argument, throws when ToLower is called.
            return contacts.Where(c => c.UserId.ToLower() == userId.ToLower());
        }

        public static Contact GetByNumber(this IEnumerable<Contact> contacts, String number)
        {
            // Passing UNKNOWN makes the type test below accept numbers of every type.
            return GetByNumber(contacts, number, ContactNumberType.TYPE.UNKNOWN);
        }

        public static Contact GetByNumber(this IEnumerable<Contact> contacts, String number, ContactNumberType.TYPE type)
        {
            return contacts.Where(delegate(Contact c) {
                // UNKNOWN works as a wildcard. For example, asking for "555" with type UNKNOWN
                // matches a contact that has "555" stored under any type. Asking with any other
                // type matches only a number stored under that exact type.
                return c.Numbers.Any(n => (n.type == type || type == ContactNumberType.TYPE.UNKNOWN) && string.Equals(n.data, number, StringComparison.InvariantCultureIgnoreCase));
            }
            ).FirstOrDefault();
        }

        public static Contact GetByImSessionRequestId(this IEnumerable<Contact> contacts, int requestId)
        {
            return contacts.Where(c => c.StartIMSessionRequestId == requestId).FirstOrDefault();
        }

        public static Contact GetByImHandle(this IEnumerable<Contact> contacts, string handle)
        {
            return contacts.Where(delegate(Contact c) {
                // Each IM channel address is normalized before the comparison, but the handle is
                // compared as given.
                return c.Presence.Channels.GetIm().Select(channel => Utility.GetNormalizedIMAddress(channel.contact)).Any(imAddress => imAddress.Equals(handle, StringComparison.OrdinalIgnoreCase));
            }).FirstOrDefault();
        }

        public static Contact GetBySipUserId(this IEnumerable<Contact> contacts, String sipUserId)
        {
            return contacts.Where(c => c.SipUserId.ToLower() == sipUserId.ToLower()).FirstOrDefault();
        }
    }
}
