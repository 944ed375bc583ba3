/*
 * Wraps another file activity repository and forwards each call to it unchanged, returning
 * whatever the inner repository returns. Nothing runs before or after any call, so the behaviour,
 * exceptions and results are exactly those of the wrapped instance.
 */
namespace ThreatProtectionService.Infrastructure.Decorators
{
    using System;
    using ThreatProtection.Contracts.FileProtection;
    using ThreatProtectionService.Core.Interfaces.FileActivity;

    public class AnalyticsEventsSender : IFileActivityRepository
    {
        /// <summary>
        /// Every call goes to this inner repository. It is not null-checked, so a null argument
        /// only fails at the first forwarded call.
        /// </summary>
        private readonly IFileActivityRepository _repo;

        public AnalyticsEventsSender(IFileActivityRepository repo)
        {
            _repo = repo;
        }

        public void Add(FileActivityDetails fileActivity)
        {
            _repo.Add(fileActivity);
        }

        public void Update(FileActivityDetails fileActivity)
        {
            _repo.Update(fileActivity);
        }

        public void AddOrUpdate(FileActivityDetails fileActivity)
        {
            _repo.AddOrUpdate(fileActivity);
        }

        public FileActivityDetails? GetById(Guid id)
        {
            return _repo.GetById(id);
        }

        /// <summary>
        /// Callers going through the interface get the interface's default for skip, not this one,
        /// because C# takes optional defaults from the static type at the call site.
        /// </summary>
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

        /// <summary>
        /// The inner repository alone decides how a daysRange of zero is read and when null comes
        /// back.
        /// </summary>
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
        }

        public void DeleteNotQuarantined()
        {
            _repo.DeleteNotQuarantined();
        }

        public void CheckForDatabaseMigration()
        {
            _repo.CheckForDatabaseMigration();
        }

        public FileProtectionDailySummary[] GetDailySummary(DateTime from, DateTime to)
        {
            return _repo.GetDailySummary(from, to);
        }
    }
}
