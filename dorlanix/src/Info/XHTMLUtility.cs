using System.Net;
using System.Text.RegularExpressions;

namespace dorlanix.Info
{
    /// <summary>
    /// Helpers for the XHTML form of instant messages.
    /// </summary>
    public static class XHTMLUtility
    {
        private static readonly Regex namedEntity = new Regex(@"&([A-Za-z][A-Za-z0-9]*);");

        /// <summary>
        /// The message markup as XML reads it: the named HTML character entities a sender may use
        /// (such as &amp;nbsp;) become their characters; the five XML entities stay as they are.
        /// </summary>
        public static string ConvertToOriginalFormat(string xhtml)
        {
            if (string.IsNullOrEmpty(xhtml))
            {
                return xhtml;
            }

            return namedEntity.Replace(xhtml, match =>
            {
                switch (match.Groups[1].Value)
                {
                    case "lt":
                    case "gt":
                    case "amp":
                    case "quot":
                    case "apos":
                        return match.Value;
                    default:
                        return WebUtility.HtmlDecode(match.Value);
                }
            });
        }
    }
}
