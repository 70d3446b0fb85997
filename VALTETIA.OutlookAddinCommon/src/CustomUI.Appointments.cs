using Microsoft.Office.Interop.Outlook;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Appointments open in item windows: each is held, so its change events keep coming, and
    /// watched, so the ribbon is refreshed when its location is cleared.
    /// </summary>
    public partial class CustomUI
    {
        private void CreateNewAppointment(AppointmentItem appointmentItem)
        {
            if (appointmentItem != null && !this.appointmentItems.Contains(appointmentItem))
            {
                this.appointmentItems.Add(appointmentItem);
                appointmentItem.PropertyChange += this.AppointmentItemPropertyChange;
            }
        }

        private void Clean(AppointmentItem appointmentItem)
        {
            if (appointmentItem != null && this.appointmentItems.Remove(appointmentItem))
            {
                appointmentItem.PropertyChange -= this.AppointmentItemPropertyChange;
            }
        }
    }
}
