/*
 * Converts protobuf messages to and from bytes for gRPC marshallers. Failures are logged through a
 * shared static logger and come back as null instead of an exception.
 */
using System;
using Google.Protobuf;
using LorbeRel.Core.Abstract.Log.Logging;


namespace LorbeRel.Infrastructure.ThreatProtection.Grpc
{
    public static class GrpcSerializer
    {
        /// <summary>
        /// Set by the GrpcCall constructor; while it is null, failures are swallowed without a log
        /// entry.
        /// </summary>
        public static ILog Log { get; set; }

        public static byte[] ToBytes<T>(T obj) where T : IMessage, new()
        {
            try
            {
                return obj.ToByteArray();
            }
            catch (Exception e)
            {
                Log?.ErrorException("Error serializing from " + typeof(T).FullName + " to byte[]", e);
                return null;
            }
        }

        public static T FromBytes<T>(byte[] bytes) where T : IMessage, new()
        {
            try
            {
                // Parses into a fresh instance, which is why T needs new(). An empty array leaves
                // every field at its default, and a null array throws inside the try and comes
                // back as null.
                var message = new T();
                using (var stream = new System.IO.MemoryStream(bytes))
                {
                    message.MergeFrom(stream);
                }
                return message;
            }
            catch (Exception e)
            {
                Log?.ErrorException("Error deserializing from byte[] to " + typeof(T).FullName, e);
                return default(T);
            }
        }
    }
}
