using System;

namespace LorbeRel.Core.Autofac;

/// <summary>
/// The kind of notification a processor marked with <see cref="RegisterProcessorAttribute"/>
/// handles.
/// </summary>
public enum ProcessorType
{
    Push,
}

/// <summary>
/// Marks a notification processor for registration under the given processor type.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class RegisterProcessorAttribute : Attribute
{
    public RegisterProcessorAttribute(ProcessorType type)
    {
        Type = type;
    }

    public ProcessorType Type { get; }
}
