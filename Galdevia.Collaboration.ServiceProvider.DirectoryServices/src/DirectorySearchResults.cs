using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using Galdevia.Collaboration.Framework;
using System.DirectoryServices;

namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    /// <summary>
    /// This class represent a result from Directory Search, normally the result will not have all the property returned as part of the parameter to Search
    /// The result of a search can return multiple entries.
    /// This object will represent (non-strictly typed) the result set from a search.  
    /// </summary>
    [Serializable()]
    public class DirectorySearchResults : Dictionary<string, ICollection>, IDirectorySearchResults
    {
        #region Private Constant

        /// <summary>
        /// These markers stand in for a missing or empty value in the diagnostic string so it
        /// differs from a real attribute value.
        /// </summary>
        private const String nullValueDesignation = "*NULL VALUE RECEIVED IN RESPONSE*";
        private const String emptyValueDesignation = "*EMPTY VALUE RECEIVED IN RESPONSE*";
        private const String nullListDesignation = "*NULL LIST RECEIVED IN RESPONSE*";
        private const String emptyListDesignation = "*EMPTY LIST RECEIVED IN RESPONSE*";
        #endregion Private Constant
        #region Constructors
        /// <summary>
        /// Parameterless and serialization constructors keep the dictionary usable with its default
        /// case-sensitive key comparer.
        /// </summary>
        public DirectorySearchResults()
            : base()
        {
        }
        /// <summary>
        /// Needed because Dictionary implements ISerializable; without it the [Serializable] type
        /// cannot be deserialized.
        /// </summary>
        protected DirectorySearchResults(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Copies each attribute's values into a plain object array so the result no longer depends
        /// on the ResultPropertyCollection it came from.
        /// </summary>
        public DirectorySearchResults(ResultPropertyCollection resultPropertyCollection)
            : base()
        {
            Object[] genericList = null;

            if (resultPropertyCollection != null)
            {
                // Keys keep the exact case the directory returned, so later lookups go through
                // GetCaseInsenitivePropertyKey.
                foreach (String PropertyName in resultPropertyCollection.PropertyNames)
                {
                    ResultPropertyValueCollection resultPropertyValue = resultPropertyCollection[PropertyName];

                    // The array is sized to the value count, so an attribute with no values is
                    // stored as a zero-length array, not skipped.
                    genericList = new Object[resultPropertyCollection[PropertyName].Count];

                    resultPropertyValue.CopyTo(genericList, 0);
                    base.Add(PropertyName, genericList as ICollection);
                }
            }
            else
            {
                // A null collection is rejected; an empty one yields an empty dictionary.
                throw new ArgumentNullException("resultPropertyCollection", "parameter must not be null or empty");
            }
        }
        #endregion Constructors
        #region Public Methods
        /// <summary>
        /// This method is used to retrieve the value of a specific property returned from a directory search
        /// </summary>
        /// <param name="propertyKey">name of the search parameter</param>
        /// <returns>property value</returns>
        public object[] PropertyValue(string propertyKey)
        {
            // The caller gets a fresh array, so changing it leaves the stored values as they were.
            object[] propertyValue = new Object[0];

            if (System.String.IsNullOrEmpty(propertyKey))
            {
                throw new ArgumentNullException("propertyKey", "parameter must not be null or empty.");
            }

            ICollection results = new List<Object>();
            // Unlike the string getters, a missing key here throws instead of returning an empty
            // result.
            if (TryGetValue(propertyKey, out results))
            {
                propertyValue = new Object[results.Count];
                results.CopyTo(propertyValue as Array, 0);
            }
            else 
            {
                //DevNote - if the property is not found throw an exception
                throw new KeyNotFoundException(String.Format("PropertyValue(string propertyKey) : propertyKey '{0}' was not found in {1}, check key exists before calling.",
                                                    propertyKey,
                                                    this.GetType()));
            }

            return propertyValue;
        }
        /// <summary>
        /// Allows for case insensitive lookup using a case insensitive user supplied key.
        /// Returns the exact property key sourced from the directory server response.
        /// </summary>
        /// <param name="propertyKey">User supplied key used to lookup case insensitive property key in the directory result</param>
        /// <returns>Property key used by the directory server which is the correct case insensitive string name.</returns>
        public string GetCaseInsenitivePropertyKey(String propertyKey)
        {
            if (String.IsNullOrEmpty(propertyKey))
            {
                throw new ArgumentNullException("propertyKey", "parameter must not be null or empty.");
            }

            // An exact match is tried first because it is a hashed lookup; the loop below is
            // linear in the number of keys.
            if (base.ContainsKey(propertyKey))
            {
                return propertyKey;
            }
            else //case insensitive lookup
            {
                //turn to lower case to make more readable.
                string lowerPropertyKey = propertyKey.ToLower();
                // The first key matching without case wins; if two keys differ only in case,
                // enumeration order decides.
                foreach (string key in this.Keys)
                {
                    // ToLower uses the current culture, so matching can vary with the thread's
                    // culture.
                    if (lowerPropertyKey.Equals(key.ToLower()))
                    {
                        return key;
                    }
                }
            }

            //DevNote - if the property is not found throw an exception here
            throw new KeyNotFoundException(String.Format("PropertyKeyByCaseInseneitiveLookup(string PropertyValue) : propertyKey '{0}' was not found in {1}.",
                                                propertyKey,
                                                this.GetType()));
        }
        /// <summary>
        /// This method is used to retrieve the string value of a property in the directory search.
        /// There is no assumption about the case of the incoming string, but the case does matter 
        /// for the string to exist and be found in the KeyValue collection
        /// The incoming string will attempt to be used for a case sensitive matching lookup is tried first.  
        /// Only if a case sensitive key is not found is the case insensitive search performed.
        /// </summary>
        /// <param name="propertyKey">key to the search result</param>
        /// <returns>value of the property | empty string</returns>
        public string GetStringPropertyValueFromResult(string propertyKey)
        {
            string ret = String.Empty;
            if (String.IsNullOrEmpty(propertyKey))
            {
                throw new ArgumentNullException("propertyKey", "parameter must not be null or empty");
            }

            //DevNote - we want to keep the explicit lookup case senstive process to do it once.
            try
            {
                // Goes through the case-insensitive lookup so a constant like "displayname" finds
                // a key returned as "displayName".
                Object[] result = this.PropertyValue(GetCaseInsenitivePropertyKey(propertyKey));//try case insensitive
                if (result != null && result.Length > 0)
                {
                    //usually the collection has 1 member
                    Object member = result[0];

                    // Only the first value is used; values that are neither string nor byte[] give
                    // an empty string.
                    if (member is string)
                    {
                        ret = member as string;
                    }
                    else if (member is byte[])
                    {
                        byte[] binData = member as byte[];
                        if (binData != null && binData.Length > 0)
                        {
                            // Binary attributes such as a photo come back as Base64, e.g. bytes
                            // {1,2,3} become "AQID".
                            ret = Convert.ToBase64String(binData, 0, binData.Length);
                        }
                    }
                }
            }
            catch (KeyNotFoundException)
            {//swallow it - since we return an empty string if the key is not found.
            }
            // A missing key gives an empty string, the same as a present but empty value.
            return ret;
        }
        /// <summary>
        /// This method is used to retrieve the list of (string) values of a propertyKey attribute in the directory search.
        /// There is no assumption about the case of the incoming string, but the case does matter 
        /// for the string to exist and be found in the KeyValue collection
        /// The incoming string will attempt to be used for a case sensitive matching lookup is tried first.  
        /// Only if a case sensitive key is not found is the case insensitive search performed.
        /// </summary>
        /// <param name="propertyKey">key to the search result</param>
        /// <returns>list of the values of the property | empty list</returns>
        public List<string> GetStringListPropertyValuesFromResult(string propertyKey)
        {
            if (String.IsNullOrEmpty(propertyKey))
            {
                throw new ArgumentNullException("propertyKey", "parameter must not be null or empty");
            }

            List<string> retList = new List<string>();
            //DevNote - we want to keep the explicit lookup case senstive process to do it once.
            try
            {
                Object[] result = this.PropertyValue(GetCaseInsenitivePropertyKey(propertyKey));//try case insensitive

                // Each value is cast to string, so a non-string value such as byte[] throws
                // InvalidCastException, which is not caught here.
                foreach (String item in result)
                {
                    retList.Add(item);
                }
            }
            catch (KeyNotFoundException)
            {//swallow it - since we return a empty list if the key is not found.
            }

            return retList;
        }
        /// <summary>
        /// This method will generate a display name from given name and surname.
        /// </summary>
        /// <returns></returns>
        public string BuildDisplayName()
        {
            // Joins given name and surname with a space only when both exist, e.g. "Ann" and "Lee"
            // give "Ann Lee", "Ann" alone gives "Ann".
            string displayName = string.Empty;
            string givenName = this.GetStringPropertyValueFromResult(DirectoryConstants.GivenName);
            string surname = this.GetStringPropertyValueFromResult(DirectoryConstants.Surname);
            string displayNameFromDirectory = this.GetStringPropertyValueFromResult(DirectoryConstants.DisplayName);
            displayName = givenName + ((!String.IsNullOrEmpty(givenName) && !String.IsNullOrEmpty(surname)) ?
                                        " " : string.Empty) + ((!String.IsNullOrEmpty(surname)) ? surname : string.Empty);

            // The directory display name is preferred only when either name part is missing; with
            // both present it is ignored.
            if (!string.IsNullOrEmpty(displayNameFromDirectory))
            {
                if (string.IsNullOrEmpty(givenName) || string.IsNullOrEmpty(surname))
                {
                    displayName = displayNameFromDirectory;
                }
            }
            // With no name data at all the result is NoName, never empty.
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = DirectoryConstants.NoName;
            }
            return displayName;
        }

        /// <summary>
        /// Returns the samaccountname when this.ToString() is invoked on the instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns an empty string when the account name attribute is absent.
            return this.GetStringPropertyValueFromResult(DirectoryConstants.SamAccountName);
        }


        //DevNote - we may want to keep this in the client in case framework changes - also clients may implement different data structures
        /// <summary>
        /// Stringify Search Results
        /// </summary>
        /// <returns> Properties retrieved from search results</returns>
        public String StringifySearchResults()
        {
            StringBuilder results = new StringBuilder();
            // DeclaringType makes the prefix the class name, not the method name.
            string methodName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name;
            results.AppendFormat("{0}{1}{2}", methodName, ":", "{");
            results.Append(FormatOutput(DirectoryConstants.SamAccountName));
            results.Append(FormatOutput(DirectoryConstants.DistinguishedName));
            // Uses the built display name rather than the raw attribute, so it is never empty.
            results.Append(FormatOutput("DisplayName", this.BuildDisplayName()));
            results.Append(FormatOutput(DirectoryConstants.Title));
            results.Append(FormatOutput(DirectoryConstants.Manager));
            results.Append(FormatOutput(DirectoryConstants.Department));
            results.Append(FormatOutput(DirectoryConstants.Mail));
            results.Append(FormatOutput(DirectoryConstants.PrimaryUserAddress));
            results.Append(FormatListOutput(DirectoryConstants.Phone));
            results.Append(FormatListOutput(DirectoryConstants.Mobile));
            results.Append(FormatListOutput(DirectoryConstants.HomePhone));
            results.Append(FormatListOutput(DirectoryConstants.DirectReports));
            results.Append(FormatOutput(DirectoryConstants.ThumbnailPhoto));
            // This key has no constant and is looked up like any other; when absent it prints the
            // empty marker.
            results.Append(FormatOutput("registryAttribute"));
            results.Append("}");
            return results.ToString();
        }

        private String FormatOutput(String fieldName)
        {
            string fieldValue = GetStringPropertyValueFromResult(fieldName);
            return FormatOutput(fieldName, fieldValue);
        }

        private String FormatOutput(String fieldName, String fieldValue)
        {
            // The ?? branch never applies since Trim never returns null; a whitespace-only value
            // reaches the empty marker after trimming.
            String value = fieldValue.Trim() ?? nullValueDesignation;
            value = String.IsNullOrEmpty(value) ? emptyValueDesignation : value;
            return String.Format("{0}{1}{2}{3}", fieldName, ":", value, ", ");
        }

        private String FormatListOutput(String listName)
        {
            List<string> listAttributes = GetStringListPropertyValuesFromResult(listName);
            
            string results = String.Empty;
            // GetStringListPropertyValuesFromResult always returns a list, so only the empty and
            // populated branches are reached from here.
            if (listAttributes == null)
            {
                results = String.Format("{0}{1}{2}{3}", listName, ":", nullListDesignation, ", ");
            }
            else if (listAttributes.Count < 1)
            {
                results = String.Format("{0}{1}{2}{3}", listName, ":", emptyListDesignation, ", ");
            }
            else
            {
                StringBuilder stringbuilder = new StringBuilder();
                stringbuilder.AppendFormat("{0}{1}{2}", listName, ":", "[");
                foreach (string listEntry in listAttributes)
                {
                    // Every entry, including the last, is followed by ", ", e.g. "mobile:[a, b, ],
                    // ".
                    stringbuilder.AppendFormat("{0}{1}", listEntry, ", ");
                }
                stringbuilder.AppendFormat("{0}{1}", "]", ", ");
                results = stringbuilder.ToString();
            }
            return results;
        }

        #endregion Public Methods
    }
}
