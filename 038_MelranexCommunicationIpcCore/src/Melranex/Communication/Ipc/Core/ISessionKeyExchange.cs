using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Core
{
    /// <summary>
    /// Sends the client's public key to the server and returns the server's key and session token.
    /// </summary>
    public interface ISessionKeyExchange
    {
        KeyExchangeResult ExchangeSessionKeys(byte[] publicKeyBytes);
    }
}
