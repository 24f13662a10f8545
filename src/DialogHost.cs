/*
 * Shows modal forms owned by the process's main window. It locks one shared NativeWindow, attaches
 * it to that window's handle for the call, and always releases it afterwards.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

internal static class DialogHost
{
    private static readonly NativeWindow ownerWindow = new NativeWindow();

    public static DialogResult ShowDialogSafely(Form form)
    {
        DialogResult result;

        lock (ownerWindow)
        {
            try
            {
                ownerWindow.AssignHandle(Process.GetCurrentProcess().MainWindowHandle);
                result = form.ShowDialog(ownerWindow);
            }
            catch (Exception ex)
            {
                // If attaching or the owned show throws, the form is shown without an owner and
                // the error is logged.
                result = form.ShowDialog();
                DiagnosticLog.WriteError("", ex);
            }
            finally
            {
                ownerWindow.ReleaseHandle();
            }
        }

        return result;
    }

    public static DialogResult ShowMessage(string text, MessageBoxButtons buttons)
    {
        return MessageBox.Show(text, LocalizedText.GetText(""), buttons);
    }
}
