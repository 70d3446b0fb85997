using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using VALTETIA.Common;
using VALTETIA.Common.Registry;
using VALTETIA.Languages.Properties;

namespace VALTETIA.Languages
{
    /// <summary>
    /// Resolves the interface culture from per-user and machine settings, stores it under
    /// AppRootKey in the current user hive, and raises the handler event when that stored value
    /// changes.
    /// </summary>
    public static class LangUtils
    {
        private const string AppRootKey = @"SOFTWARE\Galdevia\Collaboration";
        private const string AppRootKey6_2_2 = @"SOFTWARE\Galdevia\VALTETIA";

        private const string LanguageChangeRegsitryKey = @"HKEY_CURRENT_USER\Software\Galdevia\Collaboration";

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static LanguageChangeDelegate _handler;

        public static event LanguageChangeDelegate handler
        {
            add { _handler += value; }
            remove
            {
                _handler -= value;
                // The registry subscription is dropped only once the last handler is removed.
                // Adding a handler never subscribes; only AddLanguageRegistryWatcher
                // does.
                if (_handler == null)
                    SubscribeForRegistryNotification.Instance.UnSubscribe(LanguageChangeRegsitryKey, HandleLanguageRegistryChangeEvent);
            }
        }

        public delegate void LanguageChangeDelegate();

        private enum CultureRegistryElement
        {
            UICulture
        }

        #region public_interface

        private static object lockObject = new object();

        private static CultureInfo cultureInfo;

        /// <summary>
        /// Mostly neutral cultures, so a specific code such as "de-AT" only matches after
        /// ConvertLCToCultureInfo falls back to "de". Portuguese and Chinese are listed only as
        /// "pt-BR" and "zh-CN", so "pt-PT" falls back to "pt" and is rejected.
        /// </summary>
        private static readonly CultureInfo[] supportedCultures = new[] { new CultureInfo("en"), new CultureInfo("de"), new CultureInfo("es"), new CultureInfo("fr"), new CultureInfo("it"), new CultureInfo("ja"), new CultureInfo("ko"), new CultureInfo("pt-BR"), new CultureInfo("ru"), new CultureInfo("zh-CN"), new CultureInfo("nl") };

        public static CultureInfo CurrentUICulture
        {
            get { return GetCurrentUICulture(); }
            set { SetCurrentUICulture(value); }
        }

        /// <summary>
        /// Reads language settings based on following preference5
        /// 6.2.2 path in current user , if not found
        /// current user path, if not found
        /// Local machine path, if not found
        /// default culture
        ///
        /// Also updates the language setting as follows
        /// 1) If 6.2.2 path is read , change language setting in current user path and delete it from 6.2.2 key
        /// 2) If current user path or machine path is read, change language setting in current user path
        /// 
        /// Note: Language setting is not updated in Machine path
        /// </summary>
        /// <returns></returns>
        private static CultureInfo ReadAndUpdateIfUICultureNotFoundInHKCU()
        {
            logger.Debug("Inside ReadAndUpdateIfUICultureNotFoundInHKCU");
            CultureInfo culture;

            // Must run first. When the old value exists, this writes it to AppRootKey and fills
            // the cache, so the AppRootKey read below returns it.
            var info6_2_2 = ReadAndMigrateLanguageSetting6_2_2();

            // Read before it is known to be needed, so the machine value is logged and converted
            // on every call.
            var infoHKLM = ReadCultureInfoSetByUCClient();

            if (info6_2_2 == null)
            {
                culture = GetCurrentUICulture(AppRootKey);
                logger.DebugFormat(" UICulture set from 6.3.0+: {0}", culture);
            }
            else
            {
                culture = info6_2_2;
                logger.DebugFormat(" UICulture set from 6.2.2: {0}", culture);
            }

            if (culture == null)
            {
                if (infoHKLM != null)
                {
                    culture = infoHKLM;
                    logger.DebugFormat(" UICulture set from HKLM: {0}", culture);
                }
                else
                {
                    culture = CultureInfo.CurrentUICulture;
                    logger.DebugFormat(" UICulture set to default: {0}", culture);
                }
            }

            // Persists even the HKLM or system-default fallback, so the next start finds the value
            // in the current user hive.
            SetCurrentUICulture(culture);

            // Returns the cache just set on the line above, so the watcher is added whenever
            // culture is non-null, which the system-default fallback makes every time.
            if (GetCurrentUICulture(AppRootKey) != null)
                AddLanguageRegistryWatcher();

            return culture;
        }

