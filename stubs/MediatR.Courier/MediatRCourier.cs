using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace MediatR.Courier;

/// <summary>
/// Stand-in for MediatR.Courier's courier: a MediatR handler of every notification that passes each
/// one to the subscribers of its type. Weak subscriptions don't keep their handler's target alive.
/// </summary>
public sealed class MediatRCourier : ICourier, INotificationHandler<INotification>
{
    private readonly CourierOptions _options;
    private readonly object _lock = new();
    private readonly List<Subscription> _subscriptions = new();

    public MediatRCourier(CourierOptions options)
    {
        _options = options;
    }

    public void SubscribeWeak<TNotification>(Func<TNotification, CancellationToken, Task> action)
        where TNotification : INotification
    {
        var context = _options.CaptureThreadContext ? SynchronizationContext.Current : null;
        lock (_lock)
        {
            _subscriptions.Add(new Subscription(typeof(TNotification), action, context));
        }
    }

    public void UnSubscribe<TNotification>(Func<TNotification, CancellationToken, Task> action)
        where TNotification : INotification
    {
        lock (_lock)
        {
            _subscriptions.RemoveAll(s => s.Is(action));
        }
    }

    public async Task Handle(INotification notification, CancellationToken cancellationToken)
    {
        Subscription[] subscriptions;
        lock (_lock)
        {
            _subscriptions.RemoveAll(s => !s.IsAlive);
            subscriptions = _subscriptions.Where(s => s.NotificationType.IsInstanceOfType(notification)).ToArray();
        }

        foreach (var subscription in subscriptions)
        {
            await subscription.Invoke(notification, cancellationToken);
        }
    }

    private sealed class Subscription
    {
        private readonly WeakReference? _target;
        private readonly MethodInfo _method;
        private readonly SynchronizationContext? _context;

        public Subscription(Type notificationType, Delegate action, SynchronizationContext? context)
        {
            NotificationType = notificationType;
            _target = action.Target is null ? null : new WeakReference(action.Target);
            _method = action.Method;
            _context = context;
        }

        public Type NotificationType { get; }

        public bool IsAlive => _target is null || _target.IsAlive;

        public bool Is(Delegate action) => action.Method == _method && ReferenceEquals(action.Target, _target?.Target);

        public Task Invoke(INotification notification, CancellationToken cancellationToken)
        {
            var target = _target?.Target;
            if (_target is not null && target is null)
            {
                return Task.CompletedTask;
            }

            Task Run() => (Task)_method.Invoke(target, new object[] { notification, cancellationToken })!;

            if (_context is null)
            {
                return Run();
            }

            var done = new TaskCompletionSource();
            _context.Post(_ => Run().ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    done.SetException(t.Exception!.InnerExceptions);
                }
                else
                {
                    done.SetResult();
                }
            }), null);
            return done.Task;
        }
    }
}
