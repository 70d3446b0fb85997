/*
 * Describes directory data as read-only interfaces: one directory entry, a contact resolved with
 * its manager and peers, and the attributes of one search result. IContactResolutionData extends
 * IContactData, so a resolved contact is itself an entry. Its manager and peers are given both as
 * raw search results and as entries.
 */
using System;
using System.Collections.Generic;

namespace Galdevia.Collaboration.Framework
{
    /// <summary>
    /// One directory entry as a directory services provider returns it.
    /// </summary>
    public interface IContactData
    {
        bool Exists { get; }
        String UserId { get; }
        String DistinguishedName { get; }
        String ManagerDN { get; }
        String Email { get; }
        bool HasPhoneNumbers { get; }
        List<String> PhoneNumbers { get; }
        bool HasMobileNumbers { get; }
        List<String> MobileNumbers { get; }
        bool HasHomeNumbers { get; }
        List<String> HomeNumbers { get; }
        String Name { get; }
        String Department { get; }
        String Title { get; }
        String Photo { get; }
        List<String> DirectReports { get; }
        String PrimaryUserAddress { get; }
        String IMHandle { get; }
    }

    /// <summary>
    /// A resolved contact with its manager and peers.
    /// </summary>
    public interface IContactResolutionData : IContactData
    {
        IDirectorySearchResults SearchResults { get; }
        IDirectorySearchResults ManagerSearchResults { get; }
        /// <summary>
        /// PeerSearchResults and PeerContactData are separate lists, and nothing in these
        /// interfaces requires them to line up index by index.
        /// </summary>
        IList<IDirectorySearchResults> PeerSearchResults { get; }
        IContactData ManagerContactData { get; }
        bool HasManager { get; }
        String ManagerName { get; }
        IList<IContactData> PeerContactData { get; }
        bool HasPeers { get; }
        IList<String> ContactsPeersNames { get; }
    }

    /// <summary>
    /// The attributes of one directory search result.
    /// </summary>
    public interface IDirectorySearchResults
    {
        int Count { get; }

        string GetStringPropertyValueFromResult(string propertyKey);

        /// <summary>
        /// The list form returns every value of an attribute that holds several.
        /// </summary>
        List<string> GetStringListPropertyValuesFromResult(string propertyKey);

        string BuildDisplayName();

        string StringifySearchResults();
    }
}
