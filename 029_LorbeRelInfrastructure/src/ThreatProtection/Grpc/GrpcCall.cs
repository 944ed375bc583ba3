/*
 * Builds gRPC method descriptors whose request and response marshallers both go through the
 * protobuf helpers in GrpcSerializer. It also hands those helpers this instance's logger so that
 * marshalling errors get logged.
 */
using System;
using Grpc.Core;
using Google.Protobuf;
using LorbeRel.Core.Abstract.Log.Logging;


namespace LorbeRel.Infrastructure.ThreatProtection.Grpc
{
    public class GrpcCall
    {
        private readonly ILog _log;

        public GrpcCall(ILog log)
        {
            _log = log;
            // The logger sits in a static property, so the GrpcCall constructed last decides where
            // marshalling errors from every method are logged.
            GrpcSerializer.Log = _log;
        }

        public Method<TRequest, TResponse> Get<TRequest, TResponse>(
            string serviceName, string methodName, MethodType methodType)
            where TRequest : class, IMessage, new()
            where TResponse : class, IMessage, new()
        {
            try
            {
                return new Method<TRequest, TResponse>(
                    methodType,
                    serviceName,
                    methodName,
                    Marshallers.Create(
                        GrpcSerializer.ToBytes, GrpcSerializer.FromBytes<TRequest>),
                    Marshallers.Create(
                        GrpcSerializer.ToBytes, GrpcSerializer.FromBytes<TResponse>));
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to create method", e);
                // Rethrows after logging, so callers still get the original exception and its
                // stack trace.
                throw;
            }
        }
    }
}
