using System;
using VALTETIA.Languages.Properties;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Collection of snooze enumerations
    /// </summary>
    public class SnoozeElementCollection
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public SnoozeElementCollection()
        {
        }

        /// <summary>
        /// Static array of snooze elements
        /// </summary>
        public static readonly SnoozeElement[] SnoozeElements =
            new[] {
            new SnoozeElement(String.Format(Resources.dueMinutesFormat, 5), new TimeSpan(0, 0, 5, 0)),
            new SnoozeElement(String.Format(Resources.dueMinutesFormat, 10), new TimeSpan(0, 0, 10, 0)),
            new SnoozeElement(String.Format(Resources.dueMinutesFormat, 15), new TimeSpan(0, 0, 15, 0)),
            new SnoozeElement(String.Format(Resources.dueMinutesFormat, 30), new TimeSpan(0, 0, 30, 0)),
            new SnoozeElement(Resources.dueHour, new TimeSpan(0, 1, 0, 0)),
            new SnoozeElement(String.Format(Resources.dueHoursFormat, 2), new TimeSpan(0, 2, 0, 0)),
            new SnoozeElement(String.Format(Resources.dueHoursFormat, 4), new TimeSpan(0, 4, 0, 0)),
            new SnoozeElement(String.Format(Resources.dueHoursFormat, 8), new TimeSpan(0, 8, 0, 0)),
            new SnoozeElement(String.Format(Resources.dueDaysFormat, 0.5), new TimeSpan(0, 12, 0, 0)),
            new SnoozeElement(Resources.dueDay, new TimeSpan(1, 0, 0, 0)),
            new SnoozeElement(String.Format(Resources.dueDaysFormat, 2), new TimeSpan(2, 0, 0, 0)),
            new SnoozeElement(String.Format(Resources.dueDaysFormat, 3), new TimeSpan(3, 0, 0, 0)),
            new SnoozeElement(String.Format(Resources.dueDaysFormat, 4), new TimeSpan(4, 0, 0, 0)),
            new SnoozeElement(Resources.dueWeek, new TimeSpan(7, 0, 0, 0)),
            new SnoozeElement(String.Format(Resources.dueWeeksFormat, 2), new TimeSpan(14, 0, 0, 0))
            };
    }
}
