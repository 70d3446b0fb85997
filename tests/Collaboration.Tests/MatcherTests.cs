/*
 * Tests MatchedElement.FindElements. It finds phone numbers in text and turns each into a "tel:"
 * call element, using a locale's calling code, custom patterns, ranges and passcode tokens.
 * MatchingProperties chooses whether extensions and passcodes are taken and which validation tests
 * apply. The tests also cover ISO country lookups, web conference links and the conference
 * passcode token lists. Parallel runs are disabled for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.CustomMatching;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Collaboration.Tests
{
    public class MatcherTests
    {
        private class Locale : ILocale
        {
            /// <summary>
            /// The calling code builds the default country rule, and an empty code gives a locale
            /// with no country.
            /// </summary>
            public Locale(string callingCode) { DefaultCountryRule = new CountryRule(callingCode); }
            public CountryRule DefaultCountryRule { get; private set; }
            public List<Pattern> PatternRules { get; set; } = new List<Pattern>();
            public List<Range> RangeRules { get; set; } = new List<Range>();
            public string CustomPasscodeTokens { get; set; } = string.Empty;
            public string PasscodeTokens { get { return string.Empty; } }
        }

        private static List<string> Find(string text, ILocale locale, bool extensions = false, bool passcodes = false)
        {
            // Only the call elements are compared, in the order found.
            return MatchedElement.FindElements(text, new MatchingProperties(locale, extensions, passcodes)).Select(e => e.CallElement).ToList();
        }

        [Fact]
        public void FindsNumbersAndPasscodesInAnInvitation()
        {
            const string text = "Call 020 7946 0000, or join: dial +1 (555) 010-0100, participant code: 1234 5678#";

            List<MatchedElement> elements = MatchedElement.FindElements(text, new MatchingProperties(new Locale("44")));

            // The passcode "1234 5678#" is appended after a comma to both numbers, with its space
            // and '#' dropped. Index and Length still cover each number as written.
            Assert.Equal(new[] { "tel:+442079460000,12345678", "tel:+15550100100,12345678" }, elements.Select(e => e.CallElement));
            Assert.Equal("020 7946 0000", text.Substring(elements[0].Index, elements[0].Length));
            Assert.Equal("+1 (555) 010-0100", text.Substring(elements[1].Index, elements[1].Length));
        }

        [Fact]
        public void CompletesNumbersByTheCountryRule()
        {
            // Under calling code 44, "020 7946 0000" loses its trunk 0 and gains +44, giving
            // +442079460000. The next lines reach the same number from "(0)", the 00 prefix under
            // 49 and the 011 prefix under 1.
            Assert.Equal(new[] { "tel:+442079460000" }, Find("020 7946 0000", new Locale("44")));
            Assert.Equal(new[] { "tel:+442079460000" }, Find("+44 (0)20 7946 0000", new Locale("44")));
            Assert.Equal(new[] { "tel:+442079460000" }, Find("0044 20 7946 0000", new Locale("49")));
            Assert.Equal(new[] { "tel:+442079460000" }, Find("011 44 20 7946 0000", new Locale("1")));
            Assert.Equal(new[] { "tel:+15550100100", "tel:+15550100100" }, Find("555.010.0100 or 1-555-010-0100", new Locale("1")));
            // Italian numbers keep their leading 0 after the calling code.
            Assert.Equal(new[] { "tel:+390612345678" }, Find("06 1234 5678", new Locale("39")));
        }

        [Fact]
        public void RejectsWhatTheRulesExclude()
        {
            var uk = new Locale("44");
            // A local number (no trunk prefix), a date, an address, a version, a number inside a
            // word, a number of the wrong length, and any national number without a country.
            Assert.Empty(Find("7946 0000, 12/10/2023, 10.0.0.1, 1.2.3.4, AB0207946000, 0207", uk));
            // Nine digits are too few for a number under calling code 1.
            Assert.Empty(Find("(555) 010-010", new Locale("1")));
            // With no calling code, a national number cannot be completed and is dropped.
            Assert.Empty(Find("020 7946 0000", new Locale(string.Empty)));

            var properties = new MatchingProperties(uk, false, false);
            // With the phone-number test off, "7946 0000" passes as tel:79460000 with no country
            // added, while the date is still rejected. Turning MATCH off as well lets the date
            // through as its bare digits.
            properties[MatchingProperties.ValidationTest.VT_IsPhoneNumber] = false;
            Assert.Equal(new[] { "tel:79460000", "tel:+442079460000" }, MatchedElement.FindElements("7946 0000 and 020 7946 0000", properties).Select(e => e.CallElement));
            Assert.Empty(MatchedElement.FindElements("12/10/2023", properties));
            properties[MatchingProperties.ValidationTest.MATCH] = false;
            Assert.Equal(new[] { "tel:12102023" }, MatchedElement.FindElements("12/10/2023", properties).Select(e => e.CallElement));
        }

        [Fact]
        public void ExtensionsAndPasscodesOnlyWhenAsked()
        {
            var us = new Locale("1");
            // The extension is kept only with extensions on, and the "pin" passcode only with
            // passcodes on. The two flags decide which suffix follows the comma.
            Assert.Equal(new[] { "tel:+15550100100" }, Find("(555) 010-0100 x123, pin 4321", us));
            Assert.Equal(new[] { "tel:+15550100100,123" }, Find("(555) 010-0100 x123, pin 4321", us, extensions: true));
            Assert.Equal(new[] { "tel:+15550100100,4321" }, Find("(555) 010-0100 x123, pin 4321", us, passcodes: true));
            // Commas in the dial string and the trailing '#' reduce to the single ",4321" suffix.
            Assert.Equal(new[] { "tel:+15550100100,4321" }, Find("5550100100,,4321#", us, passcodes: true));
            // Words from the configuration introduce passcodes too; a passcode is not a number.
            us.CustomPasscodeTokens = "geheimzahl";
            // The configured word matches regardless of case.
            Assert.Equal(new[] { "tel:+15550100100,5550100200" }, Find("555 010 0100 Geheimzahl 5550100200", us, passcodes: true));
        }

        [Fact]
        public void HostCodeTokenListFindsTheHostCodeOnly()
        {
            // The built list is wrapped in parentheses before being passed as the passcode tokens.
            // With it, only the host code 2222 follows the number and the participant code is
            // ignored.
            string tokens = "(" + ConferencePasscode.BuildConferencePasscodeTokenList("hostcodeTokens") + ")";
            var properties = new MatchingProperties(new Locale("1"), false, true, tokens);

            List<MatchedElement> elements = MatchedElement.FindElements("Dial 555 010 0100, participant code 1111, host code: 2222", properties);

            Assert.Equal("tel:+15550100100,2222", elements.Single().CallElement);
            // An unknown list name throws ArgumentException.
            Assert.Throws<ArgumentException>(() => ConferencePasscode.BuildConferencePasscodeTokenList("unknownTokens"));
        }

        [Fact]
        public void CustomPatternsAndRangesAreMatched()
        {
            var locale = new Locale("44");
            // The pattern's $1 takes the four digits after "x", so x1234 becomes +442079461234.
            // 2345 lies within 2000 to 2999 and is kept as it stands, while 3456 is outside the
            // range and is not matched.
            locale.PatternRules.Add(new Pattern { Expression = @"\bx(\d{4})\b", Format = "+44207946$1" });
            locale.RangeRules.Add(new Range { Start = "2000", End = "2999" });

            Assert.Equal(new[] { "tel:+442079461234", "tel:2345" }, Find("Reception x1234, desk 2345, room 3456", locale));
        }

        [Fact]
        public void CountryCodesAreReadInAnyCase()
        {
            // ISO codes are read in any case. An unknown code gives -1 for the calling code and
            // null for the country name.
            Assert.Equal(44, IsoUtilities.IsoToCallingCode("GB"));
            Assert.Equal(44, IsoUtilities.IsoToCallingCode("gb"));
            Assert.Equal(-1, IsoUtilities.IsoToCallingCode("zz"));
            Assert.NotNull(CountryNames.Instance.IsoToName("De"));
            Assert.Null(CountryNames.Instance.IsoToName("zz"));
        }

        [Fact]
        public void WebConferenceLinksAreFound()
        {
            // The found link stops before the sentence's closing period, and text without a link
            // gives null.
            Assert.Equal("https://meet.example.com/j/123", WebConference.FindUrl("Join at https://meet.example.com/j/123. Dial 555"));
            Assert.Null(WebConference.FindUrl("no link here"));
            Assert.True(WebConference.IsUrl("http://meet.example.com/j/1"));
            Assert.False(WebConference.IsUrl("tel:+15550100100"));
        }
    }
}
