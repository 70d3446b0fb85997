using System.Windows;
using Microsoft.Office.Interop.Outlook;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Reminder window to show thta we have something due for the user that had been snoozed
    /// 
    /// This is a wrapper form for the WPF control, so that a Windows form can call the WPF control
    /// </summary>
    public class ReminderWpfForm : IReminderWindow
    {
        #region Members and Properties

        private ReminderWindow reminderForm;

        /// <summary>
        /// Handler that we can call when we close this form
        /// </summary>
        public Utility.FormCloseEventHandler CloseHandler
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="addin"></param>
        public ReminderWpfForm(OutlookAddinCommon addin)
        {
            reminderForm = new ReminderWindow(addin);
            // Closing the WPF window, whether by the user or otherwise, runs CloseForm so the
            // owner's CloseHandler is told.
            reminderForm.Closed += (s, e) => { CloseForm(); };
        }

        /// <summary>
        /// Update the reminder window
        /// </summary>
        /// <param name="reminderCollection">The Outlook Reminder Collection</param>
        /// <param name="changeType"></param>
        public void UpdateReminderWindow(Reminders reminderCollection, ReminderCollectionChangeType changeType = ReminderCollectionChangeType.None)
        {
            // The window is null after it has closed, so updates are skipped rather than sent to a
            // closed window.
            if (reminderForm != null)
            {
                reminderForm.UpdateReminderWindow(reminderCollection, changeType);
            }
        }

        /// <summary>
        /// Close the reminder form
        /// </summary>
        public void CloseForm()
        {
            // CloseHandler is optional; with none set, closing only clears the window reference.
            if (CloseHandler != null)
                CloseHandler(this, null);

            // Dropping the reference makes later UpdateReminderWindow calls do nothing once the
            // window has closed.
            reminderForm = null;
        }
    }
}
