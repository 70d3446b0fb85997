using System;
using System.Collections.Generic;

namespace Galdevia.Collaboration.CustomMatching
{
    /// <summary>
    /// What MatchedElement.FindElements looks for: numbers by the locale's rules and, when asked,
    /// the extension or conference passcode written after a number. Both validation tests are on
    /// unless switched off through the indexer.
    /// </summary>
    public class MatchingProperties
    {
        /// <summary>
        /// MATCH: a number must stand apart in the text and must not be a date or an address such
        /// as 10.0.0.1. VT_IsPhoneNumber: a number must be a whole number of its country (or be
        /// written with "+"); off, any 3 to 20 digits are taken as written.
        /// </summary>
        public enum ValidationTest
        {
            MATCH,
            VT_IsPhoneNumber
        }

        private readonly Dictionary<ValidationTest, bool> tests = new Dictionary<ValidationTest, bool>
        {
            { ValidationTest.MATCH, true },
            { ValidationTest.VT_IsPhoneNumber, true }
        };

        /// <summary>
        /// Finds numbers with their extensions and conference passcodes.
        /// </summary>
        public MatchingProperties(ILocale locale)
            : this(locale, true, true)
        {
        }

        public MatchingProperties(ILocale locale, bool findExtensions, bool findPasscodes)
            : this(locale, findExtensions, findPasscodes, null)
        {
        }

        /// <summary>
        /// tokenList, when given, is the regular expression of the words that introduce a passcode,
        /// in place of the locale's and the standard passcode words.
        /// </summary>
        public MatchingProperties(ILocale locale, bool findExtensions, bool findPasscodes, string tokenList)
        {
            if (locale == null)
            {
                throw new ArgumentNullException("locale");
            }

            Locale = locale;
            FindExtensions = findExtensions;
            FindPasscodes = findPasscodes;
            TokenList = tokenList;
        }

        public ILocale Locale { get; private set; }

        public bool FindExtensions { get; private set; }

        public bool FindPasscodes { get; private set; }

        public string TokenList { get; private set; }

        public bool this[ValidationTest test]
        {
            get { return tests[test]; }
            set { tests[test] = value; }
        }
    }
}
