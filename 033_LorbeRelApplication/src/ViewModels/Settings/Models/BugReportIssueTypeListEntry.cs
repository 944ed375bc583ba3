/*
 * Pairs a bug report issue type with its localized list text. The base class handles translation,
 * and the raw value is kept in IssueType for selection.
 */
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class BugReportIssueTypeListEntry : LocalizableEnumListEntry
{
    public BugReportIssueTypeListEntry(ITranslationProvider translationProvider, BugReportIssueTypes issueType)
        : base(translationProvider, issueType)
    {
        IssueType = issueType;
    }

    public BugReportIssueTypes IssueType { get; }
}
