/*
 * Starts a background thread that looks for a message box every 100 ms, up to 100 times (about ten
 * seconds), and answers it with the given result. On Win32NT the box is a native window owned by
 * the calling thread, so that thread's id is taken first and the helper enumerates that thread's
 * windows. It then posts WM_COMMAND, with the DialogResult value as the command id, to the first
 * visible dialog-class window. Otherwise it takes the first open WinForms form and clicks, on that
 * form's UI thread, each button whose text equals the answer's name. Call it just before the code
 * that shows the box.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Answers the next message box as a person would: it waits for the box's window and clicks the button of the answer.
/// On Windows the box is a native dialog of the calling thread; on Mono it is a form.
/// </summary>
static class DialogAnswer
{
    const uint WmCommand = 0x111;

    delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

    public static void ClickWhenShown(DialogResult answer)
    {
        // This must run here on the caller's thread, because inside the lambda it would return the
        // helper thread's id. Zero turns the native search off.
        uint boxThread = Environment.OSVersion.Platform == PlatformID.Win32NT ? GetCurrentThreadId() : 0;
        Thread answering = new Thread(() =>
        {
            for (int attempt = 0; attempt < 100; attempt++)
            {
                Thread.Sleep(100);

                if (boxThread != 0)
                {
                    bool answered = false;
                    EnumThreadWindows(boxThread, (hwnd, lParam) =>
                    {
                        // DialogResult values equal the native button ids, so Yes is posted as 6.
                        // Returning false stops the enumeration after the first post.
                        answered = IsMessageBox(hwnd) && PostMessageW(hwnd, WmCommand, (IntPtr)(int)answer, IntPtr.Zero);
                        return !answered;
                    }, IntPtr.Zero);

                    if (answered)
                    {
                        return;
                    }
                }

                // This branch is also reached on Win32NT when no native box was found but a form
                // is open.
                if (Application.OpenForms.Count > 0)
                {
                    Form form = Application.OpenForms[0];
                    form.BeginInvoke((Action)(() =>
                    {
                        foreach (Control control in form.Controls)
                        {
                            if (control is Button button && button.Text == answer.ToString())
                            {
                                button.PerformClick();
                            }
                        }
                    }));
                    // The thread ends after the first form it finds, whether or not a button
                    // matched.
                    return;
                }
            }
        });
        // A background thread does not keep the process alive when no box ever appears.
        answering.IsBackground = true;
        answering.Start();
    }

    /// <summary>
    /// A window counts as a message box when its class name is the dialog class and it is visible.
    /// The 16-character buffer holds the six-character name.
    /// </summary>
    static bool IsMessageBox(IntPtr hwnd)
    {
        StringBuilder name = new StringBuilder(16);
        GetClassNameW(hwnd, name, name.Capacity);
        return name.ToString() == "#32770" && IsWindowVisible(hwnd);
    }

    [DllImport("kernel32.dll")]
    static extern uint GetCurrentThreadId();

    [DllImport("user32.dll")]
    static extern bool EnumThreadWindows(uint threadId, EnumWindowsProc proc, IntPtr lParam);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    static extern int GetClassNameW(IntPtr hwnd, StringBuilder name, int maxCount);

    [DllImport("user32.dll")]
    static extern bool IsWindowVisible(IntPtr hwnd);

    [DllImport("user32.dll")]
    static extern bool PostMessageW(IntPtr hwnd, uint message, IntPtr wParam, IntPtr lParam);
}
