using System;
using System.Threading;
using System.Threading.Tasks;

namespace MediatR.Courier;

/// <summary>
/// Stand-in for MediatR.Courier's subscription point.
/// </summary>
public interface ICourier
{
    void SubscribeWeak<TNotification>(Func<TNotification, CancellationToken, Task> action)
        where TNotification : INotification;

    void UnSubscribe<TNotification>(Func<TNotification, CancellationToken, Task> action)
        where TNotification : INotification;
}
