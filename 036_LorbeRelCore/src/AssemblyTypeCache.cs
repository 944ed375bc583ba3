/*
 * Finds concrete types in loaded assemblies whose full name starts with a fixed prefix (ignoring
 * case), caches them once, and returns filtered arrays from that cache. Both public queries read
 * through GetTypes, which fills the shared array lazily under a lock, so assemblies loaded after
 * the first call are never included.
 */
namespace LorbeRel.Core;

#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public static class AssemblyTypeCache
{
    private const string MelranexAssemblyName = "Melranex";
    private static readonly object _lock = new object();
    private static Type[]? _types;

    public static IEnumerable<Type> GetTypesImplementingGeneric(Type genericType)
    {
        // Compares each interface's open definition, so genericType must be an open generic such
        // as IList<>; a closed or non-generic type matches nothing.
        return GetTypes().Where(type =>
                !type.IsInterface &&
                !type.IsAbstract &&
                type.GetInterfaces().Any(implementedInterface =>
                    implementedInterface.IsGenericType &&
                    implementedInterface.GetGenericTypeDefinition() == genericType))
            .ToArray();
    }

    public static Type[] GetFilteredTypes(Func<Type, bool> filter)
    {
        return GetTypes().Where(filter).ToArray();
    }

    private static Type[] GetTypes()
    {
        // Fast path without the lock once the cache is filled.
        if (_types != null)
        {
            return _types;
        }

        lock (_lock)
        {
            // Checked again inside the lock so racing threads build the array only once.
            if (_types == null)
            {
                _types = RetrieveTypes();
            }
        }

        return _types;
    }

    private static Type[] RetrieveTypes()
    {
        return AppDomain.CurrentDomain.GetAssemblies()
            .Where(assembly => assembly.FullName!.StartsWith(MelranexAssemblyName, StringComparison.OrdinalIgnoreCase))
            .SelectMany(GetAssemblyTypes)
            .ToArray();
    }

    private static Type[] GetAssemblyTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (Exception)
        {
            return [];
        }
    }
}
