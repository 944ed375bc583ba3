/*
 * A stack of view names behind one lock. Add pushes a name unless it equals the top, Current reads
 * the top (null when empty), and TryGoBack pops the top and reports the new top.
 */
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Application.UIServices.Navigation;

/// <summary>
/// In-memory navigation history; back-to-back repeats of the same screen are kept once.
/// </summary>
public class HistoryRepository : IHistoryRepository
{
    private readonly List<string> _history = [];
    private readonly object _lock = new();

    public string? Current
    {
        get
        {
            lock (_lock)
            {
                return _history.LastOrDefault();
            }
        }
    }

    public void Add(string viewName)
    {
        lock (_lock)
        {
            if (_history.LastOrDefault() != viewName)
            {
                _history.Add(viewName);
            }
        }
    }

    public bool TryGoBack(out string? previous)
    {
        lock (_lock)
        {
            // At least two entries are needed, because popping the only entry would leave nothing
            // to return; a one-item history stays unchanged. For example, [Home, Settings] becomes
            // [Home], and previous is Home.
            if (_history.Count < 2)
            {
                previous = null;
                return false;
            }

            _history.RemoveAt(_history.Count - 1);
            previous = _history[^1];
            return true;
        }
    }

    public void Clear()
    {
        lock (_lock)
        {
            _history.Clear();
        }
    }
}
