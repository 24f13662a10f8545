/*
 * Replaces the window procedure of one button in a reminders window so that a left-button release
 * can be handled before the button sees it. Attach is the only way to build an instance: the
 * private constructor locates the button through Helper, and Subclass installs the new procedure,
 * keeping the previous one for forwarding. When the owner's reminder is active, the release resets
 * it, closes the dialog and is not passed on; otherwise every message is forwarded unchanged.
 */
using System;

using ElsaRa.JoinOnlineButton;

/// <summary>
/// Subclasses a button of the reminders window and resets the active reminder when it is clicked.
/// </summary>
sealed class RemindersHook
{
    const int GwlWndProc = -4;

    const uint WmLButtonUp = 514u;

    public bool isActive;

    /// <summary>
    /// Kept in a field so the delegate handed to native code stays reachable for as long as the
    /// button uses it.
    /// </summary>
    NativeMethods.WindowProc windowProc;

    Helper helper;

    IntPtr windowHandle;

    IntPtr ownerHandle;

    Microsoft.Office.Interop.Outlook.Reminders reminders;

    IntPtr previousWindowProc = IntPtr.Zero;

    IntPtr buttonHandle = IntPtr.Zero;

    RemindersHook(Microsoft.Office.Interop.Outlook.Reminders reminders, IntPtr windowHandle, IntPtr ownerHandle, Helper helper)
    {
        this.reminders = reminders;
        this.windowHandle = windowHandle;
        this.ownerHandle = ownerHandle;
        this.helper = helper;
        this.buttonHandle = this.helper.FindJoinButton(this.windowHandle);
    }

    public static RemindersHook Attach(Microsoft.Office.Interop.Outlook.Reminders reminders, IntPtr windowHandle, IntPtr ownerHandle, Helper helper)
    {
        RemindersHook hook = new RemindersHook(reminders, windowHandle, ownerHandle, helper);
        hook.Subclass();
        return hook;
    }

    void Subclass()
    {
        this.windowProc = new NativeMethods.WindowProc(this.WindowProcedure);
        this.previousWindowProc = NativeMethods.SetWindowProc(this.buttonHandle, GwlWndProc, this.windowProc);
    }

    IntPtr WindowProcedure(IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam)
    {
        if (message == WmLButtonUp)
        {
            AppointmentReminder reminder = Helper.FindReminder(this.reminders, this.ownerHandle);

            if (reminder != null && reminder.IsActive())
            {
                this.ResetReminder(reminder);
                NativeMethods.EndDialog(this.windowHandle, IntPtr.Zero);
                return IntPtr.Zero;
            }
        }

        return NativeMethods.CallWindowProc(this.previousWindowProc, hWnd, message, wParam, lParam);
    }

    void ResetReminder(AppointmentReminder reminder)
    {
        reminder.Reset();
    }
}
