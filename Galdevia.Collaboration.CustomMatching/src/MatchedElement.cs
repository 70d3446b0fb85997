using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Galdevia.Collaboration.ApplicationConfiguration;

namespace Galdevia.Collaboration.CustomMatching
{
    /// <summary>
    /// A number found in text: where it stands and what to call, e.g. "tel:+442079460000", or
    /// "tel:+15550100100,1234" with the extension or conference passcode written after it.
    /// </summary>
    public class MatchedElement
    {
        /// <summary>
        /// Digits or bracketed digit groups, joined by up to two spaces, dots, dashes or slashes;
        /// not part of a word or of a longer number.
        /// </summary>
        private static readonly Regex candidate = new Regex(@"(?<![\w+])\+?(?:\(\d+\)|\d)(?:[ \u00A0./-]{0,2}(?:\(\d+\)|\d))*(?!\d)");
        private static readonly Regex date = new Regex(@"^\d{1,4}([./-])\d{1,2}\1\d{1,4}$");
        private static readonly Regex address = new Regex(@"^\d{1,3}(\.\d{1,3}){3,}$");
        private static readonly Regex extension = new Regex(@"\G[ \t]*(?:ext\.?|extension|x)[ \t]*(?<code>\d{1,6})(?!\d)", RegexOptions.IgnoreCase);
        private static readonly Regex dialledCode = new Regex(@"\G,+(?<code>\d{3,16})#?(?!\d)");
        private static readonly Regex nonDigits = new Regex(@"\D");

        private MatchedElement(string callElement, int index, int length)
        {
            CallElement = callElement;
            Index = index;
            Length = length;
        }

        public string CallElement { get; private set; }

        /// <summary>
        /// Position of the number in the text, from 0.
        /// </summary>
        public int Index { get; private set; }

        public int Length { get; private set; }

        public override string ToString()
        {
            return CallElement;
        }

        /// <summary>
        /// Finds the numbers in text by the custom patterns, the ranges and the country rule of the
        /// properties' locale, in the order they stand.
        /// </summary>
        public static List<MatchedElement> FindElements(string text, MatchingProperties properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            var found = new List<MatchedElement>();
            if (string.IsNullOrEmpty(text))
            {
                return found;
            }

            // Spans already taken by numbers and by the passcodes that follow them.
            var taken = new List<Tuple<int, int>>();
            Regex passcode = PasscodeExpression(properties);

            foreach (Pattern pattern in properties.Locale.PatternRules ?? new List<Pattern>())
            {
                if (string.IsNullOrEmpty(pattern.Expression))
                {
                    continue;
                }

                foreach (Match match in new Regex(pattern.Expression, RegexOptions.IgnoreCase).Matches(text))
                {
                    string number = string.IsNullOrEmpty(pattern.Format) ? match.Value : match.Result(pattern.Format);
                    number = (number.TrimStart().StartsWith("+") ? "+" : string.Empty) + nonDigits.Replace(number, string.Empty);
                    if (match.Length > 0 && !IsTaken(taken, match.Index, match.Length))
                    {
                        Add(found, taken, text, match.Index, match.Length, number, properties, passcode);
                    }
                }
            }

            foreach (Match match in candidate.Matches(text))
            {
                if (IsTaken(taken, match.Index, match.Length))
                {
                    continue;
                }

                string number = InRange(properties.Locale.RangeRules, match.Value) ? match.Value : ToNumber(text, match, properties);
                if (number != null)
                {
                    Add(found, taken, text, match.Index, match.Length, number, properties, passcode);
                }
            }

            return found.OrderBy(element => element.Index).ToList();
        }

