using System;
using System.Collections.Generic;

namespace Galdevia.Collaboration.CustomMatching
{
    /// <summary>
    /// How numbers are written in a country, by its calling code: the trunk prefix that starts a
    /// national number (none where the whole national number is dialled as it stands), the
    /// international exit prefix and the length of a national number. An empty calling code means
    /// no country: only numbers written with "+" can then be completed.
    /// </summary>
    public class CountryRule
    {
        private static readonly Dictionary<string, string> TrunkPrefixes = new Dictionary<string, string>
        {
            { "1", "1" }, { "7", "8" }, { "36", "06" },
            { "30", "" }, { "34", "" }, { "39", "" }, { "45", "" }, { "47", "" }, { "351", "" }, { "352", "" },
            { "354", "" }, { "371", "" }, { "372", "" }, { "376", "" }, { "377", "" }, { "378", "" }, { "420", "" }, { "421", "" }
        };

        private static readonly Dictionary<string, string> ExitPrefixes = new Dictionary<string, string>
        {
            { "1", "011" }, { "7", "810" }, { "61", "0011" }, { "81", "010" }
        };

        public CountryRule(string callingCode)
        {
            CallingCode = callingCode == null ? string.Empty : callingCode.Trim().TrimStart('+');
            string prefix;
            TrunkPrefix = TrunkPrefixes.TryGetValue(CallingCode, out prefix) ? prefix : "0";
            InternationalPrefix = ExitPrefixes.TryGetValue(CallingCode, out prefix) ? prefix : "00";
        }

        public string CallingCode { get; private set; }

        public string TrunkPrefix { get; private set; }

        public string InternationalPrefix { get; private set; }

        /// <summary>
        /// The numbering plan shared by the United States, Canada and the Caribbean.
        /// </summary>
        private bool IsNorthAmerican
        {
            get { return CallingCode == "1"; }
        }

        /// <summary>
        /// Completes digits written in national form (trunk prefix included, as written) to
        /// "+" and the calling code, or returns null when they are not a whole national number of
        /// this country.
        /// </summary>
        internal string ToInternational(string digits)
        {
            if (CallingCode.Length == 0)
            {
                return null;
            }

            if (IsNorthAmerican)
            {
                string national = digits.Length == 11 && digits.StartsWith(TrunkPrefix, StringComparison.Ordinal) ? digits.Substring(1) : digits;
                return national.Length == 10 && national[0] >= '2' ? "+1" + national : null;
            }

            string significant = digits;
            if (TrunkPrefix.Length > 0)
            {
                // Without its trunk prefix a number is a local one, which needs an area code.
                if (!digits.StartsWith(TrunkPrefix, StringComparison.Ordinal))
                {
                    return null;
                }

                significant = digits.Substring(TrunkPrefix.Length);
            }

            return significant.Length >= 6 && significant.Length <= 15 - CallingCode.Length ? "+" + CallingCode + significant : null;
        }

        public override string ToString()
        {
            return string.Format("CountryRule: code={0} trunk={1} exit={2}", CallingCode, TrunkPrefix, InternationalPrefix);
        }
    }
}
