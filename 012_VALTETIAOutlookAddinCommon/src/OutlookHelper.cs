using System;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;

namespace VALTETIA.OutlookAddinCommon
{
	public delegate void EventAction(object obj, EventArgs e);
	
	/// <summary>
	/// None is the first member, so it is the default value.
	/// </summary>
	public enum ReminderCollectionChangeType
	{
		None,
		Added,
		Modified,
		Removed,
		Snoozed
	}

	/// <summary>
	/// None is the first member, so an unset field reads as no action.
	/// </summary>
	public enum ReminderAction
	{
		None,
		CallContact,
		JoinConference,
		HostConference
	}
}
