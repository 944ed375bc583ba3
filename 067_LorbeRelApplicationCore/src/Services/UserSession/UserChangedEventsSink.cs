/*
 * Sends a user change to every registered listener in order of priority, hands that work to the
 * task factory instead of running it in the caller's flow, and reports on the messaging bus how
 * long the pass took. A newer change cancels the pass still in progress through the shared
 * cancellation source.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Parallel;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Resiliency;
namespace LorbeRel.Application.Core.Services.UserSession;

public sealed class UserChangedEventsSink
{
    private readonly IEnumerable<IListenUserChanged> _userChangedListeners;
    private readonly IMessagingBus _messagingBus;
    private CancellationTokenSource _cancellationTokenSource;
    private readonly ITaskFactory _taskFactory;

    public UserChangedEventsSink(
        IEnumerable<IListenUserChanged> userChangedListeners,
        IMessagingBus messagingBus, 
        ITaskFactory taskFactory)
    {
        _userChangedListeners = userChangedListeners;
        _messagingBus = messagingBus;
        _taskFactory = taskFactory;
    }

    public async Task NotifyAllAsync(User user)
    {
        // The returned work is not awaited, so the caller's await ends once the work is handed
        // over.
        _taskFactory.Run(async () =>
        {
            await NotifyAllAsyncLogic(user);
        });
    }
    private async Task NotifyAllAsyncLogic(User user)
    {
        // Cancelling the previous source makes an older pass stop before its next listener.
        _cancellationTokenSource?.Cancel();
        _cancellationTokenSource = new CancellationTokenSource();
        var sw = new Stopwatch();
        sw.Start();
        await Notify(user, _cancellationTokenSource.Token);
        sw.Stop();
        // Raised even when the pass stopped early.
        _messagingBus.RaiseEvent(new UserChangedEventProcessingDurationNotification ((int)sw.ElapsedMilliseconds));
    }
    private async Task Notify(User user, CancellationToken cancellationToken)
    {
        foreach (var component in _userChangedListeners.OrderByDescending(x => x.OnUserChangedUpdatePriority))
        {
            // Checked only between listeners; a listener that is already running finishes.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            await component.OnUserChangedAsync(user);
        }
    }
}
