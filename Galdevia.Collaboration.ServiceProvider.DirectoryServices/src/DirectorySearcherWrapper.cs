/*
 * Wraps a System.DirectoryServices searcher that runs LDAP filter queries against a directory root
 * built from settings read out of the registry, and turns each match into directory search
 * results. Callers must call Initialize first. It connects, configures the searcher and records
 * the root path, and only a successful connect lets DoSearch and DoMultiSearch run instead of
 * throwing InvalidOperationException. Both search methods share one searcher and replace its
 * property list and filter on every call, so one instance holds one query's settings at a time.
 * Skipped, empty or timed-out searches return empty results rather than null, and
 * IsConnectionExists re-checks the recorded root path later.
 */
using Galdevia.Collaboration.Framework;
using Galdevia.UCA.PresenceNotificationService.Contract.Directory;
using Galdevia.UCA.PresenceNotificationService.Contract.RegistryUtilities;
using VALTETIA.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Xml.Serialization;

namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    /// <summary>
    /// Following class implements the Directory Searcher 
    /// component of the Directory Service Provider. It will 
    /// search information in LDAP based on the parameters passed 
    /// to it as search filter.
    /// </summary>
    public class DirectorySearcherWrapper : IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Single searcher reused by every search. Its SearchRoot, timeout, caching and referral
        /// options are set once on connect, while Filter and PropertiesToLoad are replaced on each
        /// call.
        /// </summary>
        private DirectorySearcher directorySearcher;
        /// <summary>
        /// Root path of the connected directory entry. It stays empty until a connect succeeds, and
        /// IsConnectionExists treats empty as no connection.
        /// </summary>
        private string directoryRootPath;
        /// <summary>
        /// Set only by Initialize from the connect result; both search methods throw while it is
        /// false.
        /// </summary>
        private bool initialized = false;
        private TimeSpan timeout;

        public DirectorySearcherWrapper()
        {
            directorySearcher = new DirectorySearcher();
            // The TimeSpan(long) constructor reads ClientTimeLimit as a count of 100-nanosecond
            // ticks, so a value of 10,000,000 would mean one second.
            timeout = new TimeSpan(DirectoryConstants.ClientTimeLimit);
        }

        #region IDisposable implementation
        /// <summary>
        /// Checked by Initialize, DoSearch and DoMultiSearch; once set to true it is never reset.
        /// </summary>
        protected bool Disposed { get; private set; }

        /// <summary>
        /// The finalizer passes false, so only the flag is set and the searcher is left alone.
        /// </summary>
        ~DirectorySearcherWrapper()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Keeps a local copy of a directory server XML file in step with the one in the roaming
        /// app-data folder, then deserializes the local copy. The copy is made when missing,
        /// deleted when the roaming source is gone, and overwritten when the source's UTC write
        /// time is later. Returns null when no local file remains or when any step throws, in which
        /// case the exception is logged.
        /// </summary>
        private SearchDirectorySettings GetSearchDirectoryInfo()
        {
            SearchDirectorySettings result = null;

            try
            {
                string onexFile = SystemUtilities.OneXcDirServerXMLFileName;
                string onexAppDataFolderPath = Path.Combine(SystemUtilities.UserApplicationDataRoamingDirectory, SystemUtilities.OneXcAppDataFolderName);

                string ccExFile = SystemUtilities.CCEDirServerXMLFileName;
                // Despite its name, this holds the full path of the local copy file rather than a
                // folder.
                string ccexAppDataFolderPath = Path.Combine(SystemUtilities.UserApplicationDataDirectory, ccExFile);

                string onexAppDataFilePath = Path.Combine(onexAppDataFolderPath, onexFile);

                //Copy the sysdata from $\AppData\[onexfile] to $\AppData\[ccexfile] if the file is modified
                if (!File.Exists(ccexAppDataFolderPath))
                {
                    if (File.Exists(onexAppDataFilePath))
                    {
                        File.Copy(onexAppDataFilePath, ccexAppDataFolderPath, true);
                    }
                }
                else
                {
                    if (!File.Exists(onexAppDataFilePath))
                    {
                        // Deleting the local copy when its source is gone makes the existence
                        // check below fail, so null is returned.
                        File.Delete(ccexAppDataFolderPath);
                    }
                    else
                    {
                        // Get the file last modified date.
                        System.DateTime lastAppDataPathfileWriteTime = File.GetLastWriteTimeUtc(ccexAppDataFolderPath);
                        System.DateTime lastOxfileWriteTime = File.GetLastWriteTimeUtc(onexAppDataFilePath);

                        // Compare the file's last modified date with previous date.
                        if (lastAppDataPathfileWriteTime.Ticks < lastOxfileWriteTime.Ticks)
                        {
                            // Found file has been modified.
                            File.Copy(onexAppDataFilePath, ccexAppDataFolderPath, true);
                        }
                    }
                }                

                if (File.Exists(ccexAppDataFolderPath))
                    result = LoadSearchDirectory(result, ccexAppDataFolderPath);
            }
            catch (Exception e)
            {
                logger.Error("GetSearchDirectoryInfo: One of the operations failed", e);
            }

            return result;
        }

        /// <summary>
        /// Deserializes the file with the root element name and namespace set explicitly through
        /// XmlRootAttribute. The incoming result argument is simply replaced. Read or parse errors
        /// propagate to the caller.
        /// </summary>
        private static SearchDirectorySettings LoadSearchDirectory(SearchDirectorySettings result, string dirServerAppDataFilePath)
        {

            XmlRootAttribute xRoot = new XmlRootAttribute();
            xRoot.ElementName = "SearchDirectorySettings";
            xRoot.Namespace = "http://xml.galdevia.com/endpointAPI";

            XmlSerializer serializer = new XmlSerializer(typeof(SearchDirectorySettings), xRoot);

            using (StreamReader reader = new StreamReader(dirServerAppDataFilePath))
            {
                result = (SearchDirectorySettings)serializer.Deserialize(reader);
            }

            return result;
        }
        #endregion

        #region DirectorySearcher implementation
        /// <summary>
        /// Clears the root path before the disposed check, so even a call on a disposed instance
        /// wipes it. Both the return value and the initialized flag come from the connect attempt,
        /// and calling again reconnects using fresh registry data.
        /// </summary>
        public virtual bool Initialize()
        {
            directoryRootPath = String.Empty;

            if (Disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            initialized = InitSearchRoot();
            return initialized;
        }

        private bool InitSearchRoot()
        {
            logger.Info("Attempting to connect to LDAP server");
            directoryRootPath = String.Empty;

            bool result = ConnectAndLogDirectoryEntries();

            return result;
        }

        /// <summary>
        /// Reads directory data from the registry, builds the directory entry through the factory
        /// and points the searcher at it. Any exception, whether from the registry read or from the
        /// factory, is logged and yields false, leaving the searcher configured only as far as it
        /// got.
        /// </summary>
        private bool ConnectAndLogDirectoryEntries()
        {
            bool result = false;
            try
            {
                //Gets the Directory data from the Registry
                DirectoryData directoryData = RegistryUtility.GetDirectoryData(ApplicationData.DirectoryPasswordEntropy);

                {
                    // IMHandle is set through the DirectoryConstants type, so this value is shared
                    // by every instance and later read when building the subset property list.
                    DirectoryConstants.IMHandle=directoryData.DirCustomFieldName;
                    DirectoryEntryData directoryEntryData = DirectoryEntryFactory.Create(directoryData);
                    directoryRootPath=directoryEntryData.DirectoryRootPath;
                    directorySearcher.SearchRoot = directoryEntryData.DirectoryEntry;
                    directorySearcher.ClientTimeout = timeout;
                    // Results are cached on the client, and referrals to other servers are
                    // followed for every search on this searcher.
                    directorySearcher.CacheResults = true;
                    directorySearcher.ReferralChasing=ReferralChasingOption.All;

                    // Only dumps the entry's properties to the log. Its own errors are caught, so
                    // it cannot make the connect fail.
                    ParseDirectoryEntry(directoryEntryData.DirectoryEntry);
                    logger.Debug("Sucessfully connected to directory server");
                    result = true;
                }
            }
            catch (Exception e)
            {
                logger.Error("Failed to connect to LDAP server", e);
            }
            return result;
        }

        private bool IsValidDirectoryDataPresentInRegistry(DirectoryData directorydata)
        {
            // True only when the registry data names a server address.
            return !String.IsNullOrEmpty(directorydata.DirServerAddress);
        }

        /// <summary>
        /// Binds to the global catalog root DSE of the logged-in domain, reads its
        /// rootDomainNamingContext and uses that as the search root. Errors here are not caught, so
        /// they reach the caller. Both entries are disposed when their using blocks end.
        /// </summary>
        private bool ConnectToLDAPUsingDefaultSettings()
        {
            bool result = false;
            logger.Info("Using logged in domain to get SearchRoot info");
            using (DirectoryEntry rootDse =
                    new DirectoryEntry("GC://rootDSE"))
            {
                ParseDirectoryEntry(rootDse);
                String rootDomainNamingContext =
                    rootDse.Properties["rootDomainNamingContext"].Value.ToString();
                logger.Info(String.Format("Default SearchRoot info: {0}", rootDomainNamingContext));

                using (DirectoryEntry searchRoot =
                    new DirectoryEntry("GC://" + rootDomainNamingContext))
                {
                    ParseDirectoryEntry(searchRoot);
                    directorySearcher.SearchRoot = searchRoot;
                    directorySearcher.ClientTimeout = timeout;
                    logger.Info("Successfully connected to LDAP server");
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Lists every property of the entry, writing multi-valued ones one value per line under a
        /// padded first column. It runs only when debug logging is enabled, although the lines are
        /// written at Info level. Any exception stops the listing and is logged instead of
        /// propagating.
        /// </summary>
        private void ParseDirectoryEntry(DirectoryEntry de)
        {
            try
            {
                if (logger.IsDebugEnabled)
                {
                    foreach (PropertyValueCollection pvc in de.Properties)
                    {
                        logger.Info(String.Format("{0, -28}:- ", pvc.PropertyName));
                        // Multi-valued properties come back as an object array, so they are
                        // unrolled; a single value is written as it is.
                        if (pvc.Value.GetType().Equals(typeof(Object[])))
                        {
                            Object[] multipleValues = (Object[])pvc.Value;
                            foreach (Object value in multipleValues)
                            {
                                logger.Info(String.Format("{0, 30}- {1}", "", value));
                            }
                        }
                        else
                        {
                            logger.Info(String.Format("{0}", pvc.Value));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Error while Parsing Directory Entry", e);
            }
        }

        /// <summary>
        /// Performs the search, and returns a SearchResult collection.
        /// </summary>
        /// <param name="filter">This is the filter that we use to search.</param>
        /// <param name="propertySubsetSearch">Loads only the properties needed for contact resolution.</param>
        /// <returns></returns>
        public virtual IDirectorySearchResults DoSearch(String filter, Boolean propertySubsetSearch)
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            logger.Debug("Filter = " + filter);

            // Checks run in this order: disposed first, then initialized, then the filter. A null
            // or empty filter throws ArgumentNullException only after initialization has been
            // confirmed.
            if (initialized)
            {
                // Stays null when the filter contains "=))", as in "(&(mail=))", or when FindOne
                // finds nothing or throws a COMException. ExtractSearchResultProperties turns each
                // of these cases into an empty result.
                SearchResult searchResultsCollection = null;

                if (!string.IsNullOrEmpty(filter))
                {
                    // This check is included with concern for security to prevent the DOS attack
                    // If an empty value check is in the filter the search is skipped.
                    if (!filter.Contains("=))"))
                    {
                       // Clearing first stops a previous call's subset from carrying over. When
                       // the list is left empty, the searcher loads all properties of the match.
                       directorySearcher.PropertiesToLoad.Clear();

                      if (propertySubsetSearch)
                        {
                            UpdateDirectorySearchPropertiesToLoad();
                        }
                        directorySearcher.Filter = filter;

                        try
                        {
                            // FindOne returns at most the first match of the filter.
                            searchResultsCollection = directorySearcher.FindOne();
                        }
                        catch (COMException comException)
                        {
                            // Every COMException is logged as a timeout and swallowed, which
                            // leaves the result null.
                            logger.Info("Timeout waiting for response from Global Catalog AD Looup");
                        }
                    }
                }
                else
                {
                    throw new ArgumentNullException("filter", "DoSearch: filter cannot be null.");
                }
				return ExtractSearchResultProperties(searchResultsCollection);
            }
            else
            {
                throw new InvalidOperationException("DoSearch: failed to perform search due to " + typeof(DirectorySearcherWrapper).Name + " not being initialized.");
            }
        }

        /// <summary>
        /// This method is used to determine the if the connection (Provided during Contact Search)
        /// is still valid and the DSP is able to directly connect to the Active directory directly.
        /// 
        /// If this function is unable to contact the AD directly then, 
        /// - There is no connection i.e. AD is down or is not accessible at the moment.
        /// - Network connection is not available.
        /// </summary>
        /// <returns>True  - Established until the first sucessful search operation.
        ///          False - Either th euser has logged out or the AD is not accessible OR
        ///                  Network connection is not available.
        /// </returns>
        public bool IsConnectionExists()
        {
            // The root path is set only by a successful connect, so an uninitialized or failed
            // instance reports false without touching the network.
            if (string.IsNullOrEmpty(directoryRootPath))
            {
                logger.Error("Failed to connect to LDAP server since existing connection root path is empty");
                return false;
            }
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                logger.Error("Failed to connect to LDAP server since network connection is not avaialble");
                return false;
            }

            logger.DebugFormat("Attempting to connect to AD path {0}", directoryRootPath);
            bool ADPathExists = false;
            try
            {
                // DirectoryEntry.Exists binds to the path, and any exception it throws is treated
                // as the path not existing.
                ADPathExists = DirectoryEntry.Exists(directoryRootPath);
            }
            catch (Exception ex)
            {
                logger.Debug(ex);
                ADPathExists = false;
            }
            logger.DebugFormat("Connection to AD path {0} exists returns {1}", directoryRootPath, ADPathExists);
            return ADPathExists;
        }

        /// <summary>
        /// Adds the fixed contact-resolution attributes, plus the custom IM field name read from
        /// the registry at connect time when one was configured.
        /// </summary>
        private void UpdateDirectorySearchPropertiesToLoad()
        {
            directorySearcher.PropertiesToLoad.AddRange(DirectoryConstants.PropertiesToLoadForContactResolution);
            if (!String.IsNullOrEmpty(DirectoryConstants.IMHandle))
            {
                directorySearcher.PropertiesToLoad.Add(DirectoryConstants.IMHandle);
            }
        }

        /// <summary>
        /// Performs the search for multiple users, and returns a list of List of SearchResult.
        /// </summary>
        /// <param name="filter">This is the filter that we use to search.</param>
        /// <param name="propertySubsetSearch">Loads only the properties needed for contact resolution.</param>
        /// <returns></returns>
        public virtual List<IDirectorySearchResults> DoMultiSearch(String filter, Boolean propertySubsetSearch)
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            logger.Debug("Filter = " + filter);

            if (initialized)
            {
                // Stays null when the search is skipped or FindAll throws a COMException; the
                // final return then yields an empty list.
                SearchResultCollection searchResultsCollection = null;

                if (!string.IsNullOrEmpty(filter))
                {
                    // This check is included with concern for security to prevent the DOS attack
                    // If an empty value check is in the filter the search is skipped.
                    if (!filter.Contains("=))"))
                    {
                        directorySearcher.PropertiesToLoad.Clear();

                        if (propertySubsetSearch)
                        {
                            UpdateDirectorySearchPropertiesToLoad();
                        }
                        directorySearcher.Filter = filter;

                        try
                        {
                            // The using block disposes the result collection once its entries have
                            // been converted and returned.
                            using (searchResultsCollection = directorySearcher.FindAll())
                            {
                                return ExtractSearchResultCollectionProperties(searchResultsCollection);
                            }
                        }
                        catch (COMException comException)
                        {
                            logger.Info("Timeout waiting for response from Global Catalog AD Looup");
                        }
                    }
                }
                else
                {
                    throw new ArgumentNullException("filter", "DoMultiSearch: filter cannot be null.");
                }

				// Reached only when no search completed. The null collection makes the extractor
				// return an empty list.
				return ExtractSearchResultCollectionProperties(searchResultsCollection);
            }
            else
            {
                throw new InvalidOperationException("DoMultiSearch: failed to perform search due to " + typeof(DirectorySearcherWrapper).Name + " not being initialized.");
            }
        }

        /// <summary>
        /// A null search result makes the Properties access throw NullReferenceException. That
        /// exception is caught and turned into an empty result, so callers never receive null.
        /// </summary>
        private static DirectorySearchResults ExtractSearchResultProperties(SearchResult searchResult)
        {
			try
			{
				return ConvertResult(searchResult.Properties);
			}
			catch (NullReferenceException)
			{
				logger.Debug("No record matching the filter was found, returning empty collection.");
				return new DirectorySearchResults();
			}
        }

        /// <summary>
        /// Converts each match in order. A null collection throws NullReferenceException on
        /// enumeration and yields an empty list, and the same exception partway through drops any
        /// results already converted.
        /// </summary>
        private static List<IDirectorySearchResults> ExtractSearchResultCollectionProperties(SearchResultCollection searchResultCollection)
        {
            List<IDirectorySearchResults> results = new List<IDirectorySearchResults>();
            DirectorySearchResults directorySearchResults;
			try
			{
				foreach (SearchResult resultsCollection in searchResultCollection)
				{
					directorySearchResults = ConvertResult(resultsCollection.Properties);
					results.Add(directorySearchResults);
				}
				return results;
			}
			catch (NullReferenceException)
			{
				logger.Debug("No record matching the filter was found, returning empty collection.");
				return new List<IDirectorySearchResults>();
			}
        }

        /// <summary>
        /// If the results constructor throws ArgumentNullException, the error is logged and an
        /// empty result is returned instead.
        /// </summary>
        private static DirectorySearchResults ConvertResult(ResultPropertyCollection searchResultProperties)
        {
            try
            {
                return new DirectorySearchResults(searchResultProperties);
            }
            catch(ArgumentNullException ex)
            {
                logger.Error("Failed to return a DirectorySearchResults due to a processing error - SearchResult.Properties was 'null' - so returning empty collection");
                return new DirectorySearchResults();
            }
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Runs the managed cleanup and then removes the instance from the finalization queue, so
        /// the finalizer no longer runs.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by Disposed, so repeated calls do nothing. The searcher is disposed only on the
        /// explicit path, because during finalization other managed objects may already have been
        /// finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    // free managed resources
                    if (directorySearcher != null)
                    {
                        directorySearcher.Dispose();
                    }
                }
                Disposed = true;
            }
        }
        #endregion
    }
}
