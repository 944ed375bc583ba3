/*
 * Keeps a list of visited screens in which the last entry is the current screen and the one before
 * it is the previous screen.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.Services.Shell
{
    public class NavigationHistory
    {
        private readonly List<Screen> _history = new List<Screen>();

        public void Add(Screen screen)
        {
            // Only a repeat of the current screen is skipped, so A, B, A is kept as three entries.
            if (_history.LastOrDefault() != screen)
            {
                _history.Add(screen);
            }
            //else don't update history, we are reloading the screen
        }

        /// <summary>
        /// Needs at least two entries; with fewer, the index is out of range and the list throws.
        /// </summary>
        public Screen FindPrevious()
        {
            return _history[_history.Count - 2];
        }

        public Screen GetCurrent()
        {
            return _history.Last();
        }

        public void RemoveCurrent()
        {
            _history.RemoveAt(_history.Count - 1);
        }
    }
}
