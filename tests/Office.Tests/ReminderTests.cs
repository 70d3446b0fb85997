/*
 * Checks that the add-in's reminder window takes over from Outlook 2010's: three reminders added
 * to the shared host's Outlook are listed, the pre-selected meeting is snoozed, and all are
 * dismissed afterwards.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using VALTETIA.Common;
using VALTETIA.OutlookAddinCommon;
using Xunit;

namespace Office.Tests
{
    public class ReminderTests
    {
        [Fact]
        public void TheReminderWindowListsRemindersLatestFirstAndSnoozesTheChosenOne()
        {
            OutlookHost host = OutlookHost.Running;
            ApplicationData.DisableCCEReminderWindow = false;
            Reminders reminders = host.Outlook.Reminders;
            // All three reminders fell due a minute ago, so each is showing when the window opens.
            DateTime due = DateTime.Now.AddMinutes(-1);
            Reminder report = reminders.Add(new TaskItem { Subject = "Send report", DueDate = DateTime.Today.AddDays(3) }, due);
            Reminder review = reminders.Add(new TaskItem { Subject = "Review plan", DueDate = DateTime.Today.AddDays(1) }, due);
            Reminder meeting = reminders.Add(new AppointmentItem { Subject = "Weekly", Start = DateTime.Now.AddMinutes(30) }, due);
            try
            {
                // Outlook 2010's own window is cancelled; the add-in's window shows instead.
                Assert.False(reminders.ShowReminders());
                ReminderForm window = System.Windows.Forms.Application.OpenForms.OfType<ReminderForm>().Single();
                ListView list = window.Controls.OfType<ListView>().Single();
                // Ordered by what each reminder is for: due in three days, due in one day, then a
                // meeting starting in 30 minutes.
                Assert.Equal(new[] { "Send report", "Review plan", "Weekly" }, list.Items.Cast<ReminderListItem>().Select(i => i.Subject));
                // The meeting is selected even though it is listed last.
                Assert.Same(meeting, ((ReminderListItem)list.SelectedItems[0]).ReminderItem);

                // The meeting starts in 30 minutes; the chosen "5 minutes before start" snoozes it
                // for 25.
                window.Controls.OfType<Button>().Single(b => b.Text == VALTETIA.Languages.Properties.Resources.btSnoozeReminder).PerformClick();

                // The two-minute range allows for the time between the click and this check.
                Assert.InRange(meeting.NextReminderDate, DateTime.Now.AddMinutes(24), DateTime.Now.AddMinutes(26));
                Assert.False(meeting.IsVisible);
                Assert.Equal(new[] { "Send report", "Review plan" }, list.Items.Cast<ReminderListItem>().Select(i => i.Subject));
            }
            finally
            {
                foreach (Reminder reminder in new[] { report, review, meeting })
                {
                    // Every reminder is dismissed so none stays on the host shared by later tests.
                    reminder.Dismiss();
                }
            }
        }
    }
}
