/*
 * Stores a phone number as a "tel:" URI and builds its display text once, in the constructor.
 * HidePasscodeForDisplay is assigned before DisplayString runs because the formatting reads it.
 * ToString then returns the cached text, so later changes do not affect it.
 */
using VALTETIA.Extensions;

namespace VALTETIA.OfficeAddinCommon
{
    [System.Serializable]
    public class ContactNumber
    {
        private const string UriPhonePrefix = "tel:";

        private string displayString;
        public string Uri { get; private set; }
        
        private bool HidePasscodeForDisplay { get; set; }

        public ContactNumber(string label, string number, bool hidePasscodeForDisplay)
        {
            HidePasscodeForDisplay = hidePasscodeForDisplay;
            Uri = FormatNumber(number);
            displayString = DisplayString(Uri, label);
        }

        public ContactNumber(string number, bool hidePasscodeForDisplay) : this(null, number, hidePasscodeForDisplay) {}

        public override string ToString() => displayString;

        /// <summary>
        /// Example: "123" becomes "tel:123", while "tel:123" is kept as is.
        /// </summary>
        private static string FormatNumber(string number) => number.StartsWith(UriPhonePrefix) ? number : $"{UriPhonePrefix}{number}";

        private string DisplayString(string uri, string label = null)
        {
            var displayString = uri;
            // Uri always carries the prefix at this point, so it is stripped again to show the
            // bare number.
            displayString = displayString.StartsWith(UriPhonePrefix) ? displayString.Substring(UriPhonePrefix.Length) : displayString;
            displayString = ExtensionUtilities.DisplayTelephoneNumber(displayString, HidePasscodeForDisplay);
            if (!string.IsNullOrEmpty(label)) 
            {
                // Applies only with a label: the localized format string receives the label as
                // argument 0 and the formatted number as argument 1.
                displayString = string.Format(Languages.Properties.Resources.contactNumberDisplayFormat, label, displayString);
            }
            return displayString;
        }
    }
}
