using System.Collections;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Provides the comparer function for Collection Sort() method
    /// </summary>
    public class ReminderListItemComparer : IComparer
    {
        /// <summary>
        /// Construction
        /// </summary>
        public ReminderListItemComparer()
        {
        }

        /// <summary>
        /// provides comparision logic
        /// </summary>
        /// <param name="x">first object to compare</param>
        /// <param name="y">second object to compare</param>
        /// <returns>sort order</returns>
        public int Compare(object x, object y)
        {
            // Arguments are swapped so later Due dates sort first: 10:00 comes before 09:00.
            // Objects other than ReminderListItem throw on the cast.
            return System.DateTime.Compare(((ReminderListItem)y).Due, ((ReminderListItem)x).Due);
        }
    }
}
