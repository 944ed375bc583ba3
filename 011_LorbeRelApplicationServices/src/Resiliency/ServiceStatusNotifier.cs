/*
 * Relays service status changes to IOnServiceStatusChange listeners through a Listeners collection
 * built from the Autofac lifetime scope and logger; Notify returns that collection's task, and
 * disposing the notifier disposes the collection.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Infrastructure.Notifications;
using Autofac;

namespace LorbeRel.Application.Services.Resiliency;

public sealed class ServiceStatusNotifier : IServiceStatusNotifier, IDisposable
{
    private readonly Listeners<IOnServiceStatusChange, ServiceStatusChangedArguments> _listeners;

    public ServiceStatusNotifier(ILifetimeScope scope, ILogger<ServiceStatusNotifier> logger)
    {
        _listeners = new Listeners<IOnServiceStatusChange, ServiceStatusChangedArguments>(scope, logger);
    }

    public Task Notify(ServiceStatusChangedArguments status) => _listeners.Notify(status);

    public void Dispose() => _listeners.Dispose();
}
