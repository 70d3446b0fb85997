/*
 * Splits one display-name string into first, middle, last, nickname and middle-initial parts, all
 * set once in the constructor and empty by default. With a comma, the text before it is the last
 * name, and a trailing parenthesised part becomes the nickname. Without a comma, the last
 * space-separated word is the last name. The remainder is then split at its first space into first
 * name and middle.
 */
using System;
using System.Collections.Generic;

namespace dorlanix.Info
{
    public class ContactName
    {
        private string full = "";
        private string first = "";
        private string last = "";
        private string middle = "";
        private string middleinitials = "";
        private string nickname = "";

        public string Full
        {
            get
            {
                return this.full;
            }
        }

        public string First
        {
            get
            {
                return this.first;
            }
        }

        public string Last
        {
            get
            {
                return this.last;
            }
        }

        public string Middle
        {
            get
            {
                return this.middle;
            }
        }

        public string MiddleInitials
        {
            get
            {
                return this.middleinitials;
            }
        }
        public string NickName
        {
            get
            {
                return this.nickname;
            }
        }

        /// <summary>
        /// A null argument throws on Trim. Example: "Smith, John Paul (Jack)" gives last "Smith",
        /// nickname "Jack", first "John", middle "Paul" and initial "P"; Full keeps the whole
        /// trimmed input.
        /// </summary>
        public ContactName(string full)
        {
            full = full.Trim();
            this.full = full;
            int c = full.IndexOf(",");
            if (c > -1)
            {
                last = full.Remove(c);
                // Only the leading last name is removed, so a part repeated elsewhere in the name
                // is kept there.
                full = full.Remove(0, c);
                full = full.Trim(',');
                full = full.Trim();
                // LastIndexOf picks the final opening bracket, so everything from it on becomes
                // the nickname, and the Trim calls then strip brackets from both ends.
                c = full.LastIndexOf("(");
                if (c > -1)
                {
                    nickname = full.Remove(0, c);
                    full = full.Remove(c);
                    full = full.Trim();
                    nickname = nickname.Trim('(');
                    nickname = nickname.Trim(')');
                }
            }
            else
            {
                // For "John Paul Smith" the last space is at index 9, so last becomes "Smith" and
                // "John Paul" remains. A name with no space leaves last empty and becomes the
                // first name.
                c = full.LastIndexOf(" ");
                if (c > -1)
                {
                    last = full.Remove(0, c + 1);
                    full = full.Remove(c);
                    full = full.Trim();
                }
            }

            c = full.IndexOf(" ");
            if (c < 0)
            {
                first = full;
            }
            else
            {
                first = full.Remove(c);
            }
            // Removing by first's length works because first is always a prefix of full at this
            // point.
            full = full.Remove(0, first.Length);
            full = full.Trim();
            middle = full;
            // Only the first character of the middle part is kept, so "Paul Peter" gives "P"; an
            // empty or one-letter middle is copied unchanged.
            if (middle.Length > 1)
            {
                middleinitials = middle.Remove(1);
            }
            else
            {
                middleinitials = middle;
            }
        }
    }


}
