/*
 * Extends ContactData with the search results it came from and with slots for the contact's
 * manager and peers, which are filled later through the setters. The base constructor reads the
 * contact's own fields first. This class's SetDefaults then resets only the manager, peer and
 * result properties, so HasManager and HasPeers stay false until they are assigned.
 */
using Galdevia.Collaboration.Framework;
using System.Collections.Generic;
using System;

namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    /// <summary>
    /// Contains resolution data about a contact
    /// </summary>
    [Serializable]
    public class ContactResolutionData: ContactData, IContactResolutionData
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ContactResolutionData" />
        /// </summary>
        public ContactResolutionData()
        {
            SetDefaults();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ContactResolutionData" /> using the supplied search results
        /// </summary>
        public ContactResolutionData(IDirectorySearchResults contactSearchResults): base(contactSearchResults)
        {
            // This calls the private SetDefaults declared in this class, not the base one, so the
            // contact fields copied by base(contactSearchResults) are kept.
            SetDefaults();

            if (contactSearchResults != null)
            {
                // A null argument leaves SearchResults as the new empty object from SetDefaults
                // rather than null.
                SearchResults = contactSearchResults;
            }
        }

        private void SetDefaults()
        {
            ManagerContactData = new ContactData();
            PeerContactData = new List<IContactData>();
            SearchResults = new DirectorySearchResults();
            ManagerSearchResults = new DirectorySearchResults();
            PeerSearchResults = new List<IDirectorySearchResults>();
        }

        public IDirectorySearchResults SearchResults { get; set; }
        public IDirectorySearchResults ManagerSearchResults { get; set; }
        public IList<IDirectorySearchResults> PeerSearchResults { get; set; }

        public IContactData ManagerContactData { get; set; }
        public bool HasManager { get { return ManagerContactData.Exists; } }
        public String ManagerName { get { return ManagerContactData.Name; } }

        public IList<IContactData> PeerContactData { get; set; }
        public bool HasPeers { get { return (PeerContactData.Count > 0); } }
        public IList<String> ContactsPeersNames
        {
            get 
            {
                IList<string> ContactsPeersNames = new List<string>();
                if (PeerContactData != null) 
                {
                    // Each peer must be a ContactData, because the foreach casts every
                    // IContactData and throws InvalidCastException for any other type. A new list
                    // is built on each read, so editing it does not change the peers.
                    foreach (ContactData contactpeerdata in PeerContactData) 
                    {
                        ContactsPeersNames.Add(contactpeerdata.Name);
                    }
                }
                return ContactsPeersNames; 
            }
        }

        public override String ToString()
        {
            return UserId;
        }
    }
}
