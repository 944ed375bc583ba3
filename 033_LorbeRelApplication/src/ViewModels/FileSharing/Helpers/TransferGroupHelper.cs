/*
 * Sorts transferable items into cached heading groups, either one incoming group per device or a
 * time bucket judged against Today. Both public methods share one cache, so a key gives the same
 * instance until Reset clears it. GetOrAdd casts the cached entry to the requested type, so device
 * keys must not collide with the fixed bucket keys.
 */
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.FileSharing.Models;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.FileSharing.Helpers;

internal class TransferGroupHelper
{
    private const int DaysPerWeek = 7;
    private const int DaysPerMonth = 30;

    public DateTime Today { get; set; } = DateTime.Today.Date;

    private readonly Dictionary<string, ITransferGroup> _cache = [];

    public DeviceIncomingTransferGroup ToIncomingGroup(TransferableItemModel item)
    {
        var key = item.Device?.Identifier ?? item.Peer;

        var group = GetOrAdd(key,
                    key =>
                    {
                        var group = new DeviceIncomingTransferGroup(key, item.Device!)
                        {
                            Type = TransferGroupType.Incoming,
                        };

                        return group;
                    });

        // Keeps the newest time: a group at 10:00 that gets an item created at 09:00 stays at
        // 10:00.
        group.UpdatedAt = group.UpdatedAt > item.CreatedAt ? group.UpdatedAt : item.CreatedAt;
        return group;
    }

    public CommonTransferGroup ToDefaultGroup(TransferableItemModel value)
    {
        // The first match wins, so an item from today never reaches This week.
        if (IsPendingIncoming(value))
        {
            return GetOrAdd(
                "#0",
                key => new CommonTransferGroup(key)
                {
                    Name = TranslationKeys.Incoming.GetEnumValue(),
                    IsExpanded = true,
                    IsExpandable = false,
                    Type = TransferGroupType.Incoming
                });
        }
        // Today
        else if (IsToday(value.CreatedAt))
        {
            return GetOrAdd("#1", key => new CommonTransferGroup(key) { Name = TranslationKeys.Today.GetEnumValue() });
        }
        // This week
        else if (IsThisWeek(value.CreatedAt))
        {
            return GetOrAdd("#2", key => new CommonTransferGroup(key) { Name = TranslationKeys.ThisWeek.GetEnumValue() });
        }
        // Last 30 days
        else if (IsLastMonth(value.CreatedAt))
        {
            return GetOrAdd("#3", key => new CommonTransferGroup(key) { Name = TranslationKeys.ThisMonth.GetEnumValue() });
        }
        // This year
        else if (IsThisYear(value.CreatedAt))
        {
            // The key is $ plus the two-digit month, so an item from March this year goes to $03
            // and is named after March in the app culture.
            return GetOrAdd($"${value.CreatedAt.Month:D2}",
                key => new CommonTransferGroup(key)
                {
                    Name = AppCultureProvider.Culture.DateTimeFormat
                        .GetMonthName(value.CreatedAt.Month)
                        .Capitalize()
                });
        }
        else // All Previous
        {
            // Counts years back from the clock's current year; an item three years old gets key
            // %0003 and is named by its own year.
            var year = DateTime.Now.Year - value.CreatedAt.Year;

            return GetOrAdd($"%{year:D4}",
                    key => new CommonTransferGroup(key)
                    {
                        Name = $"{value.CreatedAt.Year}"
                    });
        }
    }

    public void Reset()
    {
        _cache.Clear();
    }

    private T GetOrAdd<T>(string key, Func<string, T> valueFactory) where T : ITransferGroup
    {
        if (!_cache.ContainsKey(key))
        {
            _cache.Add(key, valueFactory(key));
        }

        return (T)_cache[key];
    }

    private bool IsPendingIncoming(TransferableItemModel model)
    {
        // A null Device makes the comparison false, so an item counts as pending only when it
        // comes from a known device that does not auto-accept, is incoming and is still queued.
        return model.Device?.AlwaysAcceptFiles == false
            && model is { Direction: InOut.Incoming, TransferStatus: SessionNodeStatus.RequestQueued };
    }

    private bool IsToday(DateTime date)
    {
        return date.Date == Today.Date;
    }

    private bool IsThisWeek(DateTime date)
    {
        // Makes Monday 0 (Wednesday 2, Sunday 6), so the week runs from that Monday up to, but not
        // including, the next one.
        var daysSinceMonday = ((int)Today.DayOfWeek + 6) % DaysPerWeek;
        var firstDayOfWeek = Today.AddDays(-daysSinceMonday);

        return date >= firstDayOfWeek && date < firstDayOfWeek.AddDays(DaysPerWeek);
    }

    private bool IsLastMonth(DateTime date)
    {
        // An inclusive 30-day window ending at midnight of Today; items from later today were
        // already caught by IsToday.
        return date >= Today.AddDays(-DaysPerMonth) && date <= Today;
    }

    private bool IsThisYear(DateTime date)
    {
        return date.Year == Today.Year;
    }
}
