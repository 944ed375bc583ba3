using System;

namespace LorbeRel.Core.Autofac;

/// <summary>
/// Marks a class for registration in the container with the given lifetime; AutoActivate creates
/// the instance when the container is built.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class RegisterServiceAttribute : Attribute
{
    public RegisterServiceAttribute(Lifetime lifetime)
    {
        Lifetime = lifetime;
    }

    public Lifetime Lifetime { get; }

    public bool AutoActivate { get; set; }
}
