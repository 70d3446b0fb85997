using System;
using System.Collections.Generic;
using System.Globalization;
using log4net;
using Microsoft.Office.Interop.Outlook;
using VALTETIA.Common;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.Languages.Properties;
using System.Collections;
using Galdevia.Collaboration.CustomMatching;

namespace VALTETIA.OutlookAddinCommon
{
    public static class ContactNormaliser
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// cache of all iso codes and their corresponding culture display names
        /// </summary>
        private static Hashtable cultureIsoCodes;

        #region Constructor

        static ContactNormaliser()
        {
            cultureIsoCodes = new Hashtable();

            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region = new RegionInfo(culture.Name);
                // The key is the region's display name, lower-cased. Country text on a contact
                // therefore matches only when it is spelled as that name.
                string desc = region.DisplayName.ToLower();

                // Several cultures share one region, for example two languages spoken in one
                // country, so only the first culture seen is kept. Hashtable.Add would throw on
                // the duplicate display name.
                if (!cultureIsoCodes.ContainsKey(desc))
                {
                    short isoCode = IsoUtilities.IsoToCallingCode(region.TwoLetterISORegionName.ToLower());

                    // Regions with no known calling code are left out, so their names fall back to
                    // the desktop country code in GetLocale.
                    if (isoCode != -1)
                    {
                        cultureIsoCodes.Add(desc, isoCode);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// the custom matching library uses locales to store information regarding calling codes and exit codes.  a locale 
        /// is a unique number.  ISO to calling codes can be obtained via the IsoUtilities.IsoToCallingCode function.  search
        /// for the given country in the hashtable.  if we dont find the country, we have to return the global country code.
        /// it is import to note that locales are NOT iso codes.
        /// </summary>
        /// <param name="countryName">full country name</param>
        /// <returns>locale information</returns>
        private static string GetLocale(string countryName)
        {
            // This default is used when the country is null, empty or not in the cache. Both sides
            // are lower-cased, so the match ignores case.
            string locale = IsoUtilities.DesktopCountryCode;

            if (!string.IsNullOrEmpty(countryName) && cultureIsoCodes.ContainsKey(countryName.ToLower()))
            {
                // The value stored is the calling code as a short, so the locale string is its
                // decimal text.
                locale = cultureIsoCodes[countryName.ToLower()].ToString();
            }

            return locale;
        }

        #region Normalisation

        /// <summary>
        /// Normalises a Phone Number using the country details from the contact 
        /// </summary>
        /// <param name="number">phone number may be supplied in 'sip:number@domain' format</param>
        /// <param name="country">country</param>
        /// <returns>normalized phone number</returns>
        private static string Normalise(string number, string country)
        {
            string normNum = number;

            if (!string.IsNullOrEmpty(number))
            {
                // set up the matching parameters and set the location to the country from the outlook
                CountryRule countryRule = new CountryRule(GetLocale(country));
                MatchingProperties matchProp = new MatchingProperties(new ContactLocale(countryRule), false, false);
                matchProp[MatchingProperties.ValidationTest.MATCH] = false;

                // MatchedElement requires the telephone number to be in the correct string format.
                string normNumber = number.Trim();

                // "00" and "011" are international exit prefixes, rewritten to "+" so the matcher
                // sees international form. For example, "0044 20 7946" becomes "+44 20 7946" and
                // "011 1 555" becomes "+1 555". Only leading and trailing whitespace is trimmed
                // first, so a number with a leading space still qualifies.
                if (normNumber.StartsWith("00"))
                {
                    normNumber = "+" + normNumber.Remove(0, 2);
                }
                else if (normNumber.StartsWith("011"))
                {
                    normNumber = "+" + normNumber.Remove(0, 3);
                }

                List<MatchedElement> elements = MatchedElement.FindElements(normNumber, matchProp);

                // we should only ever find one result ... Its call element is a tel: URI; the
                // number alone is kept, as the contact number makes the URI from it.
                if (elements.Count == 1)
                {
                    normNum = elements[0].CallElement.Replace("tel:", string.Empty);
                }

                logger.Debug("Normalise(" + number + "," + country + ")=>" + normNum);
            }

            return normNum;
        }

        /// <summary>
        /// the uri handler encodes telephone numbers via a custom encoding method.  the encoding contains the phone number followed
        /// by an extension.  in order to normalise, we must extract the phone number from between the indicators and then normalise
        /// in standard format and present to the user.
        /// </summary>
        /// <param name="phoneNo">the telephone number</param>
        /// <param name="country">country</param>
        /// <returns>phone number with extension</returns>
        private static string FormatPhoneInfo(string phoneNo, string country)
        {
            // Null or empty input yields an empty string, never null.
            string normalisedphoneNo = string.Empty;

            if (!string.IsNullOrEmpty(phoneNo))
            {
                string uriLabel = PhoneUtilities.Hash.ToString();
                string uriLabelFormat = uriLabel + "{0}";

                IPhoneInfo info = PhoneUtilities.GetUriHandlerPhoneInfo(phoneNo);

                // Only the number part is normalised. The extension is reattached unchanged
                // through the shared format.
                if (info != null && !string.IsNullOrEmpty(info.Extension))
                {
                    string tn = global::VALTETIA.Extensions.ExtensionUtilities.DisplayTelephoneNumber(Normalise(info.PhoneNumber, country), false);
                    normalisedphoneNo = string.Format(PhoneUtilities.PhoneNoWithExtensionFormat, tn, info.Extension);
                }
                else if (phoneNo.StartsWith(uriLabel))
                {
                    normalisedphoneNo = global::VALTETIA.Extensions.ExtensionUtilities.DisplayTelephoneNumber(Normalise(phoneNo, country), false);

                    // Normalising can drop the leading label, so it is put back. A number with an
                    // extension, above, is dialled as number and extension, without the label.
                    if (!normalisedphoneNo.StartsWith(uriLabel))
                    {
                        normalisedphoneNo = string.Format(uriLabelFormat, normalisedphoneNo);
                    }
                }
                else
                {
                    normalisedphoneNo = phoneNo;
                }
            }

            return normalisedphoneNo;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// a single contact item may have numerous telephone numbers associated with it.  these numbers need to be
        /// collated into a CalledParty object.  normalisation of the phone numbers should also take place within this function.
        /// </summary>
        /// <param name="contact">contact item</param>
        /// <returns>CalledParty object containing contact information and associated phone numbers</returns>
        public static CalledParty CalledParty(this ContactItem contact)
        {
            // A null contact returns null rather than an empty party.
            CalledParty party = null;

            if (contact != null)
            {
                string name = string.Empty;

                if (!String.IsNullOrEmpty(contact.FullName))
                {
                    name = contact.FullName;
                }

                if (!string.IsNullOrEmpty(contact.CompanyName))
                {
                    // The name is "Full (Company)" when both are set, or the company alone when
                    // there is no full name.
                    string format = string.IsNullOrEmpty(name) ? "{0}" : name + " ({0})";
                    name = string.Format(format, contact.CompanyName);
                }

                if (string.IsNullOrEmpty(name))
                {
                    name = Resources.UnknownContact;
                }

                // order of preference searching for country information: business country, home country, mailing country and then other country
                string allCountry = !string.IsNullOrEmpty(contact.BusinessAddressCountry) ?
                                       contact.BusinessAddressCountry :
                                       (!string.IsNullOrEmpty(contact.HomeAddressCountry) ?
                                       contact.HomeAddressCountry :
                                       !string.IsNullOrEmpty(contact.MailingAddressCountry) ?
                                       contact.MailingAddressCountry :
                                       !string.IsNullOrEmpty(contact.OtherAddressCountry) ?
                                       contact.OtherAddressCountry : string.Empty);

                // Business-type numbers prefer the business country and home-type numbers prefer
                // the home country, each falling back to the general country.
                string businessCountry = !string.IsNullOrEmpty(contact.BusinessAddressCountry) ?
                                         contact.BusinessAddressCountry : allCountry;

                string homeCountry = !string.IsNullOrEmpty(contact.HomeAddressCountry) ?
                                     contact.HomeAddressCountry : allCountry;

                // pass the details to the called party object and then stick that into an array object
                party = new CalledParty(name);

                party.AddNumber(Resources.AssistantTnLabel, FormatPhoneInfo(contact.AssistantTelephoneNumber, businessCountry), false);
                party.AddNumber(Resources.Business2TnLabel, FormatPhoneInfo(contact.Business2TelephoneNumber, businessCountry), false);
                party.AddNumber(Resources.BusinessTnLabel, FormatPhoneInfo(contact.BusinessTelephoneNumber, businessCountry), false);
                party.AddNumber(Resources.CompanyMainTnLabel, FormatPhoneInfo(contact.CompanyMainTelephoneNumber, businessCountry), false);
                party.AddNumber(Resources.Home2TnLabel, FormatPhoneInfo(contact.Home2TelephoneNumber, homeCountry), false);
                party.AddNumber(Resources.HomeTnLabel, FormatPhoneInfo(contact.HomeTelephoneNumber, homeCountry), false);
                party.AddNumber(Resources.MobileTnLabel, FormatPhoneInfo(contact.MobileTelephoneNumber, homeCountry), false);
                party.AddNumber(Resources.CallbackTnLabel, FormatPhoneInfo(contact.CallbackTelephoneNumber, allCountry), false);
                party.AddNumber(Resources.CarTnLabel, FormatPhoneInfo(contact.CarTelephoneNumber, allCountry), false);
                party.AddNumber(Resources.OtherTnLabel, FormatPhoneInfo(contact.OtherTelephoneNumber, allCountry), false);
                party.AddNumber(Resources.PrimaryTnLabel, FormatPhoneInfo(contact.PrimaryTelephoneNumber, allCountry), false);
                party.AddNumber(Resources.RadioTnLabel, FormatPhoneInfo(contact.RadioTelephoneNumber, allCountry), false);
                party.AddNumber(Resources.TTYTDDTnLabel, FormatPhoneInfo(contact.TTYTDDTelephoneNumber, allCountry), false);
            }

            return party;
        }


        /// <summary>
        /// outlook calendar/email addressing is constructed of multiple Within the exchange environment there are two distinct types of accounts internal and external.  Internal are groups
        /// that are defined primarily for mail distribution, external contains a user, smtp and available contact details (business/mobile phone number).
        /// these types of account can be distinguished by their OlExchangeUserType enumeration.
        /// not all users have contacts defined on the collaboration server, so the phone numbers held by the exchange server
        /// are used when no contact is returned.
        /// </summary>
        /// <param name="user">exchange user</param>
        /// <returns>CalledParty</returns>
        public static CalledParty CalledParty(this ExchangeUser user)
        {
            CalledParty party = null;

            try
            {
                if (user != null)
                {
                    // create the called party with the users name
                    party = new CalledParty(user.Name);

                    // Numbers from the collaboration server are looked up by the primary SMTP
                    // address and are added as returned, without normalisation.
                    Galdevia.Collaboration.ApplicationInterface.ContactResponse response = Galdevia.Collaboration.ClientProxy.Proxy.GetContact(user.PrimarySmtpAddress);

                    // An OK response with empty number lists still skips the directory fallback,
                    // leaving the party with a name and no numbers.
                    if (response != null && response.Status == Galdevia.Collaboration.ApplicationInterface.ResponseCode.Success)
                    {
                        logger.InfoFormat("Contact # for {0} - Count: {1}, {2}",
                            user.Name, response.BusinessNumbers.Count, response.MobileNumbers.Count);
                        foreach (string businessNumber in response.BusinessNumbers)
                        {
                            if (!string.IsNullOrEmpty(businessNumber))
                            {
                                party.AddNumber(Resources.BusinessTnLabel, businessNumber, false);
                            }
                        }
                        foreach (string mobileNumber in response.MobileNumbers)
                        {
                            if (!string.IsNullOrEmpty(mobileNumber))
                            {
                                party.AddNumber(Resources.MobileTnLabel, mobileNumber, false);
                            }
                        }
                    }
                    else
                    {
                        // Directory numbers are added without an empty check or normalisation.
                        logger.Info("Using Exchange contact data");
                        party.AddNumber(Resources.BusinessTnLabel, user.BusinessTelephoneNumber, false);
                        party.AddNumber(Resources.MobileTnLabel, user.MobileTelephoneNumber, false);
                    }
                }
            }
            #region Error Conditions
            catch (System.Exception ex)
            {
                logger.Error("Failed to get contact numbers for exchange user", ex);
            }
            #endregion

            return party;
        }

        #endregion
    }
}
