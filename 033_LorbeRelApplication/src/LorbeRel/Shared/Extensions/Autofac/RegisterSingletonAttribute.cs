using System;

namespace LorbeRel.Shared.Extensions.Autofac;

/// <summary>
/// Marks a class to be registered once in the container, as the given service type or, without
/// one, as itself.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class RegisterSingletonAttribute : Attribute
{
    public RegisterSingletonAttribute(Type? serviceType = null)
    {
        ServiceType = serviceType;
    }

    public Type? ServiceType { get; }
}
