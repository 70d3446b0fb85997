/*
 * Supplies locale-dependent matching settings for a Windows locale ID: a default country rule plus
 * pattern, range and passcode-token settings. The country rule is built on first read by asking
 * kernel32 GetLocaleInfo for the locale's two-letter ISO 3166 country and mapping it to a calling
 * code through the CustomMatching utilities. When that lookup fails or the code is unknown, it
 * falls back to the desktop country code. The rule is then cached on the instance, while pattern,
 * range and custom passcode-token values are read from the proxy's application configuration on
 * every access.
 */
namespace VALTETIA.OfficeSmartTag
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;

    using log4net;

    using Galdevia.Collaboration.ApplicationConfiguration;
    using Galdevia.Collaboration.ClientProxy;
    using Galdevia.Collaboration.CustomMatching;

    /// <summary>
    /// The smart tag locale.
    /// </summary>
    public class SmartTagLocale : ILocale
    {
        #region Static Fields

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Enums

        /// <summary>
        /// The lctype.
        /// </summary>
        public enum LCTYPE : uint
        {
            /// <summary>
            /// The none.
            /// </summary>
            NONE = 0x00000000,

            /// <summary>
            /// The locale siso 3166 ctryname.
            /// </summary>
            LOCALE_SISO3166CTRYNAME = 0x0000005A
        }

        #endregion

        #region Fields

        /// <summary>
        /// The locale id.
        /// </summary>
        private uint localeId;

        /// <summary>
        /// The default country rule.
        /// </summary>
        private CountryRule defaultCountryRule;

        #endregion
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartTagLocale"/> class.
        /// </summary>
        /// <param name="id">
        /// The locale ID.
        /// </param>
        public SmartTagLocale(uint id)
        {
            this.localeId = id;
        }
        /// <summary>
        /// Win32 call that fills the buffer and returns the character count written, including the
        /// terminating null, or 0 on failure.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetLocaleInfo(uint locale, LCTYPE lctype, StringBuilder data, int cchData);

        /// <summary>
        /// Returns the ISO country code for the locale, or an empty string when the call fails or
        /// throws; exceptions are logged, not rethrown.
        /// </summary>
        private static string GetLocaleInfo(uint localeInfo)
        {
            string iso = string.Empty;
            try
            {

                // The buffer capacity is passed as cchData so the native call cannot write past
                // it.
                StringBuilder sbCountry = new StringBuilder(256);
                int n = GetLocaleInfo(localeInfo, LCTYPE.LOCALE_SISO3166CTRYNAME, sbCountry, sbCountry.Capacity);
                if (n > 0)
                {
                    // n counts the terminating null, so n - 1 characters are kept; a two-letter
                    // code returns n = 3 and yields Substring(0, 2).
                    iso = sbCountry.ToString().Substring(0, n - 1);
                }

            }
            catch (Exception e)
            {
                logger.Error("Failed to get locale data", e);
            }
            return iso;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the default country rule.
        /// </summary>
        public CountryRule DefaultCountryRule
        {
            get
            {
                // The OS lookup and CountryRule construction run only while the field is null, so
                // later reads return the same cached rule.
                if (this.defaultCountryRule == null)
                {
                    string iso = GetLocaleInfo(localeId);
                    var defaultCountryCodeToApply = string.Empty;

                    // Only a two-character code that the country table recognises in lowercase is
                    // used; an empty, longer or unknown code takes the desktop fallback.
                    if (!string.IsNullOrEmpty(iso) && iso.Length == 2 &&
                        Galdevia.Collaboration.CustomMatching.CountryNames.Instance.IsoToName(iso.ToLower()) != null)
                    {
                        var dcc = Galdevia.Collaboration.CustomMatching.IsoUtilities.IsoToCallingCode(iso.ToLower());
                        // A non-positive calling code becomes an empty string rather than "0"; a
                        // dcc of 44 becomes "44".
                        defaultCountryCodeToApply = dcc > 0 ? dcc.ToString() : string.Empty;

                        logger.Debug("DefaultCountryRule : iso=" + iso + " code=" + dcc + " dc=" + defaultCountryCodeToApply);
                    }
                    else
                    {
                        defaultCountryCodeToApply =Galdevia.Collaboration.CustomMatching.IsoUtilities.DesktopCountryCode;
                        logger.Debug("DefaultCountryRule : using desktop locale dc=" + defaultCountryCodeToApply);

                    }

                    this.defaultCountryRule = new CountryRule(defaultCountryCodeToApply);
                }

                return this.defaultCountryRule;
            }
        }

        /// <summary>
        /// Gets the pattern rules.
        /// </summary>
        public List<Pattern> PatternRules
        {
            // Read through on each access, so nothing here is cached and configuration changes are
            // seen without recreating the locale.
            get { return Proxy.Configuration.ApplicationConfiguration.SmartTag.Patterns; }
        }

        /// <summary>
        /// Gets the range rules.
        /// </summary>
        public List<Range> RangeRules
        {
            get { return Proxy.Configuration.ApplicationConfiguration.SmartTag.Ranges; }
        }


        /// <summary>
        /// Gets the tokens to split for passcodes.
        /// </summary>
        public string CustomPasscodeTokens
        {
            get { return Proxy.Configuration.ApplicationConfiguration.Conference.PasscodeTokens; }
        }

        /// <summary>
        /// Gets the tokens to split for passcodes.
        /// </summary>
        public string PasscodeTokens
        {
            // Always empty; configured tokens are exposed separately through CustomPasscodeTokens.
            get { return string.Empty; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToString()
        {
            var s = string.Empty;

            // Reading DefaultCountryRule here triggers and caches the lookup; any exception is
            // swallowed and leaves the string built so far.
            try
            {
                s += "LocaleId = " + this.localeId + ":";
                s += "Locale = " + GetLocaleInfo(localeId) + ":";
                s += this.DefaultCountryRule.ToString();
            }
            catch
            {
            }

            return s;
        }

        #endregion
    }


}
