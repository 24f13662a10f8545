/*
 * Ties an Outlook appointment to a scheduled meeting and keeps the two in step. A static registry
 * keyed by the appointment's entry ID holds one instance per appointment; Register fills it and
 * Find reads it. GetMeeting returns the linked meeting and asks the scheduler to look it up again
 * when it is missing or detached, or when the account is disconnected. CopyFromItem and CopyToItem
 * move subject and times in either direction, SaveSnapshot records the appointment's values in its
 * user properties, and OnItemWrite commits changes when the appointment is saved, cancelling the
 * save on failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Blizz;

/// <summary>
/// This type links an Outlook appointment with its scheduled meeting.
/// </summary>
sealed partial class MeetingItem
{
    /// <summary>
    /// COM error code for an unreachable server; GetMeeting does not log it when the attachment
    /// check fails.
    /// </summary>
    const int RpcServerUnavailable = -2147023174;

    /// <summary>
    /// COM error code treated as a user abort: GetMeeting rethrows it without a retry, and
    /// OnItemWrite logs it as a plain entry and shows no closing message.
    /// </summary>
    const int OperationAborted = -2147467260;

    /// <summary>
    /// Shared by all instances; Register adds an entry ID only once, so a second registration of
    /// the same appointment keeps the first instance.
    /// </summary>
    static readonly Dictionary<string, MeetingItem> registeredItems = new Dictionary<string, MeetingItem>();

    readonly MeetingScheduler scheduler;

    readonly AppointmentUserProperties properties;

    /// <summary>
    /// Cached meeting; cleared on a COM failure and refilled by GetMeeting.
    /// </summary>
    IBlizzScheduledMeeting2 meeting;

    /// <summary>
    /// When set, OnItemWrite skips the commit, and a cancelled save then ends with the closing
    /// message.
    /// </summary>
    bool dirty;

    public bool GetDirty()
    {
        return this.dirty;
    }

    public void SetDirty(bool value)
    {
        this.dirty = value;
    }

    /// <summary>
    /// Gets the scheduled meeting, looking it up again when it is no longer attached.
    /// </summary>
    /// <returns>The scheduled meeting.</returns>
    public IBlizzScheduledMeeting2 GetMeeting()
    {
        // Allows two passes: a non-abort COM failure on the first pass clears the cache and
        // retries once, and a second failure leaves the loop and throws a fresh COMException.
        int attempts = 2;

        do
        {
            try
            {
                bool isAttached = false;

                // A failing IsAttached check leaves isAttached false, which forces a new lookup
                // below; the failure is logged unless the server is unavailable.
                try
                {
                    isAttached = this.meeting != null && this.meeting.IsAttached;
                }
                catch (COMException exception)
                {
                    if (exception.ErrorCode != RpcServerUnavailable)
                    {
                        DiagnosticLog.Write(StringTable.Get(1367883930));
                    }
                }

                // The cache is used only when it is present and attached and the account is
                // connected; otherwise the scheduler searches by the appointment's stored
                // properties.
                if (this.meeting == null || !isAttached || !this.scheduler.IsAccountConnected())
                {
                    this.meeting = this.scheduler.FindMeeting(this.properties);

                    if (this.meeting == null)
                    {
                        // OperationFailedException is not a COMException, so it leaves the retry
                        // loop at once; OnItemWrite turns it into a prompt to delete the
                        // appointment.
                        throw new OperationFailedException();
                    }
                }

                return this.meeting;
            }
            catch (COMException exception)
            {
                this.meeting = null;

                if (exception.ErrorCode == OperationAborted)
                {
                    throw;
                }

                attempts--;
            }
        }
        while (attempts > 0);

        throw new COMException();
    }

    /// <summary>
    /// Registers the instance using the specified item.
    /// </summary>
    /// <param name="itemToRegister">The Outlook appointment item to register.</param>
    /// <param name="scheduler">The associated meeting scheduler.</param>
    public static void Register(Microsoft.Office.Interop.Outlook.AppointmentItem itemToRegister, MeetingScheduler scheduler)
    {
        // Null items and single occurrences of a recurring series are logged and skipped; masters,
        // exceptions and non-recurring appointments are registered.
        var isValid = itemToRegister != null;
        var isOccurrence = isValid && itemToRegister.RecurrenceState == Microsoft.Office.Interop.Outlook.OlRecurrenceState.olApptOccurrence;

        DiagnosticLog.WriteVerbose(StringTable.Get(1367883995), new object[] { isValid, isOccurrence });

        if (!isValid || isOccurrence)
        {
            return;
        }

        string entryId = OutlookItemHelper.GetEntryId(itemToRegister);

        DiagnosticLog.WriteVerbose(StringTable.Get(1367883798), new object[] { entryId });

        if (!registeredItems.ContainsKey(entryId))
        {
            registeredItems.Add(entryId, new MeetingItem(itemToRegister, scheduler));
        }

        DiagnosticLog.WriteFormat(StringTable.Get(1367883830), new object[] { registeredItems.Count });
    }

    /// <summary>
    /// Finds the registered instance for the specified item.
    /// </summary>
    /// <param name="item">The Outlook appointment item.</param>
    /// <returns>The registered instance, or null.</returns>
    public static MeetingItem Find(Microsoft.Office.Interop.Outlook.AppointmentItem item)
    {
        // Returns null for any appointment whose entry ID was never registered.
        string entryId = OutlookItemHelper.GetEntryId(item);

        if (!registeredItems.ContainsKey(entryId))
        {
            return null;
        }

        return registeredItems[entryId];
    }

    string ReplaceMeetingPlaceholders(string text)
    {
        // The meeting ID is the join URL with a table string removed, and the meeting URL is the
        // scheduler's prefix text followed by that ID.
        string meetingId = this.properties.GetJoinOnlineUrl().Replace(StringTable.Get(1367883852), string.Empty);
        string meetingUrl = this.scheduler.GetText(BlizzTextResourceID.BlizzTextResourceIDMeetingURLPrefix) + meetingId;

        // Each replacement works on the result of the previous one; the last two read this.meeting
        // directly rather than through GetMeeting, so the meeting must already be loaded.
        return text
            .Replace(StringTable.Get(1367883860), StringTable.Get(1367883869))
            .Replace(StringTable.Get(1367883877), this.properties.GetJoinOnlineUrl())
            .Replace(StringTable.Get(1367883895), meetingUrl)
            .Replace(StringTable.Get(1367884165), string.Empty)
            .Replace(StringTable.Get(1367884194), this.properties.Appointment.Session.CurrentUser.Name)
            .Replace(StringTable.Get(1367884205), this.meeting.ConferenceData)
            .Replace(StringTable.Get(1367884224), this.meeting.CustomConferenceData);
    }

    void TouchRecipients()
    {
        // Adds a recipient and removes it again by the index that Add returned, leaving the
        // recipient list with the same entries.
        int index = this.properties.Appointment.Recipients.Add(StringTable.Get(1367884259)).Index;
        this.properties.Appointment.Recipients.Remove(index);
    }

    public void DeleteMeeting()
    {
        DiagnosticLog.WriteError(StringTable.Get(1367884286), null);

        // Shows the join URL in a Yes/No prompt; any answer other than Yes returns with nothing
        // removed or deleted.
        var messageBoxResult = DialogHost.ShowMessage(string.Format(LocalizedText.GetText(StringTable.Get(1367884068)), this.properties.GetJoinOnlineUrl()), System.Windows.Forms.MessageBoxButtons.YesNo);

        if (messageBoxResult != System.Windows.Forms.DialogResult.Yes) return;

        // The linked event is removed before the appointment itself is deleted.
        this.RemoveLinkedEvent();

        this.properties.Appointment.Delete();

        DiagnosticLog.Write(StringTable.Get(1367884092));
    }

    bool IsItemChanged()
    {
        // Dirty short-circuits to true without touching the meeting; otherwise a case-sensitive
        // subject difference, a differing start or end, or a recurring flag unlike SaveForReUse
        // counts as a change. Each GetMeeting call may trigger a new lookup.
        return this.GetDirty()
            || string.CompareOrdinal(this.properties.Appointment.Subject, this.GetMeeting().Subject) != 0
            || DateTime.Compare(this.properties.Appointment.StartUTC, this.GetMeeting().StartTimeUtc) != 0
            || DateTime.Compare(this.properties.Appointment.EndUTC, this.GetMeeting().EndTimeUtc) != 0
            || !(this.properties.Appointment.IsRecurring == this.GetMeeting().SaveForReUse);
    }

    bool IsMeetingChanged()
    {
        // Compares the snapshot written by SaveSnapshot, not the live appointment, with the
        // meeting, and always answers false while the item is dirty.
        return !this.GetDirty()
            && (string.CompareOrdinal(this.properties.GetDescription(), this.GetMeeting().Subject) != 0
                || DateTime.Compare(this.properties.GetStartTime(), this.GetMeeting().StartTimeUtc) != 0
                || DateTime.Compare(this.properties.GetEndTime(), this.GetMeeting().EndTimeUtc) != 0);
    }

    public void CopyFromItem()
    {
        if (string.IsNullOrEmpty(this.properties.Appointment.Subject))
        {
            // An empty subject gives the meeting the same table string that
            // ReplaceMeetingPlaceholders strips from the join URL.
            this.GetMeeting().Subject = StringTable.Get(1367883852);
        }
        else
        {
            string displayNamePrefix = this.scheduler.GetText(BlizzTextResourceID.BlizzTextResourceIDMeetingDefaultSubject);

            // Strips every occurrence of the default subject text, minus a table string, from the
            // appointment subject: if that text is 'Meeting' and the subject is 'Meeting Review',
            // the meeting subject becomes 'Review'.
            string subject = displayNamePrefix.Replace(StringTable.Get(1367885658), string.Empty).Trim();
            string subjectAfterReplacement = this.properties.Appointment.Subject.Replace(subject, string.Empty);

            this.GetMeeting().Subject = subjectAfterReplacement.Trim();

            // A subject made only of the default text ends up empty and falls back to the same
            // table string.
            if (string.IsNullOrEmpty(this.GetMeeting().Subject))
            {
                this.GetMeeting().Subject = StringTable.Get(1367883852);
            }
        }

        this.GetMeeting().StartTimeUtc = this.properties.Appointment.StartUTC;
        this.GetMeeting().EndTimeUtc = this.properties.Appointment.EndUTC;
        // The recurring flag is carried into SaveForReUse, the field that IsItemChanged compares
        // it with.
        this.GetMeeting().SaveForReUse = this.properties.Appointment.IsRecurring;
    }

    void CopyToItem()
    {
        // An appointment with an empty subject keeps it empty; only a non-empty subject is
        // overwritten from the meeting.
        if (!string.IsNullOrEmpty(this.properties.Appointment.Subject))
        {
            this.properties.Appointment.Subject = this.GetMeeting().Subject;
        }

        this.properties.Appointment.StartUTC = this.GetMeeting().StartTimeUtc;
        this.properties.Appointment.EndUTC = this.GetMeeting().EndTimeUtc;
    }

    public void SaveSnapshot()
    {
        // Records subject, start and end for IsMeetingChanged; the recurring flag is stored
        // through SetJoinBeforeHost.
        this.properties.SetDescription(this.properties.Appointment.Subject);
        this.properties.SetStartTime(this.properties.Appointment.StartUTC);
        this.properties.SetEndTime(this.properties.Appointment.EndUTC);
        this.properties.SetJoinBeforeHost(this.properties.Appointment.IsRecurring);
    }

    void OnItemOpen(ref bool cancel)
    {
        DiagnosticLog.Write(StringTable.Get(1367884430));
    }

    void OnItemWrite(ref bool cancel)
    {
        DiagnosticLog.Write(StringTable.Get(1367884458));

        bool isAborted = false;

        try
        {
            // Commits only for a clean item whose appointment differs from the meeting; a dirty
            // item is written without a commit.
            if (!this.GetDirty() && this.IsItemChanged())
            {
                MeetingScheduler.CommitMeeting(this);
            }
        }
        catch (OperationFailedException)
        {
            // The meeting could not be found, so the save is cancelled and the user is asked
            // whether to delete the appointment.
            cancel = true;
            this.DeleteMeeting();
        }
        catch (DecodeException exception)
        {
            // Decode failures cancel the save and show a localized message before the error is
            // logged.
            cancel = true;
            DialogHost.ShowMessage(LocalizedText.GetText(StringTable.Get(1367888445)), System.Windows.Forms.MessageBoxButtons.OK);
            DiagnosticLog.WriteError(StringTable.Get(1367884484), exception);
        }
        catch (COMException exception)
        {
            cancel = true;
            // An abort is logged as a plain entry and suppresses the closing message below; other
            // COM errors are logged as errors.
            isAborted = exception.ErrorCode == OperationAborted;

            if (isAborted)
            {
                DiagnosticLog.Write(StringTable.Get(1367884288));
            }
            else
            {
                DiagnosticLog.WriteError(StringTable.Get(1367884343), exception);
            }
        }
        catch (Exception exception)
        {
            // Any other failure cancels the save and is only logged.
            cancel = true;
            DiagnosticLog.WriteError(StringTable.Get(1367884386), exception);
        }

        // The closing message needs cancel to be set, here or already on entry through the ref
        // argument, together with the dirty flag and no abort.
        if (cancel && this.GetDirty() && !isAborted)
        {
            DialogHost.ShowMessage(LocalizedText.GetText(StringTable.Get(1367888787)), System.Windows.Forms.MessageBoxButtons.OK);
        }
    }
}
