using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteDB;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.LocalDatabase.NotificationCenterStorage;

namespace LorbeRel.Infrastructure.LocalDatabase.NotificationCenterStorage;

/// <summary>
/// The per-user LiteDB file holding received notification-center messages, newest first. The file
/// is opened on first use and shared between the app's processes.
/// </summary>
public sealed class NotificationCenterHistoryStorage : IDisposable
{
    private const string CollectionName = "notificationCenterHistory";
    private const string FileName = "notificationCenterHistory.db";

    private readonly Lazy<LiteDatabase> _database;

    public NotificationCenterHistoryStorage()
        : this(Path.Combine(ApplicationPaths.LocalAppData, FileName))
    {
    }

    public NotificationCenterHistoryStorage(string filePath)
    {
        _database = new Lazy<LiteDatabase>(() =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath)!);
            return new LiteDatabase(new ConnectionString { Filename = filePath, Connection = ConnectionType.Shared });
        });
    }

    private ILiteCollection<NotificationCenterHistoryItemDto> Collection =>
        _database.Value.GetCollection<NotificationCenterHistoryItemDto>(CollectionName);

    public void Insert(NotificationCenterHistoryItemDto item) => Collection.Insert(item);

    public IEnumerable<NotificationCenterHistoryItemDto> GetNewestFirst(int limit, int skip) =>
        Collection.Find(Query.All(nameof(NotificationCenterHistoryItemDto.DeliveryDate), Query.Descending), skip, limit).ToArray();

    public NotificationCenterHistoryItemDto GetById(Guid id) => Collection.FindById(id);

    public void Update(NotificationCenterHistoryItemDto item) => Collection.Update(item);

    public void Delete(Guid id) => Collection.Delete(id);

    public void DeleteAll() => Collection.DeleteAll();

    public void Dispose()
    {
        if (_database.IsValueCreated)
        {
            _database.Value.Dispose();
        }
    }
}
