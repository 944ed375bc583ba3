/*
 * Adapts an Autofac component context to the IContainerResolver interface by passing each request
 * straight to the context given in the constructor. Resolve<T> throws when T is not registered.
 * The optional lookups return null instead.
 */
using System;
using System.Collections.Generic;
using Autofac;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.Core
{
    public class ContainerResolver : IContainerResolver
    {
        private readonly IComponentContext _componentContext;

        public ContainerResolver(IComponentContext componentContext)
        {
            _componentContext = componentContext;
        }

        public T Resolve<T>() where T : class
        {
            return _componentContext.Resolve<T>();
        }

        public T ResolveOptional<T>() where T : class
        {
            return _componentContext.ResolveOptional<T>();
        }

        public object ResolveOptional(Type type)
        {
            return _componentContext.ResolveOptional(type);
        }

        public IEnumerable<object> ResolveOptionalCollection(Type type)
        {
            // Builds IEnumerable<type> so that Autofac's implicit collection support returns every
            // registered implementation. The as-cast then exposes the result as
            // IEnumerable<object> through covariance for reference-type elements.
            var sequencedInstanceType = typeof(IEnumerable<>).MakeGenericType(type);
            return _componentContext.ResolveOptional(sequencedInstanceType) as IEnumerable<object>;
        }
    }
}
