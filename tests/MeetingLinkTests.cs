/*
 * Tests the link between Outlook appointments and Blizz meetings, through the add-in's Connect
 * entry point and through MeetingItem directly. Each test instance creates a fresh meeting with
 * the scheduler and an appointment whose join-online-url property holds the meeting's address. The
 * tests cover copying saved changes to the meeting, skipping unlinked appointments and
 * occurrences, a save with no change, and a save after the meeting was deleted. In that last case
 * DialogAnswer answers the message box.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Blizz;
using ElsaRa.Interops;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

public sealed class MeetingLinkTests
{
    readonly Outlook.Application application = new Outlook.Application();

    readonly MeetingScheduler scheduler = new MeetingScheduler(new ComApplicationLocator());

    readonly IBlizzScheduledMeeting2 meeting;

    readonly Outlook.AppointmentItem appointment;

    readonly AppointmentUserProperties properties;

    /// <summary>
    /// Makes a Blizz meeting and an appointment linked with it, as the add-in that creates meetings leaves them.
    /// </summary>
    public MeetingLinkTests()
    {
        this.meeting = this.scheduler.CreateMeeting();
        this.appointment = new Outlook.AppointmentItem { Subject = this.meeting.Subject, StartUTC = this.meeting.StartTimeUtc, EndUTC = this.meeting.EndTimeUtc };
        this.properties = new AppointmentUserProperties(this.appointment);
        this.properties.SetJoinOnlineUrl(this.meeting.Address.Value);
    }

    [Fact]
    public void TheAddInLinksAnOpenedAppointmentAndCopiesItsChangesToTheMeeting()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
        // The culture is en-US during OnConnection because Connect reads CurrentUICulture there to
        // pick its texts. It is restored right after so later code keeps the caller's culture.
        Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        Array custom = new object[0];
        IDTExtensibility2 addIn = new ElsaRa.Connect();
        addIn.OnConnection(this.application, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);
        Thread.CurrentThread.CurrentUICulture = culture;
        // Adding the inspector raises NewInspector, which registers the appointment because it
        // carries the join-online-url property.
        this.application.Inspectors.Add(this.appointment);

        this.appointment.Subject = "Blizz meeting: Weekly review";
        this.appointment.StartUTC = new DateTime(2026, 12, 14, 9, 0, 0);
        this.appointment.EndUTC = new DateTime(2026, 12, 14, 10, 0, 0);
        this.appointment.IsRecurring = true;
        this.appointment.Save();

        Assert.True(this.appointment.Saved);
        // The expected subject is the appointment's subject without the "Blizz meeting: " text
        // that comes before %s in the default-subject resource, so "Blizz meeting: Weekly review"
        // gives "Weekly review".
        Assert.Equal("Weekly review", this.meeting.Subject);
        Assert.Equal(this.appointment.StartUTC, this.meeting.StartTimeUtc);
        Assert.Equal(this.appointment.EndUTC, this.meeting.EndTimeUtc);
        // The appointment was made recurring above, and that is expected to mark the meeting for
        // reuse.
        Assert.True(this.meeting.SaveForReUse);
        Assert.Equal(this.appointment.Subject, this.properties.GetDescription());
        Assert.Equal(this.appointment.EndUTC, this.properties.GetEndTime());

        this.appointment.Subject = string.Empty;
        this.appointment.Save();
        // An empty appointment subject is expected to give the meeting the default subject "Blizz
        // Meeting".
        Assert.Equal("Blizz Meeting", this.meeting.Subject);
    }

    [Fact]
    public void AppointmentsThatAreNotLinkedOrAreOccurrencesAreNotRegistered()
    {
        Array custom = new object[0];
        new ElsaRa.Connect().OnConnection(this.application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
        Outlook.AppointmentItem unlinked = new Outlook.AppointmentItem();
        this.application.Inspectors.Add(unlinked);
        // The appointment is marked as an occurrence before Register, and the last assertion
        // expects Register to skip it.
        this.appointment.RecurrenceState = Outlook.OlRecurrenceState.olApptOccurrence;
        MeetingItem.Register(this.appointment, this.scheduler);

        Assert.Null(MeetingItem.Find(unlinked));
        // Opening an unlinked appointment must not add the link property to it.
        Assert.Null(unlinked.UserProperties.Find(AppointmentUserProperties.CustomerPropJoinOnlineUrl));
        Assert.Null(MeetingItem.Find(this.appointment));
    }

    [Fact]
    public void AnUnchangedSaveCommitsNothing()
    {
        MeetingItem.Register(this.appointment, this.scheduler);

        this.appointment.Save();

        Assert.True(this.appointment.Saved);
        // After an unchanged save the description stays empty, which shows nothing was copied to
        // the meeting.
        Assert.Equal(string.Empty, this.properties.GetDescription());
    }

    [Theory]
    [InlineData(DialogResult.Yes)]
    [InlineData(DialogResult.No)]
    public void WhenTheMeetingIsGoneTheSaveIsCancelledAndTheAnswerDecidesTheAppointment(DialogResult answer)
    {
        MeetingItem.Register(this.appointment, this.scheduler);
        MeetingItem item = MeetingItem.Find(this.appointment);
        // Deleting the meeting here makes FindMeeting return null, so the next save hits a missing
        // meeting.
        MeetingScheduler.DeleteMeeting(item);
        Assert.Null(this.scheduler.FindMeeting(this.properties));

        this.appointment.Subject = "Weekly review";
        // This must come before Save, because Save blocks while the box shows, and the helper
        // records this thread's id.
        DialogAnswer.ClickWhenShown(answer);
        this.appointment.Save();

        Assert.False(this.appointment.Saved);
        Assert.Equal(answer == DialogResult.Yes, this.appointment.Deleted);
        // Yes is expected to delete the appointment and drop its registration. No keeps the same
        // MeetingItem registered.
        Assert.Equal(answer == DialogResult.Yes ? null : item, MeetingItem.Find(this.appointment));
    }
}
