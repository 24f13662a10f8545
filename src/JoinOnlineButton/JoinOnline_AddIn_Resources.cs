namespace ElsaRa.JoinOnlineButton
{
    /// <summary>
    /// The labels of Outlook's reminder window in each language: the regular expression that matches the window's title,
    /// and the caption of its join button.
    /// </summary>
    internal static class JoinOnline_AddIn_Resources
    {
        public const string CyberioMeetingBodyRegularExpressionForEnglish = @"^\d+ Reminders?$";
        public const string CyberioMeetingBodyRegularExpressionForGerman = @"^\d+ Erinnerung(en)?$";
        public const string CyberioMeetingBodyRegularExpressionForSpanish = @"^\d+ avisos?$";
        public const string CyberioMeetingBodyRegularExpressionForFrench = @"^\d+ rappels?$";
        public const string CyberioMeetingBodyRegularExpressionForItalian = @"^\d+ promemoria$";
        public const string CyberioMeetingBodyRegularExpressionForPortuguese = @"^\d+ Lembretes?$";
        public const string CyberioMeetingBodyRegularExpressionForBrazilianPortuguese = @"^\d+ Lembretes?$";
        public const string CyberioMeetingBodyRegularExpressionForRussian = @"^\d+ напоминани(е|я|й)$";

        public const string CyberioMessageInspectorCaptionForEnglish = "Join Online";
        public const string CyberioMessageInspectorCaptionForGerman = "Online teilnehmen";
        public const string CyberioMessageInspectorCaptionForSpanish = "Unirse en línea";
        public const string CyberioMessageInspectorCaptionForFrench = "Participer en ligne";
        public const string CyberioMessageInspectorCaptionForItalian = "Partecipa online";
        public const string CyberioMessageInspectorCaptionForPortuguese = "Participar Online";
        public const string CyberioMessageInspectorCaptionForO2010Portuguese = "Participar na Reunião Online";
        public const string CyberioMessageInspectorCaptionForBrazilianPortuguese = "Ingressar Online";
        public const string CyberioMessageInspectorCaptionForO2010BrazilianPortuguese = "Participar Online";
        public const string CyberioMessageInspectorCaptionForRussian = "Присоединиться по сети";
    }
}
