/*
 * Keeps a stack of visited screens, skipping a screen equal to the last one. For example, adding
 * A, A, B gives [A, B]. `GetCurrent` and `RemoveCurrent` throw when the history is empty.
 */
namespace LorbeRel.Application.ViewModels.Shell;

using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;

public class NavigationHistory
{
    private readonly List<Screen> _history = [];

    public void Add(Screen screen)
    {
        if (_history.LastOrDefault() != screen)
        {
            _history.Add(screen);
        }
    }

    public Screen GetCurrent() => _history.Last();

    public void RemoveCurrent() => _history.RemoveAt(_history.Count - 1);
}
