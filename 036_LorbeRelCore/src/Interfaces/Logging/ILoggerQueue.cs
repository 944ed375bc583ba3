/*
 * Keeps recent log messages in a FixedQueue and returns them together as one string.
 */
using LorbeRel.Shared;
using Liberation.Vpn.Utilities;

namespace LorbeRel.Core.Interfaces.Logging
{
    public interface ILoggerQueue
    {
        FixedQueue<string> MessagesQueue { get; }

        void Enqueue(string logMessage);

        string GetLogLines();
    }
}
