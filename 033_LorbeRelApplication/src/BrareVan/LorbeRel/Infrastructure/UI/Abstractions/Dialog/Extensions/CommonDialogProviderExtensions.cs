/*
 * Shortcut that shows the bug report dialog with fresh default options, so its Type is
 * BugReportDialogType.Default.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Extensions;

public static class CommonDialogProviderExtensions
{
    public static Task ShowBugReport(this ICommonDialogProvider provider) => provider.Show(new BugReportDialogOptions());
}
