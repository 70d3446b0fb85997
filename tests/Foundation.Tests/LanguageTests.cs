/*
 * Tests LangUtils: resource lookup by culture, and reading the stored UICulture from the registry,
 * with fallback to a supported language. Also covers moving the value from the old key and
 * watching the registry for changes. Every test here writes the current user's UICulture value.
 * CultureTest saves that value when the test instance is built and restores it in Dispose, and the
 * collection is kept from running in parallel with other tests.
 */
using System;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using VALTETIA.Languages;
using VALTETIA.Languages.Properties;
using Xunit;

namespace Foundation.Tests
{
    /// <summary>
    /// Disabling parallelization stops these tests running alongside others while they change the
    /// shared registry value and culture.
    /// </summary>
    [CollectionDefinition("UI culture", DisableParallelization = true)]
    public class UICultureCollection
    {
    }

    /// <summary>
    /// Tests that set the user's interface culture; the stored value is put back afterwards.
    /// </summary>
    public abstract class CultureTest : IDisposable
    {
        protected const string UserKey = @"SOFTWARE\Galdevia\Collaboration";

        /// <summary>
        /// Read when the instance is built, before the test writes; null means the value was
        /// absent.
        /// </summary>
        private readonly object savedCulture = Registry.GetValue(@"HKEY_CURRENT_USER\" + UserKey, "UICulture", null);

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(UserKey))
            {
                // A value that was absent before is deleted; passing false means no throw if it is
                // already gone.
                if (savedCulture == null)
                {
                    key.DeleteValue("UICulture", false);
                }
                else
                {
                    key.SetValue("UICulture", savedCulture);
                }
            }

            // Called after the registry is restored, as StoreCulture also does before it writes.
            LangUtils.ChangeLanguageSetting(null);
        }
    }

    [Collection("UI culture")]
    public class LanguageTests : CultureTest
    {
        private const string OldUserKey = @"SOFTWARE\Galdevia\VALTETIA";

        private static void StoreCulture(string keyName, string culture)
        {
            // Runs before every write so that each stored value is read afresh.
            LangUtils.ChangeLanguageSetting(null);
            using (var key = Registry.CurrentUser.CreateSubKey(keyName))
            {
                key.SetValue("UICulture", culture);
            }
        }

        [Fact]
        public void ResourceIsReadForACulture()
        {
            Assert.Equal("France", LangUtils.GetString("countryName_FR", new CultureInfo("de")));
            Assert.Equal("Portuguese (Brazil)", LangUtils.GetString("languagePackName_pt_BR", new CultureInfo("pt-BR")));
            // A key with no resource gives null rather than an exception.
            Assert.Null(LangUtils.GetString("noSuchKey", new CultureInfo("en")));
            Assert.Equal("Call {0}", Resources.callButton);
        }

        [Fact]
        public void StoredUICultureFallsBackToItsSupportedLanguage()
        {
            StoreCulture(UserKey, "fr-CA");

            // fr-CA isn't used as stored; SetupLanguagePack falls back to fr for both LangUtils
            // and Resources.
            LangUtils.SetupLanguagePack();

            Assert.Equal("fr", LangUtils.CurrentUICulture.Name);
            Assert.Equal("fr", Resources.Culture.Name);
        }

        [Fact]
        public void UnsupportedStoredCultureIsIgnored()
        {
            StoreCulture(UserKey, "xx-NOPE");

            Assert.Null(LangUtils.ConvertLCToCultureInfo("xx-NOPE"));
            // pt-PT converts to null too, and the current culture stays the process's own.
            Assert.Null(LangUtils.ConvertLCToCultureInfo("pt-PT"));
            Assert.Equal(CultureInfo.CurrentUICulture.Name, LangUtils.CurrentUICulture.Name);
        }

        [Fact]
        public void OldUICultureIsMovedToTheCurrentKey()
        {
            StoreCulture(UserKey, "en");
            // With values under both keys, the old key's value wins: it is copied to the current
            // key and removed from the old one.
            StoreCulture(OldUserKey, "de");

            Assert.Equal("de", LangUtils.CurrentUICulture.Name);
            Assert.Equal("de", Registry.GetValue(@"HKEY_CURRENT_USER\" + UserKey, "UICulture", null));
            Assert.Null(Registry.GetValue(@"HKEY_CURRENT_USER\" + OldUserKey, "UICulture", null));
        }

        [Fact]
        public void ChangedRegistryCultureReachesTheListeners()
        {
            StoreCulture(UserKey, "en");
            var changed = new ManualResetEvent(false);
            LangUtils.LanguageChangeDelegate listener = () => changed.Set();
            LangUtils.handler += listener;
            // The listener is attached before the watcher starts, so the change made next reaches
            // it.
            LangUtils.AddLanguageRegistryWatcher();
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(UserKey))
                {
                    key.SetValue("UICulture", "it");
                }

                // Waits up to 10 s for the watcher to report the write.
                Assert.True(changed.WaitOne(10000));
                Assert.Equal("it", LangUtils.CurrentUICulture.Name);
                Assert.Equal("it", Resources.Culture.Name);
            }
            finally
            {
                // Only the listener is detached; the watcher stays.
                LangUtils.handler -= listener;
            }
        }
    }
}
