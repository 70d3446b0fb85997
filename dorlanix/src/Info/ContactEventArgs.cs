/*
 * Event argument types for contact change notifications, carrying either the updated contacts or
 * the ids of deleted contacts. Each type stores the array reference it is given and exposes it
 * through a getter only.
 */
using System;

using SparkManager;

namespace dorlanix.Info
{
    public class ContactUpdatedEventArgs : System.EventArgs
    {
        private SparkManager.Contact[] contacts;

        public ContactUpdatedEventArgs(SparkManager.Contact[] contacts)
        {
            this.contacts = contacts;
        }

        public SparkManager.Contact[] Contacts
        {
            get
            {
                return this.contacts;
            }
        }
    }

    public class ContactDeletedEventArgs : System.EventArgs
    {
        private int[] contactIds;

        /// <summary>
        /// The array is stored as passed, with no null check and no copy.
        /// </summary>
        public ContactDeletedEventArgs(int[] contactIds)
        {
            this.contactIds = contactIds;
        }

        public int[] ContactIds
        {
            get
            {
                return this.contactIds;
            }
        }
    }

}
