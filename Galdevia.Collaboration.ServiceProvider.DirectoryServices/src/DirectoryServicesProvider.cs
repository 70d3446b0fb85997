/*
 * Looks up contact records for tel, sip and email URIs by building LDAP filters and running them
 * through a searcher wrapper, and can add the contact's manager and the manager's direct reports
 * to a result. Initialize checks that the machine is in a domain, creates the wrapper from the
 * factory and records the outcome in DirectoryServiceConnectionState. Every lookup calls VerifyUp
 * first, which turns a not-ready state into a ServiceProviderDownException. Shutdown disposes the
 * wrapper and resets the state so Initialize can run again. Callers are expected to call
 * GetContactResolutionData first and may then pass its result to GetContactResolutionOrgData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.DirectoryServices.ActiveDirectory;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Galdevia.Collaboration.Framework;
using Galdevia.Collaboration.Framework.Enums;
using log4net;

namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    [Export(typeof (ICollaborationServiceProvider))]
    [Export(typeof (IDirectoryServicesProvider))]
    [ServiceProvider(ProviderName = "DirectoryServices")]
    public class DirectoryServicesProvider : ICollaborationServiceProvider, IDirectoryServicesProvider
    {
        #region Private Member variable
        /// <summary>
        /// Every filter built here starts with this objectCategory clause, so only person entries
        /// can match.
        /// </summary>
        private const string ObjectCategoryUserType = "organizationalPerson";
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Used only in Initialize to create the SearcherWrapper.
        /// </summary>
        private DirectorySearcherWrapperFactory searcherWrapperFactory;
        /// <summary>
        /// Used only by InDomain to fetch the computer's domain.
        /// </summary>
        private ISystemDirectoryServicesAPI api;
        #endregion
        #region Public Properties

        /// <summary>
        /// Initialize acts only from NOTINITIALIZED. INVALID and ERROR stay in place until Shutdown
        /// resets the state.
        /// </summary>
        public DirectoryServiceConnectionState DirectoryServiceConnectionState { get; private set; }

        /// <summary>
        /// Holds a wrapper only while the state is OK. It is null after a failed Initialize or
        /// after Shutdown.
        /// </summary>
        private DirectorySearcherWrapper SearcherWrapper { get; set; }
        #endregion

        #region Constructor                
        /// <summary>
        /// Parameterless constructor that supplies the default factory and API implementations.
        /// </summary>
        public DirectoryServicesProvider() : this(new DirectorySearcherWrapperFactory(), new SystemDirectoryServicesAPI())
        {
        }

        /// <summary>
        /// Lets the factory and domain API be supplied from outside. Neither argument is checked
        /// for null here.
        /// </summary>
        public DirectoryServicesProvider(DirectorySearcherWrapperFactory searcherWrapperFactory, ISystemDirectoryServicesAPI api)
        {
            this.searcherWrapperFactory = searcherWrapperFactory;
            this.api = api;            
        }
        #endregion

        #region Public APIs

        /// <summary>
        /// Synchronized locks on this instance. Once the state has left NOTINITIALIZED, later calls
        /// do nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize()
        {
            if (DirectoryServiceConnectionState == DirectoryServiceConnectionState.NOTINITIALIZED)
            {
                // Not being in a domain gives INVALID, which VerifyUp reports as
                // CONTACT_DIR_SERVICE_NOT_IN_DOMAIN.
                if (!InDomain())
                {
                    DirectoryServiceConnectionState = DirectoryServiceConnectionState.INVALID;
                    logger.Warn("Failed to initialize. Directory lookups not possible as not in a domain");
                    return;
                }

                SearcherWrapper = searcherWrapperFactory.Create();

                bool connected = SearcherWrapper.Initialize();
                if (connected)
                {
                    DirectoryServiceConnectionState = DirectoryServiceConnectionState.OK;
                }
                else
                {
                    // A failed connection disposes and clears the wrapper, so no half-open
                    // searcher stays referenced.
                    DirectoryServiceConnectionState = DirectoryServiceConnectionState.ERROR;
                    SearcherWrapper.Dispose();
                    SearcherWrapper = null;
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Shutdown()
        {
            // OK is the only state in which a wrapper is kept, so that is the only case that needs
            // disposing.
            if (DirectoryServiceConnectionState == DirectoryServiceConnectionState.OK)
            {
                SearcherWrapper.Dispose();
                SearcherWrapper = null;
            }

            // The state is reset whatever it was, so the next Initialize retries from scratch.
            DirectoryServiceConnectionState = DirectoryServiceConnectionState.NOTINITIALIZED;
        }        
        #endregion
        
   
        /// <summary>
        /// Builds a single-attribute equality filter. For example, key mail with value a*b gives
        /// (&amp;(objectCategory=organizationalPerson)(mail=a\2ab)).
        /// </summary>
        private IContactResolutionData GetContactData(string key, string value)
        {
            VerifyUp();
            
            logger.Debug(string.Format("GetContactData({0}, {1})", key, value));
            ContactResolutionData contactResolutionData;
            contactResolutionData = new ContactResolutionData(SearcherWrapper.DoSearch(string.Format("(&(objectCategory={0})({1}={2}))", ObjectCategoryUserType, key, EscapeLdapFilterValue(value)), true));
            return contactResolutionData;

        }

        /// <summary>
        /// Matches either of two values on the same attribute. For example, telephoneNumber with
        /// 5551234 and +15551234 gives
        /// (&amp;(objectCategory=organizationalPerson)(|(telephoneNumber=5551234)(telephoneNumber=+15551234))).
        /// </summary>
        private IContactResolutionData GetContactDataByNumbers(string key, string value1, string value2)
        {
            VerifyUp();

            logger.Debug(string.Format("GetContactData({0}, {1}, {2})", key, value1, value2));
            ContactResolutionData contactResolutionData;
            contactResolutionData = new ContactResolutionData(SearcherWrapper.DoSearch(string.Format("(&(objectCategory={0})(|({1}={2})({1}={3})))", ObjectCategoryUserType, key, EscapeLdapFilterValue(value1), EscapeLdapFilterValue(value2)), true));
            return contactResolutionData;

        }


        #region ICollaborationServicesProvider APIs

        [MethodImpl(MethodImplOptions.Synchronized)]
        [CacheableMethod(Lifetime = 86400000)] // 24 Hours in milliseconds
        public IContactResolutionData GetContactResolutionData(Uri uri, string originalNumber)
        {
            // VerifyUp runs before the argument checks, so a provider that is down throws
            // ServiceProviderDownException even for a null uri.
            IContactResolutionData contactResolutionData = null;

            VerifyUp();

            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (string.IsNullOrWhiteSpace(uri.LocalPath))
            {
                throw new ArgumentException("uri.LocalPath");
            }

            // tel searches telephoneNumber with the URI's LocalPath and the caller's
            // originalNumber. sip matches the whole OriginalString, scheme included. email uses
            // only the LocalPath. Any other scheme throws.
            if (uri.Scheme == "tel")
            {
                contactResolutionData = GetContactDataByNumbers("telephoneNumber", uri.LocalPath, originalNumber);
                
            }
            else if (uri.Scheme == "sip")
            {
                contactResolutionData = GetContactData("msRTCSIP-PrimaryUserAddress", uri.OriginalString);
            }
            else if (uri.Scheme == "email")
            {
                contactResolutionData = GetContactData("mail", uri.LocalPath);
            }
            else
            {
                throw new ArgumentException(String.Format("URI Scheme {0} is not supported.", uri.Scheme));
            }


          return contactResolutionData;
        }        

        /// <summary>
        /// Fills in the given object and returns that same instance. The argument must be a
        /// ContactResolutionData or the cast throws. A null argument passes through and comes back
        /// as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        [CacheableMethod(Lifetime = 86400000)] // 24 Hours in milliseconds
        public IContactResolutionData GetContactResolutionOrgData(IContactResolutionData contactResolutionData)
        {
            VerifyUp();
            ContactResolutionData searchResults = (ContactResolutionData)contactResolutionData;
            ResolveContactsData(searchResults);
            return searchResults;
        }

        /// <summary>
        /// This method is not synchronized. It only asks the wrapper when the state is OK and
        /// otherwise returns false.
        /// </summary>
        public bool IsConnectionExists()
        {
            if (DirectoryServiceConnectionState != DirectoryServiceConnectionState.OK)
                return false;
            return SearcherWrapper.IsConnectionExists();
        }

        #endregion
        
        #region ServerUtils

        /// <summary>
        /// Does nothing when there is no ManagerDN. Otherwise it fetches the manager by DN, reads
        /// the manager's directreports DNs, looks them all up in one query, and adds the manager
        /// and each result as peers.
        /// </summary>
        private void ResolveContactsData(ContactResolutionData contactResolutionData)
        {
            if (contactResolutionData == null)
                return;
            if (!String.IsNullOrEmpty(contactResolutionData.ManagerDN))
            {
                IDirectorySearchResults managerData = GetContactDataByDN(contactResolutionData.ManagerDN);
                List<string> subListOfPeopleId = managerData.GetStringListPropertyValuesFromResult("directreports");                
                List<IDirectorySearchResults> peerResults = LookupContactsByDNList(subListOfPeopleId, true);
                contactResolutionData.ManagerContactData = new ContactData(managerData);
                foreach (IDirectorySearchResults peerResult in peerResults)
                {
                    contactResolutionData.PeerContactData.Add(new ContactData(peerResult));
                }
            }
            return;
        }

        /// <summary>
        /// ORs one distinguishedname clause per entry into a single query. For example, DNs A and B
        /// give
        /// (&amp;(objectCategory=organizationalPerson)(|(distinguishedname=A)(distinguishedname=B))).
        /// An empty list skips the search and returns an empty list.
        /// </summary>
        private List<IDirectorySearchResults> LookupContactsByDNList(List<string> distinguishedNameList, bool propertySubsetSearch)
        {
            String distinguishedNameListQuery = String.Empty;
            List<IDirectorySearchResults> peerResults = new List<IDirectorySearchResults>();
            if (distinguishedNameList.Count > 0)
            {
                foreach (String distinguishedName in distinguishedNameList)
                {
                    distinguishedNameListQuery += String.Format("(distinguishedname={0})", EscapeLdapFilterValue(distinguishedName));
                }

                String querytext = String.Format("(&(objectCategory={0})(|{1}))", ObjectCategoryUserType, distinguishedNameListQuery);
                peerResults = SearcherWrapper.DoMultiSearch(querytext, propertySubsetSearch);
            }
            return peerResults;
        }

        /// <summary>
        /// An empty or null DN returns an empty DirectorySearchResults without searching.
        /// </summary>
        private IDirectorySearchResults GetContactDataByDN(string distinguishedName)
        {
            VerifyUp();
            IDirectorySearchResults result = new DirectorySearchResults();
            if (!String.IsNullOrEmpty(distinguishedName))
            {
                String querytext = String.Format("(&(objectCategory={0})({1}={2}))", ObjectCategoryUserType, "distinguishedname", EscapeLdapFilterValue(distinguishedName));
               result = SearcherWrapper.DoSearch(querytext, true);
            }

            return result;
       
        }

        /// <summary>
        /// Replaces backslash, asterisk, both parentheses and NUL with a backslash and two hex
        /// digits, so a value cannot change the filter's structure. For example, Smith (Ops)*
        /// becomes Smith \28Ops\29\2a. Null and empty values are returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char character in value)
            {
                switch (character)
                {
                    case '\\':
                        builder.Append("\\5c");
                        break;
                    case '*':
                        builder.Append("\\2a");
                        break;
                    case '(':
                        builder.Append("\\28");
                        break;
                    case ')':
                        builder.Append("\\29");
                        break;
                    case '\0':
                        builder.Append("\\00");
                        break;
                    default:
                        builder.Append(character);
                        break;
                }
            }
            return builder.ToString();
        }
        #endregion

        /// <summary>
        /// Maps each not-ready state to its own exception reason. OK, and any state other than
        /// these three, returns normally.
        /// </summary>
        private void VerifyUp()
        {
            if (DirectoryServiceConnectionState == DirectoryServiceConnectionState.NOTINITIALIZED)
            {
                logger.DebugFormat("The service provider is not up , the current state is {0}",DirectoryServiceConnectionState);
                throw new ServiceProviderDownException(ServiceProviderDownReason.Unknown);
            }
            if (DirectoryServiceConnectionState == DirectoryServiceConnectionState.INVALID)
            {
                logger.DebugFormat("The service provider is not up , the current state is {0}",DirectoryServiceConnectionState);
                throw new ServiceProviderDownException(ServiceProviderDownReason.CONTACT_DIR_SERVICE_NOT_IN_DOMAIN);
            }

            if (DirectoryServiceConnectionState != DirectoryServiceConnectionState.ERROR)
                return;

            logger.DebugFormat("The service provider is not up , the current state is {0}", DirectoryServiceConnectionState);
           
            throw new ServiceProviderDownException(ServiceProviderDownReason.CONTACT_DIR_SERVICE_ERROR_COMMUNICATING);
        }

        /// <summary>
        /// Returns false when no network is available or when the domain lookup throws one of the
        /// two caught directory exceptions. Any other exception propagates. When the registry LDAP
        /// flag is set, only the network check applies.
        /// </summary>
        private bool InDomain()
        {
            try
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    logger.Error("Network connection is not avaialble");
                    return false;
                }

                if (!VALTETIA.Common.ApplicationData.UseLDAPConfigFromRegistry)
                {
                    // The domain object is fetched only to prove the machine is joined and is
                    // disposed at once; only a thrown exception matters here.
                    using (Domain cDomain = api.ComputerDomain) { }
                }

                return true;
            }
            catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryObjectNotFoundException)
            {
            }
            catch (System.DirectoryServices.DirectoryServicesCOMException ex)
            {
                logger.Debug("DirectoryServicesCOMException exception", ex);
            }

            return false;
        }
   }
}
