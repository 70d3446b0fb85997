/*
 * Holds one directory entry's contact details, read from an IDirectorySearchResults by named
 * attributes such as samaccountname, mail, manager and telephoneNumber into string and string-list
 * properties. When the results object is null or has no entries, SetDefaults fills the properties
 * with blank values instead. Either way the constructor ends by logging the search outcome at
 * debug level. Exists tells a found entry apart from a placeholder, and ContactResolutionData
 * relies on it for HasManager.
 */
using Galdevia.Collaboration.Framework;
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    /// <summary>
    /// Contains the information related to an entry in the directory
    /// </summary>
    [Serializable]
    public class ContactData : IContactData
    {
        /// <summary>
        /// The logger is named after the declaring type, found through reflection, and is shared by
        /// every instance.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes a new instance of <see cref="ContactData" />
        /// </summary>
        public ContactData()
        {
            SetDefaults();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ContactData" /> using the supplied search results
        /// </summary>
        public ContactData(IDirectorySearchResults contactSearchResults)
        {
            // Only a non-null result with at least one entry is read; a null or empty result gets
            // the blank defaults from SetDefaults.
            if (contactSearchResults != null && contactSearchResults.Count > 0)
            {
                UserId = contactSearchResults.GetStringPropertyValueFromResult("samaccountname");
                DistinguishedName = contactSearchResults.GetStringPropertyValueFromResult("distinguishedname");
                ManagerDN = contactSearchResults.GetStringPropertyValueFromResult("manager");
                Email = contactSearchResults.GetStringPropertyValueFromResult("mail");
                Name = contactSearchResults.BuildDisplayName();
                Photo = contactSearchResults.GetStringPropertyValueFromResult("thumbnailPhoto");
                Department = contactSearchResults.GetStringPropertyValueFromResult("department");
                PrimaryUserAddress = contactSearchResults.GetStringPropertyValueFromResult("msRTCSIP-PrimaryUserAddress");
                // The attribute name for the IM handle comes from DirectoryConstants.IMHandle;
                // when that is null or empty, no lookup is made and the handle is an empty string.
                IMHandle = !string.IsNullOrEmpty(DirectoryConstants.IMHandle) ? contactSearchResults.GetStringPropertyValueFromResult(DirectoryConstants.IMHandle) : String.Empty;
                Title = contactSearchResults.GetStringPropertyValueFromResult("title");
                PhoneNumbers = contactSearchResults.GetStringListPropertyValuesFromResult("telephoneNumber");
                MobileNumbers = contactSearchResults.GetStringListPropertyValuesFromResult("mobile");
                HomeNumbers = contactSearchResults.GetStringListPropertyValuesFromResult("homePhone");
                DirectReports = contactSearchResults.GetStringListPropertyValuesFromResult("directreports");
                // An entry counts as found only when a distinguished name came back, so a result
                // with entries but no distinguishedname value still gives Exists false.
                Exists = !String.IsNullOrEmpty(DistinguishedName);
            }
            else
            {
                SetDefaults();
            }

            // This runs after both branches, so null and empty results are logged as well.
            LogSearchResults(contactSearchResults);
        }

        /// <summary>
        /// Email is reset to null while the other strings become empty, so a check for a missing
        /// email has to test for null, not for an empty string.
        /// </summary>
        private void SetDefaults()
        {
            UserId = string.Empty;
            DistinguishedName = string.Empty;
            ManagerDN = string.Empty;
            Email = null;
            Name = string.Empty;
            Title = string.Empty;
            Department = string.Empty;
            Photo = string.Empty;
            DirectReports = new List<string>();
            PhoneNumbers = new List<string>();
            MobileNumbers = new List<string>();
            HomeNumbers = new List<string>();
            Exists = false;
            IMHandle = string.Empty;
        }

        public bool Exists { get; set; }
        public String UserId { get; set; }
        public String DistinguishedName { get; set; }
        public String ManagerDN { get; set; }
        public String Email { get; set; }
        /// <summary>
        /// Each Has flag counts its list on every read, so it follows any later change to that
        /// list.
        /// </summary>
        public bool HasPhoneNumbers { get { return (PhoneNumbers.Count > 0); } }
        public List<String> PhoneNumbers { get; set; }
        public bool HasMobileNumbers { get { return (MobileNumbers.Count > 0); } }
        public List<String> MobileNumbers { get; set; }
        public bool HasHomeNumbers { get { return (HomeNumbers.Count > 0); } }
        public List<String> HomeNumbers { get; set; }
        public String Name { get; set; }
        public String Department { get; set; }
        public String Title { get; set; }
        public String Photo { get; set; }
        public List<String> DirectReports { get; set; }
        public String PrimaryUserAddress { get; set; }
        public String IMHandle { get; set; }

        private void LogSearchResults(IDirectorySearchResults searchResults)
        {
            if (searchResults == null)
            {
                logger.Debug("Directory search returned a null results object");
                return;
            }

            if (searchResults.Count == 0)
            {
                logger.Debug("Directory search returned an empty results object");
               return;
            }

            // The full result dump is written only when there is at least one entry to show.
            logger.Debug(searchResults.StringifySearchResults());
        }
    }
}
