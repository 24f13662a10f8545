using Microsoft.Office.Interop.Outlook;

/// <summary>
/// Links the appointment's events with its scheduled meeting.
/// </summary>
sealed partial class MeetingItem
{
    MeetingItem(AppointmentItem item, MeetingScheduler scheduler)
    {
        this.properties = new AppointmentUserProperties(item);
        this.scheduler = scheduler;

        // Both handlers must be removed in RemoveLinkedEvent with these same delegates, or they
        // keep firing after the item leaves the register.
        item.Open += this.OnItemOpen;
        item.Write += this.OnItemWrite;
    }

    /// <summary>
    /// Unhooks the appointment's events and drops it from the register.
    /// </summary>
    void RemoveLinkedEvent()
    {
        this.properties.Appointment.Open -= this.OnItemOpen;
        this.properties.Appointment.Write -= this.OnItemWrite;

        // Uses the same entry id key that Register added.
        registeredItems.Remove(OutlookItemHelper.GetEntryId(this.properties.Appointment));
    }

    /// <summary>
    /// Lets go of the scheduled meeting.
    /// </summary>
    public void ReleaseObject()
    {
        this.meeting = null;
    }
}
