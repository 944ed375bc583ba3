using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// A completion source without a result value; continuations run asynchronously so completing it
/// never runs waiters inline.
/// </summary>
public class ExtendedTaskCompletionSource
{
    private readonly System.Threading.Tasks.TaskCompletionSource _source = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public Task Task => _source.Task;

    public bool TrySetResult() => _source.TrySetResult();
}
