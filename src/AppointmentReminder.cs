using Microsoft.Office.Interop.Outlook;

/// <summary>
/// Wraps an Outlook reminder: it is active while the reminder shows, and resetting it dismisses the reminder.
/// </summary>
sealed class AppointmentReminder : IStatusProvider
{
    readonly Reminder reminder;

    public AppointmentReminder(Reminder reminder)
    {
        this.reminder = reminder;
    }

    public bool IsActive()
    {
        // Active means Outlook currently shows the reminder.
        return this.reminder.IsVisible;
    }

    public void Reset()
    {
        // Resetting dismisses the reminder in Outlook.
        this.reminder.Dismiss();
    }
}
