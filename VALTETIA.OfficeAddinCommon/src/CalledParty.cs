/*
 * Models a called party as a display name and a list of contact numbers. The constructor replaces
 * a null or empty name with a localized default label, so Name always holds text afterwards. Both
 * AddNumber overloads wrap their input in a ContactNumber and append it to Contacts, silently
 * skipping empty input. DisplayName, which ToString also returns, shortens long names for display.
 */
using System.Collections.Generic;

namespace VALTETIA.OfficeAddinCommon
{
    [System.Serializable]
    public class CalledParty
    {
        private const int MaxNameDisplay = 30;

        private string Name { get; set; }

        public string DisplayName
        {
            get
            {
                var displayName = Name;
                // Example: a 35-character name becomes its first 30 characters plus "...", giving
                // 33 characters; names of 30 or fewer characters are returned unchanged.
                if (!string.IsNullOrEmpty(Name) && Name.Length > MaxNameDisplay)
                {
                    displayName = $"{Name.Remove(MaxNameDisplay)}...";
                }
                return displayName;
            }
        }

        public List<ContactNumber> Contacts { get; private set; }

        public CalledParty(string name)
        {
            Name = string.IsNullOrEmpty(name) ? Languages.Properties.Resources.lblCalledParty : name;
            Contacts = new List<ContactNumber>();
        }

        /// <summary>
        /// Passes an empty name, so the party ends up with the localized default label.
        /// </summary>
        public CalledParty() : this(string.Empty) {}

        public void AddNumber(string label, string number, bool hidePasscodeForDisplay)
        {
            // Adds an entry only when both label and number are non-empty; otherwise the call does
            // nothing.
            if (!(string.IsNullOrEmpty(label) || string.IsNullOrEmpty(number)))
            {
                Contacts.Add(new ContactNumber(label, number, hidePasscodeForDisplay));
            }
        }

        public void AddNumber(string number, bool hidePasscodeForDisplay)
        {
            if (!string.IsNullOrEmpty(number))
            {
                Contacts.Add(new ContactNumber(number, hidePasscodeForDisplay));
            }
        }
        
        public override string ToString() => DisplayName;
    }
}
