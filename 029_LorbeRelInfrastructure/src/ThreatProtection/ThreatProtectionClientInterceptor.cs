/*
 * Logs gRPC client calls. For unary and server-streaming calls it logs the method name. For unary
 * calls it also logs the response, or logs the error and then rethrows it unchanged.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using LorbeRel.Core.Abstract.Log.Logging;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection
{
    public class ThreatProtectionClientInterceptor : Interceptor
    {
        private readonly ILog _log;

        public ThreatProtectionClientInterceptor(ILog log)
        {
            _log = log;
        }

        public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(TRequest request, ClientInterceptorContext<TRequest, TResponse> context, AsyncUnaryCallContinuation<TRequest, TResponse> continuation)
        {
            _log.Debug($"Method called: {context.Method.FullName}");

            var response = continuation(request, context);

            // Only the response task is wrapped. Headers, status, trailers and disposal still come
            // from the original call, so callers see the same call apart from the added logging.
            return new AsyncUnaryCall<TResponse>(HandleResponse(response.ResponseAsync), response.ResponseHeadersAsync, response.GetStatus, response.GetTrailers, response.Dispose);
        }

        public override AsyncServerStreamingCall<TResponse> AsyncServerStreamingCall<TRequest, TResponse>(TRequest request, ClientInterceptorContext<TRequest, TResponse> context, AsyncServerStreamingCallContinuation<TRequest, TResponse> continuation)
        {
            _log.Debug($"Method called: {context.Method.FullName}");
            // Streamed messages and streaming errors pass through without being logged.
            return continuation(request, context);
        }

        private async Task<TResponse> HandleResponse<TResponse>(Task<TResponse> request)
        {
            try
            {
                var response = await request;
                _log.Debug($"Response ({response.GetType().FullName}) received: {response}");

                return response;
            }
            catch (Exception e)
            {
                _log.ErrorException($"Call error: {e.Message}", e);

                // When an inner exception is present, it gets its own log entry with its own
                // message.
                if (e.InnerException != null)
                {
                    _log.ErrorException($"Inner exception: {e.InnerException.Message}", e.InnerException);
                }

                // A bare throw keeps the original stack trace for the caller that awaits the
                // response.
                throw;
            }
        }
    }
}
