/*
 * Exercises the logger two ways: through the shared file instance behind Logger<TestLogCat>, which
 * is configured, initialised and terminated, and through a standalone LogFile that is started,
 * written to directly and stopped. Each test logs into its own new temporary folder and then reads
 * the resulting files to check level filtering, category filtering and the size-limit backup.
 */
using System;
using System.IO;
using MelvaTo;
using Xunit;

namespace MelvaTo.Tests
{
    public enum TestLogCat { General, Media }

    public class LoggerTests
    {
        [Fact]
        public void WritesEntriesAtOrAboveTheSelectedLevelOnly()
        {
            string dir = Path.Combine(Path.GetTempPath(), "melvato-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Logger<TestLogCat>.LogFileInstance;
            file.WriteStyle = etLogWriteStyle.OverwritePreviousFile;
            file.FilePrefix = "test";
            file.FilePath = dir;
            file.LogLevel = LEVEL.NOTICE;
            // The test relies on the category set being usable right after null is assigned, since
            // it adds to it at once.
            Logger<TestLogCat>.SelectedLogCategories = null;
            Logger<TestLogCat>.SelectedLogCategories.Add(TestLogCat.General);
            Assert.True(Logger<TestLogCat>.Initialize());

            var log = new Logger<TestLogCat>(TestLogCat.General);
            log.LogNotice("notice {0}", 1);
            log.LogWarn("warn {0}", 2);
            log.LogDebug("debug {0}", 3);
            log.LogNotice(TestLogCat.Media, "unselected notice");
            log.LogError(TestLogCat.Media, "unselected error");
            Logger<TestLogCat>.Terminate();

            string text = File.ReadAllText(file.CurrentFileName);
            Assert.Contains("NOTICE General", text);
            Assert.Contains("notice 1", text);
            Assert.Contains("warn 2", text);
            Assert.DoesNotContain("debug 3", text);
            Assert.DoesNotContain("unselected notice", text);
            // An error from the unselected Media category is still written, while Media's notice
            // and the debug entry below NOTICE are not.
            Assert.Contains("unselected error", text);
        }

        [Fact]
        public void AnAppendedLogThatReachesItsLimitIsBackedUpAndStartedAfresh()
        {
            string dir = Path.Combine(Path.GetTempPath(), "melvato-" + Guid.NewGuid().ToString("N"));
            string backups = Path.Combine(dir, "backup");
            Directory.CreateDirectory(backups);
            var file = new LogFile { FilePath = dir, BackupPath = backups, FilePrefix = "append", FileSizeLimit = 1, WriteStyle = etLogWriteStyle.AppendToFile };
            Assert.True(file.Start());

            // Forty entries of 100 characters each give more than 4,000 bytes of text.
            for (int i = 0; i < 40; i++)
            {
                file.Write(LEVEL.NOTICE, "General", "Test", new string('x', 100));
            }
            file.Stop();

            Assert.InRange(new FileInfo(file.CurrentFileName).Length, 0, 1023);
            // The current file must end under 1,024 bytes and the backup between 1,024 and 2,048,
            // so a FileSizeLimit of 1 is read here as one kilobyte.
            Assert.InRange(new FileInfo(Path.Combine(backups, "append.txt")).Length, 1024, 2048);
        }
    }
}
