/*
 * Sends the user's EvriLix onboarding status as an analytics event when it first arrives or
 * improves, and then repeats it once a day while the user stays logged in. Handle caches the
 * latest status and calls SendOnboardingStatus. That method publishes the cached value as JSON and
 * starts or resets the daily periodic task, which calls the same method. Logging out clears the
 * cache and stops the task.
 */
using System.Text.Json;
using System.Threading;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Services.UserProducts.EvriLix;

/// <summary>
/// The handler for sending the analytic info for EvriLix onboarding M16, M17.
/// </summary>
public class EvriLixAnalyticHandler : IOnUserChange,
    IEventHandler<UserProductsUpdated>
{
    private readonly LorbeRel.Core.PeriodicTasks.IPeriodicTaskFactory _periodicTaskFactory;
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// This is null until a status arrives and again after logout; a null cache makes every send do
    /// nothing.
    /// </summary>
    private EvriLixProductStatus? _cachedEvriLixProductStatus = null;
    private IPeriodicTask? _periodicTask;

    private static TimeSpan AnalyticSendingInterval => TimeSpan.FromDays(1);

    public EvriLixAnalyticHandler(
        IPeriodicTaskFactory periodicTaskFactory,
        IEventFacade eventFacade)
    {
        _periodicTaskFactory = periodicTaskFactory;
        _eventFacade = eventFacade;
    }

    private Task SendOnboardingStatus(CancellationToken ct)
    {
        if (_cachedEvriLixProductStatus is not null)
        {
            _eventFacade.PublishAsync(new AnalyticsEvent(
                UIAnalyticItemType.CurrentEvriLixOnboardingState,
                "lockerOnboardingState",
                "",
                GetAnalyticValue()
            ), ct);

            StartPeriodicJob();
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Called when some notification is received.
    /// It should handle evrilix updated notifications.
    /// </summary>
    /// <param name="notification">Notification to handle.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        // sending only if new user product is upgraded.
        if ((_cachedEvriLixProductStatus is null
            || _cachedEvriLixProductStatus.IsUpgradedBy(notification.UserProductStatus.EvriLixProductStatus)))
        {
            // With no cached status, the first notification is always cached. After that, only a
            // status that turns a flag from false to true replaces it, so repeated identical
            // updates send nothing.
            _cachedEvriLixProductStatus = notification.UserProductStatus.EvriLixProductStatus;
            // The send is not awaited, so Handle returns before the event is published.
            _ = SendOnboardingStatus(cancellationToken);
        }

        return Task.CompletedTask;
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        if (user.IsLoggedIn())
        {
            // This only creates the task; it first starts when a status is sent.
            CreatePeriodicJob();
        }
        else
        {
            _cachedEvriLixProductStatus = null;
            StopPeriodicJob();
        }

        return Task.CompletedTask;
    }

    private string GetAnalyticValue()
    {
        return JsonSerializer.Serialize(_cachedEvriLixProductStatus);
    }

    private void CreatePeriodicJob()
    {
        _periodicTask = _periodicTaskFactory.Create(AnalyticSendingInterval);
    }

    /// <summary>
    /// A task that is already running is reset rather than started a second time; a missing one is
    /// created first and then started.
    /// </summary>
    private void StartPeriodicJob()
    {
        if (_periodicTask is null)
        {
            CreatePeriodicJob();
        }
        else if (_periodicTask.IsRunning)
        {
            _periodicTask.Reset();

            return;
        }

        _periodicTask?.Start(SendOnboardingStatus, false);
    }

    private void StopPeriodicJob()
    {
        _periodicTask?.Stop();
        _periodicTask?.Dispose();
    }
}
