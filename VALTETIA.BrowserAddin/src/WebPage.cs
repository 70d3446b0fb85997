using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ApplicationInterface;
using Galdevia.Collaboration.ClientProxy;
using Galdevia.Collaboration.CustomMatching;

using log4net;

using VALTETIA.Common;
using VALTETIA.Logging;

namespace VALTETIA.BrowserAddin
{
	public class WebPage : ILocale
	{
		/// <summary>
		/// Logger used by this class.
		/// </summary>
		private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#region Properties
		/// <summary>
		/// The URL of this page.
		/// </summary>
		public string Url { get; private set; }

		/// <summary>
		/// The marking status of this page.
		/// </summary>
		public MarkingStatus Status { get; set; }

		/// <summary>
		/// The ISO code of this page.
		/// </summary>
		public string IsoCode { get; private set; }

		///<summary>
		/// The default country rule for this page.
		///</summary>
		public CountryRule DefaultCountryRule { get; private set; }

		/// <summary>
		/// The range rules of this page.
		/// </summary>
		public List<Range> RangeRules { get; private set; }

		/// <summary>
		/// The pattern rules of this page.
		/// </summary>
		public List<Pattern> PatternRules { get; private set; }

		/// <summary>
		/// The legacy custom passcode tokens of this page.
		/// </summary>
		/// <remarks>This property is always set to String.Empty.</remarks>
		public string CustomPasscodeTokens { get; private set; }

		/// <summary>
		/// The passcode tokens of this page.
		/// </summary>
		public string PasscodeTokens { get; private set; }

		///<summary>
		/// The parser timeout of this page.
		///</summary>
		public int ParserTimeout { get; private set; }
		#endregion Properties

		#region Public methods
		/// <summary>
		/// Constructs a WebPage object just by retrieving information about it
		/// from a VALTETIA service, without examining the page.
		/// </summary>
		/// <param name="pageUrl">The URL of the page in text format</param>
		public WebPage(string pageUrl)
		{
			InitPageWithUrl(pageUrl);
		}

		/// <summary>
		/// Refreshes the data used in every browser tab by
		/// getting URL rules from the VALTETIA service.
		/// </summary>
		public void RefreshData()
		{
			InitPageWithUrl(Url);
		}
		#endregion Public methods

		#region

		/// <summary>
		/// Initializes the Status of the Page according to the specified URL
		/// </summary>
		/// <param name="pageUrl">The URI of the page, or the URL in text format</param>
		private void InitPageWithUrl(string pageUrl)
		{
			// Status stays Offline when the service returns null. Range, pattern, timeout and
			// default-country values then keep whatever an earlier call set.
			Status = MarkingStatus.Offline;
			Url = pageUrl;
			UrlDataResponse urlData = Proxy.UrlData(Url);

			// These are cleared before the response is read, so a null response leaves them empty
			// rather than carrying over earlier values.
			IsoCode = CustomPasscodeTokens = String.Empty;
			PasscodeTokens = String.Empty;
			if (urlData != null)
			{
				// Upper case, as the toolbar's flag images and country names are keyed ("FR").
				IsoCode = (urlData.CountryCode ?? String.Empty).ToUpperInvariant();
				RangeRules = urlData.Ranges;
				PatternRules = urlData.Patterns;
				CustomPasscodeTokens = String.Empty;
				PasscodeTokens = urlData.PasscodeTokens;
				ParserTimeout = urlData.ParserTimeout;

				// The default country rule is replaced only when a country code arrives.
				if (!String.IsNullOrEmpty(IsoCode))
				{
					// Get default country rule
					string callingCode = String.Empty;
					// Only two-letter codes known to CountryNames get a calling code. Any other
					// code gives a rule with an empty calling code.
					if (IsoCode.Length == 2 && CountryNames.Instance.IsoToName(IsoCode) != null)
					{
						short codeShort = IsoUtilities.IsoToCallingCode(IsoCode);
						// A calling code of zero or below also becomes empty.
						callingCode = codeShort > 0 ? codeShort.ToString() : String.Empty;
					}
					DefaultCountryRule = new CountryRule(callingCode);
				}

				// With only custom rules in use and no ranges or patterns for this page, there is
				// nothing to match. The page is ignored before its Blocked flag is read. Both
				// lists must be non-null here.
				if (ApplicationData.UseOnlyCustomRulesForMatching &&
					urlData.Ranges.Count == 0 && urlData.Patterns.Count == 0)
				{
					Status = MarkingStatus.Ignored;
					return;
				}

				Status = urlData.Blocked ? MarkingStatus.Blocked : MarkingStatus.Success;
			}
		}
		#endregion
	}
}
