/*
 * Orders contact groups by ascending order value, then by name for groups with equal order.
 */
using System.Collections.Generic;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info.Contacts
{
    public class ContactsGroupComparer : IComparer<ContactsGroup>
    {
        #region IComparer<ContactsGroup> Members

        public int Compare(ContactsGroup x, ContactsGroup y)
        {
            if (x.order != y.order) {
                // A negative difference puts x first, for example order 1 against order 3.
                return x.order - y.order;
            }
            return x.name.CompareTo(y.name);
        }

        #endregion
    }
}
