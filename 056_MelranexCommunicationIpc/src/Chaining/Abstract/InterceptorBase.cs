/*
 * Gives each interceptor a single next node and a fixed request path: the incoming request is
 * copied with its own header dictionary, passed through the overridable payload hook, sent to the
 * next node, and the reply goes through the matching response hook before it is returned. The sync
 * and async entry points share the same copy and transform steps and differ only in which call
 * they make on the next node. The next node is set by Chain or Terminate and must exist before any
 * request, or the forwarding helpers throw IncompleteChainException.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Melranex.Communication.Ipc.Chaining.Exceptions;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Abstract
{
    public abstract class InterceptorBase<TInterceptor, TTerminal>
        where TInterceptor : ITerminal
        where TTerminal : ITerminal
    {
        /// <summary>
        /// The single downstream link; Chain and Terminate both overwrite it, so whichever was
        /// called last decides where requests go.
        /// </summary>
        private ITerminal _next;

        /// <inheritdoc cref="IInterceptor.ExecuteRequest" />
        public virtual IpcResponse ExecuteRequest(IpcRequest request)
        {
            var ipcRequest = TransformRequest(request);
            var ipcResponse = DoExecuteRequest(ipcRequest);
            return TransformResponse(ipcResponse);
        }

        /// <inheritdoc cref="IInterceptor.ExecuteRequestAsync" />
        public virtual async Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
        {
            var ipcRequest = TransformRequest(request);
            var ipcResponse = await DoExecuteRequestAsync(ipcRequest);
            return TransformResponse(ipcResponse);
        }

        private IpcRequest TransformRequest(IpcRequest request)
        {
            // Copying the headers lets the hook add or remove entries without changing the
            // caller's request object.
            var headers = new Dictionary<string, string>(request.Headers);
            var payload = TransformRequest(request.Method, headers, request.Payload);

            return new IpcRequest
            {
                Headers = headers,
                Method = request.Method,
                Payload = payload
            };
        }

        /// <summary>
        /// Hook for subclasses: it may edit the copied headers in place and return a replacement
        /// payload; the default leaves both unchanged.
        /// </summary>
        protected virtual byte[] TransformRequest(
            string method,
            Dictionary<string, string> headers,
            byte[] payload)
        {
            return payload;
        }

        private IpcResponse TransformResponse(IpcResponse response)
        {
            // Error replies skip the response hook and come back as the same object, so subclasses
            // only ever transform successful responses.
            if (response.ErrorCode != Annotations.ErrorCode.Undefined)
                return response;

            var headers = new Dictionary<string, string>(response.Headers);
            var payload = TransformResponse(headers, response.Response);

            return new IpcResponse
            {
                ErrorCode = response.ErrorCode,
                Headers = headers,
                Response = payload
            };
        }

        protected virtual byte[] TransformResponse(Dictionary<string, string> headers, byte[] response)
        {
            return response;
        }

        /// <summary>
        /// Invokes <see cref="ITerminal.ExecuteRequest"></see> on the next node in the chain.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <exception cref="IncompleteChainException"></exception>
        protected IpcResponse DoExecuteRequest(IpcRequest request)
        {
            if (_next == null)
                throw new IncompleteChainException();

            return _next.ExecuteRequest(request);
        }

        /// <summary>
        /// Invokes <see cref="ITerminal.ExecuteRequestAsync"></see> on the next node in the chain.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <exception cref="IncompleteChainException"></exception>
        protected async Task<IpcResponse> DoExecuteRequestAsync(IpcRequest request)
        {
            if (_next == null)
                throw new IncompleteChainException();

            return await _next.ExecuteRequestAsync(request);
        }

        /// <inheritdoc />
        public TInterceptor Chain(TInterceptor interceptor)
        {
            _next = interceptor;
            // Returns the argument rather than this, so a builder can walk forward:
            // a.Chain(b).Chain(c) links a to b and b to c.
            return interceptor;
        }

        /// <inheritdoc />
        public void Terminate(TTerminal terminal)
        {
            _next = terminal;
        }
    }
}
