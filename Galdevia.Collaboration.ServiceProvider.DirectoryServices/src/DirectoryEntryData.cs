/*
 * Bundles a DirectoryEntry with a directory root path string, both settable.
 */
using System.DirectoryServices;

namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    public class DirectoryEntryData
    {
        public DirectoryEntry DirectoryEntry { get; set; }
        public string DirectoryRootPath { get; set; }
    }
}
