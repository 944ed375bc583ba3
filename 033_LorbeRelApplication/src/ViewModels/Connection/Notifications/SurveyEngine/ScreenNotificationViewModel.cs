/*
 * Base for survey screens that expose their answer as a task. The first Complete call resolves
 * that task, and later calls are ignored.
 */
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;

public abstract class ScreenNotificationViewModel<TAnswer> : PropertyChangedBase
{
    /// <summary>
    /// Continuations run asynchronously, so code awaiting Answer does not run inline inside the
    /// command that calls Complete.
    /// </summary>
    private readonly TaskCompletionSource<TAnswer> _answer = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public Task<TAnswer> Answer => _answer.Task;

    protected void Complete(TAnswer answer)
    {
        _answer.TrySetResult(answer);
    }
}
