using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace VALTETIA.OutlookAddinCommon
{
    public class ReminderWindowForm : IReminderWindow
    {
        private ReminderForm reminderForm;

        public Utility.FormCloseEventHandler CloseHandler { get; set; }

        public ReminderWindowForm(OutlookAddinCommon addin)
        {
            reminderForm = new ReminderForm(addin);
            // Closing the window notifies CloseHandler and drops the form. Later updates then do
            // nothing.
            reminderForm.FormClosed += (s, e) => CloseForm();
        }

        public bool UpdateReminderWindow(Microsoft.Office.Interop.Outlook.Reminders reminderCollection, ReminderCollectionChangeType changeType = ReminderCollectionChangeType.None, bool showReminderWindowOnTop = false)
        {
            if (reminderForm != null)
            {
                reminderForm.UpdateReminderWindow(reminderCollection,changeType);
            }
            
            // Reports true even when the form is already closed.
            return true;
        }

        public void CloseForm()
        {
            if (CloseHandler != null)
            {
                CloseHandler(this, null);
            }

            reminderForm = null;
        }
    }
}
