/*
 * Wraps an Autofac component context behind the application's resolver interface, passing single
 * and optional lookups straight through.
 */
using Autofac;
using LorbeRel.Core.Interfaces.Application;
using System;
using System.Collections.Generic;

namespace LorbeRel.Application;

public class ContainerResolver(IComponentContext componentContext) : IContainerResolver
{
    private readonly IComponentContext _componentContext = componentContext;

    public T Resolve<T>()
        where T : class => _componentContext.Resolve<T>();

    public T? ResolveOptional<T>()
        where T : class => _componentContext.ResolveOptional<T>();

    public object? ResolveOptional(Type type) => _componentContext.ResolveOptional(type);

    public IEnumerable<object>? ResolveOptionalCollection(Type type)
    {
        // For a type Foo this builds IEnumerable<Foo> and lets the container supply the
        // collection. The as cast gives null when nothing resolves or when the result cannot be
        // viewed as IEnumerable<object>, such as a sequence of a value type.
        var enumerableType = typeof(IEnumerable<>).MakeGenericType(type);
        return _componentContext.ResolveOptional(enumerableType) as IEnumerable<object>;
    }
}
