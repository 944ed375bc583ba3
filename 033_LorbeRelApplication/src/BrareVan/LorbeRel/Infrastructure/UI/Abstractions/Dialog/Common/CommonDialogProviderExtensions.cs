using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public static class CommonDialogProviderExtensions
{
    public static Task ShowBugReport(this ICommonDialogProvider provider) => provider.Show(new BugReportDialogOptions());
}
