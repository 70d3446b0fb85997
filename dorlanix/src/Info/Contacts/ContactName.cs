using System;
using System.Collections.Generic;

namespace dorlanix.Info.Contacts
{
    /// <summary>
    /// When using LDAP to retrieve contact names, we usually get the names in one large string that needs to be parsed 
    /// into its sub-components such as First and Last name. The following class takes a string containing names and 
    /// automatically parses and assigns the data into its sub-components making it much easier to use in sorting, etc.
    /// </summary>
    public class ContactName
    {
        //////////////////////////////////////////////////////////////////////////
        // Private attributes section
        //////////////////////////////////////////////////////////////////////////
        private readonly string first = "";
        private readonly string last = "";
        private readonly string middle = "";
        private readonly string middleinitials = "";
        private readonly string nickname = "";
        private string full = "";

        /// <summary>
        /// ContactName Constructor - This constructor will automatically parse the name that is passed as a parameter 
        /// and extract individual Names with the sub-class.
        /// </summary>
        /// <param name="full">The Contact Name.</param>
        public ContactName(string full)
        {

            // Sanity check,
            full = full.Trim();
            // The field keeps the whole trimmed input, because the parsing below only cuts down
            // the parameter, which hides this field. A null name throws at the Trim above.
            this.full = full;

            // Is this contact name in Lastname, Firstname [Middle] Format,
            int split = full.IndexOf(",");
            // A comma means "Last, First [Middle] [(Nick)]". For "Clark, Joe Are (Bob)" this gives
            // Last "Clark", First "Joe", Middle "Are", MiddleInitials "A" and NickName "Bob".
            if( split > -1 )
            {
                // Assign the last name,
                last = full.Remove(split);

                // Strip off the last name part,
                full = full.Substring(split);

                // Strip off the , if any remaining, and any blanks.
                full = full.Trim(new[] { ',' });
                // Trimming ',' strips only the leading and trailing commas of the remainder, so
                // "Clark,,Joe" still yields "Joe". Commas inside the rest stay in place.
                full = full.Trim();

                // Check for presence of an optional nickname (i.e., bob in "joe clark, are (bob)",
                split = full.LastIndexOf("(");
                // Only the last "(" counts, and a nickname is only looked for in comma form.
                // Without a comma, "(Bob)" ends up as the last name.
                if (split > -1)
                {
                    // This keeps everything from the "(" on. The Trim calls below then strip only
                    // the outer brackets.
                    nickname = full.Remove(0, split);
                    full = full.Substring(0, split);
                    full = full.Trim();

                    nickname = nickname.Trim(new[] { '(' });
                    nickname = nickname.Trim(new[] { ')' });
                }

            }
            else
            {
                // Highly likely, name is in form [First][MI] Last[Nick] Format,
                split = full.LastIndexOf(" ");
                // The last word becomes Last. "Joe A Clark" gives Last "Clark" and leaves "Joe A".
                // A single word has no space, so Last stays empty and the word becomes First.
                if (split > -1)
                {
                    last = full.Remove(0, split + 1);
                    full = full.Substring(0, split + 1);
                    full = full.Trim();
                }
            }

            // If we need to parse and figure out where first name ends, etc.
            split = full.IndexOf(" ");
            if( split < 0 )
            {
                first = full;
                // Substring at Length yields an empty string, so Middle and MiddleInitials are
                // empty when only one word remains.
                full = full.Substring(full.Length);
                full = full.Trim();
            }
            else
            {
                first = full.Remove(split);
                full = full.Substring(split);
                full = full.Trim();
            }

            // Everything after the first name is the middle, so "Joe Ann Marie Clark" gives Middle
            // "Ann Marie".
            middle = full;

            // Only the first character is taken, even when the middle holds several words, so "Ann
            // Marie" gives "A".
            if( middle.Length > 1 )
                middleinitials = middle.Remove(1);
            else
                middleinitials = middle;
        }

        /// <summary>
        /// Property that returns the Full and complete Contact Name.
        /// </summary>
        public string Full
        {
            get { return full; }
        }

        /// <summary>
        /// Property that returns the First part of the Contact Name.
        /// </summary>
        public string First
        {
            get { return first; }
        }

        /// <summary>
        /// Property that returns the Last part of the Contact Name.
        /// </summary>
        public string Last
        {
            get { return last; }
        }

        /// <summary>
        /// Property that returns the Middle Name of the Contact.
        /// </summary>
        public string Middle
        {
            get { return middle; }
        }

        /// <summary>
        /// Property that returns the Middle Initial of the Contact.
        /// </summary>
        public string MiddleInitials
        {
            get { return middleinitials; }
        }

        /// <summary>
        /// Property that returns the Nickname of the Contact.
        /// </summary>
        public string NickName
        {
            get { return nickname; }
        }
    }
}
