/*
 * Holds the string constants naming the key-exchange method and the session and IV headers.
 */
using Melranex.Communication.Ipc.Core;

namespace Melranex.Communication.Ipc.Chaining.Encryption
{
    static class EncryptionConsts
    {
        /// <summary>
        /// Interface name and method name joined by a colon.
        /// </summary>
        public const string KEY_EXCHANGE_METHOD =
            "Melranex.Communication.Ipc.Core.ISessionKeyAsyncExchange:ExchangeSessionKeys";

        public const string SESSION_HEADER_NAME = "Session";

        public const string IV_HEADER_NAME = "IV";
    }
}
