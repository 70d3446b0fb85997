using System;

namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    /// <summary>
    /// Exposed constants for the contact server module
    /// </summary>
    public static class DirectoryConstants
    {
        /// <summary>
        /// Attributes the contact search asks for; DirectorySearchResults can only return values
        /// for these.
        /// </summary>
        public static readonly String[] PropertiesToLoadForContactResolution
            = { DistinguishedName, SamAccountName, PrimaryUserAddress, DisplayName, GivenName, 
                Surname, Mail, ThumbnailPhoto, Title, Department, 
                Manager, Phone, Mobile, HomePhone, DirectReports};

        /// <summary>
        /// The LDAP query filter format
        /// </summary>
        public const String SearchFilterFormat = "(&(objectCategory={0})({1}={2}))";

        /// <summary>
        /// Matches either of two values for one attribute, e.g. {1}=telephoneNumber with two number
        /// forms.
        /// </summary>
        public const String SearchFilterNumberFormat = "(&(objectCategory={0})(|({1}={2})({1}={3})))";
        /// <summary>
        /// The LDAP query DN filter format
        /// </summary>
        public const String SearchDNEqualsFilterFormat = "(distinguishedname={0})";

        /// <summary>
        /// The client time limit in Seconds
        /// </summary>
        //DevNote - the Property of a constant is not allowed, so using it from an intermediate variable
        private static long ClientTimeLimitSeconds = 10;

        /// <summary>
        /// DirectorySearcher.ClientTimeout value in 100-nanosecond ticks.
        /// </summary>
        public static readonly long ClientTimeLimit = DirectoryConstants.ClientTimeLimitSeconds * TimeSpan.TicksPerSecond;
        /// <summary>
        /// The LDAP query share manager filter format
        /// </summary>
        public const String SearchShareManagerFilterFormat = "(&(objectCategory={0})(|{1}))";

        /// <summary>
        /// The LDAP object type
        /// </summary>
        public const String ObjectClass = "organizationalPerson";

        /// <summary>
        /// The AD email LDAP name
        /// </summary>
        public const String Mail = "mail";

        /// <summary>
        /// The AD Phone LDAP name
        /// </summary>
        public const String Phone = "telephoneNumber";

        /// <summary>
        /// The AD Mobile phone LDAP name
        /// </summary>
        public const String Mobile = "mobile";

        /// <summary>
        /// The AD home phone LDAP name
        /// </summary>
        public const String HomePhone = "homePhone";

        /// <summary>
        /// The AD distinguished name LDAP name
        /// </summary>
        public const String DistinguishedName = "distinguishedname";

        /// <summary>
        /// The AD thumbnail photo name
        /// </summary>
        public const String ThumbnailPhoto = "thumbnailPhoto";

        /// <summary>
        /// The AD department LDAP name
        /// </summary>
        public const String Department = "department";

        /// <summary>
        /// The AD title LDAP name
        /// </summary>
        public const String Title = "title";

        /// <summary>
        /// The AD primary E-Mail address name
        /// </summary>
        public const String PrimaryUserAddress = "msRTCSIP-PrimaryUserAddress";

        /// <summary>
        /// The AD display name
        /// </summary>
        public const String DisplayName = "displayname";

        /// <summary>
        /// The AD direct reports LDAP attribute
        /// </summary>
        public const String DirectReports = "directreports";

        /// <summary>
        /// The AD manager LDAP attribute
        /// </summary>
        public const String Manager = "manager";

        /// <summary>
        /// The AD given name LDAP attribute
        /// </summary>
        public const String GivenName = "givenName";

        /// <summary>
        /// The AD surname LDAP attribute
        /// </summary>
        public const String Surname = "sn";

        /// <summary>
        /// The AD SamAccountName attribute
        /// </summary>
        public const String SamAccountName = "samaccountname";

        /// <summary>
        /// The SIP handle
        /// </summary>
        public static String IMHandle = "";

        /// <summary>
        /// No name
        /// </summary>
        public const String NoName = "NONAME";

        /// <summary>
        /// The Default naming context
        /// </summary>
        public const String RootDSE = "GC://rootDSE";

        /// <summary>
        /// The Default affix form AD
        /// </summary>
        public const String RootDomainNamingContext = "rootDomainNamingContext";

        //dev note - global command is alwasy domain based.
        /// <summary>
        /// The Global Catalog protocol
        /// </summary>
        public const String GlobalCatalogProtocol = "GC://";
    }
}
