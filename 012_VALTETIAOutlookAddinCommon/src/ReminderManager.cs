using System;
using System.Reflection;
using Galdevia.Collaboration.SystemWrappers;
using log4net;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Shows the add-in's own reminder window in place of the built-in one, choosing the window
    /// type from the host major version and rebuilding it after it closes.
    /// </summary>
    public class ReminderManager
    {
        #region Private Members

        private static IReminderWindow reminderWindow;
        private OutlookAddinCommon outlookAddIn;
        private Microsoft.Office.Interop.Outlook.Reminders reminderCollection;
        private static Galdevia.Collaboration.SystemWrappers.IRegistry registry;

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        /// <summary>
        /// Created lazily on first use; setting null makes the next read create a new RegistryWrap.
        /// </summary>
        internal static Galdevia.Collaboration.SystemWrappers.IRegistry Registry
        {
            get
            {
                if (registry == null)
                {
                    registry = new Galdevia.Collaboration.SystemWrappers.RegistryWrap();
                }

                return registry;
            }

            set
            {
                registry = value;
            }
        }

        #region Public Methods

        /// <summary>
        /// Versions up to 14 get the Windows Forms window, 15 and 16 the WPF one, and any later
        /// version gets null. A constructor failure is logged and also yields null. The window is
        /// returned, not stored; SetupReminderForm keeps it in the static field.
        /// </summary>
        public IReminderWindow InitializeReminderWindow()
        {
            int outlookMajorVersion = outlookAddIn.MajorVersion;
            IReminderWindow reminderWindow = null;

            try
            {
                if (outlookMajorVersion <= 14)
                {
                    reminderWindow = new ReminderWindowForm(outlookAddIn);
                }
                else if (outlookAddIn.MajorVersion == 15 || outlookAddIn.MajorVersion == 16)
                {
                    reminderWindow = new ReminderWpfForm(outlookAddIn);
                }
                else
                {
                    reminderWindow = null;
                }

                if (reminderWindow != null)
                {
                    // Closing clears the static field, so the next reminder builds a fresh window.
                    reminderWindow.CloseHandler += ResetReminderWindow;
                }
            }
            catch (Exception ex)
            {
                logger.Error("Failed to initialize reminder form.", ex);
            }

            return reminderWindow;
        }
        public void ResetReminderWindow(object o, EventArgs e)
        {
            reminderWindow = null;
        }
        #endregion

        #region Private Methods

        private void SetupReminderForm()
        {
            if (reminderWindow == null)
            {
                reminderWindow = InitializeReminderWindow();
            }
        }

        /// <summary>
        /// Returns true when no window exists, and false only when the window's own update returns
        /// false.
        /// </summary>
        private Boolean UpdateReminderWindow(ReminderCollectionChangeType changeType = ReminderCollectionChangeType.None, Boolean showReminderWindowOnTop = false)
        {
            if (reminderWindow == null ||
                reminderWindow.UpdateReminderWindow(reminderCollection, changeType, showReminderWindowOnTop))
                return true;
            else
               return false;
        }

        /// <summary>
        /// Any failure, whether a missing value, unparsable text, a non-string value or a registry
        /// error, yields false. CreateSubKey also creates the key if it is absent.
        /// </summary>
        private static Boolean ShowOriginalReminderWindow
        {
            get
            {
                Boolean showOriginal = false;

                try
                {
                    using (IRegistryKey regKey = Registry.CurrentUser.CreateSubKey(Common.ApplicationData.Collaboration.UserRegistry))
                    {
                        Boolean.TryParse((string)regKey.GetValue("ShowOriginalReminderWindow", Boolean.FalseString), out showOriginal);
                    }
                }
                catch
                {

                }

                return showOriginal;
            }
        }

        /// <summary>
        /// Setting cancel to true suppresses the built-in reminder. If an exception is thrown,
        /// cancel keeps whatever value it had reached.
        /// </summary>
        private void OnBeforeReminderShow(ref Boolean cancel)
        {
            try
            {
                // If the VALTETIA Reminder is not disabled, show ours, otherwise show the OL reminder
                cancel = !Common.ApplicationData.DisableCCEReminderWindow;
                Boolean showReminderWindowOnTop = Common.ApplicationData.ShowReminderWindowOnTop;

                if (cancel) // If ours is supposed to be shown, open and update the contents
                {
                    SetupReminderForm();

                    if (!UpdateReminderWindow(ReminderCollectionChangeType.None, showReminderWindowOnTop))
                        cancel = false; // if no reminders open, show the built-in empty reminder
                }

                // Checked last so this registry setting overrides both the disable flag and the
                // update result.
                if (ShowOriginalReminderWindow)
                    cancel = false;
            }
            catch (Exception exception)
            {
                logger.Error("OnBeforeReminderShow exception.", exception);
            }
        }
        /// <summary>
        /// Each handler passes its change type to the window and logs failures so none escape to
        /// the host.
        /// </summary>
        private void OnReminderRemove()
        {
            try
            {
                UpdateReminderWindow(ReminderCollectionChangeType.Removed);
            }
            catch (Exception exception)
            {
                logger.Error("OnReminderRemove exception.", exception);
            }
        }

        private void OnReminderChange(Microsoft.Office.Interop.Outlook.Reminder reminderObject)
        {
            try
            {
                UpdateReminderWindow(ReminderCollectionChangeType.Modified);
            }
            catch (Exception exception)
            {
                logger.Error("OnReminderChange exception.", exception);
            }
        }

        private void OnReminderAdd(Microsoft.Office.Interop.Outlook.Reminder reminderObject)
        {
            try
            {
                UpdateReminderWindow(ReminderCollectionChangeType.Added);
            }
            catch (Exception exception)
            {
                logger.Error("OnReminderAdd exception.", exception);
            }
        }

        private void OnReminderSnooze(Microsoft.Office.Interop.Outlook.Reminder ReminderObject)
        {
            try
            {
                UpdateReminderWindow(ReminderCollectionChangeType.Snoozed);
            }
            catch (Exception exception)
            {
                logger.Error("OnReminderSnooze exception.", exception);
            }
        }
        
        #endregion
    }
}
