// Stand-in for Microsoft Outlook's object model (Microsoft.Office.Interop.Outlook) where Outlook is absent:
// the members that the add-in calls, kept in memory, plus what the host's side needs to raise Outlook's events.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlUserPropertyType { olText = 1, olDateTime = 5, olYesNo = 6 }

    public enum OlRecurrenceState { olApptNotRecurring = 0, olApptMaster = 1, olApptOccurrence = 2, olApptException = 3 }

    public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);

    public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);

    public delegate void ReminderCollectionEvents_ReminderFireEventHandler(Reminder ReminderObject);

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public sealed class Application
    {
        /// <summary>
        /// Fixed in this stub; Outlook reports its installed version.
        /// </summary>
        public string Version { get; } = "16.0.0.0";
        public Reminders Reminders { get; } = new Reminders();
        public Inspectors Inspectors { get; } = new Inspectors();
    }

    public sealed class Inspector
    {
        public object CurrentItem { get; internal set; }
    }

    public sealed class Inspectors
    {
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        /// <summary>Opens the item in a new inspector, as displaying it does: NewInspector, then the item's Open event.</summary>
        public Inspector Add(object Item)
        {
            var inspector = new Inspector { CurrentItem = Item };
            this.NewInspector?.Invoke(inspector);
            (Item as AppointmentItem)?.RaiseOpen();
            return inspector;
        }
    }

    public sealed class Reminder
    {
        public Reminder(object item) { this.Item = item; }
        public object Item { get; }
        public bool IsVisible { get; private set; }
        public void Dismiss() { this.IsVisible = false; }

        internal void Show() { this.IsVisible = true; }
    }

    public sealed class Reminders
    {
        readonly List<Reminder> reminders = new List<Reminder>();

        public event ReminderCollectionEvents_ReminderFireEventHandler ReminderFire;

        /// <summary>Gets a reminder by its 1-based position, or by the EntryID of its item.</summary>
        public Reminder this[object Index] =>
            Index is int position ? this.reminders[position - 1]
            : this.reminders.Find(r => (r.Item as AppointmentItem)?.EntryID == (string)Index) ?? throw new COMException("No such reminder.");

        public void Add(Reminder reminder) { this.reminders.Add(reminder); }

        /// <summary>Fires the reminder: it shows in the reminder window, and ReminderFire is raised.</summary>
        public void Fire(Reminder reminder)
        {
            reminder.Show();
            this.ReminderFire?.Invoke(reminder);
        }
    }

    public sealed class AppointmentItem
    {
        static int lastEntryId;

        /// <summary>
        /// The EntryID is set at construction from a counter shared by all items, so the first item
        /// gets 31 zeros followed by 1. Outlook gives a new item its EntryID from the store only
        /// when the item is saved.
        /// </summary>
        public AppointmentItem() { this.EntryID = (++lastEntryId).ToString("X32"); }
        public string EntryID { get; }
        public string Subject { get; set; }
        public DateTime StartUTC { get; set; }
        public DateTime EndUTC { get; set; }
        public bool IsRecurring { get; set; }
        public OlRecurrenceState RecurrenceState { get; set; }
        public NameSpace Session { get; } = new NameSpace();
        public Recipients Recipients { get; } = new Recipients();
        public UserProperties UserProperties { get; } = new UserProperties();
        public bool Saved { get; private set; }
        public bool Deleted { get; private set; }

        public event ItemEvents_10_OpenEventHandler Open;

        public event ItemEvents_10_WriteEventHandler Write;

        /// <summary>Raises Write, and saves unless a handler cancels it.</summary>
        public void Save()
        {
            bool cancel = false;
            this.Write?.Invoke(ref cancel);
            // Only records the outcome; unlike Outlook, nothing is written to a folder.
            this.Saved = !cancel;
        }

        /// <summary>
        /// Only sets the flag, unlike Outlook, which removes the item from its folder.
        /// </summary>
        public void Delete() { this.Deleted = true; }

        internal void RaiseOpen()
        {
            bool cancel = false;
            this.Open?.Invoke(ref cancel);
        }
    }

    public sealed class NameSpace
    {
        /// <summary>
        /// Taken from the Windows user name in this stub, unlike Outlook, which gives the profile's
        /// own recipient.
        /// </summary>
        public Recipient CurrentUser { get; } = new Recipient(Environment.UserName, 1);
    }

    public sealed class Recipient
    {
        internal Recipient(string name, int index) { this.Name = name; this.Index = index; }
        public string Name { get; }
        public int Index { get; }
    }

    public sealed class Recipients
    {
        readonly List<Recipient> recipients = new List<Recipient>();

        public Recipient Add(string Name)
        {
            var recipient = new Recipient(Name, this.recipients.Count + 1);
            this.recipients.Add(recipient);
            return recipient;
        }

        public void Remove(int Index) { this.recipients.RemoveAt(Index - 1); }
    }

    public sealed class UserProperty
    {
        internal UserProperty(string name, object value) { this.Name = name; this.Value = value; }
        public string Name { get; }
        public object Value { get; set; }
    }

    public sealed class UserProperties
    {
        readonly List<UserProperty> properties = new List<UserProperty>();

        public UserProperty this[string Name] => this.Find(Name) ?? throw new COMException("No such property.");

        public UserProperty Find(string Name) => this.properties.Find(p => p.Name == Name);

        /// <summary>Adds a property whose value starts from its type's default.</summary>
        public UserProperty Add(string Name, OlUserPropertyType Type)
        {
            var property = new UserProperty(Name, Type == OlUserPropertyType.olText ? "" : Type == OlUserPropertyType.olYesNo ? (object)false : default(DateTime));
            this.properties.Add(property);
            return property;
        }
    }
}
