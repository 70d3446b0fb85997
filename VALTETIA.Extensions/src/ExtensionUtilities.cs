using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using VALTETIA.Common;

namespace VALTETIA.Extensions
{
    public static class ExtensionUtilities
    {
        /// <summary>
        /// A number as it is shown. With hidePasscode, the DTMF digits after the first pause,
        /// such as a conference passcode, are left out: "+1 555 0100,,1234#" shows as
        /// "+1 555 0100".
        /// </summary>
        public static string DisplayTelephoneNumber(this string number, bool hidePasscode)
        {
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }

            var pause = number.IndexOfAny(PhoneUtilities.ConfCallTokens);
            if (hidePasscode && pause >= 0)
            {
                number = number.Substring(0, pause);
            }

            return number.Trim();
        }

        /// <summary>
        /// The number with only its dialable digits and '+', as a tel: link needs it.
        /// </summary>
        public static string CleanNumber(this string number)
        {
            return number == null ? null : Regex.Replace(number, @"[^\d+]", string.Empty);
        }

        /// <summary>
        /// Calls the action for each item with its index.
        /// </summary>
        public static void Each<T>(this IEnumerable<T> items, Action<T, int> action)
        {
            var index = 0;
            foreach (var item in items)
            {
                action(item, index++);
            }
        }
    }
}
