/*
 * Unpacks help archives under the working directory's Help folder and removes what was unpacked.
 * Install and Uninstall walk the same places: each immediate subfolder of Help, then Help itself.
 * Each zip gets a sibling folder named after the zip without its extension. Uninstall finds the
 * folders to delete only through the zips that are still there.
 */
using System;
using System.IO;

using VALTETIA.Common;

namespace VALTETIA.HelpLauncher {
    public static class HelpInstall {
        public const string InstallFolder = "Help";
        private const string ZipFilePattern = "*.zip";

        public static void Install(string workingDirectory) {
            if (string.IsNullOrEmpty(workingDirectory)) {
                throw new ArgumentNullException("workingDirectory");
            }

            var helpFolder = Path.Combine(workingDirectory, InstallFolder);
            // A missing Help folder is not an error; there is nothing to install.
            if (string.IsNullOrEmpty(helpFolder) || !Directory.Exists(helpFolder)) {
                return;
            }

            // Only one level of subfolders is scanned, so Help/de/manual.zip unpacks to
            // Help/de/manual, but zips nested deeper are ignored.
            foreach (var directory in Directory.GetDirectories(helpFolder)) {
                UnzipFiles(directory, Directory.GetFiles(directory, ZipFilePattern));
            }

            UnzipFiles(helpFolder, Directory.GetFiles(helpFolder, ZipFilePattern));
        }

        /// <summary>
        /// Nothing here catches exceptions, so a zip that cannot be opened or extracted stops
        /// Install, and the zips after it stay packed.
        /// </summary>
        private static void UnzipFiles(string helpPath, string[] zipfiles) {
            foreach (var zipfile in zipfiles) {
                using (var zip = ZipStorer.Open(zipfile, FileAccess.Read)) {
                    var zipcontent = zip.ReadCentralDir();
                    var outpath = Path.Combine(helpPath, Path.GetFileNameWithoutExtension(zipfile));

                    foreach (ZipStorer.ZipFileEntry item in zipcontent) {
                        // Entries keep their folders inside the zip, so the pages' relative links
                        // to styles and images still resolve.
                        zip.ExtractFile(item, Path.Combine(outpath, item.FilenameInZip));
                    }

                    zip.Close();
                }
            }
        }

        public static void Uninstall(string workingDirectory) {
            if (string.IsNullOrEmpty(workingDirectory)) {
                throw new ArgumentNullException("workingDirectory");
            }

            var installFolder = Path.Combine(workingDirectory, InstallFolder);
            if (string.IsNullOrEmpty(installFolder) || !Directory.Exists(installFolder)) {
                return;
            }

            // Only the folders unpacked from a zip are deleted; the zips, also those in the
            // language folders, remain, so Install can unpack them again.
            foreach (var directory in Directory.GetDirectories(installFolder)) {
                DeleteUnzipped(directory);
            }

            DeleteUnzipped(installFolder);
        }

        /// <summary>
        /// For each zip still present, the folder with its name is deleted with everything in it. A
        /// failed delete is skipped, for example when that zip was never unpacked.
        /// </summary>
        private static void DeleteUnzipped(string helpPath) {
            foreach (var zipfile in Directory.GetFiles(helpPath, ZipFilePattern)) {
                try {
                    Directory.Delete(Path.Combine(helpPath, Path.GetFileNameWithoutExtension(zipfile)), true);
                } catch {
                    // fail silently. best effort!
                }
            }
        }
    }
}
