/*
 * Lists bug-report issue categories. The first eight members carry TranslationKey attributes that
 * name their display text, and the members after them have no such key. Two members share the
 * value 4.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Models.HelpDesk
{
    public enum BugReportIssueTypes
    {
        [TranslationKey(TranslationKeys.IssueUnableToConnect)]
        UnableToConnect,
        [TranslationKey(TranslationKeys.IssueUnstableConnection)]
        UnstableConnection,
        [TranslationKey(TranslationKeys.IssueSlow)]
        Slow,
        [TranslationKey(TranslationKeys.IssueNoNet)]
        NoNet,
        [TranslationKey(TranslationKeys.IssueUnableToLogin)]
        UnableToLogin,
        [TranslationKey(TranslationKeys.IssueThreatProtection)]
        ThreatProtection,
        /// <summary>
        /// The explicit 7 leaves 6 unused, so Other becomes 8 and the members after it take 9
        /// through 14.
        /// </summary>
        [TranslationKey(TranslationKeys.IssueStreaming)]
        Streaming = 7,
        [TranslationKey(TranslationKeys.IssueOther)]
        Other,

        // Members the application's callers use
        Connecting,
        Miscellaneous,
        NoInternetConnection,
        Payment,
        SlowConnection,
        TechnicalIssue,
        /// <summary>
        /// This alias has the value 4, so it compares equal to UnableToLogin, and Enum.ToString may
        /// return either name.
        /// </summary>
        UnableToLogIn = UnableToLogin
    }
}