        /// <summary>
        /// The number to call for a candidate, in international form where the country rule allows,
        /// or null when the validation tests reject it.
        /// </summary>
        private static string ToNumber(string text, Match match, MatchingProperties properties)
        {
            string written = match.Value;
            if (properties[MatchingProperties.ValidationTest.MATCH])
            {
                int after = match.Index + match.Length;
                bool followedByWord = after < text.Length && char.IsLetter(text[after]) && char.ToLowerInvariant(text[after]) != 'x' && !extension.IsMatch(text, after);
                if (followedByWord || date.IsMatch(written) || address.IsMatch(written))
                {
                    return null;
                }
            }

            bool plus = written.StartsWith("+", StringComparison.Ordinal);
            // "+44 (0)20 ..." repeats the trunk prefix in brackets; it is not dialled.
            string digits = nonDigits.Replace(plus ? written.Replace("(0)", string.Empty) : written, string.Empty);
            CountryRule rule = properties.Locale.DefaultCountryRule ?? new CountryRule(string.Empty);

            string number;
            if (plus)
            {
                number = "+" + digits;
            }
            else if (digits.StartsWith(rule.InternationalPrefix, StringComparison.Ordinal) && digits.Length > rule.InternationalPrefix.Length)
            {
                number = "+" + digits.Substring(rule.InternationalPrefix.Length);
            }
            else
            {
                number = rule.ToInternational(digits);
            }

            bool whole = number != null && number.Length - 1 >= 8 && number.Length - 1 <= 15;
            if (properties[MatchingProperties.ValidationTest.VT_IsPhoneNumber])
            {
                return whole ? number : null;
            }

            if (!whole)
            {
                number = (plus ? "+" : string.Empty) + digits;
            }

            return digits.Length >= 3 && digits.Length <= 20 ? number : null;
        }

        private static bool InRange(List<Range> ranges, string written)
        {
            if (ranges == null || written.Any(c => !char.IsDigit(c)))
            {
                return false;
            }

            foreach (Range range in ranges)
            {
                decimal start, end;
                if (range.Start != null && range.Start.Length == written.Length
                    && decimal.TryParse(range.Start, out start) && decimal.TryParse(range.End, out end)
                    && start <= decimal.Parse(written) && decimal.Parse(written) <= end)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a number, with the extension or passcode that follows it when asked for.
        /// </summary>
        private static void Add(List<MatchedElement> found, List<Tuple<int, int>> taken, string text, int index, int length, string number, MatchingProperties properties, Regex passcode)
        {
            int after = index + length;
            Match suffix = Match.Empty;
            if (properties.FindExtensions)
            {
                suffix = extension.Match(text, after);
            }

            if (!suffix.Success && properties.FindPasscodes)
            {
                suffix = dialledCode.Match(text, after);
                if (!suffix.Success)
                {
                    suffix = passcode.Match(text, after);
                }
            }

            string callElement = "tel:" + number;
            if (suffix.Success)
            {
                Group code = suffix.Groups["code"];
                callElement += "," + nonDigits.Replace(code.Value, string.Empty);
                taken.Add(Tuple.Create(code.Index, code.Length));
            }

            taken.Add(Tuple.Create(index, length));
            found.Add(new MatchedElement(callElement, index, length));
        }

        private static bool IsTaken(List<Tuple<int, int>> taken, int index, int length)
        {
            return taken.Any(span => index < span.Item1 + span.Item2 && span.Item1 < index + length);
        }

        /// <summary>
        /// A passcode: one of the passcode words within 80 characters after the number, then its
        /// digits, e.g. "..., participant code: 1234 5678#".
        /// </summary>
        private static Regex PasscodeExpression(MatchingProperties properties)
        {
            string tokens = properties.TokenList;
            if (string.IsNullOrEmpty(tokens))
            {
                tokens = string.Join("|", new[] { properties.Locale.CustomPasscodeTokens, properties.Locale.PasscodeTokens, ConferencePasscode.BuildConferencePasscodeTokenList("passcodeTokens") }
                    .Where(list => !string.IsNullOrEmpty(list)));
            }

            return new Regex(@"\G[\s\S]{0,80}?(?<!\w)(?:" + tokens + @")(?!\w)[^\d\n]{0,10}(?<code>\d(?:[ -]?\d){2,15})#?(?!\d)", RegexOptions.IgnoreCase);
        }
    }
}
