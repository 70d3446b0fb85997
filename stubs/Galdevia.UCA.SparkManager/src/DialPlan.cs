// Stand-in for the telephony engine's dialing rules: the engine turns a number the user dials into
// the digits the phone system needs, from the dial plan in its settings (Configuration).
using System.Collections.Generic;
using System.Linq;

namespace Galdevia.UCA.SparkManager
{
    internal static class DialPlan
    {
        /// <summary>
        /// The number as the phone system dials it. With the rules off, or for a number the plan
        /// does not cover, the number is left as it is.
        /// </summary>
        public static string Apply(string number, Configuration settings)
        {
            bool enabled = settings.EnableDialingRules == 1 || (settings.EnableDialingRules != 0 && settings.UserEnableDialingRules);
            if (!enabled || string.IsNullOrWhiteSpace(number))
            {
                return number;
            }

            string digits = new string(number.Where(char.IsDigit).ToArray());
            string outside = settings.DialPlanOutsideLineAccessCode ?? string.Empty;
            string country = settings.DialPlanCountryCode ?? string.Empty;
            string area = settings.DialPlanAreaCode ?? string.Empty;
            string pbx = settings.DialPlanPBXPrefix ?? string.Empty;
            List<int> extensionLengths = Lengths(settings.DialPlanExtensionLengthList);
            List<int> nationalLengths = Lengths(settings.DialPlanNationalPhoneNumbLengthList);

            string national = digits;
            if (number.TrimStart().StartsWith("+"))
            {
                if (country.Length == 0 || !digits.StartsWith(country))
                {
                    return outside + settings.DialPlanInternationalAccessCode + digits;
                }
                national = digits.Substring(country.Length);
            }

            if (extensionLengths.Contains(national.Length))
            {
                return national;
            }

            // A number of the user's own phone system is dialled as its extension.
            string local = area.Length > 0 && national.StartsWith(area) ? national.Substring(area.Length) : national;
            if (pbx.Length > 0 && local.StartsWith(pbx) && extensionLengths.Contains(local.Length - pbx.Length))
            {
                return local.Substring(pbx.Length);
            }

            if (nationalLengths.Contains(national.Length))
            {
                if (area.Length > 0 && national.StartsWith(area))
                {
                    return outside + settings.DialPlanLocalCallPrefix + local;
                }
                return outside + settings.DialPlanLongDistanceAccessCode + national;
            }

            return number;
        }

        private static List<int> Lengths(string list)
        {
            List<int> lengths = new List<int>();
            foreach (string item in Configuration.StringToList(list, ","))
            {
                int length;
                if (int.TryParse(item.Trim(), out length))
                {
                    lengths.Add(length);
                }
            }
            return lengths;
        }
    }
}
