/*
 * Extension helpers that find the Outlook appointment the user is working with, from an explorer
 * selection, an open inspector window or a ribbon control's context. Each overload returns null
 * instead of throwing when no appointment is found, so callers must check the result.
 * GetCurrentlyActiveAppointmentItem gets the application's active inspector and passes it to the
 * Inspector overload.
 */
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;

namespace VALTETIA.OutlookAddinCommon.Extensions
{
    internal static class AppointmentItemExtractor
    {

        /// <summary>
        /// Gets a newActiveItem from explorer 
        /// </summary>
        internal static AppointmentItem GetAppointmentItem(this Explorer explorer)
        {
            AppointmentItem activeItem = null;

            // Outlook collections are 1-based, so Selection[1] is the first selected item. Only
            // that item is checked: if it is not an appointment, the result is null even when
            // later selected items are appointments.
            if (explorer != null
                && explorer.Selection != null
                && explorer.Selection.Count > 0
                && explorer.Selection[1] != null
                && (explorer.Selection[1]) is AppointmentItem)
            {
                activeItem = ((explorer.Selection[1]) as AppointmentItem);
            }

            return activeItem;
        }


        internal static AppointmentItem GetCurrentlyActiveAppointmentItem(this OutlookAddinCommon outlookAddinCommon)
        {
            AppointmentItem currentlySelectedAppointmentItem = null;

            // ActiveInspector returns null when no item window is open, for example while the user
            // is only browsing in the explorer, and this method then returns null.
            Inspector anInspector = outlookAddinCommon.Application.ActiveInspector();

            if (anInspector != null)
            {
                currentlySelectedAppointmentItem = GetAppointmentItem(anInspector);
            }

            return currentlySelectedAppointmentItem;
        }


        /// <summary>
        /// Dig out newActiveItem from newActiveInspector
        /// </summary>
        internal static AppointmentItem GetAppointmentItem(this Inspector inspector)
        {
            AppointmentItem activeItem = null;

            // An inspector showing a mail or contact has a CurrentItem that fails the type test,
            // so the result is null.
            if (inspector != null
                && inspector.CurrentItem != null
                && inspector.CurrentItem is AppointmentItem)
            {
                activeItem = inspector.CurrentItem as AppointmentItem;
            }

            return activeItem;
        }

        /// <summary>
        /// Gets a newActiveItem from an IRibbonControl
        /// </summary>
        internal static AppointmentItem GetAppointmentItem(this IRibbonControl ribbonControl)
        {
            // The inspector context is tried first and an explorer selection second. Any other
            // context, or an empty selection, leaves the result null.
            AppointmentItem activeItem = null;

            //This will normally be called when the context is an inspector
            if (ribbonControl != null
                && ribbonControl.Context != null
                && ribbonControl.Context as Inspector != null
                && ((Inspector)ribbonControl.Context).CurrentItem != null
                && ((Inspector)ribbonControl.Context).CurrentItem as AppointmentItem != null)
            {
                activeItem = (ribbonControl.Context as Inspector).CurrentItem as AppointmentItem;
            }
                //This gets called when the item is selected on the newActiveExplorer
            else if (ribbonControl != null
                    && ribbonControl.Context != null
                    && ribbonControl.Context as Selection != null
                    && ribbonControl.Context as Selection != null
                    && (ribbonControl.Context as Selection).Count > 0
                    && (ribbonControl.Context as Selection)[1] as AppointmentItem != null)
            {
                activeItem = (ribbonControl.Context as Selection)[1] as AppointmentItem;
            }

            return activeItem;
        }



    }
}