        /// <summary>
        /// Reads from reg : SOFTWARE\Galdevia\Collaboration
        /// If not found, reads from 6.2.2
        /// if not found reads from HKLM
        /// If none found, takes system's UI culture
        /// 
        /// Does not Updates any registry path
        /// </summary>
        /// <returns></returns>
        private static CultureInfo GetCurrentUICulture()
        {
            CultureInfo culture;
            // Despite having no setter role, this call still moves an old 6.2.2 value into
            // AppRootKey and deletes the old entry.
            var info6_2_2 = ReadAndMigrateLanguageSetting6_2_2();

            var infoHKLM = ReadCultureInfoSetByUCClient();

            if (info6_2_2 == null)
            {
                culture = GetCurrentUICulture(AppRootKey);
            }
            else
            {
                culture = info6_2_2;
            }

            if (culture == null)
            {
                if (infoHKLM != null)
                {
                    culture = infoHKLM;
                }
                else
                {
                    culture = CultureInfo.CurrentUICulture;
                }
            }

            return culture;
        }

        private static CultureInfo GetCurrentUICulture(string registryKeyName)
        {
            lock (lockObject)
            {
                // Once any culture is cached it is returned whatever registryKeyName is passed;
                // the registry is read only while the cache is null.
                if (cultureInfo != null)
                    return cultureInfo;

                var info = ReadUserSpecifiedCultureInfoFromRegistry(registryKeyName);
                if (info != null)
                    cultureInfo = info;
            }

            return cultureInfo;
        }

        /// <summary>
        /// Reads language setting from registry SOFTWARE\Galdevia\VALTETIA
        /// If entry found, it migrates it to SOFTWARE\Galdevia\Collaboration and deletes it from 6.2.2
        /// </summary>
        /// <returns></returns>
        private static CultureInfo ReadAndMigrateLanguageSetting6_2_2()
        {
            var info6_2_2 = ReadUserSpecifiedCultureInfoFromRegistry(AppRootKey6_2_2);
            if (info6_2_2 != null)
            {
                SetCurrentUICulture(info6_2_2);
                // Only reached after the value was read from this key. DeleteValue throws if the
                // value is gone, so another process removing it in between would surface here.
                DeleteLanguageSetting6_2_2();
            }
            return info6_2_2;
        }

