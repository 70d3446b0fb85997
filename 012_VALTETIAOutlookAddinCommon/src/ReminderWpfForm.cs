using System.Windows.Interop;
using Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using Utility;

namespace VALTETIA.OutlookAddinCommon
{
    public class ReminderWpfForm : IReminderWindow
    {
        /// <summary>
        /// Invoked by CloseForm with this wrapper as sender and null event arguments.
        /// </summary>
        public FormCloseEventHandler CloseHandler { get; set; }

        /// <summary>
        /// The Wpf Reminder Window shown by this wrapper.
        /// </summary>
        private ReminderWindow reminderForm;

        /// <summary>
        /// Constructor. Creates a Wpf Window.
        /// </summary>
        /// <param name="addin">Reference to the parent object</param>
        public ReminderWpfForm(OutlookAddinCommon addin)
        {
            // Create the Wpf form.
            reminderForm = new ReminderWindow(addin);
            // Any close of the WPF window runs CloseForm, so CloseHandler fires and later updates
            // see a null form.
            reminderForm.Closed += (s, e) => CloseForm();
        }

        /// <summary>
        /// Updates Reminder Window
        /// </summary>
        /// <param name="reminderCollection">Reminders Collection</param>
        /// <param name="changeType">whether item were added, removed or none (initial instantiation)</param>
        public bool UpdateReminderWindow(Reminders reminderCollection, ReminderCollectionChangeType changeType = ReminderCollectionChangeType.None, bool showReminderWindowOnTop = false)
        {
            // After the window has closed, updates are skipped and the reminder still counts as
            // consumed.
            if (reminderForm != null)
            {
                //Update the form
                reminderForm.UpdateReminderWindow(reminderCollection, changeType, showReminderWindowOnTop);

                //Don't consume the Outlook Reminder if it is being shown by another application.
                if (reminderForm.ReminderTypeNotDefined)
                    return false;
            }
            // True means this add-in consumed the Outlook reminder.
            return true;
        }

        /// <summary>
        /// Close the form
        /// </summary>
        public void CloseForm()
        {
            //Additional Processing for the form.
            if (CloseHandler != null)
                CloseHandler(this, null);

            //Destroy the Form.
            reminderForm = null;
        }
    }
}
