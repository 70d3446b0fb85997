using System;
using System.Text.RegularExpressions;

namespace Galdevia.Collaboration.CustomMatching
{
    /// <summary>
    /// Web conference links in text.
    /// </summary>
    public static class WebConference
    {
        private static readonly Regex url = new Regex(@"\b(?:https?://|www\.)[^\s<>""']+", RegexOptions.IgnoreCase);

        /// <summary>
        /// Whether text is one absolute http or https address.
        /// </summary>
        public static bool IsUrl(string text)
        {
            Uri uri;
            return !string.IsNullOrWhiteSpace(text) && Uri.TryCreate(text.Trim(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// The first web address in text, without trailing punctuation, or null.
        /// </summary>
        public static string FindUrl(string text)
        {
            Match match = string.IsNullOrEmpty(text) ? Match.Empty : url.Match(text);
            return match.Success ? match.Value.TrimEnd('.', ',', ';', ':', ')', '!', '?') : null;
        }
    }
}
