/*
 * Result of a key exchange: RpcResult's error code and error text, plus the server's public key
 * and a session token, both as raw bytes. The shorter constructor takes its error text from
 * errorCode.GetDescription(). Both constructors store the given arrays as they are, and both are
 * internal.
 */
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core.Utils;

namespace Melranex.Communication.Ipc.Core.Data
{
    /// <summary>
    /// Message for initializing secure session.
    /// </summary>
    public sealed class KeyExchangeResult : RpcResult
    {
        /// <summary>
        /// Servers public key.
        /// </summary>
        public byte[] ServerPublicKey { get; }

        /// <summary>
        /// Session token.
        /// </summary>
        public byte[] SessionToken { get; }

        internal KeyExchangeResult(ErrorCode errorCode, byte[] serverPublicKey, byte[] sessionToken) : this(errorCode, errorCode.GetDescription(), serverPublicKey, sessionToken)
        {
        }

        internal KeyExchangeResult(ErrorCode errorCode, string errorString, byte[] serverPublicKey, byte[] sessionToken) : base(errorCode, errorString)
        {
            this.ServerPublicKey = serverPublicKey;
            this.SessionToken = sessionToken;
        }
    }
}
