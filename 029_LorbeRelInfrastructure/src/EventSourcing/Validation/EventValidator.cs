/*
 * Keeps a whitelist of assembly full names and approves a type only when its assembly is in that
 * set.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LorbeRel.Infrastructure.EventSourcing.Validation;

public sealed class EventValidator : IEventValidator
{
    /// <summary>
    /// Whole assemblies are whitelisted, so registering one type admits every type in its assembly.
    /// </summary>
    private readonly HashSet<string> _validAssemblies = new();

    public void AddValidType<T>()
    {
        _validAssemblies.Add(typeof(T).Assembly.FullName);
    }

    public Type ValidateType(Type typeToValidate)
    {
        if (!_validAssemblies.Contains(typeToValidate.Assembly.FullName))
        {
            throw new InvalidDataException("Cannot serialize not white listed event type: " + typeToValidate.Name);
        }

        return typeToValidate;
    }

    public Type GetObjectValidatedType(object instance)
    {
        return ValidateType(instance.GetType());
    }

    public Type ValidatedNamedType(string typeName)
    {
        // Type.GetType needs an assembly-qualified name for types outside this assembly and the
        // core library.
        return ValidateType(Type.GetType(typeName));
    }
}
