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

	/// <summary>
	/// Finds the address entry behind the contact card of the Office 2013+ ribbon: an Outlook card
	/// carries the entry ID, any other card an address the session resolves.
	/// </summary>
	public class OutlookHelper : IOutlookHelper
	{
		public bool IsIMsoContactCard(IRibbonControl control)
		{
			return control != null && control.Context is IMsoContactCard;
		}

		public AddressEntry GetAddressEntry(IRibbonControl control, OutlookAddinCommon outlookAddinCommo)
		{
			IMsoContactCard card = control != null ? control.Context as IMsoContactCard : null;
			if (card == null)
			{
				return null;
			}

			if (card.AddressType == MsoContactCardAddressType.msoContactCardAddressTypeOutlook)
			{
				return outlookAddinCommo.Application.Session.GetAddressEntryFromID(card.Address);
			}

			Recipient recipient = outlookAddinCommo.Application.Session.CreateRecipient(card.Address);
			recipient.Resolve();
			return recipient.AddressEntry;
		}

		public string GetAddressEntryID(IRibbonControl control, OutlookAddinCommon addIn)
		{
			AddressEntry addressEntry = this.GetAddressEntry(control, addIn);
			return addressEntry != null ? addressEntry.ID : null;
		}
	}
}
