using ThreatProtectionService.Core.Models.FileActivity;

namespace ThreatProtectionService.Core.Interfaces.FileMonitor
{
    /// <summary>
    /// The file activity events file protection raises, in order, for the one listener that sends them to the app.
    /// </summary>
    public interface IFileProtectionEventsStore
    {
        void Add(FileProtectionEvent fileProtectionEvent);

        /// <summary>
        /// Each event as it comes, until ct is cancelled.
        /// </summary>
        IEnumerable<FileProtectionEvent> ListenEvents(CancellationToken ct);
    }
}
