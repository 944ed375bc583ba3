using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.MessageQueue;

/// <summary>
/// Message retry processor reads log from file, tries deliver all unprocessed messages and updated file afterwards
/// </summary>
public interface IMessageRetryProcessor
{
    /// <summary>
    /// Handles all logs stored in file and cleares the log file if all messages are processed
    /// </summary>
    /// <returns><see cref="Task"/>Task.</returns>
    Task Process();
}
