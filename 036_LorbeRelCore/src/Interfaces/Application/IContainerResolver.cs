/*
 * Resolves services by generic or runtime type; the Type-based overloads declare nullable results,
 * even inside the returned collection.
 */
using System;
using System.Collections.Generic;

namespace LorbeRel.Core.Interfaces.Application;

public interface IContainerResolver
{
    T ResolveOptional<T>() where T : class;

    object? ResolveOptional(Type type);

    IEnumerable<object?> ResolveOptionalCollection(Type type);
}
