/*
 * Supplies locale settings for the add-in: a country code, taken from the desktop by default, a
 * country rule built from that code on first use, empty pattern and range rule lists, and passcode
 * tokens where only the custom ones come from configuration through Utility.
 */
using System.Collections.Generic;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.CustomMatching;

namespace VALTETIA.OutlookAddinCommon;

public class OutlookLocale : ILocale
{
    private CountryRule defaultCountryRule;

    public OutlookLocale()
        : this(IsoUtilities.DesktopCountryCode)
    {
    }

    public OutlookLocale(string countryCode)
    {
        // Null and empty codes are both rejected, because the country rule is later built from
        // this value.
        if (string.IsNullOrEmpty(countryCode))
        {
            throw new System.ArgumentNullException(nameof(countryCode));
        }

        CountryCode = countryCode;
    }

    public string CountryCode { get; private set; }

    public CountryRule DefaultCountryRule
    {
        get
        {
            if (defaultCountryRule == null)
            {
                defaultCountryRule = new CountryRule(CountryCode);
            }

            return defaultCountryRule;
        }
    }

    /// <summary>
    /// Gets the pattern rules.
    /// </summary>
    /// <value>The pattern rules.</value>
    public List<Pattern> PatternRules => [];

    public List<Galdevia.Collaboration.ApplicationConfiguration.Range> RangeRules => [];

    public string CustomPasscodeTokens => Utility.CustomPasscodeTokens;

    public string PasscodeTokens => string.Empty;
}
