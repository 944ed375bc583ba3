/*
 * Wraps another file activity repository and publishes a FileHistoryUpdated event after each call
 * that changes stored history: Add, Update, AddOrUpdate, DeleteById and DeleteNotQuarantined.
 * Reads, counts, daily summaries and the migration check pass straight through without an event.
 * The inner call runs first, so a subscriber that re-queries sees the change. If the inner call
 * throws, the exception propagates and no event is sent.
 */
namespace ThreatProtectionService.Infrastructure.Decorators
{
    using System;
    using System.Threading;
    using Melranex.Communication.Pipes.PubSub;
    using ThreatProtection.Contracts.FileProtection;
    using ThreatProtectionService.Core.Interfaces.FileActivity;

    public class FileActivityRepositoryEventSender : IFileActivityRepository
    {
        private readonly IFileActivityRepository _repo;
        /// <summary>
        /// Used only by SendHistoryUpdatedEvent.
        /// </summary>
        private readonly IEventSource _events;

        public FileActivityRepositoryEventSender(IFileActivityRepository repo, IEventSource events)
        {
            _repo = repo;
            _events = events;
        }

        public void Add(FileActivityDetails fileActivity)
        {
            _repo.Add(fileActivity);
            SendHistoryUpdatedEvent();
        }

        public void Update(FileActivityDetails fileActivity)
        {
            _repo.Update(fileActivity);
            SendHistoryUpdatedEvent();
        }

        public void AddOrUpdate(FileActivityDetails fileActivity)
        {
            _repo.AddOrUpdate(fileActivity);
            // One event is sent whether the record was added or updated, so subscribers cannot
            // tell which happened.
            SendHistoryUpdatedEvent();
        }

        public FileActivityDetails? GetById(Guid id)
        {
            return _repo.GetById(id);
        }

        public FileActivityDetails[] Get(int limit, int skip = 0)
        {
            return _repo.Get(limit, skip);
        }

        public FileActivityDetails[] GetMalware(int limit, int skip = 0)
        {
            return _repo.GetMalware(limit, skip);
        }

        public FileActivityDetails[] GetQuarantinedMalware(int limit, int skip = 0)
        {
            return _repo.GetQuarantinedMalware(limit, skip);
        }

        public int? GetScannedMalwareCount(int daysRange = 0)
        {
            return _repo.GetScannedMalwareCount(daysRange);
        }

        public int GetQuarantinedMalwareCount()
        {
            return _repo.GetQuarantinedMalwareCount();
        }

        public void DeleteById(Guid id)
        {
            _repo.DeleteById(id);
            SendHistoryUpdatedEvent();
        }

        public void DeleteNotQuarantined()
        {
            _repo.DeleteNotQuarantined();
            // The event is sent even if nothing matched, since the inner call reports no count of
            // removed records.
            SendHistoryUpdatedEvent();
        }

        public void CheckForDatabaseMigration()
        {
            _repo.CheckForDatabaseMigration();
        }

        public FileProtectionDailySummary[] GetDailySummary(DateTime from, DateTime to)
        {
            return _repo.GetDailySummary(from, to);
        }

        private void SendHistoryUpdatedEvent()
        {
            // The event carries no data, so listeners must query the repository for the new state.
            // CancellationToken.None means callers cannot cancel publishing.
            _events.Publish(new FileHistoryUpdated(), CancellationToken.None);
        }
    }
}
