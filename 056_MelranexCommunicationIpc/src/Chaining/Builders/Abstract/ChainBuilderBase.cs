/*
 * Collects interceptors and a terminal, then links them into one chain behind a freshly created
 * head object. Subclasses decide how the head is made and how factory delegates are turned into
 * nodes; anything added directly is used as given. Build walks the list in insertion order,
 * calling Chain on each node and Terminate on the last one, and Dispose tears down every collected
 * part that implements IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melranex.Communication.Ipc.Chaining.Interfaces;

namespace Melranex.Communication.Ipc.Chaining.Builders.Abstract
{
    /// <summary>
    /// Base class for implementing a chain builder.
    /// </summary>
    /// <typeparam name="TInstance"></typeparam>
    /// <typeparam name="TInterceptor"></typeparam>
    /// <typeparam name="TTerminal"></typeparam>
    public abstract class ChainBuilderBase<TInstance, TInterceptor, TTerminal> : IDisposable
        where TInstance : class, IChainable<TInterceptor, TTerminal>
        where TInterceptor : class, IChainable<TInterceptor, TTerminal>
        where TTerminal : class, ITerminal
    {
        /// <summary>
        /// Head from the most recent Build call; each Build replaces it, and only this latest one
        /// is disposed.
        /// </summary>
        private TInstance _instance;
        private readonly List<TInterceptor> _interceptors;
        private TTerminal _terminal;

        protected ChainBuilderBase()
        {
            _interceptors = new List<TInterceptor>();
        }

        protected abstract TInstance BuildInstance();
        protected abstract TInterceptor BuildInterceptorFromFactory(Func<TInterceptor> interceptorFactory);
        protected abstract TTerminal BuildTerminalFromFactory(Func<TTerminal> terminalFactory);

        public ChainBuilderBase<TInstance, TInterceptor, TTerminal> Add<TClientInterceptor>() where TClientInterceptor : TInterceptor, new()
        {
            return Add(new TClientInterceptor());
        }

        public ChainBuilderBase<TInstance, TInterceptor, TTerminal> Add<TClientInterceptor>(params object[] args) where TClientInterceptor : TInterceptor
        {
            // Constructs the interceptor at once through reflection, using the constructor that
            // matches the given arguments; a mismatch throws here rather than at Build.
            var interceptor = (TClientInterceptor)Activator.CreateInstance(typeof(TClientInterceptor), args);
            return Add(interceptor);
        }

        public ChainBuilderBase<TInstance, TInterceptor, TTerminal> Add<TClientInterceptor>(params Func<object>[] args) where TClientInterceptor : TInterceptor
        {
            // The argument delegates are not run now: they run, and the interceptor is
            // constructed, only when this factory is invoked, and the subclass's
            // BuildInterceptorFromFactory decides when that happens.
            return Add(() =>
            {
                var arguments = args.Select(arg => arg()).ToArray();
                return (TClientInterceptor)Activator.CreateInstance(typeof(TClientInterceptor), arguments);
            });
        }

        public ChainBuilderBase<TInstance, TInterceptor, TTerminal> Add(TInterceptor interceptor)
        {
            _interceptors.Add(interceptor);
            return this;
        }

        public ChainBuilderBase<TInstance, TInterceptor, TTerminal> Add(Func<TInterceptor> interceptorFactory)
        {
            var interceptor = BuildInterceptorFromFactory(interceptorFactory);
            return Add(interceptor);
        }

        public ChainBuilderBase<TInstance, TInterceptor, TTerminal> AddRange(IEnumerable<TInterceptor> interceptors)
        {
            _interceptors.AddRange(interceptors);

            return this;
        }

        public ChainBuilderBase<TInstance, TInterceptor, TTerminal> AddRange(IEnumerable<Func<TInterceptor>> interceptorFactories)
        {
            // Select is lazy, but List.AddRange enumerates it at once, so each factory is
            // converted by BuildInterceptorFromFactory during this call.
            var interceptors = interceptorFactories.Select(BuildInterceptorFromFactory);
            return AddRange(interceptors);
        }

        public ChainBuilderBase<TInstance, TInterceptor, TTerminal> Terminate(TTerminal terminal)
        {
            _terminal = terminal;
            return this;
        }

        public ChainBuilderBase<TInstance, TInterceptor, TTerminal> Terminate(Func<TTerminal> terminalFactory)
        {
            return Terminate(BuildTerminalFromFactory(terminalFactory));
        }

        /// <summary>
        /// Constructs an instance, ready for <see cref="RpcClient"/> consumption, from a collection of <see cref="TInterceptor">Client Interceptors</see> as a singly linked list.
        /// </summary>
        /// <returns>A container instance for the interceptor chain</returns>
        public TInstance Build()
        {
            _instance = BuildInstance();

            // The list is copied to an array, so interceptors added after this call only join
            // chains made by a later Build.
            return BuildChain(_instance, _interceptors.ToArray(), _terminal);
        }

        protected virtual TInstance BuildChain(
            TInstance instance,
            TInterceptor[] interceptors,
            TTerminal terminal)
        {
            // Example: interceptors [A, B] and terminal T give head.Chain(A) returning A, then
            // A.Chain(B) returning B, then B.Terminate(T), so requests run head, A, B, T. With no
            // interceptors the head is terminated directly; with no terminal set, null is passed
            // to Terminate.
            IChainable<TInterceptor, TTerminal> node = instance;

            foreach (var interceptor in interceptors)
            {
                node = node.Chain(interceptor);
            }

            node.Terminate(terminal);

            return instance;
        }

        /// <summary>
        /// Disposes the interceptors first, then the terminal, then the head, and nulls the
        /// references, so a second Dispose finds nothing left to release.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var interceptor in _interceptors)
            {
                if (interceptor is IDisposable disposableInterceptor)
                    disposableInterceptor.Dispose();
            }

            _interceptors.Clear();

            if (_terminal is IDisposable disposableTerminal)
                disposableTerminal.Dispose();

            _terminal = null;

            if (_instance is IDisposable disposableInstance)
                disposableInstance.Dispose();

            _instance = null;
        }
    }
}
