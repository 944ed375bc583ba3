/*
 * Keeps a stack of visited Caliburn.Micro screens, where Add pushes unless the screen matches the
 * top, GetCurrent reads the top and RemoveCurrent pops it.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Shell
{
    public class NavigationHistory
    {
        private readonly List<Screen> _history = new List<Screen>();

        public void Add(Screen screen)
        {
            // Do not store the same screen twice in a row.
            if (_history.LastOrDefault() != screen)
            {
                _history.Add(screen);
            }
        }

        public Screen GetCurrent()
        {
            // Throws InvalidOperationException when the history is empty.
            return _history.Last();
        }

        public void RemoveCurrent()
        {
            // On an empty history the index is -1, so this throws.
            _history.RemoveAt(_history.Count - 1);
        }
    }
}
