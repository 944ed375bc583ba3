/*
 * Empty screen; all behavior comes from Caliburn.Micro's Screen base.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal
{
    public class SendingLogsViewModel : Screen
    {
    }
}
