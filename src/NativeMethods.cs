using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Calls the user32 functions that find Outlook's reminder window and subclass it and its join button.
/// </summary>
static class NativeMethods
{
    const string User32 = "user32.dll";

    /// <summary>
    /// GetClassNameW counts the terminating null in this size, so at most 255 characters come back.
    /// </summary>
    const int MaxTextLength = 256;

    /// <summary>
    /// Handles a child window; returns false, with the result set, to stop the enumeration.
    /// </summary>
    public delegate bool ChildEnumProc(IntPtr hwnd, out IntPtr result);

    public delegate IntPtr WindowProc(IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam);

    delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

    public enum ShowWindowCommand
    {
        Hide = 0,
        ShowNormal = 1,
        Restore = 9
    }

    /// <summary>
    /// The class names of the windows that the add-in looks for.
    /// </summary>
    public static class WindowClassNames
    {
        /// <summary>
        /// The reading pane that holds the current item.
        /// </summary>
        public const string ReadingPane = "rctrl_renwnd32";

        /// <summary>
        /// The reminder dialog.
        /// </summary>
        public const string Dialog = "#32770";
    }

    public static string GetClassName(IntPtr hwnd)
    {
        StringBuilder name = new StringBuilder(MaxTextLength);
        GetClassNameW(hwnd, name, name.Capacity);
        return name.ToString();
    }

    public static string GetWindowText(IntPtr hwnd)
    {
        return GetWindowText(hwnd, MaxTextLength);
    }

    public static string GetWindowText(IntPtr hwnd, int maxCount)
    {
        // The extra slot holds the terminating null, so up to maxCount characters come back.
        StringBuilder text = new StringBuilder(maxCount + 1);
        GetWindowTextW(hwnd, text, maxCount + 1);
        return text.ToString();
    }

    /// <summary>
    /// Gets the window's first extra DWORD: 1 when an item is shown.
    /// </summary>
    public static int GetItemShownFlag(IntPtr hwnd)
    {
        return GetWindowLongW(hwnd, 0);
    }

    /// <summary>
    /// Gets the window's second extra DWORD: the length of the text that holds the shown item's EntryID.
    /// </summary>
    public static int GetEntryIdLength(IntPtr hwnd)
    {
        return GetWindowLongW(hwnd, 4);
    }

    /// <summary>
    /// Enumerates the child windows until the delegate returns false, and hands out its result.
    /// </summary>
    public static void EnumAllChildWindow(IntPtr hwnd, ChildEnumProc proc, out IntPtr result)
    {
        IntPtr found = IntPtr.Zero;
        // EnumChildWindows is synchronous, so this lambda only has to live for the call. Each
        // result is written to the captured variable, and returning false stops the walk.
        EnumChildWindows(hwnd, (child, lParam) => proc(child, out found), IntPtr.Zero);
        result = found;
    }

    /// <summary>
    /// Sets the window procedure and returns the previous one.
    /// </summary>
    public static IntPtr SetWindowProc(IntPtr hwnd, int index, WindowProc proc)
    {
        // SetWindowLongPtrW is exported only by 64-bit user32, and SetWindowLongW would cut a
        // 64-bit pointer. The caller must keep proc referenced for as long as it is installed.
        return IntPtr.Size == 8 ? SetWindowLongPtrW(hwnd, index, proc) : SetWindowLongW(hwnd, index, proc);
    }

    [DllImport(User32, CharSet = CharSet.Unicode)]
    static extern int GetClassNameW(IntPtr hwnd, StringBuilder name, int maxCount);

    [DllImport(User32, CharSet = CharSet.Unicode)]
    static extern int GetWindowTextW(IntPtr hwnd, StringBuilder text, int maxCount);

    [DllImport(User32)]
    static extern int GetWindowLongW(IntPtr hwnd, int index);

    [DllImport(User32)]
    static extern IntPtr SetWindowLongW(IntPtr hwnd, int index, WindowProc proc);

    [DllImport(User32)]
    static extern IntPtr SetWindowLongPtrW(IntPtr hwnd, int index, WindowProc proc);

    [DllImport(User32)]
    static extern bool EnumChildWindows(IntPtr hwnd, EnumWindowsProc proc, IntPtr lParam);

    /// <summary>
    /// A previous window procedure must be called through CallWindowProc, not invoked directly.
    /// </summary>
    [DllImport(User32, EntryPoint = "CallWindowProcW")]
    public static extern IntPtr CallWindowProc(IntPtr previous, IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam);

    [DllImport(User32)]
    public static extern bool ShowWindow(IntPtr hwnd, ShowWindowCommand command);

    [DllImport(User32)]
    public static extern bool EndDialog(IntPtr hwnd, IntPtr result);

    [DllImport(User32)]
    public static extern IntPtr GetDesktopWindow();
}
