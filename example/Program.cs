// Plays Outlook's part on the stand-ins, and no more: it loads the add-in, fires a reminder and clicks the join button
// of the reminder window, then opens the linked appointment, changes it and saves it, printing what came of each step.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Blizz;
using ElsaRa.Interops;
using Microsoft.Office.Interop.Outlook;

static class Program
{
    static int Main(string[] args)
    {
        // Defaults for every option that is accepted; a null for --meeting-gone means the Blizz
        // meeting is left in place before the save.
        Dictionary<string, string> options = new Dictionary<string, string>
        {
            { "--culture", "en-US" },
            { "--title", "1 Reminder" },
            { "--button", "Join Online" },
            { "--subject", "Weekly review" },
            { "--start", "2026-12-14 09:00" },
            { "--end", "2026-12-14 10:00" },
            { "--meeting-gone", null },
        };

        // Arguments are read in name and value pairs, and a later repeat of a name overwrites the
        // earlier value.
        for (int index = 0; index < args.Length; index += 2)
        {
            // An unknown name, or a known name with no value after it (for example a lone
            // "--title", where index 0 plus 1 equals the length 1), ends the run with exit code 2.
            if (!options.ContainsKey(args[index]) || index + 1 == args.Length)
            {
                Console.Error.WriteLine("Usage: ElsaRa.Example.exe [--culture C] [--title T] [--button B] [--subject S] [--start UTC] [--end UTC] [--meeting-gone Yes|No]");
                return 2;
            }

            options[args[index]] = args[index + 1];
        }

        // Set before the add-in is loaded, so the add-in runs under this UI culture; a name that
        // .NET does not know throws here.
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(options["--culture"]);

        IBlizzScheduledMeeting2 meeting = ((IBlizzApplication2)new BlizzApplication()).GetAccount(true, 0).CreateScheduledMeeting();
        meeting.Subject = "Project kick-off";
        meeting.StartTimeUtc = new DateTime(2026, 12, 14, 8, 0, 0);
        // With the start above, the meeting runs from 08:00 to 08:30 UTC.
        meeting.EndTimeUtc = meeting.StartTimeUtc.AddMinutes(30);
        meeting.Commit();

        Application application = new Application();
        AppointmentItem appointment = new AppointmentItem { Subject = meeting.Subject, StartUTC = meeting.StartTimeUtc, EndUTC = meeting.EndTimeUtc };
        // The appointment is tied to the meeting only through this text property, whose empty
        // starting value is replaced by the meeting's address.
        appointment.UserProperties.Add("Blizz Join Online Url", OlUserPropertyType.olText).Value = meeting.Address.Value;
        Reminder reminder = new Reminder(appointment);
        application.Reminders.Add(reminder);

        Array custom = new object[0];
        IDTExtensibility2 addIn = new ElsaRa.Connect();
        // OnConnection comes before OnStartupComplete, in the order Outlook calls them; the empty
        // array stands in as the custom argument for both.
        addIn.OnConnection(application, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);
        addIn.OnStartupComplete(ref custom);
        Console.WriteLine("Add-in loaded in " + CultureInfo.CurrentUICulture.Name + "; Blizz meeting " + meeting.Address.Value + " linked with the appointment \"" + appointment.Subject + "\"");

        // The window exists before the reminder fires, so it is already there when ReminderFire is
        // raised, and it is disposed when the block ends.
        using (ReminderWindow window = new ReminderWindow(options["--title"], options["--button"], appointment.EntryID))
        {
            application.Reminders.Fire(reminder);
            // Waits at most 3000 ms; false is printed as "left alone".
            bool hooked = window.WaitForHooks(3000);
            Console.WriteLine("Reminder fired: the add-in " + (hooked ? "hooked" : "left alone") + " the window \"" + options["--title"] + "\"");
            window.Activate();
            Console.WriteLine("Window activated: join button " + (window.IsButtonVisible() ? "shown" : "hidden"));
            window.ClickButton();
            // Firing made the reminder visible, and only Dismiss clears it, so "dismissed" shows
            // that something dismissed the reminder during the click.
            Console.WriteLine("Join button clicked: reminder " + (reminder.IsVisible ? "active" : "dismissed") + ", dialog " + (window.IsDialogEnded() ? "ended" : "open") + ", clicks that reached the button: " + window.GetButtonClicks());
        }

        // Opening the appointment raises NewInspector and then Open before any field is changed.
        application.Inspectors.Add(appointment);
        appointment.Subject = options["--subject"];
        // Parsed with the invariant culture, so "2026-12-14 09:00" reads the same under any
        // --culture; a malformed value throws.
        appointment.StartUTC = DateTime.Parse(options["--start"], CultureInfo.InvariantCulture);
        appointment.EndUTC = DateTime.Parse(options["--end"], CultureInfo.InvariantCulture);

        // Any value, "No" included, deletes the meeting; the value only picks the answer.
        if (options["--meeting-gone"] != null)
        {
            meeting.Delete();
            Console.WriteLine("Blizz meeting deleted before the save; the add-in's question will be answered " + options["--meeting-gone"]);
            // Registered before Save so that the answer is ready for the dialog. Parsing ignores
            // case, so "yes" gives DialogResult.Yes, and a name that is not in the enum throws.
            DialogAnswer.ClickWhenShown((System.Windows.Forms.DialogResult)Enum.Parse(typeof(System.Windows.Forms.DialogResult), options["--meeting-gone"], true));
        }

        appointment.Save();
        Console.WriteLine("Appointment " + (appointment.Saved ? "saved" : "not saved") + ", " + (appointment.Deleted ? "deleted" : "kept"));
        // Times are printed in 24-hour form, for example "2026-12-14 09:00".
        Console.WriteLine("Blizz meeting " + (meeting.IsAttached ? "" : "(gone) ") + "\"" + meeting.Subject + "\", " + meeting.StartTimeUtc.ToString("yyyy-MM-dd HH:mm") + " to " + meeting.EndTimeUtc.ToString("yyyy-MM-dd HH:mm") + " UTC");
        return 0;
    }
}
