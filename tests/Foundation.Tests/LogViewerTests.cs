using System.IO;
using System.Threading;
using Xunit;

namespace Foundation.Tests
{
    public class LogViewerTests
    {
        private static string LogFolder(string dataHome)
        {
            return Path.Combine(dataHome, "Galdevia", "Collaboration");
        }

        [Fact]
        public void LogFolderIsCreatedAndHandedToTheFileManager()
        {
            var root = Programs.NewFolder();
            var dataHome = Path.Combine(root, "data");
            var bin = Path.Combine(root, "bin");
            Directory.CreateDirectory(bin);
            var handed = Path.Combine(bin, "handed.txt");
            var fileManager = Path.Combine(bin, "explorer.exe");
            // The script writes all its arguments to handed.txt; chmod then makes it executable.
            File.WriteAllText(fileManager, "#!/bin/sh\necho \"$*\" > \"" + handed + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + fileManager + "\"").WaitForExit();

            using (var viewer = Programs.Start("VALTETIA.LogViewer.exe", string.Empty, bin + Path.PathSeparator + System.Environment.GetEnvironmentVariable("PATH"), dataHome))
            {
                Assert.True(viewer.WaitForExit(30000));
            }

            // Polls up to 100 × 100 ms, because the file manager may still be running after the
            // viewer exits.
            for (var i = 0; i < 100 && !File.Exists(handed); i++)
            {
                Thread.Sleep(100);
            }

            Assert.True(Directory.Exists(LogFolder(dataHome)));
            Assert.Equal(LogFolder(dataHome), File.ReadAllText(handed).Trim());
        }

        [Fact]
        public void WithoutAFileManagerTheFolderIsStillCreated()
        {
            var dataHome = Path.Combine(Programs.NewFolder(), "data");

            // The PATH holds only an empty folder, so no file manager is found; the viewer must
            // still exit with 0 and create the folder.
            using (var viewer = Programs.Start("VALTETIA.LogViewer.exe", string.Empty, Programs.NewFolder(), dataHome))
            {
                Assert.True(viewer.WaitForExit(30000));
                Assert.Equal(0, viewer.ExitCode);
            }

            Assert.True(Directory.Exists(LogFolder(dataHome)));
        }
    }
}
