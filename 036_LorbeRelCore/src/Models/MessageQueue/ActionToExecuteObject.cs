using System;

namespace LorbeRel.Core.Models.MessageQueue;

/// <summary>
/// A handler named by its class and method, run by reflection with the payload as its argument,
/// and retried until it succeeds or has been tried MaxRetryAttemptCount times.
/// </summary>
public class ActionToExecuteObject
{
    public ActionToExecuteObject(string assemblyQualifiedClassName, string methodName, int maxRetryAttemptCount)
    {
        Guid = Guid.NewGuid();
        AssemblyQualifiedClassName = assemblyQualifiedClassName;
        MethodName = methodName;
        MaxRetryAttemptCount = maxRetryAttemptCount;
    }

    public Guid Guid { get; }

    public string AssemblyQualifiedClassName { get; }

    public string MethodName { get; }

    public int MaxRetryAttemptCount { get; }

    public int RetryCount { get; private set; }

    public object? Payload { get; set; }

    public void IncreaseRetryCount()
    {
        RetryCount++;
    }
}
