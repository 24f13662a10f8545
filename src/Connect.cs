/*
 * Serves as the add-in Outlook loads. OnConnection keeps the Application, sets the UI culture for
 * localized text and for the reminder watcher, builds one MeetingScheduler over a lazily created
 * Blizz application, and subscribes to new inspectors. Each opened appointment that carries the
 * join-online-url user property is registered with that shared scheduler, and other items are
 * ignored. The remaining lifecycle callbacks do nothing.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using ElsaRa.Interops;
using Microsoft.Office.Interop.Outlook;

namespace ElsaRa
{
    /// <summary>
    /// The add-in that Outlook loads: it watches the reminder window and links opened appointments with their Blizz meetings.
    /// </summary>
    [ComVisible(true)]
    [Guid("6A0F6C1E-3B5D-4F0A-9C2E-7D8B1A4E5F20")]
    [ProgId("ElsaRa.Connect")]
    public sealed class Connect : IDTExtensibility2
    {
        Application application;

        Inspectors inspectors;

        ReminderWatcher reminderWatcher;

        MeetingScheduler scheduler;

        public void OnConnection(object appObject, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            this.application = (Application)appObject;

            LocalizedText.SetCulture(CultureInfo.CurrentUICulture);

            this.reminderWatcher = new ReminderWatcher(this.application);
            this.reminderWatcher.Initialize(CultureInfo.CurrentUICulture);

            this.scheduler = new MeetingScheduler(new ComApplicationLocator());

            // The Inspectors object is kept in a field so its COM wrapper stays referenced and
            // NewInspector keeps being raised.
            this.inspectors = this.application.Inspectors;
            this.inspectors.NewInspector += this.OnNewInspector;
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }

        /// <summary>
        /// Registers an opened appointment that is linked with a Blizz meeting.
        /// </summary>
        void OnNewInspector(Inspector inspector)
        {
            // The "as" cast turns items that are not appointments into null, so they are skipped.
            AppointmentItem item = inspector.CurrentItem as AppointmentItem;

            if (item != null && item.UserProperties.Find(AppointmentUserProperties.CustomerPropJoinOnlineUrl) != null)
            {
                MeetingItem.Register(item, this.scheduler);
            }
        }
    }
}
