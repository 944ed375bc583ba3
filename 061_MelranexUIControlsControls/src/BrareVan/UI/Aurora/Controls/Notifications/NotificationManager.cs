// Stand-in for the Aurora UI library's notification manager (BrareVan.UI.Aurora.Controls), which
// is not available here, nor are its notification area controls that draw the notices. It keeps
// the contract's queue and timing for real: one notice shown per area at a time, ExpirationTime
// counted from Show (a notice still queued then is dropped, one shown then closes: the login
// errors go after 8 seconds), GracePeriod once it is shown, and the life callbacks (OnShown,
// OnClose). OnClick and OnCloseClick come from the area's controls, so nothing calls
// them here; no view draws the shown notice.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.UI.Aurora.Controls.Notifications;

public sealed class NotificationManager : INotificationManager
{
    // The longest due time a timer takes; a longer period (TimeSpan.MaxValue) means "until closed".
    private static readonly TimeSpan LongestTimer = TimeSpan.FromMilliseconds(uint.MaxValue - 1);

    private readonly TimeProvider _timeProvider;
    private readonly object _gate = new();
    private readonly List<Entry> _queue = new();
    private readonly Dictionary<string, Entry> _shown = new();

    public NotificationManager(TimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// Queues the notice and shows it at once when nothing is shown in its area.
    /// </summary>
    public Task Show(INotificationMessage message)
    {
        var entry = new Entry(message);
        lock (_gate)
        {
            _queue.Add(entry);
            entry.Expiry = StartTimer(message.ExpirationTime, () => Expire(entry));
        }

        return ShowNext();
    }

    /// <summary>
    /// Shows the oldest queued notice of every area that shows nothing now.
    /// </summary>
    public Task ShowNext()
    {
        var shown = new List<Entry>();
        lock (_gate)
        {
            foreach (var entry in _queue.ToList())
            {
                if (_shown.ContainsKey(entry.Message.AreaName))
                {
                    continue;
                }

                _queue.Remove(entry);
                _shown[entry.Message.AreaName] = entry;
                entry.Grace = StartTimer(entry.Message.GracePeriod, () => Close(entry));
                shown.Add(entry);
            }
        }

        foreach (var entry in shown)
        {
            entry.Message.OnShown?.Invoke();
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Closes the shown notice with this id (its OnClose runs) and drops queued ones with it.
    /// </summary>
    public Task CloseNotification(string id)
    {
        List<Entry> shown;
        lock (_gate)
        {
            foreach (var queued in _queue.Where(e => e.Message.Id == id).ToList())
            {
                queued.Expiry?.Dispose();
                _queue.Remove(queued);
            }

            shown = _shown.Values.Where(e => e.Message.Id == id).ToList();
        }

        shown.ForEach(Close);
        return Task.CompletedTask;
    }

    private void Expire(Entry entry)
    {
        lock (_gate)
        {
            if (_queue.Remove(entry))
            {
                entry.Expiry?.Dispose();
                return;
            }
        }

        Close(entry);
    }

    private void Close(Entry entry)
    {
        lock (_gate)
        {
            if (!_shown.TryGetValue(entry.Message.AreaName, out var current) || current != entry)
            {
                return;
            }

            _shown.Remove(entry.Message.AreaName);
            entry.Expiry?.Dispose();
            entry.Grace?.Dispose();
        }

        entry.Message.OnClose?.Invoke();
    }

    private ITimer? StartTimer(TimeSpan? period, Action elapsed) =>
        period is { } due && due < LongestTimer
            ? _timeProvider.CreateTimer(_ => elapsed(), null, due < TimeSpan.Zero ? TimeSpan.Zero : due, Timeout.InfiniteTimeSpan)
            : null;

    private sealed class Entry
    {
        public Entry(INotificationMessage message) => Message = message;

        public INotificationMessage Message { get; }

        public ITimer? Expiry { get; set; }

        public ITimer? Grace { get; set; }
    }
}
