/*
 * Queues file protection events for listeners in a thread-safe FIFO. Add never blocks, and
 * ListenEvents removes each event as it yields it, waiting for new ones until the token is
 * cancelled.
 */
using System.Collections.Concurrent;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Models.FileActivity;

namespace ThreatProtectionService.Domain.Services.FileProtection
{
    /// <inheritdoc />
    public class FileProtectionEventsStore : IFileProtectionEventsStore
    {
        private readonly BlockingCollection<FileProtectionEvent> _events = new();

        public void Add(FileProtectionEvent fileProtectionEvent) => _events.Add(fileProtectionEvent);

        public IEnumerable<FileProtectionEvent> ListenEvents(CancellationToken ct) => _events.GetConsumingEnumerable(ct);
    }
}
