using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melranex.Communication.Pipes.PubSub
{
    /// <summary>
    /// Answers queries of a type; one handler per query type.
    /// </summary>
    public interface IQueryTarget
    {
        void Add<TQuery, TResult>(Func<TQuery, CancellationToken, Task<TResult>> handler);

        void Remove<TQuery, TResult>();

        /// <summary>False when the query type has a handler already.</summary>
        bool TryRegister<TQuery, TResult>(Func<TQuery, Task<TResult>> handler);

        void Unregister<TQuery, TResult>();

        /// <summary>
        /// Lets queries of the type be asked before their handler is registered: they wait for
        /// it instead of failing.
        /// </summary>
        bool TryRegisterDeferredContinuationOf<TQuery, TResult>();
    }
}
