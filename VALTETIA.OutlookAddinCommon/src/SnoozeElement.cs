/*
 * Pairs a display label with a snooze length; the label is what ToString shows.
 */
using System;

namespace VALTETIA.OutlookAddinCommon
{
    public class SnoozeElement
    {
        public String Display { get; private set; }
        public long SnoozeTime { get; private set; }

        public SnoozeElement(String disp, TimeSpan snoozeTime)
        {
            Display = disp;
            // Rounded to whole minutes, for example 90 seconds gives 2.
            SnoozeTime = Convert.ToInt32(snoozeTime.TotalMinutes);
        }

        public override string ToString()
        {
            return Display;
        }
    }
}
