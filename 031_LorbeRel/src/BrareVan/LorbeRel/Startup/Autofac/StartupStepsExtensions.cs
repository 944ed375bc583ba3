/*
 * Registers the startup-step machinery in an Autofac container. AddStartupSteps applies the
 * caller's options, builds the per-handler thread executor with its logging decorators, and
 * optionally registers a scheduler. Each AddStep overload then registers an executor for one step
 * type, which resolves every registered TStep handler. All three overloads reduce the caller's
 * delegate to the single step, argument and token form that the private StepExecutor runs. Call
 * AddStartupSteps on the same builder, since it registers the IStepThreadExecutor that every step
 * executor resolves.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Startup.Executors;
using LorbeRel.Startup.Executors;
using LorbeRel.Startup.Logging;

namespace BrareVan.LorbeRel.Startup.Autofac;

/// <summary>
/// Registers the startup-step pipeline and one executor per step type. An executor runs all
/// handlers of its step through <see cref="BaseStepExecutor{T}"/>: ordered handlers one by one,
/// the rest in parallel.
/// </summary>
public static class StartupStepsExtensions
{
    public static ContainerBuilder AddStartupSteps(this ContainerBuilder builder, Action<StartupStepsOptions> configure)
    {
        var options = new StartupStepsOptions();
        // The callback runs before the instance is registered, so both the container and the
        // scheduler check below see the configured values.
        configure(options);
        builder.RegisterInstance(options);

        // A fresh decorated chain is built on every resolve, so each step executor gets its own.
        builder.RegisterType<StepThreadExecutor>().As<IStepThreadExecutor>().InstancePerDependency();
        // Errors are logged closest to the handler; timing and step logging wrap them.
        builder.RegisterDecorator<ErrorLoggingStepThreadExecutor, IStepThreadExecutor>();
        builder.RegisterDecorator<AbnormalTimeLoggingStepThreadExecutor, IStepThreadExecutor>();
        builder.RegisterDecorator<LoggingStepThreadExecutor, IStepThreadExecutor>();

        // Registered only when the options name a scheduler type; with null, nothing is registered
        // here. As a single instance, every consumer shares one scheduler.
        if (options.SequentialStepSchedulerType is { } schedulerType)
        {
            builder.RegisterType(schedulerType).As<ISequentialStepScheduler>().SingleInstance();
        }

        return builder;
    }

    public static ContainerBuilder AddStep<TStep>(this ContainerBuilder builder, Func<TStep, Task> execute)
        where TStep : class
    {
        // With no argument, TArgument is object? and the default argument is null. The lambda
        // drops both the argument and the cancellation token, so these handlers receive only the
        // step.
        builder.Register(c => new StepExecutor<TStep, object?>(
                c.Resolve<IEnumerable<TStep>>(),
                c.Resolve<IStepThreadExecutor>(),
                c.Resolve<ILogger<IStepExecutor<TStep>>>(),
                (step, _, _) => execute(step),
                null))
            .As<IStepExecutor<TStep>>()
            .InstancePerDependency();
        return builder;
    }

    /// <summary>
    /// Each handler gets <typeparamref name="TService"/> resolved from the container.
    /// </summary>
    public static ContainerBuilder AddStep<TStep, TService>(this ContainerBuilder builder, Func<TStep, TService, Task> execute)
        where TStep : class
        where TService : notnull
    {
        // The service is resolved once, when the executor is built. That one instance goes to
        // every handler and also becomes the default argument. Only IStepExecutor<TStep> is
        // exposed, so callers run it without passing an argument.
        builder.Register(c => new StepExecutor<TStep, TService>(
                c.Resolve<IEnumerable<TStep>>(),
                c.Resolve<IStepThreadExecutor>(),
                c.Resolve<ILogger<IStepExecutor<TStep>>>(),
                (step, service, _) => execute(step, service),
                c.Resolve<TService>()))
            .As<IStepExecutor<TStep>>()
            .InstancePerDependency();
        return builder;
    }

    /// <summary>
    /// Each handler gets the argument passed to <see cref="IStepExecutor{TStep, TArgument}.Execute"/>.
    /// </summary>
    public static ContainerBuilder AddStep<TStep, TArgument>(this ContainerBuilder builder, Func<TStep, TArgument, CancellationToken, Task> execute)
        where TStep : class
    {
        // Here the caller supplies the argument on each run. Execute without one passes
        // default(TArgument), for example null for a class or 0 for an int. It is registered under
        // the two-type interface only, and the logger category follows that interface.
        builder.Register(c => new StepExecutor<TStep, TArgument>(
                c.Resolve<IEnumerable<TStep>>(),
                c.Resolve<IStepThreadExecutor>(),
                c.Resolve<ILogger<IStepExecutor<TStep, TArgument>>>(),
                execute,
                default))
            .As<IStepExecutor<TStep, TArgument>>()
            .InstancePerDependency();
        return builder;
    }

    /// <summary>
    /// One class serves all three overloads: both Execute forms end in the base Execute with a
    /// per-handler delegate.
    /// </summary>
    private sealed class StepExecutor<TStep, TArgument> : BaseStepExecutor<TStep>, IStepExecutor<TStep>, IStepExecutor<TStep, TArgument>
        where TStep : class
    {
        private readonly Func<TStep, TArgument, CancellationToken, Task> _execute;
        private readonly TArgument _defaultArgument;

        public StepExecutor(
            IEnumerable<TStep> handlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger logger,
            Func<TStep, TArgument, CancellationToken, Task> execute,
            TArgument defaultArgument)
            : base(handlers, stepThreadExecutor, logger)
        {
            _execute = execute;
            _defaultArgument = defaultArgument;
        }

        /// <summary>
        /// Uses the default stored at construction: null, the resolved service, or
        /// default(TArgument), depending on the overload.
        /// </summary>
        public Task Execute(CancellationToken token = default) => Execute(_defaultArgument, token);

        /// <summary>
        /// The closure captures argument, so every handler in this run gets the same value along
        /// with the token the base hands to that handler.
        /// </summary>
        public Task Execute(TArgument argument, CancellationToken token = default) =>
            Execute((step, ct) => _execute(step, argument, ct), token);
    }
}
