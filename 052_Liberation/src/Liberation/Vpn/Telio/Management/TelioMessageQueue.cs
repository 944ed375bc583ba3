/*
 * Collects telio log lines as "level: message" strings, for example "LogError: text", in a queue
 * created with KeptMessages as its size.
 */
using DraviRel.Telio;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.Utilities;

namespace Liberation.Vpn.Telio.Management
{
    public class TelioMessageQueue : ITelioMessageQueue
    {
        private const int KeptMessages = 50;

        public FixedQueue<string> Messages { get; } = new FixedQueue<string>(KeptMessages);

        public void Add(TelioLogLevel logLevel, string message)
        {
            Messages.Enqueue($"{logLevel}: {message}");
        }
    }
}
