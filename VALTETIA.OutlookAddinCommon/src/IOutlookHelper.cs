/*
 * Defines how a ribbon control's contact card is checked and resolved to an Outlook address entry
 * or its ID.
 */
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;
namespace VALTETIA.OutlookAddinCommon
{
	public interface IOutlookHelper
	{
		bool IsIMsoContactCard(IRibbonControl control);
		AddressEntry GetAddressEntry(IRibbonControl control, OutlookAddinCommon outlookAddinCommo);
		string GetAddressEntryID(IRibbonControl control, OutlookAddinCommon addIn);
	}
}
