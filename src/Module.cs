/*
 * Links Outlook appointments to scheduled meetings. AppointmentUserProperties stores a meeting's
 * join URL, description, start, stop and join-before-host flag as custom user properties on one
 * appointment. MeetingScheduler creates meetings through the account from its locator, and finds
 * the meeting whose address equals an appointment's stored join URL. Its static methods commit or
 * delete meetings wrapped in a MeetingItem.
 */
using System;
using Microsoft.Office.Interop.Outlook;

internal sealed class AppointmentUserProperties
{
    /// <summary>
    /// These strings are the keys the values are stored under, so renaming one leaves values saved
    /// under the old name unreachable through this class.
    /// </summary>
    private const string CustomerPropDescription = "Blizz Description";
    public const string CustomerPropJoinOnlineUrl = "Blizz Join Online Url";
    private const string CustomerPropStart = "Blizz Start";
    private const string CustomerPropStop = "Blizz Stop";
    private const string CustomerPropJoinBeforeHost = "Blizz Enable attendees to join before host";

    public readonly AppointmentItem Appointment;

    public AppointmentUserProperties(AppointmentItem appt)
    {
        this.Appointment = appt;

        // Pre-create custom property if not exists.
        if(Appointment.UserProperties.Find(CustomerPropJoinOnlineUrl) == null)
        {
            // Only the join URL property is checked, and all five are added together. An
            // appointment that already has the URL but lacks another property keeps lacking it.
            appt.UserProperties.Add(CustomerPropJoinOnlineUrl, OlUserPropertyType.olText);
            appt.UserProperties.Add(CustomerPropDescription, OlUserPropertyType.olText);
            appt.UserProperties.Add(CustomerPropStart, OlUserPropertyType.olDateTime);
            appt.UserProperties.Add(CustomerPropStop, OlUserPropertyType.olDateTime);
            appt.UserProperties.Add(CustomerPropJoinBeforeHost, OlUserPropertyType.olYesNo);
        }
    }

    /// <summary>
    /// A missing property makes the write a silent no-op, so setters have no effect on an
    /// appointment without that property.
    /// </summary>
    private void SetAppointmentProperty(string propertyName, object value)
    {
        if (Appointment.UserProperties.Find(propertyName) != null)
        {
            Appointment.UserProperties[propertyName].Value = value;
        }
    }

    /// <summary>
    /// Returns null for a missing property instead of throwing, and the typed getters below cast
    /// this result.
    /// </summary>
    private object GetAppointmentProperty(string propertyName)
    {
        if (Appointment.UserProperties.Find(propertyName) == null)
        {
            return null;
        }

        return Appointment.UserProperties[propertyName].Value;
    }

    public string GetJoinOnlineUrl()
    {
        return (string)GetAppointmentProperty(CustomerPropJoinOnlineUrl);
    }

    public void SetJoinOnlineUrl(string joinOnlineUrl)
    {
        SetAppointmentProperty(CustomerPropJoinOnlineUrl, joinOnlineUrl);
    }

    public string GetDescription()
    {
        return (string)GetAppointmentProperty(CustomerPropDescription);
    }

    public void SetDescription(string description)
    {
        SetAppointmentProperty(CustomerPropDescription, description);
    }

    public DateTime GetStartTime()
    {
        // Direct unboxing needs the property to exist and hold a date. A null from a missing
        // property makes this cast throw, and GetJoinBeforeHost depends on the same thing.
        return (DateTime)GetAppointmentProperty(CustomerPropStart);
    }

    public void SetStartTime(DateTime start)
    {
        SetAppointmentProperty(CustomerPropStart, start);
    }

    public DateTime GetEndTime()
    {
        return (DateTime)GetAppointmentProperty(CustomerPropStop);
    }

    public void SetEndTime(DateTime stop)
    {
        SetAppointmentProperty(CustomerPropStop, stop);
    }

    public bool GetJoinBeforeHost()
    {
        return (bool)GetAppointmentProperty(CustomerPropJoinBeforeHost);
    }

    public void SetJoinBeforeHost(bool joinBeforeHost)
    {
        SetAppointmentProperty(CustomerPropJoinBeforeHost, joinBeforeHost);
    }
}

internal sealed class MeetingScheduler
{
    /// <summary>
    /// Both fields come from the same locator: app reaches the application object, and blizzUser
    /// reaches its account.
    /// </summary>
    private readonly ComApplicationLocator app;
    private readonly AccountProvider blizzUser;
    /// <summary>
    /// Replaced on every FindMeeting call, so each search sees the account's current meeting list.
    /// </summary>
    private Blizz.IBlizzScheduledMeetingList blizzScheduledMeetingList;

    public MeetingScheduler(ComApplicationLocator blizzApp)
    {
        this.blizzUser = new AccountProvider(blizzApp);
        this.app = blizzApp;
    }

    public Blizz.IBlizzScheduledMeeting2 CreateMeeting()
    {
        // Create local scheduled meeting
        DiagnosticLog.Write("Creating BlizzScheduledMeeting ...");

        // The meeting gets a fixed default subject and is committed before it is returned, so
        // callers receive a meeting that is already stored.
        Blizz.IBlizzScheduledMeeting2 meeting = blizzUser.GetAccount().CreateScheduledMeeting();

        meeting.Subject = "My new Blizz meeting";

        // Commit locally
        meeting.Commit();

        return meeting;
    }

    public Blizz.IBlizzScheduledMeeting2 FindMeeting(AppointmentUserProperties appt)
    {
        CreateBlizzScheduledMeetingList();

        // Linear scan that returns the first meeting whose address equals the appointment's join
        // URL, or null if none matches. The stored URL must be non-null, since Equals is called on
        // it.
        foreach(Blizz.IBlizzScheduledMeeting2 currentMeeting in blizzScheduledMeetingList)
        {
            if (appt.GetJoinOnlineUrl().Equals(currentMeeting.Address.Value))
            {
                return currentMeeting;
            }
        }

        return null;
    }

    public bool IsAccountConnected()
    {
        // Requests the account without signing in and with no parent window, then discards it. Any
        // exception at all is read as not connected.
        try
        {
            ((Blizz.IBlizzApplication2)this.app.GetApplication()).GetAccount(
                false, // Don't automatically sign in to Blizz.
                0); // No window to act as parent.

            return true;
        }
        catch
        {
            return false;
        }
    }

    public string GetText(Blizz.BlizzTextResourceID id)
    {
        return this.app.GetApplication().GetTextResource(id);
    }

    private void CreateBlizzScheduledMeetingList()
    {
        blizzScheduledMeetingList = blizzUser.GetAccount().CreateScheduledMeetingList();
    }

    public static void CommitMeeting(MeetingItem meetingInfo)
    {
        // Item data is copied into the meeting before Commit, and the snapshot is saved only once
        // Commit returns. A failed commit therefore leaves no snapshot and no log line.
        meetingInfo.CopyFromItem();

        // Commit properties
        meetingInfo.GetMeeting().Commit();

        meetingInfo.SaveSnapshot();

        DiagnosticLog.Write("Updated successfully.");
    }

    /// <summary>
    /// Only a non-null, attached meeting is deleted and released; in every other case the call does
    /// nothing and logs nothing.
    /// </summary>
    public static void DeleteMeeting(MeetingItem meetingInfo)
    {
        // Delete it
        if (meetingInfo != null 
            && meetingInfo.GetMeeting() != null 
            && meetingInfo.GetMeeting().IsAttached)
        {
            meetingInfo.GetMeeting().Delete();

            meetingInfo.ReleaseObject();
            DiagnosticLog.Write("Removed successfully.");
        }
    }
}
