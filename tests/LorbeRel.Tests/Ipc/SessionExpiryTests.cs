/*
 * Subclasses the IPC server base with a 300 ms session lifetime and opens a session by doing the
 * ECDH key exchange directly. It then waits for the expiry callback and checks that the session
 * has been removed. No services are bound and every new client connection is refused, so the
 * session the test opens is the only one.
 */
using System.Security.Cryptography;
using Google.Protobuf;
using Grpc.Core;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Grpc;

namespace LorbeRel.Tests.Ipc;

public class SessionExpiryTests
{
    private class Server : IpcServerBase
    {
        public readonly TaskCompletionSource<Guid> Expired = new();

        public Server(string channel) : base(channel)
        {
            // The short lifetime makes expiry come within a fraction of a second instead of
            // holding up the test.
            SessionLifetime = TimeSpan.FromMilliseconds(300);
            StartServer();
        }

        public Guid OpenSession()
        {
            // Creates a fresh P-256 key pair; only its public key, in SubjectPublicKeyInfo form,
            // is sent.
            using var ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
            var response = ExchangeSessionKeys(new ECDHPublicKeyRequest { PublicKey = ByteString.CopyFrom(ecdh.ExportSubjectPublicKeyInfo()) });
            // The session token bytes are read back as the Guid that keys the Sessions lookup in
            // Holds.
            return new Guid(response.SessionToken.ToByteArray());
        }

        public bool Holds(Guid token)
        {
            // Locking on Sessions keeps the lookup from overlapping other code that locks the same
            // collection.
            lock (Sessions) return Sessions.ContainsKey(token);
        }

        /// <summary>
        /// TrySetResult keeps a second expiry report from throwing; the first token reported wins.
        /// </summary>
        protected override void OnSessionExpired(Guid token, RpcSession session) => Expired.TrySetResult(token);

        protected override void BindService(ServiceBinderBase serviceBinder) { }

        protected override bool VerifyNewClientConnection(int pid, string clientProcess) => false;
    }

    /// <summary>A session nobody refreshes is dropped and reported (the updater then forgets its product).</summary>
    [Fact]
    public async Task UnrefreshedSessionExpires()
    {
        using var server = new Server("ExpiryTest" + Guid.NewGuid().ToString("N"));
        var token = server.OpenSession();

        // The one-minute limit bounds the wait in case expiry is never reported.
        Assert.Equal(token, await server.Expired.Task.WaitAsync(TimeSpan.FromMinutes(1)));
        Assert.False(server.Holds(token));
    }
}
