/*
 * Autofac module that wires the startup pipeline. It sets the step options, maps each step
 * interface to the call that runs it, and registers the exception processor, the stage executors
 * and the base exception handlers as transients. Some steps take no payload, one takes the startup
 * arguments accessor, and the change steps get a payload (a user or service status arguments) plus
 * a cancellation token.
 */
using System;
using System.Threading;
using Autofac;
using BrareVan.LorbeRel.Startup.Autofac;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Contracts.Models.Startup;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Startup.Exceptions;
using LorbeRel.Startup.Exceptions.Reporting;
using LorbeRel.Startup.Executors;
using LorbeRel.Startup.Executors.Startup;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using IOnUserChange = LorbeRel.Core.Interfaces.Startup.IOnUserChange;

namespace LorbeRel.Startup;

public class StartupModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Sets abnormal-time thresholds per step kind: 1 second for after-startup steps, 10
        // seconds for user and user-status changes, and 5 seconds for service status changes.
        // Sequential steps run through the task-factory scheduler.
        builder.AddStartupSteps(
            options => options.SetAbnormalTimeThreshold<IAfterStartup>(TimeSpan.FromSeconds(1))
                .SetAbnormalTimeThreshold<IOnUserChange>(TimeSpan.FromSeconds(10))
                .SetAbnormalTimeThreshold<IOnUserStatusChange>(TimeSpan.FromSeconds(10))
                .SetAbnormalTimeThreshold<IOnServiceStatusChange>(TimeSpan.FromSeconds(5))
                .UseSequentialStepScheduler<TaskFactorySequentialStepScheduler>());
        builder.AddStep<IAfterInit>(step => step.OnAfterInit());
        builder.AddStep<IBeforeStartup>(step => step.OnBeforeStartup());
        builder.AddStep<IBeforeDisplayRootView>(step => step.OnBeforeDisplayRootView());
        builder.AddStep<IAfterStartup>(step => step.OnAfterStartup());
        // The shutdown steps of the contracts and of the core (the client service's Stop runs both).
        builder.AddStep<IBeforeShutdown>(step => step.OnBeforeShutdown(CancellationToken.None));
        // This is the core's IBeforeShutdown, whose call takes no token, unlike the contracts
        // version on the line above.
        builder.AddStep<LorbeRel.Core.Interfaces.Startup.IBeforeShutdown>(step => step.OnBeforeShutdown());
        builder.AddStep<IOnInvokeWithArgs, IStartupArgumentsAccessor>((step, arguments) =>
            step.OnInvoke(arguments));
        // IOnUserChange here means the core's interface, through the alias at the top, not a
        // contracts one.
        builder.AddStep<IOnUserChange, User>(
            (step, user, token) => step.OnUserChanged(user, token));
        builder.AddStep<IOnUserStatusChange, User>(
            (step, user, token) => step.OnUserStatusChanged(user, token));
        builder.AddStep<IOnServiceStatusChange, ServiceStatusChangedArguments>(
            (step, arguments, token) => step.OnServiceStatusChanged(arguments, token));
        builder.Transients().Add<UnhandledExceptionProcessor>();
        // The stage executors the start (BaseAppBootstrapper) runs by class, once per stage, and the
        // one the app's quit (AppBootstrapper) runs.
        builder.Transients()
            .Add<BeforeInitExecutor>()
            .Add<AfterInitExecutor>()
            .Add<BeforeStartupExecutor>()
            .Add<BeforeDisplayRootViewExecutor>()
            .Add<AfterStartupExecutor>()
            .Add<Executors.Shutdown.BeforeShutdownExecutor>();
        AddBaseExceptionHandlers(builder);
    }

    /// <summary>
    /// UnhandledExceptionProcessor receives its handlers as IUnhandledExceptionHandler, so a
    /// handler must be registered under that interface to be called; for ExceptionLogger,
    /// asImplementedInterfaces: true does this.
    /// </summary>
    private static void AddBaseExceptionHandlers(ContainerBuilder builder)
    {
        builder.Transients().Add<ExceptionLogger>(asImplementedInterfaces: true, asSelf: true)
            .Add<ExceptionReporter>(asSelf: true);
    }
}
