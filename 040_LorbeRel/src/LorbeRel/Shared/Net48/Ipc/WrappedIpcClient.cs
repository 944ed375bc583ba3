/*
 * Exposes an IPC client of T through dynamic dispatch: each dynamic call is matched by reflection
 * to a method on T or its interfaces and invoked on the client current at that moment. A
 * MelranexClientGrpcException, thrown directly or later from a returned task, is turned into the
 * return type's default unless bubbleServerException is true; other exceptions reach the caller
 * unwrapped.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;

namespace LorbeRel.Shared.Net48.Ipc
{
    /// <summary>
    /// Forwards each call to the router's client of T; with bubbleServerException false a server
    /// failure gives the default result instead of throwing.
    /// </summary>
    public class WrappedIpcClient<T> : DynamicObject where T : class
    {
        /// <summary>
        /// Looked up once per closed type and made generic per call, since the task's result type
        /// is known only from the matched method.
        /// </summary>
        private static readonly MethodInfo SwallowTaskOfTMethod =
            typeof(WrappedIpcClient<T>).GetMethod(nameof(SwallowTaskOfT), BindingFlags.NonPublic | BindingFlags.Static)!;

        private readonly Func<T> _client;
        private readonly bool _bubbleServerException;

        public WrappedIpcClient(T client, bool bubbleServerException)
            : this(() => client, bubbleServerException)
        {
        }

        /// <summary>
        /// the client of each call is asked for at the call (a named client's pipe can change).
        /// </summary>
        public WrappedIpcClient(Func<T> clientOfCall, bool bubbleServerException)
        {
            // Called on every invocation, so each call uses whatever client the factory returns
            // then.
            _client = clientOfCall;
            _bubbleServerException = bubbleServerException;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object?[]? args, out object? result)
        {
            // A call with no arguments arrives as null and is matched as zero parameters.
            args ??= Array.Empty<object>();
            // Matches by name and parameter count only, taking the first such method on T or its
            // interfaces; overloads with equal counts can't be told apart, and a name with no
            // match makes First throw.
            var method = new[] { typeof(T) }.Concat(typeof(T).GetInterfaces())
                .SelectMany(t => t.GetMethods())
                .First(m => m.Name == binder.Name && m.GetParameters().Length == args.Length);
            try
            {
                result = method.Invoke(_client(), args);
            }
            catch (TargetInvocationException e) when (e.InnerException is MelranexClientGrpcException && !_bubbleServerException)
            {
                // A value-type return gets its zeroed instance, while void and reference returns,
                // including Task, give null.
                var type = method.ReturnType;
                result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                return true;
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Unwrapping hands the caller the client's own exception instead of the reflection
                // wrapper.
                throw e.InnerException;
            }

            // When exceptions bubble, or the result is not a task, it is handed back unchanged.
            if (_bubbleServerException || result is not Task task)
            {
                return true;
            }

            var returnType = method.ReturnType;
            // A Task<int> return, for example, goes through SwallowTaskOfT<int>, which yields 0 if
            // the awaited call fails with MelranexClientGrpcException; a plain Task goes through
            // SwallowTask.
            result = returnType.IsGenericType
                ? SwallowTaskOfTMethod.MakeGenericMethod(returnType.GetGenericArguments()[0]).Invoke(null, new object[] { task })
                : SwallowTask(task);
            return true;
        }

        /// <summary>
        /// Awaits the call and ignores only a MelranexClientGrpcException; any other failure still
        /// faults the returned task.
        /// </summary>
        private static async Task SwallowTask(Task task)
        {
            try
            {
                await task;
            }
            catch (MelranexClientGrpcException)
            {
            }
        }

        /// <summary>
        /// Gives the call's result, or default(TResult) when it fails with
        /// MelranexClientGrpcException; other exceptions still fault the returned task.
        /// </summary>
        private static async Task<TResult?> SwallowTaskOfT<TResult>(Task<TResult> task)
        {
            try
            {
                return await task;
            }
            catch (MelranexClientGrpcException)
            {
                return default;
            }
        }
    }
}
