/*
 * Variants of the bug report dialog; Default is the only one and the zero value.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public enum BugReportDialogType
{
    Default,
}
