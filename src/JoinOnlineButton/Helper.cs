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
        private IntPtr customInspectorHandle = IntPtr.Zero;

        struct JoinLabels
        {
            public string CyberioMeetingBodyRegularExpression;
            public string SecondaryText;
            public JoinLabels(string regExp, string inspectorCaption)
            {
                this.CyberioMeetingBodyRegularExpression = regExp;
                this.SecondaryText = inspectorCaption;
            }
        }

        public Helper(CultureInfo ci, string outlookVersion)
        {
            int majorVersion = int.Parse(outlookVersion.Split('.')[0]);
            bool isO2010 = 14 == majorVersion;

            Dictionary<string, JoinLabels> lang = new Dictionary<string, JoinLabels>
            {
                { "en", new JoinLabels(JoinOnline_AddIn_Resources.CyberioMeetingBodyRegularExpressionForEnglish, JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForEnglish) },
                { "de", new JoinLabels(JoinOnline_AddIn_Resources.CyberioMeetingBodyRegularExpressionForGerman, JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForGerman) },
                { "es", new JoinLabels(JoinOnline_AddIn_Resources.CyberioMeetingBodyRegularExpressionForSpanish, JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForSpanish) },
                { "fr", new JoinLabels(JoinOnline_AddIn_Resources.CyberioMeetingBodyRegularExpressionForFrench, JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForFrench) },
                { "it", new JoinLabels(JoinOnline_AddIn_Resources.CyberioMeetingBodyRegularExpressionForItalian, JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForItalian) },
                { "pt", new JoinLabels(JoinOnline_AddIn_Resources.CyberioMeetingBodyRegularExpressionForPortuguese, isO2010? JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForO2010Portuguese: JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForPortuguese) },
                { "pt-br", new JoinLabels(JoinOnline_AddIn_Resources.CyberioMeetingBodyRegularExpressionForBrazilianPortuguese, isO2010 ? JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForO2010BrazilianPortuguese : JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForBrazilianPortuguese) },
                { "ru", new JoinLabels(JoinOnline_AddIn_Resources.CyberioMeetingBodyRegularExpressionForRussian, JoinOnline_AddIn_Resources.CyberioMessageInspectorCaptionForRussian) }
            };
            lang.Add("sr", lang["pt-br"]);

            string cultureName = ci.Name.ToLower();
            if (lang.ContainsKey(cultureName))
            {
                this.labels = lang[cultureName];
            }
            else
            {
                cultureName = ci.TwoLetterISOLanguageName.ToString();
                if (lang.ContainsKey(cultureName))
                    this.labels = lang[cultureName];
                else
                    this.labels = lang["en"];
            }
        }
        private string CyberioMeetingBodyRegularExpression
        {
            get
            {
                return this.labels.CyberioMeetingBodyRegularExpression;
            }
        }

        private string CyberioInspectorCaption
        {
            get { return this.labels.SecondaryText; }
        }

        public static AppointmentReminder FindReminder(Reminders ar, IntPtr hwnd)
        {
            string currentItemEntryId = GetCurrentItemEntryId(hwnd);
            if (currentItemEntryId == null)
            {
                return null;
            }
            try
            {
                return new AppointmentReminder(ar[currentItemEntryId]);
            }
            catch
            {
            }
            return null;
        }

        private static string GetCurrentItemEntryId(IntPtr hwnd)
        {
            if (IntPtr.Zero == hwnd || NativeMethods.WindowClassNames.ReadingPane != NativeMethods.GetClassName(hwnd))
            {
                return null;
            }
            if (NativeMethods.GetItemShownFlag(hwnd) != 1)
            {
                return null;
            }
            int num = NativeMethods.GetEntryIdLength(hwnd);
            if (num < 0)
            {
                return null;
            }
            return NativeMethods.GetWindowText(hwnd, num);
        }

        public bool IsJoinWindow(IntPtr hwnd)
        {
            return MatchesWindow(hwnd, CyberioMeetingBodyRegularExpression);
        }

        public static bool MatchesWindow(IntPtr hwnd, string regexpr)
        {
            string value = NativeMethods.GetClassName(hwnd);
            string windowText = NativeMethods.GetWindowText(hwnd);
            Regex regex = new Regex(regexpr, RegexOptions.IgnoreCase);
            return value == NativeMethods.WindowClassNames.Dialog && !string.Empty.Equals(windowText) && regex.IsMatch(windowText);
        }

        public IntPtr ResolveHandle(IntPtr hwndParent)
        {
            if (IntPtr.Zero != this.customInspectorHandle)
            {
                DiagnosticLog.Write("Using Cached Cyberio Inspector");
                return this.customInspectorHandle;
            }
            this.customInspectorHandle = FindBySecondaryText(hwndParent);
            if (IntPtr.Zero != this.customInspectorHandle)
            {
                DiagnosticLog.Write("Found cyberio inspector.");
                return this.customInspectorHandle;
            }
            return this.customInspectorHandle;
        }

        public IntPtr FindBySecondaryText(IntPtr hwndParent)
        {
            return FindChildByText(hwndParent, CyberioInspectorCaption);
        }
        public static IntPtr FindChildByText(IntPtr hwndParent, string cyberioInspectorCaption)
        {
            var delegator = new NativeMethods.ChildEnumProc(delegate(IntPtr subwindow, out IntPtr result)
            {
                string windowText = NativeMethods.GetWindowText(subwindow);
                result = (windowText == cyberioInspectorCaption) ? subwindow : IntPtr.Zero;
                return result == IntPtr.Zero;
            });
            return EnumerateChildren(hwndParent, delegator);
        }
        public static IntPtr EnumerateChildren(IntPtr hwnd, NativeMethods.ChildEnumProc d)
        {
            IntPtr zero = IntPtr.Zero;
            NativeMethods.EnumAllChildWindow(hwnd, d, out zero);
            return zero;
        }

        public static IntPtr FindDefaultChild(IntPtr hwndParent)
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
