/*
 * Locates Outlook windows by native handle. The constructor picks localized reminder-title and
 * join-button captions from the culture and the host's major version. The instance then matches
 * dialog windows by title pattern and finds child windows by caption or class name.
 * ResolveJoinButton caches the first nonzero button handle it finds, so later calls reuse it
 * whatever parent they pass. FindReminder reads an entry ID from a reading-pane window and looks
 * it up in the Reminders collection, returning null on any failure.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ElsaRa.JoinOnlineButton
{
    internal sealed class Helper
    {
        private JoinLabels labels;
        /// <summary>
        /// Cached join button handle, where zero means not found yet; it is only set here and never
        /// cleared.
        /// </summary>
        private IntPtr joinButtonHandle = IntPtr.Zero;

        /// <summary>
        /// Pairs a regular expression for reminder window titles with the exact caption text of the
        /// join button.
        /// </summary>
        struct JoinLabels
        {
            public string ReminderTitleExpression;
            public string JoinButtonCaption;
            public JoinLabels(string titleExpression, string joinButtonCaption)
            {
                this.ReminderTitleExpression = titleExpression;
                this.JoinButtonCaption = joinButtonCaption;
            }
        }

        public Helper(CultureInfo ci, string outlookVersion)
        {
            // Takes the text before the first dot as the major version; a string that does not
            // start with an integer makes int.Parse throw.
            int majorVersion = int.Parse(outlookVersion.Split('.')[0]);
            // Major version 14 switches both Portuguese entries to their alternative button
            // captions.
            bool isO2010 = 14 == majorVersion;

            // Keys are lower-case culture names or two-letter language codes, matching the two
            // lookups below.
            Dictionary<string, JoinLabels> lang = new Dictionary<string, JoinLabels>
            {
                { "en", new JoinLabels(JoinOnline_AddIn_Resources.ReminderTitleExpressionForEnglish, JoinOnline_AddIn_Resources.JoinButtonCaptionForEnglish) },
                { "de", new JoinLabels(JoinOnline_AddIn_Resources.ReminderTitleExpressionForGerman, JoinOnline_AddIn_Resources.JoinButtonCaptionForGerman) },
                { "es", new JoinLabels(JoinOnline_AddIn_Resources.ReminderTitleExpressionForSpanish, JoinOnline_AddIn_Resources.JoinButtonCaptionForSpanish) },
                { "fr", new JoinLabels(JoinOnline_AddIn_Resources.ReminderTitleExpressionForFrench, JoinOnline_AddIn_Resources.JoinButtonCaptionForFrench) },
                { "it", new JoinLabels(JoinOnline_AddIn_Resources.ReminderTitleExpressionForItalian, JoinOnline_AddIn_Resources.JoinButtonCaptionForItalian) },
                { "pt", new JoinLabels(JoinOnline_AddIn_Resources.ReminderTitleExpressionForPortuguese, isO2010? JoinOnline_AddIn_Resources.JoinButtonCaptionForO2010Portuguese: JoinOnline_AddIn_Resources.JoinButtonCaptionForPortuguese) },
                { "pt-br", new JoinLabels(JoinOnline_AddIn_Resources.ReminderTitleExpressionForBrazilianPortuguese, isO2010 ? JoinOnline_AddIn_Resources.JoinButtonCaptionForO2010BrazilianPortuguese : JoinOnline_AddIn_Resources.JoinButtonCaptionForBrazilianPortuguese) },
                { "ru", new JoinLabels(JoinOnline_AddIn_Resources.ReminderTitleExpressionForRussian, JoinOnline_AddIn_Resources.JoinButtonCaptionForRussian) }
            };
            // "sr" shares the same label pair as "pt-br".
            lang.Add("sr", lang["pt-br"]);

            // Lookup order is the full lower-cased culture name, then the two-letter language,
            // then English: "pt-BR" hits "pt-br", "fr-CA" falls back to "fr", and "ja-JP" ends at
            // "en".
            string cultureName = ci.Name.ToLower();
            if (lang.ContainsKey(cultureName))
            {
                this.labels = lang[cultureName];
            }
            else
            {
                cultureName = ci.TwoLetterISOLanguageName;
                if (lang.ContainsKey(cultureName))
                    this.labels = lang[cultureName];
                else
                    this.labels = lang["en"];
            }
        }
        private string ReminderTitleExpression
        {
            get
            {
                return this.labels.ReminderTitleExpression;
            }
        }

        private string JoinButtonCaption
        {
            get { return this.labels.JoinButtonCaption; }
        }

        /// <summary>
        /// Returns null when the handle is not a reading pane showing an item. Any exception from
        /// the indexer or the AppointmentReminder constructor is swallowed and also yields null.
        /// </summary>
        public static AppointmentReminder FindReminder(Reminders reminders, IntPtr hwnd)
        {
            string currentItemEntryId = GetCurrentItemEntryId(hwnd);
            if (currentItemEntryId == null)
            {
                return null;
            }
            try
            {
                return new AppointmentReminder(reminders[currentItemEntryId]);
            }
            catch
            {
            }
            return null;
        }

        private static string GetCurrentItemEntryId(IntPtr hwnd)
        {
            // Checks run in order: zero handle, reading-pane class, item-shown flag equal to 1,
            // then a non-negative entry ID length. The first failing check returns null.
            if (IntPtr.Zero == hwnd || NativeMethods.WindowClassNames.ReadingPane != NativeMethods.GetClassName(hwnd))
            {
                return null;
            }
            if (NativeMethods.GetItemShownFlag(hwnd) != 1)
            {
                return null;
            }
            int length = NativeMethods.GetEntryIdLength(hwnd);
            if (length < 0)
            {
                return null;
            }
            // The window text, read up to the reported length, is used as the entry ID.
            return NativeMethods.GetWindowText(hwnd, length);
        }

        public bool IsReminderWindow(IntPtr hwnd)
        {
            return MatchesWindow(hwnd, ReminderTitleExpression);
        }

        /// <summary>
        /// A match needs the Dialog class, a non-empty title and a case-insensitive regex hit; the
        /// regex is built anew on every call.
        /// </summary>
        public static bool MatchesWindow(IntPtr hwnd, string regexpr)
        {
            string className = NativeMethods.GetClassName(hwnd);
            string windowText = NativeMethods.GetWindowText(hwnd);
            Regex regex = new Regex(regexpr, RegexOptions.IgnoreCase);
            return className == NativeMethods.WindowClassNames.Dialog && !string.Empty.Equals(windowText) && regex.IsMatch(windowText);
        }

        /// <summary>
        /// Only a nonzero result is cached, so a failed search runs again on the next call. Once
        /// cached, the handle is returned even for a different parent.
        /// </summary>
        public IntPtr ResolveJoinButton(IntPtr hwndParent)
        {
            if (IntPtr.Zero != this.joinButtonHandle)
            {
                DiagnosticLog.Write("Using Cached Cyberio Inspector");
                return this.joinButtonHandle;
            }
            this.joinButtonHandle = FindJoinButton(hwndParent);
            if (IntPtr.Zero != this.joinButtonHandle)
            {
                DiagnosticLog.Write("Found cyberio inspector.");
                return this.joinButtonHandle;
            }
            // Reached only when the search found nothing, so this returns zero.
            return this.joinButtonHandle;
        }

        public IntPtr FindJoinButton(IntPtr hwndParent)
        {
            return FindChildByText(hwndParent, JoinButtonCaption);
        }
        /// <summary>
        /// Compares captions exactly and case-sensitively. The callback writes the matching handle
        /// and returns false on a match, or writes zero and returns true otherwise.
        /// </summary>
        public static IntPtr FindChildByText(IntPtr hwndParent, string caption)
        {
            var delegator = new NativeMethods.ChildEnumProc(delegate(IntPtr subwindow, out IntPtr result)
            {
                string windowText = NativeMethods.GetWindowText(subwindow);
                result = (windowText == caption) ? subwindow : IntPtr.Zero;
                return result == IntPtr.Zero;
            });
            return EnumerateChildren(hwndParent, delegator);
        }
        public static IntPtr EnumerateChildren(IntPtr hwnd, NativeMethods.ChildEnumProc d)
        {
            IntPtr found;
            NativeMethods.EnumAllChildWindow(hwnd, d, out found);
            return found;
        }

        /// <summary>
        /// Same callback pattern as FindChildByText, but matches on the reading-pane window class
        /// instead of the caption.
        /// </summary>
        public static IntPtr FindReadingPane(IntPtr hwndParent)
        {
            var delegator = new NativeMethods.ChildEnumProc(delegate(IntPtr subwindow, out IntPtr result)
            {
                bool isReadingPane = NativeMethods.WindowClassNames.ReadingPane == NativeMethods.GetClassName(subwindow);
                result = isReadingPane ? subwindow : IntPtr.Zero;
                return !isReadingPane;
            });
            return EnumerateChildren(hwndParent, delegator);
        }

        public static void SetWindowVisible(IntPtr hwnd, bool state)
        {
            if (state)
            {
                // Restore brings a minimized or maximized window back to its normal size before
                // ShowNormal displays it.
                NativeMethods.ShowWindow(hwnd, NativeMethods.ShowWindowCommand.Restore);
                NativeMethods.ShowWindow(hwnd, NativeMethods.ShowWindowCommand.ShowNormal);
            }
            else
            {
                NativeMethods.ShowWindow(hwnd, NativeMethods.ShowWindowCommand.Hide);
            }
        }
    }
}
