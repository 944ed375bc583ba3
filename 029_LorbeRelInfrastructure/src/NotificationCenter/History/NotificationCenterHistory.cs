/*
 * Stores notification-center messages in a local database that is created on first use, converting
 * between the app's history items and the stored DTOs with AutoMapper in both directions. Reads
 * come back newest first and can be paged with limit and skip. Clearing by message id works by
 * parsing each stored payload's JSON rather than by looking up a stored column.
 */
using System;
using System.Linq;
using System.Text.Json;
using AutoMapper;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.LocalDatabase.NotificationCenterStorage;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Infrastructure.LocalDatabase.NotificationCenterStorage;

namespace LorbeRel.Infrastructure.NotificationCenter.History;

/// <summary>
/// Keeps the notification-center messages this user received, mapped to their stored form by the
/// container's mapper (NotificationProfile).
/// </summary>
public class NotificationCenterHistory : INotificationCenterHistory
{
    private readonly IMapper _mapper;
    /// <summary>
    /// The storage is created the first time Value is used, so constructing this class does not
    /// touch the database. DisposeDatabase also goes through Value and will create the storage if
    /// it was never used.
    /// </summary>
    private readonly ThreadSafeLazyFactory<NotificationCenterHistoryStorage> _storage;

    public NotificationCenterHistory(IMapper mapper)
    {
        _mapper = mapper;
        _storage = new ThreadSafeLazyFactory<NotificationCenterHistoryStorage>(() => new NotificationCenterHistoryStorage());
    }

    public void Add(NotificationCenterHistoryItem historyItem) =>
        _storage.Value.Insert(_mapper.Map<NotificationCenterHistoryItemDto>(historyItem));

    /// <summary>
    /// skip and limit page through the newest-first list; with the defaults, everything is
    /// returned.
    /// </summary>
    public NotificationCenterHistoryItem[] Get(int limit = int.MaxValue, int skip = 0) =>
        _storage.Value.GetNewestFirst(limit, skip).Select(_mapper.Map<NotificationCenterHistoryItem>).ToArray();

    public NotificationCenterHistoryItem GetById(Guid id)
    {
        var item = _storage.Value.GetById(id);
        // An unknown id gives null rather than a mapped empty item.
        return item == null ? null : _mapper.Map<NotificationCenterHistoryItem>(item);
    }

    public void Update(NotificationCenterHistoryItem historyItem) =>
        _storage.Value.Update(_mapper.Map<NotificationCenterHistoryItemDto>(historyItem));

    public void DeleteById(Guid id) => _storage.Value.Delete(id);

    public void DeleteAll() => _storage.Value.DeleteAll();

    /// <summary>
    /// Marks every stored message whose payload carries this message id as cleared.
    /// </summary>
    public void MarkHistoryItemAsCleared(string messageId)
    {
        if (string.IsNullOrEmpty(messageId))
        {
            return;
        }

        // Reads every stored item and rewrites only those that match and are not already cleared,
        // so repeating the call writes nothing.
        foreach (var item in _storage.Value.GetNewestFirst(int.MaxValue, 0))
        {
            if (PayloadMessageId(item.NotificationCenterPayload) == messageId && item.Tracked != AckTrackTypes.Cleared)
            {
                item.Tracked = AckTrackTypes.Cleared;
                _storage.Value.Update(item);
            }
        }
    }

    public void DisposeDatabase() => _storage.Value.Dispose();

    /// <summary>
    /// An empty payload, JSON that fails to parse, or a payload without the nested message id all
    /// give null, which never equals the non-empty id being searched for.
    /// </summary>
    private static string PayloadMessageId(string payload)
    {
        if (string.IsNullOrEmpty(payload))
        {
            return null;
        }

        try
        {
            return JsonSerializer.Deserialize<NotificationCenterPayload>(payload)?.Message?.Data?.Metadata?.MessageId;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