        private static void DeleteLanguageSetting6_2_2()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(AppRootKey6_2_2, true))
            {
                if (key == null)
                    return;
                // The value name is the enum member's name, "UICulture", which is shared by every
                // key this class reads or writes.
                key.DeleteValue(CultureRegistryElement.UICulture.ToString());
            }
        }

        /// <summary>
        /// Reads language set by UC client in HKLM
        /// Language code is updated in HKLM :Software\GALDEVIA\Collaboration \Software\Wow6432Node\Galdevia\Collaboration  
        /// </summary>
        /// <returns></returns>
        private static CultureInfo ReadCultureInfoSetByUCClient()
        {
            var langCode = ApplicationData.UICultureHKLM;
            return ConvertLCToCultureInfo(langCode);
        }

        private static CultureInfo ReadUserSpecifiedCultureInfoFromRegistry(string registryKeyName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(registryKeyName))
            {
                if (key == null)
                    return null;
                // This cast throws InvalidCastException if the value is stored as a non-string
                // registry type; an absent value gives null and so a null culture.
                string langCode = (string)key.GetValue(CultureRegistryElement.UICulture.ToString());
                return ConvertLCToCultureInfo(langCode);
            }
        }

        /// <summary>
        /// sets language setting in  current user path SOFTWARE\Galdevia\Collaboration
        ///
        /// When the UI culture is changed during the execution of an application, resource lookups using the new UI culture can result in a MissingManifestResourceException 
        /// because the new UI culture was not included at compile time. Before changing the UI culture, we recommend that you determine whether a resource satellite assembly 
        /// for the new UI culture has been deployed by calling the IsSatelliteAssemblyPresent(CultureInfo, Version) method.
        /// </summary>
        /// <exception cref="ArgumentNullException">The CultureInfo value passed to the value property is a null reference.</exception> 
        /// <exception cref="ArgumentException">
        /// The value of the CultureInfo passed to the value property contains missing or invalid information. -OR- The value of the CultureInfo passed to the value property is 
        /// neutral. You cannot set the UI culture to a neutral culture; it must be a specific culture.
        /// </exception>
        /// <param name="userSetCultureInfo"></param>
        private static void SetCurrentUICulture(CultureInfo userSetCultureInfo)
        {
            lock (lockObject)
            {
                // The cache is updated before the null check, so passing null clears the cache
                // without touching the registry and forces a re-read later.
                cultureInfo = userSetCultureInfo;
                if (userSetCultureInfo == null) return;
                using (var key = Registry.CurrentUser.CreateSubKey(AppRootKey))
                {
                    if (key == null) return;
                    // Writes the culture name, for example "de" or "pt-BR", which is the form
                    // ConvertLCToCultureInfo reads back.
                    key.SetValue(CultureRegistryElement.UICulture.ToString(), cultureInfo.Name);
                }
            }
        }

        /// <summary>
        /// Subscribe to LanguageChangeRegsitryKey by calling SubscribeForRegistryNotification
        /// </summary>
        public static void AddLanguageRegistryWatcher()
        {
            try
            {
                logger.Debug("Inside AddLanguageRegistryWatcher");
                SubscribeForRegistryNotification.Instance.Subscribe(LanguageChangeRegsitryKey, CultureRegistryElement.UICulture.ToString(), HandleLanguageRegistryChangeEvent);
                logger.DebugFormat("Subscribed for: {0}", LanguageChangeRegsitryKey);
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Exception in AddLanguageRegistryWatcher: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Handles the language registry change event.
        /// Reads UICulture Value from registy.Sets the language in current User.
        /// Throws the event to the client.
        /// Client will call 
        /// 1.This API to setup Language pack.
        /// 2.Resource_Change() to do localization for controls.
        /// 3.Reset search table.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private static void HandleLanguageRegistryChangeEvent(object sender, RegistryInfoArg args)
        {
            logger.Debug("Inside HandleLanguageRegistryChangeEvent");
            logger.InfoFormat("OldValue: {0}, NewValue: {1}", args.OldValue, args.NewValue);
            // Proceeds on any change from a previous value, or on a first appearance of a
            // non-empty value. A value that appears empty from nothing is ignored.
            if ((args.OldValue != null)
                || (((args.NewValue != null) && (!string.IsNullOrEmpty((string)args.NewValue)))))
            {
                if (args.OldValue != args.NewValue)
                {
                    // Rereads the registry rather than trusting args.NewValue, so the culture
                    // passes through the same support check as at startup. The write this causes
                    // stores the same name again.
                    ChangeLanguageSetting(ReadUserSpecifiedCultureInfoFromRegistry(AppRootKey));

                    // Raised only after both the cache and Resources.Culture hold the new culture,
                    // so listeners that reload text see the new language.
                    if (_handler != null)
                        _handler();
                }

            }
        }

        /// <summary>
        /// Sets UI culture in VALTETIA.Language.Resource to that read from registry
        /// </summary>
        public static void SetupLanguagePack()
        {
            logger.Debug("Inside SetupLanguagePack");
            // Resources.Culture gets the same culture that was persisted, including the
            // system-default fallback.
            Resources.Culture = ReadAndUpdateIfUICultureNotFoundInHKCU();
        }

        /// <summary>
        /// Sets UI culture in VALTETIA.Language.Resource to newCulture specified
        /// </summary>
        public static void ChangeLanguageSetting(CultureInfo newCulture)
        {
            logger.Debug("Inside ChangeLanguageSetting");
            logger.InfoFormat("Changed UICulture to: {0}", newCulture);
            // Goes through the property setter, so this also writes to the registry. A null
            // culture clears the cache and resets Resources.Culture to null.
            CurrentUICulture = newCulture;
            Resources.Culture = newCulture;
        }

        /// <summary>
        /// Gets the localized string value for key using the current user specified culture.
        /// </summary>
        /// <param name="key">Resource Dictionary key.</param>
        /// <returns>localized string corresponding to key. Returns null if not found for key</returns>
        public static string GetString(string key)
        {
            // Runs the full resolution each call, including the HKLM read, although the cached
            // culture usually decides the result.
            return GetString(key, GetCurrentUICulture());
        }

        /// <summary>
        /// Gets the localized string value for key using the specified culture info
        /// </summary>
        /// <param name="key">Resource Dictionary key.</param>
        /// <param name="culture"></param>
        /// <returns>localized string corresponding to key and culture. Returns null if not found for key</returns>
        public static string GetString(string key, CultureInfo culture)
        {
            return Resources.ResourceManager.GetString(key, culture);
        }
        #endregion

        /// <summary>
        /// Gets the strings from all cultures.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static IEnumerable<string> GetStringFromAllCultures(string key)
        {
            // Lazy iterator: nothing is looked up until enumerated, and each enumeration queries
            // the resources again. Missing keys give null and are skipped, so the count can be
            // below the number of cultures. A culture without its own resources can fall back and
            // repeat another culture's text.
            foreach (var culture in supportedCultures)
            {
                var translated = GetString(key, culture);
                if (!string.IsNullOrEmpty(translated))
                {
                    yield return translated;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified info culture is supported.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns>
        ///   <c>true</c> if the specified info is supported; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSupportedCulture(CultureInfo info)
        {
            foreach (var supported in supportedCultures)
            {
                // CultureInfo.Equals compares the culture name, so "en-US" does not match "en"
                // here.
                if (supported.Equals(info))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the language code to culture info.
        /// </summary>
        /// <param name="langCode">The language code.</param>
        /// <returns></returns>
        public static CultureInfo ConvertLCToCultureInfo(string langCode)
        {
            if (string.IsNullOrEmpty(langCode))
                return null;

            logger.InfoFormat("Language Code: {0}", langCode);

            CultureInfo info = null;
            try
            {
                // Throws CultureNotFoundException, an ArgumentException, for unknown codes. The
                // culture is cached by the framework and is read-only.
                info = CultureInfo.GetCultureInfo(langCode);
                if (!IsSupportedCulture(info))
                {
                    // The second chance keeps only the language, for example "fr-CA" becomes "fr".
                    info = CultureInfo.GetCultureInfo(info.TwoLetterISOLanguageName);
                    if (!IsSupportedCulture(info))
                    {
                        logger.InfoFormat("LCID : {0} is not supported by CCE", langCode);
                        return null;
                    }
                }
            }
            catch (ArgumentException aex)
            {
                // On a failed first lookup info is still null, so null is returned as for an
                // unsupported code.
                logger.ErrorFormat("ArgumentException: Could not understand language culture code {0}, Exception {1}", langCode, aex.Message);
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Could not understand language culture code {0}, Exception {1}", langCode, ex.Message);
            }
            return info;
        }
    }

    /// <summary>
    /// This attribute is used to extract the localized string
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LangDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Translation is done once per attribute instance. Later language changes do not affect a
        /// description that has already been read.
        /// </summary>
        private bool replaced = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="LangDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="description">The description.</param>
        public LangDescriptionAttribute(string description) : base(description) {}

        /// <summary>
        /// Overrides DescriptionAttribute to get the localize string
        /// </summary>
        public override string Description
        {
            get
            {
                if (!replaced)
                {
                    // Uses the constructor text as the resource key. A missing key stores null,
                    // and the returned description is then null rather than the key.
                    DescriptionValue = LangUtils.GetString(base.Description);
                    replaced = true;
                }

                return base.Description;
            }
        }
    }
}
