/*
 * Stores and queries file scan history in a LiteDB file, converting between domain
 * FileActivityDetails and FileActivityDetailsDto through FileActivityMapper. The database is
 * opened on the first member call through a lazily built LiteDb wrapper. That same step registers
 * tick-based DateTime storage, an index on ScanDate and the schema version. Every write goes
 * through Write, which retries once with trimmed scan results when the wrapper reports failure.
 * Threat queries filter in memory over records read in descending ScanDate order.
 * CheckForDatabaseMigration compares the stored user version with LatestDatabaseVersion and, when
 * upgrading from version 0, deletes records that fail the migration filter.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.Core;
using ThreatProtectionService.Core.Interfaces.FileActivity;
using ThreatProtectionService.Infrastructure.Configuration;
using ThreatProtectionService.Infrastructure.LocalDatabase;
using ThreatProtectionService.Infrastructure.LocalDatabase.FileActivityStorage;
using System;
using System.IO;
using System.Linq;
using LiteDB;

namespace ThreatProtectionService.Infrastructure.FileActivity;

public class FileActivityRepository : IFileActivityRepository
{
    private readonly ILogger<FileActivityRepository> _log;

    private LiteDb<FileActivityDetailsDto> Database => _lazyDatabase.Value;

    private const int LatestDatabaseVersion = 1;
    /// <summary>
    /// Cap applied by TrimScanResults; kept results beyond this count are dropped.
    /// </summary>
    private const int MaxScanResultsPerRecord = 100;
    private readonly ExceptionlessLazyImplementation<LiteDb<FileActivityDetailsDto>> _lazyDatabase;

    public FileActivityRepository(ILogger<FileActivityRepository> log, IOptionsMonitor<ThreatProtectionSettings> settings)
    {
        _log = log;
        // Runs on the first Database access; if any step throws, nothing is cached and the next
        // access repeats the whole initialization.
        _lazyDatabase = new ExceptionlessLazyImplementation<LiteDb<FileActivityDetailsDto>>(() =>
        {
            _log.LogInformation("Initializing FileActivityRepository");

            var databaseDir = settings.CurrentValue.ThreatProtectionFolderPath;
            // Creates the settings folder if it is missing; an existing folder is left as is.
            _ = Directory.CreateDirectory(databaseDir);
            var databasePath = Path.Combine(databaseDir, "FileActivity.db");

            // Shared connection mode lets more than one LiteDatabase instance or process open the
            // same file.
            var connection = new LiteDb<FileActivityDetailsDto>(
                new ConnectionString
                {
                    Filename = databasePath,
                    Connection = ConnectionType.Shared
                },
                "FileActivity",
                _log);

            // DateTime is written as raw Int64 ticks, so DateTimeKind is not kept. Values stored
            // as native BSON dates can still be read, and any other BSON type fails the read.
            // LiteDb.GetByDateRange relies on this tick form when it compares UTC ticks.
            connection.Database.Mapper.RegisterType<DateTime>(dt => new BsonValue(dt.Ticks), bson =>
            {
                return bson.Type switch
                {
                    BsonType.Int64 => new DateTime(bson.AsInt64),
                    BsonType.DateTime => bson.AsDateTime,
                    _ => throw new InvalidCastException($"Unsupported BsonType {bson.Type} for DateTime")
                };
            });

            _log.LogInformation("Successfully initialized FileActivityRepository");

            var fileActivityCollection = connection.Database.GetCollection<FileActivityDetailsDto>();
            _ = fileActivityCollection.EnsureIndex(x => x.ScanDate, false);

            // A file without the FileActivity collection is treated as new and stamped with the
            // latest version, so CheckForDatabaseMigration does no migration for it.
            var databaseTables = connection.Database.GetCollectionNames();
            if (!databaseTables.Contains("FileActivity"))
            {
                connection.Database.UserVersion = LatestDatabaseVersion;
            }

            return connection;
        });
    }

    public void Add(FileActivityDetails fileActivity)
    {
        Write(fileActivity, Database.Add);
    }

    public void Update(FileActivityDetails fileActivity)
    {
        Write(fileActivity, Database.Update);
    }

    public void AddOrUpdate(FileActivityDetails fileActivity)
    {
        Write(fileActivity, Database.Upsert);
    }

    /// <summary>
    /// If write action fails on a large object try to trim scan results and try again.
    /// </summary>
    private void Write(FileActivityDetails fileActivity, Func<FileActivityDetailsDto, bool> write)
    {
        var fileActivityDto = FileActivityMapper.Map(fileActivity);
        // The wrapper returns false when the write threw, so the DTO is trimmed in place and
        // written once more. The result of that second attempt is discarded, so a second failure
        // is only logged by the wrapper.
        if (!write(fileActivityDto))
        {
            _ = write(TrimScanResults(fileActivityDto));
        }
    }

    public FileActivityDetails GetById(Guid id)
    {
        var details = Database.Get(id);

        if (details != null)
            return FileActivityMapper.Map(details);
        return null;
    }

    public FileActivityDetails[] Get(int limit, int skip = 0)
    {
        // GetList returns null when the query fails, which becomes an empty result rather than an
        // error.
        var result = Database.GetList(limit, skip) ?? Array.Empty<FileActivityDetailsDto>();
        return FileActivityMapper.MapArray(result);
    }

    public FileActivityDetails[] GetMalware(int limit, int skip = 0)
    {
        // Reads every record in descending ScanDate order, filters in memory, then applies skip
        // and limit to the matches. For example, limit 10 and skip 20 return the 21st to 30th
        // threats. Each match is trimmed before mapping.
        var malwareQuery = Database.GetIEnumerableFiltered(IsThreat, limit, skip)
            .Select(TrimScanResults);
        return FileActivityMapper.MapArray(malwareQuery.ToArray());
    }

    public FileActivityDetails[] GetQuarantinedMalware(int limit, int skip = 0)
    {
        var query = Database.GetIEnumerableFiltered(details =>
                    IsThreat(details) && details.Action == FileAction.Quarantined, limit, skip)
            .Select(TrimScanResults);
        return FileActivityMapper.MapArray(query.ToArray());
    }

    public int? GetScannedMalwareCount(int daysRange)
    {
        try
        {
            var result = Database.GetIEnumerable();

            var fileActivityDetailsDtos = result.Where(IsThreat);
            // A daysRange of 0 counts threats of all time; for example, 7 keeps only records
            // scanned within seven days before UtcNow.
            if (daysRange != 0)
            {
                var startTime = DateTime.UtcNow.AddDays(-daysRange);
                fileActivityDetailsDtos = fileActivityDetailsDtos.Where(item => item.ScanDate >= startTime);
            }
            // The records are enumerated here, so running out of memory while reading them is
            // raised inside this try and reported as null.
            return fileActivityDetailsDtos.Count();
        }
        catch (OutOfMemoryException)
        {
            _log.LogWarning("System ran out of memory while fetching scanned malware count");
            return null;
        }
    }

    public int GetQuarantinedMalwareCount()
    {
        // Matches Action against the enum name, since LiteDB stores enums as strings by default. A
        // query failure returns 0, the same as no matches.
        return Database.GetFilteredListCount(nameof(FileActivityDetailsDto.Action), nameof(FileAction.Quarantined));
    }

    public FileProtectionDailySummary[] GetDailySummary(DateTime from,
                                                        DateTime to)
    {
        // The range is applied in the database on ScanDate ticks. Only records whose Threat is
        // Malware count, so records flagged only by a scan result status, which IsThreat accepts,
        // are left out.
        return Database.GetByDateRange(nameof(FileActivityDetailsDto.ScanDate), from, to)
            .Where(item => item.Threat == ThreatType.Malware)
            .GroupBy(x =>
            {
                // Groups by local calendar date; for example, detections at 23:30 and 00:30 local
                // time fall on two different days.
                var dateTime = x.ScanDate;
                dateTime = dateTime.ToLocalTime();
                return dateTime.Date;
            })
            .Select(g => new FileProtectionDailySummary
            {
                Date = g.Key,
                MalwareDetected = g.Count()
            })
            .OrderBy(x => x.Date)
            .ToArray();
    }

    public void DeleteById(Guid id)
    {
        Database.Delete(id);
    }

    public void DeleteNotQuarantined()
    {
        // Keeps only quarantined records; everything else is removed in one DeleteMany call.
        Database.DeleteWhere(item => item.Action != FileAction.Quarantined);
    }

    public void DisposeDatabase()
    {
        Database.DisposeDatabase();
    }

    public void CheckForDatabaseMigration()
    {
        // Version 1 is current and version 0 gets the migration filter. Any other value is stamped
        // with version 1 without migrating.
        if (Database.Database.UserVersion == LatestDatabaseVersion)
        {
            _log.LogInformation("FileActivity database version: {DatabaseVersion}", Database.Database.UserVersion);
            return;
        }

        if (Database.Database.UserVersion == 0)
        {
            MigrateToFilteredDatabase();
        }

        // The version is stamped only after the deletions, so an interrupted migration leaves
        // version 0 and the filter runs again on the next check.
        Database.Database.UserVersion = LatestDatabaseVersion;
        _log.LogInformation("FileActivity database version migrated to: {DatabaseVersion}", LatestDatabaseVersion);
    }

    /// <summary>
    /// Apply filters on existing database entries.
    /// </summary>
    private void MigrateToFilteredDatabase()
    {
        // Loads all records at once in descending ScanDate order, then deletes each match by Id.
        var allRecords = Get(int.MaxValue, 0);
        foreach (var fileDetails in allRecords)
        {
            if (EntryShouldBeDeleted(fileDetails))
                DeleteById(fileDetails.Id);
        }
    }

    // Some of entries were already filtered in LocalMalwareScanner,
    // so there are only scan results that must be excluded
    private static bool EntryShouldBeDeleted(FileActivityDetails fileDetails)
    {
        if (fileDetails.Outcome == ScanOutcome.Skipped)
            return true;

        // Because && binds tighter than ||, a result qualifies if its UserMessageId is 1, or if it
        // was skipped with a UserMessageId other than 6. All returns true for an empty ScanResults
        // array, so records with no scan results are deleted.
        if (fileDetails.ScanResults.All(x =>
                x.Details.UserMessageId == 1 ||
                x.Status == ScanStatus.Skipped && x.Details.UserMessageId != 6))
            return true;

        return false;
    }

    /// <summary>
    /// A record counts as a threat if its overall verdict is Malware or if any single scan result
    /// reported a threat.
    /// </summary>
    private static bool IsThreat(FileActivityDetailsDto fileActivityDetails)
        => fileActivityDetails.Threat == ThreatType.Malware ||
           fileActivityDetails.ScanResults.Any(r => r.Status == ScanStatus.Threat);

    /// <summary>
    /// Leave max 100 results of success or threat type for every scan
    /// </summary>
    private static FileActivityDetailsDto TrimScanResults(FileActivityDetailsDto details)
    {
        // Mutates and returns the same DTO, dropping every status other than Success and Threat
        // before the cap is applied. For example, 150 results with 120 successes keep the first
        // 100 successes in stored order.
        details.ScanResults = details.ScanResults.Where(result => result.Status is ScanStatus.Success or ScanStatus.Threat)
                                                 .Take(MaxScanResultsPerRecord)
                                                 .ToArray();

        return details;
    }
}
