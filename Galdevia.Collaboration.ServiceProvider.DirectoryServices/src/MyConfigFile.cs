/*
 * Defines the XML shape of the directory search settings for XmlSerializer. A root element in a
 * fixed namespace holds a current server index and one searchDirectories element. That element
 * gives a server's address, port, credentials, search root, limits, bind option, store type and IM
 * handle.
 */
using System;
using System.Xml.Serialization;

namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    [Serializable]
    [XmlRootAttribute(Namespace = "http://xml.galdevia.com/endpointAPI", IsNullable = false)]
    public class SearchDirectorySettings
    {
        [XmlElement("currentSearchServerIndex")]
        public int CurrentSearchServerIndex { get; set; }   //Since this is an element of the class, this denote the XML as <currentSearchServerIndex>Value</currentSearchServerIndex>

        [XmlElement("searchDirectories")]
        public SearchDirectories searchDirectories { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object when
        /// reading.
        /// </summary>
        public SearchDirectorySettings()
        {
        }
    }

    [Serializable]
    public class SearchDirectories
    {
        [XmlElement("id")]
        public string ID { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("address")]
        public string Address { get; set; }

        [XmlElement("port")]
        public uint Port { get; set; }

        [XmlElement("userName")]
        public string UserName { get; set; }

        [XmlElement("userPassword")]
        public string UserPassword { get; set; }

        [XmlElement("searchRoot")]
        public string SearchRoot { get; set; }

        [XmlElement("searchTimeout")]
        public uint SearchTimeout { get; set; }

        [XmlElement("maxEntriesReturned")]
        public uint MaxEntriesReturned { get; set; }

        [XmlElement("bindOption")]
        public string BindOption { get; set; }

        [XmlElement("type")]
        public string StoreType { get; set; }

        [XmlElement("imHandle")]
        public string IMHandle { get; set; }

    }
}
