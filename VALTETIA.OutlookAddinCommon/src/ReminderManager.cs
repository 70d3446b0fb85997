using System;
using System.Reflection;
using Galdevia.Collaboration.SystemWrappers;
using log4net;

namespace VALTETIA.OutlookAddinCommon;

/// <summary>
/// Replaces the client's reminder popup with the add-in's own window. The window lives in a static
/// field, so all instances share one.
/// </summary>
public class ReminderManager
{
    /// <summary>
    /// The logging engine
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>Window reminder form</summary>
    private static IReminderWindow reminderWindow;

    private OutlookAddinCommon outlookAddIn;

    private Microsoft.Office.Interop.Outlook.Reminders reminderCollection;

    private static IRegistry registry;

    /// <summary>
    /// Takes over Outlook's reminders: the window follows them as they show, come, change, go and
    /// are snoozed.
    /// </summary>
    public ReminderManager(OutlookAddinCommon addin)
    {
        outlookAddIn = addin;
        reminderCollection = addin.Application.Reminders;
        reminderCollection.BeforeReminderShow += OnBeforeReminderShow;
        reminderCollection.ReminderAdd += OnReminderAdd;
        reminderCollection.ReminderChange += OnReminderChange;
        reminderCollection.ReminderRemove += OnReminderRemove;
        reminderCollection.Snooze += OnReminderSnooze;
    }

    /// <summary>
    /// Created on first use. The setter swaps in another IRegistry for every instance, because the
    /// field is static.
    /// </summary>
    internal static IRegistry Registry
    {
        get
        {
            if (registry == null)
            {
                registry = new RegistryWrap();
            }

            return registry;
        }

        set
        {
            registry = value;
        }
    }

    public IReminderWindow InitializeReminderWindow()
    {
        int officeVersion = outlookAddIn.MajorVersion;

        IReminderWindow newReminderWindow = null;

        try
        {
            // Version 14 and below get the Windows Forms window, 15 and 16 get the WPF window, and
            // any other version gets null.
            if (officeVersion <= 14)
            {
                newReminderWindow = new ReminderWindowForm(outlookAddIn);
            }
            else if (outlookAddIn.MajorVersion == 15 || outlookAddIn.MajorVersion == 16)
            {
                newReminderWindow = CreateWpfReminderWindow();
            }
            else
            {
                newReminderWindow = null;
            }

            // setup reset event handler
            if (newReminderWindow != null)
            {
                // When the window closes, the shared field is cleared so the next reminder builds
                // a new window.
                newReminderWindow.CloseHandler += ResetReminderWindow;
            }
        }
        catch (Exception ex)
        {
            // A construction failure is logged and null is returned. The shared field stays null,
            // so the next reminder tries again.
            logger.Error("Failed to initialize reminder form.", ex);
        }

        return newReminderWindow;
    }

    /// <summary>
    /// Kept apart so that the Windows Forms path never loads the WPF window's types.
    /// </summary>
    private IReminderWindow CreateWpfReminderWindow()
    {
        return new ReminderWpfForm(outlookAddIn);
    }

    public void ResetReminderWindow(object o, EventArgs e)
    {
        reminderWindow = null;
    }

    /// <summary>
    /// Creates <see cref="IReminderWindow"/> and subscribes to the events.
    /// </summary>
    private void SetupReminderForm()
    {
        // An open window is reused; a new one is built only on the first reminder or after a
        // close.
        if (reminderWindow == null)
        {
            reminderWindow = InitializeReminderWindow();
        }
    }

    /// <summary>
    /// Determines from the Registry if the ReminderWindow should be shown.
    /// </summary>
    private static bool ShowOriginalReminderWindow
    {
        get
        {
            // A missing value, an unparsable value or a registry error all leave this false.
            // CreateSubKey also creates the key if it is absent.
            bool show = false;

            try
            {
                using (IRegistryKey userRegistryKey = Registry.CurrentUser.CreateSubKey(Common.ApplicationData.Collaboration.UserRegistry))
                {
                    // set default to false to be safe
                    bool.TryParse((string)userRegistryKey.GetValue("ShowOriginalReminderWindow", bool.FalseString), out show);
                }
            }
            catch
            {
                // this will be false
            }

            return show;
        }
    }

    /// <summary>
    /// Refreshes the reminder window.
    /// </summary>
    /// <param name="changeType">Type of the change.</param>
    private void UpdateReminderWindow(ReminderCollectionChangeType changeType = ReminderCollectionChangeType.None)
    {
        // Change events that arrive while no window exists are ignored.
        if (reminderWindow != null)
        {
            reminderWindow.UpdateReminderWindow(reminderCollection, changeType);
        }
    }

    /// <summary>
    /// Handles the BeforeReminderShow event of the reminderCollection.
    /// </summary>
    /// <param name="cancel">To cancel or not to cancel.</param>
    private void OnBeforeReminderShow(ref bool cancel)
    {
        try
        {
            if (!VALTETIA.Common.ApplicationData.DisableCCEReminderWindow)
            {
                // Setting cancel suppresses the client's own popup.
                cancel = true;
                SetupReminderForm();
                UpdateReminderWindow();
            }
            else
            {
                cancel = false;
            }

            // Checked last so the user setting overrides the choice above and the client popup
            // shows, even when the add-in window was also opened.
            if (ShowOriginalReminderWindow)
            {
                cancel = false;
            }
        }
        catch (Exception ex)
        {
            // Exceptions are swallowed so the handler never throws into the client. cancel keeps
            // whatever value it had reached.
            logger.Error("OnBeforeReminderShow exception.", ex);
        }
    }

    /// <summary>
    /// Handles the ReminderRemove event of the reminderCollection.
    /// </summary>
    private void OnReminderRemove()
    {
        try
        {
            UpdateReminderWindow(ReminderCollectionChangeType.Removed);
        }
        catch (Exception ex)
        {
            logger.Error("OnReminderRemove exception.", ex);
        }
    }

    /// <summary>
    /// Handles the ReminderChange event of the reminderCollection.
    /// </summary>
    /// <param name="reminderObject">The reminder object.</param>
    private void OnReminderChange(Microsoft.Office.Interop.Outlook.Reminder reminderObject)
    {
        try
        {
            UpdateReminderWindow(ReminderCollectionChangeType.Modified);
        }
        catch (Exception ex)
        {
            logger.Error("OnReminderChange exception.", ex);
        }
    }

    /// <summary>
    /// Handles the ReminderAdd event of the reminderCollection.
    /// </summary>
    /// <param name="reminderObject">The reminder object.</param>
    private void OnReminderAdd(Microsoft.Office.Interop.Outlook.Reminder reminderObject)
    {
        try
        {
            UpdateReminderWindow(ReminderCollectionChangeType.Added);
        }
        catch (Exception ex)
        {
            logger.Error("OnReminderAdd exception.", ex);
        }
    }

    /// <summary>
    /// Handles the ReminderSnooze event of the reminderCollection.
    /// </summary>
    /// <param name="ReminderObject">The reminder object.</param>
    private void OnReminderSnooze(Microsoft.Office.Interop.Outlook.Reminder ReminderObject)
    {
        try
        {
            UpdateReminderWindow(ReminderCollectionChangeType.Snoozed);
        }
        catch (Exception ex)
        {
            logger.Error("OnReminderSnooze exception.", ex);
        }
    }
}
