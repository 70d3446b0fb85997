/*
 * Wraps the reminder form behind IReminderWindow. Updates are forwarded while the form is open;
 * when it closes, CloseHandler is told and the form reference is dropped, after which updates do
 * nothing.
 */
using Microsoft.Office.Interop.Outlook;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Adapter class that wraps the Windows Forms reminder form.
    /// </summary>
    public class ReminderWindowForm : IReminderWindow
    {
        public Utility.FormCloseEventHandler CloseHandler { get; set; }
        private ReminderForm reminderForm;
        public ReminderWindowForm(OutlookAddinCommon addin)
        {
            reminderForm = new ReminderForm(addin);
            reminderForm.FormClosed += (s, e) => { this.CloseForm(); };
        }

        public void UpdateReminderWindow(Reminders reminderCollection, ReminderCollectionChangeType changeType = ReminderCollectionChangeType.None)
        {
            if (reminderForm != null)
            {
                reminderForm.UpdateReminderWindow(reminderCollection, changeType);
            }
        }

        public void CloseForm()
        {
            if(CloseHandler != null)
            {
                // The sender is this adapter and the event arguments are null.
                CloseHandler(this, null);
            }
            reminderForm = null;
        }
    }
}
