/*
 * Finds Outlook's reminder window after a reminder fires, then hooks that window and its reading
 * pane. OnReminderFire keeps at most one background search thread, which polls the desktop's
 * children until the helper recognizes the window. AttachHooks then creates each hook object once.
 * Initialize must run first, because matching uses the helper it creates.
 */
using System;
using System.Globalization;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using ElsaRa.JoinOnlineButton;

internal sealed partial class ReminderWatcher
{
    private Thread searchThread;
    private Application application;
    private Helper helper;
    private RemindersHookScope remindersScope;
    private RemindersHook remindersHook;
    private IntPtr reminderWindow = IntPtr.Zero;
    private IntPtr readingPane = IntPtr.Zero;

    public ReminderWatcher(Application outlookApplication)
    {
        application = outlookApplication;
    }

    public void Initialize(CultureInfo culture)
    {
        helper = new Helper(culture, application.Version);
        SubscribeToReminders();
    }

    private void AttachHooks()
    {
        readingPane = Helper.FindReadingPane(reminderWindow);
        // Without a reading pane no hooks are attached, and the null checks keep each hook from
        // attaching twice.
        if (IntPtr.Zero == readingPane)
        {
            return;
        }

        if (remindersScope == null)
        {
            remindersScope = RemindersHookScope.Attach(application, reminderWindow, readingPane, helper);
        }

        if (remindersHook == null)
        {
            remindersHook = RemindersHook.Attach(application.Reminders, reminderWindow, readingPane, helper);
        }
    }

    private void OnReminderFire(Reminder reminder)
    {
        // A finished search, or one that already found the window, is joined and cleared. A thread
        // still searching is left running, so a second reminder starts no parallel search.
        if (searchThread != null && (IntPtr.Zero != reminderWindow || !searchThread.IsAlive))
        {
            searchThread.Join();
            searchThread = null;
        }

        if (IntPtr.Zero == reminderWindow && searchThread == null)
        {
            ThreadStart search = () =>
            {
                // Up to 10 tries 200 ms apart, so the search gives up after about two seconds.
                for (int attempt = 0; attempt < 10; attempt++)
                {
                    Thread.Sleep(200);
                    reminderWindow = Helper.EnumerateChildren(NativeMethods.GetDesktopWindow(), new NativeMethods.ChildEnumProc(MatchReminderWindow));
                    if (IntPtr.Zero != reminderWindow)
                    {
                        break;
                    }
                }

                if (IntPtr.Zero == reminderWindow)
                {
                    return;
                }

                AttachHooks();
            };

            searchThread = new Thread(search);
            searchThread.Start();
        }
    }

    private bool MatchReminderWindow(IntPtr window, out IntPtr found)
    {
        bool isReminderWindow = helper.IsReminderWindow(window);
        found = isReminderWindow ? window : IntPtr.Zero;
        // Returns false on a match, the usual signal to stop a window enumeration.
        return !isReminderWindow;
    }
}
