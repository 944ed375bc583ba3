/*
 * Base screen for a breach-list tab. It holds a bindable breach collection and change-notifying
 * flags for the counter and for list visibility. Derived tabs override UpdateBreaches, call this
 * base version to refresh the collection, and then set their own flags.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.BreachScanner;

namespace LorbeRel.Application.Core.ViewModels.Settings.BreachScanner.BreachScannerTabs
{
    public class BaseLeakViewModel : Screen
    {
        private bool _showCounter;
        private string _counterText;
        private bool _showList;

        [System.Obsolete("WVPN-3328 remove after new ui launched")]
        public bool ShowCounter
        {
            get => _showCounter;
            set => Set(ref _showCounter, value);
        }

        [System.Obsolete("WVPN-3328 remove after new ui launched")]
        public string CounterText
        {
            get => _counterText;
            set => Set(ref _counterText, value);
        }

        /// <summary>
        /// Get-only, so bindings keep the same instance; only its contents change, through
        /// UpdateBreaches.
        /// </summary>
        public BindableCollection<BreachScannerBreach> Breaches { get; } = new BindableCollection<BreachScannerBreach>();

        public bool ShowList
        {
            get => _showList;
            set => Set(ref _showList, value);
        }

        /// <summary>
        /// The base version uses only the breaches; email, lastCheck and hadBreach are there for
        /// overrides.
        /// </summary>
        public virtual void UpdateBreaches(IEnumerable<BreachScannerBreach> breaches, string email, string lastCheck, bool hadBreach)
        {
            Breaches.Update(breaches);
        }
    }
}
