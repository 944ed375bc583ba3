/*
 * Options for the bug report common dialog; Type defaults to Default.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public class BugReportDialogOptions : ICommonDialogOptions
{
    public BugReportDialogType Type { get; init; }
}
