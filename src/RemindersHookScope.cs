/*
 * Replaces the window procedure of the reminders window itself and keeps the join button's
 * visibility matched to whether the owner's reminder is active. Attach builds the instance,
 * resolving the button through Helper, and then installs the procedure. The previous procedure
 * handles every message first, and its result is returned unchanged.
 */
using System;

using ElsaRa.JoinOnlineButton;

/// <summary>
/// Subclasses the reminders window and shows a button only while the reminder is active.
/// </summary>
sealed class RemindersHookScope : IDisposable
{
    const int GwlWndProc = -4;

    const uint WmActivate = 6u;

    const uint WmSetCursor = 32u;

    /// <summary>
    /// Held in a field so the delegate stays reachable while native code calls it.
    /// </summary>
    NativeMethods.WindowProc windowProc;

    IntPtr windowHandle;

    readonly Helper helper;

    IntPtr ownerHandle;

    Microsoft.Office.Interop.Outlook.Reminders reminders;

    public bool isEnabled;

    IntPtr previousWindowProc = IntPtr.Zero;

    IntPtr buttonHandle = IntPtr.Zero;

    RemindersHookScope(Microsoft.Office.Interop.Outlook.Application application, IntPtr windowHandle, IntPtr ownerHandle, Helper helper)
    {
        this.reminders = application.Reminders;
        this.windowHandle = windowHandle;
        this.ownerHandle = ownerHandle;
        this.helper = helper;
        this.buttonHandle = this.helper.ResolveJoinButton(windowHandle);
    }

    public static RemindersHookScope Attach(Microsoft.Office.Interop.Outlook.Application application, IntPtr windowHandle, IntPtr ownerHandle, Helper helper)
    {
        RemindersHookScope scope = new RemindersHookScope(application, windowHandle, ownerHandle, helper);
        scope.Subclass();
        return scope;
    }

    void Subclass()
    {
        this.windowProc = new NativeMethods.WindowProc((hWnd, message, wParam, lParam) =>
        {
            // The original procedure runs first, so the visibility update follows the window's own
            // handling of the message.
            IntPtr result = NativeMethods.CallWindowProc(this.previousWindowProc, hWnd, message, wParam, lParam);

            // Only activation and cursor messages refresh the button; nothing changes when no
            // reminder is found or the button handle is zero.
            if (message == WmActivate || message == WmSetCursor)
            {
                AppointmentReminder reminder = Helper.FindReminder(this.reminders, this.ownerHandle);

                if (reminder != null && this.buttonHandle != IntPtr.Zero)
                {
                    Helper.SetWindowVisible(this.buttonHandle, reminder.IsActive());
                }
            }

            return result;
        });

        this.previousWindowProc = NativeMethods.SetWindowProc(this.windowHandle, GwlWndProc, this.windowProc);
    }

    public void Dispose()
    {
    }
}
