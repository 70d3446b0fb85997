namespace VALTETIA.OutlookAddinCommon
{
    using System;
    using System.Collections.Generic;
    using Galdevia.Collaboration.ApplicationConfiguration;
    using Galdevia.Collaboration.CustomMatching;

    /// <summary>
    /// Locale holding default regional locale
    /// </summary>
    public class ContactLocale : ILocale
    {
        /// <summary>
        /// list of ranges
        /// </summary>
        private static List<Range> ranges = new List<Range>();

        /// <summary>
        /// list of patterns
        /// </summary>
        private static List<Pattern> patterns = new List<Pattern>();

        /// <summary>
        /// Initializes a new instance of the ContactLocale class.
        /// </summary>
        /// <param name="cr">Default country rule.</param>
        public ContactLocale(CountryRule cr)
        {
            // The default country rule is required: a null rule stops construction here, so
            // DefaultCountryRule is never null on a built instance.
            if (cr == null)
            {
                throw new ArgumentNullException("cr");
            }

            this.DefaultCountryRule = cr;
        }

        /// <summary>
        /// Gets main country rule property
        /// </summary>
        public CountryRule DefaultCountryRule { get; private set; }

        /// <summary>
        /// Gets Pattern Rule Property.
        /// </summary>
        public List<Pattern> PatternRules
        {
            // Both lists are static, so every ContactLocale instance hands out the same two lists,
            // and a change made through one instance is seen by all of them.
            get { return patterns; }
        }

        /// <summary>
        /// Gets Range Rule Property.
        /// </summary>
        public List<Range> RangeRules
        {
            get { return ranges; }
        }

        /// <summary>
        /// Gets Custom Passcode Tokens Property.
        /// </summary>
        public string CustomPasscodeTokens
        {
            // The custom passcode tokens and the passcode tokens are always empty for this locale,
            // so only the default country rule and the shared lists add any matching behaviour.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets passcode tokens.
        /// </summary>
        public string PasscodeTokens
        {
            get { return string.Empty; }
        }
    }
}
