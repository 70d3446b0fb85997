using System;
using System.Collections.Generic;

namespace VALTETIA.OutlookAddinCommon
{
    using Galdevia.Collaboration.ApplicationConfiguration;
    using Galdevia.Collaboration.CustomMatching;

    /// <summary>
    /// Supplies phone-number locale rules from one country code, with no pattern or range rules.
    /// </summary>
    public class OutlookLocale : ILocale
    {
        #region Fields

        private CountryRule defaultCountryRule;

        #endregion

        #region Construction

        public OutlookLocale() : this(IsoUtilities.DesktopCountryCode)
            { }


        /// <summary>
        /// An empty string is rejected the same way as null.
        /// </summary>
        public OutlookLocale(string countryCode)
        {
            if (String.IsNullOrEmpty(countryCode))
            {
                throw new ArgumentNullException("countryCode");
            }
            this.CountryCode = countryCode;
        }

        #endregion

        #region Properties

        public string CountryCode { get; private set; }

        public CountryRule DefaultCountryRule
        {
            get
            {
                if (this.defaultCountryRule == null)
                {
                    // Built once per instance and cached.
                    this.defaultCountryRule = new CountryRule(CountryCode);
                }
                return this.defaultCountryRule;
            }
        }

        public List<Pattern> PatternRules
        {
            // A new empty list is made on every read, so items a caller adds are not kept.
            get { return new List<Pattern>(); }
        }

        public List<Range> RangeRules
        {
            get { return new List<Range>(); }
        }

        public string CustomPasscodeTokens
        {
            get { return Utility.CustomPasscodeTokens; }
        }

        public string PasscodeTokens
        {
            get { return String.Empty; }
        }

        #endregion
    }
}
