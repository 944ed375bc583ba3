using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Startup.Executors;

namespace BrareVan.LorbeRel.Startup.Autofac;

/// <summary>
/// Settings of the startup-step pipeline given to <see cref="StartupStepsExtensions.AddStartupSteps"/>.
/// </summary>
public sealed class StartupStepsOptions
{
    private readonly Dictionary<Type, TimeSpan> _abnormalTimeThresholds = new();

    /// <summary>
    /// How long a handler of each step type may run before its duration counts as abnormal.
    /// </summary>
    public IReadOnlyDictionary<Type, TimeSpan> AbnormalTimeThresholds => _abnormalTimeThresholds;

    public Type? SequentialStepSchedulerType { get; private set; }

    public StartupStepsOptions SetAbnormalTimeThreshold<TStep>(TimeSpan threshold)
    {
        _abnormalTimeThresholds[typeof(TStep)] = threshold;
        return this;
    }

    public StartupStepsOptions UseSequentialStepScheduler<TScheduler>()
        where TScheduler : ISequentialStepScheduler
    {
        SequentialStepSchedulerType = typeof(TScheduler);
        return this;
    }
}
