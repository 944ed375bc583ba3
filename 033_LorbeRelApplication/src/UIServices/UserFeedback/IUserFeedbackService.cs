using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

namespace LorbeRel.Application.UIServices.UserFeedback;

/// <summary>
/// A contract that shows a bug report dialog, set up by the given options, and returns a task.
/// </summary>
internal interface IUserFeedbackService
{
    Task Show(BugReportDialogOptions dialogOptions);
}
