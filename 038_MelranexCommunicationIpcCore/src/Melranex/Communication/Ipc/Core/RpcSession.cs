/*
 * Holds one side's AES key, agreed by ECDH on P-256: the server builds a session from the client's
 * public key, the client from the server's answer to its own key. Both sides then seal each
 * payload with that key under a new IV sent beside the ciphertext. LastActivity is stamped at
 * creation and by Refresh, and IpcServerBase drops sessions whose stamp grows older than its
 * SessionLifetime.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Google.Protobuf;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Core.Internal;
using Melranex.Communication.Ipc.Grpc;

namespace Melranex.Communication.Ipc.Core
{
    /// <summary>
    /// A secure session between an IPC client and server: an ECDH (P-256) key agreement gives
    /// both sides the same AES key, and every payload is AES-CBC encrypted with a fresh IV.
    /// </summary>
    public class RpcSession
    {
        /// <summary>
        /// SHA-256 of the ECDH shared secret, so 32 bytes; it equals the other side's key because
        /// both derive the same secret.
        /// </summary>
        private readonly byte[] _key;

        /// <summary>Session token, the same on both sides.</summary>
        public Guid Token { get; }

        /// <summary>This side's public key.</summary>
        public byte[] PublicKey { get; }

        public DateTime LastActivity { get; private set; } = DateTime.UtcNow;

        private RpcSession(Guid token, byte[] publicKey, byte[] key)
        {
            Token = token;
            PublicKey = publicKey;
            _key = key;
        }

        /// <summary>
        /// Server side: agrees a key with the client's public key and makes a new token.
        /// </summary>
        public static RpcSession Create(byte[] clientPublicKey)
        {
            using var ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
            // Each call uses a fresh key pair that is disposed once the key is derived, so only
            // the derived key and the exported public key outlive it.
            return new RpcSession(Guid.NewGuid(), ecdh.ExportSubjectPublicKeyInfo(), DeriveKey(ecdh, clientPublicKey));
        }

        /// <summary>
        /// Client side: exchanges keys with the server; null when the exchange fails.
        /// </summary>
        public static RpcSession Create(ISessionKeyExchange exchange)
        {
            using var ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
            return FromExchange(ecdh, exchange.ExchangeSessionKeys(ecdh.ExportSubjectPublicKeyInfo()));
        }

        public static async Task<RpcSession> CreateAsync(ISessionKeyAsyncExchange exchange)
        {
            using var ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
            return FromExchange(ecdh, await exchange.ExchangeSessionKeysAsync(ecdh.ExportSubjectPublicKeyInfo()));
        }

        private static RpcSession FromExchange(ECDiffieHellman ecdh, KeyExchangeResult result)
        {
            // A failed or incomplete exchange yields null, not an exception, so client callers
            // must check for null before using the session.
            if (result == null || !result.IsSuccess || result.ServerPublicKey == null || result.SessionToken == null)
            {
                return null;
            }
            // The token is the server's Guid bytes; new Guid throws unless they number exactly 16.
            return new RpcSession(new Guid(result.SessionToken), ecdh.ExportSubjectPublicKeyInfo(), DeriveKey(ecdh, result.ServerPublicKey));
        }

        private static byte[] DeriveKey(ECDiffieHellman ecdh, byte[] otherPublicKey)
        {
            using var other = ECDiffieHellman.Create();
            // The curve is read from the SubjectPublicKeyInfo, so this object needs no curve of
            // its own.
            other.ImportSubjectPublicKeyInfo(otherPublicKey, out _);
            return ecdh.DeriveKeyFromHash(other.PublicKey, HashAlgorithmName.SHA256);
        }

        internal void Refresh() => LastActivity = DateTime.UtcNow;

        public EncryptedRequest EncryptRequest(byte[] payload)
        {
            try
            {
                SecureEncryption.EncryptData(CipherMode.CBC, _key, payload, out var iv, out var encrypted);
                return new EncryptedRequest
                {
                    SessionToken = ByteString.CopyFrom(Token.ToByteArray()),
                    Iv = ByteString.CopyFrom(iv),
                    Payload = ByteString.CopyFrom(encrypted)
                };
            }
            catch (CryptographicException)
            {
                // Only encryption failures become null here; any other exception still propagates.
                return null;
            }
        }

        public byte[] DecryptRequest(EncryptedRequest request)
        {
            // Unlike EncryptRequest, decryption catches nothing, so a bad key, IV or padding
            // reaches the caller as an exception, as with DecodeRequest in IpcServerBase.
            SecureEncryption.DecryptData(CipherMode.CBC, _key, request.Payload.ToByteArray(), request.Iv.ToByteArray(), out var decrypted);
            return decrypted;
        }

        public EncryptedResponse EncryptResponse(byte[] payload)
        {
            SecureEncryption.EncryptData(CipherMode.CBC, _key, payload, out var iv, out var encrypted);
            return new EncryptedResponse
            {
                Iv = ByteString.CopyFrom(iv),
                Payload = ByteString.CopyFrom(encrypted)
            };
        }

        /// <summary>
        /// Encrypts the payload and carries the result's code beside it.
        /// </summary>
        public EncryptedResponse EncryptResponse(byte[] payload, RpcResult result)
        {
            var response = EncryptResponse(payload);
            // The code travels unencrypted beside the ciphertext, so the other side can read it
            // without decrypting.
            response.ErrorCode = (int)result.ErrorCode;
            return response;
        }

        public byte[] DecryptResponse(EncryptedResponse response)
        {
            SecureEncryption.DecryptData(CipherMode.CBC, _key, response.Payload.ToByteArray(), response.Iv.ToByteArray(), out var decrypted);
            return decrypted;
        }
    }
}
