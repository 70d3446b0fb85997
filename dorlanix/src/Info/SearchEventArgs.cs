/*
 * Event argument holding an integer id and an array of contacts, both set at construction and read
 * through getters; the array is stored as passed, without copying.
 */
using System;

namespace dorlanix.Info
{
    public class SearchEventArgs : EventArgs
    {
        int id;
        Contact[] contacts;

        public SearchEventArgs(int id, Contact[] contacts)
        {
            this.id = id;
            this.contacts = contacts;
        }

        public int Id
        {
            get
            {
                return this.id;
            }
        }

        public Contact[] Contacts
        {
            get
            {
                return this.contacts;
            }
        }

    }
}
