using System;
using System.IO;
using System.Linq;
using AutoMapper;
using LiteDB;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Enums;

namespace LorbeRel.Infrastructure.LocalDatabase.InAppNotificationStorage;

/// <summary>
/// In-app notifications of each user, newest first, in a per-user LiteDB file opened on first use.
/// A notification is obsolete once its expiry has passed.
/// </summary>
public sealed class InAppNotificationRepository : IInAppNotificationRepository
{
    private const string CollectionName = "inAppNotifications";
    private const string FileName = "inAppNotifications.db";

    private readonly IMapper _mapper;
    private readonly Lazy<LiteDatabase> _database;

    /// <summary>
    /// Each use of the shared-mode database, and its disposal, runs alone: disposing it while another
    /// thread holds it open releases the file's mutex from a thread that does not own it.
    /// </summary>
    private readonly object _lock = new();

    public InAppNotificationRepository(IMapper mapper)
    {
        _mapper = mapper;
        _database = new Lazy<LiteDatabase>(() =>
        {
            Directory.CreateDirectory(ApplicationPaths.LocalAppData);
            return new LiteDatabase(
                new ConnectionString { Filename = Path.Combine(ApplicationPaths.LocalAppData, FileName), Connection = ConnectionType.Shared },
                CreateMapper());
        });
    }

    private ILiteCollection<InAppNotificationDataDto> Collection =>
        _database.Value.GetCollection<InAppNotificationDataDto>(CollectionName);

    public void Add(InAppNotificationData historyItem) => Insert(historyItem);

    public InAppNotificationData Insert(InAppNotificationData inAppNotificationData)
    {
        var item = _mapper.Map<InAppNotificationDataDto>(inAppNotificationData);
        if (item.Id == Guid.Empty)
        {
            item.Id = Guid.NewGuid();
        }

        lock (_lock)
        {
            Collection.Insert(item);
        }
        return _mapper.Map<InAppNotificationData>(item);
    }

    public InAppNotificationData[] Get(InAppNotificationDataFilter filter)
    {
        lock (_lock)
        {
            return Matching(filter)
                .OrderByDescending(item => item.Created)
                .Skip(filter.Skip)
                .Take(filter.Limit > 0 ? filter.Limit : int.MaxValue)
                .Select(_mapper.Map<InAppNotificationData>)
                .ToArray();
        }
    }

    public InAppNotificationData GetByMessageId(InAppNotificationDataFilter filter)
    {
        InAppNotificationDataDto item;
        lock (_lock)
        {
            item = Matching(filter).FirstOrDefault(stored => stored.MessageId == filter.MessageId);
        }
        return item == null ? null : _mapper.Map<InAppNotificationData>(item);
    }

    public void Update(InAppNotificationData inAppNotificationData)
    {
        lock (_lock) Collection.Update(_mapper.Map<InAppNotificationDataDto>(inAppNotificationData));
    }

    public void DeleteById(Guid id)
    {
        lock (_lock) Collection.Delete(id);
    }

    public void DeleteAll()
    {
        lock (_lock) Collection.DeleteAll();
    }

    public void DisposeDatabase() => Dispose();

    public void DropObsoleteRows()
    {
        var now = DateTime.UtcNow;
        lock (_lock)
        {
            var obsolete = Collection.FindAll()
                .Where(item => item.AppNotification != null && item.AppNotification.Expiry.ToUniversalTime() < now)
                .Select(item => item.Id)
                .ToArray();

            foreach (var id in obsolete)
            {
                Collection.Delete(id);
            }
        }
    }

    public void Dispose()
    {
        lock (_lock)
        {
            if (_database.IsValueCreated)
            {
                _database.Value.Dispose();
            }
        }
    }

    private IQueryable<InAppNotificationDataDto> Matching(InAppNotificationDataFilter filter)
    {
        var items = Collection.Find(item => item.UserId == filter.UserId).AsQueryable();
        if (filter.Id != Guid.Empty)
        {
            items = items.Where(item => item.Id == filter.Id);
        }

        if (!string.IsNullOrEmpty(filter.MessageId))
        {
            items = items.Where(item => item.MessageId == filter.MessageId);
        }

        return items;
    }

    /// <summary>
    /// Analytics events have no setters, so they are stored field by field and rebuilt through
    /// their constructor; their value is kept as text.
    /// </summary>
    private static BsonMapper CreateMapper()
    {
        var mapper = new BsonMapper();
        mapper.RegisterType<AnalyticsEvent>(
            analyticsEvent => analyticsEvent == null
                ? BsonValue.Null
                : new BsonDocument
                {
                    ["type"] = analyticsEvent.AnalyticsItemType.ToString(),
                    ["item"] = analyticsEvent.ItemName,
                    ["from"] = analyticsEvent.FromReference,
                    ["value"] = analyticsEvent.Value?.ToString()
                },
            value => value.IsDocument
                ? new AnalyticsEvent(
                    Enum.Parse<UIAnalyticItemType>(value["type"].AsString),
                    value["item"].AsString,
                    value["from"].AsString,
                    value["value"].IsNull ? null : value["value"].AsString)
                : null);
        return mapper;
    }
}
