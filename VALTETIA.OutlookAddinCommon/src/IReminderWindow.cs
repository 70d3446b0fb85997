/*
 * Contract for a reminder window that refreshes from Outlook's reminders, closes on request and
 * exposes a settable close handler.
 */
using Microsoft.Office.Interop.Outlook;

namespace VALTETIA.OutlookAddinCommon
{
	public interface IReminderWindow
	{
		void UpdateReminderWindow(Reminders reminderCollection, ReminderCollectionChangeType changeType = ReminderCollectionChangeType.None);

		Utility.FormCloseEventHandler CloseHandler { get; set; }

		void CloseForm();
	}
}
