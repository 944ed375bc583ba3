using LorbeRel.Core.Interfaces.Logging;
using Liberation.Vpn.Utilities;

namespace LorbeRel.Infrastructure.Messaging.Logging;

/// <summary>
/// Keeps the app's last 50 connect-path log lines (the size of the other message queues), which the
/// VPN crash report sends along.
/// </summary>
public class LoggerQueue : ILoggerQueue
{
    public FixedQueue<string> MessagesQueue { get; } = new(50);

    public void Enqueue(string logMessage) => MessagesQueue.Enqueue(logMessage);

    public string GetLogLines() => string.Join(System.Environment.NewLine, MessagesQueue.GetElements());
}
