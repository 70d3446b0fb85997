using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace VALTETIA.Common
{
    /// <summary>
    /// Reads the entries of a zip file and unpacks them.
    /// </summary>
    public class ZipStorer : IDisposable
    {
        private readonly ZipArchive archive;

        /// <summary>
        /// One entry of the archive; FilenameInZip is its path inside the zip, with '/' between
        /// folders.
        /// </summary>
        public class ZipFileEntry
        {
            internal ZipFileEntry(ZipArchiveEntry entry)
            {
                Entry = entry;
            }

            internal ZipArchiveEntry Entry { get; private set; }

            public string FilenameInZip
            {
                get { return Entry.FullName; }
            }
        }

        private ZipStorer(ZipArchive archive)
        {
            this.archive = archive;
        }

        /// <summary>
        /// Opens an existing zip; any access other than Read opens it for update.
        /// </summary>
        public static ZipStorer Open(string filename, FileAccess access)
        {
            var stream = new FileStream(filename, FileMode.Open, access == FileAccess.Read ? FileAccess.Read : FileAccess.ReadWrite);
            try
            {
                return new ZipStorer(new ZipArchive(stream, access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update));
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            var entries = new List<ZipFileEntry>();
            foreach (var entry in archive.Entries)
            {
                entries.Add(new ZipFileEntry(entry));
            }

            return entries;
        }

        /// <summary>
        /// Writes one entry to the file path given, creating its folder; a folder entry only
        /// creates the folder.
        /// </summary>
        public bool ExtractFile(ZipFileEntry zfe, string filename)
        {
            if (zfe.FilenameInZip.EndsWith("/"))
            {
                Directory.CreateDirectory(filename);
                return true;
            }

            var folder = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            using (var source = zfe.Entry.Open())
            using (var target = File.Create(filename))
            {
                source.CopyTo(target);
            }

            return true;
        }

        /// <summary>
        /// Unpacks every entry under the folder, keeping the archive's sub-folders.
        /// </summary>
        public void Unzip(string folder)
        {
            foreach (var entry in ReadCentralDir())
            {
                ExtractFile(entry, Path.Combine(folder, entry.FilenameInZip));
            }
        }

        public void Close()
        {
            archive.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
