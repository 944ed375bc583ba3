/*
 * Resolves container services by generic or runtime type, either singly or as a collection of all
 * registrations.
 */
using System;
using System.Collections.Generic;

namespace LorbeRel.Application.Core
{
    public interface IContainerResolver
    {
        T ResolveOptional<T>() where T : class;

        object ResolveOptional(Type type);

        IEnumerable<object> ResolveOptionalCollection(Type type);
    }
}
