// Stand-in for the GrpcDotNetNamedPipes package (not served by NuGet): runs a gRPC marshaller
// (generated code uses the contextual form) on a plain byte array.
using System.Buffers;
using Grpc.Core;

namespace GrpcDotNetNamedPipes
{
    internal static class PipeMarshalling
    {
        public static byte[] Serialize<T>(Marshaller<T> marshaller, T message)
        {
            var context = new ArraySerializationContext();
            marshaller.ContextualSerializer(message, context);
            return context.Payload;
        }

        public static T Deserialize<T>(Marshaller<T> marshaller, byte[] payload) =>
            marshaller.ContextualDeserializer(new ArrayDeserializationContext(payload));

        private class ArraySerializationContext : SerializationContext
        {
            private ArrayBufferWriter<byte> _writer;

            public byte[] Payload { get; private set; } = System.Array.Empty<byte>();

            public override void Complete(byte[] payload) => Payload = payload;

            public override IBufferWriter<byte> GetBufferWriter() => _writer ??= new ArrayBufferWriter<byte>();

            public override void SetPayloadLength(int payloadLength)
            {
            }

            public override void Complete() => Payload = _writer?.WrittenSpan.ToArray() ?? System.Array.Empty<byte>();
        }

        private class ArrayDeserializationContext : DeserializationContext
        {
            private readonly byte[] _payload;

            public ArrayDeserializationContext(byte[] payload) => _payload = payload;

            public override int PayloadLength => _payload.Length;

            public override byte[] PayloadAsNewBuffer() => (byte[])_payload.Clone();

            public override ReadOnlySequence<byte> PayloadAsReadOnlySequence() => new ReadOnlySequence<byte>(_payload);
        }
    }
}
