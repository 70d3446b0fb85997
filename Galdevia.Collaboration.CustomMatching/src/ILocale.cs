using System.Collections.Generic;
using Galdevia.Collaboration.ApplicationConfiguration;

namespace Galdevia.Collaboration.CustomMatching
{
    /// <summary>
    /// The rules numbers are matched by: the default country, custom patterns and ranges, and the
    /// words that introduce a conference passcode ("|"-separated).
    /// </summary>
    public interface ILocale
    {
        CountryRule DefaultCountryRule { get; }

        List<Pattern> PatternRules { get; }

        List<Range> RangeRules { get; }

        string CustomPasscodeTokens { get; }

        string PasscodeTokens { get; }
    }
}
