using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Galdevia.Collaboration.CustomMatching
{
    /// <summary>
    /// The words that introduce conference passcodes in invitations.
    /// </summary>
    public static class ConferencePasscode
    {
        private static readonly Dictionary<string, string[]> tokens = new Dictionary<string, string[]>
        {
            { "passcodeTokens", new[] { "participant passcode", "participant code", "participant pin", "conference code", "conference id", "access code", "meeting id", "passcode", "pass code", "pin", "code" } },
            { "hostcodeTokens", new[] { "host passcode", "host code", "host pin", "moderator passcode", "moderator code", "moderator pin", "leader code", "leader pin", "chairperson code", "chairperson pin" } }
        };

        /// <summary>
        /// The words of the list named key ("passcodeTokens" or "hostcodeTokens") as a regular
        /// expression alternative, e.g. "host\ code|host\ pin".
        /// </summary>
        public static string BuildConferencePasscodeTokenList(string key)
        {
            string[] words;
            if (key == null || !tokens.TryGetValue(key, out words))
            {
                throw new ArgumentException(string.Format("No passcode token list named '{0}'.", key), "key");
            }

            return string.Join("|", words.Select(Regex.Escape));
        }
    }
}
