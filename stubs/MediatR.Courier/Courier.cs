// Stand-in for the MediatR.Courier package: only the members the callers use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace MediatR.Courier
{
    public class CourierOptions
    {
        /// <summary>
        /// When true, a handler runs on the synchronization context it was subscribed from.
        /// </summary>
        public bool CaptureThreadContext { get; set; } = true;
    }

    public interface ICourier
    {
        /// <summary>
        /// Subscribes a handler held by a weak reference to its target, so the subscription does
        /// not keep the subscriber alive.
        /// </summary>
        void SubscribeWeak<TNotification>(Func<TNotification, CancellationToken, Task> action)
            where TNotification : INotification;

        void UnSubscribe<TNotification>(Func<TNotification, CancellationToken, Task> action)
            where TNotification : INotification;
    }

    /// <summary>
    /// Receives every MediatR notification and hands it to the delegates subscribed for its type
    /// (or a type it derives from).
    /// </summary>
    public class MediatRCourier : ICourier, INotificationHandler<INotification>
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
                _subscriptions.RemoveAll(s => s.Matches(action) || !s.IsAlive);
            }
        }

        public async Task Handle(INotification notification, CancellationToken cancellationToken)
        {
            Subscription[] subscriptions;
            lock (_lock)
            {
                _subscriptions.RemoveAll(s => !s.IsAlive);
                subscriptions = _subscriptions
                    .Where(s => s.NotificationType.IsInstanceOfType(notification))
                    .ToArray();
            }

            foreach (var subscription in subscriptions)
            {
                await subscription.Invoke(notification, cancellationToken).ConfigureAwait(false);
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

            /// <summary>
            /// A static handler has no target and is always alive.
            /// </summary>
            public bool IsAlive => _target is null || _target.IsAlive;

            public bool Matches(Delegate action)
                => _method == action.Method && ReferenceEquals(_target?.Target, action.Target);

            public Task Invoke(INotification notification, CancellationToken cancellationToken)
            {
                var target = _target?.Target;
                if (_target is not null && target is null)
                {
                    return Task.CompletedTask;
                }

                Task Run() => (Task)_method.Invoke(target, new object[] { notification, cancellationToken })!;

                if (_context is null || _context == SynchronizationContext.Current)
                {
                    return Run();
                }

                var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                _context.Post(async _ =>
                {
                    try
                    {
                        await Run();
                        completion.SetResult(true);
                    }
                    catch (Exception exception)
                    {
                        completion.SetException(exception);
                    }
                }, null);
                return completion.Task;
            }
        }
    }
}
