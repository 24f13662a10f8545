/*
 * Tests for a reminder-dialog hook built against an in-process Outlook object model. Each test
 * opens a ReminderWindow with a title, a button caption and the appointment's entry ID, then fires
 * the shared reminder. It waits for the hooks to attach and checks what the join button shows and
 * what a click does. The theory at the end instead searches the desktop with Helper to check which
 * culture's labels are matched.
 */
using System;
using System.Globalization;
using ElsaRa.JoinOnlineButton;
using Microsoft.Office.Interop.Outlook;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ReminderWindowTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with its own application and
    /// appointment.
    /// </summary>
    readonly Application application = new Application();

    readonly AppointmentItem appointment = new AppointmentItem();

    readonly Reminder reminder;

    public ReminderWindowTests()
    {
        // The reminder is registered before the watcher is initialized with en-US labels.
        this.reminder = new Reminder(this.appointment);
        this.application.Reminders.Add(this.reminder);
        new ReminderWatcher(this.application).Initialize(new CultureInfo("en-US"));
    }

    [Fact]
    public void JoinButtonShowsWhileTheReminderIsActiveAndItsClickDismissesTheReminder()
    {
        using (ReminderWindow window = new ReminderWindow("2 Reminders", "Join Online", this.appointment.EntryID))
        {
            this.application.Reminders.Fire(this.reminder);
            Assert.True(window.WaitForHooks(5000));

            window.Activate();
            Assert.True(window.IsButtonVisible());

            window.ClickButton();
            // Clicking while the reminder is active dismisses it and ends the dialog, and the
            // button's own click count stays 0.
            Assert.False(this.reminder.IsVisible);
            Assert.True(window.IsDialogEnded());
            Assert.Equal(0, window.GetButtonClicks());
        }
    }

    [Fact]
    public void OnAnInactiveReminderTheButtonHidesAndItsClickGoesToTheButton()
    {
        using (ReminderWindow window = new ReminderWindow("1 Reminder", "Join Online", this.appointment.EntryID))
        {
            this.application.Reminders.Fire(this.reminder);
            Assert.True(window.WaitForHooks(5000));
            // Dismissing after the hooks attach makes the reminder inactive before the window is
            // activated.
            this.reminder.Dismiss();

            window.Activate();
            Assert.False(window.IsButtonVisible());

            window.ClickButton();
            // The click reaches the button once and the dialog stays open.
            Assert.Equal(1, window.GetButtonClicks());
            Assert.False(window.IsDialogEnded());
        }
    }

    [Fact]
    public void AWindowWhoseTitleDoesNotMatchIsLeftAloneAndTheNextReminderSearchesAgain()
    {
        using (ReminderWindow window = new ReminderWindow("Calendar", "Join Online", this.appointment.EntryID))
        {
            this.application.Reminders.Fire(this.reminder);
            // A "Calendar" title does not match, so no hooks attach within the wait.
            Assert.False(window.WaitForHooks(3000));
        }

        // A later matching window is still hooked on the next fire.
        using (ReminderWindow window = new ReminderWindow("1 Reminder", "Join Online", this.appointment.EntryID))
        {
            this.application.Reminders.Fire(this.reminder);
            Assert.True(window.WaitForHooks(5000));
        }
    }

    [Theory]
    [InlineData("pt-BR", "14.0.0.0", "2 Lembretes", "Participar Online")]
    [InlineData("de-AT", "16.0.0.0", "1 Erinnerung", "Online teilnehmen")]
    [InlineData("ja-JP", "16.0.0.0", "1 Reminder", "Join Online")]
    public void HelperTakesTheLabelsOfTheCultureThenOfItsLanguageThenEnglish(string culture, string outlookVersion, string title, string caption)
    {
        using (ReminderWindow window = new ReminderWindow(title, caption, this.appointment.EntryID))
        {
            Helper helper = new Helper(new CultureInfo(culture), outlookVersion);
            // The callback returns true to keep enumerating and false once IsReminderWindow
            // matches; the matching handle is returned through found.
            IntPtr dialog = Helper.EnumerateChildren(NativeMethods.GetDesktopWindow(), (IntPtr hwnd, out IntPtr found) =>
            {
                found = helper.IsReminderWindow(hwnd) ? hwnd : IntPtr.Zero;
                return found == IntPtr.Zero;
            });

            Assert.NotEqual(IntPtr.Zero, dialog);
            Assert.NotEqual(IntPtr.Zero, helper.FindJoinButton(dialog));
        }
    }
}
