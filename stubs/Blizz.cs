// Stand-in for the Blizz client's COM API (namespace Blizz) where the Blizz client is absent: the members that the
// add-in calls, over one store of scheduled meetings per process, as with the one running Blizz client.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Blizz
{
    public enum BlizzTextResourceID { BlizzTextResourceIDMeetingURLPrefix, BlizzTextResourceIDMeetingDefaultSubject }

    public interface IBlizzApplication
    {
        string GetTextResource(BlizzTextResourceID id);
    }

    public interface IBlizzApplication2 : IBlizzApplication
    {
        /// <summary>Gets the signed-in account; while nobody is signed in, signs in when asked to and throws otherwise.</summary>
        IBlizzAccount GetAccount(bool signIn, int parentWindow);
    }

    public interface IBlizzAccount
    {
        IBlizzScheduledMeeting2 CreateScheduledMeeting();
        IBlizzScheduledMeetingList CreateScheduledMeetingList();
    }

    /// <summary>The committed meetings, as they stood when the list was made.</summary>
    public interface IBlizzScheduledMeetingList : IEnumerable
    {
    }

    public interface IBlizzAddress
    {
        string Value { get; }
    }

    public interface IBlizzScheduledMeeting2
    {
        string Subject { get; set; }
        DateTime StartTimeUtc { get; set; }
        DateTime EndTimeUtc { get; set; }
        bool SaveForReUse { get; set; }
        string ConferenceData { get; }
        string CustomConferenceData { get; }
        IBlizzAddress Address { get; }
        bool IsAttached { get; }
        void Commit();
        void Delete();
    }

    public sealed class BlizzApplication : IBlizzApplication2
    {
        internal static readonly List<IBlizzScheduledMeeting2> Meetings = new List<IBlizzScheduledMeeting2>();
        static readonly IBlizzAccount account = new BlizzAccount();
        static bool signedIn;

        public string GetTextResource(BlizzTextResourceID id)
        {
            return id == BlizzTextResourceID.BlizzTextResourceIDMeetingURLPrefix ? "https://go.blizz.com/" : "Blizz meeting: %s";
        }

        public IBlizzAccount GetAccount(bool signIn, int parentWindow)
        {
            if (!signedIn && !signIn)
            {
                throw new COMException("Nobody is signed in to Blizz.");
            }

            signedIn = true;
            return account;
        }
    }

    sealed class BlizzAccount : IBlizzAccount
    {
        public IBlizzScheduledMeeting2 CreateScheduledMeeting() => new ScheduledMeeting();
        public IBlizzScheduledMeetingList CreateScheduledMeetingList() => new ScheduledMeetingList(BlizzApplication.Meetings);
    }

    sealed class ScheduledMeetingList : List<IBlizzScheduledMeeting2>, IBlizzScheduledMeetingList
    {
        public ScheduledMeetingList(IEnumerable<IBlizzScheduledMeeting2> meetings) : base(meetings) { }
    }

    sealed class ScheduledMeeting : IBlizzScheduledMeeting2, IBlizzAddress
    {
        static int lastNumber = 100000000;

        public string Subject { get; set; }
        public DateTime StartTimeUtc { get; set; }
        public DateTime EndTimeUtc { get; set; }
        public bool SaveForReUse { get; set; }
        public string ConferenceData => "Join the Blizz meeting at " + this.Value;
        public string CustomConferenceData { get; } = string.Empty;
        public IBlizzAddress Address => this;
        public string Value { get; private set; }
        public bool IsAttached => BlizzApplication.Meetings.Contains(this);

        /// <summary>Stores the meeting; the first commit gives it a unique address.</summary>
        public void Commit()
        {
            this.Value = this.Value ?? "m" + ++lastNumber;
            if (!this.IsAttached)
            {
                BlizzApplication.Meetings.Add(this);
            }
        }

        public void Delete() { BlizzApplication.Meetings.Remove(this); }
    }
}
