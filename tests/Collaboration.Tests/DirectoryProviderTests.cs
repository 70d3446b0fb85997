/*
 * Drives DirectoryServicesProvider against an in-memory directory. Directory records every LDAP
 * filter it receives and returns the entries with an attribute=value term in that filter. Factory
 * always hands out the same Directory, and Api tells the provider whether the machine is in a
 * domain. Provider builds and initializes the provider. The tests cover contact resolution with
 * manager and peers, filter escaping and scheme checks, and the connection state and down reason
 * for each kind of failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Runtime.Serialization;
using Galdevia.Collaboration.Framework;
using Galdevia.Collaboration.Framework.Enums;
using Galdevia.Collaboration.ServiceProvider.DirectoryServices;
using Xunit;

namespace Collaboration.Tests
{
    public class DirectoryProviderTests
    {
        /// <summary>
        /// The directory behind the searcher wrapper: entries by distinguished name, searched by
        /// the attribute=value terms of the filter.
        /// </summary>
        private class Directory : DirectorySearcherWrapper
        {
            public readonly List<DirectorySearchResults> Entries = new List<DirectorySearchResults>();
            /// <summary>
            /// Every filter in call order, so a test can inspect the exact text the provider built.
            /// </summary>
            public readonly List<string> Filters = new List<string>();
            /// <summary>
            /// Returned by Initialize. False makes the provider report the ERROR state.
            /// </summary>
            public bool Connects = true;

            public override bool Initialize() { return Connects; }

            public override IDirectorySearchResults DoSearch(string filter, bool propertySubsetSearch)
            {
                List<IDirectorySearchResults> found = DoMultiSearch(filter, propertySubsetSearch);
                // With no match it returns an empty result, which has no keys.
                return found.Count > 0 ? found[0] : new DirectorySearchResults();
            }

            public override List<IDirectorySearchResults> DoMultiSearch(string filter, bool propertySubsetSearch)
            {
                Filters.Add(filter);
                // Entries without any attributes are never returned.
                return Entries.FindAll(entry => entry.Keys.Count > 0 && Matches(entry, filter)).ConvertAll(entry => (IDirectorySearchResults)entry);
            }

            private static bool Matches(DirectorySearchResults entry, string filter)
            {
                foreach (KeyValuePair<string, ICollection> attribute in entry)
                {
                    foreach (object value in attribute.Value)
                    {
                        if (filter.IndexOf("(" + attribute.Key + "=" + value + ")", StringComparison.OrdinalIgnoreCase) >= 0 && attribute.Key != "objectCategory")
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            public void Add(string dn, params string[] attributes)
            {
                // Every entry gets its distinguished name. The remaining arguments must come as
                // name/value pairs, and '|' separates multiple values, as in directreports
                // "CN=Ann|CN=Bob".
                var entry = new DirectorySearchResults { { "distinguishedName", new object[] { dn } } };
                for (int i = 0; i < attributes.Length; i += 2)
                {
                    entry.Add(attributes[i], attributes[i + 1].Split('|'));
                }

                Entries.Add(entry);
            }
        }

        private class Factory : DirectorySearcherWrapperFactory
        {
            /// <summary>
            /// Create always returns this same instance, so the test sees the searches the provider
            /// makes.
            /// </summary>
            public readonly Directory Directory = new Directory();
            public override DirectorySearcherWrapper Create() { return Directory; }
        }

        private class Api : ISystemDirectoryServicesAPI
        {
            public bool InDomain = true;
            public Domain ComputerDomain
            {
                get
                {
                    // Built without its constructor, which the Mono library leaves unimplemented.
                    if (!InDomain) { throw (Exception)FormatterServices.GetUninitializedObject(typeof(ActiveDirectoryObjectNotFoundException)); }
                    // Inside a domain it returns null, which is enough for the provider to
                    // continue.
                    return null;
                }
            }
        }

        private static DirectoryServicesProvider Provider(Factory factory, Api api)
        {
            // Set before construction so the provider uses the factory rather than registry LDAP
            // settings.
            VALTETIA.Common.ApplicationData.UseLDAPConfigFromRegistry = false;
            var provider = new DirectoryServicesProvider(factory, api);
            provider.Initialize();
            return provider;
        }

        [Fact]
        public void ResolvesAContactWithManagerAndPeers()
        {
            var factory = new Factory();
            // The manager's directreports list both people, and the first person's manager points
            // back by distinguished name, so resolving the manager and peers needs further
            // searches by DN.
            factory.Directory.Add("CN=Boss", "givenName", "Bea", "sn", "Boss", "directreports", "CN=Ann|CN=Bob");
            factory.Directory.Add("CN=Ann", "givenName", "Ann", "sn", "Lee", "telephoneNumber", "+442079460000", "mobile", "+447700900000", "mail", "ann@example.com", "manager", "CN=Boss");
            factory.Directory.Add("CN=Bob", "displayname", "Bob B.", "mail", "bob@example.com");
            DirectoryServicesProvider provider = Provider(factory, new Api());

            // The tel: URI is resolved through its telephoneNumber term.
            IContactResolutionData ann = provider.GetContactResolutionData(new Uri("tel:+442079460000"), "020 7946 0000");
            IContactResolutionData org = provider.GetContactResolutionOrgData(ann);

            Assert.Equal(DirectoryServiceConnectionState.OK, provider.DirectoryServiceConnectionState);
            Assert.True(ann.Exists);
            // The name is built from givenName and sn. The second peer has only displayname, and
            // the peer list expects that value, as the next lines check.
            Assert.Equal("Ann Lee", ann.Name);
            Assert.Equal(new[] { "+447700900000" }, ann.MobileNumbers);
            Assert.Equal("Bea Boss", org.ManagerName);
            // The peer list comes from the manager's directreports and includes the contact being
            // resolved.
            Assert.Equal(new[] { "Ann Lee", "Bob B." }, org.ContactsPeersNames);
            // An email: URI searches by mail.
            Assert.Equal("ann@example.com", provider.GetContactResolutionData(new Uri("email:ann@example.com"), null).Email);
        }

        [Fact]
        public void SearchValuesAreEscapedAndUnknownSchemesRefused()
        {
            var factory = new Factory();
            DirectoryServicesProvider provider = Provider(factory, new Api());

            Assert.False(provider.GetContactResolutionData(new Uri("email:a*(b)@example.com"), null).Exists);
            // Filter special characters are hex-escaped per RFC 4515: '*' becomes \2a, '(' becomes
            // \28 and ')' becomes \29. The filter also restricts the search to
            // organizationalPerson.
            Assert.Equal(@"(&(objectCategory=organizationalPerson)(mail=a\2a\28b\29@example.com))", factory.Directory.Filters[0]);
            // Only known schemes are accepted: http gives ArgumentException, and a null URI gives
            // ArgumentNullException.
            Assert.Throws<ArgumentException>(() => provider.GetContactResolutionData(new Uri("http://example.com/ann"), null));
            Assert.Throws<ArgumentNullException>(() => provider.GetContactResolutionData(null, null));
        }

        [Fact]
        public void ADownDirectoryIsReportedWithItsReason()
        {
            // Not being in a domain gives INVALID with the NOT_IN_DOMAIN reason. A searcher that
            // fails to initialize gives ERROR with the communication reason.
            DirectoryServicesProvider outside = Provider(new Factory(), new Api { InDomain = false });
            var unreachable = new Factory();
            unreachable.Directory.Connects = false;
            DirectoryServicesProvider failed = Provider(unreachable, new Api());

            Assert.Equal(DirectoryServiceConnectionState.INVALID, outside.DirectoryServiceConnectionState);
            Assert.Equal(ServiceProviderDownReason.CONTACT_DIR_SERVICE_NOT_IN_DOMAIN,
                Assert.Throws<ServiceProviderDownException>(() => outside.GetContactResolutionData(new Uri("tel:+442079460000"), null)).Reason);
            Assert.Equal(DirectoryServiceConnectionState.ERROR, failed.DirectoryServiceConnectionState);
            Assert.Equal(ServiceProviderDownReason.CONTACT_DIR_SERVICE_ERROR_COMMUNICATING,
                Assert.Throws<ServiceProviderDownException>(() => failed.GetContactResolutionData(new Uri("tel:+442079460000"), null)).Reason);
            Assert.False(failed.IsConnectionExists());

            // After Shutdown, lookups still throw, but with the Unknown reason.
            failed.Shutdown();
            Assert.Equal(ServiceProviderDownReason.Unknown,
                Assert.Throws<ServiceProviderDownException>(() => failed.GetContactResolutionData(new Uri("tel:+442079460000"), null)).Reason);
        }
    }
}
