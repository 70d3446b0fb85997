using System;
using System.Collections.Generic;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Comparer Class for Reminder List Items
    /// </summary>
    public class ReminderListItemComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ReminderListItemComparer()
        {
        }

        /// <summary>
        /// Compare two reminder list items to see which one is due first
        /// If x is earlier than y return 1, potentially unintuitive, but easier for when we are adding in decending order
        /// </summary>
        /// <param name="x">A date to compare to y</param>
        /// <param name="y">A date to compare to x</param>
        /// <returns></returns>
        public int Compare(object x, object y)
        {
            // Arguments are swapped so a later Due sorts first. For example, x due 10:00 and y due
            // 11:00 gives 1, placing y ahead. Both objects must be ReminderListItem or the cast
            // throws.
            return DateTime.Compare(((ReminderListItem)y).Due, ((ReminderListItem)x).Due);
        }
    }
}
