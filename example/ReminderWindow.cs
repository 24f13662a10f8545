/*
 * Builds, from real user32 windows, the reminder dialog the add-in looks for. It has a visible
 * dialog-class window, and a child of class rctrl_renwnd32 whose text is the entry id and whose
 * extra DWORDs at offsets 0 and 4 hold the shown flag 1 and the entry id's length. It also has a
 * button with the join caption. The button's procedure is replaced by a delegate that counts
 * WM_LBUTTONUP messages, so a test can tell whether a click reached the button or was taken by the
 * add-in. WaitForHooks sees the add-in's subclass as the button's procedure changing away from
 * that delegate. Dispose destroys the dialog and, with it, its child windows.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Outlook's side of the reminder window, made in user32: the dialog, its reading pane that names the reminder's item,
/// and its join button, whose own procedure counts the clicks that reach it.
/// </summary>
sealed class ReminderWindow : IDisposable
{
    const uint WsVisible = 0x10000000;

    const int GwlWndProc = -4;

    const uint WmActivate = 6;

    const uint WmLButtonUp = 514;

    delegate IntPtr WindowProc(IntPtr hwnd, uint message, IntPtr wParam, IntPtr lParam);

    readonly IntPtr dialog;

    readonly IntPtr button;

    /// <summary>
    /// The delegate is kept in a field so it is not collected while native code holds its function
    /// pointer. WaitForHooks compares against this same delegate.
    /// </summary>
    readonly WindowProc buttonProc;

    /// <summary>
    /// This counter only grows when WM_LBUTTONUP reaches the counting procedure itself.
    /// </summary>
    int buttonClicks;

    public ReminderWindow(string title, string buttonCaption, string entryId)
    {
        this.dialog = CreateWindowExW(0, "#32770", title, WsVisible, 0, 0, 400, 300, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        IntPtr readingPane = CreateWindowExW(0, "rctrl_renwnd32", entryId, WsVisible, 0, 0, 400, 200, this.dialog, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        // Offsets 0 and 4 are the ones NativeMethods.GetItemShownFlag and GetEntryIdLength read.
        // For an entry id "AB12", they store 1 and 4.
        SetWindowLongPtr(readingPane, 0, (IntPtr)1);
        SetWindowLongPtr(readingPane, 4, (IntPtr)entryId.Length);
        this.button = CreateWindowExW(0, "Button", buttonCaption, WsVisible, 0, 250, 100, 25, this.dialog, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        this.buttonProc = (hwnd, message, wParam, lParam) =>
        {
            // Every message returns zero without default handling, so the button does nothing but
            // count.
            this.buttonClicks += message == WmLButtonUp ? 1 : 0;
            return IntPtr.Zero;
        };
        SetWindowLongPtr(this.button, GwlWndProc, Marshal.GetFunctionPointerForDelegate(this.buttonProc));
    }

    public int GetButtonClicks() { return this.buttonClicks; }

    public bool IsButtonVisible() { return IsWindowVisible(this.button); }

    /// <summary>
    /// The dialog counts as ended once it is hidden, for example by EndDialog.
    /// </summary>
    public bool IsDialogEnded() { return !IsWindowVisible(this.dialog); }

    /// <summary>
    /// SendMessageW is synchronous, so whatever procedure the dialog has runs before this returns.
    /// wParam 1 marks the window as activated.
    /// </summary>
    public void Activate() { SendMessageW(this.dialog, WmActivate, (IntPtr)1, IntPtr.Zero); }

    /// <summary>
    /// The button-up goes straight to the button's current procedure: the add-in's once it has
    /// subclassed the button, otherwise the counter.
    /// </summary>
    public void ClickButton() { SendMessageW(this.button, WmLButtonUp, IntPtr.Zero, IntPtr.Zero); }

    /// <summary>
    /// Waits until the add-in has subclassed the join button, at most the time given.
    /// </summary>
    public bool WaitForHooks(int milliseconds)
    {
        // This is the pointer the constructor installed. The loop waits for the window's procedure
        // to stop matching it.
        IntPtr ownProc = Marshal.GetFunctionPointerForDelegate(this.buttonProc);
        // The procedure is checked every 50 ms. With 200 ms it is checked at 0, 50, 100, 150 and
        // 200, and still matching at 200 returns false. With 0 ms there is one check and no sleep.
        for (int waited = 0; GetWindowLongPtr(this.button, GwlWndProc) == ownProc; waited += 50)
        {
            if (waited >= milliseconds)
            {
                return false;
            }

            Thread.Sleep(50);
        }

        return true;
    }

    public void Dispose() { DestroyWindow(this.dialog); }

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    static extern IntPtr CreateWindowExW(uint exStyle, string className, string windowName, uint style, int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

    /// <summary>
    /// Calls the window-long function of the process's width: a 32-bit user32 has no pointer-sized one.
    /// </summary>
    static IntPtr GetWindowLongPtr(IntPtr hwnd, int index) { return IntPtr.Size == 8 ? GetWindowLongPtrW(hwnd, index) : (IntPtr)GetWindowLongW(hwnd, index); }

    /// <summary>
    /// On 32-bit the value is cast to int, which a 32-bit pointer fits.
    /// </summary>
    static IntPtr SetWindowLongPtr(IntPtr hwnd, int index, IntPtr value) { return IntPtr.Size == 8 ? SetWindowLongPtrW(hwnd, index, value) : (IntPtr)SetWindowLongW(hwnd, index, (int)value); }

    [DllImport("user32.dll")]
    static extern int GetWindowLongW(IntPtr hwnd, int index);

    [DllImport("user32.dll")]
    static extern int SetWindowLongW(IntPtr hwnd, int index, int value);

    [DllImport("user32.dll")]
    static extern IntPtr GetWindowLongPtrW(IntPtr hwnd, int index);

    [DllImport("user32.dll")]
    static extern IntPtr SetWindowLongPtrW(IntPtr hwnd, int index, IntPtr value);

    [DllImport("user32.dll")]
    static extern IntPtr SendMessageW(IntPtr hwnd, uint message, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    static extern bool IsWindowVisible(IntPtr hwnd);

    [DllImport("user32.dll")]
    static extern bool DestroyWindow(IntPtr hwnd);
}
