namespace LorbeRel.Core.Models.HelpDesk
{
    /// <summary>
    /// Numbering starts at 1, so AlreadySentWarning is 2 and ThreatProtectionBugReport is 3; zero
    /// is not a defined form.
    /// </summary>
    public enum FeedbackFormTypes
    {
        BugReport = 1,
        AlreadySentWarning,
        ThreatProtectionBugReport,

        // Members the application's callers use
        AdapterStopped,
        Error,
        FeedbackForm,
        FormSent,
        Full,
        Generic,
        Short,
        ThreatProtection,

        // The report dialog's names of the form it sends (BugReport) and of its already-sent screen
        AlreadySent = AlreadySentWarning,
        Issue = BugReport
    }
}
