/*
 * Schedule accepts an Action; when and how it runs depends on the implementation.
 */
using System;

namespace LorbeRel.FeatureConfig.LifetimeAnalytics;

public interface IRetryScheduler
{
    public void Schedule(Action action);
}
