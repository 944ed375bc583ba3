/*
 * Splits the scanner's breaches into two tabs, open leaks and cleared breaches, and always opens
 * on the leaks tab. Unacknowledged breaches become interactive rows that can request a clear.
 * Acknowledged ones become read-only rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabs;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.BreachScanner;

namespace LorbeRel.Application.Core.ViewModels.BreachScanner
{
    public class BreachScannerTabViewModel : Conductor<Screen>.Collection.OneActive
    {
        private readonly LeaksViewModel _leaksViewModel;
        private readonly ClearedBreachesViewModel _clearedBreachesViewModel;
        private readonly IEventFacade _eventFacade;
        private int _selectedIndex;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set => Set(ref _selectedIndex, value);
        }

        public BreachScannerTabViewModel(
            LeaksViewModel leaksViewModel,
            ClearedBreachesViewModel clearedBreachesViewModel,
            IEventFacade eventFacade)
        {
            _leaksViewModel = leaksViewModel;
            _clearedBreachesViewModel = clearedBreachesViewModel;
            _eventFacade = eventFacade;

            // The order fixes the indexes: leaks is 0 and cleared is 1. SelectedIndex refers to
            // these positions.
            Items.AddRange(new Screen[] { _leaksViewModel, _clearedBreachesViewModel });
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Selecting the leaks tab before base activation means every visit opens on that tab;
            // the selected tab is the one shown.
            SetDefaultTabSelectedIndex();
            await ActivateItemAsync(Items[SelectedIndex], cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }

        public void UpdateBreaches(BreachScannerBreaches[] breaches, string email, string lastCheck)
        {
            // The Select sequences are lazy, so row objects are built when the tab enumerates
            // them, and again on each enumeration. For example, 3 breaches with 1 acknowledged
            // give 2 leak rows and 1 cleared row.
            _leaksViewModel.UpdateBreaches(
                breaches.Where(x => !x.Acknowledged).Select(data => new BreachScannerBreachInteractive(_eventFacade, data)),
                email,
                lastCheck,
                breaches.Any());

            _clearedBreachesViewModel.UpdateBreaches(
                breaches.Where(x => x.Acknowledged).Select(data => new BreachScannerBreach(data)),
                email,
                lastCheck,
                breaches.Any());
        }

        public void OnRequestBringIntoView(RequestBringIntoViewEventArgs e)
        {
            // BringIntoView() causes unwanted scroll - handling the event prevents this from happening
            e.Handled = true;
        }

        public void SetDefaultTabSelectedIndex()
        {
            // Looks up the position in Items instead of using a fixed number, so it stays correct
            // if the Items order changes.
            SelectedIndex = Items.IndexOf(_leaksViewModel);
        }
    }
}
