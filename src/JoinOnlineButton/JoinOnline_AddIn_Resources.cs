/*
 * Holds, for each language, a regular expression for the reminder window's title and the caption
 * of its join button. Each pattern is anchored at both ends and starts with the count, so "1
 * Reminder" and "3 Reminders" both match because the plural s is optional. Portuguese and
 * Brazilian Portuguese each have a second caption marked O2010.
 */
namespace ElsaRa.JoinOnlineButton
{
    /// <summary>
    /// The labels of Outlook's reminder window in each language: the regular expression that matches the window's title,
    /// and the caption of its join button.
    /// </summary>
    internal static class JoinOnline_AddIn_Resources
    {
        public const string ReminderTitleExpressionForEnglish = @"^\d+ Reminders?$";
        public const string ReminderTitleExpressionForGerman = @"^\d+ Erinnerung(en)?$";
        public const string ReminderTitleExpressionForSpanish = @"^\d+ avisos?$";
        public const string ReminderTitleExpressionForFrench = @"^\d+ rappels?$";
        /// <summary>
        /// Italian has no plural ending, so one pattern covers "1 promemoria" and "5 promemoria".
        /// </summary>
        public const string ReminderTitleExpressionForItalian = @"^\d+ promemoria$";
        public const string ReminderTitleExpressionForPortuguese = @"^\d+ Lembretes?$";
        public const string ReminderTitleExpressionForBrazilianPortuguese = @"^\d+ Lembretes?$";
        /// <summary>
        /// The alternation covers three endings that follow the count.
        /// </summary>
        public const string ReminderTitleExpressionForRussian = @"^\d+ напоминани(е|я|й)$";

        public const string JoinButtonCaptionForEnglish = "Join Online";
        public const string JoinButtonCaptionForGerman = "Online teilnehmen";
        public const string JoinButtonCaptionForSpanish = "Unirse en línea";
        public const string JoinButtonCaptionForFrench = "Participer en ligne";
        public const string JoinButtonCaptionForItalian = "Partecipa online";
        public const string JoinButtonCaptionForPortuguese = "Participar Online";
        public const string JoinButtonCaptionForO2010Portuguese = "Participar na Reunião Online";
        public const string JoinButtonCaptionForBrazilianPortuguese = "Ingressar Online";
        /// <summary>
        /// This caption is the same text as the Portuguese one, so a match on the caption alone
        /// does not tell the two languages apart.
        /// </summary>
        public const string JoinButtonCaptionForO2010BrazilianPortuguese = "Participar Online";
        public const string JoinButtonCaptionForRussian = "Присоединиться по сети";
    }
}
