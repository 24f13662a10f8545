using Microsoft.Office.Interop.Outlook;

internal sealed partial class ReminderWatcher
{
    private Reminders reminders;

    /// <summary>
    /// Subscribes to the reminders' ReminderFire event, keeping the reminders referenced so that it stays raised.
    /// </summary>
    private void SubscribeToReminders()
    {
        reminders = application.Reminders;
        reminders.ReminderFire += OnReminderFire;
    }
}
